/*
 * A PdfException subtype with no added members. Among the exception types here it alone has a
 * public constructor, which takes only a message, so code outside the assembly can create it.
 */
using System;

namespace Mivoza.Pdf.Core.Exceptions
{
    /// <summary>
    /// Represents PdfInvalidPageContentException.
    /// </summary>
    public class PdfInvalidPageContentException : PdfException
    {
        /// <summary>
        /// Represents PdfInvalidPageContentException.
        /// </summary>
        public PdfInvalidPageContentException(string message)
            : this(message, null)
        {
        }

        internal PdfInvalidPageContentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

    }
}
