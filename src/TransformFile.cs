/*
 * Stores a 4x4 transformation matrix as JSON. TransformFileContents holds metadata and a
 * 16-element row-major array under "transformationMatrix". The array's setter rebuilds the Matrix,
 * so deserializing fills both the array and the matrix. TransformFile reads and writes these
 * contents through JsonFileIO within DataFile's read and write flow. Its three-argument
 * constructor builds contents from a matrix so they can be written directly.
 */
using GarviTor.DataFiles.Common;
using GarviTor.DataFiles.Files.Abstracts;
using GarviTor.General.JsonUtilities;
using GarviTor.Spatial.Transformations;
using MathNet.Numerics.LinearAlgebra;
using Newtonsoft.Json;

namespace GarviTor.DataFiles.Files
{
    public class TransformFileContents
    {
        /// <summary>
        /// Json format metadata of the transform file.
        /// </summary>
        [JsonProperty("metadata", Required = Required.Always)]
        public JsonMetadata Metadata { get; set; }

        /// <summary>
        /// A List of doubles describing the 4x4 Transformation that links the two input datasets
        /// (in Row Major order, with translation included).
        /// </summary>
        [JsonIgnore] private double[] m_TransformationArray;

        [JsonProperty("transformationMatrix", Required = Required.Always)]
        public double[] TransformArray
        {
            get => m_TransformationArray;
            set
            {
                m_TransformationArray = value;
                // An array that is null or does not have exactly 16 values is still stored, but
                // the matrix is cleared to null and nothing throws.
                if (m_TransformationArray == null || m_TransformationArray.Length != 16)
                {
                    TransformationMatrix = null;
                    return;
                }

                // Row-major means array index 3 becomes row 0, column 3, and index 4 starts row 1.
                TransformationMatrix = Transformations.ToTransformationMatrixFromRowMajor(m_TransformationArray);
            }
        }

        /// <summary>
        /// Assigning this property directly does not update TransformArray. Only the array is
        /// serialized, so the file reflects the last array assignment.
        /// </summary>
        [JsonIgnore]
        public Matrix<double> TransformationMatrix { get; set; }

        /// <summary>
        /// Parameterless constructor, so Json.NET can create an instance before setting the
        /// properties.
        /// </summary>
        public TransformFileContents() { }

        public TransformFileContents(string datasetName, Matrix<double> transformationMatrix)
        {
            Metadata = new JsonMetadata("constellation-matcher", "1.0", datasetName, "Control Point Alignment Matrix");
            // Goes through the TransformArray setter, so TransformationMatrix is rebuilt from the
            // row-major array.
            TransformArray = transformationMatrix.ToRowMajorArray();
        }
    }

    public class TransformFile : DataFile
    {
        public TransformFileContents FileContents { get; set; }

        public override string FileID { get { return "transform"; } }

        public TransformFile(string filePath) : base(filePath) { }

        public TransformFile(string filePath, string datasetName, Matrix<double> transformation) : base(filePath) 
        {
            FileContents = new TransformFileContents(datasetName, transformation);
        }

        protected override bool ReadDataFile(out string errorMessage)
        {
            FileContents = JsonFileIO<TransformFileContents>.ReadFromFile(FilePath, FileID, out errorMessage);

            // A read succeeds only when there is no error message and the JSON gave a non-null
            // object.
            return string.IsNullOrEmpty(errorMessage) && FileContents != null;
        }

        protected override bool WriteDataFile(out string errorMessage)
        {
            // Without contents, for example after the path-only constructor and no Read, writing
            // fails with a message instead of calling JsonFileIO.
            if (FileContents == null)
            {
                errorMessage = "Error while writing " + FileID + " file " + FilePath + ": No file contents to write.";
                return false;
            }

            return JsonFileIO<TransformFileContents>.WriteToFile(FilePath, FileContents, FileID, out errorMessage);
        }
    }
}
