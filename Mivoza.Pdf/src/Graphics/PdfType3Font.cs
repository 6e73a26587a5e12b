using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents type 3 font.
    /// </summary>
    public class PdfType3Font : PdfFont
    {

        #region Fields

        private PdfType3GlyphCollection glyphs;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfType3Font"/> class.
        /// </summary>
        public PdfType3Font()
            : this("Unknown")
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfType3Font"/> class.<br />
        /// </summary>
        /// <param name="name">Name of type 3 font. Should be unique.</param>
        public PdfType3Font(string name)
        {
            if (name == null || string.IsNullOrEmpty(name.Trim()))
            {
                name = "Unknown";
            }

            FontDictionary = new PdfCosDictionaryContainer();
            FontDictionary[PdfNames.Name] = new PdfCosName("/" + name);
            FontDictionary[PdfNames.Type] = PdfNames.Font;
            FontDictionary[PdfNames.Subtype] = PdfNames.Type3;
            FontDictionary[PdfNames.FirstChar] = new PdfCosNumber(0);
            FontDictionary[PdfNames.LastChar] = new PdfCosNumber(255);
            FontDictionary[PdfNames.Widths] = new PdfCosArray(new double[256]);
            FontBBox = new PdfStandardRectangle(0, 0, 0, 0);
            FontMatrix = new PdfMatrix(1, 0, 0, 1, 0, 0);
            FontDictionary[PdfNames.Encoding] = CreateEncoding();
            FontDictionary[PdfNames.CharProcs] = new PdfCosDictionaryContainer();

            glyphs = new PdfType3GlyphCollection(this);
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets glyph collection of the font.
        /// </summary>
        public PdfType3GlyphCollection Glyphs
        {
            get
            {
                return glyphs;
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the code of the first character in font.
        /// </summary>
        public byte FirstChar
        {
            get
            {
                return (byte)FontDictionary.GetKeyValueAsInteger(PdfNames.FirstChar, 0);
            }
            set
            {
                FontDictionary[PdfNames.FirstChar] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the code of the las character in font.
        /// </summary>
        public byte LastChar
        {
            get
            {
                return (byte)FontDictionary.GetKeyValueAsInteger(PdfNames.LastChar, 255);
            }
            set
            {
                FontDictionary[PdfNames.LastChar] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the glyph widths for characters in a font.<br />
        /// An array of (LastChar - FirstChar + 1) numbers, each element being the glyph width for the character code that is equal to FirstChar plus the array index.
        /// </summary>
        public double[] Widths
        {
            get
            {
                double[] array = null;
                PdfCosArray warray = FontDictionary[PdfNames.Widths] as PdfCosArray;
                if (warray != null)
                {
                    array = warray.ToDoubleArray();
                }

                return array;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Widths");
                }

                FontDictionary[PdfNames.Widths] = new PdfCosArray(value);
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies a rectangle expressed in the glyph space coordinate system that shall be large enough
        /// to completely contain all marks that are painted by any glyph in font.
        /// </summary>
        public PdfStandardRectangle FontBBox
        {
            get
            {
                PdfStandardRectangle rect = null;
                PdfCosArray carray = FontDictionary[PdfNames.FontBBox] as PdfCosArray;
                if (carray != null && carray.Length >= 4)
                {
                    rect = new PdfStandardRectangle(carray);
                }

                return rect;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("FontBBox");
                }

                FontDictionary[PdfNames.FontBBox] = value.CosArray;
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies a mapping from glyph space to text space space.
        /// </summary>
        public PdfMatrix FontMatrix
        {
            get
            {
                PdfMatrix matrix = null;
                PdfCosArray carray = FontDictionary[PdfNames.FontMatrix] as PdfCosArray;
                if (carray != null && carray.Length >= 6)
                {
                    matrix = new PdfMatrix(carray.ToDoubleArray());
                }

                return matrix;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("FontMatrix");
                }
                FontDictionary[PdfNames.FontMatrix] = new PdfCosArray(new double[] { value.M11, value.M12, value.M21, value.M22, value.TX, value.TY });
            }
        }

        #endregion

        #region Methods

        private PdfCosDictionaryContainer CreateEncoding()
        {
            PdfCosDictionaryContainer encoding = new PdfCosDictionaryContainer();
            encoding[PdfNames.Type] = PdfNames.Encoding;

            PdfCosArray differences = new PdfCosArray();
            differences.Add(new PdfCosNumber(0));
            for (int n = 0; n < 256; n++)
            {
                string glyphName = n.ToString("x02");
                differences.Add(new PdfCosName("/" + glyphName));
            }

            encoding[PdfNames.Differences] = differences;

            return encoding;
        }

        #endregion

        internal override bool IsSimpleFont
        {
            get
            {
                return true;
            }
        }

        internal override double ScaledAscent
        {
            get
            {
                return Size;
            }
        }

        internal override double AdjustedSize
        {
            get
            {
                return Size;
            }
        }

        internal override byte[] EncodeDelimitedString(string text)
        {
            text = "(" + EscapeString(text) + ")";
            return WinAnsiEncoding.Instance.Encode(text);
        }

        internal override double GetCharWidth(char character)
        {
            double width = 0;

            int code = (byte)character - FirstChar;
            if (code >= 0 && (byte)character <= LastChar)
            {
                double[] warray = Widths;
                if (code < warray.Length)
                {
                    width = warray[code];
                }
            }

            PdfPoint swidth = FontMatrix.GetAxisScaleFactors();
            return width * swidth.X * 1000;
        }
    }
}
