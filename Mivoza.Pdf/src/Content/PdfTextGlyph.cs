using System;
using System.Diagnostics;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents a glyph that is used to construct a PDF content of a text element.
	/// </summary>
	[DebuggerDisplay("{text}")]
	public sealed class PdfTextGlyph
	{
		#region Internals

		private int charCode;
		private int codeLength;
		private string text;
		private PdfPoint[] glyphCorners;

		internal PdfTextGlyph()
		{
			this.glyphCorners = new PdfPoint[4] { new PdfPoint(), new PdfPoint(), new PdfPoint(), new PdfPoint() };
			this.codeLength = 1;
		}

		internal int CharCode
		{
			get
			{
				return this.charCode;
			}

			set
			{
				this.charCode = value;
			}
		}

		internal int CodeLength
		{
			get
			{
				return this.codeLength;
			}

			set
			{
				this.codeLength = value;
			}
		}

		#endregion

		/// <summary>
		/// Gets the string represented by this glyph.
		/// </summary>
		public string Text
		{
			get
			{
				return this.text;
			}

			internal set
			{
				this.text = value;
			}
		}

		/// <summary>
		/// Gets the bounding corner coordinates of a glyph in the parent document.
		/// </summary>
		public PdfPoint[] GlyphCorners
		{
			get
			{
				return this.glyphCorners;
			}

			internal set
			{
				this.glyphCorners = value;
			}
		}

		/// <summary>
		/// Gets the width of a bounding box of a glyph in the parent document coordinate system. 
		/// </summary>
		/// <remarks>
		/// In effect, positive X axis is assumed to point to the right, and Y axis up.
		/// </remarks>
		public double Width
		{
			get
			{
				return Math.Sqrt((this.glyphCorners[0].X - this.glyphCorners[1].X) * (this.glyphCorners[0].X - this.glyphCorners[1].X) +
					(this.glyphCorners[0].Y - this.glyphCorners[1].Y) * (this.glyphCorners[0].Y - this.glyphCorners[1].Y));
			}
		}

		/// <summary>
		/// Gets the height of a bounding box of a glyph in the parent document coordinate system. 
		/// </summary>
		/// <remarks>
		/// In effect, positive X axis is assumed to point to the right, and Y axis up.
		/// </remarks>
		public double Height
		{
			get
			{
				return Math.Sqrt((this.glyphCorners[0].X - this.glyphCorners[3].X) * (this.glyphCorners[0].X - this.glyphCorners[3].X) +
					(this.glyphCorners[0].Y - this.glyphCorners[3].Y) * (this.glyphCorners[0].Y - this.glyphCorners[3].Y));
			}
		}

		/// <summary>
		/// Returns the glyph string.
		/// </summary>
		public override string ToString()
		{
			return this.text;
		}
	}
}
