using System;

using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines a pen object for stroking paths.
	/// </summary>
	public class PdfPen
	{
		/// <summary>
		/// Underlying color value.
		/// </summary>
		protected PdfColor color;

		/// <summary>
		/// Underlying width value.
		/// </summary>
		private Double width;

		/// <summary>
		/// Underlying line join value.
		/// </summary>
		private PdfLineJoin lineJoin;

		/// <summary>
		/// Underlying line cap value.
		/// </summary>
		private PdfLineCap lineCap;

		/// <summary>
		/// Underlying dash offset value.
		/// </summary>
		private Double dashOffset;

		/// <summary>
		/// Underlying dash pattern value.
		/// </summary>
		private Double[] dashPattern;

		#region Constructors
		/// <summary>
		/// Initiates a new object of this type with the specified <see cref="PdfColor" /> and width.
		/// </summary>
		/// <param name="color">The <see cref="PdfColor" /> value.</param>
		/// <param name="width">The width of this <see cref="PdfPen" />.</param>
		public PdfPen(PdfColor color, double width)
		{
			// Goes through the virtual setter, so a pattern pen's override rejects a non-pattern
			// color here and a plain pen rejects a pattern color.
			this.Color = color;
			this.Width = width;
			this.LineJoin = PdfLineJoin.Miter;
			this.LineCap = PdfLineCap.Flat;
			this.DashOffset = 0.0;
			// Setting the pattern to null also resets the offset to 0 through the DashPattern
			// setter.
			this.DashPattern = null;
		} //end constructor

		/// <summary>
		/// Initiates a new object of this type with the <see cref="PdfColor"/> value as <see cref="PdfRgbColor"/> and width as 1.0.
		/// </summary>
		public PdfPen()
			: this(new PdfRgbColor(), 1.0)
		{
		} //end constructor

		/// <summary>
		/// Copies values from the specified object to this object.
		/// </summary>
		/// <param name="pen"><see cref="PdfPen" /> object.</param>
		/// <exception cref="ArgumentNullException"></exception>
		/// <exception cref="ArgumentException"></exception>
		public PdfPen(PdfPen pen)
		{
			if (pen == null)
				throw new ArgumentNullException("pen");

			// A pattern pen must be copied through its own copy constructor, not this one.
			if (pen is PdfPatternPen)
				throw new ArgumentException("A pen cannot created from a pattern pen.");

			// Color is copied rather than shared, so changing the copy's color leaves the source
			// untouched; a null color stays null.
			if (pen.Color != null)
				this.color = pen.Color.Copy();

			this.width = pen.Width;
			this.lineJoin = pen.LineJoin;
			this.lineCap = pen.LineCap;

			// The dash array is cloned so later edits to either pen's array do not show in the
			// other.
			if (pen.dashPattern != null)
				dashPattern = (Double[])pen.DashPattern.Clone();

			dashOffset = pen.DashOffset;
		} //end constructor
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Gets or sets the color of this <see cref="PdfPen" />.
		/// </summary>
		/// <exception cref="ArgumentException"></exception>
		/// <remarks>A pen does not support pattern colors. To use a gradient or a pattern as a pen, use a <see cref="PdfPatternPen" />.</remarks>
		public virtual PdfColor Color
		{
			get
			{
				return this.color;
			} //end get

			set
			{
				// Null passes this check, so a plain pen may hold no color.
				if (value is PdfPatternColor)
					throw new ArgumentException("A pattern color can be used only with a pattern pen.");

				this.color = value;
			} //end set
		} //end Color

		/// <summary>
		/// Gets or sets the width of this <see cref="PdfPen" />.
		/// </summary>
		public double Width
		{
			get
			{
				return this.width;
			} //end get

			set
			{
				this.width = value;
			} //end set
		} //end Width

		/// <summary>
		/// Gets or sets the line join style of this <see cref="PdfPen" />.
		/// </summary>
		public PdfLineJoin LineJoin
		{
			get
			{
				return this.lineJoin;
			}//end get

			set
			{
				this.lineJoin = value;
			} //end set
		} //end LineJoin

		/// <summary>
		/// Gets or sets the line cap style of this <see cref="PdfPen" />.
		/// </summary>
		public PdfLineCap LineCap
		{
			get
			{
				return this.lineCap;
			} //end get

			set
			{
				this.lineCap = value;
			} //end set
		} //end LineCap	

        /// <summary>
        /// Gets or sets the dash offset of the dash pattern.
        /// </summary>
		public double DashOffset
		{
			get
			{
				return this.dashOffset;
			} //end get

			set
			{
				this.dashOffset = value;
			} //end set
		} //end DashOffset

        /// <summary>
        /// Gets or sets the dash pattern of this <see cref="PdfPen" />.
        /// </summary>
		public double[] DashPattern
		{
			get
			{
				return this.dashPattern;
			} //end get

			set
			{
				this.dashPattern = value;
				// An offset has no meaning without a pattern, so it is cleared to 0 whenever the
				// pattern is removed.
				if (this.dashPattern == null)
					this.dashOffset = 0;
			} //end set
		} //end DashPattern
		#endregion Properties
	} //end PdfPen
}//end namespace Mivoza.Pdf.Graphics
