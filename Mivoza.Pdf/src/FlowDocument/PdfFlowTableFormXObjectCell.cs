/*
 * Lays out and draws a table cell that holds one form XObject, scaled to fit the cell's inner
 * width. GetCellHeight takes half of each border pen's width, passes the left and right halves to
 * UpdateCachedImageSize, and adds the top and bottom halves plus the inner margins to the cached
 * content height. Draw works out the same border halves, places the form XObject by the cell's
 * alignment and paints it at the cached size, so GetCellHeight must run for the current width
 * before drawing. Split never cuts the content: it returns two copies, one keeping the form
 * XObject and one empty stub.
 */
using System;

using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	public class PdfFlowTableFormXObjectCell : PdfFlowTableCell
	{
		/// <summary>
		/// Form XObject to draw; while null, Draw paints only the background and borders.
		/// </summary>
		private PdfFormXObject image;
		/// <summary>
		/// Requested draw width; 0 means unset, and UpdateCachedImageSize then derives it from the
		/// content's aspect ratio.
		/// </summary>
		private double imageWidth;
		private double imageHeight;
		/// <summary>
		/// Draw size last computed by UpdateCachedImageSize, valid only for cachedSizeCellWidth.
		/// </summary>
		private PdfSize cachedSize;
		private double cachedSizeCellWidth;

		public PdfFlowTableFormXObjectCell() :
			this((PdfFormXObject)null)
		{
		}

		public PdfFlowTableFormXObjectCell(PdfFormXObject content)
		{
			this.image = content;
			this.cachedSize = new PdfSize();
		}

		public PdfFlowTableFormXObjectCell(PdfFlowTableFormXObjectCell source)
		{
			this.image = source.image;
			this.imageWidth = source.imageWidth;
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
			// The copy starts with an empty cached size until UpdateCachedImageSize runs for it.
			this.cachedSize = new PdfSize();
			ColSpan = source.ColSpan;
			RowSpan = source.RowSpan;
		}

		/// <summary>
		/// Reported false so this cell never makes PdfFlowTableRow.CanSplit true; Split only
		/// duplicates it.
		/// </summary>
		internal override bool CanSplit
		{
			get
			{
				return false;
			}
		}

		public PdfFormXObject Content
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

		public double FormXObjectWidth
		{
			get
			{
				return imageWidth;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("FormXObjectWidth");
				}

				imageWidth = value;
			}
		}

		public double FormXObjectHeight
		{
			get
			{
				return imageHeight;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("FormXObjectHeight");
				}

				imageHeight = value;
			}
		}

		/// <summary>
		/// Recomputes only when cellWidth differs from the last width used, so setting Content or
		/// the requested sizes alone does not refresh the result, and a width of 0 matches the
		/// field's initial value and changes nothing. Available width is cellWidth minus both inner
		/// side margins and the two border halves passed in; margins of 5 and border halves of 1 in
		/// a 200 wide cell give 200 - 5 - 5 - 1 - 1 = 188. If the content is null and not both
		/// sizes are set, the previous size stays.
		/// </summary>
		private void UpdateCachedImageSize(double cellWidth, double innerAndBordersWidth, double innerAndBordersHeight)
		{
			if (cellWidth != cachedSizeCellWidth)
			{
				cachedSizeCellWidth = cellWidth;

				double availableWidth = cellWidth - InnerMargins.Left - InnerMargins.Right - innerAndBordersWidth - innerAndBordersHeight;

				// Both sizes set: the width is capped at availableWidth and the height kept as
				// given, so the drawn aspect ratio can change.
				if (imageWidth > 0 && imageHeight > 0)
				{
					cachedSize = new PdfSize(imageWidth > availableWidth ? availableWidth : imageWidth, imageHeight);
				}
				else if (image != null)
				{
					// Ratio of width to height; a 400 by 200 form XObject gives 2.
					double aspect = image.Width / image.Height;
					if (imageWidth > 0)
					{
						// Only the width is set: it is capped first and the height follows, so
						// width 100 with aspect 2 gives 100 by 50.
						cachedSize = new PdfSize(imageWidth > availableWidth ? availableWidth : imageWidth, 0);
						cachedSize.Height = cachedSize.Width / aspect;
					}
					else
					{
						if (imageHeight > 0)
						{
							// Only the height is set: the width follows the aspect, and if it
							// overflows both sides shrink; height 150 with aspect 2 wants 300, so
							// with 188 available the result is 188 by 94.
							cachedSize = new PdfSize(imageHeight * aspect, imageHeight);
							if (cachedSize.Width > availableWidth)
							{
								cachedSize.Width = availableWidth;
								cachedSize.Height = cachedSize.Width / aspect;
							}
						}
						else
						{
							// No size set: the content fills the available width, so 188 with
							// aspect 2 gives 188 by 94.
							cachedSize = new PdfSize(availableWidth, availableWidth / aspect);
						}
					}
				}
			}
		}

		internal override PdfFlowTableCell Clone()
		{
			return new PdfFlowTableFormXObjectCell(this);
		}

		/// <summary>
		/// Same margins, borders, sizes and spans but no content, so the copy draws background and
		/// borders only.
		/// </summary>
		internal override PdfFlowTableCell CloneEmpty()
		{
			PdfFlowTableFormXObjectCell cell = Clone() as PdfFlowTableFormXObjectCell;
			cell.image = null;
			return cell;
		}

		/// <summary>
		/// The height is memoized per width through the base fields widthForCellHeight and
		/// cellHeight; computing it also refreshes cachedSize, which Draw relies on.
		/// </summary>
		internal override double GetCellHeight(double width)
		{
			if (widthForCellHeight != width)
			{
				widthForCellHeight = width;

				cellHeight = 0;

				// Each border adds half its pen width; as the getters show, borderLeftWidth holds
				// the top pen, borderTopHeight the bottom pen and borderBottomHeight the left pen.
				PdfPen borderLeftPen = GetTopBorder();
				double borderLeftWidth = borderLeftPen != null ? borderLeftPen.Width / 2 : 0;

				PdfPen borderRightPen = GetRightBorder();
				double borderRightWidth = borderRightPen != null ? borderRightPen.Width / 2 : 0;

				PdfPen borderTopPen = GetBottomBorder();
				double borderTopHeight = borderTopPen != null ? borderTopPen.Width / 2 : 0;

				PdfPen borderBottomPen = GetLeftBorder();
				double borderBottomHeight = borderBottomPen != null ? borderBottomPen.Width / 2 : 0;

                // Only the left and right halves narrow the space for the content.
                UpdateCachedImageSize(width, borderBottomHeight, borderRightWidth);

				// Content height plus top and bottom margins and border halves; 94 + 5 + 5 + 1 + 1
				// = 106.
				cellHeight = cachedSize.Height + InnerMargins.Top + InnerMargins.Bottom + borderLeftWidth + borderTopHeight;
			}

			return cellHeight;
		}

		/// <summary>
		/// Returns the continuation first and the current part second, both fresh copies with their
		/// own margins. One keeps the form XObject and the other is an empty stub, chosen by
		/// whether the full height is below cellHeight; the continuation drops its bottom margin
		/// and the current part its top margin.
		/// </summary>
		internal override PdfFlowTableCell[] Split(double cellWidth, double cellHeight)
		{
			PdfFlowTableFormXObjectCell cellContinuation = null;
			PdfFlowTableFormXObjectCell currentCell = this;

			double cachedCellHeight = GetCellHeight(cellWidth);

			if (cachedCellHeight < cellHeight)
			{
				cellContinuation = new PdfFlowTableFormXObjectCell(this);
				cellContinuation.InnerMargins.Bottom = 0;
				cellContinuation.ColSpan = ColSpan;
				cellContinuation.RowSpan = RowSpan;

				currentCell = new PdfFlowTableFormXObjectCell(this);
				currentCell.image = null;
				currentCell.InnerMargins.Top = 0;
				currentCell.ColSpan = ColSpan;
				currentCell.RowSpan = RowSpan;
				currentCell.IsStub = true;
			}
			else
			{
				cellContinuation = new PdfFlowTableFormXObjectCell(this);
				cellContinuation.image = null;
				cellContinuation.InnerMargins.Bottom = 0;
				cellContinuation.ColSpan = ColSpan;
				cellContinuation.RowSpan = RowSpan;
				cellContinuation.IsStub = true;

				currentCell = new PdfFlowTableFormXObjectCell(this);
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

		/// <summary>
		/// Paints the background, then the borders, then the content. The content starts at the
		/// inner top-left corner, past the margins and border halves, and alignment can then
		/// override either axis.
		/// </summary>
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
				double imageX = x + InnerMargins.Left + borderBottomHeight;
				double imageY = y + InnerMargins.Top + borderLeftWidth;

				PdfGraphicAlign imageHorizontalAlign = GetHorizontalAlign(horizontalAlign);

				switch (imageHorizontalAlign)
				{
					case PdfGraphicAlign.Center:
						// Centering uses the full cell width and ignores margins: x 10, width 100
						// and content width 40 give 40.
						imageX = x + width / 2 - cachedSize.Width / 2;
						break;

					case PdfGraphicAlign.Far:
						// Far alignment keeps the right inner margin and half the right border
						// clear.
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

				// The cached size from the last GetCellHeight call is used, so layout must run before
				// drawing.
				graphics.DrawFormXObject(image, imageX, imageY, cachedSize.Width, cachedSize.Height);
			}
		}
	}
}
