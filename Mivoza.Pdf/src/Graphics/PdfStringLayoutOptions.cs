namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines layout appearence options for a <see cref="PdfStringElement" />.
	/// </summary>
	public class PdfStringLayoutOptions
	{
		/// <summary>
		/// Underlying horizontal align value.
		/// </summary>
		private PdfStringHorizontalAlign horizontalAlign;

		/// <summary>
		/// Underlying vertical align value.
		/// </summary>
		private PdfStringVerticalAlign verticalAlign;

		/// <summary>
		/// Underlying x coordinate value.
		/// </summary>
		private double x;

		/// <summary>
		/// Underlying y coordinate value.
		/// </summary>
		private double y;

		/// <summary>
		/// Underlying width value.
		/// </summary>
		private double width;

		/// <summary>
		/// Underlying height value.
		/// </summary>
		private double height;

		/// <summary>
		/// Underlying rotation value.
		/// </summary>
		private double rotation;

		/// <summary>
		/// Underlying line spacing adjustment value.
		/// </summary>
		private double lineSpacingAdjustment;

		/// <summary>
		/// Underlying clone reference value.
		/// </summary>
		/// <remarks>This object is used internally by the <see cref="PdfStringElement" /> to reference values in this object without copying them.</remarks>
		private bool splitLongWords;

		#region Constructors
		/// <summary>
		/// Initiates a new object of this type with the default values.
		/// </summary>
		public PdfStringLayoutOptions()
		{
			// Zero width and height are the defaults; a zero width lets the width be worked out
			// from the text flow.
			this.horizontalAlign = PdfStringHorizontalAlign.Left;
			this.verticalAlign = PdfStringVerticalAlign.Top;
			this.x = 0;
			this.y = 0;
			this.width = 0;
			this.height = 0;
			this.rotation = 0;
			this.lineSpacingAdjustment = 0;
			this.splitLongWords = false;
		} //end constructor

		/// <summary>
		/// Initiates a new object of this type with the values from the specified <see cref="PdfStringLayoutOptions" /> object.
		/// </summary>
		/// <param name="source">The <see cref="PdfStringLayoutOptions" /> value to use as the initial values.</param>
		public PdfStringLayoutOptions(PdfStringLayoutOptions  source)
		{
			// Throws NullReferenceException on a null source, since no check is made.
			this.horizontalAlign = source.HorizontalAlign;
			this.verticalAlign = source.VerticalAlign;
			this.x = source.X;
			this.y = source.Y;
			this.width = source.Width;
			this.height = source.Height;
			this.rotation = source.Rotation;
			this.lineSpacingAdjustment = source.LineSpacingAdjustment;
			// The internal SplitLongWords flag is copied too, so a copy keeps the same referencing
			// mode.
			this.splitLongWords = source.SplitLongWords;
		} //end constructor
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Gets or sets the horizontal align.
		/// </summary>
		public PdfStringHorizontalAlign HorizontalAlign
		{
			get
			{
				return this.horizontalAlign;
			} //end get

			set
			{
				this.horizontalAlign = value;
			} //end set
		} //end HorizontalAlign

		/// <summary>
		/// Gets or sets the vertical align.
		/// </summary>
		public PdfStringVerticalAlign VerticalAlign
		{
			get
			{
				return this.verticalAlign;
			} //end get

			set
			{
				this.verticalAlign = value;
			} //end set
		} //end VerticalAlign

		/// <summary>
		/// Gets or sets the x coordinate.
		/// </summary>
		public double X
		{
			get
			{
				return this.x;
			} //end get

			set
			{
				this.x = value;
			} //end set
		} //end X

		/// <summary>
		/// Gets or sets the y coordinate.
		/// </summary>
		public double Y
		{
			get
			{
				return this.y;
			} //end get

			set
			{
				this.y = value;
			} //end set
		} //end Y

		/// <summary>
		/// Gets or sets the width of <see cref="PdfStringElement" />.
		/// </summary>
		/// <remarks>This is the width of the area within which the text will be drawn. The width can be auto calculated based on the flow of the text if it is set to zero.</remarks>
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
		/// Gets or sets the height fo <see cref="PdfStringElement" /> value.
		/// </summary>
		/// <remarks>This is the height of the area within which the text will be drawn.</remarks>
		public double Height
		{
			get
			{
				return this.height;
			} //end get

			set
			{
				this.height = value;
			} //end set
		} //end Height

		/// <summary>
		/// Gets or sets the rotation of the <see cref="PdfStringElement" />.
		/// </summary>
		/// <remarks>Used only for single line text.</remarks>
		public double Rotation
		{
			get
			{
				return this.rotation;
			} //end get

			set
			{
				this.rotation = value;
			} //end set
		} //end Rotation

		/// <summary>
		/// Gets or sets the line spacing adjustment.
		/// </summary>
		/// <remarks>The default value is 0 which corresponds to 100% line spacing according to font metrics. A value of 1.0 corresponds to 110% line spacing. Negative values are also allowed.</remarks>
		public double LineSpacingAdjustment
		{
			get
			{
				return this.lineSpacingAdjustment;
			} //end get

			set
			{
				// 0 means 100% of the font's line spacing and 1.0 means 110%; negative values
				// tighten the lines.
				this.lineSpacingAdjustment = value;
			} //end set
		} //end LineSpacingAdjustment

		internal bool SplitLongWords
		{
			get
			{
				return this.splitLongWords;
			} //end get

			set
			{
				this.splitLongWords = value;
			} //end set
		} //end SplitLongWords
		#endregion Properties
	} //end PdfStringLayoutOptions
} //end namespace Mivoza.Pdf.Graphics
