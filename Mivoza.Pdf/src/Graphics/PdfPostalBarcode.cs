/*
 * Draws a height-modulated barcode. Render works out the bar area: the control height minus the
 * quiet zones, and when text is shown also the font size plus one unit, with the bars moved down
 * when the text goes on top. It then paints the background, walks the encoded symbols left to
 * right through DrawChar adding the intercharacter gap after each, and draws the text last.
 * DrawChar draws one single-module bar per pattern element, with its vertical extent chosen by the
 * element value, and returns the width it used so the caller can advance.
 */
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Height-modulated bars of one module width, separated by one module of space. Each pattern
    /// value selects the bar's vertical extent.
    /// </summary>
    public abstract class PdfPostalBarcode : Pdf1DBarcode
    {
        public PdfPostalBarcode()
        {
        }

        public PdfPostalBarcode(string data)
            : base(data)
        {
        }

        protected override void Initialize()
        {
            // Only the check sum is switched on here. No symbol table is filled in this class.
            this.enableCheckSum = true;
        }

        protected internal override void Render()
        {
            string barcodeSymbols = this.GetBarcodeSymbols();
            double barcodeWidth = this.GetBarcodeWidth();
            // Returning here comes before the background fill, so a zero-width encoding leaves the
            // area untouched.
            if (barcodeWidth == 0)
            {
                return;
            }

            double textWidth = 0;
            double textHeight = 0;
            // Despite its name this is the whole control height. For example, Height 40 with quiet
            // zones of 1 and 1 and xDimension 2 gives a bar height of 36, or 36 - 8 - 1 = 27 with
            // an 8-point font.
            double topMargin = this.Height;

            double barHeight = topMargin - (QuietZoneBottom + QuietZoneTop) * xDimension;
            double totalWidth = this.Width;
            double barTop = this.top + QuietZoneTop * xDimension;
            string barcodeText = this.GetBarcodeText();
            if (this.barcodeTextPosition != PdfBarcodeTextPosition.None)
            {
                textWidth = this.font.GetTextWidth(barcodeText);
                textHeight = this.font.Size;
                // One extra unit of spacing separates the bars from the text.
                barHeight = barHeight - textHeight - 1;

                if (this.barcodeTextPosition == PdfBarcodeTextPosition.Top || this.barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded)
                {
                    barTop = barTop + textHeight + 1;
                }
            }

            if (this.backgroundColor != null)
            {
                this.renderer.DrawBar(this.left, this.top, totalWidth, topMargin, this.backgroundColor);
            }

            // x is relative to this.left, because DrawChar adds this.left itself.
            double x = QuietZoneLeft * xDimension;
            for (int i = 0; i < barcodeSymbols.Length; i++)
            {
                double barWidth = this.DrawChar(barcodeSymbols[i], x, barTop, barHeight, xDimension);
                x += barWidth + intercharacterGapSize * xDimension;
            }

            if (this.barcodeTextPosition != PdfBarcodeTextPosition.None)
            {
                var textAlign = (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded) ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;
				// The text box spans the full width and the quiet-zone-trimmed height, and the
				// vertical alignment places the text at the same edge that was reserved above.
				this.renderer.DrawText(barcodeText, this.font, this.left, this.top + QuietZoneTop * xDimension, this.Width, topMargin - (QuietZoneBottom + QuietZoneTop) * xDimension, textWidth, textAlign, this.textColor, this.backgroundColor);
            }
        }

        internal override double DrawChar(char currentSymbol, double left, double top, double height, double xDimension)
        {
            // Entries must be SingleWidthBarcodeSymbolData, because an entry of any other type
            // makes this cast throw. A null entry passes the cast and draws nothing, giving a
            // width of 0.
            var builder = (SingleWidthBarcodeSymbolData)symbolsData[currentSymbol];
            double dest = left;
            left = this.left + left;
            if (builder != null)
            {
                for (int i = 0; i < builder.Elements.Length; i++)
                {
                    // Value 1 is the lower half, 2 is full height, and 3 is the top five eighths.
                    // Value 0 is the middle quarter and 6 is the lower five eighths. Other values
                    // leave a gap.
                    if (builder.Elements[i] == 1)
                    {
                        // Half of barWidthReduction shifts the bar right, so the narrowed bar
                        // stays centred in its module.
                        this.renderer.DrawBar(left + barWidthReduction / 2, top + height / 2, xDimension - barWidthReduction, height / 2, this.barColor);
                    }

                    if (builder.Elements[i] == 2)
                    {
                        this.renderer.DrawBar(left + barWidthReduction / 2, top, xDimension - barWidthReduction, height, this.barColor);
                    }

                    if (builder.Elements[i] == 3)
                    {
                        this.renderer.DrawBar(left + barWidthReduction / 2, top, xDimension - barWidthReduction, 5 * height / 8, this.barColor);
                    }

                    if (builder.Elements[i] == 0)
                    {
                        this.renderer.DrawBar(left + barWidthReduction / 2, top + 3 * height / 8, xDimension - barWidthReduction, height / 4, this.barColor);
                    }

                    if (builder.Elements[i] == 6)
                    {
                        this.renderer.DrawBar(left + barWidthReduction / 2, top + 3 * height / 8, xDimension - barWidthReduction, 5 * height / 8, this.barColor);
                    }

                    left += xDimension;
                    // The spacing module is skipped after the last bar, so the character gap comes
                    // only from intercharacterGapSize.
                    if (i != builder.Elements.Length - 1)
                    {
                        left += xDimension;
                    }
                }
            }

            // Each element takes one module plus one spacing module, except the last. For example,
            // 5 elements consume 9 modules.
            return (left - this.left) - dest;
        }
    }
}
