/*
 * A PdfException subtype with no added members; its message-only constructor chains to the
 * two-argument one with a null inner exception.
 */
using System;

namespace Mivoza.Pdf.Core.Exceptions
{
    /// <summary>
    /// Represents PdfInvalidDataException.
    /// </summary>
    public class PdfInvalidDataException : PdfException
    {
        internal PdfInvalidDataException(string message)
            : this(message, null)
        {
        }

        internal PdfInvalidDataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
