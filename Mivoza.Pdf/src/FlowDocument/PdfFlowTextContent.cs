/*
 * Lays out and draws a block of formatted text in a flow document, including the case where only
 * part of it fits on a page. Layout wraps the text to the width left after margins, reserves the
 * top margins only on the first attempt after a reset, and returns 1, 0 or -1 for all, part or
 * none fitting. Split uses that result to divide the text into the part for this page and the
 * rest. Draw takes the result stored in step from the last Layout and draws all of the text or
 * just the part that fits.
 */
using System;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents a content which will be display in a PDF flow document and contains text.
    /// </summary>
    public class PdfFlowTextContent : PdfFlowContent
    {
        private PdfFormattedContent formattedContent;
        /// <summary>
        /// Holds the outcome of the last layout pass: 1 when everything fit, 0 when only part fit,
        /// and -1 when nothing fit. Draw reads it to decide what to draw.
        /// </summary>
        private int step;
        /// <summary>
        /// Counts Layout calls since ResetLayout. A value of 1 marks the first attempt, and only
        /// that attempt reserves the top margins.
        /// </summary>
        private int heightCalcState;

        /// <summary>
        /// Initializes a new instance of the PdfFlowTextContent class.
        /// </summary>
        /// <param name="formattedContent">Formatte content that was created using the PdfFormattedContent class.</param>
        public PdfFlowTextContent(PdfFormattedContent formattedContent)
        {
            // Null content is rejected here, because every other member uses it without checking.
            if (formattedContent == null)
            {
                throw new ArgumentNullException("formattedContent");
            }

            this.formattedContent = formattedContent;
            // The word-wrap state is kept when IsSplit is set and cleared otherwise.
            if (!formattedContent.IsSplit)
            { 
                formattedContent.ClearWordWrapState();
            }

            this.heightCalcState = 0;
        }

        internal PdfFormattedContent FormattedContent
        {
            get
            {
                return this.formattedContent;
            }
        }

        /// <summary>
        /// Gets heigh of the content when presented in ticularwidth.
        /// </summary>
        /// <param name="width">Width of the content display area.</param>
        /// <returns>Content height</returns>
        public override double GetContentHeight(double width)
        {
            if (this.widthForContentHeight != width)
            {
                this.widthForContentHeight = width;
                double childHeight = 0;
                PdfVisualRectangle[] partLocation = new PdfVisualRectangle[3] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };
                this.ResetLayout();
                // Measures the height with no height limit, so all of the text fits. The counter
                // is then cleared so that the next real Layout is a first attempt again.
                this.Layout(0, 0, width, 999999999, partLocation, ref childHeight);
                this.heightCalcState = 0;
                this.contentHeight = partLocation[2].Height;
            }

            return this.contentHeight;
        }

        internal override PdfFlowContent[] Split(double width, double height)
        {
            PdfFlowContent[] result = new PdfFlowContent[2];
            double childHeight = 0;
            PdfVisualRectangle[] partLocation = new PdfVisualRectangle[3] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };
            this.ResetLayout();
            int state = this.Layout(0, 0, width, height, partLocation, ref childHeight);
            this.heightCalcState = 0;

            // When only part fits, the text is split on a copy. partContent becomes the first
            // part, and childContent is used as the rest, which moves on.
            if (state == 1)
            {
                result[0] = this;
                result[1] = null;
            }
            else if (state == 0)
            {
                PdfFormattedContent childContent = new PdfFormattedContent(this.formattedContent);
                PdfFormattedContent partContent = childContent.SplitByBox(partLocation[0].Width, partLocation[0].Height, true);

                if (partContent != null)
                {
                    // The first part drops the paragraph's space after its last line when that
                    // line ends a paragraph.
                    if (partContent.WrappedLines[partContent.WrappedLines.Count - 1].IsLastInParagraph)
                    {
                        partContent.WrappedLines[partContent.WrappedLines.Count - 1].Format.SpacingAfter = 0;
                    }

                    result[0] = new PdfFlowTextContent(partContent);
                    result[1] = new PdfFlowTextContent(childContent);
                }
                else
                {
                    result[0] = null;
                    result[1] = this;
                }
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

        internal override int Layout(double x, double y, double width, double height, PdfVisualRectangle[] partLocation, ref double childHeight)
        {
            ++this.heightCalcState;

            childHeight = 0;

            // All three rectangles start as the whole area and are narrowed below: partLocation[2]
            // is the outer box, partLocation[1] the box inside the outer margins, and
            // partLocation[0] the text box.
            partLocation[2].Left = x;
            partLocation[2].Top = y;
            partLocation[2].Width = width;
            partLocation[2].Height = height;

            partLocation[1].Left = x + this.OuterMargins.Left;
            partLocation[1].Top = y + this.OuterMargins.Top;
            partLocation[1].Width = width;
            partLocation[1].Height = height;

            partLocation[0].Left = x + this.OuterMargins.Left + this.InnerMargins.Left;
            partLocation[0].Top = y + this.OuterMargins.Top + this.InnerMargins.Top;
            partLocation[0].Width = width;
            partLocation[0].Height = height;

            double remainingAreaWidth = width - this.OuterMargins.Left - this.OuterMargins.Right;
            partLocation[1].Width = remainingAreaWidth;

            double remainingAreaHeight = height;
            // The text is wrapped to the width left after the outer and inner left and right
            // margins. For example, 500 minus 10 plus 10 outer and 5 plus 5 inner gives 470.
            this.formattedContent.Wrap(remainingAreaWidth - this.InnerMargins.Left - this.InnerMargins.Right);
            partLocation[0].Width = remainingAreaWidth - this.InnerMargins.Left - this.InnerMargins.Right;

            double remainingCalcHeight = remainingAreaHeight;
            double cy = 0;
            double ch = 0;
            // Only the first attempt reserves the top margins. Example: height 200, outer top 10
            // and inner top 5 leave 185 for text, and the height used so far starts at 10.
            if (this.heightCalcState == 1)
            {
                remainingAreaHeight = height - this.OuterMargins.Top;
                ch = this.OuterMargins.Top;
                partLocation[1].Height = remainingAreaHeight;

                remainingCalcHeight = remainingAreaHeight - this.InnerMargins.Top;
                partLocation[0].Height = remainingCalcHeight;

                cy = this.InnerMargins.Top;
                childHeight = this.OuterMargins.Top;
            }

            double totalContentHeight = this.formattedContent.Height;
            // The 0.001 tolerance lets text whose height equals the space, apart from rounding,
            // still count as fitting.
            if (totalContentHeight <= remainingCalcHeight || System.Math.Abs(totalContentHeight - remainingCalcHeight) < 0.001)
            {
                this.step = 1;
                partLocation[0].Height = totalContentHeight;
                partLocation[1].Height = totalContentHeight + cy + this.InnerMargins.Bottom;
                // The inner box is capped at the area below the outer top margin, and the outer
                // box at the full height. A large bottom margin can therefore be cut short instead
                // of rejecting the text.
                if (partLocation[1].Height > remainingAreaHeight)
                {
                    partLocation[1].Height = remainingAreaHeight;
                }

                partLocation[2].Height = partLocation[1].Height + ch + this.OuterMargins.Bottom;
                if (partLocation[2].Height > height)
                {
                    partLocation[2].Height = height;
                }

                childHeight += this.OuterMargins.Bottom;
            }
            else
            {
                double actualHeight = 0;
                // A positive result means some lines fit. actualHeight is the height of those
                // lines, which becomes the text box height.
                int applyResult = this.formattedContent.GetBoxSplitIndex(remainingCalcHeight, out actualHeight);
                if (applyResult > 0)
                {
                    partLocation[0].Height = actualHeight;
                    partLocation[1].Height = remainingCalcHeight + cy;
                    this.step = 0;
                }
                else
                {
                    this.step = -1;
                    // Clears the counter so that the next attempt, such as one on a new page,
                    // reserves the top margins again.
                    this.heightCalcState = 0;
                }
            }

            // On later attempts the boxes start at y itself, so continued text begins at the top
            // of the area without the top margins.
            if (this.heightCalcState > 1)
            {
                partLocation[0].Top = y;
                partLocation[1].Top = y;
                partLocation[2].Top = y;
            }

            childHeight += partLocation[1].Height;

            return this.step;
        }

        /// <summary>
        /// Relies on step and partLocation from the last Layout call for the same area. When step
        /// is -1 nothing is drawn, not even the background.
        /// </summary>
        internal override void Draw(PdfGraphics graphics, double pageCropLeft, double pageCropTop, double pageWidth, double pageHeight, PdfVisualRectangle[] partLocation)
        {
            PdfFormattedContent content = null;
            if (this.step == 1)
            {
                content = this.formattedContent;
            }
            else if (this.step == 0)
            {
                // Splits the text again at the size of the text box so that only the lines Layout
                // found fitting are drawn.
                content = this.formattedContent.SplitByBox(partLocation[0].Width, partLocation[0].Height, true);
            }

            if (content != null)
            {
                if (this.Background != null)
                {
                    graphics.DrawRectangle(this.Background, partLocation[1].Left, partLocation[1].Top, partLocation[1].Width, partLocation[1].Height);
                }

                graphics.DrawFormattedContent(content, partLocation[0].Left, partLocation[0].Top);
            }
        }

        /// <summary>
        /// Returns text value of the text content object.
        /// </summary>
        /// <returns>The text value of the text content object.</returns>
        public override string ToString()
        {
            return this.formattedContent.ToString();
        }
    }
}
