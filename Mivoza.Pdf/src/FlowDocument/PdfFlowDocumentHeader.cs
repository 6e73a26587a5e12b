/*
 * Describes a page header: flow content drawn from a set distance below the page top.
 */
using Mivoza.Pdf.FlowDocument;

namespace Mivoza.Pdf.FlowDocument
{
    public class PdfFlowDocumentHeader
    {
        PdfFlowContentCollection _content;

        double _topMargin;

        public PdfFlowDocumentHeader()
        {
            _content = new PdfFlowContentCollection();
        }

        public PdfFlowContentCollection Content
        {
            get
            {
                return _content;
            }
        }

        /// <summary>
        /// Header content starts at this offset; if the header ends above the page's top margin,
        /// body content still begins at that margin.
        /// </summary>
        public double TopMargin
        {
            get
            {
                return _topMargin;
            }
            set
            {
                _topMargin = value;
            }
        }
    }
}
