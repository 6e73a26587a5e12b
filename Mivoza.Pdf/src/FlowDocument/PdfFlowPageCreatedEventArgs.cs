using System;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Provides data for the PageCreated event.
    /// </summary>
    public class PdfFlowPageEventArgs : System.EventArgs
    {
        private PdfPage page;

        /// <summary>
        /// The page is stored as given, with no null check.
        /// </summary>
        internal PdfFlowPageEventArgs(PdfPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// Gets page on wich operation will be performed.
        /// </summary>
        public PdfPage Page
        {
            get
            {
                return this.page;
            }
        }
    }

    /// <summary>
    /// Provides data for the PageCreated event.
    /// </summary>
    public class PdfFlowPageCreatedEventArgs : PdfFlowPageEventArgs
    {
        private PdfFlowPageDefaults pageDefaults;

        internal PdfFlowPageCreatedEventArgs(PdfPage page, PdfFlowPageDefaults pageDefaults)
            : base(page)
        {
            // These are the defaults for this page; the handler may change them.
            this.pageDefaults = pageDefaults;
        }
        
        /// <summary>
        /// Gets page defaults for the current page.
        /// </summary>
        public PdfFlowPageDefaults PageDefaults
        {
            get
            {
                return this.pageDefaults;
            }
        }
    }
}
