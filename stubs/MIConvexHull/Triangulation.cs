/*
 * Small working replacement for the MIConvexHull library, which is not served: the vertex and cell
 * types, the computation settings, and VoronoiMesh.Create, whose cells are the 2D Delaunay
 * triangles of the vertices' x and y, computed by NetTopologySuite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;

namespace MIConvexHull
{
    public interface IVertex
    {
        double[] Position { get; }
    }

    public class ConvexFace<TVertex, TFace>
        where TVertex : IVertex
        where TFace : ConvexFace<TVertex, TFace>
    {
        public TVertex[] Vertices { get; set; }
    }

    public class TriangulationCell<TVertex, TCell> : ConvexFace<TVertex, TCell>
        where TVertex : IVertex
        where TCell : ConvexFace<TVertex, TCell>
    {
    }

    public class VoronoiEdge<TVertex, TCell>
        where TVertex : IVertex
        where TCell : TriangulationCell<TVertex, TCell>
    {
    }

    public enum PointTranslationType
    {
        None,
        PreventIntegerOverflow
    }

    public class ConvexHullComputationConfig
    {
        /// <summary>
        /// With PreventIntegerOverflow the points are moved so that their centroid is the origin
        /// before they are computed, which keeps surveyed coordinates small.
        /// </summary>
        public PointTranslationType PointTranslationType { get; set; }

        public double PlaneDistanceTolerance { get; set; }

        /// <summary>
        /// Kept for the caller that sets it; no shift is applied, because NetTopologySuite's
        /// triangulation needs none to break ties between points on one circle or one line.
        /// </summary>
        public Func<double> PointTranslationGenerator { get; set; }

        public static Func<double> RandomShiftByRadius(double radius)
        {
            var random = new Random(0);
            return () => radius * (2 * random.NextDouble() - 1);
        }
    }

    public class TriangulationComputationConfig : ConvexHullComputationConfig
    {
    }

    public class VoronoiMesh<TVertex, TCell, TEdge>
        where TVertex : IVertex
        where TCell : TriangulationCell<TVertex, TCell>, new()
        where TEdge : VoronoiEdge<TVertex, TCell>
    {
        /// <summary>
        /// The Delaunay triangles, each with its three vertices in counter-clockwise order.
        /// </summary>
        public IEnumerable<TCell> Vertices { get; internal set; }
    }

    public static class VoronoiMesh
    {
        public static VoronoiMesh<TVertex, TCell, VoronoiEdge<TVertex, TCell>> Create<TVertex, TCell>(IList<TVertex> data, TriangulationComputationConfig config)
            where TVertex : IVertex
            where TCell : TriangulationCell<TVertex, TCell>, new()
        {
            if (data.Count < 3)
            {
                throw new ArgumentException("The triangulation needs at least three points.");
            }

            double offsetX = 0, offsetY = 0;
            if (config.PointTranslationType == PointTranslationType.PreventIntegerOverflow)
            {
                offsetX = data.Average(c => c.Position[0]);
                offsetY = data.Average(c => c.Position[1]);
            }

            // The first vertex of each site wins when two vertices share one x and y.
            var vertexOfSite = new Dictionary<Coordinate, TVertex>();
            foreach (var vertex in data)
            {
                var site = new Coordinate(vertex.Position[0] - offsetX, vertex.Position[1] - offsetY);
                if (!vertexOfSite.ContainsKey(site))
                {
                    vertexOfSite.Add(site, vertex);
                }
            }

            var builder = new DelaunayTriangulationBuilder { Tolerance = config.PlaneDistanceTolerance };
            builder.SetSites(vertexOfSite.Keys);
            var cells = new List<TCell>();
            foreach (var triangle in builder.GetSubdivision().GetTriangleCoordinates(false))
            {
                var a = triangle[0];
                var b = triangle[1];
                var c = triangle[2];
                if (Orientation.Index(a, b, c) == OrientationIndex.Clockwise)
                {
                    b = triangle[2];
                    c = triangle[1];
                }
                cells.Add(new TCell { Vertices = new[] { vertexOfSite[a], vertexOfSite[b], vertexOfSite[c] } });
            }

            // Points all on one line give no triangle with an area.
            if (!cells.Any(c => Math.Abs(Turn(c.Vertices[0].Position, c.Vertices[1].Position, c.Vertices[2].Position)) > config.PlaneDistanceTolerance))
            {
                throw new ArgumentException("The triangulation needs points that are not all on one line.");
            }
            return new VoronoiMesh<TVertex, TCell, VoronoiEdge<TVertex, TCell>> { Vertices = cells };
        }

        /// <summary>
        /// Twice the signed area of the triangle a, b, c in x and y: positive when it turns
        /// counter-clockwise.
        /// </summary>
        private static double Turn(double[] a, double[] b, double[] c)
        {
            return (b[0] - a[0]) * (c[1] - a[1]) - (c[0] - a[0]) * (b[1] - a[1]);
        }
    }
}
