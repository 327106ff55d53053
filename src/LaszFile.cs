/*
 * Wraps point cloud files that LASZFileReadWrite handles. Reading fills a LaszFileContents with
 * the file's header and point list, and writing passes them back. The transform is handed entirely
 * to LASZFileReadWrite, which reads, transforms and writes in one call without filling
 * FileContents.
 */
using GarviTor.DataFiles.Files.Abstracts;
using GarviTor.Spatial;
using GarviTor.Spatial.LASZ;
using MathNet.Numerics.LinearAlgebra;

namespace GarviTor.DataFiles.Files
{
    public class LaszFile : TransformableDataFile
    {
        public LaszFileContents FileContents { get; set; }

        public override string FileID { get { return "point cloud"; } }

        public LaszFile(string filePath) : base(filePath) { }

        protected override bool ReadDataFile(out string errorMessage)
        {
            if (!LASZFileReadWrite.ReadLASZFile(FilePath, out var filePoints, out var fileHeader, out errorMessage))
            {
                return false;
            }
            // Contents are only replaced after a successful read, so a failed read keeps any
            // earlier FileContents.
            FileContents = new LaszFileContents(fileHeader, filePoints);

            return string.IsNullOrEmpty(errorMessage) && FileContents != null;
        }

        protected override bool WriteDataFile(out string errorMessage)
        {
            // FileContents must be set by Read or by assignment first. If it is null, the
            // exception is caught by CommonWrite and reported as a write error.
            return LASZFileReadWrite.WriteLASZFile(FilePath, FileContents.PointCloudFilePoints, FileContents.PointCloudFileHeader, out errorMessage);
        }

        protected override bool ReadTransformWriteDataFile(string pathToWriteTo, Matrix<double> transformationMatrix, out string errorMessage)
        {
            // The call works from path to path, so this instance's FileContents is not touched by
            // a transform.
            return LASZFileReadWrite.ReadTransformAndWritePointsToLASZFile(FilePath, pathToWriteTo, transformationMatrix, out errorMessage);
        }
    }
}
