using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf
{
    /// <summary>
    /// Represents the Portable Document Format document.
    /// </summary>
    public abstract class PdfDocument
    {
        // represent the pdf file.
        protected PdfFile pdfFile;
        protected byte[] id;
        protected PdfSecurityHandler securityHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocument"/> class.
        /// </summary>
        protected PdfDocument()
        {
            pdfFile = new PdfFile();
        }

        internal PdfFile File
        {
            get
            {
                return pdfFile;
            }
        }

        /// <summary>
        /// Gets the internal Cos dictionary that represents the PDF document catalog.
        /// </summary>
        public PdfCosDictionary CosDictionary
        {
            get
            {
                // The catalog is read live from the file each time rather than cached.
                return pdfFile.Catalog;
            }
        }

        /// <summary>
        /// Gets the value that represent the document id.
        /// </summary>
        public byte[] ID
        {
            get
            {
                return id;
            }
        }

        public PdfSecurityHandler SecurityHandler
        {
            get
            {
                return securityHandler;
            }
        }

        /// <summary>
        /// Initialize the pdf document.
        /// </summary>
        protected virtual void InitDocument(PdfFile file)
        {
            // generate the 16-byte file identifier.
            Random rnd = new Random();

            id = new byte[16];

            // All 16 bytes are filled with values 0 to 255.
            for (int i = 0; i < id.Length;i++)
            {
                id[i] = (byte)rnd.Next(256);
            }
        }

        /// <summary>
        /// Update files with information from file attachments.
        /// </summary>
        protected virtual void UpdateFileAttachments()
        {
        }

        /// <summary>
        /// Saves the current PDF document.
        /// </summary>
        /// <param name="stream">A stream to which document will be saved.</param>
        /// <exception cref="System.NotSupportedException">Unable to write to stream.</exception>
        /// <exception cref="System.ArgumentNullException">stream is a null reference.</exception>
        public void Save(Stream stream)
        {
            Save(stream, null);
        }

        /// <summary>
        /// Saves the current PDF document.
        /// </summary>
        /// <param name="stream">A stream to which document will be saved.</param>
        /// <param name="securityHandler">The security handler which will be used to encrypt document.</param>
        /// <exception cref="System.NotSupportedException">Unable to write to stream.</exception>
        /// <exception cref="System.ArgumentNullException">stream is a null reference.</exception>
        public virtual void Save(Stream stream, PdfSecurityHandler securityHandler)
        {
            // Passes the document ID set by InitDocument. Before that call, id is null.
            pdfFile.Save(stream, id, securityHandler);
        }
    }
}
