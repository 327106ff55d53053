/*
 * Exercises SurveyErrorFile, which pairs target control points with found ones and stores their
 * differences, along with SurveyFile's static writer. The error file is written with and without
 * timestamps and the average line. It is then read back with the matching flag and refused with
 * the other one. The survey file test pins the header length, one tab-separated line per point
 * with fixed decimals, invariant number formatting under a culture that uses comma decimals, and
 * refusal of mismatched array lengths.
 */
using GarviTor.DataFiles.Files;
using GarviTor.Spatial;
using GarviTor.Spatial.DataStructures;
using System.Globalization;
using System.IO;
using Xunit;

namespace GarviTor.DataFiles.Tests
{
    public class SurveyFileTests
    {
        private static SurveyErrorFile BuildErrorFile(string path)
        {
            // The error is found minus target: (4, 6, 3) - (1, 2, 3) = (3, 4, 0), whose norm is 5.
            return new SurveyErrorFile(path,
                new[] { new ControlPoint() { Name = "cp1", Position = new GeoXYZDataPoint(1, 2, 3) } },
                new[] { new ControlPoint() { Name = "found", Position = new GeoXYZDataPoint(4, 6, 3) } });
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(false, false)]
        public void ErrorFileIsWrittenAndReadBack(bool timestamped, bool average)
        {
            // The sub folder does not exist yet, so the write has to create it.
            string path = Path.Combine(TestFiles.NewFolder(), "sub", "errors.txt");
            Assert.True(BuildErrorFile(path).WriteSurveyErrorFile(out string errorMessage, timestamped, average), errorMessage);
            Assert.Equal(average, File.ReadAllText(path).Contains("Average"));

            var read = new SurveyErrorFile(path);
            Assert.True(read.ReadSurveyErrorFile(out errorMessage, timestamped), errorMessage);
            var point = Assert.Single(read.SurveyErrorPoints);
            Assert.Equal("cp1", point.Name);
            Assert.Equal(5, point.ErrorNorm, 3);
            Assert.Equal(new[] { 3.0, 4, 0 }, new[] { point.Error.X, point.Error.Y, point.Error.Z });
            Assert.Equal(new[] { 4.0, 6, 3 }, new[] { point.Actual.X, point.Actual.Y, point.Actual.Z });

            // Reading with the opposite timestamp flag must fail on the data line's format.
            Assert.False(read.ReadSurveyErrorFile(out errorMessage, !timestamped));
            Assert.StartsWith("Survey error file data line not in correct format", errorMessage);
        }

        [Fact]
        public void SurveyFileHasHeaderAndOneLinePerPoint()
        {
            string path = Path.Combine(TestFiles.NewFolder(), "survey.txt");

            // Numbers stay invariant where the culture's decimal separator is the field separator.
            var commaCulture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            commaCulture.NumberFormat.NumberDecimalSeparator = ",";
            var previousCulture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = commaCulture;
            string errorMessage;
            try
            {
                Assert.True(SurveyFile.WriteSurveyFile(path, new[] { "a", "b" },
                    new[] { new GeoXYZDataPoint(1, 2, 3), new GeoXYZDataPoint(4, 5, 6) }, new[] { 0.5, 1.5 },
                    new GeoXYZDataPoint(0.1, 0.2, 0.3), out errorMessage), errorMessage);
            }
            finally
            {
                // The culture is restored in finally so that a failed assertion cannot leave other
                // tests running in the comma culture.
                CultureInfo.CurrentCulture = previousCulture;
            }

            string[] lines = File.ReadAllLines(path);
            // Seven header lines come first, so the two points sit at indexes 7 and 8.
            Assert.Equal("dimensions: 6", lines[6]);
            Assert.Equal("name: b\ttarget: 4.000,5.000,6.000\tposition: 0.100000,0.200000,0.300000\ttime: 1.500000", lines[8]);
            Assert.Equal(9, lines.Length);

            // One name and one location but two times: the counts disagree, so the write is
            // refused.
            Assert.False(SurveyFile.WriteSurveyFile(path, new[] { "a" }, new[] { new GeoXYZDataPoint(1, 2, 3) }, new[] { 0.5, 1.5 },
                null, out errorMessage));
            Assert.Equal("Number of control point locations does not match number of times for survey file.", errorMessage);
        }
    }
}
