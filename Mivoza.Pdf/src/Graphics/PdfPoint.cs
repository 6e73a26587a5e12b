using System;
using System.Globalization;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Encapsulates an ordered pair of floating point numbers that specify a point in a 2-D coordinate system.
	/// </summary>
	public class PdfPoint
	{
		/// <summary>
		/// Underlying x value.
		/// </summary>
		internal double x;

		/// <summary>
		/// Underlying y value.
		/// </summary>
		internal double y;

		#region Constructors
		/// <summary>
		/// Initiates a new object of this type with the default values.
		/// </summary>
		public PdfPoint()
		{
			this.x = 0;
			this.y = 0;
		} //end constructor

		/// <summary>
		/// Initiates a new object of this type with the specified values.
		/// </summary>
		/// <param name="x">The x coordinate value.</param>
		/// <param name="y">The y coordinate value.</param>
		public PdfPoint(double x, double y)
		{
			this.x = x;
			this.y = y;
		} //end constructor

		/// <summary>
		/// Copies values from the specified object to this object.
		/// </summary>
		/// <param name="point">The <see cref="PdfPoint" /> source object.</param>
		/// <exception cref="ArgumentNullException"></exception>
		public PdfPoint(PdfPoint point)
		{
			if (point == null)
				throw new ArgumentNullException("point");

			this.x = point.x;
			this.y = point.y;
		} //end constructor
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Gets or sets the x coordinate value of this <see cref="PdfPoint" />.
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
		/// Gets or sets the y coordinate value of this <see cref="PdfPoint" />.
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
		#endregion Properties

		#region PublicMethods
		/// <summary>
		/// Returns a string representation of the <see cref="PdfPoint" /> value. Example: "X: 10; Y: 10".
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Invariant culture keeps the decimal point as "." whatever the current culture; up to
			// 8 decimals are shown and trailing zeros are dropped.
			return string.Format(CultureInfo.InvariantCulture, "X: {0:0.########}; Y: {1:0.########}", this.x, this.y);
		} //end ToString
		#endregion PublicMethods
	} //end PdfPoint
} //end namespace Mivoza.Pdf.Graphics
