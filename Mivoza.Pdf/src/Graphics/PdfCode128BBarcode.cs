/*
 * Configures the PdfCode128Barcode base class. Both constructors set the inherited isMixedBarcode
 * flag to false. The Initialize override sets the start symbol, the string of characters the data
 * may contain, and one symbolsData entry per character, each pairing the character with a numeric
 * value and a byte array. GetDataToEncode returns the caller's string untouched. The table and
 * allowedSymbols exist only after Initialize has run. The three char constants name table entries
 * that code outside this class can refer to.
 */
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents Code128b barcode.
    /// </summary>
    public class PdfCode128BBarcode : PdfCode128Barcode
    {
        #region Constants

        /// <summary>
        /// Same character as the table entry with value 98. It is also the last character of
        /// allowedSymbols, so it may appear in caller data.
        /// </summary>
        internal const char ShiftSymbol = 'ô';
        /// <summary>
        /// Matches the table entry with value 99. Unlike ShiftSymbol, this character is absent from
        /// allowedSymbols.
        /// </summary>
        internal const char CodeCSymbol = 'ü';
        /// <summary>
        /// Matches the table entry with value 101. Like CodeCSymbol, it is not listed in
        /// allowedSymbols.
        /// </summary>
        internal const char CodeASymbol = 'ú';

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode128BBarcode"/> class.
        /// </summary>
        public PdfCode128BBarcode()
        {
            // Sets the inherited flag for instances built without data. The data constructor below
            // does the same, so both construction paths leave it false.
            isMixedBarcode = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode128BBarcode"/> class.
        /// </summary>
        /// <param name="data">The data to be encoded in the barcode.</param>
        public PdfCode128BBarcode(string data) : base(data)
        {
            // The data goes to the base constructor first, and the flag is cleared only after it
            // returns. That way false is what remains, even if the base constructor also writes
            // this field.
            isMixedBarcode = false;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Initializes barcode.
        /// </summary>
        protected override void Initialize()
        {
            // Base set-up runs first, so the start symbol, allowed characters and table entries
            // assigned below are the values left in place when this method returns.
            base.Initialize();

            // Set start symbol and allowed characters.

            startSymbol = 'ý';

            // Each character in this string has a symbolsData key below. The list runs from space
            // through DEL in ASCII order, followed by ð, ñ, ò, ó and ô. The characters ü, ú, ý and
            // ÿ have table entries but are left out of this list.
            allowedSymbols = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\u007Fðñòóô";

            // Create barcode glyphs.

            symbolsData[' '] = new BarcodeSymbolData(' ', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
            // In the printable range each value equals the character code minus 32. For example,
            // '!' (33) gets 1, '0' (48) gets 16 and DEL (127) gets 95. The values therefore run
            // from 0 to 95 without gaps, in the same order as allowedSymbols.
            symbolsData['!'] = new BarcodeSymbolData('!', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
            symbolsData['"'] = new BarcodeSymbolData('"', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
            symbolsData['#'] = new BarcodeSymbolData('#', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
            symbolsData['$'] = new BarcodeSymbolData('$', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
            symbolsData['%'] = new BarcodeSymbolData('%', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
            symbolsData['&'] = new BarcodeSymbolData('&', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
            symbolsData['\''] = new BarcodeSymbolData('\'', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
            symbolsData['('] = new BarcodeSymbolData('(', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
            symbolsData[')'] = new BarcodeSymbolData(')', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
            symbolsData['*'] = new BarcodeSymbolData('*', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
            symbolsData['+'] = new BarcodeSymbolData('+', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
            symbolsData[','] = new BarcodeSymbolData(',', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
            symbolsData['-'] = new BarcodeSymbolData('-', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
            symbolsData['.'] = new BarcodeSymbolData('.', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
            symbolsData['/'] = new BarcodeSymbolData('/', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
            symbolsData['0'] = new BarcodeSymbolData('0', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
            symbolsData['1'] = new BarcodeSymbolData('1', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
            symbolsData['2'] = new BarcodeSymbolData('2', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
            symbolsData['3'] = new BarcodeSymbolData('3', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
            symbolsData['4'] = new BarcodeSymbolData('4', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
            symbolsData['5'] = new BarcodeSymbolData('5', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
            symbolsData['6'] = new BarcodeSymbolData('6', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
            symbolsData['7'] = new BarcodeSymbolData('7', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
            symbolsData['8'] = new BarcodeSymbolData('8', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
            symbolsData['9'] = new BarcodeSymbolData('9', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
            symbolsData[':'] = new BarcodeSymbolData(':', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
            symbolsData[';'] = new BarcodeSymbolData(';', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
            symbolsData['<'] = new BarcodeSymbolData('<', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
            symbolsData['='] = new BarcodeSymbolData('=', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
            symbolsData['>'] = new BarcodeSymbolData('>', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
            symbolsData['?'] = new BarcodeSymbolData('?', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
            symbolsData['@'] = new BarcodeSymbolData('@', 32, new byte[] { 2, 3, 2, 1, 2, 1 });
            // Upper-case letters follow the same rule: 'A' is code 65, so its value is 65 − 32 =
            // 33, one more than '@' at 32.
            symbolsData['A'] = new BarcodeSymbolData('A', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
            symbolsData['B'] = new BarcodeSymbolData('B', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
            symbolsData['C'] = new BarcodeSymbolData('C', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
            symbolsData['D'] = new BarcodeSymbolData('D', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
            symbolsData['E'] = new BarcodeSymbolData('E', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
            symbolsData['F'] = new BarcodeSymbolData('F', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
            symbolsData['G'] = new BarcodeSymbolData('G', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
            symbolsData['H'] = new BarcodeSymbolData('H', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
            symbolsData['I'] = new BarcodeSymbolData('I', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
            symbolsData['J'] = new BarcodeSymbolData('J', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
            symbolsData['K'] = new BarcodeSymbolData('K', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
            symbolsData['L'] = new BarcodeSymbolData('L', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
            symbolsData['M'] = new BarcodeSymbolData('M', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
            symbolsData['N'] = new BarcodeSymbolData('N', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
            symbolsData['O'] = new BarcodeSymbolData('O', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
            symbolsData['P'] = new BarcodeSymbolData('P', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
            symbolsData['Q'] = new BarcodeSymbolData('Q', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
            symbolsData['R'] = new BarcodeSymbolData('R', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
            symbolsData['S'] = new BarcodeSymbolData('S', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
            symbolsData['T'] = new BarcodeSymbolData('T', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
            symbolsData['U'] = new BarcodeSymbolData('U', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
            symbolsData['V'] = new BarcodeSymbolData('V', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
            symbolsData['W'] = new BarcodeSymbolData('W', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
            symbolsData['X'] = new BarcodeSymbolData('X', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
            symbolsData['Y'] = new BarcodeSymbolData('Y', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
            symbolsData['Z'] = new BarcodeSymbolData('Z', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
            symbolsData['['] = new BarcodeSymbolData('[', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
            symbolsData['\\'] = new BarcodeSymbolData('\\', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
            symbolsData[']'] = new BarcodeSymbolData(']', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
            symbolsData['^'] = new BarcodeSymbolData('^', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
            symbolsData['_'] = new BarcodeSymbolData('_', 63, new byte[] { 1, 1, 1, 2, 2, 4 });
            symbolsData['`'] = new BarcodeSymbolData('`', 64, new byte[] { 1, 1, 1, 4, 2, 2 });
            // Lower-case letters continue the sequence: 'a' (97) maps to 65, one place after '`'
            // at 64.
            symbolsData['a'] = new BarcodeSymbolData('a', 65, new byte[] { 1, 2, 1, 1, 2, 4 });
            symbolsData['b'] = new BarcodeSymbolData('b', 66, new byte[] { 1, 2, 1, 4, 2, 1 });
            symbolsData['c'] = new BarcodeSymbolData('c', 67, new byte[] { 1, 4, 1, 1, 2, 2 });
            symbolsData['d'] = new BarcodeSymbolData('d', 68, new byte[] { 1, 4, 1, 2, 2, 1 });
            symbolsData['e'] = new BarcodeSymbolData('e', 69, new byte[] { 1, 1, 2, 2, 1, 4 });
            symbolsData['f'] = new BarcodeSymbolData('f', 70, new byte[] { 1, 1, 2, 4, 1, 2 });
            symbolsData['g'] = new BarcodeSymbolData('g', 71, new byte[] { 1, 2, 2, 1, 1, 4 });
            symbolsData['h'] = new BarcodeSymbolData('h', 72, new byte[] { 1, 2, 2, 4, 1, 1 });
            symbolsData['i'] = new BarcodeSymbolData('i', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
            symbolsData['j'] = new BarcodeSymbolData('j', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
            symbolsData['k'] = new BarcodeSymbolData('k', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
            symbolsData['l'] = new BarcodeSymbolData('l', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
            symbolsData['m'] = new BarcodeSymbolData('m', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
            symbolsData['n'] = new BarcodeSymbolData('n', 78, new byte[] { 2, 4, 1, 1, 1, 2 });
            symbolsData['o'] = new BarcodeSymbolData('o', 79, new byte[] { 1, 3, 4, 1, 1, 1 });
            symbolsData['p'] = new BarcodeSymbolData('p', 80, new byte[] { 1, 1, 1, 2, 4, 2 });
            symbolsData['q'] = new BarcodeSymbolData('q', 81, new byte[] { 1, 2, 1, 1, 4, 2 });
            symbolsData['r'] = new BarcodeSymbolData('r', 82, new byte[] { 1, 2, 1, 2, 4, 1 });
            symbolsData['s'] = new BarcodeSymbolData('s', 83, new byte[] { 1, 1, 4, 2, 1, 2 });
            symbolsData['t'] = new BarcodeSymbolData('t', 84, new byte[] { 1, 2, 4, 1, 1, 2 });
            symbolsData['u'] = new BarcodeSymbolData('u', 85, new byte[] { 1, 2, 4, 2, 1, 1 });
            symbolsData['v'] = new BarcodeSymbolData('v', 86, new byte[] { 4, 1, 1, 2, 1, 2 });
            symbolsData['w'] = new BarcodeSymbolData('w', 87, new byte[] { 4, 2, 1, 1, 1, 2 });
            symbolsData['x'] = new BarcodeSymbolData('x', 88, new byte[] { 4, 2, 1, 2, 1, 1 });
            symbolsData['y'] = new BarcodeSymbolData('y', 89, new byte[] { 2, 1, 2, 1, 4, 1 });
            symbolsData['z'] = new BarcodeSymbolData('z', 90, new byte[] { 2, 1, 4, 1, 2, 1 });
            symbolsData['{'] = new BarcodeSymbolData('{', 91, new byte[] { 4, 1, 2, 1, 2, 1 });
            symbolsData['|'] = new BarcodeSymbolData('|', 92, new byte[] { 1, 1, 1, 1, 4, 3 });
            symbolsData['}'] = new BarcodeSymbolData('}', 93, new byte[] { 1, 1, 1, 3, 4, 1 });
            symbolsData['~'] = new BarcodeSymbolData('~', 94, new byte[] { 1, 3, 1, 1, 4, 1 });
            // DEL closes the contiguous run at 95. Every entry after it has a value that does not
            // follow its character's code.
            symbolsData['\u007F'] = new BarcodeSymbolData('\u007F', 95, new byte[] { 1, 1, 4, 1, 1, 3 });
            // From here the values no longer follow character order: ð, ñ, ò and ó map to 102, 97,
            // 96 and 100. For these entries the value has to be read from the entry itself and
            // cannot be derived from the character.
            symbolsData['ð'] = new BarcodeSymbolData('ð', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
            symbolsData['ñ'] = new BarcodeSymbolData('ñ', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
            symbolsData['ò'] = new BarcodeSymbolData('ò', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
            symbolsData['ó'] = new BarcodeSymbolData('ó', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
            // This is the entry ShiftSymbol names. The next two lines hold the entries behind
            // CodeCSymbol and CodeASymbol, with values 99 and 101.
            symbolsData['ô'] = new BarcodeSymbolData('ô', 98, new byte[] { 4, 1, 1, 3, 1, 1 });
            symbolsData['ü'] = new BarcodeSymbolData('ü', 99, new byte[] { 1, 1, 3, 1, 4, 1 });
            symbolsData['ú'] = new BarcodeSymbolData('ú', 101, new byte[] { 3, 1, 1, 1, 4, 1 });
            // This is the start symbol assigned above. Its value, 104, is the highest in the
            // table.
            symbolsData['ý'] = new BarcodeSymbolData('ý', 104, new byte[] { 2, 1, 1, 2, 1, 4 });
            // This entry differs from every other: its value is −1 and its byte array has seven
            // elements instead of six. ÿ is neither in allowedSymbols nor the start symbol, and
            // nothing else in this class refers to it.
            symbolsData['ÿ'] = new BarcodeSymbolData('ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
        }

        /// <summary>
        /// Gets string to encode.
        /// </summary>
        /// <param name="originalData">Original string.</param>
        /// <returns>Encoded string.</returns>
        protected override string GetDataToEncode(string originalData)
        {
            // No mapping or filtering happens here; the result is the same reference as
            // originalData. A null or empty input is passed on as is, and characters outside
            // allowedSymbols are not removed at this step.
            return originalData;
        }

        #endregion
    }
}
