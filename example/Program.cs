/*
 * Command-line tool that picks a data file class by the input's extension, reads the transform
 * file and writes the input, moved by its matrix, to the output path. The transform file is read
 * first, and the short-circuit lets ReadTransformWrite run only after that read succeeds. Either
 * failure prints its message and returns 1, as do a wrong argument count and an unknown extension.
 */
using GarviTor.DataFiles.Files;
using GarviTor.DataFiles.Files.Abstracts;
using System;
using System.IO;

namespace GarviTor.DataFiles.Example
{
    /// <summary>
    /// Applies the matrix of a transform file to a point cloud, image-pose or trajectory file.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("Usage: example <transform.json> <input .las/.laz/.json/.txt> <output>");
                return 1;
            }

            TransformableDataFile dataFile;
            // ToLowerInvariant makes the match ignore case, so IN.LAZ picks LaszFile just as
            // in.laz does.
            switch (Path.GetExtension(args[1]).ToLowerInvariant())
            {
                case ".las":
                case ".laz":
                    dataFile = new LaszFile(args[1]);
                    break;
                case ".json":
                    dataFile = new GsVisionFile(args[1]);
                    break;
                case ".txt":
                    dataFile = new RevoTrajFile(args[1]);
                    break;
                default:
                    Console.WriteLine("Unknown input file extension: " + args[1]);
                    return 1;
            }

            var transformFile = new TransformFile(args[0]);
            if (!transformFile.Read(out string errorMessage) ||
                !dataFile.ReadTransformWrite(args[2], transformFile.FileContents.TransformationMatrix, out errorMessage))
            {
                Console.WriteLine(errorMessage);
                return 1;
            }

            Console.WriteLine("Wrote the transformed " + dataFile.FileID + " file " + args[2]);
            return 0;
        }
    }
}
