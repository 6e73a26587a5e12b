using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Annotations;

namespace Mivoza.Pdf.Forms
{
	///
	/// <summary>
	/// Represents PDF radio button widget.
	/// </summary>
	///
	public class PdfRadioButtonWidget : PdfCheckWidget
	{
		///
		/// <summary>
		/// Creates new instance of PdfRadioButtonWidget.
		/// </summary>
		///
		public PdfRadioButtonWidget()
		{
			AnnotationDictionary[PdfNames.Type] = PdfNames.Annot;
			AnnotationDictionary[PdfNames.Subtype] = PdfNames.Widget;

			// Highlight mode is /I and the appearance state starts at /Off, so the button starts
			// unselected. The /AP /N dictionary built below names /Yes as the on state, with a
			// null placeholder stream.
			AnnotationDictionary[PdfNames.H] = PdfNames.I;
			AnnotationDictionary[PdfNames.AS] = PdfNames.Off;
			AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[4] { 0, 0, 1, 1 });
			// Annotation flag 0x04 is the PDF Print flag.
			AnnotationDictionary[PdfNames.F] = new PdfCosNumber(0x04);
			var n = new PdfCosDictionary();
			n[PdfNames.Yes] = PdfCosNull.Instance;

			var ap = new PdfCosDictionary();
			ap[PdfNames.N] = n;
			AnnotationDictionary[PdfNames.AP] = ap;

			base.Font = new PdfStandardFont(PdfStandardFontFace.ZapfDingbats, 1);
			base.TextColor = new PdfRgbColor(0, 0, 0);

			CheckedStateNormalAppearance = new PdfAnnotationAppearance(1, 1);
			UncheckedStateNormalAppearance = new PdfAnnotationAppearance(1, 1);
		}

		internal PdfRadioButtonWidget(PdfCosDictionary dictionary) : base(dictionary) { }

		internal override void DrawBackground(PdfAnnotationAppearance appearance)
		{
			PdfColor color = BackgroundColor;
			// With no background color nothing is painted; otherwise the shape fills the whole
			// appearance box.
			if(color != null)
			{
				PdfBrush brush = new PdfBrush(color);

				if(CheckStyle == PdfCheckStyle.Circle)
				{
					appearance.Graphics.DrawEllipse(brush, 0, 0, appearance.Width, appearance.Height);
				}
				else
				{
					appearance.Graphics.DrawRectangle(brush, 0, 0, appearance.Width, appearance.Height);
				}
			}
		}

		internal override double[] DrawBorder(PdfAnnotationAppearance appearance, bool state)
		{
			PdfColor effectiveBorderColor = BorderColor;
			double effectiveBorderWidth = BorderWidth;

			// Width and color default from each other: a color with zero width gets width 1, and a
			// width with no color gets black. With neither, no border is drawn and every padding
			// stays 0.
			if(effectiveBorderWidth == 0 && effectiveBorderColor != null)
			{
				effectiveBorderWidth = 1;
			}

			if(effectiveBorderWidth != 0 && effectiveBorderColor == null)
			{
				effectiveBorderColor = new PdfRgbColor(0, 0, 0);
			}

			double paddingTop = 0;
			double paddingRight = 0;
			double paddingBottom = 0;
			double paddingLeft = 0;

			if(effectiveBorderColor != null)
			{
				PdfPen pen = new PdfPen(effectiveBorderColor, effectiveBorderWidth);

				// The stroke is inset by half its width so it stays inside the box. For a 20 by 20
				// appearance with width 2, the shape starts at 1,1 with size 18 by 18, and 2 is
				// returned as padding on each side.
				if(CheckStyle == PdfCheckStyle.Circle)
				{
					appearance.Graphics.DrawEllipse(pen,
					effectiveBorderWidth / 2, effectiveBorderWidth / 2,
					appearance.Width - effectiveBorderWidth, appearance.Height - effectiveBorderWidth);
				}
				else
				{
					appearance.Graphics.DrawRectangle(pen,
							effectiveBorderWidth / 2, effectiveBorderWidth / 2,
							appearance.Width - effectiveBorderWidth, appearance.Height - effectiveBorderWidth);
				}

				paddingTop = paddingRight = paddingBottom = paddingLeft = effectiveBorderWidth;
			}

			// The padding order is top, right, bottom, left.
			return new double[] { paddingTop, paddingRight, paddingBottom, paddingLeft };
		}
	}
}
