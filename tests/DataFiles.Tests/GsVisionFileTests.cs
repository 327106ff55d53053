/*
 * Checks GsVisionFile on a two-pose JSON file: a plain read and write to another path, transforms
 * to a new path and in place, refusal of an empty file, and the orientation maths for half turns.
 * ReadBack asserts the metadata name, image names and times that every write or transform must
 * keep, and AssertMoved asserts where the quarter turn puts the first pose.
 */
using GarviTor.Connect.Viewer.ConnectImagePoseFile;
using GarviTor.DataFiles.Files;
using MathNet.Numerics.LinearAlgebra;
using System.IO;
using Xunit;

namespace GarviTor.DataFiles.Tests
{
    public class GsVisionFileTests
    {
        /// <summary>
        /// Both poses have identity orientation [1, 0, 0, 0]; positions (1, 0, 0) and (0, 2, 0) go
        /// to (10, 21, 30) and (8, 20, 30) under the quarter turn.
        /// </summary>
        private const string s_Poses = "{\"metadata\": {\"format\": \"gs_vision\", \"version\": \"1.0\", \"name\": \"run\", \"description\": \"d\"}, " +
            "\"imagePoses\": [{\"image\": \"a.jpg\", \"time\": 1.5, \"position\": [1, 0, 0], \"orientation\": [1, 0, 0, 0]}, " +
            "{\"image\": \"b.jpg\", \"time\": 2.5, \"position\": [0, 2, 0], \"orientation\": [1, 0, 0, 0]}]}";

        private static GsVisionFile WritePoses(string path)
        {
            File.WriteAllText(path, s_Poses);
            return new GsVisionFile(path);
        }

        private static GsVisionFile ReadBack(string path)
        {
            var file = new GsVisionFile(path);
            Assert.True(file.Read(out string errorMessage), errorMessage);
            Assert.Equal("run", file.FileContents.MetaData.Name);
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, file.FileContents.ImagePoseData.ConvertAll(p => p.Image));
            Assert.Equal(new[] { 1.5, 2.5 }, file.FileContents.ImagePoseData.ConvertAll(p => p.Time));
            return file;
        }

        private static void AssertMoved(ImagePose pose)
        {
            Assert.Equal(new[] { 10.0, 21.0, 30.0 }, pose.Position);
            // Rotating the identity orientation gives the turn's own quaternion, [cos 45°, 0, 0,
            // sin 45°], a quarter turn about Z with both parts equal to s_Cos45.
            TestFiles.AssertClose(new[] { TestFiles.s_Cos45, 0, 0, TestFiles.s_Cos45 }, pose.Orientation);
        }

        [Fact]
        public void ReadThenWriteElsewhereKeepsPoses()
        {
            string folder = TestFiles.NewFolder();
            var file = WritePoses(Path.Combine(folder, "in.json"));
            Assert.True(file.Read(out string errorMessage), errorMessage);
            // Changing FilePath after Read makes the next Write create a new file with the
            // contents already read.
            file.FilePath = Path.Combine(folder, "out.json");
            Assert.True(file.Write(out errorMessage), errorMessage);

            Assert.Equal(new[] { 0.0, 2, 0 }, ReadBack(file.FilePath).FileContents.ImagePoseData[1].Position);
        }

        [Fact]
        public void TransformToNewPathMovesEveryPose()
        {
            string folder = TestFiles.NewFolder();
            string output = Path.Combine(folder, "out.json");
            Assert.True(WritePoses(Path.Combine(folder, "in.json")).ReadTransformWrite(output, TestFiles.s_QuarterTurn, out string errorMessage), errorMessage);

            var poses = ReadBack(output).FileContents.ImagePoseData;
            AssertMoved(poses[0]);
            Assert.Equal(new[] { 8.0, 20, 30 }, poses[1].Position);
        }

        [Fact]
        public void TransformInPlaceReplacesTheFile()
        {
            string folder = TestFiles.NewFolder();
            string path = Path.Combine(folder, "poses.json");
            Assert.True(WritePoses(path).ReadTransformWrite(path, TestFiles.s_QuarterTurn, out string errorMessage), errorMessage);

            AssertMoved(ReadBack(path).FileContents.ImagePoseData[0]);
            // Only the rewritten file is left in the folder, so an in-place transform leaves no
            // extra file behind.
            Assert.Single(Directory.GetFiles(folder));
        }

        [Fact]
        public void EmptyFileIsRefused()
        {
            string folder = TestFiles.NewFolder();
            string path = Path.Combine(folder, "empty.json");
            File.WriteAllText(path, "");

            Assert.False(new GsVisionFile(path).ReadTransformWrite(Path.Combine(folder, "out.json"), TestFiles.s_QuarterTurn, out string errorMessage));
            // Only the end of the message is checked, so the path and any prefix it carries do not
            // matter.
            Assert.EndsWith("File is empty.", errorMessage);
        }

        /// <summary>
        /// Half turns about axes nearest X, Y and Z take the quaternion from each diagonal term.
        /// </summary>
        [Theory]
        [InlineData(2, 1, 1)]
        [InlineData(1, 2, 1)]
        [InlineData(1, 1, 2)]
        public void HalfTurnRotatesOrientation(double x, double y, double z)
        {
            // For (2, 1, 1) the unit axis is (2, 1, 1)/√6 ≈ (0.816, 0.408, 0.408).
            var axis = Vector<double>.Build.DenseOfArray(new[] { x, y, z }).Normalize(2);
            var halfTurn = Matrix<double>.Build.DenseIdentity(4);
            halfTurn.SetSubMatrix(0, 0, 2 * axis.OuterProduct(axis) - Matrix<double>.Build.DenseIdentity(3));
            var pose = new ImagePose() { Position = new[] { 1.0, 1, 1 }, Orientation = new[] { 1.0, 0, 0, 0 } };

            // A half turn's quaternion is [0, a], and multiplying it onto the identity orientation
            // leaves it unchanged; the largest term comes out positive, matching the axis sign.
            TestFiles.AssertClose(new[] { 0, axis[0], axis[1], axis[2] }, (halfTurn * pose).Orientation);
        }
    }
}
