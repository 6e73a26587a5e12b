using System;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents event argument.
    /// </summary>
    public class PdfFlowContentDrawEventArgs : EventArgs
    {
        PdfPage m_page;
        PdfFlowContent m_content;
        /// <summary>
        /// Stays empty until the library sets it; slot 0 of the layout bounds, the item itself
        /// without margins.
        /// </summary>
        PdfVisualRectangle m_contentBounds;
        /// <summary>
        /// Layout slot 1, the item plus its inner margins.
        /// </summary>
        PdfVisualRectangle m_contentInnerBounds;
        /// <summary>
        /// Layout slot 2, which adds the outer margins as well.
        /// </summary>
        PdfVisualRectangle m_contentOuterBounds;

        /// <summary>
        /// The page may be null when the content is drawn onto something other than a page.
        /// </summary>
        internal PdfFlowContentDrawEventArgs(PdfPage page, PdfFlowContent content)
        {
            m_page = page;
            m_content = content;
        }

        /// <summary>
        /// Gets the page content is being drawn on.
        /// </summary>
        public PdfPage Page
        {
            get
            {
                return m_page;
            }
        }

        /// <summary>
        /// Gets the content.
        /// </summary>
        public PdfFlowContent Content
        {
            get
            {
                return m_content;
            }
        }

        /// <summary>
        /// Gets the content bounds.
        /// </summary>
        /// <value>The content bounds.</value>
        public PdfVisualRectangle ContentBounds
        {
            get
            {
                return m_contentBounds;
            }
            internal set
            {
                m_contentBounds = value;
            }
        }

        /// <summary>
        /// Gets the content inner bounds.
        /// </summary>
        /// <value>The content inner bounds.</value>
        public PdfVisualRectangle ContentInnerBounds
        {
            get
            {
                return m_contentInnerBounds;
            }
            internal set
            {
                m_contentInnerBounds = value;
            }
        }

        /// <summary>
        /// Gets the content outer bounds.
        /// </summary>
        /// <value>The content outer bounds.</value>
        public PdfVisualRectangle ContentOuterBounds
        {
            get
            {
                return m_contentOuterBounds;
            }
            internal set
            {
                m_contentOuterBounds = value;
            }
        }
    }
}
