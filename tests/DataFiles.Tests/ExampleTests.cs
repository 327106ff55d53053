/*
 * Runs Program.Main end to end on a one-row trajectory text file moved by the quarter-turn
 * transform, then checks that an unknown input extension gives exit code 1.
 */
using GarviTor.DataFiles.Example;
using GarviTor.DataFiles.Files;
using System.IO;
using Xunit;

namespace GarviTor.DataFiles.Tests
{
    public class ExampleTests
    {
        [Fact]
        public void ExampleAppliesTransformFile()
        {
            string folder = TestFiles.NewFolder();
            string transform = Path.Combine(folder, "t.json");
            string input = Path.Combine(folder, "in.txt");
            string output = Path.Combine(folder, "out.txt");
            Assert.True(new TransformFile(transform, "site", TestFiles.s_QuarterTurn).Write(out string errorMessage), errorMessage);
            File.WriteAllText(input, "0.5 1 0 0 1 0 0 0\n");

            Assert.Equal(0, Program.Main(new[] { transform, input, output }));
            // The quarter turn sends position (1, 0, 0) to (10, 21, 30), and the row's leading 0.5
            // is kept unchanged.
            Assert.StartsWith("0.5 10 21 30 ", File.ReadAllText(output));
            Assert.Equal(1, Program.Main(new[] { transform, Path.Combine(folder, "in.xyz"), output }));
        }
    }
}
