using System;

namespace GarviTor.Spatial.Utilities
{
    public static class GeoXYZDataPointExtensions
    {
        /// <summary>
        /// Euclidean length of the point seen as a vector.
        /// </summary>
        public static double Norm(this GeoXYZDataPoint point)
        {
            return Math.Sqrt(point.X * point.X + point.Y * point.Y + point.Z * point.Z);
        }
    }
}
