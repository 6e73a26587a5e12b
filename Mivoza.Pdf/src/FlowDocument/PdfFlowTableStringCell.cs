/*
 * A table cell that holds a string can measure how tall it needs to be, split itself at a row
 * break, and draw its text. GetCellHeight measures the cell for a column width. Split divides it
 * into a piece that fits a given height and a remainder. Draw renders one piece. All three shrink
 * the content area by the inner margins and by half of each border pen's width. Split and Clone
 * build new cells through the copy constructor and then change the text or margins on the copy.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents cell with string based content.
	/// </summary>
	public class PdfFlowTableStringCell : PdfFlowTableCell
	{
		/// <summary>
		/// When text is null, the cell takes the base class height and draws no string. When it is
		/// empty, it still takes the base height.
		/// </summary>
		private string text;
		/// <summary>
		/// Chooses between wrapped text that can be split across pieces and a single line that is
		/// as tall as the font size.
		/// </summary>
		private bool isMultiline;
		private PdfBrush brush;
		private PdfFont font;

		/// <summary>
		/// Initializes a new instance of the PdfFlowTableStringCell.
		/// </summary>
		public PdfFlowTableStringCell() : this("")
		{
		}

		/// <summary>
		/// Initializes a new instance of the PdfFlowTableStringCell.
		/// </summary>
		/// <param name="content">String based content.</param>
		public PdfFlowTableStringCell(string content) : this(content, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the PdfFlowTableStringCell.
		/// </summary>
		/// <param name="content">String based content.</param>
		/// <param name="multiline">True if cell will support multiline breaking on row break.</param>
		public PdfFlowTableStringCell(string content, bool multiline)
		{
			text = content;
			isMultiline = multiline;
			// A new cell starts with 10-point Helvetica and a black brush, so it can be measured
			// and drawn without further setup.
			font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
			brush = new PdfBrush(PdfRgbColor.Black);
		}

		/// <summary>
		/// Initializes a new instance of the PdfFlowTableStringCell.
		/// </summary>
		/// <param name="source">PdfFlowTableStringCell to copy.</param>
		public PdfFlowTableStringCell(PdfFlowTableStringCell source)
		{
			text = source.text;
			isMultiline = source.isMultiline;
			Background = source.Background;
			brush = source.brush;
			font = source.font;
			// The margins are copied into a new object, so Split's initializers that zero Top or
			// Bottom change only the new piece and never the source cell.
			InnerMargins = new PdfFlowContentMargins(source.InnerMargins);
			if(source.Borders != null)
			{
				Borders = new PdfFlowContentBorders(source.Borders);
			}
			BordersIsSet = source.BordersIsSet;
			HorizontalAlign = source.HorizontalAlign;
			// The alignment values are copied but their IsSet flags are cleared on the copy, while
			// BordersIsSet is carried over as is.
			HorizontalAlignIsSet = false;
			VerticalAlign = source.VerticalAlign;
			VerticalAlignIsSet = false;
			ColSpan = source.ColSpan;
			RowSpan = source.RowSpan;
		}

		/// <summary>
		/// String based content.
		/// </summary>
		public string Content
		{
			get { return text; }
			set { text = value; }
		}

		/// <summary>
		/// Indicates that is multi line cell and support wrap around break.
		/// </summary>
		public bool Multiline
		{
			get { return isMultiline; }
			set { isMultiline = value; }
		}

		/// <summary>
		/// Brush to set color on string based content.
		/// </summary>
		public PdfBrush Color
		{
			get { return brush; }
			set { brush = value; }
		}

		/// <summary>
		/// PdfFont to be used to draw string based content.
		/// </summary>
		public PdfFont Font
		{
			get { return font; }
			set { font = value; }
		}

		internal override PdfFlowTableCell Clone()
		{
			return new PdfFlowTableStringCell(this);
		}

		/// <summary>
		/// Makes a full copy with the same margins, borders, spans and styling, but with empty
		/// text.
		/// </summary>
		internal override PdfFlowTableCell CloneEmpty()
		{
			PdfFlowTableStringCell stub = Clone() as PdfFlowTableStringCell;
			stub.text = "";
			return stub;
		}

		internal override double GetCellHeight(double width)
		{
			// The height is cached per width in widthForCellHeight and cellHeight, so a repeat
			// call with the same width returns the stored value without measuring again.
			if (widthForCellHeight != width)
			{
				widthForCellHeight = width;
				cellHeight = 0;
				PdfPen leftBorder = GetTopBorder();
				var topBorderWidth = leftBorder != null ? leftBorder.Width/2 : 0;
				PdfPen rightBorder = GetRightBorder();
				var bottomBorderWidth = rightBorder != null ? rightBorder.Width/2 : 0;
				PdfPen topBorder = GetBottomBorder();
				var leftBorderWidth = topBorder != null ? topBorder.Width/2 : 0;
				PdfPen bottomBorder = GetLeftBorder();
				var rightBorderWidth = bottomBorder != null ? bottomBorder.Width/2 : 0;

				// If the text is null or empty, or no font is set, the base class height is used.
				if (!string.IsNullOrEmpty(text) && font != null)
				{
					// Single-line example: top and bottom margins of 2 and top and bottom pens 1
					// wide give 2 + 2 + 0.5 + 0.5, plus font size 10, for a height of 15.
					cellHeight = InnerMargins.Top + InnerMargins.Bottom + topBorderWidth + leftBorderWidth;
					// Wrapped text is measured at the content width. With width 100, left and
					// right margins of 4 and side pens 1 wide, it wraps at 100 - 4 - 4 - 0.5 - 0.5
					// = 91.
					if (isMultiline)
						cellHeight += PdfTextEngine.GetStringHeight(text, font, width - InnerMargins.Left - InnerMargins.Right - bottomBorderWidth - rightBorderWidth);
					else
						cellHeight += font.Size;
				}
				else
					cellHeight = base.GetCellHeight(width);
			}
			return cellHeight;
		}

		internal override PdfFlowTableCell[] Split(double width, double height)
		{
			PdfFlowTableStringCell cell0 = null;
			PdfFlowTableStringCell cell1 = this;
			if (isMultiline)
			{
				PdfPen leftBorder = GetTopBorder();
				var topBorderWidth = leftBorder != null ? leftBorder.Width/2 : 0;
				PdfPen rightBorder = GetLeftBorder();
				var rightBorderWidth = rightBorder != null ? rightBorder.Width/2 : 0;
				PdfPen bottomBorder = GetRightBorder();
				var bottomBorderWidth = bottomBorder != null ? bottomBorder.Width/2 : 0;

				// Finds the leading text that fits the content width and the height left below the
				// top margin and half the top pen. The bottom margin is not subtracted because the
				// first piece gets Bottom = 0.
				var stringWithFittedSize = PdfTextEngine.GetStringInBox(text, font, width - InnerMargins.Left - InnerMargins.Right - rightBorderWidth - bottomBorderWidth, height - InnerMargins.Top - topBorderWidth);
				if (stringWithFittedSize != "")
				{
					// The first piece takes the fitted text and drops its bottom margin. The
					// second takes the text after the fitted length, so the fitted result must be
					// a prefix of text, and it drops its top margin so the two pieces join.
					cell0 = new PdfFlowTableStringCell(this) { text = stringWithFittedSize, InnerMargins = { Bottom = 0 } };
					cell0.ColSpan = ColSpan;
					cell0.RowSpan = RowSpan;
					cell1 = new PdfFlowTableStringCell(this) { text = text.Substring(stringWithFittedSize.Length), InnerMargins = { Top = 0 } };
					cell1.ColSpan = ColSpan;
					cell1.RowSpan = RowSpan;
				}
				else
				{
					// If nothing fits, the first piece is an empty stub and the second carries the
					// full text.
					cell0 = new PdfFlowTableStringCell(this) { text = "", InnerMargins = { Bottom = 0 } };
					cell0.ColSpan = ColSpan;
					cell0.RowSpan = RowSpan;
					cell0.IsStub = true;
					cell1 = new PdfFlowTableStringCell(this) { InnerMargins = { Top = 0 } };
					cell1.ColSpan = ColSpan;
					cell1.RowSpan = RowSpan;
				}
			}
			else
			{
				// A single line cannot be broken, so it moves as a whole. With a height of 15 and
				// 20 available, the text stays in the first piece and the second is an empty stub.
				// With 15 or less available, because the test is strict, all of it moves to the
				// second piece.
				var cellHeight = GetCellHeight(width);
				if (cellHeight < height)
				{
					cell0 = new PdfFlowTableStringCell(this) { InnerMargins = { Bottom = 0 } };
					cell0.ColSpan = ColSpan;
					cell0.RowSpan = RowSpan;
					cell1 = new PdfFlowTableStringCell(this) { text = "", InnerMargins = { Top = 0 } };
					cell1.ColSpan = ColSpan;
					cell1.RowSpan = RowSpan;
					cell1.IsStub = true;
				}
				else
				{
					cell0 = new PdfFlowTableStringCell(this) { text = "", InnerMargins = { Bottom = 0 } };
					cell0.ColSpan = ColSpan;
					cell0.RowSpan = RowSpan;
					cell0.IsStub = true;
					cell1 = new PdfFlowTableStringCell(this) { InnerMargins = { Top = 0 } };
					cell1.ColSpan = ColSpan;
					cell1.RowSpan = RowSpan;
				}
			}
			return new PdfFlowTableCell[] { cell0, cell1 };
		}

		internal override void Draw(PdfGraphics graphics, int index, double x, double y, double width, double height)
		{
			// The background and borders are drawn first so the text lands on top of them.
			DrawBackground(graphics, index, x, y, width, height);
			PdfPen leftBorder = GetTopBorder();
			var topBorderWidth = leftBorder != null ? leftBorder.Width/2 : 0;
			PdfPen rightBorder = GetRightBorder();
			var bottomBorderWidth = rightBorder != null ? rightBorder.Width/2 : 0;
			PdfPen topBorder = GetBottomBorder();
			var leftBorderWidth = topBorder != null ? topBorder.Width/2 : 0;
			PdfPen bottomBorder = GetLeftBorder();
			var rightBorderWidth = bottomBorder != null ? bottomBorder.Width/2 : 0;

			DrawBorders(graphics, leftBorder, rightBorder, topBorder, bottomBorder, x, y, width, height);

			// Unlike GetCellHeight, an empty string still reaches DrawString here.
			if (text != null && font != null && brush != null)
			{
				var stringAppearanceOptions = new PdfStringAppearanceOptions();
				stringAppearanceOptions.Brush = brush;
				stringAppearanceOptions.Font = font;
				var stringLayoutOptions = new PdfStringLayoutOptions();
				// The default anchor is the top-left of the content area: the cell corner plus the
				// inner margins and half the side and top pens.
				stringLayoutOptions.X = x + InnerMargins.Left + rightBorderWidth;
				stringLayoutOptions.Y = y + InnerMargins.Top + topBorderWidth;

				switch (GetHorizontalAlign(index))
				{
					case PdfGraphicAlign.Near:
						stringLayoutOptions.HorizontalAlign = PdfStringHorizontalAlign.Left;
						break;
					case PdfGraphicAlign.Center:
						stringLayoutOptions.HorizontalAlign = PdfStringHorizontalAlign.Center;
						// A single centred line is anchored at the middle of the whole cell,
						// ignoring the margins. For example, with x 50 and width 100 the anchor is
						// at 100.
						if (!isMultiline) stringLayoutOptions.X = x + width/2;
						break;
					case PdfGraphicAlign.Far:
						stringLayoutOptions.HorizontalAlign = PdfStringHorizontalAlign.Right;
						// A single right-aligned line is anchored at the right content edge,
						// inside the right margin and half the pen.
						if (!isMultiline) stringLayoutOptions.X = x + width - InnerMargins.Right - bottomBorderWidth;
						break;
				}

				switch (GetVerticalAlign(index))
				{
					case PdfGraphicAlign.Near:
						stringLayoutOptions.VerticalAlign = PdfStringVerticalAlign.Top;
						break;
					case PdfGraphicAlign.Center:
						stringLayoutOptions.VerticalAlign = PdfStringVerticalAlign.Middle;
						if (!isMultiline) stringLayoutOptions.Y = y + height/2;
						break;
					case PdfGraphicAlign.Far:
						stringLayoutOptions.VerticalAlign = PdfStringVerticalAlign.Bottom;
						if (!isMultiline) stringLayoutOptions.Y = y + height - InnerMargins.Bottom - leftBorderWidth;
						break;
				}

				// Wrapped text gets a box equal to the content area, so wrapping and alignment
				// happen inside that box. A single line has no box and relies on the anchor point
				// set above.
				if (isMultiline)
				{
					stringLayoutOptions.Width = width - InnerMargins.Left - InnerMargins.Right - rightBorderWidth - bottomBorderWidth;
					stringLayoutOptions.Height = height - InnerMargins.Top - InnerMargins.Bottom - topBorderWidth - leftBorderWidth;
				}

				graphics.DrawString(text, stringAppearanceOptions, stringLayoutOptions);
			}
		}
	}
}
