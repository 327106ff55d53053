/*
 * Adds a read, transform and write operation to DataFile. The file at FilePath is read, multiplied
 * by a matrix and written to an output path by the ReadTransformWriteDataFile hook. When the
 * output path is the same as the input path, the hook writes to an unused GUID-named file in the
 * same directory. Only after the hook succeeds is the input deleted and that file moved into its
 * place. If the hook fails, the input file is left as it was. Validation, exception handling and
 * the empty-message success rule follow DataFile.
 */
using GarviTor.Utilities.FileHandling;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.IO;

namespace GarviTor.DataFiles.Files.Abstracts
{
    public abstract class TransformableDataFile : DataFile
    {
        public TransformableDataFile(string filePath) : base(filePath) { }

        public bool ReadTransformWrite(string outputFilePath, Matrix<double> transformationMatrix, out string errorMessage)
        {
            return CommonReadTransformWrite(outputFilePath, transformationMatrix, out errorMessage);
        }

        protected bool CommonReadTransformWrite(string outputFilePath, Matrix<double> transformationMatrix, out string errorMessage)
        {
            try
            {
                string tempOutputFilePath = outputFilePath;

                // This is an exact string comparison, so a relative and an absolute spelling of
                // the same file do not count as overwriting.
                bool overwritingInput = outputFilePath == FilePath;

                if (overwritingInput)
                {
                    // The search starts from the output path itself, which already exists when
                    // overwriting. It keeps making GUID names with the same extension until one
                    // does not exist.
                    while (File.Exists(tempOutputFilePath))
                    {
                        tempOutputFilePath = Path.Combine(Path.GetDirectoryName(outputFilePath), Guid.NewGuid().ToString() + Path.GetExtension(outputFilePath));
                    }
                }

                if (!FileUtilities.ValidateFileForReading(FilePath, FileID, out errorMessage))
                {
                    return false;
                }

                // The path that is checked for writing is the temporary path when overwriting,
                // because the real target is the input file.
                if (!FileUtilities.ValidateFileForWriting(tempOutputFilePath, FileID, out errorMessage))
                {
                    return false;
                }

                // The hook receives the temporary path, so subclasses must write to pathToWriteTo
                // and never to FilePath.
                if (!ReadTransformWriteDataFile(tempOutputFilePath, transformationMatrix, out errorMessage))
                {
                    return false;
                }

                // The input is replaced only on this success path, because every failed step has
                // already returned.
                if (overwritingInput)
                {
                    File.Delete(FilePath);
                    File.Move(tempOutputFilePath, FilePath);
                }
            }
            catch (Exception e)
            {
                errorMessage = "Error while reading/transforming/writing " + FileID + " file " + FilePath + " ---> " + outputFilePath + ": " + e.Message;
                return false;
            }

            return string.IsNullOrEmpty(errorMessage);
        }

        protected virtual bool ReadTransformWriteDataFile(string pathToWriteTo, Matrix<double> transformationMatrix, out string errorMessage)
        {
            throw new NotImplementedException("Tried to use ReadTransformWriteDataFile method without implementing.");
        }
    }
}
