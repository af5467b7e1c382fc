/*
 * The vertex and cell types that the triangulations of ShellViewModel hand to MIConvexHull.
 */
using MIConvexHull;

namespace MvvmManipulatorDemo.Process
{
    public class Vertex : IVertex
    {
        /// <summary>
        /// A 2D vertex for the Delaunay triangulation, keeping the id of its point.
        /// </summary>
        public Vertex(double x, double y, int id)
        {
            Position = new[] { x, y };
            Id = id;
        }

        /// <summary>
        /// A 3D vertex for the convex hull.
        /// </summary>
        public Vertex(double x, double y, double z)
        {
            Position = new[] { x, y, z };
        }

        public double[] Position { get; set; }

        public int Id { get; set; }
    }

    public class Cell : TriangulationCell<Vertex, Cell>
    {
    }
}
