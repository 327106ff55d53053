/*
 * Holds the array of trajectory points for one trajectory file. It is set once, through the
 * constructor.
 */
using GarviTor.Revo.DataProcessing;

namespace GarviTor.DataFiles.Files
{
    public class RevoTrajFileContents
    {
        public RevoTrajectoryPoint[] TrajectoryPoints { get; private set; }

        public RevoTrajFileContents(RevoTrajectoryPoint[] trajectoryPoints)
        {
            TrajectoryPoints = trajectoryPoints;
        }
    }
}
