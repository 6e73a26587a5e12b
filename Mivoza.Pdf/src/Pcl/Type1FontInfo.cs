using System.Collections.Generic;

namespace Mivoza.Pdf.Pcl
{
    internal class Type1FontInfo
    {
        private string fontName;
        private string fullName;
        private string familyName;
        private string weight;
        private double italicAngle;
        private bool isFixedPitch;
        private string characterSet;
        private double[] fontBBox;
        private double underlinePosition;
        private double underlineThickness;
        private string encodingScheme = "FontSpecific";
        private double capHeight;
        private double xHeight;
        private double ascender;
        private double descender;
        private double stdHW;
        private double stdVW;
        private Dictionary<int, double> widths;
        private double defaultWidth;
        private double maxWidth;
        private int firstChar;
        private int lastChar;

        /// <summary>
        /// DefaultWidth, MaxWidth, FirstChar and LastChar are not set here and start at 0.
        /// </summary>
        internal Type1FontInfo()
        {
            fontName = "";
            fullName = "";
            familyName = "";
            weight = "";
            italicAngle = 0;
            isFixedPitch = false;
            characterSet = "";
            fontBBox = new double[] { -50, -200, 1000, 900 };
            underlinePosition = -100;
            underlineThickness = 50;
            encodingScheme = "FontSpecific";
            capHeight = 700;
            xHeight = 480;
            ascender = 800;
            descender = -200;
            stdHW = 0;
            stdVW = 80;
            widths = new Dictionary<int, double>();
        }

        internal string FontName
        {
            get { return fontName; }
            set { fontName = value; }
        }

        internal string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }

        internal string FamilyName
        {
            get { return familyName; }
            set { familyName = value; }
        }

        internal string Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        internal double ItalicAngle
        {
            get { return italicAngle; }
            set { italicAngle = value; }
        }

        internal bool IsFixedPitch
        {
            get { return isFixedPitch; }
            set { isFixedPitch = value; }
        }

        internal string CharacterSet
        {
            get { return characterSet; }
            set { characterSet = value; }
        }

        /// <summary>
        /// The getter returns the stored array itself, so changing its elements changes this font's
        /// box.
        /// </summary>
        internal double[] FontBBox
        {
            get { return fontBBox; }
            set { fontBBox = value; }
        }

        internal double UnderlinePosition
        {
            get { return underlinePosition; }
            set { underlinePosition = value; }
        }

        internal double UnderlineThickness
        {
            get { return underlineThickness; }
            set { underlineThickness = value; }
        }

        internal string EncodingScheme
        {
            get { return encodingScheme; }
            set { encodingScheme = value; }
        }

        internal double CapHeight
        {
            get { return capHeight; }
            set { capHeight = value; }
        }

        internal double XHeight
        {
            get { return xHeight; }
            set { xHeight = value; }
        }


        internal double Ascender
        {
            get { return ascender; }
            set { ascender = value; }
        }

        internal double Descender
        {
            get { return descender; }
            set { descender = value; }
        }

        internal double StdHW
        {
            get { return stdHW; }
            set { stdHW = value; }
        }

        internal double StdVW
        {
            get { return stdVW; }
            set { stdVW = value; }
        }

        /// <summary>
        /// There is no setter; callers fill this dictionary in place.
        /// </summary>
        internal Dictionary<int, double> Widths
        {
            get { return widths; }
        }

        /// <summary>
        /// Flags is computed from the other properties on every read and is never stored. Exactly
        /// one of 0x20 and 0x4 is always set. Example: fixed pitch, EncodingScheme "FontSpecific",
        /// ItalicAngle -12, Weight "Bold" and FontName "Foo-SC" give 0x1|0x4|0x40|0x20000|0x40000 =
        /// 0x60045.
        /// </summary>
        internal int Flags
        {
            get
            {
                int flags = 0;
                if (IsFixedPitch)
                    flags |= 0x1;

                // These are exact, case-sensitive matches. Any other scheme, including the default
                // "FontSpecific", takes 0x4.
                if ((EncodingScheme == "AdobeStandardEncoding") || (EncodingScheme == "StandardEncoding"))
                    flags |= 0x20;
                else
                    flags |= 0x4;

                if (ItalicAngle < 0)
                    flags |= 0x40;

                // FontName must not be null when Flags is read. Both tests are case-sensitive:
                // "Caps" may appear anywhere in the name, while "SC" must end it.
                if ((FontName.IndexOf("Caps") >= 0) || FontName.EndsWith("SC"))
                    flags |= 0x20000;

                // Only the exact string "Bold" counts, so "bold" or "Semibold" adds nothing.
                if (Weight == "Bold")
                    flags |= 0x40000;

                return flags;
            }
        }


        internal double DefaultWidth
        {
            get { return defaultWidth; }
            set { defaultWidth = value; }
        }

        internal double MaxWidth
        {
            get { return maxWidth; }
            set { maxWidth = value; }
        }

        internal int FirstChar
        {
            get { return firstChar; }
            set { firstChar = value; }
        }

        internal int LastChar
        {
            get { return lastChar; }
            set { lastChar = value; }
        }
    }
}
