/*
 * Text block subtype that carries one extra character, WordsDelimeter, and keeps both its type and
 * that character through partial copies.
 */
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.Pcl
{
	class DelimitedTextBlock : PdfFormattedTextBlock
	{
		#region Fields

		char _wordsDelimeter;

		#endregion // Fields

		#region Constructors

		internal DelimitedTextBlock()
			: base("")
		{ }

		internal DelimitedTextBlock(string text)
			: base(text)
		{ }

		internal DelimitedTextBlock(string text, PdfFont font)
			: base(text, font)
		{ }

		internal DelimitedTextBlock(DelimitedTextBlock source)
			: base(source)
		{
			_wordsDelimeter = source._wordsDelimeter;
		}

		#endregion // Constructors

		#region Properties

		internal char WordsDelimeter
		{
			get { return _wordsDelimeter; }
			set { _wordsDelimeter = value; }
		}

		#endregion // Properties

		/// <summary>
		/// SplitIntoWords copies through this method, so each word of a delimited block is again a
		/// DelimitedTextBlock; unlike the base version, the copied Superscript and Subscript
		/// entries are kept.
		/// </summary>
		internal override PdfFormattedTextBlock CreatePartialCopy(int startIndex, int length)
		{
			DelimitedTextBlock newBlock = new DelimitedTextBlock(this);
			newBlock.Text = this.Text.Substring(startIndex, length);
			return newBlock;
		}
	}
}
