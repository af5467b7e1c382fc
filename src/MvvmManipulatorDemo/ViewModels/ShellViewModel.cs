/*
 * Holds a set of VPoint objects in VModel and exposes them to a WPF 3D view through Caliburn.Micro
 * change notifications. Points enter through the constructor, AddOrUpdatePoints or CloneAndAdd,
 * and leave through the two remove methods. Each of these rebuilds Model3D from VModel so the view
 * stays in step with the data. Create runs an MIConvexHull triangulation over the points and
 * stores the resulting cells in VModel.Triangles, mapping each corner back to its VPoint by Id.
 * The move and rotate methods write their results only to MovedPoints and never write to VModel.
 */
namespace MvvmManipulatorDemo.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;

    using Caliburn.Micro;

    using HelixToolkit.Wpf;

    using MIConvexHull;

    using MvvmManipulatorDemo.Process;

    using RalteRex.VolumeCalculator.Data;

    public class ShellViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Last mesh built by Create. Each successful run replaces it, and a run that throws leaves
        /// the previous mesh in place.
        /// </summary>
        private VoronoiMesh<Vertex, Cell, VoronoiEdge<Vertex, Cell>> voronoiMesh;

        /// <summary>
        /// Rebuilds the whole 3D model from VModel and assigns it through the Model3D setter, which
        /// notifies the view. Every method here that changes the point set calls this afterwards.
        /// </summary>
        public void UpdatePointsInModel3D()
        {
            Model3D = VModelVisual.GetModelVisual3D(VModel);
        }

        /// <summary>
        /// Recomputed on every read, so each access yields new LinesVisual3D objects that trace
        /// VModel.VPoints as a closed gold loop.
        /// </summary>
        public IList<LinesVisual3D> LinesBetween2Points
        {
            get
            {
                return this.GetLinesFromPoints(VModel.VPoints, Colors.Gold);
            }
        }

        /// <summary>
        /// Joins consecutive points and closes the loop by linking the last point back to the
        /// first. Three points A, B, C give the lines A-B, B-C and C-A. A single point gives one
        /// line from itself to itself, and an empty list gives no lines.
        /// </summary>
        public IList<LinesVisual3D> GetLinesFromPoints(IList<VPoint> listPoints, Color color)
        {
            var point3Ds = listPoints.Select(c => c.Point3D);
            var lines = new List<LinesVisual3D>();
            for (int i = 0; i < point3Ds.Count(); i++)
            {
                var line = new LinesVisual3D { Color = color };
                if (i == point3Ds.Count() - 1)
                {
                    line.Points = new List<Point3D> { point3Ds.ElementAt(i), point3Ds.ElementAt(0) };
                }
                else
                {
                    line.Points = new List<Point3D> { point3Ds.ElementAt(i), point3Ds.ElementAt(i + 1) };
                }

                lines.Add(line);
            }

            return lines;
        }

        /// <summary>
        /// Adds to VModel the same closed loop of VLine objects that GetLinesFromPoints draws, so n
        /// points add n lines and an empty list adds nothing.
        /// </summary>
        public void AddLines(IList<VPoint> listPoints)
        {
            for (int i = 0; i < listPoints.Count(); i++)
            {
                if (i == listPoints.Count() - 1)
                {
                    VModel.AddVLines(new VLine(listPoints.ElementAt(i), listPoints.ElementAt(0)));
                }
                else
                {
                    VModel.AddVLines(new VLine(listPoints.ElementAt(i), listPoints.ElementAt(i + 1)));
                }
            }
        }

        /// <summary>
        /// Create triangulation.
        /// </summary>
        /// <param name="showPointWithoutZ">
        /// The show Point Without Z.
        /// </param>
        public void Create(bool showPointWithoutZ = false)
        {
            // Only X and Y feed the triangulation. The third Vertex argument is the point Id,
            // which ConvertToVPoint later uses to find the original VPoint for each cell corner.
            var listVertices = VModel.VPoints.Select(c => new Vertex(c.Point3D.X, c.Point3D.Y, c.Id)).ToList();

            // Input points are translated to prevent integer overflow and shifted by a random
            // amount within radius 1e-6, and points within 1e-5 of a plane count as lying on it.
            var config = new TriangulationComputationConfig
                             { PointTranslationType = PointTranslationType.PreventIntegerOverflow, PlaneDistanceTolerance = 1e-5, PointTranslationGenerator = ConvexHullComputationConfig.RandomShiftByRadius(1e-6) };
            try
            {
                voronoiMesh = VoronoiMesh.Create<Vertex, Cell>(listVertices, config);
            }
            catch (System.Exception exception)
            {
                // On failure the message is shown and the method returns before VModel.Triangles
                // is touched, so the earlier triangles stay in place.
                System.Windows.MessageBox.Show(exception.Message, "Error");
                return;
            }

            // Triangles is replaced rather than appended to, so each successful call discards the
            // earlier result.
            VModel.Triangles = new List<VPolygon>();
            foreach (var cell in voronoiMesh.Vertices) // cells are also vertex.
            {
                // Corners whose Id has no matching VPoint are dropped, so a polygon can hold fewer
                // points than its cell has vertices.
                IList<VPoint> cellPoints = ConvertToVPoint(cell.Vertices, showPointWithoutZ);
                VModel.Triangles.Add(
                    new VPolygon() { VPoints = cellPoints });
            }
        }

        public Model3DGroup CreateConvex3D()
        {
            // Unlike Create, this passes the real Z coordinate. It returns the Model3DGroup from
            // RandomTriangulation and stores nothing on the view model.
            var listVertices = VModel.VPoints.Select(c => new Vertex(c.Point3D.X, c.Point3D.Y, c.Point3D.Z)).ToList();

            var t = RandomTriangulation.Create(listVertices, 1, false);

            return t.Model3DGroup;
        }

        /// <summary>
        /// Convert to VPoint.
        /// </summary>
        /// <param name="listVertex">
        /// The list Vertex.
        /// </param>
        /// <param name="showPointWithoutZ">
        /// The show Point Without Z.
        /// </param>
        /// <returns>
        /// </returns>
        public IList<VPoint> ConvertToVPoint(IList<Vertex> listVertex, bool showPointWithoutZ = false)
        {
            var listPoint = new List<VPoint>();
            foreach (var vertex in listVertex)
            {
                // Looks the point up by Id. If several points share an Id, the first one wins.
                var point = VModel.VPoints.Where(c => c.Id == vertex.Id).FirstOrDefault();
                if (showPointWithoutZ && point != null)
                {
                    // Flattening builds a new VPoint with Z set to 0 instead of altering the
                    // stored point, so VModel.VPoints keeps its heights.
                    point = new VPoint(point.Id, new Point3D { X = point.Point3D.X, Y = point.Point3D.Y, Z = 0 });
                }

                if (point != null)
                {
                    listPoint.Add(point);
                }
            }

            return listPoint;
        }

        public Model3D Model3D
        {
            get
            {
                return _model3D;
            }

            set
            {
                // The Equals check avoids raising PropertyChanged when the same model is assigned
                // again.
                if (!Equals(_model3D, value))
                {
                    _model3D = value;
                    this.NotifyOfPropertyChange(() => this.Model3D);
                }
            }
        }
        private Model3D _model3D;

        /// <summary>
        /// Set to the list last passed to AddOrUpdatePoints or CloneAndAdd.
        /// </summary>
        private IList<VPoint> _selectedPoints = new List<VPoint>();

        public VModel VModel = new VModel();

        /// <summary>
        /// GridLineMaxWidth starts at 20. UpdateGridLine only assigns it values of 20 or more, so
        /// this is the floor.
        /// </summary>
        public ShellViewModel()
        {
            this.VModel = new VModel();

            this.GridLineMaxWidth = 20;
        }

        /// <summary>
        /// Holds the output of the latest move or rotate call. Each of those calls replaces it with
        /// a new list.
        /// </summary>
        public IList<VPoint> MovedPoints { get; set; }

        /// <summary>
        /// Shifts each point by the given offsets and stores the result in MovedPoints. Nothing
        /// here writes to VModel.
        /// </summary>
        public void MoveListOfPoints(IList<VPoint> listPoints, double offsetX, double offsetY, double offsetZ)
        {
            var movedList = TransformPoints(listPoints, offsetX, offsetY, offsetZ);
            this.MovedPoints = movedList;
        }

        private List<VPoint> TransformPoints(
            IList<VPoint> listPoints,
            double offsetX,
            double offsetY,
            double offsetZ)
        {
            var movedList = new List<VPoint>();
            foreach (var item in listPoints)
            {
                var movedVPoint = item.TransformTo(offsetX, offsetY, offsetZ);
                movedList.Add(movedVPoint);
            }

            return movedList;
        }

        /// <summary>
        /// With a positive pivotPointId, the rotation happens about that point: the list is shifted
        /// so the pivot sits at the origin, rotated, then shifted back. For a pivot at (2, 3, 0)
        /// the shifts are (-2, -3, 0) and then (2, 3, 0). An Id of zero or below rotates about the
        /// origin directly.
        /// </summary>
        public void RotateListOfPoints(
            IList<VPoint> listPoints,
            double rotateX,
            double rotateY,
            double rotateZ,
            int pivotPointId = 0)
        {
            var movedList = new List<VPoint>();

            // move list to have the pivot on original point.
            if (pivotPointId > 0)
            {
                var pivot = this.VModel.VPoints.FirstOrDefault(c => c.Id == pivotPointId);
                // If no point carries the pivot Id, movedList stays the empty list created above,
                // so MovedPoints becomes empty.
                if (pivot != null)
                {
                    movedList = MoveListToPivotAtZero(listPoints, pivot).ToList();

                    // rotate around its axes
                    var rotatedList = RotateListPoints(movedList, rotateX, rotateY, rotateZ);

                    // move back the list with pivot of its original position
                    movedList = MoveListBacktoPivot(rotatedList, pivot);
                }
            }
            else
            {
                movedList = RotateListPoints(listPoints, rotateX, rotateY, rotateZ);
            }

            this.MovedPoints = movedList;
        }

        /// <summary>
        /// Applies VPoint.RotateTo to each point in order and collects the returned points in a new
        /// list.
        /// </summary>
        private List<VPoint> RotateListPoints(IList<VPoint> movedList, double rotateX, double rotateY, double rotateZ)
        {
            var rotatedList = new List<VPoint>();
            foreach (var item in movedList)
            {
                var rotatedPoint = item.RotateTo(rotateX, rotateY, rotateZ);
                rotatedList.Add(rotatedPoint);
            }

            return rotatedList;
        }

        /// <summary>
        /// Negating the pivot coordinates makes the pivot itself land on (0, 0, 0).
        /// </summary>
        private List<VPoint> MoveListToPivotAtZero(IList<VPoint> listPoints, VPoint pivot)
        {
            return this.TransformPoints(
                listPoints,
                pivot.Point3D.X * -1,
                pivot.Point3D.Y * -1,
                pivot.Point3D.Z * -1);
        }

        private List<VPoint> MoveListBacktoPivot(IList<VPoint> listPoints, VPoint pivot)
        {
            return this.TransformPoints(listPoints, pivot.Point3D.X, pivot.Point3D.Y, pivot.Point3D.Z);
        }

        /// <summary>
        /// Copies the incoming points into a new VModel. The width must be set to 20 before
        /// UpdateGridLine runs, because that method only assigns values of 20 or more. The model is
        /// built last, from the copied points.
        /// </summary>
        public ShellViewModel(IEnumerable<VPoint> listPoints)
        {
            this.VModel = new VModel();
            this.VModel.VPoints = listPoints.ToList();

            this.GridLineMaxWidth = 20;
            this.UpdateGridLine();
            this.UpdatePointsInModel3D();
        }

        /// <summary>
        /// Takes the largest absolute coordinate over X, Y and Z of all points and, once rounded,
        /// uses it as the grid width when it is at least 20. A largest value of 35.6 gives a width
        /// of 36. For 12.3 the rounded 12 is below 20, so the width is left as it was. With no
        /// points the method returns at once.
        /// </summary>
        public void UpdateGridLine()
        {
            var listPoints = this.VModel.VPoints;
            if (listPoints.Count() == 0)
            {
                return;
            }

            var maxValueX =
                listPoints.Select(c => Math.Abs(c.Point3D.X)).ToList().Max();
            var maxValueY =
                listPoints.Select(c => Math.Abs(c.Point3D.Y)).ToList().Max();
            var maxValueZ =
                listPoints.Select(c => Math.Abs(c.Point3D.Z)).ToList().Max();
            var listMaxValue = new List<double>() { maxValueX, maxValueY, maxValueZ };
            var maxValue = listMaxValue.Max();

            if (Math.Round(maxValue) >= 20)
            {
                this.GridLineMaxWidth = Math.Round(maxValue);
            }
        }

        public void AddOrUpdatePoints(IList<VPoint> listPoints)
        {
            // A null list is ignored, leaving VModel and the model unchanged.
            if (listPoints == null) return;

            this.VModel.AddOrUpdate(listPoints);
            this._selectedPoints = listPoints;
            this.UpdatePointsInModel3D();
        }

        /// <summary>
        /// Follows the same flow as AddOrUpdatePoints but hands the points to VModel.CloneAndAdd.
        /// </summary>
        public void CloneAndAdd(IList<VPoint> listPoints)
        {
            if (listPoints == null) return;

            this.VModel.CloneAndAdd(listPoints);
            this._selectedPoints = listPoints;

            this.UpdatePointsInModel3D();
        }

        public void RemovePoints(IList<int> listIds)
        {
            // Matches are gathered into a separate list first, so VModel.VPoints is not changed
            // while it is being enumerated. Ids with no matching point are skipped.
            var list = new List<VPoint>();
            foreach (var point in this.VModel.VPoints)
            {
                if (listIds.Contains(point.Id))
                {
                    list.Add(point);
                }
            }

            this.VModel.RemovePoints(list);
            this.UpdatePointsInModel3D();
        }

        /// <summary>
        /// The inverse of RemovePoints: it keeps only the points whose Id is listed, so an empty
        /// listIds removes every point.
        /// </summary>
        public void RemovePointsNotInList(IList<int> listIds)
        {
            var list = new List<VPoint>();
            foreach (var point in this.VModel.VPoints)
            {
                if (!listIds.Contains(point.Id))
                {
                    list.Add(point);
                }
            }

            this.VModel.RemovePoints(list);
            this.UpdatePointsInModel3D();
        }

        /// <summary>
        /// Returns the first point with the given Id, or null when there is none.
        /// </summary>
        public VPoint FindPoint(int pointId)
        {
            var result = this.VModel.VPoints.Where(c => c.Id == pointId).FirstOrDefault();
            return result;
        }

        private double gridLineMaxWidth;

        public double GridLineMaxWidth
        {
            get
            {
                return gridLineMaxWidth;
            }

            set
            {
                // Notifies only when the value actually differs. The display flags below follow
                // the same pattern.
                if (gridLineMaxWidth != value)
                {
                    gridLineMaxWidth = value;
                    this.NotifyOfPropertyChange(() => this.GridLineMaxWidth);
                }
            }
        }

        private double rotateValue;

        /// <summary>
        /// The rotation methods take their angles as arguments and do not read this value.
        /// </summary>
        public double RotateValue
        {
            get
            {
                return rotateValue;
            }

            set
            {
                if (rotateValue != value)
                {
                    rotateValue = value;
                    this.NotifyOfPropertyChange(() => this.RotateValue);
                }
            }
        }

        private bool _showCoordinate;

        public bool ShowCoordinate
        {
            get { return _showCoordinate; }
            set
            {
                if (_showCoordinate != value)
                {
                    _showCoordinate = value;
                    NotifyOfPropertyChange(() => ShowCoordinate);
                }
            }
        }

        private bool _showGridX;

        public bool ShowGridX
        {
            get { return _showGridX; }
            set
            {
                if (_showGridX != value)
                {
                    _showGridX = value;
                    NotifyOfPropertyChange(() => ShowGridX);
                }
            }
        }

        private bool _showGridY;

        public bool ShowGridY
        {
            get { return _showGridY; }
            set
            {
                if (_showGridY != value)
                {
                    _showGridY = value;
                    NotifyOfPropertyChange(() => ShowGridY);
                }
            }
        }

        private bool _showGridZ;

        public bool ShowGridZ
        {
            get { return _showGridZ; }
            set
            {
                if (_showGridZ != value)
                {
                    _showGridZ = value;
                    NotifyOfPropertyChange(() => ShowGridZ);
                }
            }
        }
    }
}
