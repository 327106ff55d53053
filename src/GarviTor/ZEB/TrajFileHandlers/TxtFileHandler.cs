using GarviTor.Spatial.StandardPostProcessing;
using MathNet.Numerics.LinearAlgebra;
using System.Collections.Generic;

namespace GarviTor.ZEB.TrajFileHandlers
{
    /// <summary>
    /// Handles trajectory text files.
    /// </summary>
    public class TxtFileHandler
    {
        /// <summary>
        /// Writes the header lines and every row moved by the transformation, in order. Nothing is
        /// written when a row cannot be read.
        /// </summary>
        public bool ReadTransformAndWriteTrajectory(string inputFilePath, string outputFilePath, Matrix<double> transformationMatrix, out string errorMessage)
        {
            if (!TrajectoryPoint.ReadFile(inputFilePath, out List<string> headerLines, out List<TrajectoryPoint> points, out errorMessage))
            {
                return false;
            }

            foreach (var point in points)
            {
                point.Transform(transformationMatrix);
            }

            TrajectoryPoint.WriteFile(outputFilePath, headerLines, points);
            return true;
        }
    }
}
