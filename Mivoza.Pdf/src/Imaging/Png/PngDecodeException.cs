namespace Mivoza.Pdf.Imaging.Png
{
    using Core.Exceptions;

    /// <summary>
    /// Derives from PdfException, so handlers that catch PdfException also catch PNG decode
    /// failures.
    /// </summary>
    public class PngDecodeException : PdfException
    {
        public PngDecodeException(string message)
            : base(message)
        {
        }
    }
}
