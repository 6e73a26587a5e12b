/*
 * Base for security handlers whose virtual members do nothing by default: encrypt, decrypt and
 * dictionary creation return null, the stream hooks are empty, and a subclass overrides what it
 * supports.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;


namespace Mivoza.Pdf.Core.Security
{
    /// <summary>
    /// Provides basic security functionality for documents.
    /// </summary>
    public abstract class PdfSecurityHandler
    {
        public PdfSecurityHandler()
        {

        }

        internal virtual void InitializeEncryption() { }

        internal virtual byte[] Encrypt(byte[] input, int inOff, int len)
        {
            // Callers get null here, not a copy of the input, unless a subclass overrides this.
            return null;
        }

        internal virtual byte[] Decrypt(byte[] input, int inOff, int len)
        {
            return null;
        }

        internal virtual void BeginStreamEncryption(int value, int objectNumber)
        {

        }

        internal virtual void EncryptToStream(byte[] string1, int offset, int length, Stream outStream)
        {
            // Writes the given range to outStream unchanged; the only default member that produces
            // output.
            outStream.Write(string1, offset, length);
        }

        internal virtual void EndStreamEncryption(Stream document)
        {
            
        }

        internal virtual void EncryptStream(Stream inputStream, Stream outputStream, int objNumber, int objGeneration)
        {
        }

        internal virtual Stream Encrypt(Stream inputStream, int len, int objectNumber)
        {
            return null;
        }

        internal virtual Stream Decrypt(Stream inputStream, int len, int objectNumber)
        {
            return null;
        }

        /// <summary>
        /// Returns null unless overridden.
        /// </summary>
        internal virtual PdfCosDictionaryContainer CreateEncryptDictionary()
        {
            return null;
        }
    }
}
