using MathNet.Numerics.LinearAlgebra;
using System;

namespace GarviTor.Spatial.Transformations
{
    /// <summary>
    /// Pose maths for 4x4 rigid transformations: rotation in the upper left 3x3, translation in
    /// the last column.
    /// </summary>
    public static class Transformations
    {
        public static Matrix<double> ToTransformationMatrixFromRowMajor(double[] rowMajor)
        {
            return Matrix<double>.Build.DenseOfRowMajor(4, 4, rowMajor);
        }

        /// <summary>
        /// Rotates and translates a position [x, y, z].
        /// </summary>
        public static double[] TransformPosition(Matrix<double> transformation, double[] position)
        {
            var result = new double[3];
            for (int row = 0; row < 3; row++)
            {
                result[row] = transformation[row, 0] * position[0] + transformation[row, 1] * position[1] +
                    transformation[row, 2] * position[2] + transformation[row, 3];
            }

            return result;
        }

        /// <summary>
        /// Rotates an orientation quaternion [w, x, y, z] by the rotation part of the transformation.
        /// </summary>
        public static double[] TransformOrientation(Matrix<double> transformation, double[] orientation)
        {
            double[] r = ToQuaternion(transformation);
            double[] q = orientation;
            return new[]
            {
                r[0] * q[0] - r[1] * q[1] - r[2] * q[2] - r[3] * q[3],
                r[0] * q[1] + r[1] * q[0] + r[2] * q[3] - r[3] * q[2],
                r[0] * q[2] - r[1] * q[3] + r[2] * q[0] + r[3] * q[1],
                r[0] * q[3] + r[1] * q[2] - r[2] * q[1] + r[3] * q[0]
            };
        }

        /// <summary>
        /// Unit quaternion [w, x, y, z] of the rotation part, taken from its largest diagonal term.
        /// </summary>
        private static double[] ToQuaternion(Matrix<double> m)
        {
            double trace = m[0, 0] + m[1, 1] + m[2, 2];
            if (trace > 0)
            {
                double s = 2 * Math.Sqrt(1 + trace);
                return new[] { s / 4, (m[2, 1] - m[1, 2]) / s, (m[0, 2] - m[2, 0]) / s, (m[1, 0] - m[0, 1]) / s };
            }

            if (m[0, 0] > m[1, 1] && m[0, 0] > m[2, 2])
            {
                double s = 2 * Math.Sqrt(1 + m[0, 0] - m[1, 1] - m[2, 2]);
                return new[] { (m[2, 1] - m[1, 2]) / s, s / 4, (m[0, 1] + m[1, 0]) / s, (m[0, 2] + m[2, 0]) / s };
            }

            if (m[1, 1] > m[2, 2])
            {
                double s = 2 * Math.Sqrt(1 + m[1, 1] - m[0, 0] - m[2, 2]);
                return new[] { (m[0, 2] - m[2, 0]) / s, (m[0, 1] + m[1, 0]) / s, s / 4, (m[1, 2] + m[2, 1]) / s };
            }

            double t = 2 * Math.Sqrt(1 + m[2, 2] - m[0, 0] - m[1, 1]);
            return new[] { (m[1, 0] - m[0, 1]) / t, (m[0, 2] + m[2, 0]) / t, (m[1, 2] + m[2, 1]) / t, t / 4 };
        }
    }
}
