/*
 * Draws a digit-only barcode in which every element is either narrow or wide, with wide elements
 * scaled by WideToNarrowRatio (3.0 after Initialize). Initialize fills the digit, start and stop
 * entries. GetCharWidth reports a symbol's width using the same ratio, and DrawChar walks the
 * elements alternately as bars and gaps, returning the distance it advanced. GetCheckSumSymbols
 * can add one check digit computed from the data with alternating weights.
 */
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
	public class PdfCode25Barcode : Pdf1DBarcode
	{
		/// <summary>
		/// Multiplier applied to narrowBarWidth for any element greater than 1; Initialize sets it
		/// to 3.0, and a later change alters both GetCharWidth and DrawChar.
		/// </summary>
		protected double wideToNarrowRatio;

		public PdfCode25Barcode()
		{

		}

		public PdfCode25Barcode(string data)
			:base(data)
		{
						
		}

		public double WideToNarrowRatio
		{
			get
			{
				return this.wideToNarrowRatio;
			}
			set
			{
				this.wideToNarrowRatio = value;
			}
		}

		protected override void Initialize()
		{
			this.startSymbol = 'þ';
			this.stopSymbol = 'ÿ';
			this.allowedSymbols = "0123456789";
			// Element values are only 1 or 3; drawing treats anything above 1 as wide, so the 3 in
			// the tables is not itself a width.
			this.wideToNarrowRatio = 3.0;

			this.symbolsData['0'] = new BarcodeSymbolData('0', 0, new byte[] { 1, 1, 1, 1, 3, 1, 3, 1, 1 });
			this.symbolsData['1'] = new BarcodeSymbolData('1', 1, new byte[] { 3, 1, 1, 1, 1, 1, 1, 1, 3 });
			this.symbolsData['2'] = new BarcodeSymbolData('2', 2, new byte[] { 1, 1, 3, 1, 1, 1, 1, 1, 3 });
			this.symbolsData['3'] = new BarcodeSymbolData('3', 3, new byte[] { 3, 1, 3, 1, 1, 1, 1, 1, 1 });
			this.symbolsData['4'] = new BarcodeSymbolData('4', 4, new byte[] { 1, 1, 1, 1, 3, 1, 1, 1, 3 });
			this.symbolsData['5'] = new BarcodeSymbolData('5', 5, new byte[] { 3, 1, 1, 1, 3, 1, 1, 1, 1 });
			this.symbolsData['6'] = new BarcodeSymbolData('6', 6, new byte[] { 1, 1, 3, 1, 3, 1, 1, 1, 1 });
			this.symbolsData['7'] = new BarcodeSymbolData('7', 7, new byte[] { 1, 1, 1, 1, 1, 1, 3, 1, 3 });
			this.symbolsData['8'] = new BarcodeSymbolData('8', 8, new byte[] { 3, 1, 1, 1, 1, 1, 3, 1, 1 });
			this.symbolsData['9'] = new BarcodeSymbolData('9', 9, new byte[] { 1, 1, 3, 1, 1, 1, 3, 1, 1 });

			this.symbolsData['þ'] = new BarcodeSymbolData('þ', 0, new byte[] { 3, 1, 3, 1, 1 });
			this.symbolsData['ÿ'] = new BarcodeSymbolData('ÿ', 0, new byte[] { 3, 1, 1, 1, 3 });
		}

		/// <summary>
		/// Worked example for "1234": weights 3 and 1 alternate from the rightmost digit, 4*3 + 3*1
		/// + 2*3 + 1*1 = 22, 22 % 10 = 2, and the check digit is 10 - 2 = 8.
		/// </summary>
		protected internal override char[] GetCheckSumSymbols()
		{
			if (this.enableCheckSum == true)
			{
				char[] controlSymbols = new char[1];

                int sum = 0;

                bool multiply3 = true;
                for (int i = data.Length - 1; i >= 0; i--)
                {
                    int e = multiply3 ? 3 : 1;

                    // Subtracting 48 maps '0'..'9' to 0..9; the data is not checked here, so any
                    // other character adds an out-of-range value.
                    int code = data[i] - 48;
                    sum += code * e;
                    multiply3 = !multiply3;
                }

                // This separate case keeps a sum ending in 0 from producing 10 - 0 = 10, which
                // would not be a single digit.
                if (sum % 10 == 0)
                {
                    controlSymbols[0] = '0';
                }
                else
                {
                    controlSymbols[0] = (char)(48 + (10 - sum % 10));
                }

				return controlSymbols;
			}

			return null;
		}

		internal override double GetCharWidth(char barcodeSymbol)
		{
			BarcodeSymbolData symbol = symbolsData[barcodeSymbol];
			// An unknown character has width 0, and DrawChar likewise draws nothing for it.
			if (symbol == null)
			{
				return 0.0;
			}

            return symbol.GetWidth(wideToNarrowRatio);
		}

        internal override double DrawChar(char barcodeSymbol, double currentX, double currentY, double barHeight, double narrowBarWidth)
		{
			BarcodeSymbolData symbol = symbolsData[barcodeSymbol];

			double x = currentX;
			// The renderer gets page coordinates offset by left, while the returned width is
			// measured from the original x.
			currentX = (this.left + currentX);

			if (symbol != null)
			{
				for (int i = 0; i < symbol.Elements.Length; i++)
				{
					// Even element indexes are bars and odd ones are gaps, so every pattern begins
					// and ends with a bar.
					if (i % 2 == 0)
					{
						if (symbol.Elements[i] > 1)
						{
							// The bar is drawn narrower by barWidthReduction and shifted by half
							// of it so the loss is split on both sides, yet currentX still
							// advances by the full width.
							this.renderer.DrawBar(currentX + this.barWidthReduction / 2.0, currentY, narrowBarWidth * wideToNarrowRatio - this.barWidthReduction, barHeight, barColor);
							currentX += narrowBarWidth * wideToNarrowRatio;
						}
						else
						{
							this.renderer.DrawBar(currentX + this.barWidthReduction / 2.0, currentY, narrowBarWidth - this.barWidthReduction, barHeight, barColor);
							currentX += narrowBarWidth;
						}
                    }
                    else
                    {
                        if (symbol.Elements[i] > 1)
                        {
                            currentX += narrowBarWidth * wideToNarrowRatio;
                        }
                        else
                        {
                            currentX += narrowBarWidth;
                        }
                    }
				}
			}

			// Example for '1' with narrowBarWidth 1 and ratio 3: bars 3+1+1+1+3 = 9 and gaps
			// 1+1+1+1 = 4, so 13 is returned.
			return currentX - this.left - x;
		}
	}
}
