/*
 * Stand-in for HelixToolkit.Wpf's geometry helpers: Polygon3D holds its points, MaterialHelper makes
 * a plain diffuse material, and MeshBuilder builds the positions and triangle indices of the
 * spheres and triangles added to it (no normals or texture coordinates).
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public class Polygon3D
    {
        public Polygon3D(IList<Point3D> points)
        {
            Points = points;
        }

        public IList<Point3D> Points { get; set; }
    }

    public static class MaterialHelper
    {
        public static Material CreateMaterial(Color color)
        {
            return new DiffuseMaterial(new SolidColorBrush(color));
        }
    }

    public class MeshBuilder
    {
        private readonly Point3DCollection positions = new Point3DCollection();
        private readonly Int32Collection triangleIndices = new Int32Collection();

        public MeshBuilder(bool generateNormals, bool generateTextureCoordinates)
        {
        }

        public void AddTriangle(Point3D p1, Point3D p2, Point3D p3)
        {
            int index = positions.Count;
            positions.Add(p1);
            positions.Add(p2);
            positions.Add(p3);
            triangleIndices.Add(index);
            triangleIndices.Add(index + 1);
            triangleIndices.Add(index + 2);
        }

        /// <summary>
        /// Rings of thetaDiv points around the Z axis, from the top pole (phi = 0) to the bottom
        /// one (phi = pi) in phiDiv steps, joined by two triangles a quad.
        /// </summary>
        public void AddSphere(Point3D center, double radius, int thetaDiv, int phiDiv)
        {
            int index = positions.Count;
            for (int i = 0; i <= phiDiv; i++)
            {
                double phi = Math.PI * i / phiDiv;
                for (int j = 0; j < thetaDiv; j++)
                {
                    double theta = 2 * Math.PI * j / thetaDiv;
                    positions.Add(new Point3D(
                        center.X + radius * Math.Sin(phi) * Math.Cos(theta),
                        center.Y + radius * Math.Sin(phi) * Math.Sin(theta),
                        center.Z + radius * Math.Cos(phi)));
                }
            }

            for (int i = 0; i < phiDiv; i++)
            {
                for (int j = 0; j < thetaDiv; j++)
                {
                    int a = index + i * thetaDiv + j;
                    int b = index + i * thetaDiv + (j + 1) % thetaDiv;
                    int c = a + thetaDiv;
                    int d = b + thetaDiv;
                    triangleIndices.Add(a);
                    triangleIndices.Add(c);
                    triangleIndices.Add(b);
                    triangleIndices.Add(b);
                    triangleIndices.Add(c);
                    triangleIndices.Add(d);
                }
            }
        }

        public MeshGeometry3D ToMesh(bool freeze = false)
        {
            var mesh = new MeshGeometry3D
            {
                Positions = positions.Clone(),
                TriangleIndices = triangleIndices.Clone()
            };
            if (freeze)
            {
                mesh.Freeze();
            }
            return mesh;
        }
    }
}
