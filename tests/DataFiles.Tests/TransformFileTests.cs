/*
 * Writes the quarter-turn matrix with a name to a JSON file through TransformFile and reads it
 * back as both a row-major array and a matrix. It also checks that unreadable input and an empty
 * output path are refused with a message.
 */
using GarviTor.DataFiles.Files;
using MathNet.Numerics.LinearAlgebra;
using System.IO;
using Xunit;

namespace GarviTor.DataFiles.Tests
{
    public class TransformFileTests
    {
        [Fact]
        public void WrittenMatrixIsReadBack()
        {
            string path = Path.Combine(TestFiles.NewFolder(), "t.json");
            Assert.True(new TransformFile(path, "site", TestFiles.s_QuarterTurn).Write(out string errorMessage), errorMessage);
            Assert.Contains("\"transformationMatrix\"", File.ReadAllText(path));

            var file = new TransformFile(path);
            Assert.True(file.Read(out errorMessage), errorMessage);
            Assert.Equal(TestFiles.s_QuarterTurn.ToRowMajorArray(), file.FileContents.TransformArray);
            Assert.Equal(TestFiles.s_QuarterTurn, file.FileContents.TransformationMatrix);
            Assert.Equal("site", file.FileContents.Metadata.Name);
        }

        [Fact]
        public void BadInputIsRefusedWithMessage()
        {
            string folder = TestFiles.NewFolder();
            string noMatrix = Path.Combine(folder, "no-matrix.json");
            // The metadata is valid but there is no transformationMatrix key, so Read must fail.
            File.WriteAllText(noMatrix, "{\"metadata\": {\"format\": \"f\", \"version\": \"1\", \"name\": \"n\", \"description\": \"d\"}}");

            foreach (string path in new[] { noMatrix, Path.Combine(folder, "missing.json") })
            {
                Assert.False(new TransformFile(path).Read(out string errorMessage));
                // The message names the file it failed on.
                Assert.Contains(path, errorMessage);
            }

            // An empty path cannot be written, and Write reports why.
            Assert.False(new TransformFile("", "site", Matrix<double>.Build.DenseIdentity(4)).Write(out string writeError));
            Assert.NotEmpty(writeError);
        }
    }
}
