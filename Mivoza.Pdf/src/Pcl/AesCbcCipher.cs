using System;
using System.IO;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Feeds byte buffers through a PaddedBufferedBlockCipher and collects what it produces.
    /// </summary>
    internal class AesCbcCipher
    {
        private PaddedBufferedBlockCipher cipher;

        public AesCbcCipher(bool useSetExtGState, byte[] svgToDraw, byte[] headerBuffer)
        {
            this.cipher = new PaddedBufferedBlockCipher();
            this.cipher.Init(useSetExtGState, headerBuffer, svgToDraw);
            if (useSetExtGState)
            {
                // When useSetExtGState is set, headerBuffer is pushed through straight away and
                // the bytes produced are discarded. A null headerBuffer throws here.
                this.ProcessBytes(headerBuffer, 0, headerBuffer.Length);
            }
        }

        internal byte[] ProcessBytes(byte[] buffer)
        {
            return this.ProcessBytes(buffer, 0, buffer.Length);
        }

        internal byte[] ProcessBytes(byte[] buffer, int offset, int count)
        {
            // The engine is asked for the output size for count input bytes. With a non-positive
            // size, bytes stays null and is passed on as the destination.
            int size = this.cipher.GetUpdateOutputSize(count);

            byte[] bytes = null;
            if (size > 0)
            {
                bytes = new byte[size];
            }
            else
            {
                size = 0;
            }

            this.cipher.ProcessBytes(buffer, offset, count, bytes, 0);

            return bytes;
        }

        internal byte[] DoFinal()
        {
            int bytesRequired = this.cipher.GetOutputSize(0);
            byte[] bytes = new byte[bytesRequired];

            int length = 0;

            // The actual length written can be less than the size requested, in which case the
            // result is trimmed to the bytes written.
            length = this.cipher.DoFinal(bytes, 0);

            if (length != bytes.Length)
            {
                byte[] bufferTrimmed = new byte[length];
                Array.Copy(bytes, 0, bufferTrimmed, 0, length);
                return bufferTrimmed;
            }
            else
            {
                return bytes;
            }
        }

        internal byte[] DoFinal(byte[] buffer)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                byte[] attachOptions = this.ProcessBytes(buffer, 0, buffer.Length);

                if (attachOptions != null && attachOptions.Length > 0)
                {
                    memoryStream.Write(attachOptions, 0, attachOptions.Length);
                }

                // Any failure while flushing is swallowed, so the result then holds only the
                // output from the main pass.
                try
                {
                    byte[] bytes = this.DoFinal();
                    memoryStream.Write(bytes, 0, bytes.Length);
                }
                catch
                {
                }

                return memoryStream.ToArray();
            }
        }
    }
}
