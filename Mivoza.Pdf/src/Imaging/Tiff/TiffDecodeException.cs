namespace Mivoza.Pdf.Imaging.Tiff
{
    using Core.Exceptions;

    /// <summary>
    /// Represents the error that occurs during execution of tiff decoder component.
    /// </summary>
    public class TiffDecodeException : PdfException
    {
        /// <summary>
        /// Initializes a new instance of the TiffDecodeException class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public TiffDecodeException(string message)
            : base(message)
        {
        }
    }
}
