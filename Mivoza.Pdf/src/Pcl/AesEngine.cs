using System;
using System.Security.Cryptography;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// AES block engine: one 16-byte block at a time (ECB, no padding) on the framework's Aes.
    /// Init sets direction and key, ProcessBlock transforms one block.
    /// </summary>
    internal class AesEngine
    {
        private ICryptoTransform transform;
        private bool forEncryption;
        private byte[] key;

        internal int GetBlockSize()
        {
            return 16;
        }

        internal void Init(bool forEncryption, byte[] key)
        {
            this.forEncryption = forEncryption;
            this.key = (byte[])key.Clone();
            Reset();
        }

        internal void Reset()
        {
            if (key == null)
            {
                return;
            }
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                aes.Key = key;
                transform = forEncryption ? aes.CreateEncryptor() : aes.CreateDecryptor();
            }
        }

        internal int ProcessBlock(byte[] input, int inOff, byte[] output, int outOff)
        {
            if (transform == null)
            {
                throw new InvalidOperationException("AES engine not initialised");
            }
            return transform.TransformBlock(input, inOff, 16, output, outOff);
        }
    }
}
