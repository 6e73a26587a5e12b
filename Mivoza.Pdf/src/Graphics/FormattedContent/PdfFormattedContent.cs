/*
 * Lays out a list of formatted paragraphs into lines for a given width, measures their height and
 * cuts them into height-limited pieces. WrapContent turns each paragraph's words into
 * FormattedLine objects, filling lines greedily against the paragraph's indents and bullet, then
 * merges same-format blocks and spreads spare width over blocks that contain spaces. The lines and
 * the width they were built for are cached in _blocksForLayout and _calculatedWidth; Height,
 * ParagraphHeights and GetBoxSplitIndex read that cache, so Wrap or SplitByBox must run first.
 * SplitByBox moves the leading lines that fit into a new instance and can rebuild the paragraph
 * list for the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
	/// <summary>
	///   Holds a formatted content of a pdf document.
	/// </summary>
	public class PdfFormattedContent
	{
		#region Fields

		/// <summary>
		/// Source paragraphs; WrapContent reads them, and UpdateParagraphs trims and rewrites the
		/// front of this list after a split.
		/// </summary>
		PdfFormattedParagraphCollection _paragraphs;
		/// <summary>
		/// Lines from the last wrap. After SplitByBox it holds only the lines that did not fit, and
		/// Warp can set it to lines built elsewhere.
		/// </summary>
		FormattedLineCollection _blocksForLayout;
		/// <summary>
		/// Width the cached lines were built for; -1 means nothing is wrapped, which makes Height
		/// and ParagraphHeights throw and makes WrapContent rebuild.
		/// </summary>
		double _calculatedWidth;

		/// <summary>
		/// Set only on the instances SplitByBox returns; exposed as IsSplit.
		/// </summary>
		bool _isClone;

		#endregion // Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedContent" /> class.
		/// </summary>
		public PdfFormattedContent()
		{
			_paragraphs = new PdfFormattedParagraphCollection();
			_calculatedWidth = -1;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedContent" /> class.
		/// </summary>
		/// <param name="text">The string represneting the text of the content.</param>
		public PdfFormattedContent(String text)
			: this()
		{
			//если текст пустой - то форматированный контент не имеет смысла
			if (text == null)
				throw new ArgumentNullException("text");
			// The whole text becomes one paragraph; an empty string is accepted, only null is
			// rejected.
			_paragraphs.Add(new PdfFormattedParagraph(text));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedContent" /> class.
		/// </summary>
		/// <param name="source">The <see cref="PdfFormattedContent" /> object to copy.</param>
		public PdfFormattedContent(PdfFormattedContent source)
		{
			// Each paragraph goes through its copy constructor, but the wrap cache is not copied,
			// so the copy starts unwrapped and needs Wrap before its heights can be read.
			_paragraphs = new PdfFormattedParagraphCollection();
			for (Int32 i = 0; i < source._paragraphs.Count; i++)
				_paragraphs.Add(new PdfFormattedParagraph(source._paragraphs[i]));
			_calculatedWidth = -1;
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the collection of the content paragraphs.
		/// </summary>
		public PdfFormattedParagraphCollection Paragraphs
		{
			get { return _paragraphs; }
		}

		/// <summary>
		/// Gets the height of the formatted content.
		/// </summary>
		public Double Height
		{
			get
			{
				if (_calculatedWidth < 0)
					throw new InvalidOperationException("The Height property can be read after the Wrap method has been called with a specific width.");
				// Per line this adds the paragraph's SpacingBefore on its first line, the line
				// height (scaled or replaced by the spacing mode on later lines) and SpacingAfter
				// on its last. Example: three lines of height 10 in one paragraph, Multiple 1.5,
				// SpacingBefore 4, SpacingAfter 6 give 4 + 10 + 15 + 15 + 6 = 50.
				Double layoutHeight = 0;
				for (Int32 i = 0; i < _blocksForLayout.Count; i++)
				{
					if (_blocksForLayout[i].IsFirstInParagraph)
						layoutHeight += _blocksForLayout[i].Format.SpacingBefore;
					if (i == 0 || _blocksForLayout[i].IsFirstInParagraph)
						layoutHeight += _blocksForLayout[i].Height;
					else
						switch (_blocksForLayout[i].Format.LineSpacingMode)
						{
							case PdfFormattedParagraphLineSpacing.Single:
								layoutHeight += _blocksForLayout[i].Height; break;
							case PdfFormattedParagraphLineSpacing.Exact:
								layoutHeight += _blocksForLayout[i].Format.LineSpacing; break;
							case PdfFormattedParagraphLineSpacing.Multiple:
								layoutHeight += _blocksForLayout[i].Height * _blocksForLayout[i].Format.LineSpacing; break;
						}
					if (_blocksForLayout[i].IsLastInParagraph)
						layoutHeight += _blocksForLayout[i].Format.SpacingAfter;
				}

				return layoutHeight;
			}
		}

		/// <summary>
		/// Gets the heights of the paragraphs in this collection.
		/// </summary>
		public Double[] ParagraphHeights
		{
			get
			{
				if (_calculatedWidth < 0)
					throw new InvalidOperationException("The ParagraphHeights property can be read after the Wrap method has been called with a specific width.");
				Int32 paragraphCount = 0;
				for (Int32 i = 0; i < _blocksForLayout.Count; i++)
					if (_blocksForLayout[i].IsFirstInParagraph || i == 0)
						paragraphCount++;
				var heights = new Double[Math.Max(_paragraphs.Count, paragraphCount)];
				Int32 currentParagraph = -1;
				for (Int32 i = 0; i < _blocksForLayout.Count; i++)
				{
					if (_blocksForLayout[i].IsFirstInParagraph || i == 0)
					{
						currentParagraph++;
						heights[currentParagraph] += _blocksForLayout[i].Format.SpacingBefore;
					}
					if (_blocksForLayout[i].IsFirstInParagraph || i == 0)
						heights[currentParagraph] += _blocksForLayout[i].Height;
					else
						switch (_blocksForLayout[i].Format.LineSpacingMode)
						{
							case PdfFormattedParagraphLineSpacing.Single:
								heights[currentParagraph] += _blocksForLayout[i].Height; break;
							case PdfFormattedParagraphLineSpacing.Exact:
								heights[currentParagraph] += _blocksForLayout[i].Format.LineSpacing; break;
							case PdfFormattedParagraphLineSpacing.Multiple:
								heights[currentParagraph] += _blocksForLayout[i].Height * _blocksForLayout[i].Format.LineSpacing; break;
						}
					if (_blocksForLayout[i].IsLastInParagraph)
						heights[currentParagraph] += _blocksForLayout[i].Format.SpacingAfter;
				}
				return heights;
			}
		}

		/// <summary>
		/// Returns the live cached list, not a copy; ClearWordWrapState and SplitByBox can change
		/// it in place.
		/// </summary>
		internal FormattedLineCollection WrappedLines
		{
			get { return _blocksForLayout; }
		}

		/// <summary>
		/// -1 when no wrap is cached.
		/// </summary>
		internal Double WrappedWidth
		{
			get { return _calculatedWidth; }
		}

		/// <summary>
		/// True only for contents returned by SplitByBox.
		/// </summary>
		internal Boolean IsSplit
		{
			get { return _isClone; }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Splits formatted content by box from start to height.
		/// </summary>
		/// <param name="width">The width of the box.</param>
		/// <param name="height">The height of the box.</param>
		/// <returns>Returns a new <see cref="PdfFormattedContent" /> instance containing formatted content that not fits in the box.</returns>
		public PdfFormattedContent SplitByBox(Double width, Double height)
		{
			return this.SplitByBox(width, height, false);
		}

		/// <summary>
		/// Splits formatted content by box from start to height.
		/// </summary>
		/// <param name="width">The width of the box.</param>
		/// <param name="height">The height of the box.</param>
		/// <param name="updateParagraphs">Flag inficating if paragraphs should be updated.</param>
		/// <returns>Returns a new <see cref="PdfFormattedContent" /> instance containing the lines that fit in the box, or null if there is nothing to lay out.</returns>
		public PdfFormattedContent SplitByBox(Double width, Double height, Boolean updateParagraphs)
		{
			// Rewraps only if the width differs from the cached one, and a width of 0 reuses the
			// cached width. With no paragraphs there are no lines and the result is null.
			_blocksForLayout = this.WrapContent(width);
			if (_blocksForLayout.Count == 0)
				return null;
			var splitedBlocks = new FormattedLineCollection();
			// Number of leading lines whose stacked height fits; if it is 0 the returned content
			// has no lines and this one keeps them all.
			Int32 split = this.GetBoxSplitIndex(height);
			// Lines are taken off the front, so this instance keeps only the overflow and the
			// returned one gets the lines that fit.
			for (Int32 i = 0; i < split; i++)
			{
				splitedBlocks.Add(_blocksForLayout[0]);
				_blocksForLayout.RemoveAt(0);
			}
			// Without this, _paragraphs and ToString still cover the whole text while the cached
			// lines cover only the rest.
			if (updateParagraphs)
				this.UpdateParagraphs();
			PdfFormattedContent newContent = new PdfFormattedContent();
			// Warp hands over the lines and width as they are, so the new content can report
			// Height without wrapping again.
			newContent.Warp(splitedBlocks, width);
			newContent._isClone = true;
			return newContent;
		}

		/// <summary>
		/// Wraps the content within the specified width.
		/// </summary>
		/// <param name="width">The width within which the content should be wrapped.</param>
		public void Wrap(Double width)
		{
			// Nothing to do when lines for this width are cached; WrapContent repeats the check
			// after mapping a zero width.
			if (_calculatedWidth == width)
				return;
			_blocksForLayout = this.WrapContent(width);
		}

		/// <summary>
		/// Clears the word wrap cache.
		/// </summary>
		public void ClearWordWrapState()
		{
			// Resetting the width to -1 makes the next Wrap rebuild; the list is cleared in place,
			// so a reference taken from WrappedLines empties too.
			_calculatedWidth = -1;
			if (_blocksForLayout != null)
				_blocksForLayout.Clear();
		}

		/// <summary>
		/// Adopts already-built lines and their width, skipping WrapContent; the list is used as
		/// given, not copied.
		/// </summary>
		internal void Warp(FormattedLineCollection wrappedlayout, Double width)
		{
			_blocksForLayout = wrappedlayout;
			_calculatedWidth = width;
		}

		void UpdateParagraphs()
		{
			// Makes the paragraph list match the lines left after a split: paragraphs fully moved
			// out are dropped, and a paragraph cut mid-way is replaced by one built from its
			// remaining lines. With no lines left, no paragraphs remain.
			if (_blocksForLayout.Count == 0)
			{
				_paragraphs.Clear();
				return;
			}
			// Paragraphs are matched by reference against the first remaining line's Format.
			while (_paragraphs.Count > 0 && _paragraphs[0] != _blocksForLayout[0].Format)
				_paragraphs.RemoveAt(0);
			// The remaining lines start on a paragraph boundary, so the list already matches.
			if (_blocksForLayout[0].IsFirstInParagraph)
				return;//параграф не поделен
			PdfFormattedParagraph newParagraph = new PdfFormattedParagraph();
			PdfFormattedParagraph oldParagraph = _blocksForLayout[0].Format;
			for (Int32 i = 0; i < _blocksForLayout.Count; i++)
			{
				if (_blocksForLayout[i].Format != oldParagraph)
					break;
				// Lines of the cut paragraph are pointed at the new paragraph and their blocks
				// become its blocks, stopping at the first line of another paragraph.
				_blocksForLayout[i].Format = newParagraph;
				for (Int32 j = 0; j < _blocksForLayout[i].Blocks.Count; j++)
				{
					newParagraph.Blocks.Add(_blocksForLayout[i].Blocks[j]);
					// WrapContent trims the end of each line's last block, so a space is put back
					// on every text block that lacks one to keep words apart when these blocks are
					// wrapped again.
					if (_blocksForLayout[i].Blocks[j] is PdfFormattedTextBlock &&
						!(_blocksForLayout[i].Blocks[j] as PdfFormattedTextBlock).Text.EndsWith(" "))
						(_blocksForLayout[i].Blocks[j] as PdfFormattedTextBlock).Text += " ";
				}
			}
			// The continuation is not a first line: no first-line indent, no bullet and no
			// SpacingBefore; the other layout settings are carried over.
			newParagraph.FirstLineIndent = 0;
			newParagraph.Bullet = null;

			newParagraph.SpacingBefore = 0;
			newParagraph.LineSpacing = oldParagraph.LineSpacing;
			newParagraph.LineSpacingMode = oldParagraph.LineSpacingMode;
			newParagraph.SpacingAfter = oldParagraph.SpacingAfter;

			newParagraph.LeftIndentation = oldParagraph.LeftIndentation;
			newParagraph.RightIndentation = oldParagraph.RightIndentation;
			newParagraph.HorizontalAlign = oldParagraph.HorizontalAlign;

			// CalculateX shifted the old paragraph's later lines by the bullet width; adding it to
			// the left indent keeps the text at the same x without a bullet.
			if (oldParagraph.Bullet != null)
				newParagraph.LeftIndentation += oldParagraph.Bullet.LayoutWidth;

			// After the loop above, index 0 holds the cut paragraph; it is swapped for the
			// continuation.
			_paragraphs.RemoveAt(0);
			_paragraphs.Insert(0, newParagraph);
		}

		internal FormattedLineCollection WrapContent(Double width)
		{
			// A width of 0 means reuse the cached width, or 999999 when nothing is cached, a large
			// width so that lines break mainly at newlines.
			if (width == 0)
			{
				if (_calculatedWidth > 0)
					width = _calculatedWidth;
				else
					width = 999999;
			}

			//предполагаем что не нужно создавать 
			if (_calculatedWidth == width)
				return _blocksForLayout;
			// The new width is cached and the whole line list rebuilt from the paragraphs.
			_calculatedWidth = width;

			Double boxWidth = width;
			Double newBoxWidth = boxWidth;

			Boolean firstBlock = true;
			_blocksForLayout = new FormattedLineCollection();

			List<FormattedWord> words = null;
			FormattedWord word = null;
			Char[] trimChars = new Char[] { '\r', '\n', ' ', '\t' };
			Double splitPosition;
			PdfStringLayoutOptions layoutOptions = new PdfStringLayoutOptions();
			// First pass: split every paragraph into lines. boxWidth is the width between the
			// indents, less the bullet; newBoxWidth is what is left on the current line.
			for (Int32 parNum = 0; parNum < _paragraphs.Count; parNum++)
			{
				//новый блок
				_blocksForLayout.Add(new FormattedLine());
				//для позиции блоков
				_blocksForLayout[_blocksForLayout.Count - 1].Format = _paragraphs[parNum];
				_blocksForLayout[_blocksForLayout.Count - 1].IsFirstInParagraph = true;
				//ширина 
				boxWidth = width - _paragraphs[parNum].LeftIndentation - _paragraphs[parNum].RightIndentation;
				// The bullet becomes the first block of the paragraph's first line and narrows
				// every line of the paragraph.
				if (_paragraphs[parNum].Bullet != null)
				{
					boxWidth -= _paragraphs[parNum].Bullet.Width;
					_blocksForLayout[_blocksForLayout.Count - 1].Blocks.Add(_paragraphs[parNum].Bullet);
				}
				// A positive first-line indent narrows only the first line; a negative (hanging)
				// one narrows the later lines instead, below.
				newBoxWidth = boxWidth;

				//отступ первой линии
				if (_paragraphs[parNum].FirstLineIndent >= 0)
					newBoxWidth -= _paragraphs[parNum].FirstLineIndent;

				// EndOfLineOffset records the full usable width of the line before any words; the
				// second pass spreads it over the blocks.
				_blocksForLayout[_blocksForLayout.Count - 1].EndOfLineOffset = newBoxWidth;

				// Only the paragraph's first word has leading whitespace trimmed, not the first
				// word of each line.
				firstBlock = true;
				layoutOptions.HorizontalAlign = _paragraphs[parNum].HorizontalAlign;

				//нет наполнения
				words = _paragraphs[parNum].Words;
				// An empty paragraph still gets one line holding a single space block, so it keeps
				// a height.
				if (words.Count == 0)
				{
					_blocksForLayout[_blocksForLayout.Count - 1].Blocks.Add(new PdfFormattedTextBlock(" "));
					continue;
				}
				// Set when the previous word ended with a newline, which forces the next word onto
				// a new line.
				Boolean lineBreak = false;
				for (Int32 wordIndex = 0; wordIndex < words.Count; wordIndex++)
				{
					word = words[wordIndex];
					// A new line starts when the word is wider than what is left, except for the
					// paragraph's first word, or after a newline; a word wider than a whole line
					// still gets placed, alone. Example: usable width 80, first-line indent 5,
					// words 40, 30, 20: 75 → 35 → 5; 20 > 5, so a new line opens with 80 and
					// leaves 60.
					if ((word.Width > newBoxWidth && wordIndex > 0) || lineBreak)
					{
						_blocksForLayout.Add(new FormattedLine());
						_blocksForLayout[_blocksForLayout.Count - 1].Format = _paragraphs[parNum];
						//отступ первой линии
						newBoxWidth = boxWidth;
						// A negative first-line indent reduces every line after the first by its
						// size.
						if (_paragraphs[parNum].FirstLineIndent < 0)
							newBoxWidth += _paragraphs[parNum].FirstLineIndent;

						_blocksForLayout[_blocksForLayout.Count - 1].EndOfLineOffset = newBoxWidth;
					}
					PdfFormattedTextBlock firstTextBlock = word.Blocks[0];
					PdfFormattedTextBlock lastTextBlock = word.Blocks[word.Blocks.Count - 1];
					// Read before trimming, so a newline ending the paragraph's last word is still
					// recorded on its line.
					lineBreak = lastTextBlock.Text.EndsWith("\n");
					// The paragraph's last word loses trailing whitespace and newlines; these
					// trims change the word's block text in place.
					if (wordIndex == words.Count - 1)
						lastTextBlock.Text = lastTextBlock.Text.TrimEnd(trimChars);
					if (firstBlock)
						firstTextBlock.Text = firstTextBlock.Text.TrimStart(trimChars);
					newBoxWidth -= word.Width;
					firstBlock = false;
					FormattedLine line = _blocksForLayout[_blocksForLayout.Count - 1];
					line.Format = _paragraphs[parNum];
					for (Int32 j = 0; j < word.Blocks.Count; j++)
						line.Blocks.Add(word.Blocks[j]);
					line.EndsWithLineBreak = lineBreak;
				}
				// The line open when the words run out closes the paragraph, which lets the height
				// code add SpacingAfter.
				_blocksForLayout[_blocksForLayout.Count - 1].IsLastInParagraph = true;
			}

			PdfFormattedBlockCollection blocks = null;
			// Second pass, per line: merge neighbouring blocks of equal format, place the line,
			// then set each block's LayoutWidth.
			for (Int32 layIndex = 0; layIndex < _blocksForLayout.Count; layIndex++)
			{
				_blocksForLayout[layIndex].UpdateByFormat();
				// The x comes from CalculateX, using the merged blocks' widths.
				_blocksForLayout[layIndex].Offset = FormattedLine.CalculateX(_blocksForLayout[layIndex], width);
				splitPosition = _blocksForLayout[layIndex].EndOfLineOffset;

				// The last block is cast to a text block and its trailing whitespace dropped
				// before widths are measured.
				blocks = _blocksForLayout[layIndex].Blocks;
				((PdfFormattedTextBlock)blocks[blocks.Count - 1]).Text = ((PdfFormattedTextBlock)blocks[blocks.Count - 1]).Text.TrimEnd();

				Boolean[] hasWordsDelimeter = new Boolean[blocks.Count];
				Double denominatorDelimiter = 0;
				Int32 start = 0;
				// On the first line of a bulleted paragraph the bullet block keeps its own width
				// and stays out of the distribution.
				if (_blocksForLayout[layIndex].IsFirstInParagraph && _blocksForLayout[layIndex].Format.Bullet != null)
				{
					start = 1;
					blocks[0].LayoutWidth = blocks[0].Width;
				}
				//логические блоки для выравнивания
				for (Int32 x = start; x < blocks.Count; x++)
				{
					// Blocks without spaces take their natural width out of the line; blocks with
					// spaces share what is left in proportion to their widths. Example: usable 80,
					// blocks of 20 (no space), 30 and 10 (spaces): 60 remains, shared as 45 and
					// 15. With no spaced block the denominator stays 0 and is never divided by.
					hasWordsDelimeter[x] = blocks[x].HasWordsDelimeter;
					if (!hasWordsDelimeter[x])
						splitPosition -= blocks[x].Width;
					else
						denominatorDelimiter += blocks[x].Width;
				}
				for (Int32 x = start; x < blocks.Count; x++)
				{
					if (hasWordsDelimeter[x])
						blocks[x].LayoutWidth = splitPosition * (blocks[x].Width / denominatorDelimiter);
					else
						blocks[x].LayoutWidth = blocks[x].Width;
				}
			}
			return _blocksForLayout;
		}

		/// <summary>
		/// Same as the overload below, discarding the cut height.
		/// </summary>
		internal Int32 GetBoxSplitIndex(Double height)
		{
			Double ch = 0;
			Int32 cp = this.GetBoxSplitIndex(height, out ch);
			return cp;
		}

		/// <summary>
		/// Stacks lines with the rules Height uses and counts how many fit in height, stopping at
		/// the first line that does not; cutHeight is the height through the last line counted.
		/// </summary>
		internal Int32 GetBoxSplitIndex(Double height, out Double cutHeight)
		{
			Int32 split = 0;
			cutHeight = 0;

			Double layoutHeight = 0;
			Double prevHeight = 0;

			for (Int32 i = 0; i < _blocksForLayout.Count; i++)
			{
				prevHeight = 0;
				if (_blocksForLayout[i].IsFirstInParagraph)
					prevHeight += _blocksForLayout[i].Format.SpacingBefore;
				if (i == 0 || _blocksForLayout[i].IsFirstInParagraph)
					prevHeight += _blocksForLayout[i].Height;
				else
					switch (_blocksForLayout[i].Format.LineSpacingMode)
					{
						case PdfFormattedParagraphLineSpacing.Single:
							prevHeight += _blocksForLayout[i].Height; break;
						case PdfFormattedParagraphLineSpacing.Exact:
							prevHeight += _blocksForLayout[i].Format.LineSpacing; break;
						case PdfFormattedParagraphLineSpacing.Multiple:
							prevHeight += _blocksForLayout[i].Height * _blocksForLayout[i].Format.LineSpacing; break;
					}
				// A line fits if everything before it plus its own SpacingBefore and height fits;
				// its SpacingAfter is added only afterwards, so it need not fit. Example: height
				// 30, lines of 10, SpacingBefore 4: 14 and 24 fit, 34 does not, so 2 is returned
				// with cutHeight 24.
				if (layoutHeight + prevHeight > height)
					break;
				cutHeight = layoutHeight + prevHeight;
				split++;
				if (_blocksForLayout[i].IsLastInParagraph)
					prevHeight += _blocksForLayout[i].Format.SpacingAfter;
				layoutHeight += prevHeight;
			}
			return split;
		}
		#endregion // Methods

		#region Overrides

		/// <summary>
		/// Returns a String that represents the current object.
		/// </summary>
		/// <returns>
		/// A String that represents the current object.
		/// </returns>
		public override string ToString()
		{
			// Paragraphs are joined with CRLF; no paragraphs give an empty string.
			String content = "";
			for (Int32 i = 0; i < _paragraphs.Count; i++)
			{
				if (i > 0)
					content += "\r\n";
				content += _paragraphs[i].ToString();
			}
			return content;
		}

		#endregion // Overrides
	}
}
