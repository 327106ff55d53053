/*
 * Moves LAS point data between files and PointCloudPoint lists, or streams it straight through a
 * transformation without building a list. The read method returns the points together with the
 * file's header, which the write method takes back to reuse for the output. Each method opens its
 * reader or writer in a using block, and every failed open goes through Fail, which adds the path
 * to the library's message.
 */
using laszip.net;
using MathNet.Numerics.LinearAlgebra;
using System.Collections.Generic;

namespace GarviTor.Spatial.LASZ
{
    /// <summary>
    /// Reads, writes and transforms LAS point clouds through laszip.net. A failure of the reader
    /// or writer comes back as errorMessage with a false result.
    /// </summary>
    public static class LASZFileReadWrite
    {
        public static bool ReadLASZFile(string filePath, out List<PointCloudPoint> points, out laszip_header header, out string errorMessage)
        {
            // points is an empty list, not null, whenever this method returns, and header stays
            // null if the open fails.
            points = new List<PointCloudPoint>();
            header = null;
            using (var reader = new laszip_reader())
            {
                if (!reader.open(filePath, out errorMessage))
                {
                    return Fail(filePath, ref errorMessage);
                }

                header = reader.header;
                // The same point object is refilled by each read_point call, so its values are
                // copied into a new PointCloudPoint every time.
                var point = new laszip_point();
                while (reader.read_point(point))
                {
                    double[] coordinates = point.get_coordinates(header);
                    points.Add(new PointCloudPoint()
                    {
                        X = coordinates[0],
                        Y = coordinates[1],
                        Z = coordinates[2],
                        Intensity = point.intensity,
                        GpsTime = point.gps_time
                    });
                }
            }

            return true;
        }

        /// <summary>
        /// The header's point count and bounds are set from the points written.
        /// </summary>
        public static bool WriteLASZFile(string filePath, List<PointCloudPoint> points, laszip_header header, out string errorMessage)
        {
            using (var writer = new laszip_writer())
            {
                if (!writer.open(filePath, header, out errorMessage))
                {
                    return Fail(filePath, ref errorMessage);
                }

                foreach (var p in points)
                {
                    // Besides the coordinates, only intensity and GPS time come from the list;
                    // every other record field keeps the new point's default.
                    var point = new laszip_point() { intensity = p.Intensity, gps_time = p.GpsTime };
                    point.set_coordinates(header, new[] { p.X, p.Y, p.Z });
                    writer.write_point(point);
                }
                writer.close();
            }

            return true;
        }

        /// <summary>
        /// Streams point by point from the input to the output, moving X, Y and Z by the
        /// transformation and keeping every other field of each record.
        /// </summary>
        public static bool ReadTransformAndWritePointsToLASZFile(string inputFilePath, string outputFilePath, Matrix<double> transformationMatrix, out string errorMessage)
        {
            using (var reader = new laszip_reader())
            using (var writer = new laszip_writer())
            {
                // When the input fails to open, writer.open is never called.
                if (!reader.open(inputFilePath, out errorMessage))
                {
                    return Fail(inputFilePath, ref errorMessage);
                }

                // The output gets the input's header, so its coordinates are stored with the
                // input's scale and offset.
                if (!writer.open(outputFilePath, reader.header, out errorMessage))
                {
                    return Fail(outputFilePath, ref errorMessage);
                }

                // One point object carries each record from reader to writer, and only
                // set_coordinates changes it between the two calls.
                var point = new laszip_point();
                while (reader.read_point(point))
                {
                    double[] coordinates = point.get_coordinates(reader.header);
                    // Example: a matrix that turns 90 degrees about Z and adds (10, 20, 30) moves
                    // (1, 0, 0) to (10, 21, 30).
                    point.set_coordinates(reader.header, Transformations.Transformations.TransformPosition(transformationMatrix, coordinates));
                    writer.write_point(point);
                }
                writer.close();
            }

            return true;
        }

        private static bool Fail(string filePath, ref string errorMessage)
        {
            // Example: path a.las with message x gives "Error in point cloud file a.las: x."
            errorMessage = "Error in point cloud file " + filePath + ": " + errorMessage + ".";
            return false;
        }
    }
}
