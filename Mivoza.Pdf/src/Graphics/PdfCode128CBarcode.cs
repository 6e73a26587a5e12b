/*
 * Encodes digit strings in pairs: each two decimal digits become one table symbol whose value
 * equals the pair, so about half as many symbols as digits are encoded. Initialize sets the start
 * symbol, the allowed input characters and the symbol table. GetDataToEncode turns the input into
 * that symbol string. GetCheckSumSymbols repeats the same pairing on GetDataForChecksum to compute
 * one check symbol. Both pad an odd digit count with a '0' placed after any leading 'ð'
 * characters, and both pass 'ð' through as a single symbol with no partner digit, so the two
 * methods must keep identical pairing rules.
 */
using System.Text;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
	public class PdfCode128CBarcode : PdfCode128Barcode
	{
		/// <summary>
		/// Keys of the table entries with values 101 ('ú') and 100 ('û'); neither is listed in
		/// allowedSymbols.
		/// </summary>
		internal const char CodeASymbol = 'ú';
		internal const char CodeBSymbol = 'û';

		public PdfCode128CBarcode()
		{
		}

		public PdfCode128CBarcode(string data)
			:base(data)
		{
		}

		protected override void Initialize()
		{
			// Runs before the assignments below, so these values are the ones left in place if the
			// base sets the same fields.
			base.Initialize();

			startSymbol = 'þ';
			// Only digits and 'ð' are listed as allowed input; digits are never encoded singly but
			// always read in pairs.
			allowedSymbols = "0123456789ð";
			// Entries '\0' through 'c' have values 0 to 99 equal to their char code, so casting a
			// two-digit pair such as "45" to char ('-') finds the symbol whose value is 45; both
			// the checksum loop and GetDataToEncode depend on this match.
			symbolsData['\0'] = new BarcodeSymbolData('\0', 0,   new byte[] { 2, 1, 2, 2, 2, 2 });
			symbolsData['\u0001'] = new BarcodeSymbolData('\u0001', 1,   new byte[] { 2, 2, 2, 1, 2, 2 });
			symbolsData['\u0002'] = new BarcodeSymbolData('\u0002', 2,   new byte[] { 2, 2, 2, 2, 2, 1 });
			symbolsData['\u0003'] = new BarcodeSymbolData('\u0003', 3,   new byte[] { 1, 2, 1, 2, 2, 3 });
			symbolsData['\u0004'] = new BarcodeSymbolData('\u0004', 4,   new byte[] { 1, 2, 1, 3, 2, 2 });
			symbolsData['\u0005'] = new BarcodeSymbolData('\u0005', 5,   new byte[] { 1, 3, 1, 2, 2, 2 });
			symbolsData['\u0006'] = new BarcodeSymbolData('\u0006', 6,   new byte[] { 1, 2, 2, 2, 1, 3 });
			symbolsData['\u0007'] = new BarcodeSymbolData('\u0007', 7,   new byte[] { 1, 2, 2, 3, 1, 2 });
			symbolsData['\u0008'] = new BarcodeSymbolData('\u0008', 8,   new byte[] { 1, 3, 2, 2, 1, 2 });
			symbolsData['\t'] = new BarcodeSymbolData('\t', 9,   new byte[] { 2, 2, 1, 2, 1, 3 });
			symbolsData['\n'] = new BarcodeSymbolData('\n', 10,   new byte[] { 2, 2, 1, 3, 1, 2 });
			symbolsData['\u000B'] = new BarcodeSymbolData('\u000B', 11,   new byte[] { 2, 3, 1, 2, 1, 2 });
			symbolsData['\u000C'] = new BarcodeSymbolData('\u000C', 12,   new byte[] { 1, 1, 2, 2, 3, 2 });
			symbolsData['\r'] = new BarcodeSymbolData('\r', 13,   new byte[] { 1, 2, 2, 1, 3, 2 });
			symbolsData['\u000E'] = new BarcodeSymbolData('\u000E', 14,   new byte[] { 1, 2, 2, 2, 3, 1 });
			symbolsData['\u000F'] = new BarcodeSymbolData('\u000F', 15,   new byte[] { 1, 1, 3, 2, 2, 2 });
			symbolsData['\u0010'] = new BarcodeSymbolData('\u0010', 16,   new byte[] { 1, 2, 3, 1, 2, 2 });
			symbolsData['\u0011'] = new BarcodeSymbolData('\u0011', 17,   new byte[] { 1, 2, 3, 2, 2, 1 });
			symbolsData['\u0012'] = new BarcodeSymbolData('\u0012', 18,   new byte[] { 2, 2, 3, 2, 1, 1 });
			symbolsData['\u0013'] = new BarcodeSymbolData('\u0013', 19,   new byte[] { 2, 2, 1, 1, 3, 2 });
			symbolsData['\u0014'] = new BarcodeSymbolData('\u0014', 20,   new byte[] { 2, 2, 1, 2, 3, 1 });
			symbolsData['\u0015'] = new BarcodeSymbolData('\u0015', 21,   new byte[] { 2, 1, 3, 2, 1, 2 });
			symbolsData['\u0016'] = new BarcodeSymbolData('\u0016', 22,   new byte[] { 2, 2, 3, 1, 1, 2 });
			symbolsData['\u0017'] = new BarcodeSymbolData('\u0017', 23,   new byte[] { 3, 1, 2, 1, 3, 1 });
			symbolsData['\u0018'] = new BarcodeSymbolData('\u0018', 24,   new byte[] { 3, 1, 1, 2, 2, 2 });
			symbolsData['\u0019'] = new BarcodeSymbolData('\u0019', 25,   new byte[] { 3, 2, 1, 1, 2, 2 });
			symbolsData['\u001A'] = new BarcodeSymbolData('\u001A', 26,   new byte[] { 3, 2, 1, 2, 2, 1 });
			symbolsData['\u001B'] = new BarcodeSymbolData('\u001B', 27,   new byte[] { 3, 1, 2, 2, 1, 2 });
			symbolsData['\u001C'] = new BarcodeSymbolData('\u001C', 28,   new byte[] { 3, 2, 2, 1, 1, 2 });
			symbolsData['\u001D'] = new BarcodeSymbolData('\u001D', 29,   new byte[] { 3, 2, 2, 2, 1, 1 });
			symbolsData['\u001E'] = new BarcodeSymbolData('\u001E', 30,   new byte[] { 2, 1, 2, 1, 2, 3 });
			symbolsData['\u001F'] = new BarcodeSymbolData('\u001F', 31,   new byte[] { 2, 1, 2, 3, 2, 1 });
			symbolsData[' '] = new BarcodeSymbolData(' ', 32,   new byte[] { 2, 3, 2, 1, 2, 1 });
			symbolsData['!'] = new BarcodeSymbolData('!', 33,   new byte[] { 1, 1, 1, 3, 2, 3 });
			symbolsData['"'] = new BarcodeSymbolData('"', 34,   new byte[] { 1, 3, 1, 1, 2, 3 });
			symbolsData['#'] = new BarcodeSymbolData('#', 35,   new byte[] { 1, 3, 1, 3, 2, 1 });
			symbolsData['$'] = new BarcodeSymbolData('$', 36,   new byte[] { 1, 1, 2, 3, 1, 3 });
			symbolsData['%'] = new BarcodeSymbolData('%', 37,   new byte[] { 1, 3, 2, 1, 1, 3 });
			symbolsData['&'] = new BarcodeSymbolData('&', 38,   new byte[] { 1, 3, 2, 3, 1, 1 });
			symbolsData['\''] = new BarcodeSymbolData('\'', 39,   new byte[] { 2, 1, 1, 3, 1, 3 });
			symbolsData['('] = new BarcodeSymbolData('(', 40,   new byte[] { 2, 3, 1, 1, 1, 3 });
			symbolsData[')'] = new BarcodeSymbolData(')', 41,   new byte[] { 2, 3, 1, 3, 1, 1 });
			symbolsData['*'] = new BarcodeSymbolData('*', 42,   new byte[] { 1, 1, 2, 1, 3, 3 });
			symbolsData['+'] = new BarcodeSymbolData('+', 43,   new byte[] { 1, 1, 2, 3, 3, 1 });
			symbolsData[','] = new BarcodeSymbolData(',', 44,   new byte[] { 1, 3, 2, 1, 3, 1 });
			symbolsData['-'] = new BarcodeSymbolData('-', 45,   new byte[] { 1, 1, 3, 1, 2, 3 });
			symbolsData['.'] = new BarcodeSymbolData('.', 46,   new byte[] { 1, 1, 3, 3, 2, 1 });
			symbolsData['/'] = new BarcodeSymbolData('/', 47,   new byte[] { 1, 3, 3, 1, 2, 1 });
			symbolsData['0'] = new BarcodeSymbolData('0', 48,   new byte[] { 3, 1, 3, 1, 2, 1 });
			symbolsData['1'] = new BarcodeSymbolData('1', 49,   new byte[] { 2, 1, 1, 3, 3, 1 });
			symbolsData['2'] = new BarcodeSymbolData('2', 50,   new byte[] { 2, 3, 1, 1, 3, 1 });
			symbolsData['3'] = new BarcodeSymbolData('3', 51,   new byte[] { 2, 1, 3, 1, 1, 3 });
			symbolsData['4'] = new BarcodeSymbolData('4', 52,   new byte[] { 2, 1, 3, 3, 1, 1 });
			symbolsData['5'] = new BarcodeSymbolData('5', 53,   new byte[] { 2, 1, 3, 1, 3, 1 });
			symbolsData['6'] = new BarcodeSymbolData('6', 54,   new byte[] { 3, 1, 1, 1, 2, 3 });
			symbolsData['7'] = new BarcodeSymbolData('7', 55,   new byte[] { 3, 1, 1, 3, 2, 1 });
			symbolsData['8'] = new BarcodeSymbolData('8', 56,   new byte[] { 3, 3, 1, 1, 2, 1 });
			symbolsData['9'] = new BarcodeSymbolData('9', 57,   new byte[] { 3, 1, 2, 1, 1, 3 });
			symbolsData[':'] = new BarcodeSymbolData(':', 58,   new byte[] { 3, 1, 2, 3, 1, 1 });
			symbolsData[';'] = new BarcodeSymbolData(';', 59,   new byte[] { 3, 3, 2, 1, 1, 1 });
			symbolsData['<'] = new BarcodeSymbolData('<', 60,   new byte[] { 3, 1, 4, 1, 1, 1 });
			symbolsData['='] = new BarcodeSymbolData('=', 61,   new byte[] { 2, 2, 1, 4, 1, 1 });
			symbolsData['>'] = new BarcodeSymbolData('>', 62,   new byte[] { 4, 3, 1, 1, 1, 1 });
			symbolsData['?'] = new BarcodeSymbolData('?', 63,   new byte[] { 1, 1, 1, 2, 2, 4 });
			symbolsData['@'] = new BarcodeSymbolData('@', 64,   new byte[] { 1, 1, 1, 4, 2, 2 });
			symbolsData['A'] = new BarcodeSymbolData('A', 65,   new byte[] { 1, 2, 1, 1, 2, 4 });
			symbolsData['B'] = new BarcodeSymbolData('B', 66,   new byte[] { 1, 2, 1, 4, 2, 1 });
			symbolsData['C'] = new BarcodeSymbolData('C', 67,   new byte[] { 1, 4, 1, 1, 2, 2 });
			symbolsData['D'] = new BarcodeSymbolData('D', 68,   new byte[] { 1, 4, 1, 2, 2, 1 });
			symbolsData['E'] = new BarcodeSymbolData('E', 69,   new byte[] { 1, 1, 2, 2, 1, 4 });
			symbolsData['F'] = new BarcodeSymbolData('F', 70,   new byte[] { 1, 1, 2, 4, 1, 2 });
			symbolsData['G'] = new BarcodeSymbolData('G', 71,   new byte[] { 1, 2, 2, 1, 1, 4 });
			symbolsData['H'] = new BarcodeSymbolData('H', 72,   new byte[] { 1, 2, 2, 4, 1, 1 });
			symbolsData['I'] = new BarcodeSymbolData('I', 73,   new byte[] { 1, 4, 2, 1, 1, 2 });
			symbolsData['J'] = new BarcodeSymbolData('J', 74,   new byte[] { 1, 4, 2, 2, 1, 1 });
			symbolsData['K'] = new BarcodeSymbolData('K', 75,   new byte[] { 2, 4, 1, 2, 1, 1 });
			symbolsData['L'] = new BarcodeSymbolData('L', 76,   new byte[] { 2, 2, 1, 1, 1, 4 });
			symbolsData['M'] = new BarcodeSymbolData('M', 77,   new byte[] { 4, 1, 3, 1, 1, 1 });
			symbolsData['N'] = new BarcodeSymbolData('N', 78,   new byte[] { 2, 4, 1, 1, 1, 2 });
			symbolsData['O'] = new BarcodeSymbolData('O', 79,   new byte[] { 1, 3, 4, 1, 1, 1 });
			symbolsData['P'] = new BarcodeSymbolData('P', 80,   new byte[] { 1, 1, 1, 2, 4, 2 });
			symbolsData['Q'] = new BarcodeSymbolData('Q', 81,   new byte[] { 1, 2, 1, 1, 4, 2 });
			symbolsData['R'] = new BarcodeSymbolData('R', 82,   new byte[] { 1, 2, 1, 2, 4, 1 });
			symbolsData['S'] = new BarcodeSymbolData('S', 83,   new byte[] { 1, 1, 4, 2, 1, 2 });
			symbolsData['T'] = new BarcodeSymbolData('T', 84,   new byte[] { 1, 2, 4, 1, 1, 2 });
			symbolsData['U'] = new BarcodeSymbolData('U', 85,   new byte[] { 1, 2, 4, 2, 1, 1 });
			symbolsData['V'] = new BarcodeSymbolData('V', 86,   new byte[] { 4, 1, 1, 2, 1, 2 });
			symbolsData['W'] = new BarcodeSymbolData('W', 87,   new byte[] { 4, 2, 1, 1, 1, 2 });
			symbolsData['X'] = new BarcodeSymbolData('X', 88,   new byte[] { 4, 2, 1, 2, 1, 1 });
			symbolsData['Y'] = new BarcodeSymbolData('Y', 89,   new byte[] { 2, 1, 2, 1, 4, 1 });
			symbolsData['Z'] = new BarcodeSymbolData('Z', 90,   new byte[] { 2, 1, 4, 1, 2, 1 });
			symbolsData['['] = new BarcodeSymbolData('[', 91,   new byte[] { 4, 1, 2, 1, 2, 1 });
			symbolsData['\\'] = new BarcodeSymbolData('\\', 92,   new byte[] { 1, 1, 1, 1, 4, 3 });
			symbolsData[']'] = new BarcodeSymbolData(']', 93,   new byte[] { 1, 1, 1, 3, 4, 1 });
			symbolsData['^'] = new BarcodeSymbolData('^', 94,   new byte[] { 1, 3, 1, 1, 4, 1 });
			symbolsData['_'] = new BarcodeSymbolData('_', 95,   new byte[] { 1, 1, 4, 1, 1, 3 });
			symbolsData['`'] = new BarcodeSymbolData('`', 96,   new byte[] { 1, 1, 4, 3, 1, 1 });
			symbolsData['a'] = new BarcodeSymbolData('a', 97,   new byte[] { 4, 1, 1, 1, 1, 3 });
			symbolsData['b'] = new BarcodeSymbolData('b', 98,   new byte[] { 4, 1, 1, 3, 1, 1 });
			symbolsData['c'] = new BarcodeSymbolData('c', 99,   new byte[] { 1, 1, 3, 1, 4, 1 });
			symbolsData['û'] = new BarcodeSymbolData('û', 100,  new byte[] { 1, 1, 4, 1, 3, 1 });
			symbolsData['ú'] = new BarcodeSymbolData('ú', 101,  new byte[] { 3, 1, 1, 1, 4, 1 });
			symbolsData['ð'] = new BarcodeSymbolData('ð', 102,  new byte[] { 4, 1, 1, 1, 3, 1 });
			// The start symbol's value 105 is the seed of the checksum sum.
			symbolsData['þ'] = new BarcodeSymbolData('þ', 105,  new byte[] { 2, 1, 1, 2, 3, 2 });
			// 'ÿ' is the only entry with value -1 and with seven elements rather than six.
			symbolsData['ÿ'] = new BarcodeSymbolData('ÿ', -1,   new byte[] { 2, 3, 3, 1, 1, 1, 2 });
		}

		protected internal override char[] GetCheckSumSymbols()
		{
			// When the checksum is disabled the method returns null instead of an empty array.
			if (enableCheckSum == true)
			{
				char[] controlSymbols = new char[1];
				// The sum starts at the start symbol's value and each data symbol then adds its
				// value times its 1-based position.
				BarcodeSymbolData symbol = symbolsData[startSymbol];
				int sum = symbol.Value;

				// The raw digits are paired again here instead of using GetDataToEncode's output,
				// so the padding and 'ð' handling below must match that method.
				string dataForChecksum = GetDataForChecksum();

				if (dataForChecksum.Replace("ð", "").Length % 2 == 1)
				{
					// The '0' goes after the run of leading 'ð' characters: "ðð5" has one non-'ð'
					// digit, and the insert index is 3 - 1 = 2, giving "ðð05".
					dataForChecksum = dataForChecksum.Insert(dataForChecksum.Length - dataForChecksum.TrimStart('ð').Length, "0");
				}

				int position = 0;
				// Each pass normally consumes two digits; a 'ð' consumes one, because the i--
				// below cancels half of the i += 2 step.
				for (int i = 0; i < dataForChecksum.Length; i += 2)
				{
					// Every symbol takes a position, including 'ð', so a leading 'ð' shifts the
					// weight of every pair after it.
					position++;
					if (dataForChecksum[i] == 'ð')
					{
						// 'ð' adds its own table value 102 times its position; for "ð12" it adds
						// 102 at position 1, and "12" then adds 12 * 2.
						sum += symbolsData['ð'].Value * position;
						i--;
						continue;
					}
					string sequence = dataForChecksum.Substring(i, 2);
					// int.Parse throws on any pair that is not two digits, so unexpected
					// characters stop the checksum rather than being skipped.
					int symbolValue = int.Parse(sequence);
					symbol = symbolsData[(char)symbolValue];
					if (symbol != null)
					{
						sum += symbol.Value * position;
					}
				}

				// Worked example for "123": padded to "0123", sum = 105 + 1*1 + 23*2 = 152, and
				// 152 % 103 = 49, so the symbol with value 49 is looked up.
				sum = sum % 103;
				// The result is a table symbol, not a digit, because the sum can be any value from
				// 0 to 102.
				char symbolSum = GetSymbolByValue(sum);

				controlSymbols[0] = symbolSum;

				return controlSymbols;
			}

			return null;
		}

		/// <summary>
		/// Supplies the unpaired text that GetCheckSumSymbols pairs; an override must still return
		/// only digits and 'ð', or int.Parse in the loop throws.
		/// </summary>
		protected internal virtual string GetDataForChecksum()
		{
			return this.data;
		}

		/// <summary>
		/// Example: "12345" has an odd digit count, becomes "012345", and yields the chars with
		/// codes 1, 23 and 45.
		/// </summary>
		protected override string GetDataToEncode(string originalData)
		{
			StringBuilder sb = new StringBuilder();

			string editedData = originalData;

			// The odd-count test ignores 'ð' characters, since they are emitted alone and never
			// pair with a digit.
			if (originalData.Replace("ð", "").Length % 2 == 1)
			{
				editedData = editedData.Insert(editedData.Length - editedData.TrimStart('ð').Length, "0");
			}

			for (int i = 0; i < editedData.Length; i += 2)
			{
				if (editedData[i] == 'ð')
				{
					sb.Append('ð');
					// Together with the loop's i += 2, this moves on by one character, so the
					// digit after 'ð' starts the next pair.
					i--;
					continue;
				}
				string sequence = editedData.Substring(i, 2);
				int symbolValue = int.Parse(sequence);

				// The pair's number becomes the char code directly, which the table keys '\0'
				// through 'c' are built to match.
				char symbol = (char)symbolValue;
				sb.Append(symbol);
			}

			return sb.ToString();
		}
	}
}
