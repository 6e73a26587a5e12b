using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Holds two plain flags over a root dictionary; neither is read or changed by any other code
    /// in this file.
    /// </summary>
    internal class VisualObjectParserContext : TextParserContext
    {
        private bool includeImageData = false;
        private bool keepGraphicContainers = false;

        internal VisualObjectParserContext(PdfCosDictionary dictionary) : base(dictionary)
        {
        }

        internal bool IncludeImageData
        {
            get { return includeImageData; }
            set { includeImageData = value; }
        }

        internal bool KeepGraphicContainers
        {
            get { return keepGraphicContainers; }
            set { keepGraphicContainers = value; }
        }
    }
}
