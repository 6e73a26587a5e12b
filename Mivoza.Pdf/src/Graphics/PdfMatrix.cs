using System;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Affine transformation [M11 M12 M21 M22 TX TY]: a point (x, y) maps to
	/// (x * M11 + y * M21 + TX, x * M12 + y * M22 + TY).
	/// </summary>
	public class PdfMatrix
	{
		public double M11 = 1, M12, M21, M22 = 1, TX, TY;

		public PdfMatrix()
		{
		}

		public PdfMatrix(double m11, double m12, double m21, double m22, double tx, double ty)
		{
			M11 = m11; M12 = m12; M21 = m21; M22 = m22; TX = tx; TY = ty;
		}

		public PdfMatrix(double[] values)
			: this(values[0], values[1], values[2], values[3], values[4], values[5])
		{
		}

		public PdfMatrix(PdfMatrix matrix)
			: this(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.TX, matrix.TY)
		{
		}

		/// <summary>
		/// This = matrix x this: the given transform is applied before the current one, as the
		/// "cm" operator does.
		/// </summary>
		public void Multiply(PdfMatrix matrix)
		{
			double m11 = matrix.M11 * M11 + matrix.M12 * M21;
			double m12 = matrix.M11 * M12 + matrix.M12 * M22;
			double m21 = matrix.M21 * M11 + matrix.M22 * M21;
			double m22 = matrix.M21 * M12 + matrix.M22 * M22;
			double tx = matrix.TX * M11 + matrix.TY * M21 + TX;
			double ty = matrix.TX * M12 + matrix.TY * M22 + TY;
			M11 = m11; M12 = m12; M21 = m21; M22 = m22; TX = tx; TY = ty;
		}

		public void Translate(double tx, double ty)
		{
			Multiply(new PdfMatrix(1, 0, 0, 1, tx, ty));
		}

		/// <summary>
		/// Rotates by the angle in degrees.
		/// </summary>
		public void Rotate(double angle)
		{
			double radians = angle * Math.PI / 180;
			double cos = Math.Cos(radians);
			double sin = Math.Sin(radians);
			Multiply(new PdfMatrix(cos, sin, -sin, cos, 0, 0));
		}

		public void TransformPoints(PdfPoint[] points)
		{
			for (int i = 0; i < points.Length; i++)
			{
				double x = points[i].x;
				points[i].x = x * M11 + points[i].y * M21 + TX;
				points[i].y = x * M12 + points[i].y * M22 + TY;
			}
		}

		public void InverseTransformPoints(PdfPoint[] points)
		{
			double det = M11 * M22 - M12 * M21;
			for (int i = 0; i < points.Length; i++)
			{
				double x = points[i].x - TX;
				double y = points[i].y - TY;
				points[i].x = (x * M22 - y * M21) / det;
				points[i].y = (y * M11 - x * M12) / det;
			}
		}

		public void Scale(double sx, double sy)
		{
			Multiply(new PdfMatrix(sx, 0, 0, sy, 0, 0));
		}

		public PdfPoint TransformPoint(PdfPoint point)
		{
			return new PdfPoint(point.x * M11 + point.y * M21 + TX, point.x * M12 + point.y * M22 + TY);
		}

		/// <summary>
		/// Transforms x, y pairs in place.
		/// </summary>
		public void TransformPoints(double[] points)
		{
			for (int i = 0; i + 1 < points.Length; i += 2)
			{
				double x = points[i];
				points[i] = x * M11 + points[i + 1] * M21 + TX;
				points[i + 1] = x * M12 + points[i + 1] * M22 + TY;
			}
		}

		/// <summary>
		/// Bounding box [llx, lly, urx, ury] of the transformed rectangle.
		/// </summary>
		public double[] TransformRectangle(double x1, double y1, double x2, double y2)
		{
			double[] corners = { x1, y1, x2, y1, x2, y2, x1, y2 };
			TransformPoints(corners);
			double[] box = { corners[0], corners[1], corners[0], corners[1] };
			for (int i = 2; i < 8; i += 2)
			{
				box[0] = Math.Min(box[0], corners[i]);
				box[1] = Math.Min(box[1], corners[i + 1]);
				box[2] = Math.Max(box[2], corners[i]);
				box[3] = Math.Max(box[3], corners[i + 1]);
			}
			return box;
		}

		/// <summary>
		/// Horizontal and vertical scale factors: the lengths of the transformed unit vectors.
		/// </summary>
		internal PdfPoint GetAxisScaleFactors()
		{
			return new PdfPoint(Math.Sqrt(M11 * M11 + M12 * M12), Math.Sqrt(M21 * M21 + M22 * M22));
		}

		/// <summary>
		/// Mean scale factor: the square root of the absolute determinant.
		/// </summary>
		internal double GetScaleFactor()
		{
			return Math.Sqrt(Math.Abs(M11 * M22 - M12 * M21));
		}
	}
}
