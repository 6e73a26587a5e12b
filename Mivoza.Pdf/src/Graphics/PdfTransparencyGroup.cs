/*
 * Adds the transparency-group settings to a group dictionary: the color space (/CS) and the
 * isolated (/I) and knockout (/K) flags. The color space is cached in a field and written through
 * to the dictionary on set. The flags are read and written directly against the dictionary and
 * read as false when absent.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Operators;

namespace Mivoza.Pdf.Graphics
{
    public class PdfTransparencyGroup : PdfGroupXObject
    {
        private PdfColorSpace colorSpace;

        #region Constructor

        public PdfTransparencyGroup()
        {
            // The base constructor has already set /Type /Group, so a new instance carries both
            // /Type and /S /Transparency.
            cosGroup[PdfNames.S] = PdfNames.Transparency;
        }

        internal PdfTransparencyGroup(PdfCosDictionary dictionary) : base(dictionary)
        {
            // The color space is built only when /CS is present; otherwise ColorSpace stays null.
            PdfCosObject cosColorSpace = dictionary[PdfNames.CS];
            if (cosColorSpace != null)
            {
                colorSpace = PdfColorSpace.CreateFromCosColorSpace(cosColorSpace);
            }
        }

        #endregion

        #region Public properties

        public PdfColorSpace ColorSpace
        {
            get
            {
                return colorSpace;
            }
            set
            {
                colorSpace = value;
                if (colorSpace != null)
                {
                    cosGroup[PdfNames.CS] = colorSpace.ColorSpaceObject;
                }
                else
                {
                    cosGroup[PdfNames.CS] = null;
                }
            }
        }

        public bool Isolated
        {
            get
            {
                return cosGroup.GetKeyValueAsBool(PdfNames.I, false);
            }
            set
            {
                cosGroup[PdfNames.I] = new PdfCosBoolean(value);
            }
        }

        public bool Knockout
        {
            get
            {
                return cosGroup.GetKeyValueAsBool(PdfNames.K, false);
            }
            set
            {
                cosGroup[PdfNames.K] = new PdfCosBoolean(value);
            }
        }
        #endregion

    }
}
