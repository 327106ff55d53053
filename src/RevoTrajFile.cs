/*
 * Reads and writes trajectory point arrays through RevoTrajectoryPoint and keeps them in a
 * RevoTrajFileContents. In this class, only ReadDataFile sets the contents, because the setter is
 * private. The transform is handed to a TxtFileHandler, which reads, transforms and writes the
 * trajectory itself.
 */
using GarviTor.DataFiles.Files.Abstracts;
using GarviTor.Revo.DataProcessing;
using GarviTor.Spatial.StandardPostProcessing;
using GarviTor.ZEB.TrajFileHandlers;
using MathNet.Numerics.LinearAlgebra;

namespace GarviTor.DataFiles.Files
{
    public class RevoTrajFile : TrajectoryDataFile
    {
        public RevoTrajFileContents FileContents { get; private set; }

        public RevoTrajFile(string filePath) : base(filePath) { }

        protected override bool ReadDataFile(out string errorMessage)
        {
            if(!RevoTrajectoryPoint.CreateFromFile(FilePath, out var revoTrajectoryPoints, out errorMessage))
            {
                return false;
            }
            // Contents change only when CreateFromFile succeeds. A failed read leaves the previous
            // contents in place.
            FileContents = new RevoTrajFileContents(revoTrajectoryPoints);

            return string.IsNullOrEmpty(errorMessage) && FileContents != null;
        }

        protected override bool WriteDataFile(out string errorMessage)
        {
            // This needs a prior successful Read, because FileContents cannot be assigned from
            // outside this class.
            return RevoTrajectoryPoint.WriteToFile(FilePath, FileContents.TrajectoryPoints, out errorMessage);
        }

        protected override bool ReadTransformWriteDataFile(string pathToWriteTo, Matrix<double> transformationMatrix, out string errorMessage)
        {
            // The transform path does not use FileContents, so it works without a prior Read.
            var handler = new TxtFileHandler();
            return handler.ReadTransformAndWriteTrajectory(FilePath, pathToWriteTo, transformationMatrix, out errorMessage);
        }
    }
}
