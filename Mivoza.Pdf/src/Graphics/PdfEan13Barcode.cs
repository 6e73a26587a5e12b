/*
 * Configures the shared EAN encoder for 12 input digits plus a check digit. The first digit is
 * drawn as text left of the bars and selects the parity of the next six, and the rest are encoded
 * and shown as two groups of six.
 */
namespace Mivoza.Pdf.Graphics
{
    public class PdfEan13Barcode : PdfEanBarcode
    {
        public PdfEan13Barcode()
            : base()
        {
        }

        public PdfEan13Barcode(string data)
            : base(data)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.separateCheckDigit = false;
            this.splitData = true;
            // One permitted length of 12 digits; GetBarcodeText appends the check digit, so 13
            // characters reach GetDataToEncode.
            this.requiredLength = new int[] { 12 };
            this.groupEncodeCount = 6;
            this.groupDisplayCount = 6;
        }
    }
}
