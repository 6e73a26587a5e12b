using System;
using System.Globalization;

using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines a standard PDF rectangle. The boundaries of this rectangle do not intersect with the lower left (LL) and upper right (UR) points.
	/// </summary>
	public class PdfStandardRectangle
	{
		/// <summary>
		/// Underlying <see cref="PdfCosArray" /> value.
		/// </summary>
		private PdfCosArray cosArray;

		#region Constructors
		/// <summary>
		/// Initiates a new object of this type with default values.
		/// </summary>
		public PdfStandardRectangle()
		{
			// An all-zero array is what IsEmpty treats as an empty rectangle.
			this.cosArray = new PdfCosArray(new double[] {0, 0, 0, 0});
		} //end constructor
		
		/// <summary>
		/// Initiates a new object of this type with the specified values.
		/// </summary>
		/// <param name="llx">The x coordinate of the lower left point.</param>
		/// <param name="lly">The y coordinate of the lower left point.</param>
		/// <param name="urx">The x coordinate of the upper right point.</param>
		/// <param name="ury">The y coordinate of the upper right point.</param>
		public PdfStandardRectangle(double llx, double lly, double urx, double ury)
			: this(new double[] {llx, lly, urx, ury})
		{

		} //end constructor

		/// <summary>
		/// Initiates a new object of this type with the specified values.
		/// </summary>
		/// <param name="ll">The lower left <see cref="PdfPoint" /> of this <see cref="PdfStandardRectangle" />.</param>
		/// <param name="ur">The upper right <see cref="PdfPoint" /> of this <see cref="PdfStandardRectangle" />.</param>
		public PdfStandardRectangle(PdfPoint ll, PdfPoint ur)
			: this()
		{
			// Values are written as given, without the swap the array constructors apply, so LL
			// may end up above or right of UR.
			this.LL = ll;
			this.UR = ur;
		} //end constructor

		/// <summary>
		/// Initiates a new object of this type with the specified <see cref="PdfCosArray" />.
		/// </summary>
        /// <param name="cosArray"></param>
		internal PdfStandardRectangle(PdfCosArray cosArray)
		{
			// Coordinates are normalised so LL holds the smaller x and y; [10, 20, 0, 5] becomes
			// [0, 5, 10, 20].
			double[] ra = cosArray.ToDoubleArray();
			if (ra[0] > ra[2])
			{
				// Elements of the passed array are swapped in place, so the caller's array is
				// changed and then held by this rectangle.
				PdfCosObject t = cosArray[0];
				cosArray[0] = cosArray[2];
				cosArray[2] = t;
			}

			if (ra[1] > ra[3])
			{
				PdfCosObject t = cosArray[1];
				cosArray[1] = cosArray[3];
				cosArray[3] = t;
			}

			this.cosArray = cosArray;
		} //end constructor

		/// <summary>
		/// Swaps within the caller's array before wrapping it, so the caller sees the normalised
		/// order too.
		/// </summary>
		internal PdfStandardRectangle(double[] ra)
		{
			if (ra[0] > ra[2])
			{
				double t = ra[0];
				ra[0] = ra[2];
				ra[2] = t;
			}

			if (ra[1] > ra[3])
			{
				double t = ra[1];
				ra[1] = ra[3];
				ra[3] = t;
			}

			this.cosArray = new PdfCosArray(ra);
		} //end constructor
		#endregion Constructors

		/// <summary>
		/// Replacing the array skips normalisation and re-points every coordinate property at the
		/// new array.
		/// </summary>
		internal PdfCosArray CosArray
		{
			get
			{
				return this.cosArray;
			} //end get

			set
			{
				this.cosArray = value;
			} //end set
		} //end CosArray

		#region Properties
		/// <summary>
		/// Gets or sets the x coordinate of the lower left point.
		/// </summary>
		public double LLX
		{
			get
			{
				return cosArray.GetElementAsNumber(0);
			} //end get

			internal set
			{
				this.cosArray[0] = new PdfCosNumber(value);
			} //end set
		} //end LLX

		/// <summary> 
		/// Gets or sets the y coordinate of the lower left point.
		/// </summary>
		public double LLY
		{
			get
			{
				return this.cosArray.GetElementAsNumber(1);
			} //end get

			internal set
			{
				this.cosArray[1] = new PdfCosNumber(value);
			} //end set
		} //end LLY

		/// <summary>
		/// Gets or sets the lower left <see cref="PdfPoint" /> of this <see cref="PdfStandardRectangle" />.
		/// </summary>
		public PdfPoint LL
		{
			get
			{
				// A new point is returned each time, so changing it does not move the rectangle;
				// assign LL to change it.
				return new PdfPoint(this.cosArray.GetElementAsNumber(0), this.cosArray.GetElementAsNumber(1));
			} //end get

			set
			{
				if (value == null)
					throw new ArgumentNullException("LL");

				this.cosArray[0] = new PdfCosNumber(value.X);
				this.cosArray[1] = new PdfCosNumber(value.Y);
			} //end set
		} //end LL

		/// <summary>
		/// Gets or sets the x coordinate of the upper right point.
		/// </summary>
		public double URX
		{
			get
			{
				return this.cosArray.GetElementAsNumber(2);
			} //end get

			internal set
			{
				this.cosArray[2] = new PdfCosNumber(value);
			} //end set
		} //end URX

		/// <summary>
		/// Gets or sets the y coordinate of the upper right point.
		/// </summary>
		public double URY
		{
			get
			{
				return this.cosArray.GetElementAsNumber(3);
			} //end get

			internal set
			{
				this.cosArray[3] = new PdfCosNumber(value);
			} //end set
		} //end URY

		/// <summary>
		/// Gets or sets the upper right <see cref="PdfPoint" /> of this <see cref="PdfStandardRectangle" />.
		/// </summary>
		public PdfPoint UR
		{
			get
			{
				return new PdfPoint(this.cosArray.GetElementAsNumber(2), this.cosArray.GetElementAsNumber(3));
			} //end get

			set
			{
				if (value == null)
					throw new ArgumentNullException("UR");

				this.cosArray[2] = new PdfCosNumber(value.X);
				this.cosArray[3] = new PdfCosNumber(value.Y);
			} //end set
		} //end UR

		/// <summary>
		/// Gets the width of this <see cref="PdfStandardRectangle" />.
		/// </summary>
		public double Width
		{
			get
			{
				// Can be negative if LL and UR were set out of order through LL or UR.
				return this.URX - this.LLX;
			} //end get

			internal set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("Width cannot be less than zero.");

				// Width is applied by moving URX only; LLX stays fixed.
				this.URX = LLX + value;
			} //end set
		} //end Width

		/// <summary>
		/// Gets the height of this <see cref="PdfStandardRectangle" />.
		/// </summary>
		public double Height
		{
			get
			{
				return this.URY - this.LLY;
			} //end get

			internal set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("Height cannot be less than zero.");

				// Height is applied by moving URY only; LLY stays fixed.
				this.URY = LLY + value;
			} //end set
		} //end Height	
		#endregion Properties

		#region PublicMethods
		/// <summary>
		/// Returns a string representation of this <see cref="PdfStandardRectangle" /> value.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "[LLX:{0:0.######} LLY:{1:0.######} URX:{2:0.######} URY:{3:0.######} W:{4:0.######} H:{5:0.######} ]", this.LLX, this.LLY, this.URX, this.URY, this.Width, this.Height);
		} //end ToString

		/// <summary>
		/// Checks whether the specified <see cref="PdfPoint" /> lays within the boundaries of this <see cref="PdfStandardRectangle" />.
		/// </summary>
		/// <param name="point">The <see cref="PdfPoint" /> value.</param>
		/// <exception cref="ArgumentNullException"></exception>
		/// <returns></returns>
		/// <remarks>Points that lay on the boudaries of this <see cref="PdfStandardRectangle" /> are considered to lay within the rectangle.</remarks>
		public bool IsPointInRectangle(PdfPoint point)
		{
			if (point == null)
				throw new ArgumentNullException("point");

			return this.IsPointInRectangle(point.X, point.Y);
		} //end IsPointInRectangle

		/// <summary>
		/// Checks whether the point specified with x and y coordinate lays within the boundaries of this <see cref="PdfStandardRectangle" />.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <returns></returns>
		/// <remarks>Points that lay on the boudaries of this <see cref="PdfStandardRectangle" /> are considered to lay within the rectangle.</remarks>
		public bool IsPointInRectangle(double x, double y)
		{
			// Edges count as inside; for [0, 0, 10, 10], (10, 5) is inside and (10.1, 5) is not.
			return x >= LLX && x <= URX && y >= LLY && y <= URY;
		} //end IsPointInRectangle
		#endregion PublicMethods

		internal double[] ToArray()
		{
			return this.cosArray.ToDoubleArray();
		} //end ToArray

		internal bool IsEmpty
		{
			get
			{
				// True when there is no array or all four coordinates are zero.
				return this.cosArray == null || (LLX == 0 && LLY == 0 && URX == 0 && URY == 0);
			} //end get
		} //end IsEmpty

		internal PdfPoint[] ClipPolygon(PdfPoint[] points)
		{
			return Pdf.Pcl.PdfContentStreamWriter.ClipPolygon(new PdfPoint[] { new PdfPoint(this.LLX, this.LLY), new PdfPoint(this.URX, this.URY) }, points);
		} //end ClipPolygon
	} //end PdfStandardRectangle
} //end namespace Mivoza.Pdf.Graphics
