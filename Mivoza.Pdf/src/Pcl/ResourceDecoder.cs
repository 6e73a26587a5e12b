/*
 * Turns a resource stream into plain bytes. The fourth byte of the stream, bitwise inverted, holds
 * flags. Bit 2 selects DES decryption with an IV and key read from the stream, and bit 8 selects
 * Deflate decompression, which runs after decryption when both are set. The stages write into two
 * static MemoryStreams that are reset on each call, so calls must not overlap. DecodeLocked
 * serializes them with a monitor on syncRoot, and Decode retries without the lock only when the
 * locked call throws HostProtectionException.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Mivoza.Pdf.Pcl
{
    internal class ResourceDecoder
    {
        private static readonly object syncRoot;
        /// <summary>
        /// Shared between calls; its position and length are reset at each use, so its contents are
        /// copied out with ToArray before the next call can overwrite them.
        /// </summary>
        private static readonly MemoryStream decryptedBuffer = null;
        private static readonly MemoryStream inflatedBuffer = null;
        private static readonly byte reservedByte;
        private static readonly int decryptedBufferCapacity = int.MaxValue;
        private static readonly int inflatedBufferCapacity = int.MinValue;

        static ResourceDecoder()
        {
            ResourceDecoder.decryptedBuffer = new MemoryStream(0);
            ResourceDecoder.inflatedBuffer = new MemoryStream(0);
            ResourceDecoder.syncRoot = new object();
        }

        public ResourceDecoder()
        {

        }

        /// <summary>
        /// Returns the part of the assembly's full name before the first comma; a name without a
        /// comma is returned whole.
        /// </summary>
        private static string GetAssemblyShortName(System.Reflection.Assembly assembly)
        {
            string result = assembly.FullName;
            int posetion = result.IndexOf(',');
            if (posetion >= 0)
            {
                result = result.Substring(0, posetion);
            }
            return result;
        }

        /// <summary>
        /// Parses the 16 hex digits after PublicKeyToken= into 8 bytes. The Int64 from BitConverter
        /// is reversed, which puts the bytes back in written order on little-endian platforms, e.g.
        /// 0123456789abcdef gives 01 23 45 67 89 ab cd ef.
        /// </summary>
        private static byte[] GetPublicKeyToken(System.Reflection.Assembly assembly)
        {
            try
            {
                string nameOfRootAssembly = assembly.FullName;
                int position = nameOfRootAssembly.IndexOf("PublicKeyToken=");
                if (position < 0)
                {
                    // The lowercase spelling of the label is also accepted.
                    position = nameOfRootAssembly.IndexOf("publickeytoken=");
                }

                if (position < 0)
                {
                    return null;
                }

                position += 15;
                // A token written as null has no bytes, so null is returned. A name cut short or
                // holding bad hex throws inside the try, and the catch also turns that into null.
                if (nameOfRootAssembly[position] == 'n' || nameOfRootAssembly[position] == 'N')
                {
                    return null; // "PublicKeyToken=null"
                }

                string tokenValueStr = nameOfRootAssembly.Substring(position, 16);
                Int64 tokenValueInt = Int64.Parse(tokenValueStr, System.Globalization.NumberStyles.HexNumber);              
                byte[] tokenValueBytes = BitConverter.GetBytes(tokenValueInt);
                Array.Reverse(tokenValueBytes);
                return tokenValueBytes;
            }
            catch
            {
            }
            return null;
        }

        internal static byte[] DecodeLocked(Stream input)
        {
            byte[] result;
            // The lock is held for the whole decode because both shared buffers are rewritten
            // during it.
            System.Threading.Monitor.Enter(ResourceDecoder.syncRoot);
            try
            {
                result = DecodeUnlocked(97L, input);
            }
            finally
            {
                System.Threading.Monitor.Exit(ResourceDecoder.syncRoot);
            }
            return result;
        }

        internal static byte[] Decode(long resourceKey, Stream input)
        {
            try
            {
                return ResourceDecoder.DecodeLocked(input);
            }
            catch (System.Security.HostProtectionException)
            {
                // If the locked path throws HostProtectionException, the decode is retried without
                // the lock. Callers then rely on no other decode running at the same time.
                return ResourceDecoder.DecodeUnlocked(97L, input);
            }
        }


        internal static byte[] DecodeUnlocked(long resourceKey, Stream input)
        {
            System.IO.Stream source = input;
            System.IO.MemoryStream output = null;
            for (int i = 1; i < 4; i++)
            {
                // The first three header bytes are skipped; their values are not used.
                input.ReadByte();
            }
            ushort flags = (ushort)input.ReadByte();
            // The stored byte is inverted, so ~ recovers the flags. For example, a stored 0xF5
            // becomes 0xFF0A, which has bits 2 and 8 set, so the data is decrypted and then
            // inflated. Only those two bits are tested.
            flags = (ushort)~flags;
            if ((flags & 2) != 0)
            {
                System.Security.Cryptography.DESCryptoServiceProvider dESCryptoServiceProvider = new System.Security.Cryptography.DESCryptoServiceProvider();
                byte[] iv = new byte[8];
                // The IV and the key follow the header as eight bytes each, matching the DES block
                // and key size.
                input.Read(iv, 0, 8);
                dESCryptoServiceProvider.IV = iv;
                byte[] key = new byte[8];
                input.Read(key, 0, 8);
                {
                    bool keyIsNull = true;
                    foreach (byte token in key)
                    {
                        if (token != 0)
                        {
                            keyIsNull = false;
                            break;
                        }
                    }

                    // When every key byte read is zero, the public key token of the executing
                    // assembly is used as the key instead, so the key then depends on how that
                    // assembly is signed.
                    if (keyIsNull == true)
                    {
                        key = ResourceDecoder.GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly());
                    }
                }
                dESCryptoServiceProvider.Key = key;


                if (ResourceDecoder.decryptedBuffer == null)
                {
                    if (ResourceDecoder.decryptedBufferCapacity == 2147483647)
                    {
                        ResourceDecoder.decryptedBuffer.Capacity = (int)input.Length;
                    }
                    else
                    {
                        ResourceDecoder.decryptedBuffer.Capacity = ResourceDecoder.decryptedBufferCapacity;
                    }
                }
                // Resetting position and length discards the previous call's data while keeping
                // the allocated capacity.
                ResourceDecoder.decryptedBuffer.Position = 0L;
                ResourceDecoder.decryptedBuffer.SetLength(0L);
                System.Security.Cryptography.ICryptoTransform cryptoTransform = dESCryptoServiceProvider.CreateDecryptor();
                int inputBlockSize = cryptoTransform.InputBlockSize;
                int outputBlockSize = cryptoTransform.OutputBlockSize;
                byte[] outputBlock = new byte[cryptoTransform.OutputBlockSize];
                byte[] inputBlock = new byte[cryptoTransform.InputBlockSize];
                int written;
                int position = (int)input.Position;
                // Every block except the last goes through TransformBlock. The loop stops once
                // between one and InputBlockSize bytes remain, e.g. with 8-byte blocks and 40
                // bytes after the header it decrypts 32 and leaves 8.
                for (; position + inputBlockSize < input.Length; position += inputBlockSize)
                {
                    input.Read(inputBlock, 0, inputBlockSize);
                    written = cryptoTransform.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                    ResourceDecoder.decryptedBuffer.Write(outputBlock, 0, written);
                }
                input.Read(inputBlock, 0, (int)(input.Length - position));
                // The final block also strips the padding, so the decrypted length can be shorter
                // than the ciphertext.
                byte[] finalBlock = cryptoTransform.TransformFinalBlock(inputBlock, 0, (int)(input.Length - position));
                ResourceDecoder.decryptedBuffer.Write(finalBlock, 0, finalBlock.Length);
                // The decrypted buffer feeds the inflate stage, and it is also the result when no
                // inflation follows.
                source = ResourceDecoder.decryptedBuffer;
                source.Position = 0L;
                output = ResourceDecoder.decryptedBuffer;
            }
            if ((flags & 8) != 0)
            {
                if (ResourceDecoder.inflatedBuffer == null)
                {
                    if (ResourceDecoder.inflatedBufferCapacity == -2147483648)
                    {
                        ResourceDecoder.inflatedBuffer.Capacity = (int)source.Length * 2;
                    }
                    else
                    {
                        ResourceDecoder.inflatedBuffer.Capacity = ResourceDecoder.inflatedBufferCapacity;
                    }
                }
                ResourceDecoder.inflatedBuffer.Position = 0L;
                ResourceDecoder.inflatedBuffer.SetLength(0L);
                // Reads from the decrypted buffer when decryption ran, otherwise directly from the
                // input just after the header.
                System.IO.Compression.DeflateStream deflateStream = new System.IO.Compression.DeflateStream(source, System.IO.Compression.CompressionMode.Decompress);
                int bufferSize = 1000;
                byte[] buffer = new byte[bufferSize];
                int read;
                do
                {
                    read = deflateStream.Read(buffer, 0, bufferSize);
                    if (read > 0)
                    {
                        ResourceDecoder.inflatedBuffer.Write(buffer, 0, read);
                    }
                }
                while (read >= bufferSize);
                output = ResourceDecoder.inflatedBuffer;
            }
            if (output != null)
            {
                return output.ToArray();
            }
            // When neither stage ran, the bytes left after the header are returned as stored.
            byte[] rest = new byte[input.Length - input.Position];
            input.Read(rest, 0, rest.Length);
            return rest;
        }
    }
}
