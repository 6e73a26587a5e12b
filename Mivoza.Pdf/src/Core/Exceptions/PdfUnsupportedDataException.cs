/*
 * A PdfException subtype adding nothing; any caller can catch it, but both of its constructors are
 * internal rather than public.
 */
using System;

namespace Mivoza.Pdf.Core.Exceptions
{
    /// <summary>
    /// Represents PdfUnsupportedDataException.
    /// </summary>
    public class PdfUnsupportedDataException : PdfException
    {
        internal PdfUnsupportedDataException(string message)
            : this(message, null)
        {
        }

        internal PdfUnsupportedDataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
