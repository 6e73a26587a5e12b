using System;
using System.Globalization;

using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Provides a visual rectangle: Left, Right, Width and Height.
	/// </summary>
	public class PdfVisualRectangle
	{
		/// <summary>
		/// Underlying left value.
		/// </summary>
		private double left;

		/// <summary>
		/// Underlying top value.
		/// </summary>
		private double top;

		/// <summary>
		/// Underlying width value.
		/// </summary>
		private double width;

		/// <summary>
		/// Underlying width height.
		/// </summary>
		private double height;

		#region Constructors
		/// <summary>
		/// Initiates a new object of this type with default values.
		/// </summary>
		public PdfVisualRectangle()
		{}

		/// <summary>
		/// Initiates a new object of this type with specified values.
		/// </summary>
		/// <param name="left">Left value.</param>
		/// <param name="top">Top value.</param>
		/// <param name="width">Width value.</param>
		/// <param name="height">Height value.</param>
		public PdfVisualRectangle(double left, double top, double width, double height)
		{
			this.left = left;
			this.top = top;
			// Width and Height go through their setters so negative sizes are rejected at
			// construction, while left and top take any value.
			this.Width = width;
			this.Height = height;
		} //end constructor

		/// <summary>
		/// Copies values from a specified <see cref="PdfVisualRectangle" /> object.
		/// </summary>
		/// <param name="source"></param>
		/// <exception cref="ArgumentNullException"></exception>
		public PdfVisualRectangle(PdfVisualRectangle source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			// Fields are copied directly, since the source already passed the non-negative checks.
			this.left = source.left;
			this.top = source.top;
			this.width = source.width;
			this.height = source.height;
		} //end constructor
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Gets or sets the left value of this <see cref="PdfVisualRectangle" />.
		/// </summary>
		public double Left
		{
			get
			{
				return this.left;
			} //end get

			set
			{
				this.left = value;
			} //end set
		} //end Left

		/// <summary>
		/// Gets or sets the top value of this <see cref="PdfVisualRectangle" />.
		/// </summary>
		public double Top
		{
			get
			{
				return this.top;
			} //end get

			set
			{
				this.top = value;
			} //end set
		} //end Top

		/// <summary>
		/// Gets or sets the width of this <see cref="PdfVisualRectangle" />.
		/// </summary>
		public double Width
		{
			get
			{
				return this.width;
			} //end get

			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("Width cannot be less than zero.");

				this.width = value;
			} //end set
		} //end Width

		/// <summary>
		/// Gets or sets the height <see cref="PdfVisualRectangle" />.
		/// </summary>
		public double Height
		{
			get
			{
				return this.height;
			} //end get

			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("Height cannot be less than zero.");

				this.height = value;
			} //end set
		} //end Height
		#endregion Properties

		#region PublicMethods
		/// <summary>
		/// Checks whether a specified <see cref="PdfVisualRectangle" /> intersects with this <see cref="PdfVisualRectangle" />.
		/// </summary>
		/// <param name="visualRectangle">The <see cref="PdfVisualRectangle" /> object.</param>
		/// <returns></returns>
		public bool IntersectsWith(PdfVisualRectangle visualRectangle)
		{
			bool intersects = false;
			if (visualRectangle != null)
			{
				// Edges that only touch count as intersecting: [0,0,10,10] and [10,0,5,5] give
				// true. Top grows downward here, so Top + Height is the bottom edge.
				intersects = visualRectangle.Left <= (this.Left + this.Width) && (visualRectangle.Left + visualRectangle.Width) >= this.Left &&
					 visualRectangle.Top <= (this.Top + this.Height) && (visualRectangle.Top + visualRectangle.Height) >= this.Top;
			} //end if

			// A null rectangle gives false rather than an exception.
			return intersects;
		} //end IntersectsWith

		/// <summary>
		/// Checks whether a specified <see cref="PdfPoint" /> is in this <see cref="PdfVisualRectangle" />.
		/// </summary>
		/// <param name="point">The <see cref="PdfPoint" /> object.</param>
		/// <exception cref="ArgumentNullException"></exception>
		/// <returns></returns>
		public bool IsPointInRectangle(PdfPoint point)
		{
			if (point == null)
				throw new ArgumentNullException("point");

			return this.IsPointInRectangle(point.X, point.Y);
		} //end IsPointInRectangle

		/// <summary>
		/// Checks whether a point specified with x and y coordinates is in this <see cref="PdfVisualRectangle" />.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "x")]
		public bool IsPointInRectangle(double x, double y)
		{
			// Edges count as inside; for L 0, T 0, W 10, H 10, the point (10, 10) is inside.
			return x >= this.left && x <= (this.left + this.width) && y >= this.top && y <= (this.top + this.height);
		} //end IsPointInRectangle

		/// <summary>
		/// Returns the string representation of this <see cref="PdfVisualRectangle" />.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Invariant culture and up to 6 decimals, with trailing zeros dropped.
			return string.Format(CultureInfo.InvariantCulture, "[L:{0:0.######} T:{1:0.######} W:{2:0.######} H:{3:0.######}]", this.left, this.top, this.width, this.height);
		} //end ToString
		#endregion PublicMethods
	} //end PdfVisualRectangle
} //end namespace Mivoza.Pdf.Graphics
