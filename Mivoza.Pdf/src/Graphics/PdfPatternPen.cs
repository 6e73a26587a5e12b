using System;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines a pattern pen object for stroking paths.
	/// </summary>
	public class PdfPatternPen : PdfPen
	{
		/// <summary>
		/// Underlying color value of an uncolored pattern used with this pattern pen.
		/// </summary>
		/// <remarks>This value is ignored if the pattern type of the pattern referenced by this pattern pen is not uncolored.</remarks>
		private PdfColor uncoloredPatternPaintColor;

		#region Constructors
		/// <summary>
		/// Initiates a new object of this type with the specified <see cref="PdfPatternColor" /> and width.
		/// </summary>
		/// <param name="color">The <see cref="PdfPatternColor" /> value.</param>
		/// <param name="width">The width of this <see cref="PdfPatternColor" />.</param>
		public PdfPatternPen(PdfPatternColor color, double width)
			: base(color, width)
		{
		} //end constructor

		/// <summary>
		/// Copies values from the specified object to this object.
		/// </summary>
		/// <param name="pen"><see cref="PdfPatternPen" /> object.</param>
		public PdfPatternPen(PdfPatternPen pen)
			: base(pen)
		{
		} //end constructor
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Gets or sets the <see cref="PdfPatternColor" /> of this <see cref="PdfPatternPen" />.
		/// </summary>
		/// <exception cref="ArgumentException"></exception>
		public override PdfColor Color
		{
			get
			{
				return this.color;
			} //end get

			set
			{
				// Unlike the base pen, a pattern pen never accepts a null color.
				if (value == null)
					throw new ArgumentNullException("Color", "Pattern color cannot be null.");

				// This override is called from the base constructor, so it also guards
				// construction.
				if (!(value is PdfPatternColor))
					throw new ArgumentException("Only a pattern color can be used with a pattern pen.");

				this.color = value;
			} //end set
		} //end Color

		/// <summary>
		/// Gets or set the <see cref="PdfColor" /> value of an uncolored pattern used with this pen.
		/// </summary>
		/// <exception cref="ArgumentException"></exception>
		/// <remarks>This value is ignored if the pattern type of the pattern referenced by this pattern pen is not uncolored.</remarks>
		public PdfColor UncoloredPatternPaintColor
		{
			get
			{
				return this.uncoloredPatternPaintColor;
			} //end get

			set
			{
				// Null is accepted here and means no paint color is set.
				if (value is PdfPatternColor)
					throw new ArgumentException("The paint color for an uncolored pattern cannot be another pattern color.");

				this.uncoloredPatternPaintColor = value;
			} //end set
		} //end UncoloredPatternPaintColor
		#endregion Properties
	} //end PdfPatternPen
} //end namespace Mivoza.Pdf.Graphics
