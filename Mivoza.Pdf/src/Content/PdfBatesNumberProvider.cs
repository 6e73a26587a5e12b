/*
 * Holds Bates numbering settings (start number, digit count, prefix, suffix) and turns them into
 * two strings: a settings element for the whole run and the label for one page index.
 */
namespace Mivoza.Pdf.Content
{
    public class PdfBatesNumberProvider
    {
        public PdfBatesNumberProvider()
        {
            // Defaults are start 1, six digits and no prefix or suffix, so index 0 yields
            // "000001".
            this.startNumber = 1;
            this.numberOfDigits = 6;
            this.prefix = "";
            this.suffix = "";
        }
        private int startNumber;
        public int StartNumber
        {
            get { return startNumber; }
            set { startNumber = value; }
        }
        private int numberOfDigits;
        public int NumberOfDigits
        {
            get { return numberOfDigits; }
            set { numberOfDigits = value; }
        }
        private string prefix;
        public string Prefix
        {
            get { return prefix; }
            set
            {
                // Null becomes an empty string, so the settings element and the concatenated label
                // never contain a null.
                prefix = value ?? "";
            }
        }
        private string suffix;
        public string Suffix
        {
            get { return suffix; }
            set
            {
                suffix = value ?? "";
            }
        }
        internal string GetBatesSettings()
        {
            System.Globalization.CultureInfo invariantCulture = System.Globalization.CultureInfo.InvariantCulture;
            // The invariant culture keeps the numbers free of culture-specific formatting.
            string s = string.Format(invariantCulture, "<Bates start=\"{0}\" ndigits=\"{1}\" prefix=\"{2}\" suffix=\"{3}\"/>", new object[]
				{
					this.startNumber, 
					this.numberOfDigits,
					this.prefix, 
					this.suffix 
				});
            return s;
        }
        internal string GetBatesText(int index)
        {
            System.Globalization.CultureInfo invariantCulture = System.Globalization.CultureInfo.InvariantCulture;
            string s = string.Format(invariantCulture, "{0}", new object[]
				{
					this.startNumber + index
				});
            // PadLeft only adds zeros and never truncates: start 1, index 41 and 6 digits give
            // "000042", and with prefix "ABC" the label is "ABC000042", while 1234567 stays seven
            // digits.
            s = s.PadLeft(this.numberOfDigits, '0');
            string batesText = prefix + s + suffix;
            return batesText;
        }
    }
}
