using System;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Defines duplex printing types.
	/// </summary>
	public enum PdfDuplexPrinting
	{
		/// <summary>
		/// No duplex printing preference.
		/// </summary>
		None,

		/// <summary>
		/// Simplex printing.
		/// </summary>
		Simplex,

		/// <summary>
		/// Duplex printing. Flip along short edge.
		/// </summary>
		DuplexFlipShortEdge,

		/// <summary>
		/// Duplex printing. Flip along long edge.
		/// </summary>
		DuplexFlipLongEdge
	}

	/// <summary>
	/// Defines document outline item visual style.
	/// </summary>
	[Flags]
	public enum PdfOutlineItemVisualStyle
	{
		/// <summary>
		/// The items are shown in regular font.
		/// </summary>
		Regular = 0,

		/// <summary>
		/// The items are shown in italic face.
		/// </summary>
		Italic = 1,

		/// <summary>
		/// The items are show in bold face.
		/// </summary>
		Bold = 2
	}

	/// <summary>
	/// Defines file attachment relationship type.
	/// </summary>
	public enum PdfFileAttachmentRelationship
	{
		/// <summary>
		/// This file is the source of content.
		/// </summary>
		Source,

		/// <summary>
		/// This file contains the source of content.
		/// </summary>
		Data,

		/// <summary>
		/// An alternative representation of content.
		/// </summary>
		Alternative,

		/// <summary>
		/// The content is a supplement.
		/// </summary>
		Supplement,

		/// <summary>
		/// Unknown relationship.
		/// </summary>
		Unspecified
	}

	/// <summary>
	/// Defines page layout options.
	/// </summary>
	public enum PdfPageLayout
	{
		/// <summary>
		/// Display one page only.
		/// </summary>
		SinglePage,

		/// <summary>
		/// Display the pages in one column.
		/// </summary>
		OneColumn,

		/// <summary>
		/// Display the pages in two columns. Odd pages are on the left. Use for pages with horizontal text.
		/// </summary>
		TwoColumnLeft,

		/// <summary>
		/// Display the page in two columns. Odd pages are on the right. Use for Asian language documents and vertical text.
		/// </summary>
		TwoColumnRight,

		/// <summary>
		/// Display the pages two at a time. Odd pages are on the left.
		/// </summary>
		TwoPageLeft,

		/// <summary>
		/// Display the pages two at a time. Odd pages are on the right.
		/// </summary>
		TwoPageRight
	}

	/// <summary>
	/// Defines document display mode after file is open.
	/// </summary>
	public enum PdfDisplayMode
	{
		/// <summary>
		/// Neither outlines nor thumbnails are displayed.
		/// </summary>
		UseNone,

		/// <summary>
		/// Document outlines are used to display.
		/// </summary>
		UseOutlines,

		/// <summary>
		/// Thumbnails are used to display.
		/// </summary>
		UseThumbs,

		/// <summary>
		/// Document is displayed on full screen.
		/// </summary>
		FullScreen,

		/// <summary>
		/// Optional layers panel is shown. PDF 1.5
		/// </summary>
		UseOC,

		/// <summary>
		/// File attachments panel is shown. PDF 1.7
		/// </summary>
		UseAttachments
	}

	/// <summary>
	/// Defines page label styles.
	/// </summary>
	public enum PdfPageLabelNumberStyle
	{
		/// <summary>
		/// Uppercase roman numbering style (I, II, III, IV).
		/// </summary>
		UppercaseRoman,

		/// <summary>
		/// Lowercase roman numbering style (i, ii, iii, iv).
		/// </summary>
		LowercaseRoman,

		/// <summary>
		/// Uppercase letter number style (A, B, C, D).
		/// </summary>
		UppercaseLetter,

		/// <summary>
		/// Lowercase letter number style (a, b, c, d).
		/// </summary>
		LowercaseLetter,

		/// <summary>
		/// Arabic numbering style (1, 2, 3, 4).
		/// </summary>
		Arabic,

		/// <summary>
		/// Only prefix is shown.
		/// </summary>
		None
	}

	/// <summary>
	/// Defines print scaling options.
	/// </summary>
	public enum PdfPrintScaling
	{
		/// <summary>
		/// No print scaling is performed at all.
		/// </summary>
		None,

		/// <summary>
		/// Printing application default scaling is used.
		/// </summary>
		AppDefault,
	}

	/// <summary>
	/// Represents PDF file version.
	/// </summary>
	public enum PdfVersion
	{
		/// <summary>
		/// Unknown PDF file version.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// PDF 1.0.
		/// </summary>
		Version10 = 10,

		/// <summary>
		/// PDF 1.1.
		/// </summary>
		Version11 = 11,

		/// <summary>
		/// PDF 1.2.
		/// </summary>
		Version12 = 12,

		/// <summary>
		/// PDF 1.3.
		/// </summary>
		Version13 = 13,

		/// <summary>
		/// PDF 1.4.
		/// </summary>
		Version14 = 14,

		/// <summary>
		/// PDF 1.5.
		/// </summary>
		Version15 = 15,

		/// <summary>
		/// PDF 1.6.
		/// </summary>
		Version16 = 16,

		/// <summary>
		/// PDF 1.7.
		/// </summary>
		Version17 = 17
	}

	/// <summary>
	/// Defines output intent type.
	/// </summary>
	public enum PdfOutputIntentType
	{
		/// <summary>
		/// PDF/X.
		/// </summary>
		PdfX,
		
		/// <summary>
		/// PDF/A-1.
		/// </summary>
		PdfA1,

		/// <summary>
		/// Profile of unknown purpose.
		/// </summary>
		Unknown
	}
}
