/*
 * Reads and writes tab-separated survey error tables. Each row compares a target control point
 * position with an actual one. Rows are SurveyErrorPoint values, either built from two control
 * point lists or parsed from a file. Both reading and writing use one header line. An optional
 * time column after the name shifts every later column by one, and the column index fields are
 * reset on each read to match. Writing prints values with three decimals and can add an "Average"
 * row at the end. Reading stops when it reaches that row.
 */
using GarviTor.Spatial;
using GarviTor.Spatial.DataStructures;
using GarviTor.Spatial.Utilities;
using GarviTor.Utilities.FileHandling;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GarviTor.DataFiles.Files
{
    /// <summary>
    /// One table row: name, time, target and actual positions, the error norm and the error along
    /// each axis.
    /// </summary>
    public struct SurveyErrorPoint
    {
        public string Name { get; }

        public double Time { get; }

        public GeoXYZDataPoint Target { get; }

        public GeoXYZDataPoint Actual { get; }

        public double ErrorNorm { get; }

        public GeoXYZDataPoint Error { get; }

        public SurveyErrorPoint(string name, double time, GeoXYZDataPoint target, GeoXYZDataPoint actual, double errorNorm, GeoXYZDataPoint error)
        {
            Name = name;
            Time = time;
            Target = target;
            Actual = actual;
            ErrorNorm = errorNorm;
            Error = error;
        }
    }

    public class SurveyErrorFile
    {
        /// <summary>
        /// Column separator used for both parsing and writing.
        /// </summary>
        private const char s_Delimiter = '\t';
        /// <summary>
        /// Reading skips this many leading lines, and writing emits exactly one header line.
        /// </summary>
        private const int s_HeaderLines = 1;

        /// <summary>
        /// Column positions for the layout chosen by ReadSurveyErrorFile. They stay zero until the
        /// first read.
        /// </summary>
        private int m_NameColumn;
        private int m_TimeColumn;

        private int m_TargetXColumn;
        private int m_TargetYColumn;
        private int m_TargetZColumn;

        private int m_ActualXColumn;
        private int m_ActualYColumn;
        private int m_ActualZColumn;

        private int m_ErrorNormColumn;
        private int m_ErrorXColumn;
        private int m_ErrorYColumn;
        private int m_ErrorZColumn;

        /// <summary>
        /// The exact field count each data row must split into: 12 with the time column and 11
        /// without.
        /// </summary>
        private int m_ElementsPerLine;

        /// <summary>
        /// This is null after the path-only constructor until a read starts filling it.
        /// </summary>
        public List<SurveyErrorPoint> SurveyErrorPoints { get; private set; }

        private readonly string m_FilePath;

        public SurveyErrorFile(string filePath)
        {
            m_FilePath = filePath;
        }

        /// <summary>
        /// Pairs the two lists by index up to the detected count, so the ground-truth list needs at
        /// least that many entries or indexing throws. Time is set to 0. For example, target
        /// (1,2,3) and actual (4,6,3) give error components (3,4,0). The components are absolute
        /// differences, while errorNorm is the Norm of the signed difference vector.
        /// </summary>
        public SurveyErrorFile(string filePath, IList<ControlPoint> groundTruthControlPoints, IList<ControlPoint> detectedControlPoints)
        {
            m_FilePath = filePath;
            SurveyErrorPoints = new List<SurveyErrorPoint>();

            for (int i = 0; i < detectedControlPoints.Count; i++)
            {
                double errorNorm = (groundTruthControlPoints[i].Position - detectedControlPoints[i].Position).Norm();
                var error = new GeoXYZDataPoint(Math.Abs(groundTruthControlPoints[i].Position.X - detectedControlPoints[i].Position.X),
                    Math.Abs(groundTruthControlPoints[i].Position.Y - detectedControlPoints[i].Position.Y),
                    Math.Abs(groundTruthControlPoints[i].Position.Z - detectedControlPoints[i].Position.Z));

                var surveyErrorPoint = new SurveyErrorPoint(groundTruthControlPoints[i].Name, 0, 
                    groundTruthControlPoints[i].Position, detectedControlPoints[i].Position, errorNorm, error);

                SurveyErrorPoints.Add(surveyErrorPoint);
            }
        }

        public bool ReadSurveyErrorFile(out string errorMessage, bool timestampedSurveyErrorPoints = true)
        {
            if (!FileUtilities.ValidateFileForReading(m_FilePath, "survey error", out errorMessage))
            {
                return false;
            }

            // Blank lines are removed before counting. A file with only a header and blank lines
            // is therefore reported as having no points.
            var lines = File.ReadLines(m_FilePath).Where(line => !string.IsNullOrEmpty(line)).ToArray();

            // At least one line after the header is needed.
            if (lines.Length <= s_HeaderLines)
            {
                errorMessage = "No points in survey error file.";
                return false;
            }

            try
            {
                if (timestampedSurveyErrorPoints)
                {
                    // name, time, target, actual, errorNorm, error
                    m_NameColumn = 0;
                    m_TimeColumn = 1;
                    m_TargetXColumn = 2;
                    m_TargetYColumn = 3;
                    m_TargetZColumn = 4;
                    m_ActualXColumn = 5;
                    m_ActualYColumn = 6;
                    m_ActualZColumn = 7;
                    m_ErrorNormColumn = 8;
                    m_ErrorXColumn = 9;
                    m_ErrorYColumn = 10;
                    m_ErrorZColumn = 11;
                    m_ElementsPerLine = 12;
                }
                else
                {
                    // name, target, actual, errorNorm, error
                    m_TimeColumn = -1;
                    m_NameColumn = 0;
                    m_TargetXColumn = 1;
                    m_TargetYColumn = 2;
                    m_TargetZColumn = 3;
                    m_ActualXColumn = 4;
                    m_ActualYColumn = 5;
                    m_ActualZColumn = 6;
                    m_ErrorNormColumn = 7;
                    m_ErrorXColumn = 8;
                    m_ErrorYColumn = 9;
                    m_ErrorZColumn = 10;
                    m_ElementsPerLine = 11;
                }

                var pointLines = lines.Skip(s_HeaderLines).ToList();

                SurveyErrorPoints = new List<SurveyErrorPoint>(pointLines.Count);

                foreach (string line in pointLines)
                {
                    var elements = line.Split(s_Delimiter);

                    // The field count is checked before the "Average" test, so an average row must
                    // also have the full number of fields. The writer produces exactly that count.
                    if (elements == null || elements.Length != m_ElementsPerLine)
                    {
                        errorMessage = string.Format("Survey error file data line not in correct format ({0}).", line);
                        return false;
                    }

                    // The "Average" row ends parsing, and any later lines are ignored. A point
                    // whose name is exactly "Average" stops the read in the same way.
                    if (elements[0] == "Average")
                    {
                        break;
                    }

                    // Numbers are parsed with the current culture, matching the culture-dependent
                    // ToString used when writing.
                    var surveyErrorPoint = new SurveyErrorPoint(
                        elements[m_NameColumn],
                        timestampedSurveyErrorPoints ? double.Parse(elements[m_TimeColumn]) : 0.0d,
                        new GeoXYZDataPoint(double.Parse(elements[m_TargetXColumn]), double.Parse(elements[m_TargetYColumn]), double.Parse(elements[m_TargetZColumn])),
                        new GeoXYZDataPoint(double.Parse(elements[m_ActualXColumn]), double.Parse(elements[m_ActualYColumn]), double.Parse(elements[m_ActualZColumn])),
                        double.Parse(elements[m_ErrorNormColumn]),
                        new GeoXYZDataPoint(double.Parse(elements[m_ErrorXColumn]), double.Parse(elements[m_ErrorYColumn]), double.Parse(elements[m_ErrorZColumn])));

                    SurveyErrorPoints.Add(surveyErrorPoint);
                }
            }
            catch (Exception e)
            {
                // Bad or out-of-range numbers get a generic message, while other exceptions
                // include their own text. Rows parsed before the failure stay in
                // SurveyErrorPoints.
                if (e is FormatException || e is OverflowException)
                {
                    errorMessage = "Invalid values in the survey Error file.";
                }
                else
                {
                    errorMessage = string.Format("Survey Error file read error ({0})", e.Message);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// The timestamp flag decides whether the time column is written, and the average flag adds
        /// a final "Average" row.
        /// </summary>
        public bool WriteSurveyErrorFile(out string errorMessage, bool timestampedSurveyErrorPoints = true, bool computingAverageErrorNorm = false)
        {
            if (!FileUtilities.ValidateFileForWriting(m_FilePath, "survey error", out errorMessage))
            {
                return false;
            }

            // Writing needs at least one point, which also keeps the average division below from
            // dividing by zero.
            if (SurveyErrorPoints == null ||
                SurveyErrorPoints.Count == 0)
            {
                errorMessage = "Cannot write survey error file: no survey error points to write.";
                return false;
            }

            try
            {
                // Creates the parent folder if it does not exist. The full path is used, so a bare
                // file name resolves against the current directory.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_FilePath)));

                string format = "f3";

                // name, time, target, actual, errorNorm, error
                string lineFormat = "{0}\t{1}{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}";

                using (StreamWriter sw = File.CreateText(m_FilePath))
                {
                    sw.WriteLine(string.Format(lineFormat, 
                        "%name", 
                        timestampedSurveyErrorPoints ? $"traj time{s_Delimiter}" : "", 
                        "target x", 
                        "target y", 
                        "target z", 
                        "actual x", 
                        "actual y", 
                        "actual z", 
                        "error norm", 
                        "error x", 
                        "error y", 
                        "error z")
                    );

                    // The average is always computed but written only on request. For example,
                    // norms 1.0 and 2.0 give an average of 1.500.
                    double avgErrorNorm = 0;
                    foreach (var point in SurveyErrorPoints)
                    {
                        sw.WriteLine(string.Format(lineFormat, 
                            point.Name, 
                            timestampedSurveyErrorPoints ? $"{point.Time.ToString(format)}{s_Delimiter}" : "",
                            point.Target.X.ToString(format),
                            point.Target.Y.ToString(format),
                            point.Target.Z.ToString(format),
                            point.Actual.X.ToString(format),
                            point.Actual.Y.ToString(format),
                            point.Actual.Z.ToString(format),
                            point.ErrorNorm.ToString(format),
                            point.Error.X.ToString(format),
                            point.Error.Y.ToString(format),
                            point.Error.Z.ToString(format))
                        );

                        avgErrorNorm += point.ErrorNorm;
                    }

                    avgErrorNorm /= SurveyErrorPoints.Count;
                    if (computingAverageErrorNorm)
                    {
                        // The name is "Average", every column is empty except error norm, and
                        // there are as many fields as a data row. With timestamps, {1} is a single
                        // tab, which makes the empty time field.
                        sw.WriteLine(string.Format(lineFormat, "Average",
                            timestampedSurveyErrorPoints ? $"{s_Delimiter}" : "",
                            "",
                            "",
                            "",
                            "",
                            "",
                            "",
                            avgErrorNorm.ToString(format),
                            "",
                            "",
                            ""
                            ));
                    }
                }
            }
            catch(Exception e)
            {
                errorMessage = "Error while writing survey error file: " + e.Message;
                return false;
            }

            return string.IsNullOrEmpty(errorMessage);
        }
    }
}
