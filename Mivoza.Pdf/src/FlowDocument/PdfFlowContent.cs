/*
 * Abstract base for content that flows down pages. It holds inner and outer margins, which can
 * never be set to null, plus an optional background brush and destination name. Each subclass must
 * supply height measurement and splitting. Layout, Draw, ResetLayout and alignment have fixed or
 * empty defaults that subclasses may override.
 */
using System;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
    #region PdfFlowContent

    public abstract partial class PdfFlowContent
    {
        /// <summary>
        /// Shared with subclasses; only RecalculateContentHeight touches widthForContentHeight
        /// here, resetting it to 0.
        /// </summary>
        protected double contentHeight;
        protected double widthForContentHeight;

        PdfFlowContentMargins innerMargins;
        PdfFlowContentMargins outerMargins;
        PdfBrush background;
        string destinationName;

        /// <summary>
        /// Both margin objects exist from construction, so readers of InnerMargins and OuterMargins
        /// never get null.
        /// </summary>
        public PdfFlowContent()
        {
            innerMargins = new PdfFlowContentMargins();
            outerMargins = new PdfFlowContentMargins();
        }

        public PdfFlowContentMargins InnerMargins
        {
            get { return innerMargins; }
            set
            {
                // A null assignment throws instead of clearing the margins.
                if (value == null)
                    throw new ArgumentNullException("InnerMargins");
                innerMargins = value;
            }
        }

        public PdfFlowContentMargins OuterMargins
        {
            get { return outerMargins; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("OuterMargins");
                outerMargins = value;
            }
        }

        public PdfBrush Background
        {
            get
            {
                return background;
            }
            set
            {
                background = value;
            }
        }

        public string DestinationName
        {
            get { return destinationName; }
            set { destinationName = value; }
        }

        /// <summary>
        /// Unless overridden, content aligns to the near side.
        /// </summary>
        internal virtual PdfGraphicAlign GetHorizontalAlign()
        {
            return PdfGraphicAlign.Near;
        }

        internal virtual void ResetLayout()
        {
        }

        /// <summary>
        /// The base implementation lays nothing out, leaves fixedContentHeight unchanged and
        /// returns 1.
        /// </summary>
        internal virtual int Layout(double width, double height, double currentPageWidth, double currentPageHeight, PdfVisualRectangle[] visualRectangles, ref double fixedContentHeight)
        {
            return 1;
        }

        public abstract double GetContentHeight(double width);

        internal abstract PdfFlowContent[] Split(double width, double height);

        internal virtual void Draw(PdfGraphics graphics, double width, double height, double currentPageWidth, double currentPageHeight, PdfVisualRectangle[] visualRectangles)
        {
        }

        /// <summary>
        /// Zeroes widthForContentHeight before delegating to GetContentHeight, so an override that
        /// compares that field with the requested width finds no match.
        /// </summary>
        internal double RecalculateContentHeight(double width)
        {
            widthForContentHeight = 0;
            return GetContentHeight(width);
        }
    }

    #endregion PdfFlowContent
}
