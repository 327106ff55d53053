/*
 * Holds the four strings of a metadata block, each mapped by Newtonsoft.Json to its lowercase JSON
 * key.
 */
using Newtonsoft.Json;

namespace GarviTor.Connect.Common
{
    /// <summary>
    /// Metadata block at the top of the JSON data files.
    /// </summary>
    public class JsonMetadata
    {
        [JsonProperty("format")]
        public string Format { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// With no parameterless constructor, Json.NET calls this one and matches its parameters to
        /// the JSON keys by name.
        /// </summary>
        public JsonMetadata(string format, string version, string name, string description)
        {
            Format = format;
            Version = version;
            Name = name;
            Description = description;
        }
    }
}
