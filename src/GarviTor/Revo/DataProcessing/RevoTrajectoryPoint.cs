using GarviTor.Spatial.StandardPostProcessing;
using System.Collections.Generic;

namespace GarviTor.Revo.DataProcessing
{
    /// <summary>
    /// A trajectory point of a Revo trajectory file.
    /// </summary>
    public class RevoTrajectoryPoint : TrajectoryPoint
    {
        /// <summary>
        /// Reads every data row of the file; the header lines are not kept.
        /// </summary>
        public static bool CreateFromFile(string filePath, out RevoTrajectoryPoint[] points, out string errorMessage)
        {
            bool read = ReadFile(filePath, out _, out List<RevoTrajectoryPoint> pointList, out errorMessage);
            points = read ? pointList.ToArray() : null;
            return read;
        }

        public static bool WriteToFile(string filePath, RevoTrajectoryPoint[] points, out string errorMessage)
        {
            errorMessage = "";
            WriteFile(filePath, new string[0], points);
            return true;
        }
    }
}
