/*
 * Round-trips three point records through LaszFile, checking coordinates, intensity, GPS time, the
 * point count and the header bounds. WritePoints and ReadBack are the write and read halves that
 * every test uses, and each asserts success with the returned error message. Transforms are
 * checked both into a new file and in place, and Read must refuse a file flagged as compressed or
 * one that does not exist.
 */
using GarviTor.DataFiles.Files;
using GarviTor.Spatial;
using laszip.net;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace GarviTor.DataFiles.Tests
{
    public class LaszFileTests
    {
        /// <summary>
        /// The 0.001 scale factors quantize coordinates on write, and the file is returned so
        /// callers can reuse its FilePath.
        /// </summary>
        private static LaszFile WritePoints(string path)
        {
            var points = new List<PointCloudPoint>()
            {
                new PointCloudPoint() { X = 1, Y = 0, Z = 0, Intensity = 7, GpsTime = 100.25 },
                new PointCloudPoint() { X = -2.5, Y = 4.0004, Z = 1, Intensity = 8, GpsTime = 101.5 },
                new PointCloudPoint() { X = 3, Y = -1, Z = -6.25, Intensity = 9, GpsTime = 102.75 }
            };
            var header = new laszip_header() { point_data_format = 1, x_scale_factor = 0.001, y_scale_factor = 0.001, z_scale_factor = 0.001 };
            var file = new LaszFile(path) { FileContents = new LaszFileContents(header, points) };
            Assert.True(file.Write(out string errorMessage), errorMessage);
            return file;
        }

        private static LaszFileContents ReadBack(string path)
        {
            var file = new LaszFile(path);
            Assert.True(file.Read(out string errorMessage), errorMessage);
            return file.FileContents;
        }

        private static double[] Bounds(laszip_header header)
        {
            return new[] { header.min_x, header.max_x, header.min_y, header.max_y, header.min_z, header.max_z };
        }

        [Fact]
        public void WrittenPointsAreReadBack()
        {
            var contents = ReadBack(WritePoints(Path.Combine(TestFiles.NewFolder(), "c.las")).FilePath);

            var points = contents.PointCloudFilePoints;
            Assert.Equal(new[] { 1, -2.5, 3 }, points.Select(p => p.X));
            // 4.0004 quantized to the 0.001 scale comes back as 4.0.
            Assert.Equal(4.0, points[1].Y, 9);
            Assert.Equal(new ushort[] { 7, 8, 9 }, points.Select(p => p.Intensity));
            Assert.Equal(new[] { 100.25, 101.5, 102.75 }, points.Select(p => p.GpsTime));

            Assert.Equal(3u, contents.PointCloudFileHeader.number_of_point_records);
            // The order is min/max of X, then Y, then Z, and max Y is 4, the quantized value.
            Assert.Equal(new[] { -2.5, 3, -1, 4, -6.25, 1 }, Bounds(contents.PointCloudFileHeader));
        }

        [Fact]
        public void TransformMovesPointsAndBounds()
        {
            string folder = TestFiles.NewFolder();
            string input = Path.Combine(folder, "c.las");
            // The second pass overwrites the input, but WritePoints rebuilds it first, so both
            // passes start from the same points.
            foreach (string target in new[] { Path.Combine(folder, "moved.las"), input })
            {
                Assert.True(WritePoints(input).ReadTransformWrite(target, TestFiles.s_QuarterTurn, out string errorMessage), errorMessage);

                var contents = ReadBack(target);
                var first = contents.PointCloudFilePoints[0];
                // (x, y, z) maps to (10 - y, 20 + x, 30 + z), so (1, 0, 0) lands at (10, 21, 30).
                Assert.Equal(new[] { 10.0, 21, 30 }, new[] { first.X, first.Y, first.Z });
                Assert.Equal(7, first.Intensity);
                Assert.Equal(100.25, first.GpsTime);
                // The other points land at (6, 17.5, 31) and (11, 23, 23.75), which gives these
                // bounds.
                Assert.Equal(new[] { 6.0, 11, 17.5, 23, 23.75, 31 }, Bounds(contents.PointCloudFileHeader));
            }
            // Only c.las and moved.las remain, so the in-place pass leaves no extra file.
            Assert.Equal(2, Directory.GetFiles(folder).Length);
        }

        [Fact]
        public void CompressedOrMissingFileIsRefused()
        {
            string folder = TestFiles.NewFolder();
            string compressed = WritePoints(Path.Combine(folder, "c.laz")).FilePath;
            byte[] bytes = File.ReadAllBytes(compressed);
            // Setting this header byte's top bit makes Read treat the file as compressed.
            bytes[104] |= 0x80;
            File.WriteAllBytes(compressed, bytes);

            Assert.False(new LaszFile(compressed).Read(out string errorMessage));
            Assert.Contains("compressed", errorMessage);
            Assert.False(new LaszFile(Path.Combine(folder, "missing.las")).Read(out errorMessage));
            Assert.Contains("does not exist", errorMessage);
        }
    }
}
