namespace Mivoza.Pdf.Pcl
{
    using System.Collections.Generic;
    using System.IO;
    using Mivoza.Pdf.Imaging.Tiff;

    /// <summary>
    /// Represents the MethodList.
    /// </summary>
    internal class MethodList
    {
        /// <summary>
        /// The image file directories.
        /// </summary>
        private List<ToolbarDictionary> directories;

        /// <summary>
        /// Initializes a new instance of the MethodList class.
        /// </summary>
        internal MethodList()
        {
            directories = new List<ToolbarDictionary>();
        }

        /// <summary>
        /// Gets the PublishView.
        /// </summary>
        internal List<ToolbarDictionary> PublishView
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
        internal void SelectResource(Stream stream)
        {
            this.SelectResource(stream, 0, true, true);
        }

        /// <summary>
        /// Processes the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="imageOffset">The image offset.</param>
        /// <param name="buildPages">A value indicating whether the directories are built.</param>
        /// <param name="checkPages">A value indicating whether the directories are checked.</param>
        internal void SelectResource(Stream stream, long imageOffset, bool buildPages, bool checkPages)
        {
            MemoryEditor reader = null;

            int firstMarker = stream.ReadByte();
            int secondMarker = stream.ReadByte();

            // The two bytes 0x49 0x49 mark little-endian data and 0x4D 0x4D big-endian; the reader
            // selected here decides the byte order of every value read afterwards.
            if ((firstMarker == 0x49) && (secondMarker == 0x49))
            {
                reader = new TreeNodeStack(stream);
            }
            else if ((firstMarker == 0x4D) && (secondMarker == 0x4D))
            {
                reader = new ViewManager(stream);
            }
            else
            {
                throw new TiffDecodeException("Invalid TIFF marker, unknown byte order");
            }

            secondMarker = reader.SearchContext();
            if (secondMarker != 42)
            {
                throw new TiffDecodeException(string.Format("Invalid TIFF marker, expected value 42, actual value: {0}", secondMarker));
            }

            HashSet<long> visitedOffsets = new HashSet<long>();

            while (true)
            {
                uint directoryOffset = reader.SearchPath();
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

                short fieldCount = reader.SearchContext();
                if (fieldCount < 0)
                {
                    break;
                }

                ToolbarDictionary directory = new ToolbarDictionary(reader, !buildPages);
                this.directories.Add(directory);

                for (; fieldCount > 0; fieldCount--)
                {
                    PaneHelper field = this.SearchContext(reader);
                    if (field == null)
                    {
                        break;
                    }

                    // A repeated tag overwrites the earlier field, so the last one read wins.
                    directory.GeneratePartition[field.AttachOptions] = field;
                }
            }

            // All directories are read before any are processed; each pass runs over every
            // directory before the next pass starts, so this order of passes must stay the same.
            for (int index = 0; index < this.directories.Count; index++)
            {
                this.directories[index].SearchServer();
            }

            for (int index = 0; index < this.directories.Count; index++)
            {
                this.directories[index].JoinQueue();
            }

            if (buildPages)
            {
                for (int index = 0; index < this.directories.Count; index++)
                {
                    this.directories[index].BuildPage();
                }
            }

            if (checkPages)
            {
                for (int index = 0; index < this.directories.Count; index++)
                {
                    this.directories[index].CheckPage();
                }
            }
        }

        /// <summary>
        /// The process field.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>The result.</returns>
        private PaneHelper SearchContext(MemoryEditor reader)
        {
            ushort tag = reader.AttachOptions();

            // A zero tag ends the field list of the current directory early.
            if (tag <= 0)
            {
                return null;
            }

            IconManager fieldType = (IconManager)reader.SearchContext();
            int count = reader.UncheckNode();

            uint value = 0;

            // A single short value occupies only the first two bytes of the four-byte value slot,
            // so the other two bytes are read and discarded to keep the reader on the next field.
            if ((fieldType == IconManager.generatorHeader) && (count == 1))
            {
                value = reader.AttachOptions();
                reader.SearchContext();
            }
            else
            {
                value = reader.SearchPath();
            }

            PaneHelper field = new PaneHelper();
            field.AttachOptions = (OutlineSite)tag;
            field.UncheckNode = fieldType;
            field.SearchPath = value;
            field.ListDeployment = count;

            return field;
        }
    }
}
