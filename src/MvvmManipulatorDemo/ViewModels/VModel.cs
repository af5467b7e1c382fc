/*
 * Keeps a point, line and triangle model in memory and builds from it the closed surface used for
 * a volume calculation. Points are keyed by Id: AddOrUpdate merges incoming points by Id and then
 * pushes the coordinates into the stored lines and surface triangles. GetCoverLine finds the
 * boundary edges of the surface triangles. GetBaseCoverLine projects those edges down to a given
 * Z, builds two wall triangles per edge and one base polygon, and stores them in BaseTriangles;
 * VolumeTriangles joins surface and base triangles. GetBaseCoverLine clears BaseTriangles first,
 * so triangles added earlier through AddTriangle are lost when it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf;
using NLog;
using RalteRex.VolumeCalculator.Data;

namespace MvvmManipulatorDemo.ViewModels
{
    public class VModel
    {
        public VModel()
        {
        }

        public IList<VPoint> VPoints = new List<VPoint>();
        IList<VLine> _vLines = new List<VLine>();
        public IList<VPolygon> Triangles = new List<VPolygon>();
        public IList<VPolygon> BaseTriangles = new List<VPolygon>();
        public IList<VLine> VLines { get { return _vLines; } }

        #region Update

        /// <summary>
        /// Skips the add and returns false when any stored line is Equal to the new one, so the
        /// list holds no Equals-duplicates.
        /// </summary>
        public bool AddVLines(VLine line)
        {
            foreach (VLine vLine in _vLines)
            {
                if (line.Equals(vLine))
                {
                    return false;
                }

            }
            _vLines.Add(line);
            return true;
        }

        public bool RemoveVLine(VLine line)
        {
            foreach (VLine vLine in _vLines)
            {
                if (line.Equals(vLine))
                {
                    // Returning right after Remove matters: carrying on with the foreach over the
                    // modified list would throw InvalidOperationException.
                    _vLines.Remove(vLine);
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Shifts every point so the mean X and mean Y become zero. Z is shifted by the mean Z, or
        /// by the given value when it differs from the 100000 default. For example, with Z values
        /// 10 and 20 and Z = 5, the results are 5 and 15. The new points reach AddOrUpdate, which
        /// matches them by Id and copies the coordinates into the existing objects, so lines and
        /// triangles keep their references.
        /// </summary>
        public void Centerlize(double Z = 100000)
        {
            double averX = VPoints.Sum(c => c.Point3D.X) / VPoints.Count();
            double averY = VPoints.Sum(c => c.Point3D.Y) / VPoints.Count();
            double averZ = VPoints.Sum(c => c.Point3D.Z) / VPoints.Count();

            if (Z != 100000)
            {
                averZ = Z;
            }
            List<VPoint> list = VPoints.Select(
                c => new VPoint(c.Id, new Point3D(c.Point3D.X - averX, c.Point3D.Y - averY, c.Point3D.Z - averZ))
                ).ToList();
            AddOrUpdate(list);
        }

        #endregion

        #region Caculate Volume

        /// <summary>
        /// Builds a new list on every read, so adding to or removing from it does not change the
        /// model.
        /// </summary>
        public IList<VPolygon> VolumeTriangles
        {
            get
            {
                List<VPolygon> allTri = new List<VPolygon>();
                allTri.AddRange(Triangles);
                allTri.AddRange(BaseTriangles);
                return allTri;
            }
        }


        #region Caculate Cover Line
        /// <summary>
        /// Tinh nhung canh tu 1 đến N polygon không bi lap lai
        /// nghĩa là không phải canh chung
        /// </summary>
        /// <returns></returns>
        public IList<VLine> GetCoverLine()
        {
            List<VLine> lines = new List<VLine>();
            foreach (var tri in Triangles)
            {
                lines.AddRange(tri.GetVLines());
            }



            // Keeps an edge only when exactly one edge from all the triangles Compares equal to
            // it, counting itself. Example: two triangles sharing edge AB produce AB twice, so it
            // is dropped and the other four edges are returned. Each edge is compared with every
            // other one, so the cost grows with the square of the edge count.
            List<VLine> result = new List<VLine>();
            foreach (var line in lines.ToList())
            {
                var sameLines = lines.Where(c => c.Compare(line));
                if (sameLines != null && sameLines.Count() == 1)
                {
                    result.Add(line);
                }
            }
            return result;
        }

        /// <summary>
        /// Chains lines end to start, beginning with the first line, and makes Count-1 attempts.
        /// When no next line is found it logs and tries again from the same line, so the result can
        /// be shorter than the input.
        /// </summary>
        public IList<VLine> OrderCoverLine(IList<VLine> listLine)
        {
            List<VLine> result = new List<VLine>();
            if (!listLine.Any())
            {
                return result;
            }

            VLine first = listLine.First();
            result.Add(first);

            for (int i = 1; i < listLine.Count(); i++)
            {
                VLine found = null;
                if (findNextLine(first, listLine, out found))
                {
                    result.Add(found);
                    first = found;
                }
                else
                {
                    LogManager.GetCurrentClassLogger().Error("ERROR OrderCoverLine()");
                }
            }
            return result;
        }


        public List<LinesVisual3D> GetBaseCoverLine(double baseZ)
        {
            List<LinesVisual3D> result = new List<LinesVisual3D>();
            var coverLines = GetCoverLine();
            List<VLine> baseLines = new List<VLine>();
            // Cleared before the empty check, so a model with no boundary edges is left with no
            // base triangles.
            BaseTriangles.Clear();
            if (!coverLines.Any())
            {
                return result;
            }

            foreach (var line in coverLines)
            {
                // The projected point keeps the Id of the top point. findNextLine links lines by
                // Id, so baseLines still chain in the same order as the boundary.
                var p1 = new VPoint(line.Point1.Id,
                    new Point3D() { X = line.Point1.Point3D.X, Y = line.Point1.Point3D.Y, Z = baseZ });
                var p2 = new VPoint(line.Point2.Id, new Point3D()
                {
                    X = line.Point2.Point3D.X,
                    Y = line.Point2.Point3D.Y,
                    Z = baseZ
                });
                baseLines.Add(new VLine(p1, p2));
                // Each boundary edge and its projection form a vertical quad, split into the
                // triangles (top1, top2, base2) and (top1, base2, base1).
                var upperTriangle = new VPolygon()
                {
                    VPoints = new List<VPoint>() { line.Point1, line.Point2, p2 }

                };
                result.AddRange(upperTriangle.GetVLines().Select(c => c.LineVisual(Colors.Black)));
                var lowerTriangle = new VPolygon()
                {
                    VPoints = new List<VPoint>() { line.Point1, p2, p1 }

                };
                result.AddRange(lowerTriangle.GetVLines().Select(c => c.LineVisual(Colors.Gray)));

                BaseTriangles.Add(upperTriangle);
                BaseTriangles.Add(lowerTriangle);

                result.Add(line.LineVisual(Colors.Red));
                result.Add(new VLine(p1, p2).LineVisual(Colors.Blue));
            }

            // Runs only on a non-empty list, which GetVPolygonFromLine needs because it reads
            // element 0.
            var pbase = GetVPolygonFromLine(baseLines);

            BaseTriangles.Add(pbase);

            return result;
        }

        /// <summary>
        /// Walks the chain from the first line and appends each next line's end point. For a closed
        /// ring of n edges this gives n+1 points, with the first point repeated at the end. When
        /// the chain breaks early, fewer points come back and a debug message is logged.
        /// </summary>
        VPolygon GetVPolygonFromLine(IList<VLine> listLine)
        {
            List<VPoint> vPoints = new List<VPoint>();
            VLine first = listLine.ElementAt(0);
            VPoint pointFirst = first.Point1;
            vPoints.Add(pointFirst);
            var second = first.Point2;
            vPoints.Add(second);

            for (int i = 1; i < listLine.Count(); i++)
            {
                VLine found = null;
                if (findNextLine(first, listLine, out found))
                {
                    first = found;
                    vPoints.Add(found.Point2);
                }
            }
            if (vPoints.Count() < listLine.Count())
            {
                LogManager.GetCurrentClassLogger()
                    .Debug(string.Format("ERROR GetVPolygonFromLine(): points {0}: lines {1}", vPoints.Count(),
                        listLine.Count()));
            }

            return new VPolygon() { VPoints = vPoints };
        }

        /// <summary>
        /// Accepts a line that starts where the given line ends, unless it just goes back to the
        /// given line's start. Example: from A→B, the line B→A is rejected and B→C is accepted. The
        /// scan does not stop at a match, so with several candidates the last one wins.
        /// </summary>
        bool findNextLine(VLine line, IList<VLine> listLine, out VLine nextLine)
        {
            bool result = false;
            nextLine = null;

            foreach (VLine vLine in listLine)
            {
                if (line.Point2.Id == vLine.Point1.Id && line.Point1.Id != vLine.Point2.Id)
                {
                    result = true;
                    nextLine = vLine;
                }
            }
            return result;
        }

        public IList<VLine> CheckCoverLine(IList<VLine> listLine)
        {
            VLine first = listLine.First();
            return null;
        }

        /// <summary>
        /// Uses the same rule as findNextLine but returns the first match instead of the last.
        /// </summary>
        bool findNextVLine(VLine line, IList<VLine> listLine, out VLine foundLine)
        {
            foreach (VLine line1 in listLine)
            {
                if (line.Point2.Id == line1.Point1.Id && line.Point1.Id != line1.Point2.Id)
                {
                    foundLine = line1;
                    return true;
                }
            }

            foundLine = null;
            return false;
        }

        #endregion

        #endregion

        /// <summary>
        /// Add point or Update point
        /// base on its Id to add the Point
        /// </summary>
        public bool AddOrUpdate(IList<VPoint> listVPoint)
        {
            // An existing Id gets its coordinates overwritten in the stored object. A new Id adds
            // the incoming object itself, with its Notes set. Only lines and surface triangles are
            // refreshed afterwards, not BaseTriangles. The method always returns true.
            foreach (VPoint point in listVPoint)
            {
                VPoint foundPoint = VPoints.FirstOrDefault(c => c.Id == point.Id);
                if (foundPoint != null)
                {
                    //Update
                    UpdateVPoint(point);
                }
                else
                {
                    point.Notes = "Thêm mới";
                    VPoints.Add(point);
                }
            }
            UpdateCoordiateOfVLines();
            UpdateCoordiateOfTriangles();
            return true;
        }

        public bool CloneAndAdd(IList<VPoint> listPoint)
        {
            // Max throws when VPoints is empty. The Id offset is the next multiple of 100 above
            // the largest Id. For example, max 57 gives 100, so Id 3 becomes 103; max 250 gives
            // (2+1)*100 = 300. When max is 0 or less the offset is 0 and the clones reuse the
            // original Ids.
            double max = VPoints.Max(c => c.Id);
            int add = 0;
            if (max > 0 && max < 100)
            {
                add = 100;
            }
            else if (max >= 100)
            {
                add = ((int)(max / 100) + 1) * 100;
            }
            List<VPoint> list = new List<VPoint>();
            foreach (VPoint vPoint in listPoint)
            {
                string notes = string.Format("Clone from {0}", vPoint.Id);
                if (!string.IsNullOrEmpty(vPoint.Notes))
                {
                    notes = vPoint.Notes + "," + notes;
                }
                // Clones are added only to VPoints and are not linked to any line or triangle.
                VPoints.Add(new VPoint(add + vPoint.Id, vPoint.Point3D) { Notes = notes });
            }
            return true;
        }

        /// <summary>
        /// Ids with no matching point are skipped silently, so the polygon can have fewer points
        /// than requested.
        /// </summary>
        public void AddTriangle(IList<int> listId)
        {
            List<VPoint> tri = new List<VPoint>();
            foreach (int id in listId)
            {
                VPoint foundPoint = VPoints.FirstOrDefault(c => c.Id == id);
                if (foundPoint != null)
                {
                    tri.Add(foundPoint);
                }
            }
            BaseTriangles.Add(new VPolygon() { VPoints = tri });
        }

        #region Update Point

        void UpdateVPoint(VPoint point)
        {
            // Writes into every stored point with the Id, not just the first one.
            for (int i = 0; i < VPoints.Count(); i++)
            {
                if (VPoints.ElementAt(i).Id == point.Id)
                {
                    VPoints.ElementAt(i).Point3D = point.Point3D;
                }
            }
        }

        void UpdateCoordiateOfVLines()
        {
            foreach (VLine vLine in VLines)
            {
                vLine.UpdateCoordiateOfLine(VPoints);
            }
        }
        void UpdateCoordiateOfTriangles()
        {
            foreach (VPolygon triangle in Triangles)
            {
                triangle.UpdateCoordiateOfVPoints(VPoints);
            }
        }
        #endregion

        /// <summary>
        /// Drops the point and the lines that contain it. Triangles that still reference the point
        /// are left unchanged.
        /// </summary>
        public bool RemovePoints(IList<VPoint> listPoint)
        {
            foreach (VPoint vPoint in listPoint)
            {
                VPoints.Remove(vPoint);
                removeVLineContainPoints(vPoint);
            }
            return true;
        }

        bool removeVLineContainPoints(VPoint point)
        {
            // Matches are collected first and removed afterwards, because removing inside the
            // foreach over VLines would throw.
            List<VLine> lines = new List<VLine>();
            foreach (VLine vLine in VLines)
            {
                if (vLine.Point1 == point || vLine.Point2 == point)
                {
                    lines.Add(vLine);
                }
            }
            foreach (VLine line in lines)
            {
                VLines.Remove(line);
            }
            return true;
        }

        /// <summary>
        /// Searches both the surface triangles and the base triangles.
        /// </summary>
        public IList<VPolygon> GetVPolygonContainsVPoint(VPoint point)
        {
            List<VPolygon> result = new List<VPolygon>();
            foreach (VPolygon tri in VolumeTriangles)
            {
                if (isVPolygonHasVPoint(tri, point)) result.Add(tri);
            }
            return result;
        }

        bool isVPolygonHasVPoint(VPolygon polygon, VPoint point)
        {
            return polygon.VPoints.Contains(point);
        }

        #region Dimetion
        /// <summary>
        /// Extent along each axis, as the largest coordinate minus the smallest.
        /// </summary>
        public double XLenght { get { return MaxXPoint.Point3D.X - MinXPoint.Point3D.X; } }
        public double YLenght { get { return MaxYPoint.Point3D.Y - MinYPoint.Point3D.Y; } }
        public double ZLenght { get { return MaxZPoint.Point3D.Z - MinZPoint.Point3D.Z; } }


        public VPoint MaxXPoint
        {
            get
            {
                // The Max is recomputed inside the predicate for each element, so the cost grows
                // with the square of the point count. First throws when VPoints is empty.
                VPoint result =
                    VPoints.First(
                        c => (VPoints.Max(m => m.Point3D.X) == c.Point3D.X));
                return result;
            }
        }

        public VPoint MinXPoint
        {
            get
            {
                VPoint result =
                    VPoints.First(
                        c => (VPoints.Min(m => m.Point3D.X) == c.Point3D.X));
                return result;
            }
        }

        public VPoint MaxYPoint
        {
            get
            {
                VPoint result =
                    VPoints.First(
                        c => (VPoints.Max(m => m.Point3D.Y) == c.Point3D.Y));
                return result;
            }
        }

        public VPoint MinYPoint
        {
            get
            {
                VPoint result =
                    VPoints.First(
                        c => (VPoints.Min(m => m.Point3D.Y) == c.Point3D.Y));
                return result;
            }
        }

        public VPoint MaxZPoint
        {
            get
            {
                VPoint result =
                    VPoints.First(
                        c => (VPoints.Max(m => m.Point3D.Z) == c.Point3D.Z));
                return result;
            }
        }

        public VPoint MinZPoint
        {
            get
            {
                VPoint result =
                    VPoints.First(
                        c => (VPoints.Min(m => m.Point3D.Z) == c.Point3D.Z));
                return result;
            }
        }

        #endregion
       
    }
}
