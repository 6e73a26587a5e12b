using System;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Content
{
	public sealed class PdfTextFragment
	{
		#region Internals

		private string text;
		private string postScriptFontName;
		private double fontSize;
		private double transformedFontSize;
		private PdfPoint[] fragmentCorners;
		private PdfTextGlyphCollection glyphs;
		private PdfPen pen;
		private PdfBrush brush;
		private PdfCosDictionary fontDictionary;

		internal PdfTextFragment()
		{
			this.fragmentCorners = new PdfPoint[4] { new PdfPoint(), new PdfPoint(), new PdfPoint(), new PdfPoint() };
		}

		#endregion

		/// <summary>
		/// Gets the captured text content of this text fragment.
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
		/// Gets the PostScript font name of the captured text.
		/// </summary>
		public string PostScriptFontName
		{
			get
			{
				return this.postScriptFontName;
			}

			internal set
			{
				this.postScriptFontName = value;
			}
		}

		/// <summary>
		/// Gets PDF friendly font name of the captured text.
		/// </summary>
		public string FriendlyFontName
		{
			get
			{
				string name = this.postScriptFontName;
				bool bold = false;
				bool semiBold = false;
				bool italic = false;

				if (name.IndexOf("-BoldOblique") != -1)
				{
					name = name.Replace("-BoldOblique", "-BoldItalic");
				}

				if (name.IndexOf("-Oblique") != -1)
				{
					name = name.Replace("-Oblique", "-Italic");
				}

				if (name.EndsWith("-BoldItalic"))
				{
					bold = true;
					italic = true;
					name = name.Remove(name.Length - 11, 11);
				}

				if (name.EndsWith("-Bold"))
				{
					bold = true;
					name = name.Remove(name.Length - 5, 5);
				}

				if (name.EndsWith("-SemiBold"))
				{
					semiBold = true;
					name = name.Remove(name.Length - 9, 9);
				}

				if (name.EndsWith("-Italic"))
				{
					italic = true;
					name = name.Remove(name.Length - 7, 7);
				}

				if (name.EndsWith("MT"))
				{
					name = name.Remove(name.Length - 2, 2);
				}

				if (name.EndsWith("PS"))
				{
					name = name.Remove(name.Length - 2, 2);
				}

				int mt = name.IndexOf("MT-");

				if (mt != -1)
				{
					name = name.Remove(mt, 3);
				}

				if (bold)
				{
					name += "/Bold";
				}

				if (semiBold)
				{
					name += "/SemiBold";
				}

				if (italic)
				{
					name += "/Italic";
				}

				return name;
			}
		}

		/// <summary>
		/// Gets the original font size of the captured text.
		/// </summary>
		public double FontSize
		{
			get
			{
				return this.fontSize;
			}

			internal set
			{
				this.fontSize = value;
				this.transformedFontSize = this.fontSize;
			}
		}

		/// <summary>
		/// Gets transformed font size of the captured text.
		/// </summary>
		/// <remarks>
		/// The transformed font size takes into account any identity and in effect matrix transformations.
		/// </remarks>
		public double TransformedFontSize
		{
			get
			{
				return this.transformedFontSize;
			}

			internal set
			{
				this.transformedFontSize = value;
			}
		}

		/// <summary>
		/// Gets the bounding corner coordinates of a text fragment in the parent document.
		/// </summary>
		public PdfPoint[] FragmentCorners
		{
			get
			{
				return this.fragmentCorners;
			}

			internal set
			{
				this.fragmentCorners = value;
			}
		}

		/// <summary>
		/// Gets a collection of glyphs of a text fragment.
		/// </summary>
		public PdfTextGlyphCollection Glyphs
		{
			get
			{
				return this.glyphs;
			}

			internal set
			{
				this.glyphs = value;
				StringBuilder builder = new StringBuilder();
				for (int i = 0; i < this.glyphs.Count; i++)
				{
					builder.Append(this.glyphs[i].Text);
				}
				this.text = builder.ToString();
			}
		}

		/// <summary>
		/// Gets the stroke of the captured text.
		/// </summary>
		public PdfPen Pen
		{
			get
			{
				return this.pen;
			}

			internal set
			{
				this.pen = value;
			}
		}

		/// <summary>
		/// Gets the fill of the captured text.
		/// </summary>
		public PdfBrush Brush
		{
			get
			{
				return this.brush;
			}

			internal set
			{
				this.brush = value;
			}
		}

		internal PdfCosDictionary FontDictionary
		{
			get
			{
				return this.fontDictionary;
			}

			set
			{
				this.fontDictionary = value;
			}
		}

		/// <summary>
		/// Returns the text string.
		/// </summary>
		public override string ToString()
		{
			return this.text;
		}

		/// <summary>
		/// If this text fragment contains text that is embedded using visual glyphs, then returns the embedded font data.
		/// </summary>
		public byte[] GetEmbeddedFontData()
		{
			byte[] data = null;

			PdfCosDictionary fontDictionary = this.fontDictionary;

			PdfCosArray descendantFonts = fontDictionary[PdfNames.DescendantFonts] as PdfCosArray;
			if (descendantFonts != null && descendantFonts.Length > 0)
			{
				fontDictionary = descendantFonts[0] as PdfCosDictionary;
			}

			if (fontDictionary != null)
			{
				PdfCosDictionary fontDescriptor = fontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
				if (fontDescriptor != null)
				{
					PdfCosStream fontStream = fontDescriptor[PdfNames.FontFile] as PdfCosStream;
					if (fontStream == null)
					{
						fontStream = fontDescriptor[PdfNames.FontFile2] as PdfCosStream;
						if (fontStream == null)
						{
							fontStream = fontDescriptor[PdfNames.FontFile3] as PdfCosStream;
						}
					}

					if (fontStream != null)
					{
						PdfStream stream = fontStream.DecodedStream;
						data = new byte[stream.Length];
						stream.Read(data, 0, data.Length);
						stream.Position = 0;
					}
				}
			}

			return data;
		}

		internal PdfTextFragment CreateSubset(int offset, int length)
		{
			if (offset < 0)
			{
				offset = 0;
			}

			if (offset + length > this.glyphs.Count)
			{
				length = this.glyphs.Count - offset;
			}

			if (offset == 0 && length == this.glyphs.Count)
			{
				return this;
			}

			PdfTextFragment subset = new PdfTextFragment();
			subset.PostScriptFontName = this.postScriptFontName;
			subset.FontSize = this.fontSize;
			subset.Pen = this.pen;
			subset.Brush = this.brush;
			subset.FontDictionary = this.fontDictionary;

			List<PdfTextGlyph> subsetGlyphs = new List<PdfTextGlyph>();
			for (int i = offset; i < offset + length; i++)
			{
				subsetGlyphs.Add(this.glyphs[i]);
			}

			subset.Glyphs = new PdfTextGlyphCollection(subsetGlyphs);
			subset.UpdateFragmentCorners();

			return subset;
		}

		internal void UpdateFragmentCorners()
		{
			if (this.glyphs.Count > 0)
			{
				this.fragmentCorners[0] = this.glyphs[0].GlyphCorners[0];
				this.fragmentCorners[1] = this.glyphs[this.glyphs.Count - 1].GlyphCorners[1];
				this.fragmentCorners[2] = this.glyphs[this.glyphs.Count - 1].GlyphCorners[2];
				this.fragmentCorners[3] = this.glyphs[0].GlyphCorners[3];
			}
			else
			{
				this.fragmentCorners[0] = new PdfPoint(0, 0);
				this.fragmentCorners[1] = new PdfPoint(0, 0);
				this.fragmentCorners[2] = new PdfPoint(0, 0);
				this.fragmentCorners[3] = new PdfPoint(0, 0);
			}
		}
	}
}
