/*
 * Extends PdfCode128Barcode so the encoded data starts with a 'ð' symbol followed by an
 * application identifier. Initialize runs the base setup first, then replaces the start symbol,
 * the allowed character set and the symbol table. GetBarcodeSymbols builds the encoded string: it
 * appends the checksum character to the data, passes the result through GetDataToEncode, and wraps
 * it in optional start and stop symbols. GetBarcodeText builds the readable caption, with the
 * identifier in parentheses. Both methods read applicationIdentifier when they run, so the
 * identifier has to be set before the barcode is drawn.
 */
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents EAN128 barcode type.
	/// </summary>
	public class PdfEan128Barcode : PdfCode128Barcode
	{
		#region Member variables
		/// <summary>
		/// Holds the identifier placed after 'ð' in the encoded data and inside parentheses in the
		/// caption. It starts as null and nothing here checks it; a null value concatenates as an
		/// empty string in both places.
		/// </summary>
		private string applicationIdentifier;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the PdfEan128Barcode class.
		/// </summary>
		public PdfEan128Barcode()
		{
			// Both constructors clear isMixedBarcode, so the parameterless path and the
			// data-taking path leave the inherited flag in the same state.
			isMixedBarcode = false;
		}

		/// <summary>
		/// Initializes a new instance of the PdfEan128Barcode class with specified data.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfEan128Barcode(string data)
		: base(data)
		{
			// This body runs after the base constructor has finished, so this value replaces
			// anything that constructor assigned to the flag.
			isMixedBarcode = false;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets or sets the application identifier.
		/// </summary>
		public string ApplicationIdentifier
		{
			get
			{
				return applicationIdentifier;
			}
			set
			{
				applicationIdentifier = value;
			}
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Calls base.Initialize before its own assignments. The start symbol, allowed set and
		/// table entries written here therefore replace the base values rather than being
		/// overwritten by them.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			// Replaces the inherited start symbol. GetBarcodeSymbols emits it only when it is
			// non-zero and showStartStopCharacters is true.
			startSymbol = 'ý';
			// Every character that GetDataToEncode can emit, including the 'ð' prefix, must appear
			// in this set and have an entry in symbolsData.
			allowedSymbols = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\u007Fðñòóô";
			// Each table entry is keyed by a character of the encoded string and stores an integer
			// value and a width array. In every entry the key and the first constructor argument
			// are the same character, so a lookup and the stored character agree.
			symbolsData[' '] = new Pcl.BarcodeSymbolData(' ', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
			symbolsData['!'] = new Pcl.BarcodeSymbolData('!', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
			symbolsData['"'] = new Pcl.BarcodeSymbolData('"', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
			symbolsData['#'] = new Pcl.BarcodeSymbolData('#', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
			symbolsData['$'] = new Pcl.BarcodeSymbolData('$', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
			symbolsData['%'] = new Pcl.BarcodeSymbolData('%', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
			symbolsData['&'] = new Pcl.BarcodeSymbolData('&', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
			symbolsData['\''] = new Pcl.BarcodeSymbolData('\'', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
			symbolsData['('] = new Pcl.BarcodeSymbolData('(', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
			symbolsData[')'] = new Pcl.BarcodeSymbolData(')', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
			symbolsData['*'] = new Pcl.BarcodeSymbolData('*', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
			symbolsData['+'] = new Pcl.BarcodeSymbolData('+', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
			symbolsData[','] = new Pcl.BarcodeSymbolData(',', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
			symbolsData['-'] = new Pcl.BarcodeSymbolData('-', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
			symbolsData['.'] = new Pcl.BarcodeSymbolData('.', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
			symbolsData['/'] = new Pcl.BarcodeSymbolData('/', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
			symbolsData['0'] = new Pcl.BarcodeSymbolData('0', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
			symbolsData['1'] = new Pcl.BarcodeSymbolData('1', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
			symbolsData['2'] = new Pcl.BarcodeSymbolData('2', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
			symbolsData['3'] = new Pcl.BarcodeSymbolData('3', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
			symbolsData['4'] = new Pcl.BarcodeSymbolData('4', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
			symbolsData['5'] = new Pcl.BarcodeSymbolData('5', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
			symbolsData['6'] = new Pcl.BarcodeSymbolData('6', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
			symbolsData['7'] = new Pcl.BarcodeSymbolData('7', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
			symbolsData['8'] = new Pcl.BarcodeSymbolData('8', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
			symbolsData['9'] = new Pcl.BarcodeSymbolData('9', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
			symbolsData[':'] = new Pcl.BarcodeSymbolData(':', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
			symbolsData[';'] = new Pcl.BarcodeSymbolData(';', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
			symbolsData['<'] = new Pcl.BarcodeSymbolData('<', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
			symbolsData['='] = new Pcl.BarcodeSymbolData('=', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
			symbolsData['>'] = new Pcl.BarcodeSymbolData('>', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
			symbolsData['?'] = new Pcl.BarcodeSymbolData('?', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
			symbolsData['@'] = new Pcl.BarcodeSymbolData('@', 32, new byte[] { 2, 3, 2, 1, 2, 1 });
			symbolsData['A'] = new Pcl.BarcodeSymbolData('A', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
			symbolsData['B'] = new Pcl.BarcodeSymbolData('B', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
			symbolsData['C'] = new Pcl.BarcodeSymbolData('C', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
			symbolsData['D'] = new Pcl.BarcodeSymbolData('D', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
			symbolsData['E'] = new Pcl.BarcodeSymbolData('E', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
			symbolsData['F'] = new Pcl.BarcodeSymbolData('F', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
			symbolsData['G'] = new Pcl.BarcodeSymbolData('G', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
			symbolsData['H'] = new Pcl.BarcodeSymbolData('H', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
			symbolsData['I'] = new Pcl.BarcodeSymbolData('I', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
			symbolsData['J'] = new Pcl.BarcodeSymbolData('J', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
			symbolsData['K'] = new Pcl.BarcodeSymbolData('K', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
			symbolsData['L'] = new Pcl.BarcodeSymbolData('L', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
			symbolsData['M'] = new Pcl.BarcodeSymbolData('M', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
			symbolsData['N'] = new Pcl.BarcodeSymbolData('N', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
			symbolsData['O'] = new Pcl.BarcodeSymbolData('O', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
			symbolsData['P'] = new Pcl.BarcodeSymbolData('P', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
			symbolsData['Q'] = new Pcl.BarcodeSymbolData('Q', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
			symbolsData['R'] = new Pcl.BarcodeSymbolData('R', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
			symbolsData['S'] = new Pcl.BarcodeSymbolData('S', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
			symbolsData['T'] = new Pcl.BarcodeSymbolData('T', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
			symbolsData['U'] = new Pcl.BarcodeSymbolData('U', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
			symbolsData['V'] = new Pcl.BarcodeSymbolData('V', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
			symbolsData['W'] = new Pcl.BarcodeSymbolData('W', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
			symbolsData['X'] = new Pcl.BarcodeSymbolData('X', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
			symbolsData['Y'] = new Pcl.BarcodeSymbolData('Y', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
			symbolsData['Z'] = new Pcl.BarcodeSymbolData('Z', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
			symbolsData['['] = new Pcl.BarcodeSymbolData('[', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
			symbolsData['\\'] = new Pcl.BarcodeSymbolData('\\', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
			symbolsData[']'] = new Pcl.BarcodeSymbolData(']', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
			symbolsData['^'] = new Pcl.BarcodeSymbolData('^', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
			symbolsData['_'] = new Pcl.BarcodeSymbolData('_', 63, new byte[] { 1, 1, 1, 2, 2, 4 });
			symbolsData['`'] = new Pcl.BarcodeSymbolData('`', 64, new byte[] { 1, 1, 1, 4, 2, 2 });
			symbolsData['a'] = new Pcl.BarcodeSymbolData('a', 65, new byte[] { 1, 2, 1, 1, 2, 4 });
			symbolsData['b'] = new Pcl.BarcodeSymbolData('b', 66, new byte[] { 1, 2, 1, 4, 2, 1 });
			symbolsData['c'] = new Pcl.BarcodeSymbolData('c', 67, new byte[] { 1, 4, 1, 1, 2, 2 });
			symbolsData['d'] = new Pcl.BarcodeSymbolData('d', 68, new byte[] { 1, 4, 1, 2, 2, 1 });
			symbolsData['e'] = new Pcl.BarcodeSymbolData('e', 69, new byte[] { 1, 1, 2, 2, 1, 4 });
			symbolsData['f'] = new Pcl.BarcodeSymbolData('f', 70, new byte[] { 1, 1, 2, 4, 1, 2 });
			symbolsData['g'] = new Pcl.BarcodeSymbolData('g', 71, new byte[] { 1, 2, 2, 1, 1, 4 });
			symbolsData['h'] = new Pcl.BarcodeSymbolData('h', 72, new byte[] { 1, 2, 2, 4, 1, 1 });
			symbolsData['i'] = new Pcl.BarcodeSymbolData('i', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
			symbolsData['j'] = new Pcl.BarcodeSymbolData('j', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
			symbolsData['k'] = new Pcl.BarcodeSymbolData('k', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
			symbolsData['l'] = new Pcl.BarcodeSymbolData('l', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
			symbolsData['m'] = new Pcl.BarcodeSymbolData('m', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
			symbolsData['n'] = new Pcl.BarcodeSymbolData('n', 78, new byte[] { 2, 4, 1, 1, 1, 2 });
			symbolsData['o'] = new Pcl.BarcodeSymbolData('o', 79, new byte[] { 1, 3, 4, 1, 1, 1 });
			symbolsData['p'] = new Pcl.BarcodeSymbolData('p', 80, new byte[] { 1, 1, 1, 2, 4, 2 });
			symbolsData['q'] = new Pcl.BarcodeSymbolData('q', 81, new byte[] { 1, 2, 1, 1, 4, 2 });
			symbolsData['r'] = new Pcl.BarcodeSymbolData('r', 82, new byte[] { 1, 2, 1, 2, 4, 1 });
			symbolsData['s'] = new Pcl.BarcodeSymbolData('s', 83, new byte[] { 1, 1, 4, 2, 1, 2 });
			symbolsData['t'] = new Pcl.BarcodeSymbolData('t', 84, new byte[] { 1, 2, 4, 1, 1, 2 });
			symbolsData['u'] = new Pcl.BarcodeSymbolData('u', 85, new byte[] { 1, 2, 4, 2, 1, 1 });
			symbolsData['v'] = new Pcl.BarcodeSymbolData('v', 86, new byte[] { 4, 1, 1, 2, 1, 2 });
			symbolsData['w'] = new Pcl.BarcodeSymbolData('w', 87, new byte[] { 4, 2, 1, 1, 1, 2 });
			symbolsData['x'] = new Pcl.BarcodeSymbolData('x', 88, new byte[] { 4, 2, 1, 2, 1, 1 });
			symbolsData['y'] = new Pcl.BarcodeSymbolData('y', 89, new byte[] { 2, 1, 2, 1, 4, 1 });
			symbolsData['z'] = new Pcl.BarcodeSymbolData('z', 90, new byte[] { 2, 1, 4, 1, 2, 1 });
			symbolsData['{'] = new Pcl.BarcodeSymbolData('{', 91, new byte[] { 4, 1, 2, 1, 2, 1 });
			symbolsData['|'] = new Pcl.BarcodeSymbolData('|', 92, new byte[] { 1, 1, 1, 1, 4, 3 });
			symbolsData['}'] = new Pcl.BarcodeSymbolData('}', 93, new byte[] { 1, 1, 1, 3, 4, 1 });
			symbolsData['~'] = new Pcl.BarcodeSymbolData('~', 94, new byte[] { 1, 3, 1, 1, 4, 1 });
			symbolsData['\u007F'] = new Pcl.BarcodeSymbolData('\u007F', 95, new byte[] { 1, 1, 4, 1, 1, 3 });
			// The remaining entries are for characters outside the printable range above. Their
			// integer values do not follow the order of the table, so each one is written out
			// explicitly rather than derived from its position.
			symbolsData['ð'] = new Pcl.BarcodeSymbolData('ð', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
			symbolsData['ñ'] = new Pcl.BarcodeSymbolData('ñ', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
			symbolsData['ò'] = new Pcl.BarcodeSymbolData('ò', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
			symbolsData['ó'] = new Pcl.BarcodeSymbolData('ó', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
			symbolsData['ô'] = new Pcl.BarcodeSymbolData('ô', 98, new byte[] { 4, 1, 1, 3, 1, 1 });
			symbolsData['õ'] = new Pcl.BarcodeSymbolData('õ', 99, new byte[] { 1, 1, 3, 1, 4, 1 });
			symbolsData['ö'] = new Pcl.BarcodeSymbolData('ö', 101, new byte[] { 3, 1, 1, 1, 4, 1 });
			symbolsData['ý'] = new Pcl.BarcodeSymbolData('ý', 104, new byte[] { 2, 1, 1, 2, 1, 4 });
			// This last entry has -1 as its integer value and a seven-element width array, unlike
			// the six-element arrays of every other entry.
			symbolsData['ÿ'] = new Pcl.BarcodeSymbolData('ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
		}

		/// <summary>
		/// Prepends 'ð' and the application identifier to whatever it is given. For example,
		/// identifier "01" and input "1234" give "ð011234", while a null identifier gives "ð1234".
		/// GetBarcodeSymbols passes in data with the checksum already appended, so the checksum
		/// ends up last.
		/// </summary>
		protected override string GetDataToEncode(string originalData)
		{
			return "ð" + applicationIdentifier + originalData;
		}

		/// <summary>
		/// Builds the caption from the raw data rather than from GetDataToEncode, so the 'ð' prefix
		/// never appears in the readable text.
		/// </summary>
		protected override string GetBarcodeText()
		{
			var checkSum = "";
			// Only the first checksum symbol is shown, and only when showCheckSum is set and
			// GetCheckSumSymbols returns an array. Otherwise checkSum stays an empty string.
			if (showCheckSum)
			{
				char[] checkSumSymbols = GetCheckSumSymbols();

				if (checkSumSymbols != null)
					checkSum = new string(checkSumSymbols[0], 1);
			}

			// For identifier "01", data "1234" and checksum symbol 'K', this returns "(01)1234K".
			// With the checksum hidden it returns "(01)1234".
			return "(" + applicationIdentifier + ")" + data + checkSum;
		}

		protected override string GetBarcodeSymbols()
		{
			// Start and stop are checked separately, so one can appear without the other. Each is
			// empty unless showStartStopCharacters is true and its symbol is non-zero.
			string start = startSymbol != '\0' && showStartStopCharacters ? new string(startSymbol, 1) : "";
			string stop = stopSymbol != '\0' && showStartStopCharacters ? new string(stopSymbol, 1) : "";

			// The checksum is read here whatever showCheckSum is set to, so the encoded string
			// carries checkSumSymbols[0] even when the caption hides it.
			char[] checkSumSymbols = GetCheckSumSymbols();

			string checkSum = new string(checkSumSymbols[0], 1);

			// The checksum is appended before GetDataToEncode adds its prefix, so the order is
			// start, 'ð', identifier, data, checksum, stop. With the 'ý' start symbol shown,
			// identifier "01", data "1234" and checksum 'K', the result is "ýð011234K" followed by
			// the stop symbol.
			string dataToEncode = start + GetDataToEncode(data + checkSum) + stop;

			return dataToEncode;
		}
		#endregion
	}
}
