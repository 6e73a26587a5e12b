/*
 * Describes a page footer: flow content drawn at the page bottom and the gap left beneath it.
 */
using Mivoza.Pdf.FlowDocument;

namespace Mivoza.Pdf.FlowDocument
{
    public class PdfFlowDocumentFooter
    {
        PdfFlowContentCollection _content;

        double _bottomMargin;

        public PdfFlowDocumentFooter()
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
        /// While the footer is drawn, this value replaces the page's bottom margin, and the footer
        /// content is stacked directly above it.
        /// </summary>
        public double BottomMargin
        {
            get
            {
                return _bottomMargin;
            }
            set
            {
                _bottomMargin = value;
            }
        }
    }
}
