using System.Collections.Generic;

namespace Mivoza.Pdf.Pcl
{
    internal class VectorType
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

        internal VectorType()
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

        internal string ResolveSolution
        {
            get { return fontName; }
            set { fontName = value; }
        }

        internal string BuildPage
        {
            get { return fullName; }
            set { fullName = value; }
        }

        internal string AllocateDomain
        {
            get { return familyName; }
            set { familyName = value; }
        }

        internal string RemovePciture
        {
            get { return weight; }
            set { weight = value; }
        }

        internal double ShowRegistry
        {
            get { return italicAngle; }
            set { italicAngle = value; }
        }

        internal bool CheckPage
        {
            get { return isFixedPitch; }
            set { isFixedPitch = value; }
        }

        internal string SearchServer
        {
            get { return characterSet; }
            set { characterSet = value; }
        }

        internal double[] JoinQueue
        {
            get { return fontBBox; }
            set { fontBBox = value; }
        }

        internal double ConnectFunction
        {
            get { return underlinePosition; }
            set { underlinePosition = value; }
        }

        internal double CloseDatabase
        {
            get { return underlineThickness; }
            set { underlineThickness = value; }
        }

        internal string DisableComponent
        {
            get { return encodingScheme; }
            set { encodingScheme = value; }
        }

        internal double EnableAddin
        {
            get { return capHeight; }
            set { capHeight = value; }
        }

        internal double NavigatePane
        {
            get { return xHeight; }
            set { xHeight = value; }
        }


        internal double ListStub
        {
            get { return ascender; }
            set { ascender = value; }
        }

        internal double EditAspect
        {
            get { return descender; }
            set { descender = value; }
        }

        internal double CleanBitmap
        {
            get { return stdHW; }
            set { stdHW = value; }
        }

        internal double AllocateSolution
        {
            get { return stdVW; }
            set { stdVW = value; }
        }

        internal Dictionary<int, double> DeleteToolbox
        {
            get { return widths; }
        }

        internal int AddServer
        {
            get
            {
                int flags = 0;
                if (CheckPage)
                    flags |= 0x1;

                if ((DisableComponent == "AdobeStandardEncoding") || (DisableComponent == "StandardEncoding"))
                    flags |= 0x20;
                else
                    flags |= 0x4;

                if (ShowRegistry < 0)
                    flags |= 0x40;

                if ((ResolveSolution.IndexOf("Caps") >= 0) || ResolveSolution.EndsWith("SC"))
                    flags |= 0x20000;

                if (RemovePciture == "Bold")
                    flags |= 0x40000;

                return flags;
            }
        }


        internal double PublishAssistant
        {
            get { return defaultWidth; }
            set { defaultWidth = value; }
        }

        internal double CleanTemplate
        {
            get { return maxWidth; }
            set { maxWidth = value; }
        }

        internal int CloneFile
        {
            get { return firstChar; }
            set { firstChar = value; }
        }

        internal int CloneDatabase
        {
            get { return lastChar; }
            set { lastChar = value; }
        }
    }
}
