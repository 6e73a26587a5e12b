#region Using Directives

using System;
using System.IO;

#endregion

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// The base reader returns fixed placeholder values for multi-byte reads; BigEndianReader overrides
    /// them with big-endian reads.
    /// </summary>
    internal class EndianReader
    {
        #region Variables

        protected Stream stream;

        #endregion

        #region Constructors

        internal EndianReader(Stream input)
        {
            stream = input;
        }

        #endregion

        #region Properties

        internal Stream BaseStream { get { return stream; } }

        #endregion

        #region Methods

        internal virtual int ReadByte()
        {
            return stream.ReadByte();
        }

        /// <summary>
        /// Returns null when nothing is read. A short read is trimmed to the bytes actually read. A
        /// single Read call may return fewer bytes than are still in the stream.
        /// </summary>
        internal byte[] ReadBytes(int count)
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

        internal virtual short ReadInt16()
        {
            return -1;
        }

        internal virtual ushort ReadUInt16()
        {
            return 0;
        }

        internal virtual int ReadInt32()
        {
            return -1;
        }

        internal virtual uint ReadUInt32()
        {
            return 0;
        }

        #endregion
    }
}
