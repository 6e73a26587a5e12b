using System.Collections.Generic;
using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.Standards
{
    /// <summary>
    /// This exceptions class thrown when the document cannot be processed to conform to PDF/A profile.
    /// </summary>
    public class PdfAException : PdfException
    {
        /// <summary>
        /// Fixed at construction, and ErrorCode has no setter.
        /// </summary>
        PdfAError errorCode;

        /// <summary>
        /// Create new instance of PdfAException class.
        /// </summary>
        public PdfAException(PdfAError errorCode, string message) : base(message)
        {
            this.errorCode = errorCode;
        }

        /// <summary>
        /// Gets the value that indicates the reason the processing was halted.
        /// </summary>
        public PdfAError ErrorCode
        {
            get { return this.errorCode; }
        }
    }

    /// <summary>
    /// This exceptions class thrown when the document cannot be processed to conform to PDF/A profile.
    /// </summary>
    public class PdfAAggregateException : PdfAException
    {
        PdfAExceptionCollection innerExceptions;

        /// <summary>
        /// Wraps several PDF/A failures under one error code and message. The inner list is used as
        /// the backing store of a read-only collection.
        /// </summary>
        internal PdfAAggregateException(PdfAError errorCode, string message, List<PdfAException> exceptions) : base(errorCode, message)
        {
            this.innerExceptions = new PdfAExceptionCollection(exceptions);
        }

        /// <summary>
        /// Gets the exceptions collection that reported during processing.
        /// </summary>
        public PdfAExceptionCollection InnerExceptions
        {
            get { return this.innerExceptions; }
        }
    }
}
