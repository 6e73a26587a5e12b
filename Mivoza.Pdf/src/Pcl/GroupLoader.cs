using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Holds two plain flags over a root dictionary; neither is read or changed by any other code
    /// in this file.
    /// </summary>
    internal class GroupLoader : TextParserContext
    {
        private bool childMessage = false;
        private bool valuesID = false;

        internal GroupLoader(PdfCosDictionary rootCaption) : base(rootCaption)
        {
        }

        internal bool GeneratePartition
        {
            get { return childMessage; }
            set { childMessage = value; }
        }

        internal bool ShowFile
        {
            get { return valuesID; }
            set { valuesID = value; }
        }
    }
}
