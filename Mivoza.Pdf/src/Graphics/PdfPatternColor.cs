using System;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Colour space whose colours paint with a pattern.
	/// </summary>
	public class PdfPatternColorSpace : PdfColorSpace
	{
		private PdfPattern pattern;

		public PdfPatternColorSpace(PdfPattern pattern) : base(null)
		{
			this.pattern = pattern;
			this.type = PdfColorSpaceType.Pattern;
		}

		public PdfPattern Pattern
		{
			get { return pattern; }
		}

		public override int ColorComponentCount
		{
			get { return 0; }
		}

		internal override PdfColor CreateColor(double[] components)
		{
			return new PdfPatternColor(this);
		}
	}

	/// <summary>
	/// Colour that paints with the pattern of its colour space.
	/// </summary>
	public class PdfPatternColor : PdfColor
	{
		public PdfPatternColor(PdfPatternColorSpace colorSpace) : base(colorSpace)
		{
		}

		public override PdfColor Copy()
		{
			return new PdfPatternColor((PdfPatternColorSpace)ColorSpace);
		}

		internal override int GetComponents(double[] components, int offset)
		{
			return 0;
		}
	}

	/// <summary>
	/// Brush that fills with a pattern colour.
	/// </summary>
	public class PdfPatternBrush : PdfBrush
	{
		public PdfPatternBrush(PdfPatternColor color) : base(color)
		{
		}
	}
}
