namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Specifies the size of particular visual element.
	/// </summary>
	public class PdfSize
	{
		/// <summary>
		/// Underlying width value.
		/// </summary>
		private double width;

		/// <summary>
		/// Underlying height value.
		/// </summary>
		private double height;

		#region Constructors
		/// <summary>
		/// Initiates a new object of this type with the default values.
		/// </summary>
		public PdfSize()
		{
			this.width = 0;
			this.height = 0;
		} //end constructor

		/// <summary>
		/// Initiates a new object of this type with the specified values.
		/// </summary>
		/// <param name="width">The width of this <see cref="PdfSize" />.</param>
		/// <param name="height">The height of this <see cref="PdfSize" />.</param>
		public PdfSize(double width, double height)
		{
			this.width = width;
			this.height = height;
		} //end constructor
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Gets or sets the width of this <see cref="PdfSize" />.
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
		/// Gets or sets the height of this <see cref="PdfSize" />.
		/// </summary>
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
		#endregion Properties

		#region PublicMethods
		/// <summary>
		/// Returns a string representation of the <see cref="PdfSize" /> value.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// No culture is passed, so the decimal separator follows the current culture, unlike
			// PdfPoint.ToString.
			return string.Format("[{0:0.########}, {1:0.########}]", this.width, this.height);
		} //end ToString
		#endregion PublicMethods
	} //end PdfSize
} //end namespace Mivoza.Pdf.Graphics
