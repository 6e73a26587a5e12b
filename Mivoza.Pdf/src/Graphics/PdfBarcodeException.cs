namespace Mivoza.Pdf.Graphics
{
    using Mivoza.Pdf.Core;
    // Represents the exception that is thrown during the barcode operation.

    // This class represents the exception that is thrown during the barcode operation.
    public class PdfBarcodeException : Mivoza.Pdf.Core.Exceptions.PdfException
    {
        // Class constructor


        // Initializes a new instance of the PdfBarcodeException class.
        public PdfBarcodeException(string message)
            : base(message)
        {
        }
    }
}
