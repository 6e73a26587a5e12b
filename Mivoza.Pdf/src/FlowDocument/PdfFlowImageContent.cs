/*
 * Places one image inside a flow document. Layout works out the image's display size, its position
 * and the margin boxes around it, and records whether it fits. GetContentHeight and Split call
 * Layout to measure the image or to decide whether it goes on the current page, and Draw paints
 * the rectangles that the last Layout wrote. An image is never cut: Split returns it whole in the
 * first or the second slot. The heightCalcState counter, which ResetLayout clears, lets only the
 * first Layout after a reset reject the image for lack of room.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represets a content which will be display in a PDF flow document and contains an image.
    /// </summary>
    public class PdfFlowImageContent : PdfFlowContent
	{
        private PdfImage image;
        /// <summary>
        /// Result of the last Layout: 1 when the image is placed, or -1 when the first attempt
        /// after a reset found it too wide or too tall.
        /// </summary>
        private int step;
        /// <summary>
        /// Counts Layout calls since the last reset. Only the value 1 allows Layout to reject the
        /// image, so a call without a reset places the image even when it does not fit.
        /// </summary>
        private int heightCalcState;
        private bool isRelativeSize;
        /// <summary>
        /// Holds the requested display width, in points or as a percentage of the available width
        /// when isRelativeSize is set. Zero means it is derived from the height and the image
        /// ratio.
        /// </summary>
        private double width;
        private double height;
        private PdfGraphicAlign horizontalAlign;
        private PdfGraphicAlign verticalAlign;
        
        /// <summary>
        /// Initializes a new instance of the PdfFlowImageContent class with the specified image.
        /// </summary>
        /// <param name="image">An image object that will be displayed ih the flow document.</param>
        public PdfFlowImageContent(PdfImage image)
            : this(image, 0, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfFlowImageContent class with the specified image and a specified width and height.
        /// </summary>
        /// <param name="image">An image object that will be displayed ih the flow document.</param>
        /// <param name="imageWidth">Width of the image display area.</param>
        /// <param name="imageHeight">Height of the image display area.</param>
        public PdfFlowImageContent(PdfImage image, double imageWidth, double imageHeight)
        {
            // A null image is rejected here, so Layout can divide by the image size without
            // checking for null.
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            this.image = image;
            this.width = imageWidth;
            this.height = imageHeight;
            this.heightCalcState = 0;
            this.isRelativeSize = false;
            this.horizontalAlign = PdfGraphicAlign.Near;
            this.verticalAlign = PdfGraphicAlign.Near;
        }

        /// <summary>
        /// Gets or sets whether the display area size is relative to the available space. 
        /// </summary>
        public bool SizeIsRelativeToAvailableSpace
        {
            get
            {
                return this.isRelativeSize;
            }
            set
            {
                this.isRelativeSize = value;
            }
        }

        /// <summary>
        /// Gets or sets width of the image const in points. If the value is 0 then image proportions are preserved and the width is computed automatically.
        /// </summary>
        public double ImageWidth
        {
            get
            {
                return this.width;
            }
            set
            {
                if (value < 0)
                {
                    throw new System.ArgumentOutOfRangeException("Width");
                }

                this.width = value;
            }
        }

        /// <summary>
        /// Gets or sets height of the image display area in points. If the value is 0 then image proportions are preserved and height is computed automatically.
        /// </summary>
        public double ImageHeight
        {
            get
            {
                return this.height;
            }
            set
            {
                if (value < 0)
                {
                    throw new System.ArgumentOutOfRangeException("Height");
                }

                this.height = value;
            }
        }

        /// <summary>
        /// Represents horizontal alignnment of the image within content display area width.
        /// </summary>
        public PdfGraphicAlign HorizontalAlign
        {
            get
            {
                return this.horizontalAlign;
            }
            set
            {
                this.horizontalAlign = value;
            }
        }

        /// <summary>
        /// Represents vertical alignnment of the image within content display area height.
        /// </summary>
        public PdfGraphicAlign VerticalAlign
        {
            get
            {
                return this.verticalAlign;
            }
            set
            {
                this.verticalAlign = value;
            }
        }

        /// <summary>
        /// Gets heigh of the content when presented in ticularwidth.
        /// </summary>
        /// <param name="width">Width of the content display area.</param>
        /// <returns>Content height</returns>
        public override double GetContentHeight(double width)
        {
            // The cached height is reused while the width stays the same. The huge height means
            // the vertical fit test always passes.
            if (this.widthForContentHeight != width)
            {
                this.widthForContentHeight = width;
                double childHeight = 0;
                PdfVisualRectangle[] partLocation = new PdfVisualRectangle[3] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };
                this.ResetLayout();
                this.Layout(0, 0, width, 999999999, partLocation, ref childHeight);
                // Clears the counter so that the next real Layout counts as a first attempt and
                // can still reject the image.
                this.heightCalcState = 0;
                // Returns the outer box height, which includes both the inner and the outer
                // margins.
                this.contentHeight = partLocation[2].Height;
            }

            return this.contentHeight;
        }

        internal override PdfGraphicAlign GetHorizontalAlign()
        {
            return this.horizontalAlign;
        }

        /// <summary>
        /// The first slot holds what goes on the current page and the second holds what moves on.
        /// An image is never divided, so exactly one slot holds this object.
        /// </summary>
        internal override PdfFlowContent[] Split(double width, double height)
        {
            PdfFlowContent[] result = new PdfFlowContent[2];
            double childHeight = 0;
            PdfVisualRectangle[] partLocation = new PdfVisualRectangle[3] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };
            this.ResetLayout();
            int state = this.Layout(0, 0, width, height, partLocation, ref childHeight);
            this.heightCalcState = 0;
            if (state == 1)
            {
                result[0] = this;
                result[1] = null;
            }
            else
            {
                result[0] = null;
                result[1] = this;
            }

            return result;
        }

        internal override void ResetLayout()
        {
            this.heightCalcState = 0;
        }

        /// <summary>
        /// partLocation[0] receives the image rectangle, partLocation[1] the box that includes the
        /// inner margins and is used for the background, and partLocation[2] the box that also
        /// includes the outer margins. The returned value is also stored in step.
        /// </summary>
        internal override int Layout(double x, double y, double width, double height, PdfVisualRectangle[] partLocation, ref double childHeight)
        {
            PdfPoint contentPoint = new PdfPoint();
            PdfSize contentSize = new PdfSize();
            PdfPoint marginsPoint = new PdfPoint();
            PdfSize marginsSize = new PdfSize();

            childHeight = 0;
            ++this.heightCalcState;

            // Width-to-height ratio of the image. For example, a 200 by 100 image gives 2, used
            // below to derive whichever side was not given.
            double imageRatio = (this.image.Width * 1.0) / (this.image.Height * 1.0);

            // With no size given, the image fills the area left after all margins while keeping
            // its ratio. Example with ratio 2 and a 500 by 300 area: the height is 250, which
            // fits, so the size is 500 by 250. With ratio 1 the height would be 500, which is more
            // than 300, so the width shrinks to 300 and the size is 300 by 300.
            if (this.width == 0 && this.height == 0)
            {
                double remAreaWidth = width - this.InnerMargins.Left - this.InnerMargins.Right - this.OuterMargins.Left - this.OuterMargins.Right;
                double remAreaHeight = height - this.InnerMargins.Top - this.InnerMargins.Bottom - this.OuterMargins.Top - this.OuterMargins.Bottom;

                contentSize.Width = remAreaWidth;
                contentSize.Height = remAreaHeight;

                double testHeight = remAreaWidth / imageRatio;
                if (testHeight > remAreaHeight)
                {
                    contentSize.Width = remAreaHeight * imageRatio;
                }
                else
                {
                    contentSize.Height = testHeight;
                }
            }
            else
            {
                // In relative mode, width and height are percentages of the area passed in. For
                // example, 50 on a 400 wide area gives 200 points.
                if (this.isRelativeSize)
                {
                    contentSize.Width = (width * this.width) / 100;
                    contentSize.Height = (height * this.height) / 100;
                }
                else
                {
                    contentSize.Width = this.width;
                    contentSize.Height = this.height;
                }

                if (this.height == 0)
                {
                    contentSize.Height = contentSize.Width / imageRatio;
                }
                else if (this.width == 0)
                {
                    contentSize.Width = contentSize.Height * imageRatio;
                }
            }

            this.step = 1;
            // The width test counts every horizontal margin, but the height test counts only the
            // top margins. When the width test fails, the height test is not run.
            if ((contentSize.Width + this.InnerMargins.Left + this.InnerMargins.Right + this.OuterMargins.Left + this.OuterMargins.Right) > width)
            {
                // Only the first attempt after a reset may reject the image. Any later call keeps
                // step at 1 and places the image anyway.
                if (this.heightCalcState == 1)
                {
                    this.step = -1;
                }
            }
            else if ((contentSize.Height + this.InnerMargins.Top + this.OuterMargins.Top) > height)
            {
                if (this.heightCalcState == 1)
                {
                    this.step = -1;
                }
            }
            
            // On rejection the position and the margin box stay zero, but the three rectangles
            // below are still written.
            if (this.step == 1)
            {
                marginsSize.Width = contentSize.Width + this.InnerMargins.Left + this.InnerMargins.Right;
                marginsSize.Height = contentSize.Height + this.InnerMargins.Top + this.InnerMargins.Bottom;

                switch (this.horizontalAlign)
                {
                    case PdfGraphicAlign.Near:
                        contentPoint.X = this.OuterMargins.Left + this.InnerMargins.Left;
                        break;
                    case PdfGraphicAlign.Center:
                        // Centres the image in the full width, then clamps it so it never starts
                        // inside the left margins. For example, with a width of 500 and an image
                        // 300 wide, X is 100.
                        contentPoint.X = (width - contentSize.Width) / 2;
                        if (contentPoint.X < (this.InnerMargins.Left + this.OuterMargins.Left))
                        {
                            contentPoint.X = this.InnerMargins.Left + this.OuterMargins.Left;
                        }
                        break;
                    case PdfGraphicAlign.Far:
                        contentPoint.X = width - contentSize.Width - this.InnerMargins.Right - this.OuterMargins.Right;
                        break;
                }

                switch (this.verticalAlign)
                {
                    case PdfGraphicAlign.Near:
                        contentPoint.Y = this.OuterMargins.Top + this.InnerMargins.Top;
                        // With Near alignment the height used is the image plus all vertical
                        // margins. With Center and Far it is the whole height passed in.
                        childHeight = contentSize.Height + this.InnerMargins.Top + this.InnerMargins.Bottom + this.OuterMargins.Top + this.OuterMargins.Bottom;
                        break;
                    case PdfGraphicAlign.Center:
                        contentPoint.Y = (height - contentSize.Height) / 2;
                        if (contentPoint.Y < (this.InnerMargins.Top + this.OuterMargins.Top))
                        {
                            contentPoint.Y = this.InnerMargins.Top + this.OuterMargins.Top;
                        }
                        childHeight = height;
                        break;
                    case PdfGraphicAlign.Far:
                        contentPoint.Y = height - contentSize.Height - this.InnerMargins.Bottom - this.OuterMargins.Bottom;
                        childHeight = height;
                        break;
                }

                // The margin box starts at the inner margin edge, so the background covers the
                // inner margins around the image.
                marginsPoint.X = contentPoint.X - this.InnerMargins.Left;
                marginsPoint.Y = contentPoint.Y - this.InnerMargins.Top;
            }

            partLocation[0].Left = x + contentPoint.X;
            partLocation[0].Top = y + contentPoint.Y;
            partLocation[0].Width = contentSize.Width;
            partLocation[0].Height = contentSize.Height;

            partLocation[1].Left = x + marginsPoint.X;
            partLocation[1].Top = y + marginsPoint.Y;
            partLocation[1].Width = marginsSize.Width;
            partLocation[1].Height = marginsSize.Height;

            // The outer box extends the margin box by the outer margins. Its height is the value
            // that GetContentHeight caches.
            partLocation[2].Left = x + marginsPoint.X - this.OuterMargins.Left;
            partLocation[2].Top = y + marginsPoint.Y - this.OuterMargins.Top;
            partLocation[2].Width = marginsSize.Width + this.OuterMargins.Left + this.OuterMargins.Right;
            partLocation[2].Height = marginsSize.Height + this.OuterMargins.Top + this.OuterMargins.Bottom;

            return this.step;
        }

        /// <summary>
        /// Uses the rectangles from the last Layout call. The background, if set, is painted first
        /// so the image lies on top of it.
        /// </summary>
        internal override void Draw(PdfGraphics graphics, double pageCropLeft, double pageCropTop, double pageWidth, double pageHeight, PdfVisualRectangle[] partLocation)
        {
            if (this.Background != null)
            {
                graphics.DrawRectangle(this.Background, partLocation[1].Left, partLocation[1].Top, partLocation[1].Width, partLocation[1].Height);
            }

            graphics.DrawImage(this.image, partLocation[0].Left, partLocation[0].Top, partLocation[0].Width, partLocation[0].Height);
        }        
    }
}
