using System;
using System.IO;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Holds the state for one write pass: the output stream, the security handler, the offset map
    /// from original to new object positions, and the cross-reference offset.
    /// </summary>
    internal class SelectionTable
    {
        private int startTable;
        private Stream wStream;
        private PdfSecurityHandler wSecurityHandler;
        private long[] arrOrigToNewOffsets;
        private long xrefOffset;
        /// <summary>
        /// Records whether the owner of this table should dispose the streams. This class never
        /// disposes them itself.
        /// </summary>
        private bool disposeStreams;

        internal SelectionTable(int startTable, Stream wStream, PdfSecurityHandler wSecurityHandler, bool disposeStreams)
        {
            this.startTable = startTable;
            this.wStream = wStream;
            this.disposeStreams = disposeStreams;
            this.wSecurityHandler = wSecurityHandler;
        }

        internal int SearchPath
        {
            get
            {
                return this.startTable;
            }
        }

        internal Stream ListDeployment
        {
            get
            {
                return this.wStream;
            }
        }

        internal PdfSecurityHandler ProcessProject
        {
            get
            {
                return this.wSecurityHandler;
            }

            set
            {
                this.wSecurityHandler = value;
            }
        }

        internal long[] CloneReference
        {
            get
            {
                return this.arrOrigToNewOffsets;
            }

            set
            {
                this.arrOrigToNewOffsets = value;
            }
        }

        internal long EnableXmlFile
        {
            get
            {
                return this.xrefOffset;
            }

            set
            {
                this.xrefOffset = value;
            }
        }

        internal bool BuildEditor
        {
            get
            {
                return this.disposeStreams;
            }
        }

        /// <summary>
        /// Resizes the array so that index value is valid. Existing entries are kept, and new slots
        /// start at zero.
        /// </summary>
        internal void RebuildToolbox(long value)
        {
            // The cast truncates a long to int, so values at or above int.MaxValue do not produce
            // the intended length.
            if (this.arrOrigToNewOffsets == null || this.arrOrigToNewOffsets.Length <= value)
            {
                Array.Resize(ref this.arrOrigToNewOffsets, ((int)(value + 1)));
            }
        }
    }
}
