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

		internal void DeployBookmark(int index, PdfTextGlyph item)
		{
			this.Items.Insert(index, item);
		}

		internal void PublishView(int index)
		{
			this.Items.RemoveAt(index);
		}
	}
}
