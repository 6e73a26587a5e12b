/*
 * A PdfException subtype adding nothing; both constructors are internal, and the message-only one
 * passes a null inner exception onward.
 */
using System;

namespace Mivoza.Pdf.Core.Exceptions
{
    /// <summary>
    /// Represents PdfInvalidPasswordException.
    /// </summary>
    public class PdfInvalidPasswordException : PdfException
    {
        internal PdfInvalidPasswordException(string message)
            : this(message, null)
        {
        }

        internal PdfInvalidPasswordException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

    }
}
