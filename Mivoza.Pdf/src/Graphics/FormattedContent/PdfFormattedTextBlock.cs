using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Pcl;
using Mivoza.Pdf.Actions;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
	/// <summary>
	///   Holds a text block information for a PdfFormattedParagraph.
	/// </summary>
	public class PdfFormattedTextBlock : PdfFormattedBlock
	{
		#region Fields

		/// <summary>
		/// This is set by WrapContent: the natural width, or the justified share for blocks that
		/// contain a space.
		/// </summary>
		Double _layoutWidth;

		/// <summary>
		/// The text of the block.
		/// </summary>
		protected String text;
		PdfFont _font;
		PdfBrush _textColor;
		PdfBrush _backgroundColor;
		Double _backgroundBaselineOffset;
		PdfAction _action;

		List<PdfFormattedTextBlock> _superscript;
		List<PdfFormattedTextBlock> _subscript;

		#endregion // Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedTextBlock" /> class.
		/// </summary>
		public PdfFormattedTextBlock() : this("") { }

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedTextBlock" /> class.
		/// </summary>
		/// <param name="text">The text block content.</param>
		public PdfFormattedTextBlock(String text)
		{
			// A null text becomes an empty string; Text follows the same rule.
			this.text = text != null ? text : "";

			// The default is Helvetica 10 in black.
			_font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
			_textColor = new PdfBrush(PdfRgbColor.Black);

			this._superscript = new List<PdfFormattedTextBlock>();
			this._subscript = new List<PdfFormattedTextBlock>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedTextBlock" /> class.
		/// </summary>
		/// <param name="text">The text block content.</param>
		/// <param name="font">The font applied to the text block.</param>
		public PdfFormattedTextBlock(String text, PdfFont font)
		{
			this.text = text != null ? text : "";
			_font = font;
			_textColor = new PdfBrush(PdfRgbColor.Black);

			this._superscript = new List<PdfFormattedTextBlock>();
			this._subscript = new List<PdfFormattedTextBlock>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFormattedTextBlock" /> class.
		/// </summary>
		/// <param name="source">The <see cref="PdfFormattedTextBlock" /> object to copy.</param>
		internal PdfFormattedTextBlock(PdfFormattedTextBlock source)
		{
			// The super- and subscript lists are new lists that hold the same block objects as the
			// source.
			text = source.Text;
			_font = source.Font;
			_textColor = source.TextColor;
			_backgroundColor = source.BackgroundColor;
			_backgroundBaselineOffset = source._backgroundBaselineOffset;
			_action = source.Action;

			this._superscript = new List<PdfFormattedTextBlock>();
			this._superscript.AddRange(source.Superscript);
			this._subscript = new List<PdfFormattedTextBlock>();
			this._subscript.AddRange(source.Subscript);
		}

		#endregion // Constructors

		#region Properties

		internal override Double Height
		{
			get
			{
				//самозащита на случай вызова с не установленным Font - хотя не реализованно установление в null
				if (_font == null)
					return 0;
				return _font.AdjustedSize;
			}
		}

		internal override Double Length
		{
			get
			{
				//самозащита на случай вызова с не установленным Font - хотя не реализованно установление в null
				if (_font == null)
					return 0;
				// The font descender serves as the block's Length, which the baseline formulas
				// use.
				return _font.Metrics.Descent * _font.Size / 1000;
			}
		}

		internal override Double Width
		{
			get
			{
				Double width = 0;
				if (_font != null && text != null)
					width = _font.GetTextWidth(text);
				// Superscript and subscript sit at the same place after the text, so only the
				// wider of the two adds width.
				width += Math.Max(SuperscriptWidth, SubscriptWidth);
				return width;
			}
		}

		/// <summary>
		/// Gets the width of the superscript portion.
		/// </summary>
		internal Double SuperscriptWidth
		{
			get
			{
				Double width = 0;
				for (Int32 i = 0; i < _superscript.Count; i++)
					width += _superscript[i].Width;
				return width;
			}
		}


		/// <summary>
		/// Gets the baseline of the superscript portion.
		/// </summary>
		internal Double SuperscriptBaseline
		{
			get
			{
				Double baseline = 0;
				for (Int32 i = 0; i < _superscript.Count; i++)
					baseline = Math.Max(_superscript[i].Length, baseline);
				// Example: Length 2 and a largest superscript Length of 4 give 2 - 2.6 = -0.6.
				return this.Length - 0.65 * baseline;
			}
		}


		/// <summary>
		/// Gets the width of the subscript portion.
		/// </summary>
		internal Double SubscriptWidth
		{
			get
			{
				Double width = 0;
				for (Int32 i = 0; i < _subscript.Count; i++)
					width += _subscript[i].Width;
				return width;
			}
		}

		/// <summary>
		/// Gets the baseline of the subscript portion.
		/// </summary>
		internal Double SubscriptBaseline
		{
			get
			{
				Double baseline = 0;
				for (Int32 i = 0; i < _subscript.Count; i++)
					baseline = Math.Max(_subscript[i].Length, baseline);
				// Example: a largest subscript Length of 4 gives -1.2.
				return -0.3 * baseline;
			}
		}

		internal override Double LayoutWidth
		{
			get { return _layoutWidth; }
			set { _layoutWidth = value; }
		}

		internal override bool HasWordsDelimeter
		{
			get
			{
				// A block counts as a word delimiter when it holds any space; such blocks absorb
				// the justification space.
				for (Int32 i = 0; i < text.Length; i++)
					if (text[i] == ' ')
						return true;
				return false;
			}
		}

		/// <summary>
		/// Gets or sets the text of the block.
		/// </summary>
		/// <value>
		/// The text of the block.
		/// </value>
		public String Text
		{
			get { return text; }
			set { text = value != null ? value : ""; }
		}

		/// <summary>
		/// Gets or sets the font of the block.
		/// </summary>
		/// <value>
		/// The font of the block.
		/// </value>
		public PdfFont Font
		{
			get { return _font; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("Font");
				_font = value;
			}
		}


		/// <summary>
		/// Gets or sets the text color of the block.
		/// </summary>
		/// <value>
		/// The text color of the block.
		/// </value>
		public PdfBrush TextColor
		{
			get { return _textColor; }
			set { _textColor = value; }
		}

		/// <summary>
		/// Gets or sets the background brush for a specific page.
		/// </summary>
		/// <value>
		/// The background color of the block.
		/// </value>
		public PdfBrush BackgroundColor
		{
			get { return _backgroundColor; }
			set { _backgroundColor = value; }
		}

		/// <summary>
		/// Gets or sets the background baseline offset.
		/// </summary>
		/// <value>
		/// The background baseline offset.
		/// </value>
		public Double BackgroundBaselineOffset
		{
			get { return _backgroundBaselineOffset; }
			set { _backgroundBaselineOffset = value; }
		}

		/// <summary>
		/// Gets or sets the action of the block.
		/// </summary>
		/// <value>
		/// The action of the block.
		/// </value>
		public PdfAction Action
		{
			get { return _action; }
			set { _action = value; }
		}

		/// <summary>
		/// Gets a collection of the superscript portion of the block.
		/// </summary>
		/// <value>
		/// The superscript portion of the block.
		/// </value>
		public List<PdfFormattedTextBlock> Superscript
		{
			get { return _superscript; }
		}

		/// <summary>
		/// Gets a collection of the subscript portion of the block.
		/// </summary>
		/// <value>
		/// The subscript portion of the block.
		/// </value>
		public List<PdfFormattedTextBlock> Subscript
		{
			get { return _subscript; }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Returns a String that represents the current object.
		/// </summary>
		/// <returns>
		/// A String that represents the current object.
		/// </returns>
		public override string ToString()
		{
			return text;
		}

		internal virtual PdfFormattedTextBlock CreatePartialCopy(int startIndex, int length)
		{
			PdfFormattedTextBlock newBlock = new PdfFormattedTextBlock(this);
			// Substring throws when the range is outside the text. The copy drops super- and
			// subscripts; SplitIntoWords reattaches them.
			newBlock.Text = this.Text.Substring(startIndex, length);
			newBlock.Superscript.Clear();
			newBlock.Subscript.Clear();
			return newBlock;
		}

		internal List<PdfFormattedTextBlock> SplitIntoWords()
		{
			List<PdfFormattedTextBlock> blocks = new List<PdfFormattedTextBlock>();
			PdfFormattedTextBlock currentBlock = null;
			Int32 start = 0;
			Int32 end = -1;
			// Carriage returns are dropped and tabs become four spaces before splitting.
			String text = this.text.Replace("\r", "");
			text = text.Replace("\t", "    ");
			PdfFormattedTextBlock partialTextBlock = this.CreatePartialCopy(0, this.Text.Length);
			partialTextBlock.Text = text;
			// Each piece is a word plus its trailing spaces, and takes a newline right after them.
			// Example: "ab  cd\nef" gives "ab  ", "cd\n" and "ef". The loop ends when the last
			// piece sets end equal to start. Empty text yields one empty block.
			while (start != end)
			{
				end = text.IndexOfAny(new char[] { ' ', '\n' }, start);
				if (end == -1)
				{
					currentBlock = partialTextBlock.CreatePartialCopy(start, text.Length - start);
					end = start;
				}
				else
				{
					for (; end < text.Length && text[end] == ' '; end++) { }
					if (end >= text.Length || text[end] != '\n')
						end--;

					currentBlock = partialTextBlock.CreatePartialCopy(start, end - start + 1);
					start = end + 1;
				}
				blocks.Add(currentBlock);
			}
			if (blocks.Count > 0)
			{
				// Super- and subscripts go to the last piece only, so they follow the end of the
				// text.
				blocks[blocks.Count - 1].Superscript.AddRange(_superscript);
				blocks[blocks.Count - 1].Subscript.AddRange(_subscript);
			}
			return blocks;
		}

		internal override Boolean IsSameFormat(PdfFormattedBlock source)
		{
			Boolean isSameProps = false;
			PdfFormattedTextBlock srcBlock = source as PdfFormattedTextBlock;
			if (srcBlock != null)
			{
				isSameProps = _font == srcBlock.Font &&
				  _textColor == srcBlock.TextColor &&
				  _backgroundColor == srcBlock.BackgroundColor &&
				  _action == srcBlock.Action;
				// Blocks carrying super- or subscripts never merge.
				isSameProps = isSameProps && _superscript.Count == 0 && _subscript.Count == 0 && srcBlock._superscript.Count == 0 && srcBlock._subscript.Count == 0;
			}
			// A DelimitedTextBlock source never merges.
			if (source is DelimitedTextBlock)
				isSameProps = false;
			return isSameProps;
		}

		internal override void Combine(PdfFormattedBlock source)
		{
			PdfFormattedTextBlock srcBlock = source as PdfFormattedTextBlock;
			if (srcBlock != null)
			{
				text = text + srcBlock.Text;
				_superscript.AddRange(srcBlock._superscript);
				_subscript.AddRange(srcBlock._subscript);
			}
		}
		#endregion // Methods
	}
}
