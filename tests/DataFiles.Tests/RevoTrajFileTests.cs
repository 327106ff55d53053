/*
 * Reads, copies and transforms trajectory rows of time, position and a quaternion through
 * RevoTrajFile. WriteRows builds a file with a header line, a blank line and a tab-separated row.
 * The tests show that all three rows survive, that a changed FilePath redirects Write, that a
 * transform keeps the header and moves each row, and that a row with too few values is refused.
 */
using GarviTor.DataFiles.Files;
using System.IO;
using System.Linq;
using Xunit;

namespace GarviTor.DataFiles.Tests
{
    public class RevoTrajFileTests
    {
        private const string s_Header = "%time x y z q0 qx qy qz";

        private static RevoTrajFile WriteRows(string path)
        {
            // Read accepts the blank line and the tab separator, so three rows come back.
            File.WriteAllLines(path, new[] { s_Header, "0.5 1 0 0 1 0 0 0", "", "1.5\t0 2 0 1 0 0 0", "2.5 0 0 3 1 0 0 0" });
            return new RevoTrajFile(path);
        }

        private static RevoTrajFile ReadBack(string path)
        {
            var file = new RevoTrajFile(path);
            Assert.True(file.Read(out string errorMessage), errorMessage);
            return file;
        }

        [Fact]
        public void ReadGivesEveryRow()
        {
            var points = ReadBack(WriteRows(Path.Combine(TestFiles.NewFolder(), "t.txt")).FilePath).FileContents.TrajectoryPoints;

            Assert.Equal(new[] { 0.5, 1.5, 2.5 }, points.Select(p => p.Time));
            Assert.Equal(new[] { 0.0, 2, 0 }, points[1].Position);
            Assert.Equal(new[] { 1.0, 0, 0, 0 }, points[2].Orientation);
        }

        [Fact]
        public void WriteAfterReadKeepsPoints()
        {
            string folder = TestFiles.NewFolder();
            var file = ReadBack(WriteRows(Path.Combine(folder, "t.txt")).FilePath);
            // Changing FilePath after Read sends the next Write to the copy.
            file.FilePath = Path.Combine(folder, "copy.txt");
            Assert.True(file.Write(out string errorMessage), errorMessage);

            var copied = ReadBack(file.FilePath).FileContents.TrajectoryPoints;
            Assert.Equal(file.FileContents.TrajectoryPoints.Select(p => p.Position), copied.Select(p => p.Position));
            Assert.Equal(new[] { 0.5, 1.5, 2.5 }, copied.Select(p => p.Time));
        }

        [Fact]
        public void TransformMovesRowsAndKeepsHeader()
        {
            string folder = TestFiles.NewFolder();
            string input = Path.Combine(folder, "t.txt");
            string output = Path.Combine(folder, "moved.txt");
            foreach (string target in new[] { output, input })
            {
                Assert.True(WriteRows(input).ReadTransformWrite(target, TestFiles.s_QuarterTurn, out string errorMessage), errorMessage);

                // The header text is copied to the output unchanged.
                Assert.Equal(s_Header, File.ReadLines(target).First());
                var first = ReadBack(target).FileContents.TrajectoryPoints[0];
                Assert.Equal(0.5, first.Time);
                Assert.Equal(new[] { 10.0, 21, 30 }, first.Position);
                // Rotating the identity quaternion 90 degrees about Z gives (cos 45, 0, 0, sin
                // 45).
                TestFiles.AssertClose(new[] { TestFiles.s_Cos45, 0, 0, TestFiles.s_Cos45 }, first.Orientation);
            }
            // Only t.txt and moved.txt remain after the in-place pass.
            Assert.Equal(2, Directory.GetFiles(folder).Length);
        }

        [Fact]
        public void MalformedRowIsRefused()
        {
            string path = Path.Combine(TestFiles.NewFolder(), "t.txt");
            // The second row has seven values instead of eight, and the error quotes it in
            // parentheses.
            File.WriteAllLines(path, new[] { "0.5 1 0 0 1 0 0 0", "1.5 0 2 0 1 0 0" });

            Assert.False(new RevoTrajFile(path).Read(out string errorMessage));
            Assert.Contains("(1.5 0 2 0 1 0 0)", errorMessage);
        }
    }
}
