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
        /// These three characters are keys in the table built by Initialize. 'ô' maps to code value
        /// 98, 'ü' to 99 and 'ú' to 101, so changing a constant here without changing its table
        /// entry breaks the lookup.
        /// </summary>
        internal const char logToken = 'ô';
        internal const char rootMessage = 'ü';
        internal const char timerDisposed = 'ú';

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode128BBarcode"/> class.
        /// </summary>
        public PdfCode128BBarcode()
        {
            // Marks this as a single-subset barcode. It is set in both constructors because each
            // one builds the object on its own.
            isMixedBarcode = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode128BBarcode"/> class.
        /// </summary>
        /// <param name="data">The data to be encoded in the barcode.</param>
        public PdfCode128BBarcode(string data) : base(data)
        {
            isMixedBarcode = false;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Initializes barcode.
        /// </summary>
        protected override void Initialize()
        {
            // The base initialization must run first, so that the entries below are added to the
            // glyph table it prepares and nothing it sets up overwrites them.
            base.Initialize();

            // Set start symbol and allowed characters.

            startSymbol = 'ý';

            // This string starts at space (32) and runs in character order to DEL (127), giving
            // the 96 data characters of subset B. It also lists 'ð' to 'ô', whose code values are
            // 96 to 102. 'ü', 'ú', 'ý' and 'ÿ' are not listed, even though the table below gives
            // them glyphs.
            allowedSymbols = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\u007Fðñòóô";

            // Create barcode glyphs.

            parentOutput[' '] = new BitmapQueue(' ', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
            // Each entry holds the character, its Code 128 value, and six alternating bar and
            // space widths in modules, starting with a bar. Every six-element pattern adds up to
            // 11 modules; for '!' that is 2+2+2+1+2+2 = 11. The value is the weight used for the
            // checksum, so each value must stay unique and match its pattern.
            parentOutput['!'] = new BitmapQueue('!', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
            parentOutput['"'] = new BitmapQueue('"', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
            parentOutput['#'] = new BitmapQueue('#', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
            parentOutput['$'] = new BitmapQueue('$', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
            parentOutput['%'] = new BitmapQueue('%', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
            parentOutput['&'] = new BitmapQueue('&', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
            parentOutput['\''] = new BitmapQueue('\'', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
            parentOutput['('] = new BitmapQueue('(', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
            parentOutput[')'] = new BitmapQueue(')', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
            parentOutput['*'] = new BitmapQueue('*', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
            parentOutput['+'] = new BitmapQueue('+', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
            parentOutput[','] = new BitmapQueue(',', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
            parentOutput['-'] = new BitmapQueue('-', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
            parentOutput['.'] = new BitmapQueue('.', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
            parentOutput['/'] = new BitmapQueue('/', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
            parentOutput['0'] = new BitmapQueue('0', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
            parentOutput['1'] = new BitmapQueue('1', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
            parentOutput['2'] = new BitmapQueue('2', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
            parentOutput['3'] = new BitmapQueue('3', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
            parentOutput['4'] = new BitmapQueue('4', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
            parentOutput['5'] = new BitmapQueue('5', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
            parentOutput['6'] = new BitmapQueue('6', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
            parentOutput['7'] = new BitmapQueue('7', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
            parentOutput['8'] = new BitmapQueue('8', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
            parentOutput['9'] = new BitmapQueue('9', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
            parentOutput[':'] = new BitmapQueue(':', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
            parentOutput[';'] = new BitmapQueue(';', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
            parentOutput['<'] = new BitmapQueue('<', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
            parentOutput['='] = new BitmapQueue('=', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
            // For the printable characters, the value is the character code minus 32. For example,
            // '>' is 62 - 32 = 30, and 'A' is 65 - 32 = 33.
            parentOutput['>'] = new BitmapQueue('>', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
            parentOutput['?'] = new BitmapQueue('?', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
            parentOutput['@'] = new BitmapQueue('@', 32, new byte[] { 2, 3, 2, 1, 2, 1 });
            parentOutput['A'] = new BitmapQueue('A', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
            parentOutput['B'] = new BitmapQueue('B', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
            parentOutput['C'] = new BitmapQueue('C', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
            parentOutput['D'] = new BitmapQueue('D', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
            parentOutput['E'] = new BitmapQueue('E', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
            parentOutput['F'] = new BitmapQueue('F', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
            parentOutput['G'] = new BitmapQueue('G', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
            parentOutput['H'] = new BitmapQueue('H', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
            parentOutput['I'] = new BitmapQueue('I', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
            parentOutput['J'] = new BitmapQueue('J', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
            parentOutput['K'] = new BitmapQueue('K', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
            parentOutput['L'] = new BitmapQueue('L', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
            parentOutput['M'] = new BitmapQueue('M', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
            parentOutput['N'] = new BitmapQueue('N', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
            parentOutput['O'] = new BitmapQueue('O', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
            parentOutput['P'] = new BitmapQueue('P', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
            parentOutput['Q'] = new BitmapQueue('Q', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
            parentOutput['R'] = new BitmapQueue('R', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
            parentOutput['S'] = new BitmapQueue('S', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
            parentOutput['T'] = new BitmapQueue('T', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
            parentOutput['U'] = new BitmapQueue('U', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
            parentOutput['V'] = new BitmapQueue('V', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
            parentOutput['W'] = new BitmapQueue('W', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
            parentOutput['X'] = new BitmapQueue('X', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
            parentOutput['Y'] = new BitmapQueue('Y', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
            parentOutput['Z'] = new BitmapQueue('Z', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
            parentOutput['['] = new BitmapQueue('[', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
            parentOutput['\\'] = new BitmapQueue('\\', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
            parentOutput[']'] = new BitmapQueue(']', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
            parentOutput['^'] = new BitmapQueue('^', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
            parentOutput['_'] = new BitmapQueue('_', 63, new byte[] { 1, 1, 1, 2, 2, 4 });
            parentOutput['`'] = new BitmapQueue('`', 64, new byte[] { 1, 1, 1, 4, 2, 2 });
            parentOutput['a'] = new BitmapQueue('a', 65, new byte[] { 1, 2, 1, 1, 2, 4 });
            parentOutput['b'] = new BitmapQueue('b', 66, new byte[] { 1, 2, 1, 4, 2, 1 });
            parentOutput['c'] = new BitmapQueue('c', 67, new byte[] { 1, 4, 1, 1, 2, 2 });
            parentOutput['d'] = new BitmapQueue('d', 68, new byte[] { 1, 4, 1, 2, 2, 1 });
            parentOutput['e'] = new BitmapQueue('e', 69, new byte[] { 1, 1, 2, 2, 1, 4 });
            parentOutput['f'] = new BitmapQueue('f', 70, new byte[] { 1, 1, 2, 4, 1, 2 });
            parentOutput['g'] = new BitmapQueue('g', 71, new byte[] { 1, 2, 2, 1, 1, 4 });
            parentOutput['h'] = new BitmapQueue('h', 72, new byte[] { 1, 2, 2, 4, 1, 1 });
            parentOutput['i'] = new BitmapQueue('i', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
            parentOutput['j'] = new BitmapQueue('j', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
            parentOutput['k'] = new BitmapQueue('k', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
            parentOutput['l'] = new BitmapQueue('l', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
            parentOutput['m'] = new BitmapQueue('m', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
            parentOutput['n'] = new BitmapQueue('n', 78, new byte[] { 2, 4, 1, 1, 1, 2 });
            parentOutput['o'] = new BitmapQueue('o', 79, new byte[] { 1, 3, 4, 1, 1, 1 });
            parentOutput['p'] = new BitmapQueue('p', 80, new byte[] { 1, 1, 1, 2, 4, 2 });
            parentOutput['q'] = new BitmapQueue('q', 81, new byte[] { 1, 2, 1, 1, 4, 2 });
            parentOutput['r'] = new BitmapQueue('r', 82, new byte[] { 1, 2, 1, 2, 4, 1 });
            parentOutput['s'] = new BitmapQueue('s', 83, new byte[] { 1, 1, 4, 2, 1, 2 });
            parentOutput['t'] = new BitmapQueue('t', 84, new byte[] { 1, 2, 4, 1, 1, 2 });
            parentOutput['u'] = new BitmapQueue('u', 85, new byte[] { 1, 2, 4, 2, 1, 1 });
            parentOutput['v'] = new BitmapQueue('v', 86, new byte[] { 4, 1, 1, 2, 1, 2 });
            parentOutput['w'] = new BitmapQueue('w', 87, new byte[] { 4, 2, 1, 1, 1, 2 });
            parentOutput['x'] = new BitmapQueue('x', 88, new byte[] { 4, 2, 1, 2, 1, 1 });
            parentOutput['y'] = new BitmapQueue('y', 89, new byte[] { 2, 1, 2, 1, 4, 1 });
            parentOutput['z'] = new BitmapQueue('z', 90, new byte[] { 2, 1, 4, 1, 2, 1 });
            parentOutput['{'] = new BitmapQueue('{', 91, new byte[] { 4, 1, 2, 1, 2, 1 });
            parentOutput['|'] = new BitmapQueue('|', 92, new byte[] { 1, 1, 1, 1, 4, 3 });
            parentOutput['}'] = new BitmapQueue('}', 93, new byte[] { 1, 1, 1, 3, 4, 1 });
            parentOutput['~'] = new BitmapQueue('~', 94, new byte[] { 1, 3, 1, 1, 4, 1 });
            // DEL (0x7F) takes the last data value, 95. Characters with values from 96 upward are
            // not in character order, so their values are given one by one.
            parentOutput['\u007F'] = new BitmapQueue('\u007F', 95, new byte[] { 1, 1, 4, 1, 1, 3 });
            // For 'ð' to 'ý', the code values do not follow the character order, so 'ð' is 102
            // while 'ñ' is 97. Each value must stay with the pattern it is paired with.
            parentOutput['ð'] = new BitmapQueue('ð', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
            parentOutput['ñ'] = new BitmapQueue('ñ', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
            parentOutput['ò'] = new BitmapQueue('ò', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
            parentOutput['ó'] = new BitmapQueue('ó', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
            parentOutput['ô'] = new BitmapQueue('ô', 98, new byte[] { 4, 1, 1, 3, 1, 1 });
            parentOutput['ü'] = new BitmapQueue('ü', 99, new byte[] { 1, 1, 3, 1, 4, 1 });
            parentOutput['ú'] = new BitmapQueue('ú', 101, new byte[] { 3, 1, 1, 1, 4, 1 });
            // This is the start symbol assigned above. Its value, 104, is the weight that begins
            // the checksum sum.
            parentOutput['ý'] = new BitmapQueue('ý', 104, new byte[] { 2, 1, 1, 2, 1, 4 });
            // This is the only entry with seven elements, which add up to 2+3+3+1+1+1+2 = 13
            // modules, and with the value -1. It matches the Code 128 stop pattern, and its value
            // never enters the checksum.
            parentOutput['ÿ'] = new BitmapQueue('ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
        }

        /// <summary>
        /// Gets string to encode.
        /// </summary>
        /// <param name="originalData">Original string.</param>
        /// <returns>Encoded string.</returns>
        protected override string GetDataToEncode(string originalData)
        {
            // In subset B the input needs no mapping, so the text is passed on as it is.
            // Characters not in the allowed set are left for the base class to handle.
            return originalData;
        }

        #endregion
    }
}
