/*
 * Common base for the library's exception types, each of which passes its message and inner
 * exception through to System.Exception.
 */
using System;

namespace Mivoza.Pdf.Core.Exceptions
{
    /// <summary>
    /// Represents generic PdfException.
    /// </summary>
    public class PdfException : Exception
    {
        internal PdfException(string message)
            : this(message, null)
        {
        }

        internal PdfException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
