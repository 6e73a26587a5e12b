/*
 * Lays out and draws a one-dimensional barcode from a per-character table of alternating bar and
 * space widths. Subclasses fill the table, the start and stop characters, the allowed characters
 * and any check characters in Initialize, which the base constructor calls after it sets the
 * defaults. GetBarcodeSymbols builds the full character sequence of start, data, check and stop
 * characters. GetBarcodeWidth measures that sequence in modules, and Render walks it with DrawChar
 * before drawing the readable text from GetBarcodeText. Widths stay in module units until they are
 * multiplied by xDimension.
 */
using System;

namespace Mivoza.Pdf.Graphics
{
    using System.Collections.Generic;
    using Mivoza.Pdf.Pcl;

    // Provides support for the rendering of the 1D barcode's.

    // This class is the base class for the 1D barcode's.
    public abstract class Pdf1DBarcode : PdfBarcode
    {
        // Fields

        protected double barWidthReduction;
        protected bool enableCheckSum;
        protected PdfFont font;
        protected PdfBarcodeTextPosition barcodeTextPosition;
        protected bool showCheckSum;
        protected bool showStartStopCharacters;
        /// <summary>
        /// Null means any data length is accepted; otherwise ValidateData accepts only a length
        /// equal to one of the entries.
        /// </summary>
        protected int[] requiredLength;
        /// <summary>
        /// The character '\0' means there is no start character, so GetBarcodeSymbols adds no
        /// prefix; stopSymbol follows the same rule for the suffix.
        /// </summary>
        protected char startSymbol;
        protected char stopSymbol;
        /// <summary>
        /// Given in modules: Render multiplies it by xDimension, and GetBarcodeWidth counts it only
        /// between characters.
        /// </summary>
        protected double intercharacterGapSize;
        /// <summary>
        /// ValidateData accepts only these characters in the data; start and stop characters are
        /// added later by GetBarcodeSymbols, so they need not be listed.
        /// </summary>
        protected string allowedSymbols;
        /// <summary>
        /// Needs an entry for every character GetBarcodeSymbols can produce, because DrawChar and
        /// GetCharWidth use the dictionary indexer, which throws KeyNotFoundException for a missing
        /// key.
        /// </summary>
        internal Dictionary<char, BarcodeSymbolData> symbolsData;

        // Constructors


        // Initializes a new instance of the Pdf1DBarcode class.
        public Pdf1DBarcode()
        {
            enableCheckSum = false;
            xDimension = 0.864f;
            font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            barcodeTextPosition = PdfBarcodeTextPosition.Bottom;
            showCheckSum = false;
            showStartStopCharacters = true;
            intercharacterGapSize = 1;
            QuietZones.Left = QuietZones.Right = 2;
            requiredLength = null;
            startSymbol = '\0';
            stopSymbol = '\0';
            allowedSymbols = "";
            // Must be created before Initialize runs, because subclass Initialize methods fill it
            // through SymbolsData.
            symbolsData = new Dictionary<char, BarcodeSymbolData>();
            barWidthReduction = 0;

            // Called last so that a subclass's Initialize overrides the defaults above, as
            // PdfCode11Barcode does with enableCheckSum; it runs before any subclass constructor
            // body.
            Initialize();
        }

        // Initializes a new instance of the Pdf1DBarcode class by using the specified data to encode.
        public Pdf1DBarcode(string data)
            : this()
        {
            Data = data;
        }

        // Methods

        // EnableCheckSum


        // Gets or sets a value indicating if the barcode should contain the check sum.
        public bool EnableCheckSum
        {
            get
            {
                return enableCheckSum;
            }
            // This class never reads the flag itself; only a subclass's GetCheckSumSymbols acts on
            // it.
            set
            {
                enableCheckSum = value;
            }
        }

        // Font


        // Gets or sets the text font.
        public PdfFont Font
        {
            get
            {
                return font;
            }
            set
            {
                font = value;
            }
        }

        // BarcodeTextPosition


        // Gets or sets the text position.
        public PdfBarcodeTextPosition BarcodeTextPosition
        {
            get
            {
                return barcodeTextPosition;
            }
            set
            {
                barcodeTextPosition = value;
            }
        }

        // ShowCheckSum


        // Gets or sets a value indicating if the symbol check sum should be shown in the barcode text.
        public bool ShowCheckSum
        {
            get
            {
                return showCheckSum;
            }
            set
            {
                showCheckSum = value;
            }
        }

        internal int[] RequiredLength
        {
            get
            {
                return requiredLength;
            }
            set
            {
                requiredLength = value;
            }
        }

        internal char StartSymbol
        {
            get
            {
                return startSymbol;
            }
            set
            {
                startSymbol = value;
            }
        }

        internal char StopSymbol
        {
            get
            {
                return stopSymbol;
            }
            set
            {
                stopSymbol = value;
            }
        }

        internal double IntercharacterGapSize
        {
            get
            {
                return intercharacterGapSize;
            }
            set
            {
                intercharacterGapSize = value;
            }
        }

        internal string AllowedSymbols
        {
            get
            {
                return allowedSymbols;
            }
            set
            {
                allowedSymbols = value;
            }
        }

        internal Dictionary<char, BarcodeSymbolData> SymbolsData
        {
            get
            {
                return symbolsData;
            }

            set
            {
                symbolsData = value;
            }
        }

        protected override void Initialize()
        {
        }

        // Methods

        // GetActualWidth

        protected override double GetActualWidth()
        {
            // GetBarcodeWidth already includes the left and right quiet zones, so 23 modules at an
            // xDimension of 0.5 give 11.5.
            return GetBarcodeWidth() * xDimension;
        }

        // GetActualHeight

        protected override double GetActualHeight()
        {
            double result = yDimension + (QuietZoneTop + QuietZoneBottom) * xDimension;

            // Only Top and Bottom reserve a line for text; the embedded positions draw text over
            // the bars, and None draws no text, so neither adds height.
            if (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.Bottom)
            {
                if (font != null)
                {
                    result += font.Size;
                }
            }

            return result;
        }

        // Methods


        // ValidateData
        protected internal override bool ValidateData(string rawData)
        {
            // Null or empty data is accepted as valid.
            if (rawData == null || rawData.Length == 0)
            {
                return true;
            }

            for (int i = 0; i < rawData.Length; i++)
            {
                if (allowedSymbols.IndexOf(rawData[i]) == -1)
                {
                    return false;
                }
            }

            // With lengths 6 and 8, data of 7 characters fails even when every character is
            // allowed.
            if (requiredLength != null)
            {
                for (int i = 0; i < requiredLength.Length; i++)
                {
                    if (rawData.Length == requiredLength[i])
                    {
                        return true;
                    }
                }

                return false;
            }

            return true;
        }

        // Render
        protected internal override void Render()
        {
            string barcodeSymbols = GetBarcodeSymbols();
            double barcodeWidth = GetBarcodeWidth() * xDimension;

            // A width of zero makes Render return before anything is drawn, including the
            // background.
            if (barcodeWidth == 0)
            {
                return;
            }

            double textWidth = 0;
            double textHeight = 0;

            double height = Height;
            double width = Width;
            double top = this.top + QuietZoneTop * xDimension;
            string barcodeText = GetBarcodeText();

            // Whenever the text position is not None, font must be non-null, because its width and
            // size are read here.
            if (barcodeTextPosition != Graphics.PdfBarcodeTextPosition.None)
            {
                textWidth = font.GetTextWidth(barcodeText);
                textHeight = font.Size;
            }

            if (backgroundColor != null)
            {
                renderer.DrawBar(left, this.top, width, height, backgroundColor);
            }

            // From here on, height is the area inside the top and bottom quiet zones, which the
            // bars and the text share.
            height -= (QuietZoneTop + QuietZoneBottom) * xDimension;
            double barcodeHeight = height;

            if (barcodeTextPosition != Graphics.PdfBarcodeTextPosition.None)
            {
                if (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.Bottom)
                {
                    // With 30 units inside the quiet zones and a 10-point font, the bars are 19
                    // high; the extra 1 leaves a gap between the bars and the text.
                    barcodeHeight = height - textHeight - 1;

                    if (barcodeTextPosition == PdfBarcodeTextPosition.Top)
                    {
                        // For Top, the bars move down by the same amount so that the text sits
                        // above them; for Bottom, the bars keep their top and the text uses the
                        // space below.
                        top = top + textHeight + 1;
                    }
                }
            }

            // The x position is relative to the barcode's left edge, because DrawChar adds
            // this.left itself; top, in contrast, is passed as an absolute position.
            double x = QuietZoneLeft * xDimension;

            for (int i = 0; i < barcodeSymbols.Length; i++)
            {
                double barCharacterWidth = DrawChar(barcodeSymbols[i], x, top, barcodeHeight, xDimension);

                // A gap follows every character, including the last one; it only advances x, so
                // nothing is drawn for it.
                x = x + barCharacterWidth + intercharacterGapSize * xDimension;
            }

            if (barcodeTextPosition != Graphics.PdfBarcodeTextPosition.None)
            {
                // TopEmbedded also aligns the text to the top, and every other position that is
                // not None aligns it to the bottom.
                PdfStringVerticalAlign textVerticalAlign = (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded) ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;

                // The text box spans the scaled barcode width, quiet zones included, and the full
                // height inside the quiet zones; textWidth is passed so the renderer can place the
                // string.
                renderer.DrawText(barcodeText, font, left, this.top + QuietZoneTop * xDimension, barcodeWidth, height, textWidth, textVerticalAlign, textColor, backgroundColor);
            }
        }

        internal override double DrawChar(char symbol, double left, double top, double height, double xDimension)
        {
            BarcodeSymbolData symbolData = symbolsData[symbol];
            var adjustX = left;

            left = this.left + left;

            if (symbolData != null)
            {
                for (int codeElementIndex = 0; codeElementIndex < symbolData.Elements.Length; codeElementIndex++)
                {
                    // Even indices are bars and odd indices are spaces. Each bar is narrowed by
                    // barWidthReduction, split evenly on both sides, and is skipped when no width
                    // would remain. For example, elements 2, 1, 1 at an xDimension of 0.5 with a
                    // reduction of 0.2 draw a 0.8 bar at offset 0.1, skip 0.5, and then draw a 0.3
                    // bar at offset 1.6.
                    if (codeElementIndex % 2 == 0 && symbolData.Elements[codeElementIndex] * xDimension - barWidthReduction > 0)
                    {
                        renderer.DrawBar(left + barWidthReduction / 2, top, symbolData.Elements[codeElementIndex] * xDimension - barWidthReduction, height, barColor);
                    }

                    left += symbolData.Elements[codeElementIndex] * xDimension;
                }
            }

            // Returns the unreduced width that was walked, 2.0 in the example above, so the
            // reduction never changes the character spacing.
            return left - this.left - adjustX;
        }

        internal virtual double GetCharWidth(char symbol)
        {
            BarcodeSymbolData symbolData = symbolsData[symbol];

            // A null entry counts as zero width; GetWidth(1) sums the raw element values, so
            // elements 2, 1, 1 give 4 modules.
            if (symbolData == null)
            {
                return 0;
            }

            return symbolData.GetWidth(1);
        }

        protected internal virtual double GetBarcodeWidth()
        {
            // Two characters of 9 modules each, with a gap of 1 and quiet zones of 2, give 2 + 9 +
            // 1 + 9 + 2 = 23 modules.
            double barcodeWidth = QuietZoneLeft;
            string barcodeSymbols = GetBarcodeSymbols();

            for (int i = 0; i < barcodeSymbols.Length; i++)
            {
                barcodeWidth += GetCharWidth(barcodeSymbols[i]);

                if (i != barcodeSymbols.Length - 1)
                {
                    barcodeWidth += intercharacterGapSize;
                }
            }

            barcodeWidth += QuietZoneRight;

            return barcodeWidth;
        }

        protected char GetSymbolByValue(int checkValue)
        {
            // This is a linear scan in the dictionary's enumeration order, and the first match
            // wins. In PdfCode11Barcode both '0' and '*' carry the value 0.
            foreach (KeyValuePair<char, BarcodeSymbolData> pair in symbolsData)
            {
                if (pair.Value.Value == checkValue)
                {
                    return pair.Value.Symbol;
                }
            }

            // The character '\0' means no entry has this value; callers treat 0 as "no check
            // character".
            return (char)0;
        }

        protected internal virtual char[] GetCheckSumSymbols()
        {
            // Null means the barcode has no check characters; subclasses return their check
            // characters in encoding order.
            return null;
        }

        protected virtual string GetBarcodeSymbols()
        {
            char[] checkSumSymbols = null;
            string checkSumString = "";

            checkSumSymbols = GetCheckSumSymbols();

            if (checkSumSymbols != null)
            {
                for (int i = 0; i < checkSumSymbols.Length; i++)
                {
                    checkSumString = checkSumString + checkSumSymbols[i];
                }
            }

            // For Codabar data "12" with start 'A' and stop 'B', the result is "A12B", or "12"
            // when showStartStopCharacters is false. Check characters are encoded whenever
            // GetCheckSumSymbols returns them; showCheckSum only affects the printed text.
            string prefix = startSymbol == 0 || showStartStopCharacters == false ? "" : new string(startSymbol, 1);
            string suffix = stopSymbol == 0 || showStartStopCharacters == false ? "" : new string(stopSymbol, 1);
            string result = prefix + GetDataToEncode(data) + checkSumString + suffix;

            return result;
        }

        protected virtual string GetBarcodeText()
        {
            // Uses the raw data rather than the output of GetDataToEncode, and never includes the
            // start or stop characters.
            string result = data;
            char[] checkSumSymbols = GetCheckSumSymbols();

            if (showCheckSum == true && checkSumSymbols != null)
            {
                for (int i = 0; i < checkSumSymbols.Length; i++)
                {
                    result = result + checkSumSymbols[i];
                }
            }

            return result;
        }

        protected virtual string GetDataToEncode(string originalData)
        {
            // A hook for subclasses to transform the data before it is encoded; the printed text
            // still shows the raw data.
            return originalData;
        }
    }
}
