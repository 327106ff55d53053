using GarviTor.Connect.Common;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GarviTor.Connect.Viewer.ConnectImagePoseFile
{
    /// <summary>
    /// JSON contents of an image-pose file: metadata and the poses in file order.
    /// </summary>
    public class ImagePoseFileContents
    {
        [JsonProperty("metadata")]
        public JsonMetadata MetaData { get; set; }

        [JsonProperty("imagePoses")]
        public List<ImagePose> ImagePoseData { get; set; }
    }
}
