/*
 * Reads and writes a file in two steps, with one shared flow for every file type. Read and Write
 * call CommonRead or CommonWrite. These first check FilePath with FileUtilities, using the
 * subclass's FileID. They then call the overridable ReadDataFile or WriteDataFile hook, which does
 * the real work. Any exception becomes an error message that names FileID and the path. A call
 * succeeds only when no step produced a message.
 */
using GarviTor.DataFiles.Common;
using GarviTor.Utilities.FileHandling;
using System;

namespace GarviTor.DataFiles.Files.Abstracts
{
    public abstract class DataFile
    {
        /// <summary>
        /// Used in validation and error text, so each subclass must return a name for its file
        /// type.
        /// </summary>
        public abstract string FileID { get; }

        public string FilePath { get; set; }

        public DataFile(string filePath)
        {
            FilePath = filePath;
        }

        public bool Read(out string errorMessage)
        {
            return CommonRead(out errorMessage);
        }

        public bool Write(out string errorMessage)
        {
            return CommonWrite(out errorMessage);
        }

        protected bool CommonRead(out string errorMessage)
        {
            try
            {
                // Validation runs before the hook, so a subclass hook can assume the path has
                // passed the reading checks.
                if (!FileUtilities.ValidateFileForReading(FilePath, FileID, out errorMessage))
                {
                    return false;
                }

                if (!ReadDataFile(out errorMessage))
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // Exceptions from validation or from the hook are turned into a false return here
                // and are never rethrown.
                errorMessage = "Error while reading " + FileID + " file " + FilePath + ": " + e.Message;
                return false;
            }

            // A hook that returns true but leaves a non-empty message still makes the whole read
            // fail.
            return string.IsNullOrEmpty(errorMessage);
        }

        protected bool CommonWrite(out string errorMessage)
        {
            try
            {
                if (!FileUtilities.ValidateFileForWriting(FilePath, FileID, out errorMessage))
                {
                    return false;
                }

                if (!WriteDataFile(out errorMessage))
                {
                    return false;
                }
            }
            catch(Exception e)
            {
                errorMessage = "Error while writing " + FileID + " file " + FilePath + ": " + e.Message;
                return false;
            }

            return string.IsNullOrEmpty(errorMessage);
        }

        /// <summary>
        /// The default throws, and when it is reached through CommonRead the catch reports it as a
        /// failed read with the NotImplementedException text.
        /// </summary>
        protected virtual bool ReadDataFile(out string errorMessage)
        {
            throw new NotImplementedException("Tried to use ReadDataFile method without implementing.");
        }

        /// <summary>
        /// As with ReadDataFile, CommonWrite catches this exception and returns false.
        /// </summary>
        protected virtual bool WriteDataFile(out string errorMessage)
        {
            throw new NotImplementedException("Tried to use WriteDataFile method without implementing.");
        }
    }
}
