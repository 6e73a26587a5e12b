/*
 * Supplies the table for Code 128 subset A: for each character or function key, the value that
 * enters the check sum and its bar and space widths. Initialize builds on the base setup,
 * replacing its allowed set, adding a start key and filling the table, while keeping the base stop
 * key. The constructors clear the mixed flag that the base sets, and GetDataToEncode returns the
 * text unchanged, so the check symbol is found by value and no key offset is used. The mixed
 * encoder in the base class also builds instances of this class and copies entries from their
 * tables, along with these three switch keys, into its own table.
 */
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents the PDF Code128 A barcode.
	/// </summary>
	public class PdfCode128ABarcode:
		PdfCode128Barcode
	{
		/// <summary>
		/// The shift, the switch to C and the switch to B use keys above the printable range, so
		/// they never collide with data characters.
		/// </summary>
		internal const char ShiftSymbol = (char)0xF4;   // Shift
		/// <summary>
		/// Key 0xFC is the 'ü' entry, which has value 99. When four or more digits follow in subset
		/// A, the mixed encoder appends this key and copies its entry into its own table, so the
		/// switch enters both the output and the check sum.
		/// </summary>
		internal const char CodeCSymbol = (char)0xFC;   // For transform to C
		/// <summary>
		/// Key 0xFB is the 'û' entry, which has value 100. The mixed encoder uses it in subset A
		/// only when the current character and the next both need B. A lone B character gets
		/// ShiftSymbol instead, which is the 'ô' entry with value 98.
		/// </summary>
		internal const char CodeBSymbol = (char)0xFB;   // For transform to B
		
		/// <summary>
		/// Initialize a new instance of the PdfCode128ABarcode class.
		/// </summary>
		public PdfCode128ABarcode() {
			// Without the mixed flag, GetCheckSumSymbols looks the check symbol up by value and
			// does not use a key offset.
			isMixedBarcode = false;
		}

		/// <summary>
		/// Initialize a new instance of the PdfCode128ABarcode class.
		/// </summary>
		/// <param name="data">The data to encode.</param>
		public PdfCode128ABarcode(string data): base(data) {
			// This assignment runs after base(data) returns. By then the base constructor has set
			// the flag to true and assigned Data, so the false set here is the value that stays.
			isMixedBarcode = false;
		}

		/// <summary>
		/// initializes default values
		/// </summary>
		protected override void Initialize() {
			// The base call runs first so that these assignments replace its allowed set. The stop
			// key it set is kept.
			base.Initialize();
			// Key 0xF9 is the 'ù' entry, which has value 103. GetCheckSumSymbols therefore starts
			// the sum at 103, the same start value the mixed encoder uses when it picks subset A.
			// The stop key 255 left by the base is the 'ÿ' entry at the end of the table.
			startSymbol = (char)0xF9;
			// Only upper case, digits, punctuation and control characters are allowed, plus the
			// special function keys. Lower-case letters are left out.
			allowedSymbols = "\0\x0001\x0002\x0003\x0004\x0005\x0006\x0007\b\t\n\v\f\r\x000e\x000f\x0010\x0011\x0012\x0013\x0014\x0015\x0016\x0017\x0018\x0019\x001a\x001b\x001c\x001d\x001e\x001f !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_ðñòóô";

			// Each entry holds a key, its check-sum value and six bar and space widths. Control
			// characters take values 64 to 95, after the printable ones.
			symbolsData[(char)0] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)0, 64, new byte[] { 1, 1, 1, 4, 2, 2 });
			// Each control character is keyed by its own code and takes its code plus 64, so
			// (char)1 gives 65.
			symbolsData[(char)1] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)1, 65, new byte[] { 1, 2, 1, 1, 2, 4 });
			symbolsData[(char)2] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)2, 66, new byte[] { 1, 2, 1, 4, 2, 1 });
			symbolsData[(char)3] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)3, 67, new byte[] { 1, 4, 1, 1, 2, 2 });
			symbolsData[(char)4] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)4, 68, new byte[] { 1, 4, 1, 2, 2, 1 });
			symbolsData[(char)5] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)5, 69, new byte[] { 1, 1, 2, 2, 1, 4 });
			symbolsData[(char)6] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)6, 70, new byte[] { 1, 1, 2, 4, 1, 2 });
			symbolsData[(char)7] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)7, 71, new byte[] { 1, 2, 2, 1, 1, 4 });
			symbolsData[(char)8] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)8, 72, new byte[] { 1, 2, 2, 4, 1, 1 });
			// '\t' is code 9, so it gets 9 + 64 = 73. The entries keyed by escape sequences follow
			// the same rule as the numeric casts above them.
			symbolsData[(char)'\t'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\t', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
			symbolsData[(char)'\n'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\n', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
			symbolsData[(char)'\v'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\v', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
			symbolsData[(char)'\f'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\f', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
			symbolsData[(char)'\r'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\r', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
			symbolsData[(char)'\x000e'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x000e', 78, new byte[] { 2, 4, 1, 1, 1, 2 });
			symbolsData[(char)'\x000f'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x000f', 79, new byte[] { 1, 3, 4, 1, 1, 1 });
			symbolsData[(char)'\x0010'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x0010', 80, new byte[] { 1, 1, 1, 2, 4, 2 });
			symbolsData[(char)'\x0011'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x0011', 81, new byte[] { 1, 2, 1, 1, 4, 2 });
			symbolsData[(char)'\x0012'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x0012', 82, new byte[] { 1, 2, 1, 2, 4, 1 });
			symbolsData[(char)'\x0013'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x0013', 83, new byte[] { 1, 1, 4, 2, 1, 2 });
			symbolsData[(char)'\x0014'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x0014', 84, new byte[] { 1, 2, 4, 1, 1, 2 });
			symbolsData[(char)'\x0015'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x0015', 85, new byte[] { 1, 2, 4, 2, 1, 1 });
			symbolsData[(char)'\x0016'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x0016', 86, new byte[] { 4, 1, 1, 2, 1, 2 });
			symbolsData[(char)'\x0017'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x0017', 87, new byte[] { 4, 2, 1, 1, 1, 2 });
			symbolsData[(char)'\x0018'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x0018', 88, new byte[] { 4, 2, 1, 2, 1, 1 });
			symbolsData[(char)'\x0019'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x0019', 89, new byte[] { 2, 1, 2, 1, 4, 1 });
			symbolsData[(char)'\x001a'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x001a', 90, new byte[] { 2, 1, 4, 1, 2, 1 });
			symbolsData[(char)'\x001b'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x001b', 91, new byte[] { 4, 1, 2, 1, 2, 1 });
			symbolsData[(char)'\x001c'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x001c', 92, new byte[] { 1, 1, 1, 1, 4, 3 });
			symbolsData[(char)'\x001d'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x001d', 93, new byte[] { 1, 1, 1, 3, 4, 1 });
			symbolsData[(char)'\x001e'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x001e', 94, new byte[] { 1, 3, 1, 1, 4, 1 });
			// '\x001f' is code 31, so it gets 31 + 64 = 95, the top of the control run. Value 96
			// comes next, from the function entries further down.
			symbolsData[(char)'\x001f'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\x001f', 95, new byte[] { 1, 1, 4, 1, 1, 3 });
			// Space starts the printable run at value 0, and the values rise in character order up
			// to 63.
			symbolsData[(char)' '] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)' ', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
			// Each printable character takes its code minus 32, so '!' (code 33) gets 1. The space
			// entry above has value 0, and the mixed encoder stores it under key 0 as the check
			// pattern for empty input.
			symbolsData[(char)'!'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'!', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
			symbolsData[(char)'"'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'"', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
			symbolsData[(char)'#'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'#', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
			symbolsData[(char)'$'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'$', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
			symbolsData[(char)'%'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'%', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
			symbolsData[(char)'&'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'&', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
			symbolsData[(char)'\''] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\'', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
			symbolsData[(char)'('] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'(', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
			symbolsData[(char)')'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)')', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
			symbolsData[(char)'*'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'*', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
			symbolsData[(char)'+'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'+', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
			symbolsData[(char)','] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)',', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
			symbolsData[(char)'-'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'-', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
			symbolsData[(char)'.'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'.', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
			symbolsData[(char)'/'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'/', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
			// Digits follow the same rule, so digit d gets 16 + d: '0' gives 16 and '9' gives 25.
			// This subset encodes one digit per symbol. Only subset C packs digits in pairs.
			symbolsData[(char)'0'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'0', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
			symbolsData[(char)'1'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'1', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
			symbolsData[(char)'2'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'2', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
			symbolsData[(char)'3'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'3', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
			symbolsData[(char)'4'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'4', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
			symbolsData[(char)'5'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'5', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
			symbolsData[(char)'6'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'6', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
			symbolsData[(char)'7'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'7', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
			symbolsData[(char)'8'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'8', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
			symbolsData[(char)'9'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'9', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
			symbolsData[(char)':'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)':', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
			symbolsData[(char)';'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)';', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
			symbolsData[(char)'<'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'<', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
			symbolsData[(char)'='] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'=', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
			symbolsData[(char)'>'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'>', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
			symbolsData[(char)'?'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'?', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
			symbolsData[(char)'@'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'@', 32, new byte[] { 2, 3, 2, 1, 2, 1 });
			// 'A' is code 65, so it gets 65 - 32 = 33. For the one-character input "A", the mixed
			// encoder computes (103 + 33) % 103 = 33, so the check value equals this entry's own
			// value.
			symbolsData[(char)'A'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'A', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
			// A worked example for this class with data "AB": GetDataToEncode returns the text
			// unchanged, so GetCheckSumSymbols sums 103 + 33 × 1 + 34 × 2 = 204. Then 204 % 103 =
			// 101, which is the value of the 'ó' entry.
			symbolsData[(char)'B'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'B', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
			symbolsData[(char)'C'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'C', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
			symbolsData[(char)'D'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'D', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
			symbolsData[(char)'E'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'E', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
			symbolsData[(char)'F'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'F', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
			symbolsData[(char)'G'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'G', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
			symbolsData[(char)'H'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'H', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
			symbolsData[(char)'I'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'I', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
			symbolsData[(char)'J'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'J', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
			symbolsData[(char)'K'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'K', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
			symbolsData[(char)'L'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'L', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
			symbolsData[(char)'M'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'M', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
			symbolsData[(char)'N'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'N', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
			symbolsData[(char)'O'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'O', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
			symbolsData[(char)'P'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'P', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
			symbolsData[(char)'Q'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'Q', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
			symbolsData[(char)'R'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'R', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
			symbolsData[(char)'S'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'S', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
			symbolsData[(char)'T'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'T', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
			symbolsData[(char)'U'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'U', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
			symbolsData[(char)'V'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'V', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
			symbolsData[(char)'W'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'W', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
			symbolsData[(char)'X'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'X', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
			symbolsData[(char)'Y'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'Y', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
			symbolsData[(char)'Z'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'Z', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
			symbolsData[(char)'['] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'[', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
			symbolsData[(char)'\\'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'\\', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
			symbolsData[(char)']'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)']', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
			symbolsData[(char)'^'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'^', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
			// '_' gets 95 - 32 = 63 and closes the printable run. The characters after it in code
			// order, lower case included, are absent from this table and from allowedSymbols. In
			// subset A, the mixed encoder therefore sends them through a shift or a switch to B.
			symbolsData[(char)'_'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'_', 63, new byte[] { 1, 1, 1, 2, 2, 4 });
			// These function and control symbols take values 96 to 103. Their keys are arbitrary
			// chars, while the value is what enters the check sum.
			symbolsData[(char)'ð'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'ð', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
			// In this run, value order differs from key order: 'ò' carries 96, 'ñ' carries 97 and
			// 'ð' carries 102. Only the value enters the check sum, and a check value from 96 to
			// 102 is looked up by value, so these values decide which pattern such a check prints.
			symbolsData[(char)'ñ'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'ñ', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
			symbolsData[(char)'ò'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'ò', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
			symbolsData[(char)'ó'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'ó', 101, new byte[] { 3, 1, 1, 1, 4, 1 });
			// 'ô' is the key of ShiftSymbol. Used at weight n, it adds 98 × n to the check sum,
			// and the shifted B character that follows takes weight n + 1.
			symbolsData[(char)'ô'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'ô', 98, new byte[] { 4, 1, 1, 3, 1, 1 });
			// 'ü' is the key of CodeCSymbol and 'û' below is the key of CodeBSymbol. Neither key
			// is in allowedSymbols, while 'ð' to 'ô' are.
			symbolsData[(char)'ü'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'ü', 99, new byte[] { 1, 1, 3, 1, 4, 1 });
			symbolsData[(char)'û'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'û', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
			// 'ù' is the start key set in Initialize. Its value 103 lies outside the check range
			// of 0 to 102, because the sum is reduced modulo 103 before any lookup.
			symbolsData[(char)'ù'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'ù', 103, new byte[] { 2, 1, 1, 4, 1, 2 });
			// The stop pattern has seven widths, not six. Its value of -1 keeps it out of value
			// lookups.
			symbolsData[(char)'ÿ'] = new Mivoza.Pdf.Pcl.BarcodeSymbolData((char)'ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
		}

		/// <summary>
		/// Generates data to encode
		/// </summary>
		/// <param name="originalData"></param>
		/// <returns></returns>
		protected override string GetDataToEncode(string originalData) {
			// Subset A needs no subset switches, so the text is encoded as given. The table is not
			// rebuilt, so it keeps the entries from Initialize.
			return originalData;
		}
	}
}
