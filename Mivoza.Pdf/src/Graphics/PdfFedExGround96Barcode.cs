/*
 * Extends the Code 128C encoder for 21-digit input, appending one check digit computed from digits
 * 7 to 20. GetDataForChecksum produces the 22-digit string that both the displayed text and the
 * encoded symbols are built from.
 */
namespace Mivoza.Pdf.Graphics
{
    public class PdfFedExGround96Barcode : PdfCode128CBarcode
    {
        public PdfFedExGround96Barcode()
            : base()
        {
        }

        public PdfFedExGround96Barcode(string data)
            : base(data)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.allowedSymbols = "0123456789";
            this.requiredLength = new int[] { 21 };
            this.showCheckSum = true;
            this.enableCheckSum = true;
        }

        protected override string GetBarcodeText()
        {
            string dataForChecksum = this.GetDataForChecksum();
            // The 22 digits are shown as characters 0 to 6 in parentheses, then 7 to 13, then 14
            // to 21, so the last group holds eight digits including the check digit.
            return "(" + dataForChecksum.Substring(0, 7) + ") " + dataForChecksum.Substring(7, 7) + " " + dataForChecksum.Substring(14);
        }

        internal protected override string GetDataForChecksum()
        {
            // Characters 7 to 20 are weighted 1 at even indexes and 3 at odd ones; data shorter
            // than 21 characters makes Substring throw. Example: thirteen zeros followed by 1 sums
            // to 3, giving check digit 7.
            string checksumData = this.data.Substring(7, 14);
            int oddSum = 0;
            int evenSum = 0;
            for (int i = 0; i < checksumData.Length; i++)
            {
                if (i % 2 == 0)
                {
                    oddSum += checksumData[i] - '0';
                }
                else
                {
                    evenSum += 3 * (checksumData[i] - '0');
                }
            }

            int sum = (oddSum + evenSum) % 10;
            // The outer modulo turns a sum ending in 0 into check digit 0 rather than 10.
            sum = (10 - sum) % 10;
            return this.data + (char)(sum + '0');
        }

        protected override string GetBarcodeSymbols()
        {
            //add start symbol
            string startSymbol = this.startSymbol == (char)0 || !showStartStopCharacters ? "" : new string(this.startSymbol, 1);
            //add stop symbol
            string stopSymbol = this.stopSymbol == (char)0 || !showStartStopCharacters ? "" : new string(this.stopSymbol, 1);
            string linkChars = new string((char)0xf0, 1);
            var checkSumSymbols = GetCheckSumSymbols();
            string fullData = GetDataForChecksum();
            // The encoded digits sit between a single 0xf0 symbol and the first character returned
            // by GetCheckSumSymbols, inside the optional start and stop symbols.
            fullData = startSymbol + linkChars + GetDataToEncode(fullData) + checkSumSymbols[0] + stopSymbol; ;
            return fullData;
        }
    }
}
