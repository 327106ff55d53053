/*
 * Immutable 3D point fixed at construction; subtracting gives the vector between two points, e.g.
 * (5, 2, 1) - (1, 1, 1) = (4, 1, 0).
 */
namespace GarviTor.Spatial
{
    public class GeoXYZDataPoint
    {
        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public GeoXYZDataPoint(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static GeoXYZDataPoint operator -(GeoXYZDataPoint a, GeoXYZDataPoint b)
        {
            return new GeoXYZDataPoint(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }
    }
}
