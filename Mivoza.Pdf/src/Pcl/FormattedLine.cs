/*
 * One laid-out line: the blocks placed on it, the paragraph whose settings apply, its position
 * within that paragraph, and sizes derived from its blocks. WrapContent fills these, CalculateX
 * gives the line's x, and UpdateByFormat merges neighbouring blocks.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.Pcl
{
	class FormattedLine
	{
		#region Fields

		PdfFormattedBlockCollection _blocks;
		PdfFormattedParagraph _formatParagraph;
		/// <summary>
		/// _endOfLineOffset is the usable width of the line set at wrap time; _offset is the x
		/// taken from CalculateX.
		/// </summary>
		double _endOfLineOffset, _offset;

		bool _endsWithLineBreak, _isFirstInParagraph, _isLastInParagraph;

		#endregion // Fields

		#region Constructors

		internal FormattedLine()
		{
			_blocks = new PdfFormattedBlockCollection();
		}

		#endregion // Constructors

		#region Properties

		internal PdfFormattedBlockCollection Blocks
		{
			get { return _blocks; }
		}

		/// <summary>
		/// Use this for vertical size calculation.
		/// </summary>
		internal double Height
		{
			// The tallest block sets the line height; a line with no blocks is 0.
			get
			{
				Double max = 0;
				for (Int32 i = 0; i < _blocks.Count; i++)
					max = Math.Max(max, _blocks[i].Height);
				return max;
			}
		}

		/// <summary>
		/// Use this for vertical size calculation.
		/// </summary>
		internal double Length
		{
			get {
				Double max = 0;
				for (Int32 i = 0; i < _blocks.Count; i++)
					max = Math.Max(max, _blocks[i].Length);
				return max;
			}
		}

		internal double Width
		{
			// Sum of the natural block widths, not of LayoutWidth.
			get
			{
				Double width = 0;
				for (Int32 i = 0; i < _blocks.Count; i++)
					width += _blocks[i].Width;
				return width;
			}
		}

		internal bool EndsWithLineBreak
		{
			get { return _endsWithLineBreak; }
			set { _endsWithLineBreak = value; }
		}

		internal bool IsFirstInParagraph
		{
			get { return _isFirstInParagraph; }
			set { _isFirstInParagraph = value; }
		}

		internal bool IsLastInParagraph
		{
			get { return _isLastInParagraph; }
			set { _isLastInParagraph = value; }
		}

		internal PdfFormattedParagraph Format
		{
			get { return _formatParagraph; }
			set { _formatParagraph = value; }
		}

		internal double Offset
		{
			get { return _offset; }
			set { _offset = value; }
		}

		internal double EndOfLineOffset
		{
			get { return _endOfLineOffset; }
			set { _endOfLineOffset = value; }
		}

		#endregion // Properties

		#region Methods

		internal static double CalculateX(FormattedLine wordToPrintParent, double layoutWidth)
		{
			// The first line's bullet is one of its blocks and so already counted in Width; only
			// later lines are shifted past it.
			double bulletWidth = wordToPrintParent.Format.Bullet != null && !wordToPrintParent.IsFirstInParagraph ? wordToPrintParent.Format.Bullet.Width : 0;
			double rectWidth = layoutWidth - wordToPrintParent.Format.LeftIndentation - wordToPrintParent.Format.RightIndentation - bulletWidth;
			double x = wordToPrintParent.Format.LeftIndentation + bulletWidth;
			if (wordToPrintParent.IsFirstInParagraph && wordToPrintParent.Format.FirstLineIndent >= 0)
				x += wordToPrintParent.Format.FirstLineIndent;
			if (!wordToPrintParent.IsFirstInParagraph && wordToPrintParent.Format.FirstLineIndent < 0)
				x -= wordToPrintParent.Format.FirstLineIndent;

			// Example: width 200, indents 10 and 10, no bullet, hanging indent -15, a later line
			// of width 100, centred: x = 10 + 15 = 25, plus (180 - 100) / 2 = 40, giving 65.
			if (wordToPrintParent.Format.HorizontalAlign == PdfStringHorizontalAlign.Center)
				x += (rectWidth - wordToPrintParent.Width) / 2;
			else if (wordToPrintParent.Format.HorizontalAlign == PdfStringHorizontalAlign.Right)
				x = x + rectWidth - wordToPrintParent.Width;
			return x;
		}

		internal void UpdateByFormat()
		{
			// Merges runs of neighbouring blocks that IsSameFormat accepts: after a merge j again
			// points next to i, and i moves on only at a format change, so [a, b, c] with a and b
			// alike becomes [ab, c].
			Int32 i = 0, j = 1;
			while (j < _blocks.Count)
				if (_blocks[i].IsSameFormat(_blocks[j]))
				{
					_blocks[i].Combine(_blocks[j]);
					_blocks.RemoveAt(j);
				}
				else
				{
					i++;
					j = i + 1;
				}
		}
		#endregion // Methods
	}
}
