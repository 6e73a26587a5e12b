using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Content
{
    public class PdfVisualObjectGraphicsState
    {
        private double rootCaption;
        private double generatorHeader;
        private PdfPathVisualObject keywordsMap;
        private string filterToken;

        internal PdfVisualObjectGraphicsState()
        {
        }

        /// <summary>
        /// Opacity for fills, set only from inside the library; no range is enforced here.
        /// </summary>
        public double FillAlpha
        {
            get { return rootCaption; }
            internal set { rootCaption = value; }
        }

        public double StrokeAlpha
        {
            get { return generatorHeader; }
            internal set { generatorHeader = value; }
        }

        /// <summary>
        /// Stays null until internal code assigns a clipping path.
        /// </summary>
        public PdfPathVisualObject ClippingPath
        {
            get { return keywordsMap; }
            internal set { keywordsMap = value; }
        }

        internal string AttachOptions
        {
            get { return filterToken; }
            set { filterToken = value; }
        }
    }
}
