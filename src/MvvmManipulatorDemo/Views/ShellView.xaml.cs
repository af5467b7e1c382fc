/*
 * Main window code-behind that reads files through dialogs or parses text boxes, passes the points
 * to a ShellViewModel and redraws the named 3D containers from the result. The view model in
 * _viewModel is the shared state, and opening a data file can replace it outright, so handlers
 * always reach it through the field and never keep their own reference. Most edits end with
 * ShowOnViewPort, which rebuilds the point model, reapplies the two-point-line toggle, updates
 * grid lines and clears the selection highlight. GetListVPointById turns the id text box into
 * points and feeds the move, rotate, remove, highlight and label handlers. Moving and rotating
 * work in two steps: a trial stores MovedPoints and shows them, then merge or clone commits them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using HelixToolkit.Wpf;
using MvvmManipulatorDemo.Data;
using MvvmManipulatorDemo.ViewModels;
using MvvmManipulatorDemo.Visual3D;
using Microsoft.Win32;
using System.IO;
using NLog;
using MvvmManipulatorDemo.Process;
using System.Windows.Media.Media3D;
using RalteRex.VolumeCalculator.Data;
using Point3D = System.Windows.Media.Media3D.Point3D;


namespace MvvmManipulatorDemo.Views
{
    public partial class ShellView : Window
    {
        /// <summary>
        /// Not readonly because OpenDataFile swaps in a new instance when a file is opened or the
        /// model is empty, and resets DataContext so the bindings follow it.
        /// </summary>
        ShellViewModel _viewModel = new ShellViewModel();
        /// <summary>
        /// Its ListPoints grows across "add file" actions and is cleared only by "open file";
        /// SaveDataFile and ChangeIdOfDatatxt also read or overwrite it.
        /// </summary>
        readonly PointsDataConversion _dataConvertion = new PointsDataConversion();
        /// <summary>
        /// Builds the point and line visuals used for red, blue and green highlights.
        /// </summary>
        readonly VModelVisual3D _vPoints3D = new VModelVisual3D();
        string _dataFilePath;
        /// <summary>
        /// Each flag below is flipped by its own toggle handler and read when the matching visuals
        /// are rebuilt.
        /// </summary>
        bool _enabledLineOf2Points = false;
        bool _enabledMovedPoints = false;
        /// <summary>
        /// Flipped inside showConvexHullTriangle itself, so ProcessConvexHull sets it to false
        /// first to make the next toggle turn the hull on.
        /// </summary>
        public bool _enableConvexHull = false;
        bool _showIDOfAllPoints = false;
        bool _showIdsOfSelectedPoints = false;

        public ShellView()
        {
            InitializeComponent();
            // Binds the window to the initial, empty view model until a file is loaded.
            DataContext = _viewModel;
        }

        /// <summary>
        /// UI
        /// </summary>
        private void OpenDataTxtFile(object sender, RoutedEventArgs e)
        {
            OpenDataFile(DataFileType.DATAFILE, FileAction.OpenFile);
        }

        private void OpenDataTxtFile_2(object sender, RoutedEventArgs e)
        {
            OpenDataFile(DataFileType.DATAFILE2, FileAction.OpenFile);
        }

        private void OpenVModelFile(object sender, RoutedEventArgs e)
        {
            OpenVModelFile();
        }

        private void AddDataTxtFile(object sender, RoutedEventArgs e)
        {
            OpenDataFile(DataFileType.DATAFILE, FileAction.AddFile);
        }

        private void AddDataTxtFile_2(object sender, RoutedEventArgs e)
        {
            OpenDataFile(DataFileType.DATAFILE2, FileAction.AddFile);
        }

        private void OpenPointsTxtFile(object sender, RoutedEventArgs e)
        {
            OpenDataFile(DataFileType.POINTFILE, FileAction.OpenFile);
        }

        private void AddPointsTxtFile(object sender, RoutedEventArgs e)
        {
            OpenDataFile(DataFileType.POINTFILE, FileAction.AddFile);
        }

        /// <summary>
        /// Shared by every open and add handler: dataType picks the parser format and fileAction
        /// decides whether earlier parsed points are kept.
        /// </summary>
        private void OpenDataFile(string dataType, string fileAction)
        {
            var dialog = new OpenFileDialog { Filter = "Data Files (*.txt)|*.txt" };
            var result = dialog.ShowDialog();
            // A cancelled dialog leaves the model, converter and view untouched.
            if (result == false) return;
            _dataFilePath = dialog.FileName;

            if (fileAction == FileAction.OpenFile)
            {
                // Opening replaces the point set, so the converter's accumulated list is emptied
                // before parsing; for "add" it keeps the points of earlier files.
                _dataConvertion.ListPoints.Clear();
            }

            // ParseFile appends into ListPoints, and its Log text is shown so parse messages reach
            // the user.
            _dataConvertion.ParseFile(_dataFilePath, dataType);
            ConsoleLog.Text = _dataConvertion.Log;


            // A fresh view model is built from the whole accumulated list when opening, or when
            // adding to an empty model; otherwise AddOrUpdate merges that full list, earlier
            // files' points included, into the existing model.
            if (fileAction == FileAction.OpenFile || _viewModel.VModel.VPoints.Count() == 0)
            {
                _viewModel = new ShellViewModel(_dataConvertion.ListPoints);
                DataContext = _viewModel;
            }
            else
            {
                _viewModel.VModel.AddOrUpdate(_dataConvertion.ListPoints);
            }

            ShowOnViewPort();
        }

        /// <summary>
        /// Loads a saved model file: the whole text is read, parsed by VModelFile, and its VModel
        /// replaces the current one on the same view model instance.
        /// </summary>
        private void OpenVModelFile()
        {
            var dialog = new OpenFileDialog { Filter = "RalteRex Model (*.txt)|*.txt" };
            var result = dialog.ShowDialog();
            if (result == false) return;

            try
            {
                var fileReader = new StreamReader(dialog.FileName);
                var fileValue = fileReader.ReadToEnd();
                fileReader.Close();

                var vModelFile = new VModelFile(fileValue);
                _viewModel.VModel = vModelFile.VModel;

                ShowOnViewPort();
            }
            catch (Exception exception)
            {
                // Read or parse failures go to the console box instead of a dialog, and the
                // current model stays as it was.
                ConsoleLog.Text = exception.ToString();
            }
        }

        private void SavetoPointsFile(object sender, RoutedEventArgs e)
        {
            SaveDataFile(DataFileType.POINTFILE);
        }

        private void SavetoModelFile(object sender, RoutedEventArgs e)
        {
            SaveDataFile(DataFileType.MODELFILE);
        }

        /// <summary>
        /// Model files go through VModelFile; point files are written by the converter after its
        /// list is overwritten with the current model points, so edits made since loading are
        /// exported.
        /// </summary>
        private void SaveDataFile(string dataType)
        {
            var dialog = new SaveFileDialog { Filter = "Data Files (*.txt)|*.txt" };
            var result = dialog.ShowDialog();
            if (result == true)
            {
                if (dataType == DataFileType.MODELFILE)
                {
                    SaveToRalteRexFormat(dataType, dialog.FileName);
                }
                else
                {
                    // Without this copy the export would write the points as parsed, not as
                    // edited.
                    _dataConvertion.ListPoints = _viewModel.VModel.VPoints.ToList();
                    _dataConvertion.ExportTo(dataType, dialog.FileName);
                }
            }
        }

        private void SaveToRalteRexFormat(string dataType, string fileName)
        {
            var vModelfile = new VModelFile(_viewModel.VModel);
            vModelfile.ExportTo(dataType, fileName);
        }

        /// <summary>
        /// Writes a PNG of the viewport and then the model as text next to it, so an image can be
        /// matched to its data.
        /// </summary>
        private void ExportToBitmap(object sender, RoutedEventArgs e)
        {
            var exporter = new BitmapExporter();
            exporter.Format = BitmapExporter.OutputFormat.Png;

            var dialog = new SaveFileDialog { Filter = "Image Files (*.png)|*.png" };

            // Show save file dialog box then save it  
            var result = dialog.ShowDialog();
            if (result == true)
            {
                var stream = File.Create(dialog.FileName);
                exporter.Export(viewPort.Viewport, stream);
                stream.Close();

                // The model path is the chosen image name with ".txt" appended, so "scan.png" also
                // produces "scan.png.txt".
                SaveToRalteRexFormat(DataFileType.MODELFILE, dialog.FileName + ".txt");
            }
        }       

        /// <summary>
        /// Show points on viewport
        /// </summary>
        private void ShowOnViewPort()
        {
            // The model must be rebuilt before it is assigned to Content; selected-point visuals
            // are cleared because the ids or positions they mark may have changed.
            _viewModel.UpdatePointsInModel3D();
            pointsModelVisual3D.Content = _viewModel.Model3D;

            // Rebuilds the two-point lines from the new model when that toggle is on, so they do
            // not stay at old positions.
            enabledLineOf2Points();
            _viewModel.UpdateGridLine();
            selectedPointsModelVisual3D.Children.Clear();
        }

        private void toogleLineOf2Points(object sender, RoutedEventArgs e)
        {
            _enabledLineOf2Points = !_enabledLineOf2Points;
            enabledLineOf2Points();
        }

        /// <summary>
        /// Draws or clears the lines from LinesBetween2Points according to the flag, always
        /// clearing first so repeated calls do not stack copies.
        /// </summary>
        private void enabledLineOf2Points()
        {
            if (_enabledLineOf2Points)
            {
                listLineModelVisual3D.Children.Clear();
                foreach (var linesVisual3D in _viewModel.LinesBetween2Points)
                {
                    listLineModelVisual3D.Children.Add(linesVisual3D);
                }
            }
            else
            {
                listLineModelVisual3D.Children.Clear();
            }
        }

        /// <summary>
        /// Replaces the selection layer with moved points in blue and original points in green;
        /// callers pass two empty lists after committing, to replace the old markers.
        /// </summary>
        private void showPointBeforeAndAfterMoving(IList<VPoint> afterMovingPoints, IList<VPoint> beforeMovingPoints)
        {
            _enabledMovedPoints = true;

            if (_enabledMovedPoints)
            {
                selectedPointsModelVisual3D.Children.Clear();

                selectedPointsModelVisual3D.Children.Add(_vPoints3D.GetVPointsVisual3D(afterMovingPoints, System.Windows.Media.Colors.Blue));
                selectedPointsModelVisual3D.Children.Add(_vPoints3D.GetVPointsVisual3D(beforeMovingPoints, System.Windows.Media.Colors.Green));
            }
            else
            {
                selectedPointsModelVisual3D.Children.Clear();
            }
        }

        private void toggleConvexHull(object sender, RoutedEventArgs e)
        {
            showConvexHullTriangle(false);
        }

        private void toggleConvexHullWithoutZ(object sender, RoutedEventArgs e)
        {
            showConvexHullTriangle(true);
        }

        /// <summary>
        /// Toggles the hull overlay. Only the "without Z" path calls Create here; the other path
        /// draws whatever triangles VModel already holds, which is why ProcessConvexHull calls
        /// Create(false) before toggling.
        /// </summary>
        private void showConvexHullTriangle(bool showPointWithoutZ = false)
        {
            _enableConvexHull = !_enableConvexHull;

            if (_enableConvexHull)
            {
                convexHullPoints.Children.Clear();

                if (showPointWithoutZ)
                {
                    _viewModel.Create(showPointWithoutZ);
                }

                // Triangle edges come from the model's triangles, so the overlay matches the last
                // Create call.
                foreach (var linesVisual3D in VModelVisual.GetLinesVisual(_viewModel.VModel))
                {
                    convexHullPoints.Children.Add(linesVisual3D);
                }
            }
            else
            {
                convexHullPoints.Children.Clear();
            }

            // Keeps the menu checkmark in step with the flag, because ProcessConvexHull changes
            // the flag without a menu click.
            headerEnableConvexHull.IsChecked = _enableConvexHull;
        }

        private void toogleIdOfAllPoints(object sender, RoutedEventArgs e)
        {
            _showIDOfAllPoints = !_showIDOfAllPoints;
            headerEnableText.IsChecked = _showIDOfAllPoints;
            showIdOfListPoint();
        }

        private void toogleIdsOfSelectedPoint(object sender, RoutedEventArgs e)
        {
            _showIdsOfSelectedPoints = !_showIdsOfSelectedPoints;
            headerEnableTextSelectedPoints.IsChecked = _showIdsOfSelectedPoints;
            showIdOfListPoint(true);
        }

        /// <summary>
        /// Both label modes share the single pointTextId container. With isSelected true and the
        /// selected flag off, the first branch is skipped even when the all-points flag is on, so
        /// the labels are cleared.
        /// </summary>
        private void showIdOfListPoint(bool isSelected = false)
        {
            if (_showIDOfAllPoints && !isSelected)
            {
                CreateTextItem(_viewModel.VModel.VPoints);                
            }
            else if (_showIdsOfSelectedPoints && isSelected)
            {
                var listSelectedPoint = GetListVPointById();
                CreateTextItem(listSelectedPoint);
            }
            else
            {
                pointTextId.Items = new List<BillboardTextItem>();
            }
        }

        /// <summary>
        /// Builds one billboard label per point, showing its id at its position, and replaces the
        /// container's whole item list instead of appending.
        /// </summary>
        private void CreateTextItem(IList<VPoint> listPoints)
        {
            var textItemList = new List<BillboardTextItem>();
            foreach (var point in listPoints)
            {
                textItemList.Add(new BillboardTextItem
                {
                    Text = point.Id.ToString(),
                    Position = point.Point3D,
                    DepthOffset = 0,
                    WorldDepthOffset = 0.2
                });
            }
            pointTextId.Items = textItemList;
        }

        private void ExitClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Parses id and coordinates with the current culture; an id already in the model is
        /// updated, a new id is added. Any parse error shows a message with the exception and
        /// changes nothing.
        /// </summary>
        private void AddPoint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int id = int.Parse(pointId.Text);
                double x = double.Parse(pointX.Text);
                double y = double.Parse(pointY.Text);
                double z = double.Parse(pointZ.Text);

                _viewModel.AddOrUpdatePoints(new List<VPoint> { new VPoint(id, x, y, z) });

                ShowOnViewPort();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Hãy điền đúng tọa độ của điểm! \r\n" + ex.ToString());
            }
        }

        /// <summary>
        /// When leaving the id box, a known id fills the coordinate boxes, switches the button to
        /// its update label and marks the point in red; an unknown id switches the button back to
        /// its add label.
        /// </summary>
        private void pointId_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                int idOfPoint = int.Parse(pointId.Text);
                var point = _viewModel.FindPoint(idOfPoint);
                if (point != null)
                {
                    pointX.Text = point.Point3D.X.ToString();
                    pointY.Text = point.Point3D.Y.ToString();
                    pointZ.Text = point.Point3D.Z.ToString();
                    this.AddPoint.Content = "Cập Nhật Điểm";


                    selectedPointsModelVisual3D.Children.Clear();
                    selectedPointsModelVisual3D.Children.Add(_vPoints3D.GetVPointsVisual3D(new List<VPoint> { point }, System.Windows.Media.Colors.Red));
                    this.AddPoint.Background = SystemColors.HighlightBrush;
                }
                else
                {
                    this.AddPoint.Content = "Thêm Điểm";
                    this.AddPoint.Background = SystemColors.HighlightBrush;
                }
            }

            catch (Exception ex)
            {
                MessageBox.Show("Hãy điền đúng Id của điểm! \r\n" + ex.ToString());
            }

           

           
        }

        /// <summary>
        /// Trial move. Typed offsets win when all three boxes are filled; otherwise the offset is
        /// destination minus source, so source (1,2,3) and destination (4,6,3) give (3,4,0). If
        /// neither input is complete, all offsets stay 0.
        /// </summary>
        private void btTrytoMovePoints(object sender, RoutedEventArgs e)
        {
            double offsetX = 0, offsetY = 0, offsetZ = 0;

            try
            {
                if (txtOffsetX.Text != "" && txtOffsetY.Text != "" && txtOffsetZ.Text != "")
                {
                    offsetX = double.Parse(txtOffsetX.Text);
                    offsetY = double.Parse(txtOffsetY.Text);
                    offsetZ = double.Parse(txtOffsetZ.Text);
                }
                else if (sourceId.Text != "" && desId.Text != "")
                {
                    // An unknown id makes FirstOrDefault return null, and the property access
                    // below then throws; the catch reports it and the handler returns before
                    // anything moves.
                    var sourcePoint = _viewModel.VModel.VPoints.FirstOrDefault(c => c.Id == int.Parse(sourceId.Text));
                    var desPoint = _viewModel.VModel.VPoints.FirstOrDefault(c => c.Id == int.Parse(desId.Text));

                    offsetX = desPoint.Point3D.X - sourcePoint.Point3D.X;
                    offsetY = desPoint.Point3D.Y - sourcePoint.Point3D.Y;
                    offsetZ = desPoint.Point3D.Z - sourcePoint.Point3D.Z;
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("Lỗi " + exception.ToString());
                return;
            }

            var listPoints = GetListVPointById();

            // The move goes into MovedPoints only; the model changes when the apply or clone
            // buttons enabled below are used.
            _viewModel.MoveListOfPoints(listPoints, offsetX, offsetY, offsetZ);
            showPointBeforeAndAfterMoving(_viewModel.MovedPoints, listPoints);

            btAppliedMoving.IsEnabled = true;
            btClone.IsEnabled = true;
            
        }

        /// <summary>
        /// Trial rotation. Angles are read only when all three boxes are filled, and the pivot id
        /// defaults to 0 when its box is empty; the result waits in MovedPoints like a trial move.
        /// </summary>
        private void btTrytoRotatePoints(object sender, RoutedEventArgs e)
        {
            double rotateX = 0, rotateY = 0, rotateZ = 0;
            int pivotId = 0;

            try
            {
                if (txtRotateX.Text != "" && txtRotateY.Text != "" && txtRotateZ.Text != "")
                {
                    rotateX = double.Parse(txtRotateX.Text);
                    rotateY = double.Parse(txtRotateY.Text);
                    rotateZ = double.Parse(txtRotateZ.Text);

                }

                if (txtPivotX.Text != "")
                {
                    pivotId = int.Parse(txtPivotX.Text);
                }
               
            }
            catch (Exception exception)
            {
                MessageBox.Show("Lỗi " + exception.ToString());
                return;
            }

            var listPoints = GetListVPointById();

            _viewModel.RotateListOfPoints(listPoints, rotateX, rotateY, rotateZ, pivotId);
            showPointBeforeAndAfterMoving(_viewModel.MovedPoints, listPoints);

            btAppliedRotating.IsEnabled = true;
            btClone.IsEnabled = true;
        }

        /// <summary>
        /// Uses the first three selected points in model order, not typed order, because
        /// GetListVPointById filters VModel.VPoints. The triangle appended last in BaseTriangles is
        /// drawn in blue.
        /// </summary>
        private void AddLineOfManyPoints_Click(object sender, RoutedEventArgs e)
        {
            var listId = GetListVPointById().Select(c => c.Id).Take(3).ToList();
            _viewModel.VModel.AddTriangle(listId);
            var newTriangle = _viewModel.VModel.BaseTriangles.Last();
            var testLines = newTriangle.GetLinesVisual(System.Windows.Media.Colors.Blue);
            foreach (var linesVisual3D in testLines)
            {
                lineOfManyPointsViewPort.Children.Add(linesVisual3D);
            }
        }

        /// <summary>
        /// Parses the id box into model points. "1,4-6" gives ids 1,4,5,6; empty segments such as
        /// in "1,,2" are skipped; a range like "6-4" adds nothing because the loop never runs. The
        /// result keeps model order, drops ids not in the model and repeats no point, since it
        /// filters VPoints.
        /// </summary>
        private List<VPoint> GetListVPointById()
        {
            if (string.IsNullOrEmpty(listPointId.Text))
            {
                MessageBox.Show("Điền danh sách Id của điểm theo cú pháp\r\n" +
                                " a,b,c  cho 3 điểm a,b,c \r\n" +
                                "   n-m  cho các điểm từ điểm n tới điểm m", "Warning");
                // An empty box shows the syntax guide and returns an empty list, so callers go on
                // with no points.
                return new List<VPoint>();
            }

            var listIds = new List<int>();

            var listPoints = new List<VPoint>();
            string[] listIdStr = listPointId.Text.Split(',');

            try
            {
                foreach (string idStr in listIdStr)
                {
                    if (idStr.Contains('-'))
                    {
                        var firstId = int.Parse(idStr.Split('-').First());
                        var lastId = int.Parse(idStr.Split('-').ElementAt(1));

                        for (int i = firstId; i <= lastId; i++)
                        {
                            listIds.Add(i);
                        }
                    }
                    else if(!string.IsNullOrEmpty(idStr))
                    {
                        listIds.Add(int.Parse(idStr));
                    }
                }
            }
            catch (Exception)
            {
                // A malformed id anywhere makes the whole selection empty, not a partial list.
                MessageBox.Show("Hãy điền đúng Id của điểm!");
                return new List<VPoint>();
            }

            double standardZ = 0;
            // When a base Z is given, only selected points at or above it are returned; for
            // example, with base 10, a point at Z 9.5 is left out even if its id was listed.
            if (txtStandardZ.Text != "")
            {
                standardZ = double.Parse(txtStandardZ.Text);
                listPoints = _viewModel.VModel.VPoints.Where(c => listIds.Contains(c.Id) && c.Point3D.Z >= standardZ).ToList();
            }

            else
                listPoints = _viewModel.VModel.VPoints.Where(c => listIds.Contains(c.Id)).ToList();



            return listPoints;
        }

        /// <summary>
        /// Removes every selected point; an empty or invalid selection removes nothing but still
        /// refreshes the view.
        /// </summary>
        private void RemoveListPoints_Click(object sender, RoutedEventArgs e)
        {
            var ids = GetListVPointById().Select(c => c.Id).ToList();
            _viewModel.RemovePoints(ids);

            ShowOnViewPort();
        }

        /// <summary>
        /// Keeps only the selected points. With an empty selection the id list passed on is empty.
        /// </summary>
        private void RemovePointsNotInList_Click(object sender, RoutedEventArgs e)
        {
            var ids = GetListVPointById().Select(c => c.Id).ToList();
            _viewModel.RemovePointsNotInList(ids);

            ShowOnViewPort();
        }

        /// <summary>
        /// TryParse rejects bad text before anything is removed, so this path needs no try block.
        /// </summary>
        private void RemovePoint_Click(object sender, RoutedEventArgs e)
        {
            int id;
            if (!int.TryParse(pointId.Text, out id))
            {
                MessageBox.Show("Hãy điền đúng Id của điểm!");
                return;
            }
            _viewModel.RemovePoints(new List<int> { id });

            ShowOnViewPort();
        }

        /// <summary>
        /// Commits the trial points under their own ids, then redraws and replaces the before/after
        /// markers with empty lists.
        /// </summary>
        private void mergeMoveListPoints(object sender, RoutedEventArgs e)
        {
            _viewModel.AddOrUpdatePoints(_viewModel.MovedPoints);
            ShowOnViewPort();
            showPointBeforeAndAfterMoving(new List<VPoint>(), new List<VPoint>());
        }

        /// <summary>
        /// Hands the trial points to CloneAndAdd instead of updating in place, then redraws and
        /// replaces the markers with empty lists in the same way.
        /// </summary>
        private void cloneMoveListPoints(object sender, RoutedEventArgs e)
        {
            _viewModel.CloneAndAdd(_viewModel.MovedPoints);
            ShowOnViewPort();
            showPointBeforeAndAfterMoving(new List<VPoint>(), new List<VPoint>());
        }

        private void lb_InputListPointGuide(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MessageBox.Show("Điền danh sách Id của điểm theo cú pháp\r\n" +
                                " a,b,c  cho 3 điểm a,b,c \r\n" +
                                "   n-m  cho các điểm từ điểm n tới điểm m", "Hướng dẫn");
        }

        /// <summary>
        /// Leaving the id box both highlights the selection and refreshes selected-point labels, so
        /// both follow the typed text.
        /// </summary>
        private void listPointId_LostFocus(object sender, RoutedEventArgs e)
        {
            HightLightListPoint(GetListVPointById());
            showIdOfListPoint(true);
        }

        /// <summary>
        /// Clears the selection layer, marks the points in red and lists each point's text form in
        /// the console box, one per line.
        /// </summary>
        private void HightLightListPoint(IList<VPoint> listPoints)
        {
            selectedPointsModelVisual3D.Children.Clear();
            selectedPointsModelVisual3D.Children.Add(_vPoints3D.GetVPointsVisual3D(listPoints, System.Windows.Media.Colors.Red));

            var log = "";
            foreach (var point in listPoints)
            {
                log += point.ToDataTypeString("") + "\r\n";
            }

            ConsoleLog.Text = log;
        }

        /// <summary>
        /// Adds without clearing, so showMaxMinPoints can layer several colors.
        /// </summary>
        private void ShowListPoint(IList<VPoint> listPoints, System.Windows.Media.Color color)
        {
            selectedPointsModelVisual3D.Children.Add(_vPoints3D.GetVPointsVisual3D(listPoints, color));
        }

        /// <summary>
        /// Process functions
        /// </summary>
        private void ProcessConvexHull(object sender, RoutedEventArgs e)
        {
            _viewModel.Create(false);
            _enableConvexHull = false;
            showConvexHullTriangle(false);
        }

        /// <summary>
        /// Replaces the point display with the 3D convex model; the next ShowOnViewPort puts the
        /// point model back.
        /// </summary>
        private void ProcessConvexHull3D(object sender, RoutedEventArgs e)
        {
            Model3DGroup model3D = _viewModel.CreateConvex3D();
            pointsModelVisual3D.Content = model3D;

        }

        private void showMaxMinPoints(object sender, RoutedEventArgs e)
        {
            // The min and max point properties below are only read when the model has points.
            if (!_viewModel.VModel.VPoints.Any())
            {
                return;
            }

            var listMaxMinLine = new List<VLine>
            {
                new VLine(_viewModel.VModel.MaxXPoint, _viewModel.VModel.MinXPoint),                
                new VLine(_viewModel.VModel.MaxYPoint, _viewModel.VModel.MinYPoint),
                new VLine(_viewModel.VModel.MaxZPoint, _viewModel.VModel.MinZPoint),                
            };

            var listPointXLine = new List<VPoint>

            {
                _viewModel.VModel.MaxXPoint,
                _viewModel.VModel.MinXPoint
            };


            var listPointYLine = new List<VPoint>
            {
                _viewModel.VModel.MaxYPoint,
                _viewModel.VModel.MinYPoint
            };


            var listPointZLine = new List<VPoint>
            {
                _viewModel.VModel.MaxZPoint,
                _viewModel.VModel.MinZPoint
            };

            // Extreme points per axis: X in blue, Y in purple, Z in red, all labelled with their
            // ids through CreateTextItem.
            ShowListPoint(listPointXLine, System.Windows.Media.Colors.Blue);
            ShowListPoint(listPointYLine, System.Windows.Media.Colors.Purple);
            ShowListPoint(listPointZLine, System.Windows.Media.Colors.Red);


            var listAllPoints = new List<VPoint>(listPointXLine);
            listAllPoints.AddRange(listPointYLine);
            listAllPoints.AddRange(listPointZLine);

            CreateTextItem(listAllPoints);

            var log = string.Format("Kích thước của khối là\r\n");

             log += string.Format("Chiều dài: {0} (m)\r\n", _viewModel.VModel.XLenght);
             log += string.Format("Chiều rộng: {0} (m)\r\n", _viewModel.VModel.YLenght);
             log += string.Format("Chiều cao: {0} (m)\r\n", _viewModel.VModel.ZLenght);
             
            log += string.Format("-------------------\r\n");
            log += string.Format("Tổng điểm là: {0} (điểm)\r\n", _viewModel.VModel.VPoints.Count());
            log += string.Format("-------------------\r\n");
            // Ranges use two decimals, while the length lines above print the full value.
            log += string.Format("Độ cao: từ {0:F2}(m) đến {1:F2}(m) \r\n", 
                _viewModel.VModel.MinZPoint.Point3D.Z, _viewModel.VModel.MaxZPoint.Point3D.Z);
            log += string.Format("Chiều dài: từ {0:F2}(m) đến {1:F2}(m) \r\n",
                _viewModel.VModel.MinXPoint.Point3D.X, _viewModel.VModel.MaxXPoint.Point3D.X);
            log += string.Format("Chiều Rộng: từ {0:F2}(m) đến {1:F2}(m) \r\n",
              _viewModel.VModel.MinYPoint.Point3D.Y, _viewModel.VModel.MaxYPoint.Point3D.Y);

            ConsoleLog.Text = log;

            // The same report goes to the NLog logger after RemoveUnicode.
            LogManager.GetCurrentClassLogger().Info(log.RemoveUnicode());
        }

        /// <summary>
        /// Replaces the line layer with one visual per line.
        /// </summary>
        private void showListLine(IList<VLine> listLine)
        {
            listLineModelVisual3D.Children.Clear();
            foreach (var vLine in listLine)
            {
                listLineModelVisual3D.Children.Add(vLine.LineVisual());
            }
        }

        /// <summary>
        /// Shifts point ids by the offset box and stores the old id in Notes: offset 1000 turns
        /// point 5 into 1005 with Notes "5". Without id text it uses every point from the last
        /// parse; with id text, only the selection.
        /// </summary>
        private void ChangeIdOfDatatxt(object sender, RoutedEventArgs e)
        {
            int standardId = 0;
            if (!string.IsNullOrEmpty(txtOffsetId.Text))
            {
                standardId = int.Parse(txtOffsetId.Text);
            }

            var newList = new List<VPoint>();

            var list = new List<VPoint>();

            if (string.IsNullOrEmpty(listPointId.Text))
            {
                list = this._dataConvertion.ListPoints;
            }
            else
            {
                list = GetListVPointById();

                
            }
             

             foreach (var point in list)
             {
                 newList.Add(new VPoint(point.Id + standardId, 
                     point.Point3D) {Notes = string.Format("{0}", point.Id) });
             }

             // This replaces all model points, so points outside the source list are dropped; no
             // redraw happens here, only the save prompt that follows.
             _viewModel.VModel.VPoints = newList;
             
             SaveDataFile(DataFileType.POINTFILE);
        }

        /// <summary>
        /// Volume is measured against a base at the model's lowest Z; the result is shown in a
        /// dialog, appended to the console and logged.
        /// </summary>
        private void ProcessCalculating(object sender, RoutedEventArgs e)
        {
            if (!_viewModel.VModel.VPoints.Any())
            {
                return;
            }

            var volume = VolumeCalculator.VolumeOfMesh_Method2(_viewModel.VModel,  _viewModel.VModel.MinZPoint.Point3D.Z);

            var log = string.Format("Tổng thể tích là {0} m3 \r\n ", volume );
            MessageBox.Show(log);

            ConsoleLog.Text +=  log;

            LogManager.GetCurrentClassLogger().Info(log.RemoveUnicode());
        }

        private void movetoCenter(object sender, RoutedEventArgs e)
        {
            

            // Centers the model, with the base Z from the box or 0 when the box is empty, then
            // redraws.
            if (!string.IsNullOrEmpty(txtStandardZ.Text))
            {
                double standardZ = double.Parse(txtStandardZ.Text);
                _viewModel.VModel.Centerlize(standardZ);
            }
            else
            {
                _viewModel.VModel.Centerlize(0);
            }
            
            ShowOnViewPort();

        }

        /// <summary>
        /// Draws the hull and then the base cover lines at the typed base Z, or at the lowest model
        /// Z when the box is empty.
        /// </summary>
        private void ProcessCoverLines(object sender, RoutedEventArgs e)
        {
            convexHullPoints.Children.Clear();

            // Runs before the empty check, so the hull toggle and its menu check also change on an
            // empty model.
            ProcessConvexHull(sender, e);
            if (!_viewModel.VModel.VPoints.Any())
            {
                return;
            }
            double standardZ = _viewModel.VModel.MinZPoint.Point3D.Z;

            if (!string.IsNullOrEmpty(txtStandardZ.Text))
            {
                standardZ = double.Parse(txtStandardZ.Text);
            }

            foreach (var linesVisual3D in _viewModel.VModel.GetBaseCoverLine(standardZ))
            {
                convexHullPoints.Children.Add(linesVisual3D);
            }


            var log = "";

            // Lists both ends of each ordered cover line, so each segment adds two console lines.
            foreach (var vLine in _viewModel.VModel.OrderCoverLine(_viewModel.VModel.GetCoverLine()) )
            {
                log += vLine.Point1.ToDataTypeString("") + "\r\n";
                log += vLine.Point2.ToDataTypeString("") + "\r\n";
            }
            ConsoleLog.Text = log;
        }

        /// <summary>
        /// Scales every coordinate by 2 about the origin, so (1,2,3) becomes (2,4,6); points keep
        /// their ids, so AddOrUpdate changes them in place, and each click doubles again.
        /// </summary>
        private void zoomVModel(object sender, RoutedEventArgs e)
        {
            int zoomTime = 2;
            var resizeList = new List<VPoint>();

            foreach (var point in _viewModel.VModel.VPoints)
            {
                var resizePoint = new VPoint(point.Id, 
                    new Point3D(
                        point.Point3D.X * zoomTime, 
                        point.Point3D.Y * zoomTime, 
                        point.Point3D.Z * zoomTime ));
                resizeList.Add(resizePoint);

            }

            _viewModel.VModel.AddOrUpdate(resizeList);

            ShowOnViewPort();
        }

        /// <summary>
        /// Builds a model from a points file and a guide file picked together. It needs at least
        /// two files, and only the first two are read.
        /// </summary>
        private void openPointsAndPointsGuide(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "Points & Points_Guide (*.txt)|*.txt", Multiselect = true };
            var result = dialog.ShowDialog();
            if (result == false) return;

            try
            {
                if (dialog.FileNames.Count() >= 2)
                {
                    string pointStr, pointGuideStr;

                    // If the second name contains "guide.txt", it is the guide and the first is
                    // the points file; otherwise the roles swap.
                    if (dialog.FileNames[1].Contains("guide.txt"))
                    {
                        var fileReader = new StreamReader(dialog.FileNames[0]);
                        pointStr = fileReader.ReadToEnd();
                        fileReader.Close();

                        fileReader = new StreamReader(dialog.FileNames[1]);
                        pointGuideStr = fileReader.ReadToEnd();
                        fileReader.Close();
                    }
                    else
                    {
                        var fileReader = new StreamReader(dialog.FileNames[1]);
                        pointStr = fileReader.ReadToEnd();
                        fileReader.Close();

                        fileReader = new StreamReader(dialog.FileNames[0]);
                        pointGuideStr = fileReader.ReadToEnd();
                        fileReader.Close();
                    }
                    _viewModel.VModel = new VModelFile(pointStr, pointGuideStr).VModel;

                    // Volume triangle edges are added in red to the hull layer without clearing it
                    // or redrawing the points.
                    var linesVisual3D = new List<LinesVisual3D>();
                    foreach (var polygon in _viewModel.VModel.VolumeTriangles)
                    {
                        linesVisual3D.AddRange(polygon.GetVLines()
                            .Select(c => c.LineVisual(System.Windows.Media.Colors.Red)));
                    }

                    foreach (var line in linesVisual3D)
                    {
                        convexHullPoints.Children.Add(line);
                    }
                }

            }
            catch (Exception exception)
            {
                ConsoleLog.Text = exception.ToString();
            }
        }

        /// <summary>
        /// Draws blue lines through the selected points into a layer that is never cleared here, so
        /// repeated calls pile up.
        /// </summary>
        private void ShowVPolygonOfPoints(object sender, RoutedEventArgs e)
        {
            var listPoints = GetListVPointById();
            foreach (var linesVisual3D in _vPoints3D.GetLinesFromPoints(listPoints, System.Windows.Media.Colors.Blue))
            {
                lineOfManyPointsViewPort.Children.Add(linesVisual3D);
            }
        }


    }
}
