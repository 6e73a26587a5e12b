using System;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Code 39 (Code 3 of 9) barcode: 43 symbols plus the '*' start/stop symbol, nine elements
	/// each, three of them wide.
	/// </summary>
	public class PdfCode39Barcode : Pdf1DBarcode
	{
		protected double wideToNarrowRatio;

		public PdfCode39Barcode()
		{
		}

		public PdfCode39Barcode(string data)
			: base(data)
		{
		}

		public double WideToNarrowRatio
		{
			get { return wideToNarrowRatio; }
			set { wideToNarrowRatio = value; }
		}

		protected override void Initialize()
		{
			base.Initialize();

			// Wide elements default to three times the narrow width.
			wideToNarrowRatio = 3;
			allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
			startSymbol = '*';
			stopSymbol = '*';

			// Wide element positions (bar, space, bar ...) of each symbol, in value order.
			string[] patterns = {
				"000110100", "100100001", "001100001", "101100000", "000110001", "100110000", "001110000", "000100101", "100100100", "001100100",
				"100001001", "001001001", "101001000", "000011001", "100011000", "001011000", "000001101", "100001100", "001001100", "000011100",
				"100000011", "001000011", "101000010", "000010011", "100010010", "001010010", "000000111", "100000110", "001000110", "000010110",
				"110000001", "011000001", "111000000", "010010001", "110010000", "011010000", "010000101", "110000100", "011000100", "010101000",
				"010100010", "010001010", "000101010" };
			// The bound is inclusive, so one extra pass adds the '*' start/stop symbol. It gets
			// value 0 and its own pattern.
			for (int i = 0; i <= patterns.Length; i++)
			{
				// The value of each character is its position in allowedSymbols, so that string
				// must stay in the same order as patterns.
				char symbol = i < patterns.Length ? allowedSymbols[i] : '*';
				string pattern = i < patterns.Length ? patterns[i] : "010010100";
				byte[] elements = new byte[9];
				for (int e = 0; e < 9; e++)
				{
					// Stored widths are 3 for wide and 1 for narrow. DrawChar uses
					// wideToNarrowRatio for wide elements instead of this 3.
					elements[e] = (byte)(pattern[e] == '1' ? 3 : 1);
				}
				symbolsData[symbol] = new BarcodeSymbolData(symbol, i < patterns.Length ? i : 0, elements);
			}
		}

		protected internal override char[] GetCheckSumSymbols()
		{
			if (!enableCheckSum)
			{
				return null;
			}

			string encoded = GetDataToEncode(data);
			int sum = 0;
			for (int i = 0; i < encoded.Length; i++)
			{
				sum += symbolsData[encoded[i]].Value;
			}

			// Modulo 43 keeps the check value inside the symbol set. For example, a sum of 50
			// gives value 7.
			return new char[] { GetSymbolByValue(sum % 43) };
		}

		internal override double GetCharWidth(char symbol)
		{
			BarcodeSymbolData symbolData = symbolsData[symbol];
			// A character without symbol data contributes no width.
			return symbolData == null ? 0 : symbolData.GetWidth(wideToNarrowRatio);
		}

		internal override double DrawChar(char symbol, double left, double top, double height, double xDimension)
		{
			BarcodeSymbolData symbolData = symbolsData[symbol];
			double x = this.left + left;

			for (int i = 0; symbolData != null && i < symbolData.Elements.Length; i++)
			{
				// Even indices are bars and odd indices are spaces. Both advance x, but only bars
				// are drawn.
				double width = (symbolData.Elements[i] > 1 ? wideToNarrowRatio : 1) * xDimension;
				// barWidthReduction shrinks each bar symmetrically around its slot. A bar that
				// would become zero or negative width is skipped.
				if (i % 2 == 0 && width - barWidthReduction > 0)
				{
					renderer.DrawBar(x + barWidthReduction / 2, top, width - barWidthReduction, height, barColor);
				}
				x += width;
			}

			// Returns the horizontal advance measured from the starting position.
			return x - this.left - left;
		}
	}
}
