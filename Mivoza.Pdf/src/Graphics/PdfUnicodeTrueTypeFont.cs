/*
 * A PdfTrueTypeFont subclass whose stream-loading constructors pass true as the base constructor's
 * final argument; the other constructors wrap an existing font dictionary or copy another
 * instance, optionally with a new size.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    public class PdfUnicodeTrueTypeFont : PdfTrueTypeFont
    {
        internal PdfUnicodeTrueTypeFont(PdfCosDictionary fontDictionary, bool flag)
            : base(fontDictionary, flag)
        {
        }

        public PdfUnicodeTrueTypeFont(Stream stream, double size, bool embed)
            : base(stream, size, embed, true)
        {
        }

        public PdfUnicodeTrueTypeFont(Stream stream, int index, double size, bool embed)
            : base(stream, index, size, embed, true)
        {
        }

        public PdfUnicodeTrueTypeFont(PdfUnicodeTrueTypeFont font)
            : base((PdfTrueTypeFont)font)
        {
        }

        /// <summary>
        /// Copies the source font first, then replaces only its Size.
        /// </summary>
        public PdfUnicodeTrueTypeFont(PdfUnicodeTrueTypeFont font, double size)
            : this(font)
        {
            Size = size;
        }

        /// <summary>
        /// Reads and writes the inherited enableTextCopy field directly, with no other effect here.
        /// </summary>
        public bool EnableTextCopy
        {
            get { return enableTextCopy; }
            set { enableTextCopy = value; }
        }
    }
}
