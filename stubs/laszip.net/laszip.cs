// Stand-in for the laszip.net library, which NuGet does not serve. It holds only what
// GarviTor.Spatial.LASZ.LASZFileReadWrite calls, and reads and writes uncompressed LAS 1.0-1.2 files
// with point data formats 0-3 for real. Compressed (LAZ) files and other point formats are refused.
using System;
using System.IO;
using System.Text;

namespace laszip.net
{
    /// <summary>
    /// The LAS public header block, followed by the bytes that lie between it and the points.
    /// </summary>
    public class laszip_header
    {
        private const string s_FileSignature = "LASF";
        internal const int s_FieldsSize = 227;

        public ushort file_source_ID;
        public ushort global_encoding;
        public byte[] project_ID = new byte[16];
        public byte version_major = 1;
        public byte version_minor = 2;
        public byte[] system_identifier = new byte[32];
        public byte[] generating_software = new byte[32];
        public ushort file_creation_day;
        public ushort file_creation_year;
        public ushort header_size = s_FieldsSize;
        public uint offset_to_point_data = s_FieldsSize;
        public uint number_of_variable_length_records;
        public byte point_data_format;
        public ushort point_data_record_length;
        public uint number_of_point_records;
        public uint[] number_of_points_by_return = new uint[5];
        public double x_scale_factor = 0.01;
        public double y_scale_factor = 0.01;
        public double z_scale_factor = 0.01;
        public double x_offset;
        public double y_offset;
        public double z_offset;
        public double max_x;
        public double min_x;
        public double max_y;
        public double min_y;
        public double max_z;
        public double min_z;

        /// <summary>
        /// The rest of a longer header and the variable length records, kept as read.
        /// </summary>
        public byte[] bytes_before_points = new byte[0];

        internal bool read(BinaryReader reader, out string error)
        {
            error = "";
            if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != s_FileSignature)
            {
                error = "not a LAS file";
                return false;
            }

            file_source_ID = reader.ReadUInt16();
            global_encoding = reader.ReadUInt16();
            project_ID = reader.ReadBytes(16);
            version_major = reader.ReadByte();
            version_minor = reader.ReadByte();
            system_identifier = reader.ReadBytes(32);
            generating_software = reader.ReadBytes(32);
            file_creation_day = reader.ReadUInt16();
            file_creation_year = reader.ReadUInt16();
            header_size = reader.ReadUInt16();
            offset_to_point_data = reader.ReadUInt32();
            number_of_variable_length_records = reader.ReadUInt32();
            point_data_format = reader.ReadByte();
            point_data_record_length = reader.ReadUInt16();
            number_of_point_records = reader.ReadUInt32();
            for (int i = 0; i < number_of_points_by_return.Length; i++)
            {
                number_of_points_by_return[i] = reader.ReadUInt32();
            }
            x_scale_factor = reader.ReadDouble();
            y_scale_factor = reader.ReadDouble();
            z_scale_factor = reader.ReadDouble();
            x_offset = reader.ReadDouble();
            y_offset = reader.ReadDouble();
            z_offset = reader.ReadDouble();
            max_x = reader.ReadDouble();
            min_x = reader.ReadDouble();
            max_y = reader.ReadDouble();
            min_y = reader.ReadDouble();
            max_z = reader.ReadDouble();
            min_z = reader.ReadDouble();
            bytes_before_points = reader.ReadBytes((int)offset_to_point_data - s_FieldsSize);

            // LASzip marks a compressed file by setting the high bits of the point data format.
            if ((point_data_format & 0xC0) != 0)
            {
                // Here such a file is refused, whereas laszip.net decompresses LAZ files and reads
                // them.
                error = "compressed (LAZ) files are not supported";
                return false;
            }

            return check_point_data_format(out error);
        }

        internal void write(BinaryWriter writer)
        {
            offset_to_point_data = (uint)(s_FieldsSize + bytes_before_points.Length);
            writer.Write(Encoding.ASCII.GetBytes(s_FileSignature));
            writer.Write(file_source_ID);
            writer.Write(global_encoding);
            writer.Write(project_ID);
            writer.Write(version_major);
            writer.Write(version_minor);
            writer.Write(system_identifier);
            writer.Write(generating_software);
            writer.Write(file_creation_day);
            writer.Write(file_creation_year);
            writer.Write(header_size);
            writer.Write(offset_to_point_data);
            writer.Write(number_of_variable_length_records);
            writer.Write(point_data_format);
            writer.Write(point_data_record_length);
            writer.Write(number_of_point_records);
            foreach (uint count in number_of_points_by_return)
            {
                writer.Write(count);
            }
            foreach (double value in new[] { x_scale_factor, y_scale_factor, z_scale_factor, x_offset, y_offset, z_offset,
                max_x, min_x, max_y, min_y, max_z, min_z })
            {
                writer.Write(value);
            }
            writer.Write(bytes_before_points);
        }

        internal bool check_point_data_format(out string error)
        {
            error = point_data_format > 3 ? "point data format " + point_data_format + " is not supported" : "";
            return error.Length == 0;
        }
    }

    /// <summary>
    /// One point record. The whole record is kept, so fields without a name here are written back
    /// unchanged.
    /// </summary>
    public class laszip_point
    {
        private static readonly int[] s_RecordLengths = { 20, 28, 26, 34 };
        private const int s_GpsTimeOffset = 20;

        public int X;
        public int Y;
        public int Z;
        public ushort intensity;
        public double gps_time;
        /// <summary>
        /// This stub unpacks only X, Y, Z, intensity and GPS time from record; the laszip.net point
        /// has its own field for each LAS attribute, such as classification and return number,
        /// which here exist only as raw bytes.
        /// </summary>
        public byte[] record;

        public double[] get_coordinates(laszip_header header)
        {
            return new[]
            {
                X * header.x_scale_factor + header.x_offset,
                Y * header.y_scale_factor + header.y_offset,
                Z * header.z_scale_factor + header.z_offset
            };
        }

        public void set_coordinates(laszip_header header, double[] coordinates)
        {
            // Math.Round rounds a midpoint to even, so a quotient of exactly 2.5 becomes 2 here,
            // while LASzip quantizes half away from zero and gives 3.
            X = (int)Math.Round((coordinates[0] - header.x_offset) / header.x_scale_factor);
            Y = (int)Math.Round((coordinates[1] - header.y_offset) / header.y_scale_factor);
            Z = (int)Math.Round((coordinates[2] - header.z_offset) / header.z_scale_factor);
        }

        internal static int record_length(byte point_data_format)
        {
            return s_RecordLengths[point_data_format];
        }

        internal void unpack(byte point_data_format)
        {
            X = BitConverter.ToInt32(record, 0);
            Y = BitConverter.ToInt32(record, 4);
            Z = BitConverter.ToInt32(record, 8);
            intensity = BitConverter.ToUInt16(record, 12);
            gps_time = has_gps_time(point_data_format) ? BitConverter.ToDouble(record, s_GpsTimeOffset) : 0;
        }

        internal void pack(byte point_data_format)
        {
            BitConverter.TryWriteBytes(new Span<byte>(record, 0, 4), X);
            BitConverter.TryWriteBytes(new Span<byte>(record, 4, 4), Y);
            BitConverter.TryWriteBytes(new Span<byte>(record, 8, 4), Z);
            BitConverter.TryWriteBytes(new Span<byte>(record, 12, 2), intensity);
            if (has_gps_time(point_data_format))
            {
                BitConverter.TryWriteBytes(new Span<byte>(record, s_GpsTimeOffset, 8), gps_time);
            }
        }

        private static bool has_gps_time(byte point_data_format)
        {
            return point_data_format == 1 || point_data_format == 3;
        }
    }

    /// <summary>
    /// Reads the header on open, then the points one by one.
    /// </summary>
    public sealed class laszip_reader : IDisposable
    {
        private BinaryReader m_Reader;
        private uint m_PointsRead;

        public laszip_header header { get; private set; }

        public bool open(string file_name, out string error)
        {
            m_Reader = new BinaryReader(File.OpenRead(file_name));
            header = new laszip_header();
            return header.read(m_Reader, out error);
        }

        /// <summary>
        /// Fills the point with the next record; false once every point has been read.
        /// </summary>
        public bool read_point(laszip_point point)
        {
            if (m_PointsRead == header.number_of_point_records)
            {
                return false;
            }

            point.record = m_Reader.ReadBytes(header.point_data_record_length);
            if (point.record.Length != header.point_data_record_length)
            {
                throw new EndOfStreamException("the file holds fewer points than its header gives");
            }
            point.unpack(header.point_data_format);
            m_PointsRead++;
            return true;
        }

        public void Dispose()
        {
            m_Reader?.Dispose();
        }
    }

    /// <summary>
    /// Writes the header on open and the points one by one; close sets the header's point count
    /// and bounds from the points written and writes it again.
    /// </summary>
    public sealed class laszip_writer : IDisposable
    {
        private BinaryWriter m_Writer;
        private laszip_header m_Header;
        private uint m_PointsWritten;
        private readonly double[] m_Min = new double[3];
        private readonly double[] m_Max = new double[3];

        public bool open(string file_name, laszip_header header, out string error)
        {
            if (!header.check_point_data_format(out error))
            {
                return false;
            }

            m_Header = header;
            m_Header.point_data_record_length = (ushort)Math.Max(header.point_data_record_length, laszip_point.record_length(header.point_data_format));
            m_Writer = new BinaryWriter(File.Create(file_name));
            m_Header.write(m_Writer);
            return true;
        }

        public void write_point(laszip_point point)
        {
            if (point.record == null)
            {
                point.record = new byte[m_Header.point_data_record_length];
            }
            point.pack(m_Header.point_data_format);
            m_Writer.Write(point.record);

            double[] coordinates = point.get_coordinates(m_Header);
            for (int i = 0; i < 3; i++)
            {
                m_Min[i] = m_PointsWritten == 0 ? coordinates[i] : Math.Min(m_Min[i], coordinates[i]);
                m_Max[i] = m_PointsWritten == 0 ? coordinates[i] : Math.Max(m_Max[i], coordinates[i]);
            }
            m_PointsWritten++;
        }

        public void close()
        {
            if (m_Writer == null)
            {
                return;
            }

            m_Header.number_of_point_records = m_PointsWritten;
            m_Header.min_x = m_Min[0];
            m_Header.min_y = m_Min[1];
            m_Header.min_z = m_Min[2];
            m_Header.max_x = m_Max[0];
            m_Header.max_y = m_Max[1];
            m_Header.max_z = m_Max[2];
            m_Writer.Seek(0, SeekOrigin.Begin);
            m_Header.write(m_Writer);
            m_Writer.Dispose();
            m_Writer = null;
        }

        public void Dispose()
        {
            close();
        }
    }
}
