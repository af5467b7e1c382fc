/*
 * Static helpers that turn a VModel into HelixToolkit visuals. They produce the stored lines plus
 * the gray edges of the surface triangles, the boundary edges in red, and one mesh with a small
 * sphere at each point.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf;
using RalteRex.VolumeCalculator.Data;

namespace MvvmManipulatorDemo.ViewModels
{
    public class VModelVisual
    {
        #region VPoints and VLines

        public static IList<LinesVisual3D> GetLinesVisual(VModel Model)
        {
            List<LinesVisual3D> result = new List<LinesVisual3D>();

            result.AddRange(
                Model.VLines.Select(c => c.LineVisual()).ToList());
            foreach (VPolygon tri in Model.Triangles)
            {
                result.AddRange(tri.GetLinesVisual(System.Windows.Media.Colors.Gray));
            }
            return result;
        }

        public static IList<LinesVisual3D> GetCoverLineVisual(VModel Model)
        {
            return
                Model.GetCoverLine().Select(c => c.LineVisual(System.Windows.Media.Colors.Red))
                .ToList();
        }

        /// <summary>
        /// Builds all the spheres into one mesh, so the points are drawn as a single
        /// GeometryModel3D. Each sphere has radius 0.1, 20 theta and 10 phi divisions. The builder
        /// is created without normals or texture coordinates.
        /// </summary>
        public static Model3DGroup GetModelVisual3D(VModel Model)
        {
            Model3DGroup result = new Model3DGroup();
            var meshBuilder = new MeshBuilder(false, false);

            List<Point3D> listP = Model.VPoints.Select(c => c.Point3D).ToList();
            foreach (Point3D point in listP)
            {
                meshBuilder.AddSphere(point, 0.1, 20, 10);
            }
            result.Children.Add(new GeometryModel3D()
            {
                Geometry = meshBuilder.ToMesh(true),
                Material = Helper.greenMaterial,
                BackMaterial = Helper.insideMaterial
            });
            return result;
        }

        #endregion
    }
}
