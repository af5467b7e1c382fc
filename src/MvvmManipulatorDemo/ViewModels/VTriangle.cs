/*
 * Keeps three fixed VPoint references and exposes their current coordinates as vectors, plus the
 * three edges that close the triangle. Because it holds the point objects and not copies of their
 * coordinates, any later change to a point's Point3D shows up in V1 to V3.
 */
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using RalteRex.VolumeCalculator.Data;

namespace MvvmManipulatorDemo.ViewModels
{
    public class VTriangle
    {
        public VPoint P1 { get; private set; }
        public VPoint P2 { get; private set; }
        public VPoint P3 { get; private set; }

        public VTriangle(VPoint p1, VPoint p2, VPoint p3)
        {
            P1 = p1;
            P2 = p2;
            P3 = p3;
        }

        public Vector3D V1
        {
            get { return getVector3D(P1); }
        }
        public Vector3D V2
        {
            get { return getVector3D(P2); }
        }
        public Vector3D V3
        {
            get { return getVector3D(P3); }
        }

        /// <summary>
        /// The coordinates are read at call time, so each access reflects the point's current
        /// position.
        /// </summary>
        private Vector3D getVector3D(VPoint point)
        {
            return new Vector3D()
            {
                X = point.Point3D.X,
                Y = point.Point3D.Y,
                Z = point.Point3D.Z,
            };
        }
        /// <summary>
        /// The edges run P1-P2, P2-P3 and then P3-P1, which closes the loop.
        /// </summary>
        public IList<VLine> GetVLines()
        {
            return new List<VLine>()
            {
                new VLine(P1, P2), 
                new VLine(P2, P3),
                new VLine(P3, P1)
            };
        }
    }
}
