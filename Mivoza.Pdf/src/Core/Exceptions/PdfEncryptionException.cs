/*
 * A PdfException subtype that adds nothing of its own; both constructors are internal and forward
 * the message and inner exception.
 */
using System;

namespace Mivoza.Pdf.Core.Exceptions
{
    /// <summary>
    /// Represents PdfEncryptionException.
    /// </summary>
    public class PdfEncryptionException : PdfException
    {
        internal PdfEncryptionException(string message)
            : this(message, null)
        {
        }

        internal PdfEncryptionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
