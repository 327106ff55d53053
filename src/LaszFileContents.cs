/*
 * Holds the laszip header and the list of points for a point cloud file. The constructor stores
 * both as given.
 */
using GarviTor.Spatial;
using laszip.net;
using System.Collections.Generic;

namespace GarviTor.DataFiles.Files
{
    public class LaszFileContents
    {
        public laszip_header PointCloudFileHeader { get; set; }

        public List<PointCloudPoint> PointCloudFilePoints { get; set; }

        public LaszFileContents(laszip_header pointCloudFileHeader, List<PointCloudPoint> pointCloudFilePoints)
        {
            PointCloudFileHeader = pointCloudFileHeader;
            PointCloudFilePoints = pointCloudFilePoints;
        }
    }
}
