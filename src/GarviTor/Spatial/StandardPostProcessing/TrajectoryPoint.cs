/*
 * Parses a trajectory text file into its header lines and typed points, lets each point be moved
 * by a rigid transformation, and writes the header and rows back out. ReadFile creates a fresh T
 * for each non-header, non-blank line and fills it with ReadRow, stopping at the first bad row.
 * WriteFile writes all header lines first and then one ToRow line per point, so a header line
 * found between data rows moves to the top of the written file.
 */
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GarviTor.Spatial.StandardPostProcessing
{
    /// <summary>
    /// One row of a trajectory text file: "time x y z q0 qx qy qz", separated by spaces or tabs,
    /// with the quaternion w first. Lines starting with % are the header.
    /// </summary>
    public class TrajectoryPoint
    {
        private const string s_HeaderMarker = "%";
        private const int s_ValuesPerRow = 8;
        private static readonly char[] s_Separators = { ' ', '\t' };

        public double Time { get; set; }

        public double[] Position { get; set; }

        public double[] Orientation { get; set; }

        /// <summary>
        /// Moves the position and rotates the orientation by the 4x4 rigid transformation.
        /// </summary>
        public void Transform(Matrix<double> transformation)
        {
            // Both arrays are replaced with new ones rather than changed in place, so any other
            // reference to the old arrays keeps the untransformed values.
            Position = Transformations.Transformations.TransformPosition(transformation, Position);
            Orientation = Transformations.Transformations.TransformOrientation(transformation, Orientation);
        }

        /// <summary>
        /// Reads the header lines and the data rows of a trajectory file; blank lines are skipped.
        /// </summary>
        public static bool ReadFile<T>(string filePath, out List<string> headerLines, out List<T> points, out string errorMessage)
            where T : TrajectoryPoint, new()
        {
            headerLines = new List<string>();
            points = new List<T>();
            errorMessage = "";

            foreach (string line in File.ReadLines(filePath))
            {
                // Only a % in the very first character marks a header, so a line with leading
                // spaces before % is parsed as a data row and fails.
                if (line.StartsWith(s_HeaderMarker))
                {
                    headerLines.Add(line);
                }
                else if (!string.IsNullOrWhiteSpace(line))
                {
                    var point = new T();
                    // On failure the error comes from ReadRow, and points still holds the rows
                    // read before the bad line.
                    if (!point.ReadRow(line, out errorMessage))
                    {
                        return false;
                    }
                    points.Add(point);
                }
            }

            return true;
        }

        public static void WriteFile(string filePath, IEnumerable<string> headerLines, IEnumerable<TrajectoryPoint> points)
        {
            File.WriteAllLines(filePath, headerLines.Concat(points.Select(p => p.ToRow())));
        }

        private bool ReadRow(string line, out string errorMessage)
        {
            errorMessage = "";
            var elements = line.Split(s_Separators, StringSplitOptions.RemoveEmptyEntries);
            var values = new double[s_ValuesPerRow];

            // Exactly eight fields are needed, so a row with one extra value fails. For example,
            // "0.5 1 2 3 1 0 0 0" gives Time 0.5, Position [1, 2, 3] and Orientation [1, 0, 0, 0].
            bool valid = elements.Length == s_ValuesPerRow;
            for (int i = 0; valid && i < s_ValuesPerRow; i++)
            {
                // The invariant culture takes a dot as the decimal separator whatever the machine
                // locale is, and the loop stops at the first value that will not parse.
                valid = double.TryParse(elements[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
            }

            if (!valid)
            {
                errorMessage = string.Format("Trajectory file data line not in correct format ({0}).", line);
                return false;
            }

            Time = values[0];
            Position = new[] { values[1], values[2], values[3] };
            Orientation = new[] { values[4], values[5], values[6], values[7] };
            return true;
        }

        private string ToRow()
        {
            var values = new[] { Time }.Concat(Position).Concat(Orientation);
            // Values are written with the invariant culture and single spaces, so ReadRow can read
            // the row back.
            return string.Join(" ", values.Select(v => v.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
