using System.IO;

namespace GarviTor.Utilities.FileHandling
{
    /// <summary>
    /// Path checks shared by the data files. On success errorMessage is left empty.
    /// </summary>
    public static class FileUtilities
    {
        /// <summary>
        /// The path must be given and the file must exist.
        /// </summary>
        public static bool ValidateFileForReading(string filePath, string fileId, out string errorMessage)
        {
            errorMessage = "";
            if (!ValidateFilePath(filePath, fileId, ref errorMessage))
            {
                return false;
            }

            if (!File.Exists(filePath))
            {
                errorMessage = "The " + fileId + " file " + filePath + " does not exist.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// The path must be given; its folder need not exist yet.
        /// </summary>
        public static bool ValidateFileForWriting(string filePath, string fileId, out string errorMessage)
        {
            errorMessage = "";
            return ValidateFilePath(filePath, fileId, ref errorMessage);
        }

        public static bool ValidateFilePath(string filePath, string fileId, ref string errorMessage)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                errorMessage = "No " + fileId + " file path given.";
                return false;
            }

            return true;
        }
    }
}
