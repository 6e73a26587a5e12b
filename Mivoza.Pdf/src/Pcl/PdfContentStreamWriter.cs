using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Static helpers that write PDF content-stream operators to a stream and do the geometry
	/// behind them. Coordinates are in a y-down space unless a method says otherwise.
	/// </summary>
	internal class PdfContentStreamWriter
	{
		/// <summary>
		/// Rotates the point (px, py) about the centre (cx,
		/// cy) by angle degrees and returns it in x/y. The y
		/// difference is taken as centre minus point, so a positive angle turns counter-clockwise
		/// as seen on a y-down page. Example: centre (0,0), point (10,0), angle 90 gives d = 10,
		/// sita = 90, result (0, -10).
		/// </summary>
		internal static void RotatePoint(double cx, double cy, double px, double py, double angle, out double x, out double y)
		{
			x = px;
			y = py;

			double d = Math.Sqrt((px - cx) * (px - cx) + (py - cy) * (py - cy));
			// Atan2 of (centre.y - point.y) measures the angle as if y pointed up. Swapping the
			// operands would reverse the direction of every rotation built on this method.
			double sita = Math.Atan2(cy - py, px - cx) * 180 / Math.PI;
			sita += angle;

			x = cx + d * Math.Cos(sita * Math.PI / 180);
			// The subtraction undoes the y flip taken in the Atan2 above, which keeps the result
			// in the caller's y-down space.
			y = cy - d * Math.Sin(sita * Math.PI / 180);

			return;
		}

		internal static double GetScaleFactor(double[] matrix)
		{
			PdfMatrix a = new PdfMatrix(matrix);
			return a.GetScaleFactor();
		}

		/// <summary>
		/// Builds a 6-number matrix that moves the box rect ([x0, y0, x1, y1]) to the origin
		/// and turns it by the page rotation. Only 0, 90, 180 and 270 are handled; any other value
		/// returns null, so callers must check for it.
		/// </summary>
		internal static double[] GetRotationMatrix(double[] rect, int rotation)
		{
			double[] matrix = null;
			switch (rotation)
			{
				case 0:
					matrix = new double[6] { 1, 0, 0, 1, -rect[0], -rect[1] };
					return matrix;
				case 90:
					matrix = new double[6] { 0, 1, -1, 0, rect[3], -rect[0] };
					return matrix;
				case 180:
					matrix = new double[6] { -1, 0, 0, -1, rect[2], rect[3] };
					return matrix;
				case 270:
					matrix = new double[6] { 0, -1, 1, 0, -rect[1], rect[2] };
					return matrix;
			}

			return matrix;
		}

		/// <summary>
		/// True when any part of the polygon survives clipping against the rectangle. An empty
		/// polygon gives false.
		/// </summary>
		internal static bool IntersectsPolygon(PdfStandardRectangle rectangle, PdfPoint[] polygon)
		{
			PdfPoint[] result = rectangle.ClipPolygon(polygon);
			return result.Length > 0;
		}

		/// <summary>
		/// Clips a polygon to an axis-aligned rectangle, one edge at a time (Sutherland–Hodgman).
		/// bounds[0] is the minimum corner and bounds[1] the maximum. Each pass feeds the
		/// next, so the order only affects where points land in the output, not the clipped shape.
		/// </summary>
		internal static PdfPoint[] ClipPolygon(PdfPoint[] bounds, PdfPoint[] polygon)
		{
			List<PdfPoint> points = new List<PdfPoint>(polygon);
			points = ClipToMaxY(bounds[1].Y, points);
			points = ClipToMaxX(bounds[1].X, points);
			points = ClipToMinY(bounds[0].Y, points);
			points = ClipToMinX(bounds[0].X, points);
			return points.ToArray();
		}

		/// <summary>
		/// Keeps the part of the polygon with Y &lt;= limit. The closing edge from the last point
		/// back to the first is included. A vertex lying exactly on the limit is kept, and only
		/// strict crossings add an intersection, so a point on the line is never added twice.
		/// </summary>
		private static List<PdfPoint> ClipToMaxY(double limit, List<PdfPoint> points)
		{
			List<PdfPoint> result = new List<PdfPoint>();

			for (int i = 0; i < points.Count; i++)
			{
				PdfPoint first = points[i];
				PdfPoint second = (i == points.Count - 1) ? points[0] : points[i + 1];

				if (first.Y <= limit)
					result.Add(first);

				if ((first.Y < limit && second.Y > limit) || (first.Y > limit && second.Y < limit))
				{
					// Vertical segments are handled here because their slope would divide by zero
					// in GetLine.
					if (first.X == second.X)
					{
						result.Add(new PdfPoint(first.X, limit));
						continue;
					}

					PdfPoint point = IntersectHorizontal(limit, first, second);
					result.Add(point);
				}
			}

			return result;
		}

		/// <summary>
		/// Same as ClipToMaxY, but keeps the part with X &lt;= limit.
		/// </summary>
		private static List<PdfPoint> ClipToMaxX(double limit, List<PdfPoint> points)
		{
			List<PdfPoint> result = new List<PdfPoint>();

			for (int i = 0; i < points.Count; i++)
			{
				PdfPoint first = points[i];
				PdfPoint second = (i == points.Count - 1) ? points[0] : points[i + 1];

				if (first.X <= limit)
					result.Add(first);

				if ((first.X < limit && second.X > limit) || (first.X > limit && second.X < limit))
				{
					// A horizontal segment crosses the X limit at its own Y. This branch keeps
					// GetLine from dividing by zero.
					if (first.Y == second.Y)
					{
						result.Add(new PdfPoint(limit, first.Y));
						continue;
					}

					PdfPoint point = IntersectVertical(limit, first, second);
					result.Add(point);
				}
			}
			return result;
		}

		/// <summary>
		/// Keeps the part with Y &gt;= limit. This is the mirror of ClipToMaxY.
		/// </summary>
		private static List<PdfPoint> ClipToMinY(double limit, List<PdfPoint> points)
		{
			List<PdfPoint> result = new List<PdfPoint>();
			for (int i = 0; i < points.Count; i++)
			{
				PdfPoint first = points[i];
				PdfPoint second = (i == points.Count - 1) ? points[0] : points[i + 1];

				if (first.Y >= limit)
					result.Add(first);

				if ((first.Y > limit && second.Y < limit) || (first.Y < limit && second.Y > limit))
				{
					if (first.X == second.X)
					{
						result.Add(new PdfPoint(first.X, limit));
						continue;
					}

					PdfPoint point = IntersectHorizontal(limit, first, second);
					result.Add(point);
				}
			}
			return result;
		}

		/// <summary>
		/// Keeps the part with X &gt;= limit. This is the mirror of ClipToMaxX.
		/// </summary>
		private static List<PdfPoint> ClipToMinX(double limit, List<PdfPoint> points)
		{
			List<PdfPoint> result = new List<PdfPoint>();

			for (int i = 0; i < points.Count; i++)
			{
				PdfPoint first = points[i];
				PdfPoint second = (i == points.Count - 1) ? points[0] : points[i + 1];

				if (first.X >= limit)
					result.Add(first);

				if ((first.X < limit && second.X > limit) || (first.X > limit && second.X < limit))
				{
					if (first.Y == second.Y)
					{
						result.Add(new PdfPoint(limit, first.Y));
						continue;
					}

					PdfPoint point = IntersectVertical(limit, first, second);
					result.Add(point);
				}
			}
			return result;
		}

		/// <summary>
		/// Finds where the segment meets the vertical line x = lineX. Callers pass only
		/// segments with differing X.
		/// </summary>
		private static PdfPoint IntersectVertical(double lineX, PdfPoint start, PdfPoint end)
		{
			double k;
			double setter;
			GetLine(start, end, out k, out setter);

			PdfPoint result = new PdfPoint();
			result.X = lineX;
			result.Y = k * lineX + setter;

			return result;
		}

		/// <summary>
		/// Finds where the segment meets the horizontal line y = lineY. A strict crossing
		/// means the Y values differ, so the slope k is never zero here.
		/// </summary>
		private static PdfPoint IntersectHorizontal(double lineY, PdfPoint start, PdfPoint end)
		{
			double k;
			double setter;
			GetLine(start, end, out k, out setter);

			PdfPoint result = new PdfPoint();
			result.X = (lineY - setter) / k;
			result.Y = lineY;

			return result;
		}

		/// <summary>
		/// Returns the slope and intercept of the line through the two points (y = k*x + b). The
		/// points must have different X.
		/// </summary>
		private static void GetLine(PdfPoint start, PdfPoint end, out double slope, out double intercept)
		{
			slope = (end.Y - start.Y) / (end.X - start.X);
			intercept = (start.Y * end.X - end.Y * start.X) / (end.X - start.X);
		}

		/// <summary>
		/// Approximates an elliptical arc in the box (x, y, w, h) with cubic Béziers. Angles are in
		/// degrees: sweepAngle is the sweep and startAngle is the start. The sweep is split
		/// into equal pieces of at most 90 degrees. Example: a sweep of 200 gives n = 3 and delta ≈
		/// 66.67. Each piece writes 8 numbers: start point, control 1, control 2, end point.
		/// </summary>
		internal static double[] GetArcBeziers(double x, double y, double width, double height, double startAngle, double sweepAngle)
		{
			double delta;
			int n;

			if (Math.Abs(sweepAngle) <= 90)
			{
				delta = sweepAngle;
				n = 1;
			}
			else
			{
				n = (int)Math.Ceiling(Math.Abs(sweepAngle) / 90.0);
				delta = sweepAngle / n;
			}

			double[] result = new double[n * 8];
			double f = width / 2.0;
			double g = height / 2.0;
			// h is half the segment sweep in radians. The handle factor 4/3*(1-cos h)/sin h equals
			// 4/3*tan(delta/4); for delta = 90 that is about 0.5523. A zero sweep makes sin h
			// zero, so c becomes NaN.
			double h = delta * Math.PI / (360.0);
			double c = Math.Abs(4.0 / 3.0 * (1 - Math.Cos(h)) / Math.Sin(h));

			for (int j = 0; j < n; j++)
			{
				double xc = x + width / 2.0;
				double yc = y + height / 2.0;
				double sk = (startAngle + j * delta) * Math.PI / (180.0);
				double ek = (startAngle + (j + 1) * delta) * Math.PI / (180.0);
				double cs = Math.Cos(sk);
				double ce = Math.Cos(ek);
				double ss = Math.Sin(sk);
				double se = Math.Sin(ek);

				#region calculate points

				// A negative sweep runs clockwise, so the tangent handles point the other way.
				// Only the control points change between the two branches.
				if (delta > 0)
				{
					result[8 * j] = xc + f * cs;
					// Y is subtracted so that increasing angles go counter-clockwise on a y-down
					// page.
					result[8 * j + 1] = yc - g * ss;
					result[8 * j + 2] = xc + f * (cs - c * ss);
					result[8 * j + 3] = yc - g * (ss + c * cs);
					result[8 * j + 4] = xc + f * (ce + c * se);
					result[8 * j + 5] = yc - g * (se - c * ce);
					result[8 * j + 6] = xc + f * ce;
					result[8 * j + 7] = yc - g * se;
				}
				else
				{
					result[8 * j] = xc + f * cs;
					result[8 * j + 1] = yc - g * ss;
					result[8 * j + 2] = xc + f * (cs + c * ss);
					result[8 * j + 3] = yc - g * (ss - c * cs);
					result[8 * j + 4] = xc + f * (ce - c * se);
					result[8 * j + 5] = yc - g * (se + c * ce);
					result[8 * j + 6] = xc + f * ce;
					result[8 * j + 7] = yc - g * se;
				}

				#endregion calculate points
			}
			return result;
		}

		/// <summary>
		/// Writes a translation plus a y-flip (and a quarter turn for 90/270) so later drawing can
		/// use y-down coordinates. The box edges llx, lly, urx,
		/// ury are used as x0, y0, x1, y1. Each rotation picks a different corner as the
		/// new origin. A rotation other than 0, ±90, 180 or 270 writes nothing.
		/// </summary>
		internal static void WriteYDownTransform(Stream stream, double llx, double lly, double urx, double ury, int rotation)
		{
			if (rotation == 0)
			{
				ContentStreamWriter.WriteString(stream, "1 0 0 1 ");
				ContentStreamWriter.WriteNumbers(stream, new double[] { llx, ury });
				ContentStreamWriter.WriteString(stream, "cm\n");

				// This flip must come after the translation. The cm operator multiplies onto the
				// current matrix, so swapping the two would mirror the offset.
				ContentStreamWriter.WriteString(stream, "1 0 0 -1 0 0 cm\n");
			}
			else if (rotation == 90)
			{
				ContentStreamWriter.WriteString(stream, "1 0 0 1 ");
				ContentStreamWriter.WriteNumbers(stream, new double[] { llx, lly });
				ContentStreamWriter.WriteString(stream, "cm\n");

				ContentStreamWriter.WriteString(stream, "0 1 -1 0 0 0 cm\n");

				ContentStreamWriter.WriteString(stream, "1 0 0 -1 0 0 cm\n");
			}
			else if (rotation == 180)
			{
				ContentStreamWriter.WriteString(stream, "1 0 0 1 ");
				ContentStreamWriter.WriteNumbers(stream, new double[] { urx, lly });
				ContentStreamWriter.WriteString(stream, "cm\n");

				// For 180 the horizontal mirror combined with the chosen corner already gives the
				// y-down orientation, so no separate flip is written.
				ContentStreamWriter.WriteString(stream, "-1 0 0 1 0 0 cm\n");
			}
			else if (rotation == 270 || rotation == -90)
			{
				ContentStreamWriter.WriteString(stream, "1 0 0 1 ");
				ContentStreamWriter.WriteNumbers(stream, new double[] { urx, ury });
				ContentStreamWriter.WriteString(stream, "cm\n");

				ContentStreamWriter.WriteString(stream, "0 -1 1 0 0 0 cm\n");

				ContentStreamWriter.WriteString(stream, "1 0 0 -1 0 0 cm\n");
			}
		}

		internal static void SetLineWidth(Stream stream, double width)
		{
			ContentStreamWriter.WriteNumbers(stream, new double[] { width });
			ContentStreamWriter.WriteString(stream, "w\n");
		}

		internal static void SetMiterLimit(Stream stream, double miterLimit)
		{
			ContentStreamWriter.WriteNumbers(stream, new double[] { miterLimit });
			ContentStreamWriter.WriteString(stream, "M\n");
		}

		internal static void SetLineCap(Stream stream, int lineCap)
		{
			ContentStreamWriter.WriteNumbers(stream, new double[] { lineCap });
			ContentStreamWriter.WriteString(stream, "J\n");
		}

		internal static void SetLineJoin(Stream stream, int lineJoin)
		{
			ContentStreamWriter.WriteNumbers(stream, new double[] { lineJoin });
			ContentStreamWriter.WriteString(stream, "j\n");
		}

		/// <summary>
		/// A null dash array writes "[] 0 d", which resets to a solid line. Otherwise the array and
		/// the phase are written.
		/// </summary>
		internal static void SetDashPattern(Stream stream, double[] dashPattern, double dashPhase)
		{
			if (dashPattern == null)
				ContentStreamWriter.WriteString(stream, "[] 0 d\n");
			else
			{
				ContentStreamWriter.WriteString(stream, "[");
				ContentStreamWriter.WriteNumbers(stream, dashPattern);
				ContentStreamWriter.WriteString(stream, "] ");
				ContentStreamWriter.WriteNumbers(stream, new double[] { dashPhase });
				ContentStreamWriter.WriteString(stream, "d\n");
			}
		}

		/// <summary>
		/// Concatenates the matrix onto the current one. This does not replace it, so nested calls
		/// compose.
		/// </summary>
		internal static void ConcatenateMatrix(Stream stream, double a, double b, double c, double d, double e, double f)
		{
			ContentStreamWriter.WriteNumbers(stream, new double[] { a, b, c, d, e, f });
			ContentStreamWriter.WriteString(stream, "cm\n");
		}

		internal static void SetGraphicsState(Stream stream, string name)
		{
			ContentStreamWriter.WriteString(stream, name);
			ContentStreamWriter.WriteString(stream, " gs\n");
		}

		internal static void SaveGraphicsState(Stream stream)
		{
			ContentStreamWriter.WriteString(stream, "q\n");
		}

		internal static void RestoreGraphicsState(Stream stream)
		{
			ContentStreamWriter.WriteString(stream, "Q\n");
		}

		/// <summary>
		/// The clip takes effect with "n", which also ends the path without painting it. Use this
		/// after building a clip path.
		/// </summary>
		internal static void SetClipNonZero(Stream stream)
		{
			ContentStreamWriter.WriteString(stream, "W\nn\n");
		}

		/// <summary>
		/// Same as SetClipNonZero, but with the even-odd clipping rule.
		/// </summary>
		internal static void SetClipEvenOdd(Stream stream)
		{
			ContentStreamWriter.WriteString(stream, "W*\nn\n");
		}

		internal static void SetStrokeColorSpace(Stream stream, string name)
		{
			ContentStreamWriter.WriteString(stream, name);
			ContentStreamWriter.WriteString(stream, " CS\n");
		}

		internal static void SetFillColorSpace(Stream stream, string name)
		{
			ContentStreamWriter.WriteString(stream, name);
			ContentStreamWriter.WriteString(stream, " cs\n");
		}

		/// <summary>
		/// Writes the colour components followed by the operator text the colour space supplies for
		/// stroking. The two int arguments are passed on to the number writer.
		/// </summary>
		internal static void SetStrokeColor(Stream stream, PdfColorSpace colorSpace, double[] components, int offset, int count)
		{
			ContentStreamWriter.WriteNumbers(stream, components, offset, count);
			ContentStreamWriter.WriteString(stream, colorSpace.StrokeOperator + "\n");
		}

		/// <summary>
		/// For pattern colours: the components are optional and the pattern name follows them. A
		/// null for either one leaves it out, and SCN is always written.
		/// </summary>
		internal static void SetStrokeColorN(Stream stream, PdfColorSpace colorSpace, string patternName, double[] components, int offset, int count)
		{
			if (components != null)
				ContentStreamWriter.WriteNumbers(stream, components, offset, count);
			if (patternName != null)
				ContentStreamWriter.WriteString(stream, patternName + " ");

			ContentStreamWriter.WriteString(stream, "SCN\n");
		}

		internal static void SetFillColor(Stream stream, PdfColorSpace colorSpace, double[] components, int offset, int count)
		{
			ContentStreamWriter.WriteNumbers(stream, components, offset, count);
			ContentStreamWriter.WriteString(stream, colorSpace.FillOperator + "\n");
		}

		/// <summary>
		/// Fill counterpart of SetStrokeColorN, ending with scn.
		/// </summary>
		internal static void SetFillColorN(Stream stream, PdfColorSpace colorSpace, string patternName, double[] components, int offset, int count)
		{
			if (components != null)
				ContentStreamWriter.WriteNumbers(stream, components, offset, count);
			if (patternName != null)
				ContentStreamWriter.WriteString(stream, patternName + " ");

			ContentStreamWriter.WriteString(stream, "scn\n");
		}

		internal static void Stroke(Stream stream)
		{
			ContentStreamWriter.WriteString(stream, "S\n");
		}

		internal static void Fill(Stream stream)
		{
			ContentStreamWriter.WriteString(stream, "f\n");
		}

		internal static void FillEvenOdd(Stream stream)
		{
			ContentStreamWriter.WriteString(stream, "f*\n");
		}

		internal static void FillStroke(Stream stream)
		{
			ContentStreamWriter.WriteString(stream, "B\n");
		}

		internal static void FillEvenOddStroke(Stream stream)
		{
			ContentStreamWriter.WriteString(stream, "B*\n");
		}

		internal static void EndPath(Stream stream)
		{
			ContentStreamWriter.WriteString(stream, "n\n");
		}

		internal static void PaintShading(Stream stream, string name)
		{
			ContentStreamWriter.WriteString(stream, name);
			ContentStreamWriter.WriteString(stream, " sh\n");
		}

		internal static void ClosePath(Stream stream)
		{
			ContentStreamWriter.WriteString(stream, "h\n");
		}

		internal static void MoveTo(Stream stream, double x, double y)
		{
			ContentStreamWriter.WriteNumbers(stream, new double[] { x, y });
			ContentStreamWriter.WriteString(stream, "m\n");
		}

		internal static void LineTo(Stream stream, double x, double y)
		{
			ContentStreamWriter.WriteNumbers(stream, new double[] { x, y });
			ContentStreamWriter.WriteString(stream, "l\n");
		}

		internal static void CurveTo(Stream stream, double x1, double y1, double x2, double y2, double x3, double y3)
		{
			ContentStreamWriter.WriteNumbers(stream, new double[] { x1, y1, x2, y2, x3, y3 });
			ContentStreamWriter.WriteString(stream, "c\n");
		}

		internal static void VCurveTo(Stream stream, double x2, double y2, double x3, double y3)
		{
			ContentStreamWriter.WriteNumbers(stream, new double[] { x2, y2, x3, y3 });
			ContentStreamWriter.WriteString(stream, "v\n");
		}

		internal static void YCurveTo(Stream stream, double x1, double y1, double x3, double y3)
		{
			ContentStreamWriter.WriteNumbers(stream, new double[] { x1, y1, x3, y3 });
			ContentStreamWriter.WriteString(stream, "y\n");
		}

		/// <summary>
		/// A single straight segment: moveto at the first point, lineto at the second. It is not
		/// stroked here.
		/// </summary>
		internal static void Line(Stream stream, double x1, double y1, double x2, double y2)
		{
			MoveTo(stream, x1, y1);
			LineTo(stream, x2, y2);
		}

		/// <summary>
		/// A rectangle at (x, y) with width width and height height, turned by
		/// rotation degrees about its first corner. It is written as a closed path because the
		/// re specifier cannot carry rotation.
		/// </summary>
		internal static void RotatedRectangle(Stream stream, double x, double y, double width, double height, double rotation)
		{
			double c1x, c1y, c2x, c2y, c3x, c3y;
			RotatePoint(x, y, x + width, y, rotation, out c1x, out c1y);
			RotatePoint(x, y, x + width, y + height, rotation, out c2x, out c2y);
			RotatePoint(x, y, x, y + height, rotation, out c3x, out c3y);

			MoveTo(stream, x, y);
			LineTo(stream, c1x, c1y);
			LineTo(stream, c2x, c2y);
			LineTo(stream, c3x, c3y);
			ClosePath(stream);
		}

		/// <summary>
		/// A rectangle with cut corners drawn with "y" curves. Each corner point is the shared
		/// control point, and ellipseWidth and ellipseHeight set how far the cut reaches along each edge
		/// (half of each on either side). Every point is then rotated by rotation about
		/// (x, y). All points are computed before rotating, because the rotation overwrites them in
		/// place.
		/// </summary>
		internal static void ChamferedRectangle(Stream stream, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight, double rotation)
		{
			double c1x = x, c1y = y, c2x, c2y, c4y, c3x, c3y, c4x;

			c2x = x + width;
			c2y = y;

			c3x = x + width;
			c3y = y + height;

			c4x = x;
			c4y = y + height;

			double d1x = c1x + ellipseWidth / 2.0;
			double d1y = c1y;

			double d2x = c2x - ellipseWidth / 2.0;
			double d2y = c2y;

			double d3x = c2x;
			double d3y = c2y + ellipseHeight / 2.0;

			double d4x = c3x;
			double d4y = c3y - ellipseHeight / 2.0;

			double d3x_1 = c3x - ellipseWidth / 2.0;
			double d3y_1 = c3y;

			double d4x_1 = c4x + ellipseWidth / 2.0;
			double d4y_1 = c4y;

			double d4x_2 = c4x;
			double d4y_2 = c4y - ellipseHeight / 2.0;

			double d1x_2 = c1x;
			double d1y_2 = c1y + ellipseHeight / 2.0;

			RotatePoint(x, y, c2x, c2y, rotation, out c2x, out c2y);
			RotatePoint(x, y, c3x, c3y, rotation, out c3x, out c3y);
			RotatePoint(x, y, c4x, c4y, rotation, out c4x, out c4y);
			RotatePoint(x, y, d1x, d1y, rotation, out d1x, out d1y);
			RotatePoint(x, y, d2x, d2y, rotation, out d2x, out d2y);
			RotatePoint(x, y, d3x, d3y, rotation, out d3x, out d3y);
			RotatePoint(x, y, d4x, d4y, rotation, out d4x, out d4y);
			RotatePoint(x, y, d3x_1, d3y_1, rotation, out d3x_1, out d3y_1);
			RotatePoint(x, y, d4x_1, d4y_1, rotation, out d4x_1, out d4y_1);
			RotatePoint(x, y, d4x_2, d4y_2, rotation, out d4x_2, out d4y_2);
			RotatePoint(x, y, d1x_2, d1y_2, rotation, out d1x_2, out d1y_2);

			MoveTo(stream, d1x, d1y);
			LineTo(stream, d2x, d2y);
			YCurveTo(stream, c2x, c2y, d3x, d3y);
			LineTo(stream, d4x, d4y);
			YCurveTo(stream, c3x, c3y, d3x_1, d3y_1);
			LineTo(stream, d4x_1, d4y_1);
			YCurveTo(stream, c4x, c4y, d4x_2, d4y_2);
			LineTo(stream, d1x_2, d1y_2);
			// The last curve returns to d1 through the unrotated start corner (x, y), which is
			// also the rotation centre, so it needs no mapping.
			YCurveTo(stream, x, y, d1x, d1y);
		}

		/// <summary>
		/// A rounded rectangle. ellipseWidth and ellipseHeight are the corner sizes, halved to the x and
		/// y radii. k = 0.55 is the quarter-circle Bézier handle factor. The path is rotated by
		/// rotation about (x, y) and is left open; callers close or paint it.
		/// </summary>
		internal static void RoundedRectangle(Stream stream, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight, double rotation)
		{
			// 0.55 approximates 4/3*(sqrt 2 - 1) ≈ 0.5523. A larger value makes the corners bulge.
			double k = 0.55;
			double brad = ellipseWidth / 2;
			double art = ellipseHeight / 2;

			#region calculate points

			double d1x, d1y, d2x, d2y, d3x, d3y, d4x, d4y, d3x_1, d3y_1, d4x_1, d4y_1, d3x_2,
				   d3y_2, d4x_2, d4y_2, d3x_3, d3y_3, d4x_3, d4y_3;

			d1x = x + brad;
			d1y = y;

			d2x = x + width - brad;
			d2y = y;

			d3x = x + width - brad + k * brad;
			d3y = y;

			d4x = x + width;
			d4y = y + art - k * art;

			d3x_1 = x + width;
			d3y_1 = y + art;

			d4x_1 = x + width;
			d4y_1 = y + height - art;

			d3x_2 = x + width;
			d3y_2 = y + height - art + k * art;

			d4x_2 = x + width - brad + k * brad;
			d4y_2 = y + height;

			d3x_3 = x + width - brad;
			d3y_3 = y + height;

			d4x_3 = x + brad;
			d4y_3 = y + height;

			double d4x_4, d4y_4, d3x_4, d3y_4, d4x_5, d4y_5, d3x_5, d3y_5, d3x_6, d3y_6, d4x_6,
				   d4y_6, d4x_7, d4y_7;

			d3x_4 = x + brad - k * brad;
			d3y_4 = y + height;

			d4x_4 = x;
			d4y_4 = y + height - art + k * art;

			d4x_5 = x;
			d4y_5 = y + height - art;

			d3x_5 = x;
			d3y_5 = y + art;

			d4x_6 = x;
			d4y_6 = y + art - k * art;

			d3x_6 = x + brad - k * brad;
			d3y_6 = y;

			d4x_7 = x + brad;
			d4y_7 = y;

			#endregion calculate points

			#region Map coordinates

			RotatePoint(x, y, d1x, d1y, rotation, out d1x, out d1y);
			RotatePoint(x, y, d2x, d2y, rotation, out d2x, out d2y);
			RotatePoint(x, y, d3x, d3y, rotation, out d3x, out d3y);
			RotatePoint(x, y, d4x, d4y, rotation, out d4x, out d4y);
			RotatePoint(x, y, d3x_1, d3y_1, rotation, out d3x_1, out d3y_1);
			RotatePoint(x, y, d4x_1, d4y_1, rotation, out d4x_1, out d4y_1);
			RotatePoint(x, y, d3x_2, d3y_2, rotation, out d3x_2, out d3y_2);
			RotatePoint(x, y, d4x_2, d4y_2, rotation, out d4x_2, out d4y_2);
			RotatePoint(x, y, d3x_3, d3y_3, rotation, out d3x_3, out d3y_3);
			RotatePoint(x, y, d4x_3, d4y_3, rotation, out d4x_3, out d4y_3);

			RotatePoint(x, y, d3x_4, d3y_4, rotation, out d3x_4, out d3y_4);
			RotatePoint(x, y, d4x_4, d4y_4, rotation, out d4x_4, out d4y_4);
			RotatePoint(x, y, d4x_5, d4y_5, rotation, out d4x_5, out d4y_5);
			RotatePoint(x, y, d3x_5, d3y_5, rotation, out d3x_5, out d3y_5);
			RotatePoint(x, y, d4x_6, d4y_6, rotation, out d4x_6, out d4y_6);
			RotatePoint(x, y, d3x_6, d3y_6, rotation, out d3x_6, out d3y_6);
			RotatePoint(x, y, d4x_7, d4y_7, rotation, out d4x_7, out d4y_7);

			#endregion Map coordinates

			MoveTo(stream, d1x, d1y);
			LineTo(stream, d2x, d2y);
			CurveTo(stream, d3x, d3y, d4x, d4y, d3x_1, d3y_1);
			LineTo(stream, d4x_1, d4y_1);
			CurveTo(stream, d3x_2, d3y_2, d4x_2, d4y_2, d3x_3, d3y_3);
			LineTo(stream, d4x_3, d4y_3);
			CurveTo(stream, d3x_4, d3y_4, d4x_4, d4y_4, d4x_5, d4y_5);
			LineTo(stream, d3x_5, d3y_5);
			CurveTo(stream, d4x_6, d4y_6, d3x_6, d3y_6, d4x_7, d4y_7);
		}

		/// <summary>
		/// Polygon from flat x,y pairs: moveto the first pair, lineto the rest, then close. The
		/// array needs an even length of at least 2, or the indexing fails.
		/// </summary>
		internal static void Polygon(Stream stream, double[] points)
		{
			MoveTo(stream, points[0], points[1]);
			for (int i = 2; i < points.Length; i += 2)
				LineTo(stream, points[i], points[i + 1]);
			ClosePath(stream);
		}

		/// <summary>
		/// Writes each polygon as its own closed subpath in one path, so even-odd fills can cut
		/// holes.
		/// </summary>
		internal static void Polygons(Stream stream, double[][] polygons)
		{
			for (int i = 0; i < polygons.Length; i++)
				Polygon(stream, polygons[i]);
		}

		/// <summary>
		/// A full ellipse in the box (x, y, w, h) from four Bézier quarters with handle factor
		/// 0.55. It starts at the right middle and is rotated by rotation about (x, y). The
		/// path is not closed with "h".
		/// </summary>
		internal static void Ellipse(Stream stream, double x, double y, double width, double height, double rotation)
		{
			double k = 0.55;
			double arc = width / 2;
			double brc = height / 2;

			#region calculate points

			double c1x, c1y, c2x, c2y, c3x, c3y, c4x, c4y;

			c1x = x + width;
			c1y = y + brc;
			c2x = x + width;
			c2y = y + brc + k * brc;
			c3x = x + arc + k * arc;
			c3y = y + height;
			c4x = x + arc;
			c4y = y + height;

			double d2x, d2y, d3x, d3y, d4x, d4y, d1x_1, d1y_1, d2x_1, d2y_1, d3x_1, d3y_1,
				   d4x_1, d4y_1, d1x_2, d1y_2, d2x_2, d2y_2;

			d2x = x + arc - k * arc;
			d2y = y + height;
			d3x = x;
			d3y = y + brc + k * brc;
			d4x = x;
			d4y = y + brc;
			d1x_1 = x;
			d1y_1 = y + brc - k * brc;
			d2x_1 = x + arc - k * arc;
			d2y_1 = y;
			d3x_1 = x + arc;
			d3y_1 = y;
			d4x_1 = x + arc + k * arc;
			d4y_1 = y;
			d1x_2 = x + width;
			d1y_2 = y + brc - k * brc;
			d2x_2 = x + width;
			d2y_2 = y + brc;

			#endregion calculate points

			#region Map coordinates

			RotatePoint(x, y, c1x, c1y, rotation, out c1x, out c1y);
			RotatePoint(x, y, c2x, c2y, rotation, out c2x, out c2y);
			RotatePoint(x, y, c3x, c3y, rotation, out c3x, out c3y);
			RotatePoint(x, y, c4x, c4y, rotation, out c4x, out c4y);
			RotatePoint(x, y, d2x, d2y, rotation, out d2x, out d2y);
			RotatePoint(x, y, d3x, d3y, rotation, out d3x, out d3y);
			RotatePoint(x, y, d4x, d4y, rotation, out d4x, out d4y);
			RotatePoint(x, y, d1x_1, d1y_1, rotation, out d1x_1, out d1y_1);
			RotatePoint(x, y, d2x_1, d2y_1, rotation, out d2x_1, out d2y_1);
			RotatePoint(x, y, d3x_1, d3y_1, rotation, out d3x_1, out d3y_1);
			RotatePoint(x, y, d4x_1, d4y_1, rotation, out d4x_1, out d4y_1);
			RotatePoint(x, y, d1x_2, d1y_2, rotation, out d1x_2, out d1y_2);
			RotatePoint(x, y, d2x_2, d2y_2, rotation, out d2x_2, out d2y_2);

			#endregion Map coordinates

			MoveTo(stream, c1x, c1y);
			CurveTo(stream, c2x, c2y, c3x, c3y, c4x, c4y);
			CurveTo(stream, d2x, d2y, d3x, d3y, d4x, d4y);
			CurveTo(stream, d1x_1, d1y_1, d2x_1, d2y_1, d3x_1, d3y_1);
			CurveTo(stream, d4x_1, d4y_1, d1x_2, d1y_2, d2x_2, d2y_2);
		}

		/// <summary>
		/// Elliptical arc with the same split rule as GetArcBeziers. arcType chooses the
		/// shape: 0 gives an open arc, 1 a pie (the centre, a line to the arc start, then a close),
		/// and 2 a chord (the arc closed straight back). Any other value writes no moveto, so the
		/// curves continue the current path.
		/// </summary>
		internal static void Arc(Stream stream, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation, int arcType)
		{
			double delta;
			int n;

			#region calculate split count

			if (Math.Abs(sweepAngle) <= 90)
			{
				delta = sweepAngle;
				n = 1;
			}
			else
			{
				// The sweep is a double, so the division is exact before Ceiling. For example, 91
				// gives n = 2.
				n = (int)Math.Ceiling(Math.Abs(sweepAngle) / 90);
				delta = sweepAngle / n;
			}

			#endregion calculate split count

			double arc = width / 2;
			double brc = height / 2;
			double theta = delta * Math.PI / (360);
			double c = Math.Abs(4.0 / 3.0 * (1 - Math.Cos(theta)) / Math.Sin(theta));
			bool first = true;

			for (int j = 0; j < n; j++)
			{
				var xc = x + width / 2;
				var yc = y + height / 2;
				var sin = (startAngle + j * delta) * Math.PI / (180);
				var ein = (startAngle + (j + 1) * delta) * Math.PI / (180);
				var cs = Math.Cos(sin);
				var ce = Math.Cos(ein);
				var ss = Math.Sin(sin);
				var se = Math.Sin(ein);

				#region calculate points

				double d1x, d1y, d2x, d2y, d3x, d3y, d4x, d4y;

				if (delta > 0)
				{
					d1x = xc + arc * cs;
					d1y = yc - brc * ss;
					d2x = xc + arc * (cs - c * ss);
					d2y = yc - brc * (ss + c * cs);
					d3x = xc + arc * (ce + c * se);
					d3y = yc - brc * (se - c * ce);
					d4x = xc + arc * ce;
					d4y = yc - brc * se;
				}
				else
				{
					d1x = xc + arc * cs;
					d1y = yc - brc * ss;
					d2x = xc + arc * (cs + c * ss);
					d2y = yc - brc * (ss - c * cs);
					d3x = xc + arc * (ce - c * se);
					d3y = yc - brc * (se + c * ce);
					d4x = xc + arc * ce;
					d4y = yc - brc * se;
				}

				double[] point = new double[8] { d1x, d1y, d2x, d2y, d3x, d3y, d4x, d4y };

				#endregion calculate points

				#region Map coordinates

				// The centre is rotated only for the pie start. The arc points are computed around
				// the unrotated centre and rotated afterwards.
				RotatePoint(x, y, xc, yc, rotation, out xc, out yc);
				RotatePoint(x, y, point[0], point[1], rotation, out point[0], out point[1]);
				RotatePoint(x, y, point[2], point[3], rotation, out point[2], out point[3]);
				RotatePoint(x, y, point[4], point[5], rotation, out point[4], out point[5]);
				RotatePoint(x, y, point[6], point[7], rotation, out point[6], out point[7]);

				#endregion Map coordinates

				if (first)
				{
					switch (arcType)
					{
						case 0:
						case 2:
							MoveTo(stream, point[0], point[1]);
							break;

						case 1:
							MoveTo(stream, xc, yc);
							LineTo(stream, point[0], point[1]);
							break;
					}

					first = false;
				}

				CurveTo(stream, point[2], point[3], point[4], point[5], point[6], point[7]);
			}

			if (arcType == 1 || arcType == 2)
				ClosePath(stream);
		}

		internal static void Bezier(Stream stream, double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
		{
			MoveTo(stream, x1, y1);
			CurveTo(stream, x2, y2, x3, y3, x4, y4);
		}

		/// <summary>
		/// Path from a moveto pair followed by groups of six curve numbers, then closed. The length
		/// must be 2 + 6k.
		/// </summary>
		internal static void ClosedBezierPath(Stream stream, double[] points)
		{
			MoveTo(stream, points[0], points[1]);
			for (int i = 2; i < points.Length; i += 6)
				CurveTo(stream, points[i], points[i + 1], points[i + 2], points[i + 3], points[i + 4], points[i + 5]);
			ClosePath(stream);
		}

		/// <summary>
		/// Places an XObject: saves state, then writes a rotation by rotation degrees about an
		/// anchor, then a scale, then Do, then restores. flipY and flipX are ±1 flip
		/// factors on the height and width. A value of -1 moves the anchor so the flipped image
		/// stays in its box.
		/// </summary>
		internal static void DrawXObject(Stream stream, string name, double x, double y, double width, double height, double rotation, double scaleX, double scaleY, int flipY, int flipX)
		{
			rotation = -rotation;
			// cv holds the sine and sv the cosine. The matrix below relies on that order.
			double cv = Math.Sin(Math.PI * rotation / 180);
			double sv = Math.Cos(Math.PI * rotation / 180);
			double xt = x - height * cv;
			double yt = y + height * sv;

			// If both flags are -1, the anchor is the rotated far corner along the width. If only
			// flipY is -1, the anchor is the unrotated (x, y). If only flipX is -1,
			// the anchor is the rotated corner opposite (x, y). Otherwise the default offset by
			// height from above is kept.
			if (flipY == -1 && flipX == -1)
				RotatePoint(x, y, x + width, y, -rotation, out xt, out yt);
			else if (flipY == -1)
			{
				xt = x;
				yt = y;
			}
			else if (flipX == -1)
				RotatePoint(x, y, x + width, y + height, -rotation, out xt, out yt);

			ContentStreamWriter.WriteString(stream, "q\n");
			ContentStreamWriter.WriteNumbers(stream, new double[] { sv, cv, -cv, sv, xt, yt });
			ContentStreamWriter.WriteString(stream, "cm\n");
			// The height is negated so the image is upright under the y-down page matrix.
			ContentStreamWriter.WriteNumbers(stream, new double[] { scaleX * flipX, 0, 0, -scaleY * flipY, 0, 0 });
			ContentStreamWriter.WriteString(stream, "cm\n");

			ContentStreamWriter.WriteString(stream, name + " Do\nQ\n");
		}

		/// <summary>
		/// One whole text object: begins it, sets the matrix and mode, sets the font, shows the
		/// glyph bytes, and ends it. The calls must stay in this order.
		/// </summary>
		internal static void DrawText(Stream stream, byte[] text, string fontName, double fontSize, int renderingMode, double x, double y, double rotation)
		{
			BeginText(stream, renderingMode, x, y, rotation);
			SetTextFontAndSize(stream, fontName, fontSize);
			ShowTextArray(stream, text);
			EndText(stream);
		}

		/// <summary>
		/// Opens a text object (BT) with a rotated text matrix. The -x term mirrors y so glyphs
		/// stand upright under the flipped page matrix. The caller must close it with
		/// EndText.
		/// </summary>
		internal static void BeginText(Stream stream, int renderingMode, double originX, double originY, double rotation)
		{
			rotation = -rotation;
			var angle = rotation;
			var y = Math.Sin(Math.PI * angle / 180);
			var x = Math.Cos(Math.PI * angle / 180);

			ContentStreamWriter.WriteString(stream, "BT\n");
			ContentStreamWriter.WriteNumbers(stream, new double[] { x, y, y, -x, originX, originY });
			ContentStreamWriter.WriteString(stream, "Tm\n");
			ContentStreamWriter.WriteString(stream, renderingMode + " Tr\n");
		}

		internal static void SetTextRendering(Stream stream, int renderingMode)
		{
			ContentStreamWriter.WriteIntegers(stream, new long[] { renderingMode });
			ContentStreamWriter.WriteString(stream, "Tr\n");
		}

		/// <summary>
		/// The bytes are written unchanged inside the brackets. They must already be valid TJ array
		/// contents (strings and kerning numbers).
		/// </summary>
		internal static void ShowTextArray(Stream stream, byte[] textArray)
		{
			stream.WriteByte((byte)'[');
			stream.Write(textArray, 0, textArray.Length);
			ContentStreamWriter.WriteString(stream, "] TJ\n");
		}

		internal static void SetWordSpacing(Stream stream, double wordSpacing)
		{
			ContentStreamWriter.WriteNumbers(stream, new double[] { wordSpacing });
			ContentStreamWriter.WriteString(stream, "Tw\n");
		}

		internal static void MoveTextPosition(Stream stream, double tx, double ty)
		{
			ContentStreamWriter.WriteNumbers(stream, new double[] { tx, ty });
			ContentStreamWriter.WriteString(stream, "Td\n");
		}

		internal static void SetTextFontAndSize(Stream stream, string fontName, double fontSize)
		{
			ContentStreamWriter.WriteString(stream, fontName + " ");
			ContentStreamWriter.WriteNumbers(stream, new double[] { fontSize });
			ContentStreamWriter.WriteString(stream, "Tf\n");
		}

		internal static void EndText(Stream stream)
		{
			ContentStreamWriter.WriteString(stream, "ET\n");
		}

		internal static void SetCharacterSpacing(Stream stream, double characterSpacing)
		{
			ContentStreamWriter.WriteNumbers(stream, new double[] { characterSpacing });
			ContentStreamWriter.WriteString(stream, "Tc\n");
		}

		internal static void SetTextHorizontalScaling(Stream stream, double horizontalScaling)
		{
			ContentStreamWriter.WriteNumbers(stream, new double[] { horizontalScaling });
			ContentStreamWriter.WriteString(stream, "Tz\n");
		}

		internal static void BeginMarkedContent(Stream stream, string tagName)
		{
			// The tag is passed on with a flag telling whether it already starts with "/".
			string tag = PdfUtils.EscapeName(tagName, tagName.StartsWith("/") == true);
			ContentStreamWriter.WriteString(stream, tag + " BMC\n");
		}

		/// <summary>
		/// Marked content with a property dictionary written inline in the stream, then BDC. It
		/// must be paired with EndMarkedContent.
		/// </summary>
		internal static void BeginMarkedContent(Stream stream, string tagName, PdfCosDictionary properties)
		{
			string tag = PdfUtils.EscapeName(tagName, tagName.StartsWith("/") == true);
			ContentStreamWriter.WriteString(stream, tag + " ");

			SaveContext selectionTable = new SaveContext(0, stream, new NullSecurityHandler(), false);
			properties.WriteTo(selectionTable, 0L);
			ContentStreamWriter.WriteString(stream, " BDC\n");
		}

		/// <summary>
		/// Optional-content marked section. name must be a property name from the page
		/// resources. It must be paired with EndMarkedContent.
		/// </summary>
		internal static void BeginOptionalContent(Stream stream, string name)
		{
			ContentStreamWriter.WriteString(stream, "/OC " + name + " BDC\n");
		}

		internal static void EndMarkedContent(Stream stream)
		{
			ContentStreamWriter.WriteString(stream, "EMC\n");
		}
	}
}
