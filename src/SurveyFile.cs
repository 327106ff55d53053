/*
 * Writes a survey file from parallel lists of control point names, locations and times, with an
 * optional position offset repeated on every point line. First the path is validated, each list is
 * checked to be non-empty, and the counts are checked to match. Then the file is written: fixed
 * header lines, followed by one tab-separated line per point. Numbers are formatted
 * culture-invariantly: target with three decimals, position and time with six. Exceptions from
 * creating the folder or writing the file are not caught here and reach the caller.
 */
using GarviTor.Spatial;
using GarviTor.Utilities.Collections;
using GarviTor.Utilities.FileHandling;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GarviTor.DataFiles.Files
{
    public static class SurveyFile
    {
        private const string s_TargetFormat = "0.000";
        private const string s_PositionFormat = "0.000000";
        private const string s_TimeFormat = "0.000000";

        public static bool WriteSurveyFile(string surveyFilepath, IList<string> controlPointNames, IList<GeoXYZDataPoint> controlPointLocations, 
            IList<double> timesOfControlPoints, GeoXYZDataPoint positionOffset, out string errorMessage)
        {
            // This is set first because ValidateFilePath takes the message by ref.
            errorMessage = "";
            if (!FileUtilities.ValidateFilePath(surveyFilepath, "survey", ref errorMessage))
            {
                return false;
            }

            if (controlPointNames.IsNullOrEmpty())
            {
                errorMessage = "No control point names to write to the survey file.";
                return false;
            }

            if (controlPointLocations.IsNullOrEmpty())
            {
                errorMessage = "No control points to write to the survey file.";
                return false;
            }

            if (timesOfControlPoints.IsNullOrEmpty())
            {
                errorMessage = "No control point times to write to the survey file.";
                return false;
            }

            // The names must match the locations and the locations must match the times, so all
            // three lists end up the same length.
            if (controlPointNames.Count != controlPointLocations.Count)
            {
                errorMessage = "Number of control point locations does not match number of names for survey file.";
                return false;
            }

            if (controlPointLocations.Count != timesOfControlPoints.Count)
            {
                errorMessage = "Number of control point locations does not match number of times for survey file.";
                return false;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(surveyFilepath)));

            using (StreamWriter sw = File.CreateText(surveyFilepath))
            {
                // Fixed header lines that come before the points. None of them depend on the
                // arguments.
                sw.WriteLine("#");
                sw.WriteLine("#");
                sw.WriteLine("radius: 0.1");
                sw.WriteLine("maxRadius: 10");
                sw.WriteLine("timeWindow: 0");
                sw.WriteLine("weight: 1");
                sw.WriteLine("dimensions: 6");

                // One line per point, for example "name: CP1\ttarget: 1.000,2.000,3.000\ttime:
                // 12.500000".
                for (int i = 0; i < controlPointLocations.Count(); i++)
                {
                    sw.Write("name: {0}\ttarget: {1},{2},{3}",
                        controlPointNames[i],
                        controlPointLocations[i].X.ToString(s_TargetFormat, CultureInfo.InvariantCulture),
                        controlPointLocations[i].Y.ToString(s_TargetFormat, CultureInfo.InvariantCulture),
                        controlPointLocations[i].Z.ToString(s_TargetFormat, CultureInfo.InvariantCulture));

                    // A null offset leaves out the position field. Otherwise the same offset is
                    // written on every point line.
                    if (positionOffset != null)
                    {
                        sw.Write("\tposition: {0},{1},{2}",
                        positionOffset.X.ToString(s_PositionFormat, CultureInfo.InvariantCulture),
                        positionOffset.Y.ToString(s_PositionFormat, CultureInfo.InvariantCulture),
                        positionOffset.Z.ToString(s_PositionFormat, CultureInfo.InvariantCulture));
                    }

                    sw.WriteLine("\ttime: {0}", timesOfControlPoints[i].ToString(s_TimeFormat, CultureInfo.InvariantCulture));
                }
            }

            return true;
        }
    }
}
