#region Using directives

using System;
using System.Collections.ObjectModel;

#endregion

namespace Mivoza.Pdf.Graphics.FormattedContent
{
	/// <summary>
	/// Represents collection of <see cref="PdfFormattedParagraph"/> instances.
	/// </summary>
	public class PdfFormattedParagraphCollection : Collection<PdfFormattedParagraph>
	{
		internal PdfFormattedParagraphCollection()
		{
		}

		/// <summary>
		/// Adds formatted paragraph with specified existing content to the end of the <see cref="PdfFormattedParagraphCollection"/> instance.
		/// </summary>
		/// <param name="content">The existing content to create formatted paragraph.</param>
		/// <returns>The formatted paragraph added into the collection.</returns>
		public PdfFormattedParagraph Add(string content)
		{
			if (content == null)
			{
				throw new ArgumentNullException("content");
			}

			// A null content is rejected above, before the text constructor runs, because that
			// constructor does not check for it.
			PdfFormattedParagraph newParagraph = new PdfFormattedParagraph(content);

			Add(newParagraph);

			return newParagraph;
		}

		/// <summary>
		/// Adds formatted paragraph with specified existing content blocks to the end of the <see cref="PdfFormattedParagraphCollection"/> instance.
		/// </summary>
		/// <param name="blocks">The existing content to create formatted paragraph.</param>
		/// <returns>The formatted paragraph added into the collection.</returns>
		public PdfFormattedParagraph Add(params PdfFormattedBlock[] blocks)
		{
			if (blocks == null)
			{
				throw new ArgumentNullException("blocks");
			}

			// Null entries inside the array are dropped by the paragraph constructor, and only a
			// null array throws.
			PdfFormattedParagraph newParagraph = new PdfFormattedParagraph(blocks);

			Add(newParagraph);

			return newParagraph;
		}
	}
}
