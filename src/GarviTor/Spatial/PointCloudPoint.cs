namespace GarviTor.Spatial
{
    /// <summary>
    /// One point of a point cloud, with X, Y and Z in real units.
    /// </summary>
    public class PointCloudPoint
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public ushort Intensity { get; set; }

        public double GpsTime { get; set; }
    }
}
