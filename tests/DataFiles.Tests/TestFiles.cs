/*
 * Shared helpers: a 4x4 quarter-turn transform, the cosine of 45 degrees, an element-wise
 * near-equality check, and a fresh temporary folder on each call.
 */
using MathNet.Numerics.LinearAlgebra;
using System;
using System.IO;
using Xunit;

namespace GarviTor.DataFiles.Tests
{
    internal static class TestFiles
    {
        /// <summary>
        /// 90 degrees about Z, then a translation of (10, 20, 30): (1, 0, 0) goes to (10, 21, 30).
        /// </summary>
        public static readonly Matrix<double> s_QuarterTurn = Matrix<double>.Build.DenseOfRowMajor(4, 4, new double[]
        {
            0, -1, 0, 10,
            1, 0, 0, 20,
            0, 0, 1, 30,
            0, 0, 0, 1
        });

        /// <summary>
        /// A 90 degree turn about Z as a quaternion is (cos 45, 0, 0, sin 45), and both components
        /// equal this value.
        /// </summary>
        public static readonly double s_Cos45 = Math.Sqrt(0.5);

        public static void AssertClose(double[] expected, double[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++)
            {
                // Each element must agree to 12 decimal places.
                Assert.Equal(expected[i], actual[i], 12);
            }
        }

        public static string NewFolder()
        {
            // The GUID name gives each test its own empty folder.
            string folder = Path.Combine(Path.GetTempPath(), "DataFiles.Tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
