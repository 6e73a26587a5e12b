using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents collection of the PDF flow content borders.
    /// </summary>
    public class PdfFlowContentBorders
    {
        PdfPen m_topBorder;
        /// <summary>
        /// Set by every assignment to Top, even one with null, so callers can tell an explicit
        /// value from an unset one.
        /// </summary>
        bool m_isTopDirty;

        PdfPen m_rightBorder;
        bool m_isRightDirty;

        PdfPen m_bottomBorder;
        bool m_isBottomDirty;

        PdfPen m_leftBorder;
        bool m_isLeftDirty;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFlowContentBorders"/> class.
        /// </summary>
        public PdfFlowContentBorders()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFlowContentBorders"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public PdfFlowContentBorders(PdfFlowContentBorders source)
        {
            // The copy shares the pen objects with the source, and the dirty flags come across
            // unchanged. A null source throws here.
            m_topBorder = source.m_topBorder;
            m_isTopDirty = source.m_isTopDirty;
            m_bottomBorder = source.m_bottomBorder;
            m_isBottomDirty = source.m_isBottomDirty;
            m_leftBorder = source.m_leftBorder;
            m_isLeftDirty = source.m_isLeftDirty;
            m_rightBorder = source.m_rightBorder;
            m_isRightDirty = source.m_isRightDirty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFlowContentBorders"/> class.
        /// </summary>
        /// <param name="border">The border.</param>
        public PdfFlowContentBorders(PdfPen border)
        {
            // Going through the setters marks all four sides dirty, even when the pen is null.
            Top = border;
            Right = border;
            Bottom = border;
            Left = border;
        }

        /// <summary>
        /// Gets or sets the top border.
        /// </summary>
        public PdfPen Top
        {
            get
            {
                return m_topBorder;
            }
            set
            {
                m_topBorder = value;
                m_isTopDirty = true;
            }
        }

        /// <summary>
        /// Internal callers may clear the flag without touching the pen.
        /// </summary>
        internal bool IsTopDirty
        {
            get
            {
                return m_isTopDirty;
            }
            set
            {
                m_isTopDirty = value;
            }
        }

        /// <summary>
        /// Gets or sets the right border.
        /// </summary>
        public PdfPen Right
        {
            get
            {
                return m_rightBorder;
            }
            set
            {
                m_rightBorder = value;
                m_isRightDirty = true;
            }
        }

        internal bool IsRightDirty
        {
            get
            {
                return m_isRightDirty;
            }
            set
            {
                m_isRightDirty = value;
            }
        }
        /// <summary>
        /// Gets or sets the bottom border.
        /// </summary>
        public PdfPen Bottom
        {
            get
            {
                return m_bottomBorder;
            }
            set
            {
                m_bottomBorder = value;
                m_isBottomDirty = true;
            }
        }

        internal bool IsBottomDirty
        {
            get
            {
                return m_isBottomDirty;
            }
            set
            {
                m_isBottomDirty = value;
            }
        }
        /// <summary>
        /// Gets or sets the left border.
        /// </summary>
        public PdfPen Left
        {
            get
            {
                return m_leftBorder;
            }
            set
            {
                m_leftBorder = value;
                m_isLeftDirty = true;
            }
        }

        internal bool IsLeftDirty
        {
            get
            {
                return m_isLeftDirty;
            }
            set
            {
                m_isLeftDirty = value;
            }
        }
    }
}
