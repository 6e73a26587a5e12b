/*
 * Encodes and draws EAN-style barcodes, with an optional 2- or 5-digit supplement placed to the
 * right of the main bars. GetBarcodeText joins the prefix, the data and a weighted check digit.
 * GetBarcodeSymbols wraps the output of GetDataToEncode in start and stop symbols, and each
 * resulting character is a key into symbolsData whose pattern DrawChar turns into bars. Render
 * lays out bars and digit text for the embedded text positions and leaves the other positions to
 * the base class; both paths then call RenderSupplement. Subclasses call the base Initialize
 * first, which fills the parity and pattern tables, and then set lengths and grouping.
 */
using System;
using System.Linq;
using System.Text;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    public abstract class PdfEanBarcode : Pdf1DBarcode
    {
        /// <summary>
        /// When true, Render draws the leading digit over the full bar height starting at the bar
        /// top; otherwise its box starts half a text height lower and is a full text height
        /// shorter.
        /// </summary>
        private bool firstDigitOnSameBaseline;
        /// <summary>
        /// Null or empty means no supplement; the setter only accepts 2 or 5 allowed characters
        /// otherwise.
        /// </summary>
        protected string supplement;
        protected PdfBarcodeTextPosition supplementTextPosition;
        protected double supplementYDimension;
        private double barWidthOffset;
        /// <summary>
        /// Digits per bar half; multiplied by digitModuleCount and xDimension it gives the width of
        /// each text block in Render.
        /// </summary>
        protected int groupEncodeCount;
        /// <summary>
        /// Characters of barcode text in the first displayed block; the second block takes
        /// everything after it.
        /// </summary>
        protected int groupDisplayCount;
        private int digitModuleCount;
        /// <summary>
        /// When true, Render draws the check digit alone to the right of the bars and removes it
        /// from the text blocks, and GetActualWidth reserves its text width instead of a second
        /// first-digit width.
        /// </summary>
        protected bool separateCheckDigit;
        /// <summary>
        /// When true, the middle symbol is drawn at full height and the text is split into two
        /// blocks; when false, one block spans all bars.
        /// </summary>
        protected bool splitData;
        protected char middleSymbol;
        /// <summary>
        /// Indexed by the first digit of the barcode text; each row holds one offset per left-half
        /// digit, added to that digit in GetDataToEncode.
        /// </summary>
        private byte[][] parityMapping;
        /// <summary>
        /// Indexed by GetSupplementOptionsCount for two-digit supplements, whose value lies in 0 to
        /// 3, matching the four rows.
        /// </summary>
        private byte[][] supplementParityMapping;
        /// <summary>
        /// Indexed by GetSupplementOptionsCount for five-digit supplements, whose value lies in 0
        /// to 9, matching the ten rows.
        /// </summary>
        private byte[][] supplementParityMappingFiveDigits;
        /// <summary>
        /// Gap in modules counted into GetSupplementWidth for the overall width, and subtracted
        /// again when RenderSupplement positions the supplement.
        /// </summary>
        private double supplementDelimiter;

        public PdfEanBarcode()
        {
            this.barWidthOffset = 0;
            this.firstDigitOnSameBaseline = false;
        }

        public PdfEanBarcode(string data)
            : base(data)
        {
            this.barWidthOffset = 0;
            this.firstDigitOnSameBaseline = false;
        }

        public bool FirstDigitOnSameBaseline
        {
            get { return firstDigitOnSameBaseline; }
            set { firstDigitOnSameBaseline = value; }
        }

        public string Supplement
        {
            get
            {
                return supplement;
            }
            set
            {
                // Null or empty clears the supplement with no checks.
                if (value != null && value.Length > 0)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        // Characters are checked before length, so "1a" reports invalid characters
                        // even though its length is valid.
                        if (allowedSymbols.IndexOf(value[i]) == -1)
                        {
                            throw new ArgumentOutOfRangeException("Supplement", "Invalid characters in data supplement");
                        }
                    }

                    if (value.Length != 2 && value.Length != 5)
                    {
                        throw new ArgumentOutOfRangeException("Supplement", "Supplement allows only 2 or 5 digits.");
                    }
                }

                this.supplement = value;
            }
        }

        public PdfBarcodeTextPosition SupplementTextPosition
        {
            get
            {
                return supplementTextPosition;
            }
            set
            {
                this.supplementTextPosition = value;
            }
        }

        public double SupplementYDimension
        {
            get
            {
                return supplementYDimension;
            }
            set
            {
                // The value becomes the bar height in RenderSupplement, so zero and negative
                // heights are refused here.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("SupplementYDimension", "SupplementYDimension can not be less than or equal to zero.");
                }
                supplementYDimension = value;
            }
        }

        protected override void Initialize()
        {
            // Seven modules per digit; Render uses this to size the text blocks.
            digitModuleCount = 7;
            supplementDelimiter = 10;

            // Render and GetActualHeight use the font size directly as the text height, so
            // embedded text adds half of it, 4, to the barcode height.
            font.Size = 8;
            // Keys 0xfd to 0xff lie outside the digit keys 0x00 to 0x19, '0' to '9' and 0xf0 to
            // 0xf1, so the start, middle and stop symbols never collide with encoded digits.
            startSymbol = (char)0xfd;
            middleSymbol = (char)0xfe;
            stopSymbol = (char)0xff;
            allowedSymbols = "0123456789";
            intercharacterGapSize = 0;
            enableCheckSum = true;
            showCheckSum = true;
            barcodeTextPosition = PdfBarcodeTextPosition.BottomEmbedded;
            supplementTextPosition = PdfBarcodeTextPosition.Top;
            
            // A 16 in a row moves a digit 0 to 9 onto key 0x10 to 0x19 and so onto the second
            // block of patterns below; a 0 leaves it on key 0x00 to 0x09.
            parityMapping = new byte[10][];
            parityMapping[0] = new byte[] { 0, 0, 0, 0, 0, 0 };
            parityMapping[1] = new byte[] { 0, 0, 16, 0, 16, 16 };
            parityMapping[2] = new byte[] { 0, 0, 16, 16, 0, 16 };
            parityMapping[3] = new byte[] { 0, 0, 16, 16, 16, 0 };
            parityMapping[4] = new byte[] { 0, 16, 0, 0, 16, 16 };
            parityMapping[5] = new byte[] { 0, 16, 16, 0, 0, 16 };
            parityMapping[6] = new byte[] { 0, 16, 16, 16, 0, 0 };
            parityMapping[7] = new byte[] { 0, 16, 0, 16, 0, 16 };
            parityMapping[8] = new byte[] { 0, 16, 0, 16, 16, 0 };
            parityMapping[9] = new byte[] { 0, 16, 16, 0, 16, 0 };

            // These rows work like parityMapping, but are applied to supplement digits by
            // RenderSupplementNumber.
            supplementParityMapping = new byte[4][];
            supplementParityMapping[0] = new byte[] { 0, 0 };
            supplementParityMapping[1] = new byte[] { 0, 16 };
            supplementParityMapping[2] = new byte[] { 16, 0 };
            supplementParityMapping[3] = new byte[] { 16, 16 };

            supplementParityMappingFiveDigits = new byte[10][];
            supplementParityMappingFiveDigits[0] = new byte[] { 16, 16, 0, 0, 0 };
            supplementParityMappingFiveDigits[1] = new byte[] { 16, 0, 16, 0, 0 };
            supplementParityMappingFiveDigits[2] = new byte[] { 16, 0, 0, 16, 0 };
            supplementParityMappingFiveDigits[3] = new byte[] { 16, 0, 0, 0, 16 };
            supplementParityMappingFiveDigits[4] = new byte[] { 0, 16, 16, 0, 0 };
            supplementParityMappingFiveDigits[5] = new byte[] { 0, 0, 16, 16, 0 };
            supplementParityMappingFiveDigits[6] = new byte[] { 0, 0, 0, 16, 16 };
            supplementParityMappingFiveDigits[7] = new byte[] { 0, 16, 0, 16, 0 };
            supplementParityMappingFiveDigits[8] = new byte[] { 0, 16, 0, 0, 16 };
            supplementParityMappingFiveDigits[9] = new byte[] { 0, 0, 16, 0, 16 };

            // Elements are widths in multiples of xDimension, alternating bar and space from index
            // 0. A leading 0 draws no bar and adds no advance in DrawChar, so these patterns begin
            // with a space. Left-half digits use keys 0x00 to 0x19, right-half digits use ASCII
            // keys, and the supplement uses 0xf0 to open and 0xf1 between digits.
            symbolsData[(char)0x00] = new BarcodeSymbolData((char)0x00, 0, new byte[] { 0, 3, 2, 1, 1 });
            symbolsData[(char)0x01] = new BarcodeSymbolData((char)0x01, 1, new byte[] { 0, 2, 2, 2, 1 });
            symbolsData[(char)0x02] = new BarcodeSymbolData((char)0x02, 2, new byte[] { 0, 2, 1, 2, 2 });
            symbolsData[(char)0x03] = new BarcodeSymbolData((char)0x03, 3, new byte[] { 0, 1, 4, 1, 1 });
            symbolsData[(char)0x04] = new BarcodeSymbolData((char)0x04, 4, new byte[] { 0, 1, 1, 3, 2 });
            symbolsData[(char)0x05] = new BarcodeSymbolData((char)0x05, 5, new byte[] { 0, 1, 2, 3, 1 });
            symbolsData[(char)0x06] = new BarcodeSymbolData((char)0x06, 6, new byte[] { 0, 1, 1, 1, 4 });
            symbolsData[(char)0x07] = new BarcodeSymbolData((char)0x07, 7, new byte[] { 0, 1, 3, 1, 2 });
            symbolsData[(char)0x08] = new BarcodeSymbolData((char)0x08, 8, new byte[] { 0, 1, 2, 1, 3 });
            symbolsData[(char)0x09] = new BarcodeSymbolData((char)0x09, 9, new byte[] { 0, 3, 1, 1, 2 });
            symbolsData[(char)0x10] = new BarcodeSymbolData((char)0x10, 0, new byte[] { 0, 1, 1, 2, 3 });
            symbolsData[(char)0x11] = new BarcodeSymbolData((char)0x11, 1, new byte[] { 0, 1, 2, 2, 2 });
            symbolsData[(char)0x12] = new BarcodeSymbolData((char)0x12, 2, new byte[] { 0, 2, 2, 1, 2 });
            symbolsData[(char)0x13] = new BarcodeSymbolData((char)0x13, 3, new byte[] { 0, 1, 1, 4, 1 });
            symbolsData[(char)0x14] = new BarcodeSymbolData((char)0x14, 4, new byte[] { 0, 2, 3, 1, 1 });
            symbolsData[(char)0x15] = new BarcodeSymbolData((char)0x15, 5, new byte[] { 0, 1, 3, 2, 1 });
            symbolsData[(char)0x16] = new BarcodeSymbolData((char)0x16, 6, new byte[] { 0, 4, 1, 1, 1 });
            symbolsData[(char)0x17] = new BarcodeSymbolData((char)0x17, 7, new byte[] { 0, 2, 1, 3, 1 });
            symbolsData[(char)0x18] = new BarcodeSymbolData((char)0x18, 8, new byte[] { 0, 3, 1, 2, 1 });
            symbolsData[(char)0x19] = new BarcodeSymbolData((char)0x19, 9, new byte[] { 0, 2, 1, 1, 3 });
            symbolsData[(char)('0')] = new BarcodeSymbolData((char)('0'), 0, new byte[] { 3, 2, 1, 1 });
            symbolsData[(char)('1')] = new BarcodeSymbolData((char)('1'), 1, new byte[] { 2, 2, 2, 1 });
            symbolsData[(char)('2')] = new BarcodeSymbolData((char)('2'), 2, new byte[] { 2, 1, 2, 2 });
            symbolsData[(char)('3')] = new BarcodeSymbolData((char)('3'), 3, new byte[] { 1, 4, 1, 1 });
            symbolsData[(char)('4')] = new BarcodeSymbolData((char)('4'), 4, new byte[] { 1, 1, 3, 2 });
            symbolsData[(char)('5')] = new BarcodeSymbolData((char)('5'), 5, new byte[] { 1, 2, 3, 1 });
            symbolsData[(char)('6')] = new BarcodeSymbolData((char)('6'), 6, new byte[] { 1, 1, 1, 4 });
            symbolsData[(char)('7')] = new BarcodeSymbolData((char)('7'), 7, new byte[] { 1, 3, 1, 2 });
            symbolsData[(char)('8')] = new BarcodeSymbolData((char)('8'), 8, new byte[] { 1, 2, 1, 3 });
            symbolsData[(char)('9')] = new BarcodeSymbolData((char)('9'), 9, new byte[] { 3, 1, 1, 2 });
            symbolsData[(char)0xf0] = new BarcodeSymbolData((char)0xf0, 0, new byte[] { 1, 1, 2 });
            symbolsData[(char)0xf1] = new BarcodeSymbolData((char)0xf1, 1, new byte[] { 0, 1, 1 });
            symbolsData[(char)0xfd] = new BarcodeSymbolData((char)0xfd, 0, new byte[] { 1, 1, 1 });
            symbolsData[(char)0xfe] = new BarcodeSymbolData((char)0xfe, 0, new byte[] { 0, 1, 1, 1, 1, 1 });
            symbolsData[(char)0xff] = new BarcodeSymbolData((char)0xff, 0, new byte[] { 1, 1, 1 });
        }

        protected virtual string GetFirstDigit()
        {
            // Takes the first character of the full text, including any prefix, so it is the digit
            // that chose the parity row in GetDataToEncode.
            string barcodeText = this.GetBarcodeText();
            return barcodeText.Substring(0, 1);
        }

        protected override double GetActualWidth()
        {
            double actualWidth = base.GetActualWidth();

            // Extra width is reserved only when the digits are embedded in the bars; other
            // positions rely on the base width alone.
            if (this.barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded || this.barcodeTextPosition == PdfBarcodeTextPosition.BottomEmbedded)
            {
                string firstDigit = this.GetFirstDigit();
                if (firstDigit.Length > 0)
                {
					actualWidth += this.font.GetTextWidth(firstDigit);
                }
                // Without a separate check digit, a nonempty first digit is counted twice, so a
                // first digit 5 wide adds 10.
                if (this.separateCheckDigit)
                {
                    var checkSymbols = this.GetCheckSumSymbols();
					actualWidth += this.font.GetTextWidth(new string(checkSymbols));
                }
                else
                {
                    if (firstDigit.Length > 0)
                    {
						actualWidth += this.font.GetTextWidth(firstDigit);
                    }
                }
            }

            // Added for every text position; GetSupplementWidth returns 0 when there is no
            // supplement.
            actualWidth += GetSupplementWidth();
            return actualWidth;
        }

        protected override double GetActualHeight()
        {
            // Example: yDimension 50, zero quiet zones and font size 8 give 58 for Top or Bottom,
            // 54 for the embedded positions and 50 for None.
            double actualHeight = yDimension + (QuietZoneBottom + QuietZoneTop) * xDimension;

            if (this.barcodeTextPosition != PdfBarcodeTextPosition.None)
            {
                double textHeight = this.font.Size;
                if (this.barcodeTextPosition == PdfBarcodeTextPosition.Top || this.barcodeTextPosition == PdfBarcodeTextPosition.Bottom)
                {
                    actualHeight += textHeight;
                }

                if (this.barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded || this.barcodeTextPosition == PdfBarcodeTextPosition.BottomEmbedded)
                {
                    actualHeight += textHeight / 2;
                }
            }

            return actualHeight;
        }

        protected internal override char[] GetCheckSumSymbols()
        {
            // Passes the instance data; the overload adds the prefix, so the check digit covers it
            // too.
            return GetCheckSumSymbols(data);
        }

        /// <summary>
        /// Weights alternate 3, 1, 3 starting from the rightmost digit, and each character is
        /// reduced by 48, so digits are expected as ASCII. Example: "1234567" sums to
        /// 21+6+15+4+9+2+3 = 60, giving '0'; "12" sums to 6+1 = 7, giving '3'. The result always
        /// holds one character.
        /// </summary>
        protected char[] GetCheckSumSymbols(string data)
        {
            char[] symbols = new char[1];
            int sum = 0;
            bool isOdd = true;
            string fullData = GetDataPrefix() + data;
            for (int i = fullData.Length - 1; i >= 0; i--)
            {
                int power = isOdd ? 3 : 1;
                int digit = fullData[i] - 48;
                sum += digit * power;
                isOdd = !isOdd;
            }
            // A sum that is a multiple of 10 must give '0'; the general formula would yield 10 and
            // a character past '9'.
            if (sum % 10 == 0)
            {
                symbols[0] = (char)0x30;
            }
            else
            {
                symbols[0] = (char)(0x30 + (10 - sum % 10));
            }

            return symbols;
        }

        protected override string GetBarcodeText()
        {
            char[] checkSumSymbols = null;
            string checkSumData = "";
            // With checksums disabled the text is just the prefix and data, and no digit is
            // appended.
            if (this.enableCheckSum)
            {
                checkSumSymbols = this.GetCheckSumSymbols();
                for (int i = 0; i < checkSumSymbols.Length; i++)
                {
                    checkSumData += checkSumSymbols[i];
                }
            }

            return GetDataPrefix() + data + checkSumData;
        }

        /// <summary>
        /// Whatever this returns is placed at the start of the text, and so is both encoded and
        /// counted in the check digit.
        /// </summary>
        protected virtual string GetDataPrefix()
        {            
            return "";
        }

        protected override string GetBarcodeSymbols()
        {
            //add start symbol
            string startSymbol = this.startSymbol == (char)0 || !showStartStopCharacters ? "" : new string(this.startSymbol, 1);
            //add stop symbol
            string stopSymbol = this.stopSymbol == (char)0 || !showStartStopCharacters ? "" : new string(this.stopSymbol, 1);

            // Encoding starts from the full text, so the check digit is encoded as well. For 13
            // characters the result has 15 symbols: start, six left, middle, six right and stop.
            // Render relies on this to find the middle at index 7.
            string fullData = GetBarcodeText();
            string baseSymbols = startSymbol + GetDataToEncode(fullData) + stopSymbol;
            return baseSymbols;
        }

        protected override string GetDataToEncode(string originalData)
        {
            StringBuilder builder = new StringBuilder();
            // The first character is never encoded as bars; it only chooses the parity row.
            int firstDigit = originalData[0] - '0';
            byte[] parity = parityMapping[firstDigit];
            // For 13 characters last is 6, so characters 1 to 6 form the left half and 7 to 12 the
            // right. Example: text starting "1234..." uses row {0,0,16,0,16,16}, so '2' becomes
            // key 0x02 and '4' becomes key 0x14.
            int last = (originalData.Length - 1) / 2;
            for (int i = 1; i <= last; i++)
            {
                int currentDigit = originalData[i] - '0';
                currentDigit += parity[i - 1];
                builder.Append((char)(currentDigit));
            }

            builder.Append(middleSymbol);
            // Right-half digits stay ASCII, which selects the '0' to '9' patterns.
            builder.Append(originalData.Substring(last + 1));

            return builder.ToString();
        }

        /// <summary>
        /// The calculation depends on the number of digits encoded in the number
        /// </summary>
        private int GetSupplementOptionsCount()
        {
            // For two digits the result is the value mod 4: "34" gives 2. For five digits it is
            // three times the 1st, 3rd and 5th digits plus nine times the 2nd and 4th, mod 10:
            // "52495" gives 3×14 + 9×11 = 141, so 1. Other lengths give 0, and a null supplement
            // throws, so callers check first.
            int k = 0;
            if (this.supplement.Length == 2)
            {
                int supplementIntegerValue = Int32.Parse(this.supplement);
                k = supplementIntegerValue % 4;
            }

            if (this.supplement.Length == 5)
            {
                int sum1 = this.supplement[0] - '0';
                int sum2 = this.supplement[1] - '0';
                int sum3 = this.supplement[2] - '0';
                int sum4 = this.supplement[3] - '0';
                int sum5 = this.supplement[4] - '0';
                int sum3_5 = (sum1 + sum3 + sum5) * 3;
                int sum2_4 = (sum2 + sum4) * 9;
                k = (sum3_5 + sum2_4) % 10;
            }
            return k;
        }

        private string RenderSupplementNumber()
        {
            StringBuilder builder = new StringBuilder();
            // The sequence is 0xf0, then each digit shifted by its parity entry, with 0xf1 between
            // digits. Two digits produce 4 symbols and five produce 10.
            builder.Append((char)(0xf0));
            int k = GetSupplementOptionsCount();
            // The row is chosen by length because the two tables differ in size and row width.
            byte[] kthParity = this.supplement.Length == 2 ? supplementParityMapping[k] : supplementParityMappingFiveDigits[k];
            for (int i = 0; i < supplement.Length; i++)
            {
                int currentDigit = supplement[i] - '0';
                currentDigit += kthParity[i];
                builder.Append((char)(currentDigit));
                if (i != this.supplement.Length - 1)
                {
                    builder.Append((char)(0xf1));
                }
            }

            return builder.ToString();
        }

        private double GetSupplementWidth()
        {
            // Sums each supplement symbol's width at one module times xDimension, then adds the
            // delimiter and the right quiet zone. The result is 0 when there is no supplement.
            double supplementWidth = 0;
            if (this.supplement != null && this.supplement.Length > 0)
            {
                string supplementNumber = RenderSupplementNumber();
                for (int i = 0; i < supplementNumber.Length; i++)
                {
                    BarcodeSymbolData supplementDataBuilder = symbolsData[supplementNumber[i]];
                    supplementWidth += supplementDataBuilder.GetWidth(1) * xDimension;
                }

                supplementWidth += supplementDelimiter * xDimension + QuietZoneRight * xDimension;
            }
            return supplementWidth;
        }

        protected internal override void Render()
        {
            double rX = this.xDimension;
            double xY = this.yDimension;
            double actualHeight = this.GetActualHeight();
            double totalWidth = this.Width;
            double textWidth = 0;
            double textHeight = 0;
            string barcodeText = this.GetBarcodeText();
            textWidth = this.font.GetTextWidth(barcodeText);
			textHeight = this.font.Size;

            // Positions other than the embedded ones hand bars and text to the base renderer and
            // only add the supplement here.
            if (this.barcodeTextPosition != PdfBarcodeTextPosition.TopEmbedded && this.barcodeTextPosition != PdfBarcodeTextPosition.BottomEmbedded)
            {
                base.Render();
                RenderSupplement(actualHeight - (QuietZoneBottom + QuietZoneTop) * rX, textHeight);
                return;
            }
            string barcodeSymbols = this.GetBarcodeSymbols();
            double barcodeWidth = this.GetBarcodeWidth();
            // A zero bar width returns before anything is drawn, including the background and the
            // supplement.
            if (barcodeWidth == 0)
            {
                return;
            }

            // barTop is absolute, while x below is relative to this.left because DrawChar adds
            // this.left itself.
            double barTop = this.top + QuietZoneTop * rX;
            if (this.backgroundColor != null)
            {
                // The background covers the whole box, quiet zones included, and is drawn first so
                // the bars paint over it.
                this.renderer.DrawBar(this.left, this.top, totalWidth, actualHeight, this.backgroundColor);
            }

            // From here on actualHeight is the height between the quiet zones, used for the text
            // boxes.
            actualHeight -= (QuietZoneBottom + QuietZoneTop) * rX;
            var firstDigitWidth = this.font.GetTextWidth(this.GetFirstDigit());
            double checkSumFirstDigitWidth = 0;
            char[] checkSumSymbols;
            if (this.separateCheckDigit)
            {
                checkSumSymbols = this.GetCheckSumSymbols();
				checkSumFirstDigitWidth = this.font.GetTextWidth(new string(checkSumSymbols));
            }
            // Bars begin after the left quiet zone and the first digit's text, which
            // GetActualWidth reserved.
            double x = firstDigitWidth + QuietZoneLeft * rX;
            double barWidth = 0;
            double barHeight = 0;
            double embeddedTextHeight = 0;

            for (int i = 0; i < barcodeSymbols.Length; i++)
            {
                // The start and stop symbols, and with splitData the middle symbol at index
                // Length/2 (7 of 15 for EAN-13, 5 of 11 for EAN-8), stay full height. The others
                // lose half a text height to make room for the digits.
                if (i == 0 || i == barcodeSymbols.Length - 1 || (this.splitData && i == barcodeSymbols.Length / 2))
                {
                    barHeight = 0;
                }
                else
                {
                    barHeight = textHeight / 2;
                }

                // With TopEmbedded the bars are shifted down instead: short bars by a full text
                // height and full-height bars by half. Both then end at barTop + yDimension +
                // textHeight/2.
                if (this.barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded)
                {
                    embeddedTextHeight = barHeight + textHeight / 2;
                }

                barWidth = this.DrawChar(barcodeSymbols[i], x, barTop + embeddedTextHeight, xY - barHeight, rX);
                x += barWidth;
            }

            var firstDigitTextAlign = this.barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;
            if (firstDigitWidth > 0)
            {
                // On the shared baseline the digit box spans the whole height; otherwise it is
                // inset to line up with the shortened bars.
                double y = this.firstDigitOnSameBaseline ? barTop : barTop + textHeight / 2;
                double height = this.firstDigitOnSameBaseline ? actualHeight : actualHeight - textHeight;
				this.renderer.DrawText(this.GetFirstDigit(), this.font, this.left + QuietZoneLeft * rX, y, firstDigitWidth, height, firstDigitWidth, PdfStringHorizontalAlign.Left, firstDigitTextAlign, this.textColor, null);                
            }

            // Three modules, the same as the three elements of the start symbol, so the first text
            // block begins where the left-half digits do.
            double supplementDivide = 3 * rX;
            if (this.splitData)
            {
                // Skips the first character of the text when it was already drawn as the leading
                // digit; it is 0 for EAN-8.
                int increment = firstDigitWidth > 0 ? 1 : 0;
                // For EAN-13, 7 × 6 = 42 modules per block; the blocks show text characters 1 to 6
                // and 7 to 12.
                double encodedWidth = digitModuleCount * rX * groupEncodeCount;
                string firstBlock = barcodeText.Substring(increment, groupDisplayCount);
                textWidth = this.font.GetTextWidth(firstBlock);
				this.renderer.DrawText(firstBlock, this.font, this.left + QuietZoneLeft * rX + firstDigitWidth + supplementDivide, barTop, encodedWidth, actualHeight, textWidth, firstDigitTextAlign, this.textColor, null);

                string lastBlock = barcodeText.Substring(groupDisplayCount + increment);
                // A separately drawn check digit is removed from the last block so it is not shown
                // twice.
                if (this.separateCheckDigit)
                {
                    lastBlock = lastBlock.Substring(0, lastBlock.Length - 1);
                }

                textWidth = this.font.GetTextWidth(lastBlock);
				// The second block starts one block width plus four modules after the first.
				this.renderer.DrawText(lastBlock, this.font, this.left + QuietZoneLeft * rX + firstDigitWidth + supplementDivide + encodedWidth + supplementDivide + rX, barTop, encodedWidth, actualHeight, textWidth, firstDigitTextAlign, this.textColor, null);
            }
            else
            {

                // One block as wide as requiredLength[0] digits plus three modules, with the
                // leading digit and any separate check digit removed from the text.
                textWidth = digitModuleCount * rX * requiredLength[0] + supplementDivide;
                string leftBlock = barcodeText;
                if (firstDigitWidth > 0)
                {
                    leftBlock = leftBlock.Substring(1);
                }

                if (this.separateCheckDigit)
                {
                    leftBlock = leftBlock.Substring(0, leftBlock.Length - 1);
                }

				this.renderer.DrawText(leftBlock, this.font, this.left + QuietZoneLeft * rX + firstDigitWidth + 1 + supplementDivide, barTop, textWidth, actualHeight, textWidth, firstDigitTextAlign, this.textColor, null);
            }

            if (this.separateCheckDigit)
            {
                var checkDigitTextAlign = this.barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;
                // The check digit box starts at the base width less both quiet zones, measured
                // from after the first digit, and its text is right-aligned in a box exactly as
                // wide as that text.
                double charDivide = base.GetActualWidth() - (QuietZoneLeft + QuietZoneRight) * rX;
                string checkDataString = barcodeText.Substring(barcodeText.Length - 1);
				this.renderer.DrawText(checkDataString, this.font, this.left + QuietZoneLeft * rX + firstDigitWidth + charDivide, barTop + textHeight / 2, checkSumFirstDigitWidth, actualHeight - textHeight, checkSumFirstDigitWidth, PdfStringHorizontalAlign.Right, checkDigitTextAlign, this.textColor, null);
            }

            RenderSupplement(actualHeight - (QuietZoneBottom + QuietZoneTop) * rX, textHeight);
        }

        internal override double DrawChar(char currentSymbol, double left, double top, double height, double xDimension)
        {
            int multiplier = 1;
            double offset = 0;
            // offsetWidth is subtracted from each bar's width and added to or subtracted from each
            // advance, with the sign flipping after every nonzero element. The two listed symbol
            // groups start with opposite signs; other symbols get no offset.
            switch (currentSymbol)
            {
                case (char)0x01:
                case (char)0x02:
                case (char)0x17:
                case (char)0x18:
                case (char)('7'):
                case (char)('8'):
                    offset = barWidthOffset;
                    multiplier = -1;
                    break;
                case (char)0x07:
                case (char)0x08:
                case (char)0x11:
                case (char)0x12:
                case (char)('1'):
                case (char)('2'):
                    offset = -barWidthOffset;
                    multiplier = 1;
                    break;
                default:
                    break;
            }

            // When the lookup yields null, nothing is drawn and the method returns 0.
            BarcodeSymbolData builder = symbolsData[currentSymbol];
            double dest = left;
            // left becomes absolute here, while dest keeps the relative start, so the return value
            // is the distance advanced.
            left = this.left + left;
            if (builder != null)
            {
                double offsetWidth = xDimension * offset;
                int length = builder.Elements.Length;
                for (int i = 0; i < length; i++)
                {
                    // Even indexes are bars. Each bar is narrowed by barWidthReduction and shifted
                    // right by half of it to stay centred, and a bar that would get no width is
                    // skipped while its element still advances the position.
                    if (i % 2 == 0 && builder.Elements[i] * xDimension - barWidthReduction > 0)
                    {
                        this.renderer.DrawBar(left + barWidthReduction / 2, top, builder.Elements[i] * xDimension - barWidthReduction - offsetWidth, height, this.barColor);
                    }

                    // Zero elements neither move the position nor flip the sign, so a leading 0
                    // makes index 1 act as the first space.
                    if (builder.Elements[i] > 0)
                    {
                        left += builder.Elements[i] * xDimension + multiplier * offsetWidth;
                        multiplier *= -1;
                    }
                }
            }

            return left - this.left - dest;
        }

        private void RenderSupplement(double barcodeHeight, double textHeight)
        {
            if (this.supplement != null && this.supplement.Length > 0)
            {
                double rX = xDimension;
                double rY = supplementYDimension;
                // The supplement's total height is its bar height plus a text line when text is
                // shown.
                double sH = rY;
                if (this.supplementTextPosition != PdfBarcodeTextPosition.None)
                {
                    sH += textHeight;
                }

                // The width excludes the delimiter but keeps the right quiet zone, so left = Width
                // - width places the last supplement bar QuietZoneRight modules before the right
                // edge.
                double width = GetSupplementWidth() - supplementDelimiter * rX;
                double left = this.Width - width;
                double barWidth = 0;
                // The supplement block is centred vertically within barcodeHeight, below the top
                // quiet zone.
                double barTop = this.top + QuietZoneTop * rX + (barcodeHeight - sH) / 2;
                double addedTop = barTop;
                // Text on top pushes the bars down by one text height; bottom text sits under the
                // bars within sH.
                if (this.supplementTextPosition == PdfBarcodeTextPosition.Top || this.supplementTextPosition == PdfBarcodeTextPosition.TopEmbedded)
                {
                    addedTop += textHeight;
                }

                string symbolsData = RenderSupplementNumber();
                for (int i = 0; i < symbolsData.Length; i++)
                {
                    barWidth = DrawChar(symbolsData[i], left, addedTop, rY, rX);
                    left += barWidth;
                }

                if (this.supplementTextPosition != PdfBarcodeTextPosition.None)
                {
                    var textAlign = (supplementTextPosition == PdfBarcodeTextPosition.TopEmbedded || supplementTextPosition == PdfBarcodeTextPosition.Top) ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;
                    double textW = font.GetTextWidth(supplement);
					// The text box covers the supplement width and the full sH, aligned to the top
					// or bottom to match the text position.
					this.renderer.DrawText(supplement, this.font, this.left + this.Width - width, barTop, width, sH, textW, textAlign, this.textColor, null);
                }
            }
        }
    }
}
