/*
 * Shared base that fixes the file ID of trajectory files to "trajectory" and passes the path on.
 */
namespace GarviTor.DataFiles.Files.Abstracts
{
    /// <summary>
    /// Base for trajectory files.
    /// </summary>
    public abstract class TrajectoryDataFile : TransformableDataFile
    {
        public override string FileID { get { return "trajectory"; } }

        public TrajectoryDataFile(string filePath) : base(filePath) { }
    }
}
