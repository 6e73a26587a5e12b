#if WindowsCE || WindowsMobile || COMPACTFRAMEWORK
extern alias mscore;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Resources;
using System.Windows.Automation;
using System.Windows.Controls.Primitives;
#endif
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a TrueType font.
	/// </summary>
	public class PdfAnsiTrueTypeFont : PdfTrueTypeFont
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAnsiTrueTypeFont"/> class.
		/// </summary>
		/// <param name="dictionary">The dictionary.</param>
		/// <param name="header">if set to <c>true</c> [header].</param>
		internal PdfAnsiTrueTypeFont(PdfCosDictionary dictionary, bool header)
  : base(dictionary, header)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAnsiTrueTypeFont"/> class.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="size">The font size in pt.</param>
		/// <param name="embed">if set to <c>true</c> [embed].</param>
		public PdfAnsiTrueTypeFont(System.IO.Stream stream, double size, bool embed)
  : base(stream, size, embed, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAnsiTrueTypeFont"/> class.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="index">The index.</param>
		/// <param name="size">The font size in pt.</param>
		/// <param name="embed">if set to <c>true</c> [embed].</param>
		public PdfAnsiTrueTypeFont(System.IO.Stream stream, int index, double size, bool embed)
  : base(stream, index, size, embed, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAnsiTrueTypeFont"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		public PdfAnsiTrueTypeFont(PdfAnsiTrueTypeFont font)
  : base((PdfTrueTypeFont)font)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfAnsiTrueTypeFont"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="size">The font size.</param>
		public PdfAnsiTrueTypeFont(PdfAnsiTrueTypeFont font, double size)
  : this(font)
		{
			Size = size;
		}
	}
}
