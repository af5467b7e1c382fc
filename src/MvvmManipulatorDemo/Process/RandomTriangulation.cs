/*
 * The 3D convex hull of a list of vertices as a model of triangle faces.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf;
using MIConvexHull;

namespace MvvmManipulatorDemo.Process
{
    public class RandomTriangulation
    {
        public Model3DGroup Model3DGroup { get; private set; }

        /// <summary>
        /// Every coordinate is multiplied by scale, and freeze freezes the mesh.
        /// </summary>
        public static RandomTriangulation Create(IList<Vertex> vertices, double scale, bool freeze)
        {
            var builder = new MeshBuilder(false, false);
            foreach (var face in ConvexHull.Create(vertices).Faces)
            {
                var corners = face.Vertices.Select(c => new Point3D(c.Position[0] * scale, c.Position[1] * scale, c.Position[2] * scale)).ToList();
                builder.AddTriangle(corners[0], corners[1], corners[2]);
            }

            var result = new RandomTriangulation { Model3DGroup = new Model3DGroup() };
            result.Model3DGroup.Children.Add(new GeometryModel3D
            {
                Geometry = builder.ToMesh(freeze),
                Material = Helper.greenMaterial,
                BackMaterial = Helper.insideMaterial
            });
            return result;
        }
    }
}
