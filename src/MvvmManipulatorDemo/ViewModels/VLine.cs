/*
 * Represents a segment between two VPoint endpoints, with a draw colour and free-form notes, and
 * turns it into a HelixToolkit LinesVisual3D for display. Lines are identified by the Ids of their
 * endpoints. This lets UpdateCoordiateOfLine swap in moved points that carry the same Ids while
 * Compare and Equals keep matching.
 */
namespace MvvmManipulatorDemo.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;

    using HelixToolkit.Wpf;

    using RalteRex.VolumeCalculator.Data;

    public class VLine
    {
        #region Fields

        private VPoint p1;

        private VPoint p2;

        /// <summary>
        /// Stays green unless the three-argument constructor sets another colour. LineVisual(Color)
        /// ignores this field.
        /// </summary>
        private Color LineColor = Colors.Green;

        private string _notes;

        #endregion

        #region Constructors and Destructors

        public VLine(VPoint p1, VPoint p2, Color color)
        {
            this.Point1 = p1;
            this.Point2 = p2;
            this.LineColor = color;
        }

        public VLine(VPoint p1, VPoint p2)
        {
            this.Point1 = p1;
            this.Point2 = p2;
        }

        #endregion

        #region Public Properties

        public VPoint Point1
        {
            get { return this.p1; }
            private set { this.p1 = value; }
        }

        public VPoint Point2
        {
            get { return this.p2; }
            private set { this.p2 = value; }
        }

        #endregion

        #region Public Methods and Operators

        public LinesVisual3D LineVisual()
        {

            var result = new LinesVisual3D() { Color = this.LineColor };
            result.Points = new List<Point3D>() { this.Point1.Point3D, this.Point2.Point3D };
            return result;
        }
        public LinesVisual3D LineVisual(Color color)
        {

            var result = new LinesVisual3D() { Color = color };
            result.Points = new List<Point3D>() { this.Point1.Point3D, this.Point2.Point3D };
            return result;
        }

        /// <summary>
        /// Matches lines by endpoint Id in either direction, so A-B equals B-A. Equals below
        /// instead requires the same order.
        /// </summary>
        public bool Compare(VLine line)
        {
            if (line.Point1.Id == this.Point1.Id && line.Point2.Id == this.Point2.Id)
            {
                return true;
            }

            if (line.Point1.Id == this.Point2.Id && line.Point2.Id == this.Point1.Id)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Update coordinate of line.
        /// </summary>
        /// <param name="listPoint">
        /// The list point.
        /// </param>
        public void UpdateCoordiateOfLine(IList<VPoint> listPoint)
        {
            // An endpoint whose Id is absent from listPoint keeps its current VPoint.
            var v1 = listPoint.FirstOrDefault(c => c.Id == this.Point1.Id);
            if (v1 != null)
            {
                this.Point1 = v1;
            }

            v1 = listPoint.FirstOrDefault(c => c.Id == this.Point2.Id);
            if (v1 != null)
            {
                this.Point2 = v1;
            }
        }

        #endregion

        public override string ToString()
        {
            return string.Format("@@{0},{1};\t{2}", this.Point1.Id, this.Point2.Id,this.Notes);
        }

        public string Notes
        {
            get { return this._notes; }
            set { this._notes = value; }
        }

        /// <summary>
        /// This overloads object.Equals rather than overriding it, so it runs only when called
        /// directly with a VLine argument.
        /// </summary>
        public bool Equals(VLine line)
        {
            return this.Point1.Id == line.Point1.Id && this.Point2.Id == line.Point2.Id;
        }
    }
}
