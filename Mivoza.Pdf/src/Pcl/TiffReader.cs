namespace Mivoza.Pdf.Pcl
{
    using System.Collections.Generic;
    using System.IO;
    using Mivoza.Pdf.Imaging.Tiff;

    /// <summary>
    /// Represents the TiffReader.
    /// </summary>
    internal class TiffReader
    {
        /// <summary>
        /// The image file directories.
        /// </summary>
        private List<TiffDirectory> directories;

        /// <summary>
        /// Initializes a new instance of the TiffReader class.
        /// </summary>
        internal TiffReader()
        {
            directories = new List<TiffDirectory>();
        }

        /// <summary>
        /// Gets the Directories.
        /// </summary>
        internal List<TiffDirectory> Directories
        {
            get 
            {
                return directories;
            }
        }

        /// <summary>
        /// Processes the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        internal void Read(Stream stream)
        {
            this.Read(stream, 0, true, true);
        }

        /// <summary>
        /// Processes the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="imageOffset">The image offset.</param>
        /// <param name="buildPages">A value indicating whether the directories are built.</param>
        /// <param name="checkPages">A value indicating whether the directories are checked.</param>
        internal void Read(Stream stream, long imageOffset, bool buildPages, bool checkPages)
        {
            EndianReader reader = null;

            int firstMarker = stream.ReadByte();
            int secondMarker = stream.ReadByte();

            // The two bytes 0x49 0x49 mark little-endian data and 0x4D 0x4D big-endian; the reader
            // selected here decides the byte order of every value read afterwards.
            if ((firstMarker == 0x49) && (secondMarker == 0x49))
            {
                reader = new LittleEndianReader(stream);
            }
            else if ((firstMarker == 0x4D) && (secondMarker == 0x4D))
            {
                reader = new BigEndianReader(stream);
            }
            else
            {
                throw new TiffDecodeException("Invalid TIFF marker, unknown byte order");
            }

            secondMarker = reader.ReadInt16();
            if (secondMarker != 42)
            {
                throw new TiffDecodeException(string.Format("Invalid TIFF marker, expected value 42, actual value: {0}", secondMarker));
            }

            HashSet<long> visitedOffsets = new HashSet<long>();

            while (true)
            {
                uint directoryOffset = reader.ReadUInt32();
                // Each directory offset is relative to imageOffset. A zero offset, or one at or
                // past the end of the stream, ends the chain.
                if ((directoryOffset <= 0) || (imageOffset + directoryOffset >= stream.Length))
                {
                    break;
                }

                // Offsets already seen stop the walk, so a directory chain that loops back on
                // itself cannot run forever.
                if (!visitedOffsets.Add(imageOffset + directoryOffset))
                {
                    break;
                }

                stream.Seek(imageOffset + directoryOffset, SeekOrigin.Begin);

                short fieldCount = reader.ReadInt16();
                if (fieldCount < 0)
                {
                    break;
                }

                TiffDirectory directory = new TiffDirectory(reader, !buildPages);
                this.directories.Add(directory);

                for (; fieldCount > 0; fieldCount--)
                {
                    TiffField field = this.ReadField(reader);
                    if (field == null)
                    {
                        break;
                    }

                    // A repeated tag overwrites the earlier field, so the last one read wins.
                    directory.Fields[field.Tag] = field;
                }
            }

            // All directories are read before any are processed; each pass runs over every
            // directory before the next pass starts, so this order of passes must stay the same.
            for (int index = 0; index < this.directories.Count; index++)
            {
                this.directories[index].ReadBitsPerSample();
            }

            for (int index = 0; index < this.directories.Count; index++)
            {
                this.directories[index].ReadExtraSamples();
            }

            if (buildPages)
            {
                for (int index = 0; index < this.directories.Count; index++)
                {
                    this.directories[index].ReadImageData();
                }
            }

            if (checkPages)
            {
                for (int index = 0; index < this.directories.Count; index++)
                {
                    this.directories[index].ReadColorMap();
                }
            }
        }

        /// <summary>
        /// The process field.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>The result.</returns>
        private TiffField ReadField(EndianReader reader)
        {
            ushort tag = reader.ReadUInt16();

            // A zero tag ends the field list of the current directory early.
            if (tag <= 0)
            {
                return null;
            }

            TiffFieldType fieldType = (TiffFieldType)reader.ReadInt16();
            int count = reader.ReadInt32();

            uint value = 0;

            // A single short value occupies only the first two bytes of the four-byte value slot,
            // so the other two bytes are read and discarded to keep the reader on the next field.
            if ((fieldType == TiffFieldType.Short) && (count == 1))
            {
                value = reader.ReadUInt16();
                reader.ReadInt16();
            }
            else
            {
                value = reader.ReadUInt32();
            }

            TiffField field = new TiffField();
            field.Tag = (TiffFieldTag)tag;
            field.FieldType = fieldType;
            field.Value = value;
            field.Count = count;

            return field;
        }
    }
}
