/*
 * Loads surveyed points from one of three text layouts into a shared point list and writes that
 * list back out in another layout. ParseFile picks a reader by the format name from DataFileType.
 * Each reader records the source path, appends one VPoint per parsed line and echoes every point
 * into Log. ExportTo then formats every point with VPoint.ToDataTypeString and writes the result
 * next to the last source file, unless a path is given. The list is never cleared, so each parse
 * adds to the points from earlier ones, and Log is replaced rather than appended whenever an error
 * is caught.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace RalteRex.VolumeCalculator.Data
{
    /// <summary>
    /// Format names double as the file-name suffix that GetFilePath appends on export, so changing
    /// a value also changes output file names.
    /// </summary>
    public class DataFileType
    {
        public static string DATAFILE = "data.txt";
        public static string DATAFILE2 = "data_2.txt";
        public static string COMMAFILE = "comma.txt";
        public static string POINTFILE = "points.txt";
        public static string LEICAFILE = "leica.asc";
        public static string MODELFILE = "vmodel.txt";
    }

    public class PointsDataConversion
    {
        /// <summary>
        /// Shared by every parse and export; points are appended in file order, and points with the
        /// same Id are all kept.
        /// </summary>
        public List<VPoint> ListPoints = new List<VPoint>();

        /// <summary>
        /// Path of the most recently parsed file; it is set before reading, so it stays set even
        /// when that parse fails, and it drives the default export location.
        /// </summary>
        private string _dataTxtFile = "";
        private string _log;
        public string Log
        {
            get
            {
                return _log;
            }
            set
            {
                _log = value;
            }
        }

        /// <summary>
        /// Falls back to the root of drive C when nothing has been parsed yet.
        /// </summary>
        public string CurrentFilePath
        {
            get 
            {
                if (_dataTxtFile != "")
                    return Path.GetDirectoryName(_dataTxtFile);
                return "C:\\";
            }
        }

        public string SoureFileName
        {
            get
            {
                if (!String.IsNullOrEmpty(_dataTxtFile))
                    return Path.GetFileNameWithoutExtension(_dataTxtFile);
                return "";
            }
        }

        /// <summary>
        /// After parsing folder\pile.txt, GetFilePath("comma.txt") yields folder/pile_comma.txt;
        /// before any parse it yields C:\/_comma.txt.
        /// </summary>
        private string GetFilePath(string formatType)
        {
            return String.Format("{0}/{1}_{2}", CurrentFilePath, SoureFileName, formatType);
        }

        /// <summary>
        /// Only the data.txt, data_2.txt and points.txt layouts can be read; any other format name
        /// returns without reading or logging anything.
        /// </summary>
        public void ParseFile(String dataFilePath, String dataFileType)
        {
            if (dataFileType == DataFileType.DATAFILE)
            {
                ParseDataFile(dataFilePath);
            }
            else if (dataFileType == DataFileType.DATAFILE2)
            {
                ParseDataFile_2(dataFilePath);
            }
            else if (dataFileType == DataFileType.POINTFILE)
            {
                ParsePointsTxtFile(dataFilePath);
            }
        }

        public void ParseDataFile(string dataFilePath)
        {
            _dataTxtFile = dataFilePath;
            System.IO.StreamReader file = null;
            try
            {
                string line;
                // Read the file and display it line by line.  
                file = new System.IO.StreamReader(dataFilePath);
                //Skip header line
                line = file.ReadLine();
                // Together with the read before it and the read at the top of the loop, the first
                // two lines are consumed before any parsing, so data starts on the third line.
                line = file.ReadLine();
                while (line != null)
                {
                    // Reading at the top of the loop means the final null from end of file reaches
                    // the empty check and is skipped before the loop ends.
                    line = file.ReadLine();
                    if (!String.IsNullOrEmpty(line))
                    {
                        // A malformed line throws out of the loop; points added before it stay in
                        // ListPoints, and the catch below overwrites Log.
                        VPoint p = VPoint.ParseLineOfDataTxtFile(line);
                        ListPoints.Add(p);
                        Log += p.ToDataTypeString("") + "\r\n";
                    }
                }
                file.Close();
            }
            catch (Exception ex)
            {
                // Replaces the whole echo built so far, so callers see only the message after a
                // failure.
                Log = "Exception: " + ex.Message;
            }
            finally
            {
                if (file != null)
                    file.Close();
            }
        }

        public void ParseDataFile_2(string dataFilePath)
        {
            _dataTxtFile = dataFilePath;
            System.IO.StreamReader file = null;
            try
            {
                string line;
                // Read the file and display it line by line.  
                file = new System.IO.StreamReader(dataFilePath);
                //Skip header line
                line = file.ReadLine();
                // As in ParseDataFile, the first two lines of the file are never parsed.
                line = file.ReadLine();
                while (line != null)
                {
                    line = file.ReadLine();
                    if (!String.IsNullOrEmpty(line))
                    {
                        VPoint p = VPoint.ParseLineOfDataTxtFile_2(line);
                        ListPoints.Add(p);
                        Log += p.ToDataTypeString("") + "\r\n";
                    }
                }
                file.Close();
            }
            catch (Exception ex)
            {
                Log = "Exception: " + ex.Message;
            }
            finally
            {
                if (file != null)
                    file.Close();
            }
        }

        public void ParsePointsTxtFile(string dataFilePath)
        {
            _dataTxtFile = dataFilePath;
            System.IO.StreamReader file = null;
            try
            {
                string line;
                // Read the file and display it line by line.  
                file = new System.IO.StreamReader(dataFilePath);
                // Starting with an empty string rather than a header read lets the loop parse from
                // the very first line.
                line = "";
                while (line != null)
                {
                    line = file.ReadLine();
                    if (!String.IsNullOrEmpty(line))
                    {
                        VPoint p = VPoint.ParseLineOfPointTxtFile(line);
                        ListPoints.Add(p);
                        Log += p.ToDataTypeString("") + "\r\n";
                    }
                }
                file.Close();
            }
            catch (Exception ex)
            {
                Log = "Exception: " + ex.Message;
            }
            finally
            {
                if (file != null)
                    file.Close();
            }
        }

        public bool ExportTo(String dataFileType, string filePath = null)
        {
            // With no points, only a message is stored in Log and nothing is written.
            if (!ListPoints.Any())
            {
                Log = "Chưa có dữ liệu để Export, hãy thực hiện IMPORT";
                return false;
            }

            // The whole output is built in memory by string concatenation before a single write.
            string buffer = "";
            foreach (VPoint vPoint in ListPoints)
            {
                buffer += vPoint.ToDataTypeString(dataFileType) + "\r\n";
            }

            // Log holds the exported text; if the write fails it is replaced by the exception
            // message, and false is returned.
            Log = buffer;
            // Without an explicit path the file goes next to the last parsed source, named after
            // it with the format name as suffix.
            return WriteToFile(buffer, filePath == null ? GetFilePath(dataFileType) : filePath);
            
        }

        private bool WriteToFile(string buffer, string fileName)
        {
            try
            {
                // The using block closes the writer even when Write throws; an existing file is
                // overwritten.
                using (StreamWriter writer = new StreamWriter(fileName))
                {
                    writer.Write(buffer);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log = "Exception: " + ex.Message;
                return false;
            }
        }
    }
}
