/*
 * Holds an ordered ring of points that outlines one polygon and derives everything else from it on
 * each read: a fan of triangles, closing edges, line visuals and a text form. None of the derived
 * values are cached. Each getter or Get method walks the current VPoints, so it reflects whatever
 * points and coordinates are present at that moment. Coordinates are refreshed in place by
 * matching point Ids, so triangles and edges built earlier from these same VPoint objects also see
 * the new positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf;
using RalteRex.VolumeCalculator.Data;

namespace MvvmManipulatorDemo.ViewModels
{
    public class VPolygon
    {
        public VPolygon()
        {
            // The list starts empty, so VTriangles and the line lists are empty and V1 to V3 are
            // zero vectors until points are added.
            VPoints = new List<VPoint>();
        }
        public Polygon3D Polygon3D
        {
            get
            {
                // A new Polygon3D is built from a snapshot of the coordinates on every read, so
                // later point moves do not reach an instance already returned.
                return new Polygon3D(VPoints.Select(c => c.Point3D).ToList());
            }
        }

        public IList<VPoint> VPoints { get; set; }

        /// <summary>
        /// Fan triangulation from the first vertex yields n-2 triangles: for five points it gives
        /// (0,1,2), (0,2,3) and (0,3,4); fewer than three points gives an empty list.
        /// </summary>
        public IList<VTriangle> VTriangles
        {
            get
            {
                var result = new List<VTriangle>();
                if (VPoints.Count() >= 3)
                {
                    for (int i = 1; i < VPoints.Count() - 1; i++)
                    {
                        result.Add(new VTriangle(VPoints[0],VPoints[i],VPoints[i+1]));
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// V1, V2 and V3 copy the first three vertices into vectors only when at least three points
        /// exist, otherwise they return default(Vector3D), which is (0,0,0).
        /// </summary>
        public Vector3D V1
        {
            get
            {
                if (VPoints.Count() >= 3)
                {
                    return new Vector3D()
                               {
                                   X = VPoints.ElementAt(0).Point3D.X,
                                   Y = VPoints.ElementAt(0).Point3D.Y,
                                   Z = VPoints.ElementAt(0).Point3D.Z,
                               };
                }
                return default(Vector3D);
            }
        }
        public Vector3D V2
        {
            get
            {
                if (VPoints.Count() >= 3)
                {
                    return new Vector3D()
                    {
                        X = VPoints.ElementAt(1).Point3D.X,
                        Y = VPoints.ElementAt(1).Point3D.Y,
                        Z = VPoints.ElementAt(1).Point3D.Z,
                    };
                }
                return default(Vector3D);
            }
        }
        public Vector3D V3
        {
            get
            {
                if (VPoints.Count() >= 3)
                {
                    return new Vector3D()
                               {
                                   X = VPoints.ElementAt(2).Point3D.X,
                                   Y = VPoints.ElementAt(2).Point3D.Y,
                                   Z = VPoints.ElementAt(2).Point3D.Z,
                               };
                }
                return default(Vector3D);
            }
        }

        /// <summary>
        /// Points are matched by Id and only Point3D is replaced, so the VPoint objects themselves
        /// are kept; unmatched points keep their old coordinates, and with duplicate Ids in
        /// listPoint the first match wins.
        /// </summary>
        public void UpdateCoordiateOfVPoints(IList<VPoint> listPoint)
        {
            foreach (var point in VPoints)
            {
                var coordinate = listPoint.FirstOrDefault(c => c.Id == point.Id);
                if (coordinate != null)
                {
                    point.Point3D = coordinate.Point3D;
                }
            }
        }

        /// <summary>
        /// Builds one two-point segment per vertex and joins the last vertex back to the first. For
        /// three points the segments are 0-1, 1-2 and 2-0; a single point gives one segment from
        /// the point to itself.
        /// </summary>
        public IList<LinesVisual3D> GetLinesVisual(System.Windows.Media.Color color)
        {
            var result = new List<LinesVisual3D>();
            for (int i = 0; i < VPoints.Count(); i++)
            {
                LinesVisual3D visual3D = new LinesVisual3D() { Color = color };
                if (i == VPoints.Count() -1)
                {
                    visual3D.Points = new List<Point3D>()
                                          {
                                              VPoints.ElementAt(i).Point3D,
                                              VPoints.ElementAt(0).Point3D
                                          };
                }
                else
                {
                    visual3D.Points = new List<Point3D>()
                                          {
                                              VPoints.ElementAt(i).Point3D,
                                              VPoints.ElementAt(i+1).Point3D
                                          };
                }
                result.Add(visual3D);
            }
            return result;
        }
         /// <summary>
         /// Uses the same edge order as GetLinesVisual, so index i names the same edge in both
         /// lists.
         /// </summary>
         public IList<VLine> GetVLines()
         {
             var result = new List<VLine>();
             for (int i = 0; i < VPoints.Count(); i++)
             {
                 VLine line;
                 if (i == VPoints.Count() - 1)
                 {
                     
                     line = new VLine(VPoints.ElementAt(i), VPoints.ElementAt(0));
                     result.Add(line);
                 }
                 else
                 {
                     line = new VLine(VPoints.ElementAt(i), VPoints.ElementAt(i+1));
                     result.Add(line);
                 }
             }
             return result;
         }

        /// <summary>
        /// The output has an "@@" prefix, then each vertex's ToDataTypeString separated by commas,
        /// with a semicolon after the last one; an empty polygon yields just "@@".
        /// </summary>
        public string ToString()
        {
            string result = "@@";
            for (int i = 0; i < VPoints.Count(); i++)
            {
                if (i == VPoints.Count() -1)
                {
                    result += String.Format("{0};", VPoints.ElementAt(i).ToDataTypeString(""));
                }
                else
                {
                    result += String.Format("{0},", VPoints.ElementAt(i).ToDataTypeString(""));
                }
            }
            return result;
        }
    }
}
