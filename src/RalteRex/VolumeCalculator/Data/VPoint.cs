/*
 * Holds one surveyed point with an integer Id and a WPF Point3D, and provides the per-line readers
 * and writers for every text layout that the converter and the model file use. Readers split a
 * line on the layout's separators and pick fixed fields. Coordinates in the points.txt layout are
 * divided by UnitRatio on read and multiplied by it on write, so that layout stores values 1000
 * times the in-memory ones. TransformTo and RotateTo never change the point itself but return a
 * new VPoint with the same Id, and the Angle helpers convert between degrees and radians for
 * RotateTo.
 */
using System;
using System.Linq;
using System.Windows.Media.Media3D;

namespace RalteRex.VolumeCalculator.Data
{
    public static class Angle
    {
        public static double DegreesToRadians(double degrees)
        {
            return (Math.PI / 180) * degrees;
        }

        public static double RadiansToDegrees(double radians)
        {
            return (180 / Math.PI) * radians;
        }

        // Remap an angle which is in degrees so its bounded
        // by 180 degrees (-180,180]
        public static int As180(int angle)
        {
            angle = angle % 360;
            // For 270 the first step keeps 270, which is above 180, giving 90 - 180 = -90; for
            // -270 it gives 180 - 90 = 90.
            angle = (angle <= -180) ? (180 - Math.Abs(angle % 180)) : ((angle > 180) ? (Math.Abs(angle % 180) - 180) : angle);
            return angle;
        }
    }


    public class VPoint
    {
        public Point3D Point3D { get; set; }
        public String Notes { get; set; }
        /// <summary>
        /// Fixed at construction; readers and model files look points up by it, and TransformTo and
        /// RotateTo carry it over unchanged.
        /// </summary>
        public int Id { get; private set; }
        public static int PointDisplayType { get; set; }

        public VPoint(int pointId, double x, double y, double z)
        {
            this.Id = pointId;
            this.Point3D = new Point3D {X = x, Y = y, Z = z };
        }

        public static VPoint ParseLineOfDataTxtFile(string line)
        {
            try
            {
                // data.txt lines are comma separated, with the id in the first field and X, Y, Z
                // in the seventh to ninth; a line with fewer fields makes ElementAt throw.
                int id = int.Parse(line.Split(new char[] { ',' }).ElementAt(0));
                double x = double.Parse(line.Split(new char[] { ',' }).ElementAt(6));
                double y = double.Parse(line.Split(new char[] { ',' }).ElementAt(7));
                double z = double.Parse(line.Split(new char[] { ',' }).ElementAt(8));
                return new VPoint(id, x, y, z);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //data_2.txt file
        public static VPoint ParseLineOfDataTxtFile_2(string line)
        {
            // The separator is a tab character, so data_2.txt holds id, X, Y, Z as the first four
            // tab-separated fields.
            char seperateChar = '	';
            try{
                int id = int.Parse(line.Split(new char[] { seperateChar }).ElementAt(0));
                double x = double.Parse(line.Split(new char[] { seperateChar }).ElementAt(1));
                double y = double.Parse(line.Split(new char[] { seperateChar }).ElementAt(2));
                double z = double.Parse(line.Split(new char[] { seperateChar }).ElementAt(3));
                return new VPoint(id, x, y, z);
        }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //points.txt file
        public static VPoint ParseLineOfPointTxtFile(string line)
        {
            try
            {
                // Expects the layout written by ToDataTypeString for points.txt: coordinates
                // before the first ';', then a note whose text after the first '@' starts with the
                // id; a ';' in the coordinates or an '@' in the note makes the wrong piece be
                // read.
                string coordinatesString = line.Split(new char[] { ';'}).ElementAt(0);
                double x = double.Parse(coordinatesString.Split(new char[] { ',' }).ElementAt(0));
                double y = double.Parse(coordinatesString.Split(new char[] { ',' }).ElementAt(1));
                double z = double.Parse(coordinatesString.Split(new char[] { ',' }).ElementAt(2));

                string idString = line.Split(new char[] { ';' }).ElementAt(1);
                string idStringPhase2 = idString.Split(new char[] { '@' }).ElementAt(1);
                // Only the characters up to the first space after '@' form the id; the note itself
                // is not kept, leaving Notes null.
                int id = int.Parse(idStringPhase2.Split(new char[] { ' ' }).ElementAt(0));

                // Example: 12345,6789,1500 becomes (12.345, 6.789, 1.5).
                return new VPoint(id, x/UnitRatio, y/UnitRatio, z/UnitRatio);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Scale between the points.txt layout and in-memory coordinates; although it is an int,
        /// dividing by it is floating point because the numerator is a double.
        /// </summary>
        private static int UnitRatio = 1000;

        /// <summary>
        /// Any format name other than points.txt, comma.txt and the .asc layout, including the
        /// empty string used for logging, falls to the last branch.
        /// </summary>
        public string ToDataTypeString(string dataType)
        {
            if (dataType == DataFileType.POINTFILE)
            {
                // Each coordinate is scaled back up by UnitRatio and padded to 20 characters, and
                // the note and id follow after '@', so ParseLineOfPointTxtFile can read them back.
                string coordinateText = String.Format("{0},{1},{2} ;\t\t\t",
                    DoubleFormat(this.Point3D.X*UnitRatio, 20),
                    DoubleFormat(this.Point3D.Y*UnitRatio, 20),
                    DoubleFormat(this.Point3D.Z*UnitRatio, 20));
                return String.Format("{0}  \t\t//{1} @{2}", coordinateText,
                    this.Notes, this.Id.ToString());
            }
            else if(dataType == DataFileType.COMMAFILE)
            {
                // Id 42 prints as 000042; ids longer than six digits are printed in full.
                return String.Format("{0:000000},{1},{2},{3}", this.Id,
                    DoubleFormat(this.Point3D.X, 25),
                    DoubleFormat(this.Point3D.Y, 15),
                    DoubleFormat(this.Point3D.Z, 15));
            }
            else if (dataType == DataFileType.LEICAFILE)
            {
                // Each point expands to three lines, and the same second and third lines repeat
                // for every point; the id is zero-padded to six digits and the X field to 25
                // characters.
                return String.Format("@#{0:000000}{1}{2:}{3}             32 \r\n" +
                    "@&             0.0016 0.065786 -0.032468 0.167513 0.064548 -0.168010 0.914038\r\n" +
                    "@1STN      Instrument Station", 
                    this.Id,
                    DoubleFormat(this.Point3D.X, 25),
                    DoubleFormat(this.Point3D.Y, 15),
                    DoubleFormat(this.Point3D.Z, 15));
            }
            else{
            // Example: id 7 at (1.5, 2, 3) gives 0007 (    1.5000,    2.0000,    3.0000).
            return String.Format("{0:0000} ({1},{2},{3})", this.Id,
                DoubleFormat(this.Point3D.X, 10),
                DoubleFormat(this.Point3D.Y, 10),
                DoubleFormat(this.Point3D.Z, 10));
            }
        }

        /// <summary>
        /// Rounds to four decimals and left-pads with spaces to length; longer text is never cut,
        /// so columns only align while values fit.
        /// </summary>
        public String DoubleFormat(double value, int length)
        {
            return value.ToString("0.0000").PadLeft(length, ' ');
        }
        public VPoint(int pointId, Point3D point3d)
        {
            this.Id = pointId;
            this.Point3D = point3d;
        }

        /// <summary>
        /// Matches only when both the Id and the exact coordinates agree; a null argument throws,
        /// and object.Equals and hashing collections do not use this overload.
        /// </summary>
        public bool Equals(VPoint point1)
        {
            if (point1.Id != this.Id)
                return false;
            if (point1.Point3D != this.Point3D)
                return false;

            return true;
        }

        public VPoint TransformTo( double offsetX, double offsetY, double offsetZ)
        {
            // Translation only: the offsets are added to each axis, and Notes is not carried over.
            Point3D newP = new Point3D { X = this.Point3D.X+offsetX, Y = this.Point3D.Y+offsetY, Z = this.Point3D.Z+offsetZ };
            return new VPoint(this.Id, newP);
        }

        public VPoint RotateTo(double rotateX, double rotateY, double rotateZ)
        {
            double angleX = Angle.DegreesToRadians(rotateX); //angle made in orthographic projection in XY    
            double angleY = Angle.DegreesToRadians(rotateY); //angle made in orthographic projection in XZ
            double angleZ = Angle.DegreesToRadians(rotateZ); //angle made in orthographic projection in YZ
            // Starts as identity; each Rotate appends, so a point is turned about X first, then Y,
            // then Z, and swapping the calls changes the result.
            Matrix3D m = new Matrix3D();
            // The Quaternion constructor takes its angle in degrees, which is why each radian
            // value is turned back into degrees.
            m.Rotate(new Quaternion(new Vector3D(1, 0, 0), Angle.RadiansToDegrees(angleX)));
            m.Rotate(new Quaternion(new Vector3D(0, 1, 0), Angle.RadiansToDegrees(angleY)));
            m.Rotate(new Quaternion(new Vector3D(0, 0, 1), Angle.RadiansToDegrees(angleZ)));
            // Rotation is about the origin, not about the pile's centre; for example, rotateZ = 90
            // moves (1, 0, 0) to (0, 1, 0).
            Point3D newP = m.Transform(Point3D);
            return new VPoint(this.Id, newP);
        }
    }
}
