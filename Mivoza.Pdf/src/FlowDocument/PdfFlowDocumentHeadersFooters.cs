/*
 * Keeps one header and one footer for each of three page kinds: the first page, even-numbered
 * pages and all other pages. When a page is created, the flow document calls GetHeader and
 * GetFooter with flags taken from that page's index and draws whatever they return. Setting a main
 * header or footer fills all three slots, so it must come before any first-page or even-page
 * override.
 */
using Mivoza.Pdf.FlowDocument;

namespace Mivoza.Pdf.FlowDocument
{
    public class PdfFlowDocumentHeadersFooters
    {
        PdfFlowDocumentHeader _mainHeader;
        PdfFlowDocumentHeader _evenPagesHeader;
        PdfFlowDocumentHeader _firstPageHeader;

        PdfFlowDocumentFooter _mainFooter;
        PdfFlowDocumentFooter _evenPagesFooter;
        PdfFlowDocumentFooter _firstPageFooter;

        public PdfFlowDocumentHeadersFooters()
        {
        }

        public PdfFlowDocumentHeader MainHeader
        {
            get
            {
                return _mainHeader;
            }
            // Also overwrites the even-page and first-page slots, so a later main assignment
            // discards earlier overrides.
            set
            {
                _mainHeader = value;
                _evenPagesHeader = value;
                _firstPageHeader = value;
            }
        }

        public PdfFlowDocumentHeader EvenPagesHeader
        {
            get
            {
                return _evenPagesHeader;
            }
            set
            {
                _evenPagesHeader = value;
            }
        }

        public PdfFlowDocumentHeader FirstPageHeader
        {
            get
            {
                return _firstPageHeader;
            }
            set
            {
                _firstPageHeader = value;
            }
        }

        public PdfFlowDocumentFooter MainFooter
        {
            get
            {
                return _mainFooter;
            }
            set
            {
                _mainFooter = value;
                _evenPagesFooter = value;
                _firstPageFooter = value;
            }
        }

        public PdfFlowDocumentFooter EvenPagesFooter
        {
            get
            {
                return _evenPagesFooter;
            }
            set
            {
                _evenPagesFooter = value;
            }
        }

        public PdfFlowDocumentFooter FirstPageFooter
        {
            get
            {
                return _firstPageFooter;
            }
            set
            {
                _firstPageFooter = value;
            }
        }

        /// <summary>
        /// The first-page flag wins over the even flag, and a null slot yields no header rather
        /// than falling back to the main one. The caller sets isEven for odd zero-based indexes:
        /// index 0 gives the first-page header, index 1 (page 2) the even-page one, and index 2 the
        /// main one.
        /// </summary>
        internal PdfFlowDocumentHeader GetHeader(bool isFirstPage, bool isEven)
        {
            PdfFlowDocumentHeader header = _mainHeader;

            if (isFirstPage)
            {
                header = _firstPageHeader;
            }
            else if (isEven)
            {
                header = _evenPagesHeader;
            }

            return header;
        }

        /// <summary>
        /// Chooses the footer by the same rules and precedence as GetHeader.
        /// </summary>
        internal PdfFlowDocumentFooter GetFooter(bool isFirstPage, bool isEven)
        {
            PdfFlowDocumentFooter footer = _mainFooter;

            if (isFirstPage)
            {
                footer = _firstPageFooter;
            }
            else if (isEven)
            {
                footer = _evenPagesFooter;
            }

            return footer;
        }
    }
}
