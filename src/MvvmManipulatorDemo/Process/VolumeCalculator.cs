/*
 * The volume of a triangulated stockpile above its base plane.
 */
using System;
using MvvmManipulatorDemo.ViewModels;

namespace MvvmManipulatorDemo.Process
{
    public static class VolumeCalculator
    {
        /// <summary>
        /// Sums, over the triangles of the model's surface, the area projected on the XY plane
        /// times the mean height of the three corners above baseZ; a 10 x 10 square at z = 3 with
        /// baseZ 1 gives 200.
        /// </summary>
        public static double VolumeOfMesh_Method2(VModel model, double baseZ)
        {
            double volume = 0;
            foreach (var polygon in model.Triangles)
            {
                foreach (var triangle in polygon.VTriangles)
                {
                    var p1 = triangle.P1.Point3D;
                    var p2 = triangle.P2.Point3D;
                    var p3 = triangle.P3.Point3D;
                    double area = Math.Abs((p2.X - p1.X) * (p3.Y - p1.Y) - (p3.X - p1.X) * (p2.Y - p1.Y)) / 2;
                    volume += area * ((p1.Z + p2.Z + p3.Z) / 3 - baseZ);
                }
            }
            return volume;
        }
    }
}
