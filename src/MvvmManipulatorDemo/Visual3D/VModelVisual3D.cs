/*
 * Turns view-model points and polygons into WPF 3D content. The static path GetTriangles →
 * createVPolygon → CreateTriangle fan-triangulates each polygon of a model and gives every
 * triangle its own blue mesh. The instance methods build a point-cloud visual, whose point size
 * comes from the shared size field, and a closed loop of line segments.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using MvvmManipulatorDemo.ViewModels;
using HelixToolkit.Wpf;
using RalteRex.VolumeCalculator.Data;

namespace MvvmManipulatorDemo.Visual3D
{
    public class VModelVisual3D
    {
        /// <summary>
        /// Only GetVPointsVisual3D reads this field; the static methods have no access to it.
        /// </summary>
        private double size = 5;
        /// <summary>
        /// Every polygon is flattened into one group, and a polygon with fewer than three points
        /// adds no children.
        /// </summary>
        public static Model3DGroup GetTriangles(VModel model)
        {
            var result = new Model3DGroup();          

            var geometryModel3Ds = new List<GeometryModel3D>();
            foreach (VPolygon triangle in model.Triangles)
            {
                geometryModel3Ds.AddRange(createVPolygon(triangle));
            }
            foreach (var item in geometryModel3Ds)
            {
                result.Children.Add(item);
            }
            return result;
        }

        private static List<GeometryModel3D> createVPolygon(VPolygon polygon)
        {
            var result = new List<GeometryModel3D>();
            foreach (var item in polygon.VTriangles)
            {
                // One GeometryModel3D is created per triangle, so a polygon of n points adds n-2
                // separate models instead of one combined mesh.
                GeometryModel3D geometryModel3D = CreateTriangle(item);
                result.Add(geometryModel3D);
            }
            return result;
        }
        private static GeometryModel3D CreateTriangle(VTriangle triangle)
        {
            var builder = new MeshBuilder(false, true);
            builder.AddTriangle(triangle.P1.Point3D, triangle.P2.Point3D, triangle.P3.Point3D);
            return new GeometryModel3D(builder.ToMesh(),
                MaterialHelper.CreateMaterial(Colors.Blue));
        }

        public PointsVisual3D GetVPointsVisual3D(IList<VPoint> listPoint,System.Windows.Media.Color color)
        {
            PointsVisual3D result = new PointsVisual3D()
                                        {
                                            Size = size,
                                            Color = color
                                        };
            // The coordinates are copied when the call is made, so moving the points afterwards
            // does not update the returned visual.
            var point3Ds = new Point3DCollection(listPoint.Select(c => c.Point3D).ToList());
            result.Points = point3Ds;
            return result;
        }
        /// <summary>
        /// Uses the same wrap-around segment logic as VPolygon.GetLinesVisual but works on any
        /// point list. An empty list gives no segments, and a single point gives one zero-length
        /// segment.
        /// </summary>
        public IList<LinesVisual3D> GetLinesFromPoints(IList<VPoint> listPoints, System.Windows.Media.Color color)
        {
            // This is a deferred query, so each Count and ElementAt call below enumerates
            // listPoints again.
            var listPoint3D = listPoints.Select(c => c.Point3D);
            var result = new List<LinesVisual3D>();
            for (int i = 0; i < listPoint3D.Count(); i++)
            {
                LinesVisual3D visual3D = new LinesVisual3D() {Color = color};
                if (i == listPoint3D.Count() - 1)
                {
                    visual3D.Points = new List<Point3D>()
                                          {
                                              listPoint3D.ElementAt(i),
                                              listPoint3D.ElementAt(0)
                                          };
                }
                else
                {
                    visual3D.Points = new List<Point3D>()
                                          {
                                              listPoint3D.ElementAt(i),
                                              listPoint3D.ElementAt(i+1)
                                          };
                }
                result.Add(visual3D);
            }
            return result;
        }
    }
}
