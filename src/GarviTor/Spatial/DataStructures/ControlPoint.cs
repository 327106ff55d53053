namespace GarviTor.Spatial.DataStructures
{
    /// <summary>
    /// A named control point and its position.
    /// </summary>
    public class ControlPoint
    {
        public string Name { get; set; }

        public GeoXYZDataPoint Position { get; set; }
    }
}
