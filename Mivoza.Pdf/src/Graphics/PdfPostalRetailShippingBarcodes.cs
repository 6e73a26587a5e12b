/*
 * Defines postal and retail shipping barcodes as subclasses of existing linear symbologies. Each
 * Initialize sets the allowed symbols, the permitted data lengths and the checksum flags, and may
 * add symbol patterns. GetCheckSumSymbols computes the check character, GetBarcodeText builds the
 * human-readable line and GetBarcodeSymbols builds the string handed to encoding. The check
 * arithmetic subtracts '0' from each character, so it assumes digit-only data.
 */
using System;
using Mivoza.Pdf.Graphics.Text;

#pragma warning disable 1591

namespace Mivoza.Pdf.Graphics
{
	public class PdfPostNetBarcode : PdfPostalBarcode
	{
		public PdfPostNetBarcode()
		{
		}

		public PdfPostNetBarcode(string data)
			: base(data)
		{
		}

		#region Methods

		protected override void Initialize()
		{
			base.Initialize();

			// The same marker character serves as both start and stop symbol, and its pattern is
			// registered last.
			startSymbol = stopSymbol = (char)42;
			enableCheckSum = true;
			allowedSymbols = "0123456789";
			requiredLength = new int[] { 5, 9, 11 };
			// Each digit gets a five-element pattern, stored under its own character together with
			// its numeric value.
			this.symbolsData['0'] = new Pdf.Pcl.SingleWidthBarcodeSymbolData('0', 0, new byte[] { 2, 2, 1, 1, 1 });
			this.symbolsData['1'] = new Pdf.Pcl.SingleWidthBarcodeSymbolData('1', 1, new byte[] { 1, 1, 1, 2, 2 });
			this.symbolsData['2'] = new Pdf.Pcl.SingleWidthBarcodeSymbolData('2', 2, new byte[] { 1, 1, 2, 1, 2 });
			this.symbolsData['3'] = new Pdf.Pcl.SingleWidthBarcodeSymbolData('3', 3, new byte[] { 1, 1, 2, 2, 1 });
			this.symbolsData['4'] = new Pdf.Pcl.SingleWidthBarcodeSymbolData('4', 4, new byte[] { 1, 2, 1, 1, 2 });
			this.symbolsData['5'] = new Pdf.Pcl.SingleWidthBarcodeSymbolData('5', 5, new byte[] { 1, 2, 1, 2, 1 });
			this.symbolsData['6'] = new Pdf.Pcl.SingleWidthBarcodeSymbolData('6', 6, new byte[] { 1, 2, 2, 1, 1 });
			this.symbolsData['7'] = new Pdf.Pcl.SingleWidthBarcodeSymbolData('7', 7, new byte[] { 2, 1, 1, 1, 2 });
			this.symbolsData['8'] = new Pdf.Pcl.SingleWidthBarcodeSymbolData('8', 8, new byte[] { 2, 1, 1, 2, 1 });
			this.symbolsData['9'] = new Pdf.Pcl.SingleWidthBarcodeSymbolData('9', 9, new byte[] { 2, 1, 2, 1, 1 });
			this.symbolsData[(char)42] = new Pdf.Pcl.SingleWidthBarcodeSymbolData((char)42, 0, new byte[] { 2 });
		}

		protected internal override char[] GetCheckSumSymbols()
		{
			if (enableCheckSum == true)
			{
				char[] result = new char[1];

				int checksum = 0;

				// Sums the plain digit values. For "12345" the sum is 15, 15 % 10 is 5, and the
				// check digit is 10 - 5 = 5. A sum that is a multiple of 10 takes the separate
				// branch, which gives '0' instead of 10.
				for (int index = data.Length - 1; index >= 0; index--)
				{
					int number = (int)(data[index] - '0');

					checksum = checksum + number;
				}

				if (checksum % 10 == 0)
				{
					result[0] = '0';
				}
				else
				{
					result[0] = (char)('0' + (10 - (checksum % 10)));
				}

				return result;
			}

			// Returns null when checksums are disabled, so callers must check before indexing.
			return null;
		}

		#endregion
	}
}

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Code 39 barcode for six digits. Its text carries a "PZN-" prefix and a weighted mod-11 check
	/// digit.
	/// </summary>
	public class PdfPznBarcode : PdfCode39Barcode
	{
		public PdfPznBarcode()
		{
		}

		public PdfPznBarcode(string data)
		{
			Data = data;
		}

		protected override void Initialize()
		{
			base.Initialize();

			allowedSymbols = "0123456789";
			requiredLength = new int[] { 6 };
			showCheckSum = true;
		}

		protected internal override char[] GetCheckSumSymbols()
		{
			int multiplyValue = 0;

			// Weights start at 2 for the first encoded symbol and grow by one per symbol. They
			// multiply each symbol's Value from symbolsData, not the raw character.
			int weightValue = 2;

			string convertedData = GetDataToEncode(data);

			for (int index = 0; index < convertedData.Length; index++)
			{
				Pdf.Pcl.BarcodeSymbolData symbol = symbolsData[convertedData[index]];

				multiplyValue = multiplyValue + (symbol.Value * weightValue);

				weightValue = weightValue + 1;
			}

			multiplyValue = multiplyValue % 11;

			// A remainder of 10 has no single-digit symbol, so no check character is returned. A
			// value that GetSymbolByValue cannot map (it returns '\0') also yields null.
			if (multiplyValue != 10)
			{
				char checkSumChar = GetSymbolByValue(multiplyValue);

				if (checkSumChar != '\0')
				{
					char[] result = new char[1];

					result[0] = checkSumChar;

					return result;
				}
			}

			return null;
		}

		protected override string GetBarcodeSymbols()
		{
			string result = base.GetBarcodeSymbols();

			// Puts "-" at index 1, right after the first character of the base symbol string.
			result = result.Insert(1, "-");

			return result;
		}

		protected override string GetBarcodeText()
		{
			char checkSum = '\0';

			if (showCheckSum == true)
			{
				char[] checkSumChars = GetCheckSumSymbols();

				if (checkSumChars != null)
				{
					checkSum = checkSumChars[0];
				}
			}

			// The text is "PZN-" plus the raw data, with the check digit appended only when one
			// exists.
			string result = "PZN-" + data;

			if (checkSum != '\0')
			{
				result = result + checkSum;
			}

			return result;
		}
	}
}

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Code 128 C barcode for thirteen digits. It is shown as "(01)", then the data, then a mod-10
	/// check digit.
	/// </summary>
	public class PdfScc14Barcode : PdfCode128CBarcode
	{
		public PdfScc14Barcode()
		{
		}

		public PdfScc14Barcode(string data)
			: base(data)
		{
		}

		protected override void Initialize()
		{
			base.Initialize();

			allowedSymbols = "0123456789";
			requiredLength = new int[] { 13 };
			showCheckSum = true;
			enableCheckSum = true;
		}

		protected internal override char[] GetCheckSumSymbols()
		{
			if (enableCheckSum == true)
			{
				char[] result = new char[1];

				int checksum = 0;

				bool multiply = true;

				// Weights alternate 3 and 1, starting with 3 on the rightmost digit. For
				// "1234567890123" the weighted sum is 109 and 109 % 10 is 9, so the check digit is
				// 10 - 9 = 1.
				for (int index = data.Length - 1; index >= 0; index--)
				{
					int multiplyValue = (multiply == true ? 3 : 1);

					int number = (int)(data[index] - '0');

					checksum = checksum + (number * multiplyValue);

					multiply = !multiply;
				}

				if (checksum % 10 == 0)
				{
					result[0] = '0';
				}
				else
				{
					result[0] = (char)('0' + (10 - (checksum % 10)));
				}

				return result;
			}

			return null;
		}

		protected override string GetBarcodeText()
		{
			string checkSum = "";

			if (this.showCheckSum == true)
			{
				char[] checkSumChars = this.GetCheckSumSymbols();

				if (checkSumChars != null)
				{
					checkSum = new string(checkSumChars[0], 1);
				}
			}

			return "(01)" + data + checkSum;
		}

		protected override string GetBarcodeSymbols()
		{
			// Start and stop symbols are left out when they are unset ('\0') or when
			// showStartStopCharacters is false.
			string leftSecureFolders = (startSymbol == '\0' || showStartStopCharacters == false) ? "" : new string(startSymbol, 1);

			string rightSecureFolders = (stopSymbol == '\0' || showStartStopCharacters == false) ? "" : new string(stopSymbol, 1);

			string firstChar = new string('ð', 1);

			char[] checkSumChars = GetCheckSumSymbols();

			// Indexes the result directly, so this relies on enableCheckSum staying true as
			// Initialize sets it, because GetCheckSumSymbols returns null otherwise.
			string checkSumChar = new string(checkSumChars[0], 1);

			// The symbol string is the leading Code 128 character, the literal "01", the data and
			// the check digit, placed between any start and stop symbols.
			string result = leftSecureFolders + firstChar + "01" + data + checkSumChar + rightSecureFolders;

			return result;
		}
	}
}

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Adds no behaviour of its own, so everything comes from PdfRm4sccBarcode.
	/// </summary>
	public class PdfSingaporePostBarcode : PdfRm4sccBarcode
	{
		public PdfSingaporePostBarcode()
		{
		}

		public PdfSingaporePostBarcode(string data)
			: base(data)
		{
		}
	}
}

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Built like PdfScc14Barcode but for seventeen digits, with "(00)" in the text and "00" ahead
	/// of the data in the symbol string.
	/// </summary>
	public class PdfSscc18Barcode : PdfCode128CBarcode
	{
		public PdfSscc18Barcode()
		{
		}

		public PdfSscc18Barcode(string data)
			: base(data)
		{
		}

		protected override void Initialize()
		{
			base.Initialize();

			allowedSymbols = "0123456789";
			requiredLength = new int[] { 17 };
			showCheckSum = true;
			enableCheckSum = true;
		}

		protected internal override char[] GetCheckSumSymbols()
		{
			if (enableCheckSum == true)
			{
				char[] result = new char[1];

				int checksum = 0;

				bool multiply = true;

				// Same weighting as PdfScc14Barcode: 3 on the rightmost digit, then alternating
				// with 1. The check digit raises the sum to the next multiple of 10.
				for (int index = data.Length - 1; index >= 0; index--)
				{
					int multiplyValue = (multiply == true ? 3 : 1);

					int number = (int)(data[index] - '0');

					checksum = checksum + (number * multiplyValue);

					multiply = !multiply;
				}

				if (checksum % 10 == 0)
				{
					result[0] = '0';
				}
				else
				{
					result[0] = (char)('0' + (10 - (checksum % 10)));
				}

				return result;
			}

			return null;
		}

		protected override string GetBarcodeText()
		{
			string checkSum = "";

			if (this.showCheckSum == true)
			{
				char[] checkSumChars = this.GetCheckSumSymbols();

				if (checkSumChars != null)
				{
					checkSum = new string(checkSumChars[0], 1);
				}
			}

			return "(00)" + data + checkSum;
		}

		protected override string GetBarcodeSymbols()
		{
			string leftSecureFolders = (startSymbol == '\0' || showStartStopCharacters == false) ? "" : new string(startSymbol, 1);

			string rightSecureFolders = (stopSymbol == '\0' || showStartStopCharacters == false) ? "" : new string(stopSymbol, 1);

			string firstChar = new string('ð', 1);

			char[] checkSumChars = GetCheckSumSymbols();

			string checkSumChar = new string(checkSumChars[0], 1);

			string result = leftSecureFolders + firstChar + "00" + data + checkSumChar + rightSecureFolders;

			return result;
		}
	}
}

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// UPC-A drawn through the EAN encoder from eleven data digits. A leading zero is added before
	/// encoding.
	/// </summary>
	public class PdfUpcaBarcode : PdfEanBarcode
	{
		public PdfUpcaBarcode()
		{
		}

		public PdfUpcaBarcode(string data)
			: base(data)
		{
		}

		protected override void Initialize()
		{
			base.Initialize();

			separateCheckDigit = true;
			splitData = true;
			requiredLength = new int[] { 11 };
			groupEncodeCount = 6;
			groupDisplayCount = 5;
		}

		protected override string GetBarcodeText()
		{
			char[] checkSum = null;

			string checkSumString = "";

			// When checksums are disabled, the text is just the eleven data digits.
			if (enableCheckSum == true)
			{
				checkSum = GetCheckSumSymbols();

				checkSumString = checkSumString + checkSum[0];
			}

			return (data + checkSumString);
		}

		protected override string GetBarcodeSymbols()
		{
			string leftSecureFolders = (startSymbol == '\0' || showStartStopCharacters == false) ? "" : new string(startSymbol, 1);

			string rightSecureFolders = (stopSymbol == '\0' || showStartStopCharacters == false) ? "" : new string(stopSymbol, 1);

			string barcodeText = GetBarcodeText();

			// Prefixing "0" to the eleven digits and their check digit gives thirteen characters
			// for the inherited GetDataToEncode.
			string result = leftSecureFolders + GetDataToEncode("0" + barcodeText) + rightSecureFolders;

			return result;
		}
	}
}

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// UPC-E with seven digits. The check digit is computed on the expanded UPC-A form and,
	/// together with the leading digit, picks a parity pattern for the six encoded digits.
	/// </summary>
	public class PdfUpceBarcode : PdfEanBarcode
	{
		/// <summary>
		/// Twenty rows of six entries. Rows 0 to 9 serve a leading '0' and rows 10 to 19 a leading
		/// '1', and the check digit picks the row.
		/// </summary>
		private byte[][] parityPatterns;

		public PdfUpceBarcode()
		{
		}

		public PdfUpceBarcode(string data)
			: base(data)
		{
		}

		protected override void Initialize()
		{
			base.Initialize();

			separateCheckDigit = true;
			splitData = false;
			requiredLength = new int[] { 7 };
			parityPatterns = new byte[20][];
			parityPatterns[0] = new byte[] { 16, 16, 16, 0, 0, 0 };
			parityPatterns[1] = new byte[] { 16, 16, 0, 16, 0, 0 };
			parityPatterns[2] = new byte[] { 16, 16, 0, 0, 16, 0 };
			parityPatterns[3] = new byte[] { 16, 16, 0, 0, 0, 16 };
			parityPatterns[4] = new byte[] { 16, 0, 16, 16, 0, 0 };
			parityPatterns[5] = new byte[] { 16, 0, 0, 16, 16, 0 };
			parityPatterns[6] = new byte[] { 16, 0, 0, 0, 16, 16 };
			parityPatterns[7] = new byte[] { 16, 0, 16, 0, 16, 0 };
			parityPatterns[8] = new byte[] { 16, 0, 16, 0, 0, 16 };
			parityPatterns[9] = new byte[] { 16, 0, 0, 16, 0, 16 };
			parityPatterns[10] = new byte[] { 0, 0, 0, 16, 16, 16 };
			parityPatterns[11] = new byte[] { 0, 0, 16, 0, 16, 16 };
			parityPatterns[12] = new byte[] { 0, 0, 16, 16, 0, 16 };
			parityPatterns[13] = new byte[] { 0, 0, 16, 16, 16, 0 };
			parityPatterns[14] = new byte[] { 0, 16, 0, 0, 16, 16 };
			parityPatterns[15] = new byte[] { 0, 16, 16, 0, 0, 16 };
			parityPatterns[16] = new byte[] { 0, 16, 16, 16, 0, 0 };
			parityPatterns[17] = new byte[] { 0, 16, 0, 16, 0, 16 };
			parityPatterns[18] = new byte[] { 0, 16, 0, 16, 16, 0 };
			parityPatterns[19] = new byte[] { 0, 16, 16, 0, 16, 0 };

			this.symbolsData[(char)0xFF] = new Pdf.Pcl.BarcodeSymbolData((char)0xFF, 0, new byte[] { 0, 1, 1, 1, 1, 1, 1 });
		}

		protected override string GetBarcodeText()
		{
			// The text is the seven data digits plus the check digit of the expanded form.
			string expandedData = ExpandToUpca(data);

			char[] checkSum = GetCheckSumSymbols(expandedData);

			string checkSumString = new string(checkSum);

			return (data + checkSumString);
		}

		protected override string GetBarcodeSymbols()
		{
			string leftSecureFolders = (startSymbol == '\0' || showStartStopCharacters == false) ? "" : new string(startSymbol, 1);

			string rightSecureFolders = (stopSymbol == '\0' || showStartStopCharacters == false) ? "" : new string(stopSymbol, 1);

			// Only the six digits after the leading digit are encoded. The leading digit only
			// affects which parity row GetDataToEncode uses.
			string result = leftSecureFolders + GetDataToEncode(data.Substring(1)) + rightSecureFolders;

			return result;
		}

		protected override string GetDataToEncode(string originalData)
		{
			System.Text.StringBuilder encodingDataStripe = new System.Text.StringBuilder();

			// The parity row comes from the data field, not from originalData, so it depends on
			// all seven digits whatever substring is being encoded.
			string expandedData = ExpandToUpca(data);

			char[] checkSum = GetCheckSumSymbols(expandedData);

			int parityIndex = checkSum[0] - '0';

			// For example, a check digit of 5 selects row 5 when the data starts with '0' and row
			// 15 otherwise. ValidateData limits the first digit to '0' or '1', which keeps the
			// index below 20.
			parityIndex = (data[0] == '0' ? parityIndex : parityIndex + 10);

			byte[] parityPattern = parityPatterns[parityIndex];

			for (int index = 0; index < originalData.Length; index++)
			{
				int digitNumber = (int)(originalData[index] - '0');

				// Each encoded character is the digit's value plus the parity entry for its
				// position. A row has six entries, so originalData must be at most six characters
				// long.
				encodingDataStripe.Append((char)(digitNumber + parityPattern[index]));
			}

			return encodingDataStripe.ToString();
		}

		/// <summary>
		/// Builds the eleven-digit UPC-A form from seven UPC-E digits, choosing the layout by the
		/// seventh digit, and each branch yields ten digits after the leading one. For "0123450"
		/// the '0' branch gives "12" + "0" + "0000" + "345", so the result is "01200000345". A
		/// seventh character outside 0 to 9 leaves only the first digit.
		/// </summary>
		private string ExpandToUpca(string upceData)
		{
			string dataBuffer = "";

			if (upceData[6] == '0' || upceData[6] == '1' || upceData[6] == '2')
			{
				dataBuffer = upceData.Substring(1, 2) + upceData.Substring(6, 1) + "0000" + upceData.Substring(3, 3);
			}

			if (upceData[6] == '3')
			{
				dataBuffer = upceData.Substring(1, 3) + "00000" + upceData.Substring(4, 2);
			}

			if (upceData[6] == '4')
			{
				dataBuffer = upceData.Substring(1, 4) + "00000" + upceData.Substring(5, 1);
			}

			if (upceData[6] == '5' || upceData[6] == '6' || upceData[6] == '7' || upceData[6] == '8' || upceData[6] == '9')
			{
				dataBuffer = upceData.Substring(1, 5) + "0000" + upceData.Substring(6, 1);
			}

			return (upceData.Substring(0, 1) + dataBuffer);
		}

		protected internal override bool ValidateData(string rawData)
		{
			// Adds a rule to the base checks: the first digit must be '0' or '1'.
			bool isValid = base.ValidateData(rawData);

			if (isValid == true)
			{
				if (rawData[0] != '0' && rawData[0] != '1')
				{
					isValid = false;
				}
			}

			return isValid;
		}
	}
}

namespace Mivoza.Pdf.Graphics
{
	public class PdfUspsFimBarcode : Pdf1DBarcode
	{
		public PdfUspsFimBarcode()
		{
		}

		public PdfUspsFimBarcode(string data)
			: base(data)
		{
		}

		/// <summary>
		/// Does not call base.Initialize, so every option is set here: no start, stop or checksum,
		/// no text, no gap between symbols, and exactly one of the letters A to D.
		/// </summary>
		protected override void Initialize()
		{
			startSymbol = '\0';
			stopSymbol = '\0';
			enableCheckSum = false;
			showCheckSum = false;
			allowedSymbols = "ABCD";
			intercharacterGapSize = 0;
			requiredLength = new int[] { 1 };
			barcodeTextPosition = PdfBarcodeTextPosition.None;

			this.symbolsData['A'] = new Pdf.Pcl.BarcodeSymbolData('A', 0, new byte[] { 1, 1, 1, 5, 1, 5, 1, 1, 1 });
			this.symbolsData['B'] = new Pdf.Pcl.BarcodeSymbolData('B', 1, new byte[] { 1, 3, 1, 1, 1, 3, 1, 1, 1, 3, 1 });
			this.symbolsData['C'] = new Pdf.Pcl.BarcodeSymbolData('C', 2, new byte[] { 1, 1, 1, 3, 1, 3, 1, 3, 1, 1, 1 });
			this.symbolsData['D'] = new Pdf.Pcl.BarcodeSymbolData('D', 3, new byte[] { 1, 1, 1, 1, 1, 3, 1, 3, 1, 1, 1, 1, 1 });
		}
	}
}

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Draws bars turned on their side. Each bar runs horizontally with length yDimension and
	/// thickness xDimension, and the bars stack downward, so width and height swap roles in the
	/// size calculations.
	/// </summary>
	public class PdfUspsHorizontalBarcode : Pdf1DBarcode
	{
		public PdfUspsHorizontalBarcode()
		{
		}

		public PdfUspsHorizontalBarcode(string data)
			: base(data)
		{
		}

		/// <summary>
		/// Does not call base.Initialize. The only data symbol is '1', and 'E' is the stop symbol.
		/// </summary>
		protected override void Initialize()
		{
			QuietZones.Left = QuietZones.Right = QuietZones.Top = QuietZones.Bottom = 1;
			stopSymbol = 'E';
			barcodeTextPosition = PdfBarcodeTextPosition.None;
			allowedSymbols = "1";
			xDimension = 9;
			yDimension = 72;
			intercharacterGapSize = 0;
			this.symbolsData['1'] = new Pdf.Pcl.BarcodeSymbolData('1', 1, new byte[] { 1, 1 });
			this.symbolsData['E'] = new Pdf.Pcl.BarcodeSymbolData('E', 1, new byte[] { 1 });
		}

		protected override double GetActualWidth()
		{
			// Width is the bar length plus the top and bottom quiet zones in xDimension units,
			// plus the font size when text sits above or below. With both quiet zones at 1 this is
			// 72 + (1 + 1) * 9 = 90.
			double result = yDimension + (QuietZoneTop + QuietZoneBottom) * xDimension;

			if (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.Bottom)
			{
				if (font != null)
				{
					result = result + (font.Size);
				}
			}

			return result;
		}

		protected override double GetActualHeight()
		{
			// Height is the module count from GetBarcodeWidth times xDimension, because the bars
			// stack vertically.
			return GetBarcodeWidth() * xDimension;
		}

		protected internal override void Render()
		{
			string barcodeSymbols = GetBarcodeSymbols();

			double actualWidth = GetActualWidth();

			if (actualWidth == 0)
			{
				return;
			}

			double textLength = 0;

			double textHeight = 0;

			double top = this.top;

			double renderHeight = this.Height;

			double renderWidth = this.Width;

			// offset is the vertical position of the next bar, starting below the top quiet zone.
			double offset = top + (this.QuietZoneTop * xDimension);

			string barcodeText = GetBarcodeText();

			if (barcodeTextPosition != PdfBarcodeTextPosition.None)
			{
				textLength = this.font.GetTextWidth(barcodeText);

				textHeight = this.font.Size;
			}

			if (backgroundColor != null)
			{
				renderer.DrawBar(this.left, top, renderWidth, renderHeight, this.backgroundColor);
			}

			// From here renderHeight, with the quiet zones removed, serves only as the text box
			// height.
			renderHeight = renderHeight - ((QuietZoneTop + QuietZoneBottom) * xDimension);

			if (barcodeTextPosition != PdfBarcodeTextPosition.None)
			{
				if (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.Bottom)
				{
					if (barcodeTextPosition == PdfBarcodeTextPosition.Top)
					{
						// Text above the bars pushes them down by the font size plus one unit.
						offset = offset + textHeight + 1;
					}
				}
			}

			double columnStart = this.left + (this.QuietZoneLeft * xDimension);

			// Each character of the symbol string draws one bar of the same size. The offset then
			// moves two xDimension steps, which leaves a gap of one xDimension between bars. The
			// symbol patterns are not consulted here.
			for (int index = 0; index < barcodeSymbols.Length; index++)
			{
				renderer.DrawBar(columnStart, offset, this.yDimension, this.xDimension, this.barColor);

				offset = offset + (2 * xDimension);
			}

			if (barcodeTextPosition != PdfBarcodeTextPosition.None)
			{
				PdfStringVerticalAlign textVAlign = (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded) ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;

				renderer.DrawText(barcodeText, this.font, this.left, top + (this.QuietZoneTop * xDimension), actualWidth, renderHeight, textLength, textVAlign, this.textColor, this.backgroundColor);
			}
		}

		protected override string GetDataToEncode(string originalData)
		{
			// Returns one '1' fewer than the data length, so "1111" gives "111". Empty input makes
			// the width negative, and PadLeft rejects that with ArgumentOutOfRangeException.
			return ("".PadLeft(originalData.Length - 1, '1'));
		}
	}
}

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Code 128 C barcode for 21- or 29-digit data. Its text and symbol string both carry a mod-10
	/// digit from GetDataForChecksum, and the symbol string also adds the inherited
	/// GetCheckSumSymbols character.
	/// </summary>
	public class PdfUspsPicBarcode : PdfCode128CBarcode
	{
		public PdfUspsPicBarcode()
		{
		}

		public PdfUspsPicBarcode(string data)
			: base(data)
		{
		}

		protected override void Initialize()
		{
			base.Initialize();

			allowedSymbols = "0123456789";
			requiredLength = new int[] { 21, 29 };
			showCheckSum = true;
			enableCheckSum = true;
		}

		protected override string GetBarcodeText()
		{
			string dataWithChecksum = GetDataForChecksum();

			if (dataWithChecksum.StartsWith("91") == true || dataWithChecksum.Length < 29)
			{
				// Data starting with "91", or too short for the long form, is grouped in fours.
				// This needs at least 21 characters including the check digit.
				return dataWithChecksum.Substring(0, 4) + " " + dataWithChecksum.Substring(4, 4) + " " + dataWithChecksum.Substring(8, 4) + " " + dataWithChecksum.Substring(12, 4) + " " + dataWithChecksum.Substring(16, 4) + " " + dataWithChecksum.Substring(20);
			}

			// The long form groups 3, then 5, then fours. With 29 data digits plus the check
			// digit, the last group is the two characters from index 28.
			return dataWithChecksum.Substring(0, 3) + " " + dataWithChecksum.Substring(3, 5) + " " + dataWithChecksum.Substring(8, 4) + " " + dataWithChecksum.Substring(12, 4) + " " + dataWithChecksum.Substring(16, 4) + " " + dataWithChecksum.Substring(20, 4) + " " + dataWithChecksum.Substring(24, 4) + " " + dataWithChecksum.Substring(28);
		}


		protected internal override string GetDataForChecksum()
		{
			string workingData = data;

			// Data starting with "420" has its first eight characters left out of the check
			// computation, but the full data is still returned.
			if (workingData.StartsWith("420") == true)
			{
				workingData = workingData.Substring(8);
			}

			int oddSum = 0, evenSum = 0;

			// Characters at even indexes from the left are weighted 3 and odd ones 1. For "12"
			// that gives 1 * 3 + 2 = 5, so the check digit is (10 - 5) % 10 = 5.
			for (int index = 0; index < workingData.Length; index++)
			{
				if (index % 2 == 0)
				{
					evenSum += (workingData[index] - '0') * 3;
				}
				else
				{
					oddSum += workingData[index] - '0';
				}
			}

			var checksum = (evenSum + oddSum) % 10;

			// The final % 10 turns a sum already divisible by 10 into check digit 0 instead of 10.
			checksum = (10 - checksum) % 10;

			return (this.data + (char)(checksum + '0'));
		}

		protected override string GetBarcodeSymbols()
		{
			string leftSecureFolders = (startSymbol == '\0' || showStartStopCharacters == false) ? "" : new string(startSymbol, 1);

			string rightSecureFolders = (stopSymbol == '\0' || showStartStopCharacters == false) ? "" : new string(stopSymbol, 1);

			string firstChar = new string('ð', 1);

			char[] checkSumChars = GetCheckSumSymbols();

			string workingData = GetDataForChecksum();

			// The encoded data already contains the mod-10 digit, and the inherited check
			// character follows it, so two check values are drawn.
			workingData = leftSecureFolders + firstChar + GetDataToEncode(workingData) + checkSumChars[0] + rightSecureFolders;

			return workingData;
		}
	}
}
