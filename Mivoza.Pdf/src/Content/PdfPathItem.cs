/*
 * Represents one segment of a path (a move, line, rectangle, one of three Bézier curve forms or a
 * subpath close) with the points it needs. ToString gives a readable description and
 * ToContentStreamString gives the same values as content-stream path operators, so both switch on
 * the same type and read the same point slots.
 */
using System.Globalization;

using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
	public class PdfPathItem
	{
		internal PdfPathItem(PdfPathItemType type)
		{
			m_type = type;
		}

		/// <summary>
		/// Copies the type and builds a new PdfPoint from each source point's X and Y into a new
		/// array, so replacing points in the copy leaves the source array alone; a null Points
		/// stays null.
		/// </summary>
		internal PdfPathItem(PdfPathItem pathItem)
		{
			m_type = pathItem.Type;

			if (pathItem.Points != null)
			{
				m_points = new PdfPoint[pathItem.Points.Length];

				for (int i = 0; i < m_points.Length; i++)
				{
					m_points[i] = new PdfPoint(pathItem.Points[i].X, pathItem.Points[i].Y);
				}
			}
		}

		#region Public Properties

		public PdfPathItemType Type
		{
			get
			{
				return m_type;
			}
		}

		/// <summary>
		/// How many points are read depends on Type: one for move and line, two for rectangle and
		/// the v and y curves, three for the c curve, none for close; both formatters index these
		/// slots without checking the length.
		/// </summary>
		public PdfPoint[] Points
		{
			get
			{
				return m_points;
			}
			internal set
			{
				m_points = value;
			}
		}

		#endregion  

		#region Public Methods

		public override string ToString()
		{
			string result = null;

			switch (m_type)
			{
				case PdfPathItemType.MoveTo:
					result = string.Format(CultureInfo.InvariantCulture, "Move to X: {0:0.######} Y: {1:0.######}", m_points[0].X, m_points[0].Y);
					break;
				case PdfPathItemType.LineTo:
					result = string.Format(CultureInfo.InvariantCulture, "Line to X: {0:0.######} Y: {1:0.######}", m_points[0].X, m_points[0].Y);
					break;
				case PdfPathItemType.Rectangle:
					// The rectangle is stored as two corners, and width and height are their
					// differences: corners (10, 20) and (110, 70) print W: 100 H: 50.
					result = string.Format(CultureInfo.InvariantCulture, "Rectangle to X: {0:0.######} Y: {1:0.######} W: {2:0.######} H: {3:0.######}",
						m_points[0].X,
						m_points[0].Y,
						m_points[1].X - m_points[0].X,
						m_points[1].Y - m_points[0].Y
					);
					break;
				case PdfPathItemType.CCurveTo:
					result = string.Format(CultureInfo.InvariantCulture, "Curve to X1: {0:0.######} Y1: {1:0.######} X2: {2:0.######} Y2: {3:0.######} X3: {4:0.######} Y3: {5:0.######}",
						m_points[0].X,
						m_points[0].Y,
						m_points[1].X,
						m_points[1].Y,
						m_points[2].X,
						m_points[2].Y
					);
					break;
				case PdfPathItemType.VCurveTo:
					result = string.Format(CultureInfo.InvariantCulture, "Curve to X2: {0:0.######} Y2: {1:0.######} X3: {2:0.######} Y3: {3:0.######}",
						m_points[0].X,
						m_points[0].Y,
						m_points[1].X,
						m_points[1].Y
					);
					break;
				case PdfPathItemType.YCurveTo:
					result = string.Format(CultureInfo.InvariantCulture, "Curve to X1: {0:0.######} Y1: {1:0.######} X3: {2:0.######} Y3: {3:0.######}",
						m_points[0].X,
						m_points[0].Y,
						m_points[1].X,
						m_points[1].Y
					);
					break;
				case PdfPathItemType.CloseSubpath:
					result = "Close subpath";
					break;
			}

			// Stays null for any type the switch does not list.
			return result;
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Writes the operands followed by the path operator (m, l, re, c, v, y or h), using
		/// invariant culture so the decimal separator is a dot whatever the thread culture.
		/// </summary>
		internal string ToContentStreamString()
		{
			string result = null;

			switch (m_type)
			{
				case PdfPathItemType.MoveTo:
					// The 0.###### format keeps up to six decimals and drops trailing zeros, so
					// 12.5 is written as 12.5 and 3.0 as 3.
					result = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} m", m_points[0].X, m_points[0].Y);
					break;
				case PdfPathItemType.LineTo:
					result = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} l", m_points[0].X, m_points[0].Y);
					break;
				case PdfPathItemType.Rectangle:
					result = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} re",
						m_points[0].X,
						m_points[0].Y,
						m_points[1].X - m_points[0].X,
						m_points[1].Y - m_points[0].Y
					);
					break;
				case PdfPathItemType.CCurveTo:
					result = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} {4:0.######} {5:0.######} c",
						m_points[0].X,
						m_points[0].Y,
						m_points[1].X,
						m_points[1].Y,
						m_points[2].X,
						m_points[2].Y
					);
					break;
				case PdfPathItemType.VCurveTo:
					result = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} v",
						m_points[0].X,
						m_points[0].Y,
						m_points[1].X,
						m_points[1].Y
					);
					break;
				case PdfPathItemType.YCurveTo:
					result = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} y",
						m_points[0].X,
						m_points[0].Y,
						m_points[1].X,
						m_points[1].Y
					);
					break;
				case PdfPathItemType.CloseSubpath:
					result = "h";
					break;
			}

			return result;
		}

		#endregion 

		#region Private fields

		private readonly PdfPathItemType m_type;
		private PdfPoint[] m_points = null;

		#endregion 
	} 
}
