using GarviTor.Spatial.Transformations;
using MathNet.Numerics.LinearAlgebra;
using Newtonsoft.Json;

namespace GarviTor.Connect.Viewer.ConnectImagePoseFile
{
    /// <summary>
    /// Where and when an image was taken: position [x, y, z] and unit orientation quaternion
    /// [w, x, y, z].
    /// </summary>
    public class ImagePose
    {
        [JsonProperty("image")]
        public string Image { get; set; }

        [JsonProperty("time")]
        public double Time { get; set; }

        [JsonProperty("position")]
        public double[] Position { get; set; }

        [JsonProperty("orientation")]
        public double[] Orientation { get; set; }

        /// <summary>
        /// Returns a new pose moved by the 4x4 rigid transformation; the given pose is unchanged.
        /// </summary>
        public static ImagePose operator *(Matrix<double> transformation, ImagePose pose)
        {
            return new ImagePose()
            {
                Image = pose.Image,
                Time = pose.Time,
                Position = Transformations.TransformPosition(transformation, pose.Position),
                Orientation = Transformations.TransformOrientation(transformation, pose.Orientation)
            };
        }
    }
}
