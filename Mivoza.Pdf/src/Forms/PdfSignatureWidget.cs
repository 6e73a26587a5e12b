/*
 * Draws the visible appearance of a signature widget from the owning field's digital signature.
 * GenerateAppearance sizes a normal appearance to the widget rectangle. It writes up to four text
 * rows (contact, reason, location and the current date) into a form XObject named /n2 and layers
 * that over an empty /n0 form inside a 100 by 100 form. That form is then scaled into the
 * appearance. The method returns at once when the field has no signature.
 */
using System;
using System.Linq;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;
using System.Globalization;

namespace Mivoza.Pdf.Forms
{
	///
	/// <summary>
	/// Represents PDF signature widget.
	/// </summary>
	///
	public class PdfSignatureWidget : PdfFieldWidget
	{
		///
		/// <summary>
		/// Creates new instance of PdfSignatureWidget.
		/// </summary>
		///
		public PdfSignatureWidget() { }

		internal PdfSignatureWidget(PdfCosDictionary dictionary) : base(dictionary) { }

		internal PdfSignatureField SignatureField
		{
			get
			{
				return Field as PdfSignatureField;
			}
		}

		internal override void GenerateAppearance()
		{
			if(SignatureField.Signature == null)
			{
				return;
			}

			PdfStandardRectangle bounding = Rectangle;

			int rotation = Rotation;

			double width = bounding.Width;
			double height = bounding.Height;

			// Quarter-turn rotations swap width and height: a 200 by 50 Rect with Rotation 90
			// gives a 50 by 200 appearance.
			switch(rotation)
			{
				case 90:
				case 270:
				case -90:
				case -270:
					double tempSwap = width;
					width = height;
					height = tempSwap;
					break;
			}

			NormalAppearance = new PdfAnnotationAppearance(width, height);

			var matrix = GetAppearanceMatrix();

			// The matrix from GetAppearanceMatrix is stored as the appearance's /Matrix.
			appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;

			PdfStandardFont font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
			PdfBrush brush = new PdfBrush(TextColor != null ? TextColor : new PdfRgbColor(0, 0, 0));

			//contact info
			string rowContactInfo = string.IsNullOrEmpty(SignatureField.Signature.ContactInfo) ? "" : "Digitally signed by " + SignatureField.Signature.ContactInfo;
			// As with the contact row, a row is empty when its signature property is null or
			// empty, and empty rows are not drawn.
			string rowReasonInfo = string.IsNullOrEmpty(SignatureField.Signature.Reason) ? "" : "Reason: " + SignatureField.Signature.Reason;
			string rowLocationInfo = string.IsNullOrEmpty(SignatureField.Signature.Location) ? "" : "Location: " + SignatureField.Signature.Location;

			var culture = CultureInfo.InvariantCulture;
			// The date is the time this method runs. It is formatted with the invariant culture so
			// the text does not depend on the machine's locale.
			var rowDate = string.Format(culture, "{0}", DateTime.Now);

			double rowContactInfoWidth = font.GetTextWidth(rowContactInfo);
			double rowReasonInfoWidth = font.GetTextWidth(rowReasonInfo);
			double rowLocationInfoWidth = font.GetTextWidth(rowLocationInfo);
			double rowDateWidth = font.GetTextWidth(rowDate);

			double widestRow = Math.Max(rowContactInfoWidth, rowReasonInfoWidth);
			widestRow = Math.Max(widestRow, rowLocationInfoWidth);
			// The /n2 form is as wide as the widest row plus 2 units, since text starts at x 1.
			// Its height of 40 holds four 10-unit rows.
			widestRow = Math.Max(widestRow, rowDateWidth) + 2; //add margin

			PdfFormXObject n2 = new PdfFormXObject(widestRow, 40);

			n2.ContentStreamContainer[PdfNames.Name] = new PdfCosName("/n2");

			// Rows are drawn 10 units apart from y 1, in the order contact, reason, location,
			// date. Skipped rows leave no gap.
			double y = 1;
			if(rowContactInfo != "")
			{
				n2.Graphics.DrawString(rowContactInfo, font, brush, 1, y);
				y += 10;
			}

			if(rowReasonInfo != "")
			{
				n2.Graphics.DrawString(rowReasonInfo, font, brush, 1, y);
				y += 10;
			}

			if(rowLocationInfo != "")
			{
				n2.Graphics.DrawString(rowLocationInfo, font, brush, 1, y);
				y += 10;
			}

			if(rowDate != "")
			{
				n2.Graphics.DrawString(rowDate, font, brush, 1, y);
				y += 10;
			}

			PdfFormXObject n0XObject = new PdfFormXObject(widestRow, 40);
			n0XObject.ContentStreamContainer[PdfNames.Name] = new PdfCosName("/n0");

			PdfFormXObject appearanceXObject = new PdfFormXObject(100, 100);

			// Both layers stretch over the full 100 by 100 form, which is then stretched to width
			// by height. The text is therefore scaled non-uniformly to fit the widget.
			appearanceXObject.Graphics.DrawFormXObject(n0XObject, 0, 0, appearanceXObject.Width, appearanceXObject.Height);
			appearanceXObject.Graphics.DrawFormXObject(n2, 0, 0, appearanceXObject.Width, appearanceXObject.Height);

			appearance.Graphics.DrawFormXObject(appearanceXObject, 0, 0, width, height);
		}
	}
}
