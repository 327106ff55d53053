/*
 * Handles a JSON file of image poses, read and written through JsonFileIO as
 * ImagePoseFileContents. A transform reads the input and builds a second GsVisionFile for the
 * target path. That file gets the input's metadata and each pose multiplied by the matrix, in the
 * same order. Its contents are then written out. Afterwards, this instance's FileContents holds
 * the untransformed input, not the transformed poses.
 */
using GarviTor.Connect.Viewer.ConnectImagePoseFile;
using GarviTor.DataFiles.Files.Abstracts;
using GarviTor.General.JsonUtilities;
using MathNet.Numerics.LinearAlgebra;
using System.Collections.Generic;

namespace GarviTor.DataFiles.Files
{
    public class GsVisionFile : TransformableDataFile
    {
        public ImagePoseFileContents FileContents { get; set; }

        public override string FileID { get { return "gs_vision"; } }

        public GsVisionFile(string filePath) : base(filePath) { }

        protected override bool ReadDataFile(out string errorMessage)
        {
            FileContents = JsonFileIO<ImagePoseFileContents>.ReadFromFile(FilePath, FileID, out errorMessage);
            // A read counts as successful only when JsonFileIO gave no message and deserialization
            // produced an object.
            return string.IsNullOrEmpty(errorMessage) && FileContents != null;
        }

        protected override bool WriteDataFile(out string errorMessage)
        {
            // This check turns a Write before any Read or assignment into a clear error instead of
            // a null reference inside JsonFileIO.
            if (FileContents == null)
            {
                errorMessage = "Error while writing " + FileID + " file " + FilePath + ": No file contents to write.";
                return false;
            }

            return JsonFileIO<ImagePoseFileContents>.WriteToFile(FilePath, FileContents, FileID, out errorMessage);
        }

        protected override bool ReadTransformWriteDataFile(string pathToWriteTo, Matrix<double> transformationMatrix, out string errorMessage)
        {
            // This reads straight from FilePath and replaces this object's FileContents with the
            // input as read.
            FileContents = JsonFileIO<ImagePoseFileContents>.ReadFromFile(FilePath, FileID, out errorMessage);
            // A JsonFileIO error is passed up unchanged. A missing or null result is reported
            // separately below as an empty file.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                return false;
            }
            if (FileContents == null)
            {
                errorMessage = "Error while reading " + FileID + " file " + FilePath + ": File is empty.";
                return false;
            }

            // The output object carries the input's MetaData value over as it is. Only the pose
            // list is rebuilt.
            GsVisionFile outputFile = new GsVisionFile(pathToWriteTo)
            {
                FileContents = new ImagePoseFileContents()
                {
                    MetaData = FileContents.MetaData,
                    ImagePoseData = new List<ImagePose>()
                }
            };

            for (int i = 0; i < FileContents.ImagePoseData.Count; i++)
            {
                // The matrix goes on the left of each pose, and the list index keeps the output in
                // the input's order.
                outputFile.FileContents.ImagePoseData.Add(transformationMatrix * FileContents.ImagePoseData[i]);
            }

            if (outputFile.FileContents == null)
            {
                errorMessage = "Error while writing " + FileID + " file: No file contents to write.";
                return false;
            }

            // This writes to pathToWriteTo, which is the temporary file when the input is being
            // overwritten.
            if (!JsonFileIO<ImagePoseFileContents>.WriteToFile(pathToWriteTo, outputFile.FileContents, FileID, out errorMessage))
            {
                return false;
            }

            return string.IsNullOrEmpty(errorMessage);
        }
    }
}
