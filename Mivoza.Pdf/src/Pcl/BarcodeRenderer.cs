using Mivoza.Pdf.Graphics;
namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Draws barcode lines, filled bars and caption text onto the assigned graphics, which must be
	/// set before any draw call.
	/// </summary>
	internal class BarcodeRenderer
	{
		private PdfGraphics graphics;
		internal BarcodeRenderer()
		{
		}
		internal PdfGraphics Graphics
		{
			get
			{
				return this.graphics;
			}
			set
			{
				this.graphics = value;
			}
		}
		internal void DrawLine(double x1, double y1, double x2, double y2, PdfColor color)
		{
			PdfPen pen = new PdfPen(color, 0.30000001192092896);
			this.graphics.DrawLine(pen, x1, y1, x2, y2);
		}
		internal void DrawBar(double x, double y, double width, double height, PdfColor color)
		{
			// Zero-width bars are skipped, so no empty rectangle is emitted.
			if (width == 0.0)
			{
				return;
			}
			PdfBrush brush = new PdfBrush(color);
			this.graphics.DrawRectangle(null, brush, x, y, width, height, 0.0);
		}
		/// <summary>
		/// Overload that centres the text horizontally.
		/// </summary>
		internal void DrawText(string text, PdfFont font, double x, double y, double width, double height, double backgroundWidth, PdfStringVerticalAlign verticalAlign, PdfColor textColor, PdfColor backgroundColor)
		{
			this.DrawText(text, font, x, y, width, height, backgroundWidth, PdfStringHorizontalAlign.Center, verticalAlign, textColor, backgroundColor);
		}
		internal void DrawText(string text, PdfFont font, double x, double y, double width, double height, double backgroundWidth, PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign, PdfColor textColor, PdfColor backgroundColor)
		{
			PdfBrush brush = new PdfBrush(textColor);
			PdfBrush brush2 = null;
			if (backgroundColor != null)
			{
				brush2 = new PdfBrush(backgroundColor);
			}
			double size = font.Size;
			PdfStringAppearanceOptions appearanceOptions = new PdfStringAppearanceOptions(font, null, brush);
			PdfStringLayoutOptions pdfStringLayoutOptions = new PdfStringLayoutOptions();
			pdfStringLayoutOptions.HorizontalAlign = horizontalAlign;
			pdfStringLayoutOptions.VerticalAlign = verticalAlign;
			// X is the anchor point for the chosen alignment: the left edge, the right edge
			// (x+width) or the centre.
			PdfStringHorizontalAlign pdfStringHorizontalAlign = horizontalAlign;
			if (pdfStringHorizontalAlign != PdfStringHorizontalAlign.Center)
			{
				if (pdfStringHorizontalAlign != PdfStringHorizontalAlign.Right)
				{
					pdfStringLayoutOptions.X = x;
				}
				else
				{
					pdfStringLayoutOptions.X = x + width;
				}
			}
			else
			{
				pdfStringLayoutOptions.X = x + width / 2.0;
			}
			// The background band is one font size high and centred on the barcode width. For Top
			// it sits at y; for Bottom it sits at the bottom of the box. No band is drawn for
			// other vertical alignments.
			if (verticalAlign == PdfStringVerticalAlign.Top)
			{
				this.graphics.DrawRectangle(null, brush2, x + width / 2.0 - backgroundWidth / 2.0, y, backgroundWidth, size, 0.0);
				pdfStringLayoutOptions.Y = y;
			}
			if (verticalAlign == PdfStringVerticalAlign.Bottom)
			{
				this.graphics.DrawRectangle(null, brush2, x + width / 2.0 - backgroundWidth / 2.0, y + height - size, backgroundWidth, size, 0.0);
				// Bottom text is anchored one tenth of the font size above the bottom edge.
				pdfStringLayoutOptions.Y = y + height - size * 0.1;
			}
			this.graphics.DrawString(text, appearanceOptions, pdfStringLayoutOptions);
		}
	}
}
