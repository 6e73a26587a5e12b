/*
 * Lays out and draws a table cell that holds one raster image, scaled to fit the cell's inner
 * width. GetCellHeight takes half of each border pen's width, sizes the image from the left and
 * right halves and the inner width, and returns the image height plus top and bottom margins and
 * border halves. Draw repeats the border halves, aligns the image inside the cell and paints it at
 * the cached size, which depends on an earlier GetCellHeight. Split returns two copies of the
 * cell, one with the image and one empty stub, and never divides the image.
 */
using System;

using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	public class PdfFlowTableImageCell : PdfFlowTableCell
	{
		/// <summary>
		/// Image to draw; while null, Draw paints only the background and borders.
		/// </summary>
		private PdfImage image;
		/// <summary>
		/// Requested draw width; 0 means unset, and UpdateCachedImageSize derives it from the pixel
		/// aspect ratio.
		/// </summary>
		private double imageWidth;
		private double imageHeight;
		/// <summary>
		/// Size last computed by UpdateCachedImageSize for cachedSizeCellWidth; Draw paints the
		/// image at this size.
		/// </summary>
		private PdfSize cachedSize;
		private double cachedSizeCellWidth;

		public PdfFlowTableImageCell() :
			this((PdfImage)null)
		{
		}

		public PdfFlowTableImageCell(PdfImage content)
		{
			this.image = content;
			this.cachedSize = new PdfSize();
		}

		public PdfFlowTableImageCell(PdfFlowTableImageCell source)
		{
			this.image = source.image;
			this.imageWidth = source.ImageWidth;
			this.imageHeight = source.imageHeight;

			Background = source.Background;
			InnerMargins = new PdfFlowContentMargins(source.InnerMargins);

			if (source.Borders != null)
			{
				Borders = new PdfFlowContentBorders(source.Borders);
			}
			BordersIsSet = source.BordersIsSet;

			HorizontalAlign = source.HorizontalAlign;
			HorizontalAlignIsSet = false;
			VerticalAlign = source.VerticalAlign;

			VerticalAlignIsSet = false;
			// The copy keeps the source's computed size, but its cachedSizeCellWidth starts at 0,
			// so any nonzero width recomputes the size.
			this.cachedSize = new PdfSize(source.cachedSize.Width, source.cachedSize.Height);
			ColSpan = source.ColSpan;
			RowSpan = source.RowSpan;
		}

		/// <summary>
		/// False, so a row is splittable only through other cells.
		/// </summary>
		internal override bool CanSplit
		{
			get
			{
				return false;
			}
		}

		public PdfImage Content
		{
			get
			{
				return image;
			}
			set
			{
				image = value;
			}
		}

		public double ImageWidth
		{
			get
			{
				return imageWidth;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("ImageWidth");
				}

				imageWidth = value;
			}
		}

		public double ImageHeight
		{
			get
			{
				return imageHeight;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("ImageHeight");
				}

				imageHeight = value;
			}
		}

		/// <summary>
		/// Runs only when cellWidth differs from the last width used, so later changes to Content,
		/// ImageWidth or ImageHeight take effect only at a new width. Available width is cellWidth
		/// minus both side margins and the two border halves; 200 - 5 - 5 - 1 - 1 = 188. With a
		/// null image and not both sizes set, cachedSize is left as it was.
		/// </summary>
		private void UpdateCachedImageSize(double cellWidth, double innerAndBordersWidth, double innerAndBordersHeight)
		{
			if (cellWidth != cachedSizeCellWidth)
			{
				cachedSizeCellWidth = cellWidth;

				double availableWidth = cellWidth - InnerMargins.Left - InnerMargins.Right - innerAndBordersWidth - innerAndBordersHeight;

				// With both sizes set, only the width is capped; the height stays, so the image
				// may be stretched.
				if (imageWidth > 0 && imageHeight > 0)
				{
					cachedSize = new PdfSize(imageWidth > availableWidth ? availableWidth : imageWidth, imageHeight);
				}
				else if (image != null)
				{
					// The casts make this a floating-point division even if Width and Height are
					// integers: 640 by 480 gives about 1.333, not 1.
					double aspect = (double)image.Width / (double)image.Height;
					if (imageWidth > 0)
					{
						// Capped width first, then height from aspect; width 300 with aspect 1.333
						// and 188 available gives 188 by about 141.
						cachedSize = new PdfSize(imageWidth > availableWidth ? availableWidth : imageWidth, 0);
						cachedSize.Height = cachedSize.Width / aspect;
					}
					else
					{
						if (imageHeight > 0)
						{
							// Height first; if the resulting width overflows, both sides shrink to
							// keep the aspect ratio.
							cachedSize = new PdfSize(imageHeight * aspect, imageHeight);
							if (cachedSize.Width > availableWidth)
							{
								cachedSize.Width = availableWidth;
								cachedSize.Height = cachedSize.Width / aspect;
							}
						}
						else
						{
							// No size set: fills the available width, and the height follows the
							// aspect.
							cachedSize = new PdfSize(availableWidth, availableWidth / aspect);
						}
					}
				}
			}
		}

		internal override PdfFlowTableCell Clone()
		{
			return new PdfFlowTableImageCell(this);
		}

		internal override PdfFlowTableCell CloneEmpty()
		{
			// Keeps margins, borders, sizes and spans but drops the image.
			PdfFlowTableImageCell cell = Clone() as PdfFlowTableImageCell;
			cell.image = null;
			return cell;
		}

		/// <summary>
		/// Cached per width in the base fields; recomputing also updates cachedSize, so call it
		/// before Draw at the width that will be drawn.
		/// </summary>
		internal override double GetCellHeight(double width)
		{
			if (widthForCellHeight != width)
			{
				widthForCellHeight = width;

				cellHeight = 0;

				PdfPen borderLeftPen = GetTopBorder();
				double borderLeftWidth = borderLeftPen != null ? borderLeftPen.Width / 2 : 0;

				PdfPen borderRightPen = GetRightBorder();
				double borderRightWidth = borderRightPen != null ? borderRightPen.Width / 2 : 0;

				PdfPen borderTopPen = GetBottomBorder();
				double borderTopHeight = borderTopPen != null ? borderTopPen.Width / 2 : 0;

				PdfPen borderBottomPen = GetLeftBorder();
				double borderBottomHeight = borderBottomPen != null ? borderBottomPen.Width / 2 : 0;

				// The left and right border halves reduce the image's width.
				UpdateCachedImageSize(width, borderBottomHeight, borderRightWidth);

				// Height is the image height plus both vertical margins and the top and bottom
				// border halves.
				cellHeight = cachedSize.Height + InnerMargins.Top + InnerMargins.Bottom + borderLeftWidth + borderTopHeight;
			}

			return cellHeight;
		}

		internal override PdfFlowTableCell[] Split(double cellWidth, double cellHeight)
		{
			PdfFlowTableImageCell cellContinuation = null;
			PdfFlowTableImageCell currentCell = this;

			double cachedCellHeight = GetCellHeight(cellWidth);

			// Whole cell fits: the continuation keeps the image and the current part becomes a
			// stub; otherwise the roles swap.
			if (cachedCellHeight < cellHeight)
			{
				cellContinuation = new PdfFlowTableImageCell(this);
				cellContinuation.InnerMargins.Bottom = 0;
				cellContinuation.ColSpan = ColSpan;
				cellContinuation.RowSpan = RowSpan;

				currentCell = new PdfFlowTableImageCell(this);
				currentCell.image = null;
				currentCell.InnerMargins.Top = 0;
				currentCell.ColSpan = ColSpan;
				currentCell.RowSpan = RowSpan;
				currentCell.IsStub = true;
			}
			else
			{
				cellContinuation = new PdfFlowTableImageCell(this);
				cellContinuation.image = null;
				cellContinuation.InnerMargins.Bottom = 0;
				cellContinuation.ColSpan = ColSpan;
				cellContinuation.RowSpan = RowSpan;
				cellContinuation.IsStub = true;

				currentCell = new PdfFlowTableImageCell(this);
				currentCell.InnerMargins.Top = 0;
				currentCell.ColSpan = ColSpan;
				currentCell.RowSpan = RowSpan;
			}

			return new PdfFlowTableCell[]
				{
					cellContinuation, 
					currentCell
				};
		}

		internal override void Draw(PdfGraphics graphics, int horizontalAlign, double x, double y, double width, double height)
		{
            DrawBackground(graphics, horizontalAlign, x, y, width, height);

			PdfPen borderLeftPen = GetTopBorder();
			double borderLeftWidth = borderLeftPen != null ? borderLeftPen.Width / 2 : 0;

			PdfPen borderRightPen = GetRightBorder();
			double borderRightWidth = borderRightPen != null ? borderRightPen.Width / 2 : 0;

			PdfPen borderTopPen = GetBottomBorder();
			double borderTopHeight = borderTopPen != null ? borderTopPen.Width / 2 : 0;

			PdfPen borderBottomPen = GetLeftBorder();
			double borderBottomHeight = borderBottomPen != null ? borderBottomPen.Width / 2 : 0;

			DrawBorders(graphics, borderLeftPen, borderRightPen, borderTopPen, borderBottomPen, x, y, width, height);

			if (image != null)
			{
				// The default position is just inside the top-left margins and border halves; the
				// switches below replace it only for Center or Far.
				double imageX = x + InnerMargins.Left + borderBottomHeight;
				double imageY = y + InnerMargins.Top + borderLeftWidth;

				PdfGraphicAlign imageHorizontalAlign = GetHorizontalAlign(horizontalAlign);

				switch (imageHorizontalAlign)
				{
					case PdfGraphicAlign.Center:
						imageX = x + width / 2 - cachedSize.Width / 2;
						break;

					case PdfGraphicAlign.Far:
						// Right-aligns against the right margin and half the right border: x 0,
						// width 100, margin 5, half border 1 and image width 40 give 54.
						imageX = x + width - InnerMargins.Right - borderRightWidth - cachedSize.Width;
						break;
				}

				PdfGraphicAlign imageVerticalAlign = GetVerticalAlign(horizontalAlign);

				switch (imageVerticalAlign)
				{
					case PdfGraphicAlign.Center:
						imageY = y + height / 2 - cachedSize.Height / 2;
						break;

					case PdfGraphicAlign.Far:
						imageY = y + height - InnerMargins.Bottom - borderTopHeight - cachedSize.Height;
						break;
				}

				// Uses the size cached by the last GetCellHeight call.
				graphics.DrawImage(image, imageX, imageY, cachedSize.Width, cachedSize.Height);
			}
		}
	}
}
