/*
 * Keeps JSON metadata usable under this namespace by subclassing the Connect.Common type and
 * passing all four constructor arguments through.
 */
using System;

namespace GarviTor.DataFiles.Common
{
    [Obsolete("This class in this namespace is obsolete. Please use the JsonMetadata class in the GarviTor.Connect.Common namespace.")]
    public class JsonMetadata : Connect.Common.JsonMetadata
    {
        public JsonMetadata(string format, string version, string name, string description) : base(format, version, name, description) { }
    }
}
