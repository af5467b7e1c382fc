/*
 * Small working replacement for MIConvexHull's ConvexHull.Create: the 3D convex hull of the
 * vertices, built incrementally from a first tetrahedron, as triangle faces whose vertices turn
 * counter-clockwise seen from outside, so that each face's normal points outward.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIConvexHull
{
    public class DefaultConvexFace<TVertex> : ConvexFace<TVertex, DefaultConvexFace<TVertex>>
        where TVertex : IVertex
    {
    }

    public class ConvexHull<TVertex, TFace>
        where TVertex : IVertex
        where TFace : ConvexFace<TVertex, TFace>
    {
        public IEnumerable<TFace> Faces { get; internal set; }
    }

    public static class ConvexHull
    {
        /// <summary>
        /// Fewer than four points, or points all in one plane, give a hull with no faces.
        /// </summary>
        public static ConvexHull<TVertex, DefaultConvexFace<TVertex>> Create<TVertex>(IList<TVertex> data)
            where TVertex : IVertex
        {
            const double tolerance = 1e-10;
            var hull = new ConvexHull<TVertex, DefaultConvexFace<TVertex>> { Faces = new List<DefaultConvexFace<TVertex>>() };
            var p = data.Select(c => c.Position).ToList();
            if (p.Count < 4)
            {
                return hull;
            }

            // First tetrahedron: the first point, the farthest from it, the farthest from their
            // line and the farthest from the plane of those three.
            int i0 = 0;
            int i1 = ArgMax(p.Count, i => Length(Subtract(p[i], p[i0])));
            int i2 = ArgMax(p.Count, i => Length(Cross(Subtract(p[i1], p[i0]), Subtract(p[i], p[i0]))));
            if (Length(Cross(Subtract(p[i1], p[i0]), Subtract(p[i2], p[i0]))) <= tolerance)
            {
                return hull;
            }
            int i3 = ArgMax(p.Count, i => Math.Abs(PlaneDistance(p, new[] { i0, i1, i2 }, p[i])));
            double side = PlaneDistance(p, new[] { i0, i1, i2 }, p[i3]);
            if (Math.Abs(side) <= tolerance)
            {
                return hull;
            }

            // Each face is oriented so that the fourth point lies behind it.
            var faces = side > 0
                ? new List<int[]> { new[] { i0, i2, i1 }, new[] { i0, i1, i3 }, new[] { i1, i2, i3 }, new[] { i2, i0, i3 } }
                : new List<int[]> { new[] { i0, i1, i2 }, new[] { i0, i3, i1 }, new[] { i1, i3, i2 }, new[] { i2, i3, i0 } };

            for (int i = 0; i < p.Count; i++)
            {
                var visible = faces.Where(f => PlaneDistance(p, f, p[i]) > tolerance).ToList();
                if (visible.Count == 0)
                {
                    continue;
                }

                // The horizon is made of the edges of visible faces whose reverse edge belongs to
                // a hidden face; each joins the new point in the same turn.
                var edges = new HashSet<Tuple<int, int>>(visible.SelectMany(f => new[]
                {
                    Tuple.Create(f[0], f[1]), Tuple.Create(f[1], f[2]), Tuple.Create(f[2], f[0])
                }));
                var horizon = edges.Where(e => !edges.Contains(Tuple.Create(e.Item2, e.Item1))).ToList();
                faces = faces.Except(visible).ToList();
                faces.AddRange(horizon.Select(e => new[] { e.Item1, e.Item2, i }));
            }

            hull.Faces = faces.Select(f => new DefaultConvexFace<TVertex> { Vertices = new[] { data[f[0]], data[f[1]], data[f[2]] } }).ToList();
            return hull;
        }

        private static int ArgMax(int count, Func<int, double> value)
        {
            return Enumerable.Range(0, count).OrderByDescending(value).First();
        }

        /// <summary>
        /// Signed distance of q from the plane of the face, positive on the side its normal points to.
        /// </summary>
        private static double PlaneDistance(IList<double[]> p, int[] face, double[] q)
        {
            var normal = Cross(Subtract(p[face[1]], p[face[0]]), Subtract(p[face[2]], p[face[0]]));
            var d = Subtract(q, p[face[0]]);
            return (normal[0] * d[0] + normal[1] * d[1] + normal[2] * d[2]) / Length(normal);
        }

        private static double[] Subtract(double[] a, double[] b)
        {
            return new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };
        }

        private static double[] Cross(double[] a, double[] b)
        {
            return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
        }

        private static double Length(double[] a)
        {
            return Math.Sqrt(a[0] * a[0] + a[1] * a[1] + a[2] * a[2]);
        }
    }
}
