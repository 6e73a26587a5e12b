/*
 * Adapts the shared EAN encoder to seven input digits plus a check digit, drawn as two groups of
 * four with no leading digit outside the bars and no parity selection.
 */
using System.Linq;
using System.Text;

namespace Mivoza.Pdf.Graphics
{
    public class PdfEan8Barcode : PdfEanBarcode
    {
        public PdfEan8Barcode()
            : base()
        {
        }

        public PdfEan8Barcode(string data)
            : base(data)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.separateCheckDigit = false;
            this.splitData = true;
            // Seven data digits plus the appended check digit give eight characters: four per
            // half.
            this.requiredLength = new int[] { 7 };
            this.groupEncodeCount = 4;
            this.groupDisplayCount = 4;
        }

        protected override string GetFirstDigit()
        {
            // An empty first digit makes GetActualWidth and Render reserve no space for it, and
            // Render's text blocks then start at index 0 of the barcode text.
            return "";
        }

        /// <summary>
        /// Unlike the base version, no digit selects a parity row. Characters 0 to 3 become raw
        /// keys 0x00 to 0x09, and characters 4 to 7 stay ASCII digits after the middle symbol. For
        /// "12345670" the result is keys 1, 2, 3, 4, then 0xfe, then "5670".
        /// </summary>
        protected override string GetDataToEncode(string originalData)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < 4; i++)
            {
                int currentDigit = originalData[i] - '0';
                builder.Append((char)(currentDigit));
            }

            builder.Append(middleSymbol);
            builder.Append(originalData.Substring(4));

            return builder.ToString();
        }
    }
}
