/*
 * Holds the page defaults that a flow document copies afresh for each new page it adds.
 */
using Mivoza.Pdf.FlowDocument;

namespace Mivoza.Pdf.FlowDocument
{
    public class PdfFlowDocumentDefaults
    {
        private PdfFlowPageDefaults _pageDefaults;

        public PdfFlowDocumentDefaults()
        {
            _pageDefaults = new PdfFlowPageDefaults();
        }

        public PdfFlowPageDefaults PageDefaults
        {
            get
            {
                return _pageDefaults;
            }
        }
    }
}
