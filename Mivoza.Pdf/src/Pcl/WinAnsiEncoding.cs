namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// WinAnsiEncoding: ASCII, the 0x80-0x9F table of PDF Annex D, Latin-1 above.
    /// </summary>
    internal class WinAnsiEncoding : SingleByteEncoding
    {
        /// <summary>
        /// The shared instance is built once, when the type is first used. The constructor stays
        /// internal, so further instances can still be made.
        /// </summary>
        private static WinAnsiEncoding instance = new WinAnsiEncoding();

        internal WinAnsiEncoding()
        {
            char[] chars = new char[256];
            // Every code first maps to the character of the same number. Then only the 32 codes
            // 0x80-0x9F are overwritten, so the string must hold at least 32 characters or CopyTo
            // throws. The codes table stays the identity map.
            for (int i = 0; i < 256; i++)
            {
                this.codes[i] = (byte)i;
                chars[i] = (char)i;
            }

            "\u20AC\u0081\u201A\u0192\u201E\u2026\u2020\u2021\u02C6\u2030\u0160\u2039\u0152\u008D\u017D\u008F\u0090\u2018\u2019\u201C\u201D\u2022\u2013\u2014\u02DC\u2122\u0161\u203A\u0153\u009D\u017E\u0178".CopyTo(0, chars, 0x80, 32);
            this.characters = new string(chars);
        }

        internal static WinAnsiEncoding Instance
        {
            get { return instance; }
        }
    }

    /// <summary>
    /// MacRomanEncoding of PDF Annex D: ASCII, then the Mac OS Roman upper half.
    /// </summary>
    internal class MacRomanEncoding : SingleByteEncoding
    {
        private static MacRomanEncoding instance = new MacRomanEncoding();

        internal static MacRomanEncoding Instance
        {
            get { return instance; }
        }

        internal MacRomanEncoding()
        {
            char[] chars = new char[256];
            // Starting from the identity map, the joined string replaces every code from 0x80 to
            // 0xFF. It must hold at least 128 characters or CopyTo throws.
            for (int i = 0; i < 256; i++)
            {
                this.codes[i] = (byte)i;
                chars[i] = (char)i;
            }

            ("\u00C4\u00C5\u00C7\u00C9\u00D1\u00D6\u00DC\u00E1\u00E0\u00E2\u00E4\u00E3\u00E5\u00E7\u00E9\u00E8" +
             "\u00EA\u00EB\u00ED\u00EC\u00EE\u00EF\u00F1\u00F3\u00F2\u00F4\u00F6\u00F5\u00FA\u00F9\u00FB\u00FC" +
             "\u2020\u00B0\u00A2\u00A3\u00A7\u2022\u00B6\u00DF\u00AE\u00A9\u2122\u00B4\u00A8\u2260\u00C6\u00D8" +
             "\u221E\u00B1\u2264\u2265\u00A5\u00B5\u2202\u2211\u220F\u03C0\u222B\u00AA\u00BA\u03A9\u00E6\u00F8" +
             "\u00BF\u00A1\u00AC\u221A\u0192\u2248\u2206\u00AB\u00BB\u2026\u00A0\u00C0\u00C3\u00D5\u0152\u0153" +
             "\u2013\u2014\u201C\u201D\u2018\u2019\u00F7\u25CA\u00FF\u0178\u2044\u00A4\u2039\u203A\uFB01\uFB02" +
             "\u2021\u00B7\u201A\u201E\u2030\u00C2\u00CA\u00C1\u00CB\u00C8\u00CD\u00CE\u00CF\u00CC\u00D3\u00D4" +
             "\u00F0\u00D2\u00DA\u00DB\u00D9\u0131\u02C6\u02DC\u00AF\u02D8\u02D9\u02DA\u00B8\u02DD\u02DB\u02C7").CopyTo(0, chars, 0x80, 128);
            this.characters = new string(chars);
        }
    }

    /// <summary>
    /// PDFDocEncoding of PDF Annex D: Latin-1 with its own 0x18-0x1F and 0x80-0xA0 characters.
    /// </summary>
    internal class PdfDocEncoding : SingleByteEncoding
    {
        private static PdfDocEncoding instance = new PdfDocEncoding();

        internal PdfDocEncoding()
        {
            // The identity map is patched twice: 8 characters go to 0x18-0x1F and 33 go to
            // 0x80-0xA0 (0x80 + 33 = 0xA1). Every other code keeps the character of the same
            // number.
            char[] chars = new char[256];
            for (int i = 0; i < 256; i++)
            {
                this.codes[i] = (byte)i;
                chars[i] = (char)i;
            }

            "\u02D8\u02C7\u02C6\u02D9\u02DD\u02DB\u02DA\u02DC".CopyTo(0, chars, 0x18, 8);
            ("\u2022\u2020\u2021\u2026\u2014\u2013\u0192\u2044\u2039\u203A\u2212\u2030\u201E\u201C\u201D\u2018" +
             "\u2019\u201A\u2122\uFB01\uFB02\u0141\u0152\u0160\u0178\u017D\u0131\u0142\u0153\u0161\u017E\u009F\u20AC").CopyTo(0, chars, 0x80, 33);
            this.characters = new string(chars);
        }

        internal static PdfDocEncoding Instance
        {
            get { return instance; }
        }
    }
}
