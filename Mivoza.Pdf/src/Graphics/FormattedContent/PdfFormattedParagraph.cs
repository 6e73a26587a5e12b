using System;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
	/// <summary>
	/// Represents formatted paragraph of text.
	/// </summary>
	public class PdfFormattedParagraph
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedParagraph"/> class.
		/// </summary>
		public PdfFormattedParagraph()
		{
			// Paragraphs start left-aligned with single line spacing, and every numeric spacing or
			// indent starts at zero.
			m_blocks = new PdfFormattedBlockCollection();
			m_horizontalAlign = PdfStringHorizontalAlign.Left;
			m_lineSpacingMode = PdfFormattedParagraphLineSpacing.Single;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedParagraph"/> class with specified text.
		/// </summary>
		/// <param name="text">The text to initialize <see cref="PdfFormattedParagraph"/> instance.</param>
		public PdfFormattedParagraph(string text)
			:this()
		{
			// A null text is passed on unchecked, so whether it is accepted depends on
			// PdfFormattedTextBlock.
			m_blocks.Add(new PdfFormattedTextBlock(text));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedParagraph"/> class with specified collection of blocks.
		/// </summary>
		/// <param name="blocks">The collection of blocks to initialize <see cref="PdfFormattedParagraph"/> instance.</param>
		public PdfFormattedParagraph(params PdfFormattedBlock[] blocks)
			: this()
		{
			if (blocks == null)
			{
				throw new ArgumentNullException("blocks");
			}

			// Null entries are skipped, so the paragraph can hold fewer blocks than were passed,
			// and none at all if every entry is null.
			for (int i = 0; i < blocks.Length; i++)
			{
				if (blocks[i] != null)
				{
					m_blocks.Add(blocks[i]);
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedParagraph"/> class by copying another paragraph.
		/// </summary>
		/// <param name="source">The other paragraph to copy formatting and content from.</param>
		public PdfFormattedParagraph(PdfFormattedParagraph source)
			: this()
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			// All formatting fields are copied, but the bullet and the blocks are the same
			// instances as in the source, so changing one of those blocks shows up in both
			// paragraphs.
			m_horizontalAlign = source.m_horizontalAlign;
			m_lineSpacingMode = source.m_lineSpacingMode;
			m_lineSpacing = source.m_lineSpacing;
			m_spacingBefore = source.m_spacingBefore;
			m_spacingAfter = source.m_spacingAfter;
			m_firstLineIndent = source.m_firstLineIndent;
			m_leftIndentation = source.m_leftIndentation;
			m_rightIndentation = source.m_rightIndentation;
			m_bullet = source.m_bullet;

			// Null blocks in the source are dropped here as well.
			for (int i = 0; i < source.Blocks.Count; i++)
			{
				if (source.Blocks[i] != null)
				{
					m_blocks.Add(source.Blocks[i]);
				}
			}
		}

		PdfFormattedBlockCollection m_blocks;
		PdfStringHorizontalAlign m_horizontalAlign;
		PdfFormattedParagraphLineSpacing m_lineSpacingMode;
		double m_lineSpacing = 0;
		double m_spacingBefore = 0;
		double m_spacingAfter = 0;
		double m_firstLineIndent = 0;
		double m_leftIndentation = 0;
		double m_rightIndentation = 0;
		PdfFormattedBlock m_bullet = null;

		/// <summary>
		/// Gets the collection of blocks contained in the paragraph.
		/// </summary>
		public PdfFormattedBlockCollection Blocks
		{
			get { return m_blocks; }
		}

		/// <summary>
		/// Gets or sets the paragraph horizontal align.
		/// </summary>
		/// <remarks>
		/// Specifies horizontal align of the paragraph text.
		/// </remarks>
		public PdfStringHorizontalAlign HorizontalAlign
		{
			get { return m_horizontalAlign; }
			set { m_horizontalAlign = value; }
		}

		/// <summary>
		/// Gets or sets the line spacing mode.
		/// </summary>
		/// <remarks>
		/// Specifies the way to measure space between lines.
		/// </remarks>
		public PdfFormattedParagraphLineSpacing LineSpacingMode
		{
			get { return m_lineSpacingMode; }
			set { m_lineSpacingMode = value; }
		}

		/// <summary>
		/// Gets or sets the line spacing value.
		/// </summary>
		/// <remarks>
		/// Specifies line spacing in points.
		/// </remarks>
		public double LineSpacing
		{
			get { return m_lineSpacing; }
			set { m_lineSpacing = value; }
		}

		/// <summary>
		/// Gets or sets the space before text.
		/// </summary>
		/// <remarks>
		/// Specifies extra vertical space before the paragraph in points.
		/// </remarks>
		public double SpacingBefore
		{
			get { return m_spacingBefore; }
			set { m_spacingBefore = value; }
		}

		/// <summary>
		/// Gets or sets the space after text.
		/// </summary>
		/// <remarks>
		/// Specifies extra vertical space after the paragraph in points.
		/// </remarks>
		public double SpacingAfter
		{
			get { return m_spacingAfter; }
			set { m_spacingAfter = value; }
		}

		/// <summary>
		/// Gets or sets the first line indent.
		/// </summary>
		public double FirstLineIndent
		{
			get { return m_firstLineIndent; }
			set { m_firstLineIndent = value; }
		}

		/// <summary>
		/// Gets or sets the left indent value.
		/// </summary>
		public double LeftIndentation
		{
			get { return m_leftIndentation; }
			set { m_leftIndentation = value; }
		}

		/// <summary>
		/// Gets or sets the right indent value.
		/// </summary>
		public double RightIndentation
		{
			get { return m_rightIndentation; }
			set { m_rightIndentation = value; }
		}

		/// <summary>
		/// Gets or sets paragraph bullet.
		/// </summary>
		public PdfFormattedBlock Bullet
		{
			get { return m_bullet; }
			set { m_bullet = value; }
		}

		/// <summary>
		/// Returns a string that represents the current paragraph.
		/// </summary>
		/// <returns>
		/// A string that represents the current paragraph.
		/// </returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();

			for (int i = 0; i < m_blocks.Count; i++)
			{
				builder.Append(m_blocks[i].ToString());
			}

			return builder.ToString();
		}

		internal List<FormattedWord> Words
		{
			get
			{
				PdfFormattedTextBlock block = null;
				List<FormattedWord> nodeCollection = new List<FormattedWord>();
				if (m_blocks.Count > 0)
				{
					for (int i = 0; i < m_blocks.Count; i++)
					{
						// Every block is cast to PdfFormattedTextBlock; a block of any other type
						// gives null here and holds no words, so it is skipped.
						block = m_blocks[i] as PdfFormattedTextBlock;
						if (block == null)
							continue;
						List<PdfFormattedTextBlock> blocks = block.SplitIntoWords();
						if (blocks.Count > 0)
						{
							int index = 0;
							if (nodeCollection.Count > 0)
							{
								// The last piece of the previous node is checked so that a word
								// split across two blocks stays on one node.
								string text = nodeCollection[nodeCollection.Count - 1].Blocks[nodeCollection[nodeCollection.Count - 1].Blocks.Count - 1].Text;
								bool textb = text.EndsWith(" ") || text.EndsWith("\n");

								string textblocks = blocks[0].Text;
								// When neither side has a space or line break at the boundary, the
								// first new piece joins the previous node and does not start a
								// node of its own.
								bool textbblocks = textblocks.StartsWith(" ") || textblocks.StartsWith("\n") || textblocks.StartsWith("\r");

								if (!textb && !textbblocks)
								{
									nodeCollection[nodeCollection.Count - 1].Blocks.Add(blocks[0]);
									index++;
								}
							}
							// Each remaining piece starts its own node. For example, if the last
							// node ends in "ab" and the pieces are "cd" and " ef", then "cd" is
							// appended to that node and " ef" becomes a new node.
							while (index < blocks.Count)
							{
								FormattedWord word = new FormattedWord();
								nodeCollection.Add(word);
								word.Blocks.Add(blocks[index]);
								index++;
							}
						}
					}
				}
				return nodeCollection;
			}
		}
	}
}
