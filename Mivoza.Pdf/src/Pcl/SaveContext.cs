using System;
using System.IO;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Holds the state for one write pass: the output stream, the security handler, the offset map
    /// from original to new object positions, and the cross-reference offset.
    /// </summary>
    internal class SaveContext
    {
        private int startTable;
        private Stream wStream;
        private PdfSecurityHandler wSecurityHandler;
        private long[] arrOrigToNewOffsets;
        private long nextObjectNumber;
        /// <summary>
        /// Records whether the owner of this table should dispose the streams. This class never
        /// disposes them itself.
        /// </summary>
        private bool disposeStreams;

        internal SaveContext(int startTable, Stream wStream, PdfSecurityHandler wSecurityHandler, bool disposeStreams)
        {
            this.startTable = startTable;
            this.wStream = wStream;
            this.disposeStreams = disposeStreams;
            this.wSecurityHandler = wSecurityHandler;
        }

        internal int SaveId
        {
            get
            {
                return this.startTable;
            }
        }

        internal Stream OutputStream
        {
            get
            {
                return this.wStream;
            }
        }

        internal PdfSecurityHandler SecurityHandler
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

        internal long[] ObjectOffsets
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

        internal long NextObjectNumber
        {
            get
            {
                return this.nextObjectNumber;
            }

            set
            {
                this.nextObjectNumber = value;
            }
        }

        internal bool IsIncremental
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
        internal void EnsureObjectOffsetsCapacity(long value)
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
