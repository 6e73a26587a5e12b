using System;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents collection of the PDF flow content margins.
    /// </summary>
    public class PdfFlowContentMargins
    {
        /// <summary>
        /// Values are not checked; a negative margin makes the item's box smaller in layout.
        /// </summary>
        double m_leftMargin;
        double m_rightMargin;
        double m_topMargin;
        double m_bottomMargin;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFlowContentMargins"/> class.
        /// </summary>
        public PdfFlowContentMargins()
            : this(0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFlowContentMargins"/> class.
        /// </summary>
        /// <param name="margins">The margins.</param>
        public PdfFlowContentMargins(double margins)
            : this(margins, margins, margins, margins)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFlowContentMargins"/> class.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <param name="top">The top.</param>
        /// <param name="bottom">The bottom.</param>
        public PdfFlowContentMargins(double left, double right, double top, double bottom)
        {
            m_leftMargin = left;
            m_rightMargin = right;
            m_topMargin = top;
            m_bottomMargin = bottom;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFlowContentMargins"/> class.
        /// </summary>
        /// <param name="margins">The margins.</param>
        /// <exception cref="System.ArgumentNullException">margins</exception>
        public PdfFlowContentMargins(PdfFlowContentMargins margins)
        {
            if (margins == null)
            {
                throw new ArgumentNullException("margins");
            }

            // Copies the values, so later changes to the source do not reach this instance.
            m_leftMargin = margins.m_leftMargin;
            m_rightMargin = margins.m_rightMargin;
            m_topMargin = margins.m_topMargin;
            m_bottomMargin = margins.m_bottomMargin;
        }

        /// <summary>
        /// Gets or sets the left margin.
        /// </summary>
        public double Left
        {
            get
            {
                return m_leftMargin;
            }
            set
            {
                m_leftMargin = value;
            }
        }

        /// <summary>
        /// Gets or sets the right margin.
        /// </summary>
        public double Right
        {
            get
            {
                return m_rightMargin;
            }
            set
            {
                m_rightMargin = value;
            }
        }

        /// <summary>
        /// Gets or sets the top margin.
        /// </summary>
        public double Top
        {
            get
            {
                return m_topMargin;
            }
            set
            {
                m_topMargin = value;
            }
        }

        /// <summary>
        /// Gets or sets the bottom margin.
        /// </summary>
        public double Bottom
        {
            get
            {
                return m_bottomMargin;
            }
            set
            {
                m_bottomMargin = value;
            }
        }
    }
}
