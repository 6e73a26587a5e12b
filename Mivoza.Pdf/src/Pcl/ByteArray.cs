/*
 * Keeps a byte array plus a count of the bytes in use, growing by doubling from 32 bytes on
 * append. The constructor that takes an array wraps it without copying. Set(source, offset, count)
 * replaces the storage with a fresh array of exactly count bytes.
 */
using System;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Growable array of bytes.
    /// </summary>    
    internal sealed class ByteArray
    {
        private const int InitialSize = 32;
        
        private byte[] bytes;
        private int size;

        #region construtors

        internal ByteArray()
        {
            this.bytes = null;
            size = 0;
        }

        internal ByteArray(int size)
        {
            bytes = new byte[size];
            this.size = size;
        }

        internal ByteArray(byte[] byteArray)
        {
            bytes = byteArray;
            size = bytes.Length;
        }

        #endregion

        #region Methods

        internal int At(int index)
        {
            // Masks the byte so it is returned as 0..255.
            return bytes[index] & 0xff;
        }

        internal void Set(int index, int value)
        {
            bytes[index] = (byte)value;
        }

        internal int Size()
        {
            return size;
        }

        internal bool IsEmpty()
        {
            return size == 0;
        }

        internal void AppendByte(int value)
        {
            // An empty buffer (size 0, including a null backing array) reserves 32 bytes. A full
            // one doubles; for example, 32 becomes 64.
            if (size == 0 || size >= bytes.Length)
            {
                int newSize = Math.Max(InitialSize, size << 1);
                Reserve(newSize);
            }
            bytes[size] = (byte)value;
            size++;
        }

        internal void Reserve(int capacity)
        {
            // Never shrinks, and existing bytes are kept when growing.
            if (bytes == null || bytes.Length < capacity)
            {
                byte[] newArray = new byte[capacity];                
                if (bytes != null)
                    System.Array.Copy(bytes, 0, newArray, 0, bytes.Length);                
                bytes = newArray;
            }
        }

        internal void Set(byte[] source, int offset, int count)
        {
            this.bytes = new byte[count];
            this.size = count;
            for (int i = 0; i < count; i++)
                this.bytes[i] = source[offset + i];
        }

        #endregion
    }
}
