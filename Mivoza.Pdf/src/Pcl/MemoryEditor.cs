#region Using Directives

using System;
using System.IO;

#endregion

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// The base reader returns fixed placeholder values for multi-byte reads; ViewManager overrides
    /// them with big-endian reads.
    /// </summary>
    internal class MemoryEditor
    {
        #region Variables

        protected Stream stream;

        #endregion

        #region Constructors

        internal MemoryEditor(Stream input)
        {
            stream = input;
        }

        #endregion

        #region Properties

        internal Stream ListDeployment { get { return stream; } }

        #endregion

        #region Methods

        internal virtual int SelectResource()
        {
            return stream.ReadByte();
        }

        /// <summary>
        /// Returns null when nothing is read. A short read is trimmed to the bytes actually read. A
        /// single Read call may return fewer bytes than are still in the stream.
        /// </summary>
        internal byte[] ProcessProject(int count)
        {
            byte[] buffer = new byte[count];

            int bytesRead = stream.Read(buffer, 0, buffer.Length);

            if (bytesRead <= 0)
                return (null);

            if (bytesRead != count)
            {
                byte[] result = new byte[bytesRead];
                Buffer.BlockCopy(buffer, 0, result, 0, bytesRead);
                buffer = result;
            }

            return (buffer);
        }

        internal virtual short SearchContext()
        {
            return -1;
        }

        internal virtual ushort AttachOptions()
        {
            return 0;
        }

        internal virtual int UncheckNode()
        {
            return -1;
        }

        internal virtual uint SearchPath()
        {
            return 0;
        }

        #endregion
    }
}
