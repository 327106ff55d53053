using Newtonsoft.Json;
using System;
using System.IO;

namespace GarviTor.General.JsonUtilities
{
    /// <summary>
    /// Reads and writes one object of type T as a JSON file.
    /// </summary>
    public static class JsonFileIO<T> where T : class
    {
        /// <summary>
        /// An empty file gives null with no error message.
        /// </summary>
        public static T ReadFromFile(string filePath, string fileId, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(filePath));
            }
            catch (Exception e)
            {
                errorMessage = "Error while reading " + fileId + " file " + filePath + ": " + e.Message;
                return null;
            }
        }

        public static bool WriteToFile(string filePath, T contents, string fileId, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                File.WriteAllText(filePath, JsonConvert.SerializeObject(contents, Formatting.Indented));
            }
            catch (Exception e)
            {
                errorMessage = "Error while writing " + fileId + " file " + filePath + ": " + e.Message;
                return false;
            }

            return true;
        }
    }
}
