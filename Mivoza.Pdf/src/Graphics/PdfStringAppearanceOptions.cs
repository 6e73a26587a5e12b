namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines appearance options for a <see cref="PdfStringElement" />.
	/// </summary>
	public class PdfStringAppearanceOptions
	{
		/// <summary>
		/// Underlying font object.
		/// </summary>
		PdfFont font;

		/// <summary>
		/// Underlying pen object.
		/// </summary>
		PdfPen pen;

		/// <summary>
		/// Underlying brush object.
		/// </summary>
		PdfBrush brush;

		#region Constructors
		/// <summary>
		/// Initiates a new object of this type with default values.
		/// </summary>
		public PdfStringAppearanceOptions()
		{
			this.font = null;
			this.pen = null;
			// Text fills in black by default and has no outline pen or font until set.
			this.brush = new PdfBrush(new PdfRgbColor(0, 0, 0));
		} //end constructor

		/// <summary>
		/// Initiates a new object of this type with the specified values.
		/// </summary>
		/// <param name="font">The <see cref="PdfFont" /> of this <see cref="PdfStringAppearanceOptions" />.</param>
		/// <param name="pen">The <see cref="PdfPen" /> of this <see cref="PdfStringAppearanceOptions" />.</param>
		/// <param name="brush">The <see cref="PdfBrush" /> of this <see cref="PdfStringAppearanceOptions" />.</param>
		public PdfStringAppearanceOptions(PdfFont font, PdfPen pen, PdfBrush brush)
		{
			// References are held as given, not copied, and null is accepted for each.
			this.font = font;
			this.pen = pen;
			this.brush = brush;
		} //end constructor
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Gets or sets the <see cref="PdfFont" /> value of this <see cref="PdfStringAppearanceOptions" />.
		/// </summary>
		public PdfFont Font
		{
			get
			{
				return this.font;
			} //end get

			set
			{
				this.font = value;
			} //end set
		} //end Font
	
		/// <summary>
		/// Gets or sets the <see cref="PdfPen" /> of this <see cref="PdfStringAppearanceOptions" />.
		/// </summary>
		public PdfPen Pen
		{
			get
			{
				return this.pen;
			} //end get

			set
			{
				this.pen = value;
			} //end set
		} //end Pen

		/// <summary>
		/// Gets or sets the <see cref="PdfBrush" /> of this <see cref="PdfStringAppearanceOptions" />.
		/// </summary>
		public PdfBrush Brush
		{
			get
			{
				return this.brush;
			} //end get

			set
			{
				this.brush = value;
			} //end set
		} //end Brush
		#endregion Properties
	} //end PdfStringAppearanceOptions
} //end namespace Mivoza.Pdf.Graphics
