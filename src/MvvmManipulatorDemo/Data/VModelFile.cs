/*
 * Converts between an in-memory VModel and a line-based text model of points, lines and polygons.
 * One constructor wraps an existing model for export, one rebuilds a model from the text that
 * ToString produces, and one builds points and base polygons from a plain point list plus a file
 * of id ranges. In the model text the first line is a header, and each later line is a point, line
 * or polygon by its "!!", "@@" or "##" marker. Lines and polygons refer to points by Id, so points
 * must come first, which ToString ensures by writing all points before any line or polygon. Lookup
 * and parse failures are appended to Log and rethrown, while write failures only replace Log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalteRex.VolumeCalculator.Data;
using MvvmManipulatorDemo.ViewModels;
using System.Text.RegularExpressions;

namespace MvvmManipulatorDemo.Data
{
    public class VModelFile
    {
        private VModel _model;
        public VModel VModel
        {
            get
            {
                return _model;
            }
        }

        public VModelFile(VModel model)
        {
            this._model = model;
        }

        /// <summary>
        /// Any unresolved id or malformed line makes this constructor throw.
        /// </summary>
        public VModelFile(string buffer)
        {
            _model = new VModel();
            Parse(buffer);
        }

        /// <summary>
        /// Point ids here come from line order, counting from 1 over non-empty lines; any id
        /// written in the point lines is ignored.
        /// </summary>
        public VModelFile(string points_buffer, string points_guide_buffer)
        {
            _model = new VModel();

            //Parse points buffer
            string[] lines = Regex.Split(points_buffer, "\r\n");
            int i = 1;
            foreach (string line in lines)
            {
                if (String.IsNullOrEmpty(line))
                    continue;
                string coordinatesString = line.Split(new char[] { ';' }).ElementAt(0);
                double x = double.Parse(coordinatesString.Split(new char[] { ',' }).ElementAt(0));
                double y = double.Parse(coordinatesString.Split(new char[] { ',' }).ElementAt(1));
                double z = double.Parse(coordinatesString.Split(new char[] { ',' }).ElementAt(2));

                //Hard code convert unit. MM in input file and M in system
                var unit = 1000;
                // Coordinates are divided by 1000 as with points.txt, so 12345 becomes 12.345.
                _model.VPoints.Add(new VPoint(i, x/unit, y/unit, z/unit));

                i++;
            }

            //Parse points guides
            lines = Regex.Split(points_guide_buffer, "\r\n");
            foreach (string line in lines)
            {
                // A '$' anywhere in a guide line ends the whole constructor, so later lines are
                // never read; every guide line before it must hold a range, because an empty line
                // has no '-' part and throws.
                if (line.Contains('$'))
                    return;

                var ids = ParseIdsOfPointsGuide(line);
                var vPolygon = new List<VPoint>();
                foreach (var id in ids)
                {
                    // Ids with no matching point are dropped silently, so a range can yield a
                    // shorter or empty polygon.
                    VPoint p = _model.VPoints.FirstOrDefault(c => c.Id == id);
                    if (p != null)
                    {
                        vPolygon.Add(p);
                    }
                }
                // Guide polygons go to BaseTriangles, which ToString does not write, so they are
                // not saved in the model file.
                _model.BaseTriangles.Add(new VPolygon { VPoints = vPolygon });
            }
        }

        //"1-12 ;\t\t//0: Điểm Khởng chế mặt phẳnglớp đất (sử dụng trong khoảnh khắc nghiệm thu trước khi đổlớp đất này) → Lưu ý: khi nào chuyển sang Mặt phẳng Tháikhông thể dùng lại khởng chế mặt phẳng lớp đất, phải thu thuậtlại tọa độ điểm khống chế sử dụng khống chế mặt phẳng BãiVán.)"
        private IList<int> ParseIdsOfPointsGuide(string line)
        {
            // Example: "3-6 ;..." yields 3, 4, 5, 6; a range whose start exceeds its end yields an
            // empty list, and a missing '-' or a non-numeric bound throws.
            string realpart = line.Split(new char[] { ';' }).First(); //1-12

            
            var results = new List<int>();
            string begin = realpart.Split(new char[] { '-' }).First().Trim(new Char[] { ' ' }); //1
            string end = realpart.Split(new char[] { '-' }).ElementAt(1).Trim(new Char[] { ' ' }); //12

            var beginId = int.Parse(begin);
            var endId = int.Parse(end);

            for (int currId = beginId; currId <= endId; currId++ )
            {
                results.Add(currId);
            }
            return results;
        }

        //Parse LS file
        private void Parse(string buffer)
        {
            string[] lines = Regex.Split(buffer, "\r\n");
            for (int lineNumb = 0; lineNumb < lines.Count(); lineNumb++)
            {
                if (String.IsNullOrEmpty(lines[lineNumb]))
                    continue;
                // Skipped even when it holds data, so a file without the header line loses its
                // first entry.
                if (lineNumb < 1)
                    continue;//Header

                // Markers are tested in this order, so a point line whose note contains "@@" or
                // "##" is still read as a point.
                if (lines[lineNumb].Contains("!!"))
                {
                    var p = ParseVPoint(lines[lineNumb]);
                    _model.VPoints.Add(p);
                }
                else if (lines[lineNumb].Contains("@@"))
                {
                    var line = ParseVLine(lines[lineNumb]);
                    _model.AddVLines(line);
                }
                else if (lines[lineNumb].Contains("##"))
                {
                    var polygon = ParsePolygon(lines[lineNumb]);
                    _model.Triangles.Add(polygon);
                }
            }
        }

        private VPoint ParseVPoint(string line)
        {
            // Every "!!" is removed, including any inside the note, and the rest is read in
            // points.txt layout, so coordinates are divided by 1000 and the id is taken after '@'.
            string lineExact = line.Replace("!!", "");

            VPoint point = VPoint.ParseLineOfPointTxtFile(lineExact);

            return point;
        }

        private VLine ParseVLine(string line)
        {
            try
            {
                // Text after ';' (the note) is dropped; for example, @@4,9; //x links point 4 to
                // point 9 in that order.
                string lineExact = line.Split(new char[] { ';' }).First();
                string id2 = lineExact.Split(new char[] { ',' }).ElementAt(1);
                string id1 = lineExact.Split(new char[] { ',' }).ElementAt(0).Replace("@@", "");

                var pA = GetPointById(int.Parse(id1));
                var pB = GetPointById(int.Parse(id2));

                return new VLine(pA, pB);
            }
            catch (Exception ex)
            {
                // The full exception text is added to Log before rethrowing, so the constructor
                // still fails.
                Log += ex.ToString() + "\r\n";
                throw;
            }
        }

        private VPolygon ParsePolygon(string line)
        {
            try
            {
                VPolygon result = new VPolygon();
                line = line.Replace("##", "");            
                // Example: ##1,2,3; //x resolves ids 1, 2 and 3 in order; int.Parse accepts spaces
                // around ids, but an empty field throws.
                string lineReal = line.Split(new char[] { ';' }).First();
                string[] ids = lineReal.Split(new char[] { ',' });
                foreach (var idString in ids)
                {
                    var p = GetPointById(int.Parse(idString));
                    result.VPoints.Add(p);
                }
                return result;
            }
            catch (Exception ex)
            {
                Log += ex.ToString() + "\r\n";
                throw;
            }
        }

        private VPoint GetPointById(int id)
        {    
            // Linear search, so each lookup costs the number of points; with duplicate ids the
            // first point read wins.
            var point = _model.VPoints.FirstOrDefault(c => c.Id == id);
            if (point != null)
            {
                return point;
            }
            else
            {
                string errorString = String.Format("ERROR: Cound not found point have id = {0}", id);
                throw new Exception(errorString);
            }    
        }


        /// <summary>
        /// Hides rather than overrides object.ToString, so it runs only through a VModelFile
        /// reference, as ExportTo uses it.
        /// </summary>
        public string ToString()
        {
            string result = "Đây là file format của RalteRex \r\n";
            foreach (var vpoint in _model.VPoints)
            {
                result += ToString(vpoint);
            }

            foreach (var vLine in _model.VLines)
            {
                result += ToString(vLine);
            }

            foreach (var vPolygon in _model.Triangles)
            {
                result += ToString(vPolygon);
            }
            return result;
        }

        private string ToString(VPoint point)
        {
            // Points are written in points.txt layout, so their coordinates are multiplied by 1000
            // and divided by it again when read back.
            return "!!" + point.ToDataTypeString(DataFileType.POINTFILE) + "\r\n";
        }

        private string ToString(VLine line)
        {
            // A null note prints as nothing after //, and ParseVLine discards notes when reading
            // back.
            return String.Format("@@{0},{1}; \t\t//{2}\r\n", line.Point1.Id, line.Point2.Id, line.Notes);
        }

        //"##1,2,3,4,5;\r\n";
        public string ToString(VPolygon polygon)
        {
            string result = "##";
            for (int i = 0; i < polygon.VPoints.Count(); i++)
            {
                // The last id ends with ';' instead of ','; for ids 7 and 8 the line is ##7,8;.
                if (i == polygon.VPoints.Count() - 1)
                {
                    result += String.Format("{0};", polygon.VPoints.ElementAt(i).Id);
                }
                else
                {
                    result += String.Format("{0},", polygon.VPoints.ElementAt(i).Id); 
                }
            }
            return result + "\r\n";
        }

        /// <summary>
        /// Any format other than the model file name is ignored without writing or logging.
        /// </summary>
        public void ExportTo(String fileType, string fileName)
        {
            if (fileType == DataFileType.MODELFILE)
            {
                string buffer = ToString();
                WriteToFile(buffer, fileName);
            }
        }


        private void WriteToFile(string buffer, string fileName)
        {
            try
            {
                using (System.IO.StreamWriter writer = new System.IO.StreamWriter(fileName))
                {
                    writer.Write(buffer);
                }
            }
            catch (Exception ex)
            {
                // Replaces Log, dropping any parse errors collected earlier.
                Log = "Exception: " + ex.Message;
            }
        }

        private String _log;
        public string Log
        {
            get
            {
                return _log;
            }
            set
            {
                _log = value;
            }
        }
    }
}
