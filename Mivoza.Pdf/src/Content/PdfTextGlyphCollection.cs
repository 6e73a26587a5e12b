using System.Collections.Generic;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents a list of glyphs that is used to construct a PDF content of a text element.
	/// </summary>
	public sealed class PdfTextGlyphCollection : System.Collections.ObjectModel.ReadOnlyCollection<PdfTextGlyph>
	{
		internal PdfTextGlyphCollection(IList<PdfTextGlyph> list)
			: base(list)
		{ }

		internal void Insert(int index, PdfTextGlyph item)
		{
			this.Items.Insert(index, item);
		}

		internal void RemoveAt(int index)
		{
			this.Items.RemoveAt(index);
		}
	}
}
