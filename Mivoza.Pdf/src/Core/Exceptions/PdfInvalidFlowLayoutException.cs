/*
 * A PdfException subtype adding no members or behavior; its message-only constructor chains to the
 * two-argument one with a null inner exception.
 */
using System;

namespace Mivoza.Pdf.Core.Exceptions
{
    /// <summary>
    /// Represents PdfInvalidFlowLayoutException.
    /// </summary>
    public class PdfInvalidFlowLayoutException : PdfException
    {
        internal PdfInvalidFlowLayoutException(string message)
            : this(message, null)
        {
        }

        internal PdfInvalidFlowLayoutException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

    }
}
