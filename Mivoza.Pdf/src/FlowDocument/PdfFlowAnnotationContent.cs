using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Annotations;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents annotation content.
	/// </summary>
	public class PdfFlowAnnotationContent : PdfFlowContent
	{
		/// <summary>
		/// Never null after construction; the constructor rejects a null annotation, so
		/// Layout reads its rectangle without a check.
		/// </summary>
		PdfAnnotation m_annotation;
		double m_width = 0d;
		double m_height = 0;
		bool m_sizeIsRelativeToAvailableSpace;
		PdfGraphicAlign m_horizontalAlign;
		PdfGraphicAlign m_verticalAlign;

		/// <summary>
		/// Counts measuring passes since the last reset. Only the first pass can report that the
		/// content does not fit, so a caller that skips ResetLayout gets a fit on every later pass.
		/// </summary>
		int m_drawCounter;

		/// <summary>
		/// 1 when the content fits the offered rectangle, -1 when it does not; holds the outcome of
		/// the most recent Layout call.
		/// </summary>
		int m_drawResult;

		/// <summary>
		/// Initializes a new instance of the <see cref="Mivoza.Pdf.FlowDocument.PdfFlowAnnotationContent"/> class.
		/// </summary>
		/// <param name="annotation">The annotation.</param>
		/// <exception cref="System.ArgumentNullException">image</exception> 
		public PdfFlowAnnotationContent(PdfAnnotation annotation)
			: this(annotation, 0, 0)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Mivoza.Pdf.FlowDocument.PdfFlowAnnotationContent"/> class.
		/// </summary>
		/// <param name="annotation">The annotation.</param>
		/// <param name="width">The width</param>
		/// <param name="height">The height.</param>
		public PdfFlowAnnotationContent(PdfAnnotation annotation, double width, double height)
		{
			if (annotation == null)
			{
				throw new ArgumentNullException("image");
			}

			m_annotation = annotation;
			m_width = width;
			m_height = height;

			m_drawCounter = 0;

			m_sizeIsRelativeToAvailableSpace = false;
			m_horizontalAlign = PdfGraphicAlign.Near;
			m_verticalAlign = PdfGraphicAlign.Near;
		}

		/// <summary>
		/// Size is relative to avaliable space.
		/// </summary>
		public bool SizeIsRelativeToAvailableSpace
		{
			get
			{
				return m_sizeIsRelativeToAvailableSpace;
			}

			set
			{
				m_sizeIsRelativeToAvailableSpace = value;
			}
		}

		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <exception cref="System.ArgumentException">Width</exception> 
		public double AnnotationWidth
		{
			get
			{
				return m_width;
			}

			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("AnnotationWidth");
				}

				m_width = value;
			}
		}

		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		/// <exception cref="System.ArgumentException">Height</exception> 
		public double AnnotationHeight
		{
			get
			{
				return m_height;
			}

			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("AnnotationHeight");
				}

				m_height = value;
			}
		}

		/// <summary>
		/// Gets or sets the horizontal align.
		/// </summary>
		public PdfGraphicAlign HorizontalAlign
		{
			get
			{
				return m_horizontalAlign;
			}

			set
			{
				m_horizontalAlign = value;
			}
		}

		/// <summary>
		/// Gets or sets the vertical align.
		/// </summary>
		public PdfGraphicAlign VerticalAlign
		{
			get
			{
				return m_verticalAlign;
			}

			set
			{
				m_verticalAlign = value;
			}
		}

		/// <summary>
		/// Gets the height of the content.
		/// </summary>
		/// <param name="width">The width.</param>
		/// <returns></returns>
		public override double GetContentHeight(double width)
		{
			// The height is cached per width, so a second call with the same width does no layout.
			// Later changes to size, margins or alignment are not seen until a different width is
			// passed.
			if (widthForContentHeight != width)
			{
				widthForContentHeight = width;

				double outputHeight = 0;
				// Slot 0 holds the annotation itself, slot 1 adds the inner margins, slot 2 adds
				// the outer margins as well.
				PdfVisualRectangle[] bounds = { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };
				ResetLayout();
				// The huge height stands in for unlimited vertical space, so the height test
				// cannot fail. The reported height is taken from the outer bounds, not from the
				// ref output.
				Layout(0, 0, width, 999999999d, bounds, ref outputHeight);
				// Resets the counter so the next real layout pass counts as a first pass again.
				m_drawCounter = 0;
				contentHeight = bounds[2].Height;
			}

			return contentHeight;
		}

        /// <summary>
        /// Checks whether the content fits in the given area.
        /// </summary>
        /// <param name="drawWidth">Width of the draw.</param>
        /// <param name="drawHeight">Height of the draw.</param>
        /// <returns>The content in the first slot if it fits, otherwise in the second slot.</returns>
        internal override PdfFlowContent[] Split(double drawWidth, double drawHeight)
		{
			PdfFlowContent[] result = new PdfFlowContent[2];

			double outputHeight = 0;
			PdfVisualRectangle[] bounds = { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };

			ResetLayout();

			// Measures at the origin; only the fit result is used and the bounds are thrown away.
			int fitResult = Layout(0, 0, drawWidth, drawHeight, bounds, ref outputHeight);

			m_drawCounter = 0;

			// The content is never split. It is placed whole in the fitting slot or pushed whole
			// to the remainder slot.
			if (fitResult == 1)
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

		/// <summary>
		/// Resets the draw counter.
		/// </summary>
		internal override void ResetLayout()
		{
			m_drawCounter = 0;
		}

		/// <summary>
		/// Gets the size.
		/// </summary>
		/// <param name="drawWidth">Width of the draw.</param>
		/// <param name="drawHeight">Height of the draw.</param>
		/// <param name="maxRectangleWidth">Width of the max rectangle.</param>
		/// <param name="maxRectangleHeight">Height of the max rectangle.</param>
		/// <param name="bounds">The bounds.</param>
		/// <param name="contentHeight">Height of the content.</param>
		/// <returns></returns>
		internal override int Layout(double drawWidth, double drawHeight, double maxRectangleWidth, double maxRectangleHeight, PdfVisualRectangle[] bounds, ref double contentHeight)
		{
			PdfPoint location = new PdfPoint();
			PdfSize size = new PdfSize();

			PdfPoint innerLocation = new PdfPoint();
			PdfSize innerSize = new PdfSize();

			contentHeight = 0;
			m_drawCounter++;

			double width = m_annotation.VisualRectangle.Width;
			double height = m_annotation.VisualRectangle.Height;

			// Aspect ratio of the annotation's own rectangle. A zero height gives an infinite or
			// NaN ratio and a distorted derived size.
			double ratio = width / height;

			// Zero for both means natural size. When relative sizing is on, the values are
			// percentages of the offered rectangle: 50 for width on a 400-wide area gives 200.
			if (m_width == 0 && m_height == 0)
			{
				size.Width = width;
				size.Height = height;
			}
			else
			{
				if (m_sizeIsRelativeToAvailableSpace)
				{
					size.Width = maxRectangleWidth * m_width / 100d;
					size.Height = maxRectangleHeight * m_height / 100d;
				}
				else
				{
					size.Width = m_width;
					size.Height = m_height;
				}

				// A missing dimension keeps the aspect ratio: width 200 with ratio 2 gives height
				// 100.
				if (m_height == 0)
				{
					size.Height = size.Width / ratio;
				}
				else if (m_width == 0)
				{
					size.Width = size.Height * ratio;
				}
			}

			m_drawResult = 1;

			// Width must fit with all four horizontal margins. Height only counts the top margins,
			// so bottom margins may run past the area.
			if (size.Width + InnerMargins.Left + InnerMargins.Right + OuterMargins.Left + OuterMargins.Right > maxRectangleWidth)
			{
				if (m_drawCounter == 1)
				{
					m_drawResult = -1;
				}
			}
			else if (size.Height + InnerMargins.Top + OuterMargins.Top > maxRectangleHeight && m_drawCounter == 1)
			{
				m_drawResult = -1;
			}

			// When the content does not fit, the locations and inner size stay zero, and the
			// bounds below describe an empty rectangle at the draw origin.
			if (m_drawResult == 1)
			{
				innerSize.Width = size.Width + InnerMargins.Left + InnerMargins.Right;
				innerSize.Height = size.Height + InnerMargins.Top + InnerMargins.Bottom;

				switch (m_horizontalAlign)
				{
					case PdfGraphicAlign.Near:
						location.X = OuterMargins.Left + InnerMargins.Left;

						break;
					case PdfGraphicAlign.Center:
						// Centres on the whole width without margins. It is pulled back to the
						// left margins when the content is wider than the space between them.
						location.X = (maxRectangleWidth - size.Width) / 2;

						if (location.X < InnerMargins.Left + OuterMargins.Left)
						{
							location.X = InnerMargins.Left + OuterMargins.Left;
						}

						break;
					case PdfGraphicAlign.Far:
						location.X = maxRectangleWidth - size.Width - InnerMargins.Right - OuterMargins.Right;

						break;
				}

				switch (m_verticalAlign)
				{
					case PdfGraphicAlign.Near:
						{
							location.Y = OuterMargins.Top + InnerMargins.Top;
							contentHeight = size.Height + InnerMargins.Top + InnerMargins.Bottom + OuterMargins.Top + OuterMargins.Bottom;
						}

						break;
					case PdfGraphicAlign.Center:
						{
							location.Y = (maxRectangleHeight - size.Height) / 2;
							if (location.Y < InnerMargins.Top + OuterMargins.Top)
							{
								location.Y = InnerMargins.Top + OuterMargins.Top;
							}
							contentHeight = maxRectangleHeight;
						}

						break;
					case PdfGraphicAlign.Far:
						location.Y = maxRectangleHeight - size.Height - InnerMargins.Bottom - OuterMargins.Bottom;
						contentHeight = maxRectangleHeight;

						break;
				}

				innerLocation.X = location.X - InnerMargins.Left;
				innerLocation.Y = location.Y - InnerMargins.Top;
			}

			// drawWidth and drawHeight act as the X and Y offset of the area, not as sizes.
			bounds[0].Left = drawWidth + location.X;
			bounds[0].Top = drawHeight + location.Y;
			bounds[0].Width = size.Width;
			bounds[0].Height = size.Height;

			bounds[1].Left = drawWidth + innerLocation.X;
			bounds[1].Top = drawHeight + innerLocation.Y;
			bounds[1].Width = innerSize.Width;
			bounds[1].Height = innerSize.Height;

			bounds[2].Left = drawWidth + innerLocation.X - OuterMargins.Left;
			bounds[2].Top = drawHeight + innerLocation.Y - OuterMargins.Top;
			bounds[2].Width = innerSize.Width + OuterMargins.Left + OuterMargins.Right;
			bounds[2].Height = innerSize.Height + OuterMargins.Top + OuterMargins.Bottom;

			return m_drawResult;
		}

        /// <summary>
        /// Draws the content.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="drawX">The draw X.</param>
        /// <param name="drawY">The draw Y.</param>
        /// <param name="drawWidth">Width of the draw.</param>
        /// <param name="drawHeight">Height of the draw.</param>
        /// <param name="bounds">The bounds.</param>
        internal override void Draw(PdfGraphics graphics, double drawX, double drawY, double drawWidth,
            double drawHeight, PdfVisualRectangle[] bounds)
		{
			// The background fills the inner bounds, which include the inner margins but not the
			// outer ones.
			if (Background != null)
			{
				graphics.DrawRectangle(Background, bounds[1].Left, bounds[1].Top, bounds[1].Width, bounds[1].Height);
			}

			// The annotation is added only when drawing onto a page; other graphics targets get
			// just the background.
			PdfPage myPage = graphics.Container as PdfPage;

			if (myPage != null)
			{
				// Each draw adds the same annotation object again, so drawing this content twice
				// adds it to a page twice.
				myPage.Annotations.Add(m_annotation);

				// Text and file attachment annotations are positioned by their location alone and
				// keep their own size; all other annotations take the full computed rectangle.
				if (m_annotation is PdfTextAnnotation)
				{
					(m_annotation as PdfTextAnnotation).Location = new PdfPoint(bounds[0].Left, bounds[0].Top);
				}
				else if (m_annotation is PdfFileAttachmentAnnotation)
				{
					(m_annotation as PdfFileAttachmentAnnotation).Location = new PdfPoint(bounds[0].Left, bounds[0].Top);
				}
				else
				{
					m_annotation.VisualRectangle = bounds[0];
				}
			}
		}
	}
}
