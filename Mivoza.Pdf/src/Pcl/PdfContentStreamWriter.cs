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
		internal static void RotatePoint(double rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, out double childMessage, out double valuesID)
		{
			childMessage = keywordsMap;
			valuesID = filterToken;

			double d = Math.Sqrt((keywordsMap - rootCaption) * (keywordsMap - rootCaption) + (filterToken - generatorHeader) * (filterToken - generatorHeader));
			// Atan2 of (centre.y - point.y) measures the angle as if y pointed up. Swapping the
			// operands would reverse the direction of every rotation built on this method.
			double sita = Math.Atan2(generatorHeader - filterToken, keywordsMap - rootCaption) * 180 / Math.PI;
			sita += activeOutput;

			childMessage = rootCaption + d * Math.Cos(sita * Math.PI / 180);
			// The subtraction undoes the y flip taken in the Atan2 above, which keeps the result
			// in the caller's y-down space.
			valuesID = generatorHeader - d * Math.Sin(sita * Math.PI / 180);

			return;
		}

		internal static double GetScaleFactor(double[] rootCaption)
		{
			PdfMatrix a = new PdfMatrix(rootCaption);
			return a.ProcessProject();
		}

		/// <summary>
		/// Builds a 6-number matrix that moves the box rect ([x0, y0, x1, y1]) to the origin
		/// and turns it by the page rotation. Only 0, 90, 180 and 270 are handled; any other value
		/// returns null, so callers must check for it.
		/// </summary>
		internal static double[] GetRotationMatrix(double[] rootCaption, int generatorHeader)
		{
			double[] matrix = null;
			switch (generatorHeader)
			{
				case 0:
					matrix = new double[6] { 1, 0, 0, 1, -rootCaption[0], -rootCaption[1] };
					return matrix;
				case 90:
					matrix = new double[6] { 0, 1, -1, 0, rootCaption[3], -rootCaption[0] };
					return matrix;
				case 180:
					matrix = new double[6] { -1, 0, 0, -1, rootCaption[2], rootCaption[3] };
					return matrix;
				case 270:
					matrix = new double[6] { 0, -1, 1, 0, -rootCaption[1], rootCaption[2] };
					return matrix;
			}

			return matrix;
		}

		/// <summary>
		/// True when any part of the polygon survives clipping against the rectangle. An empty
		/// polygon gives false.
		/// </summary>
		internal static bool IntersectsPolygon(PdfStandardRectangle rootCaption, PdfPoint[] generatorHeader)
		{
			PdfPoint[] result = rootCaption.AttachOptions(generatorHeader);
			return result.Length > 0;
		}

		/// <summary>
		/// Clips a polygon to an axis-aligned rectangle, one edge at a time (Sutherland–Hodgman).
		/// bounds[0] is the minimum corner and bounds[1] the maximum. Each pass feeds the
		/// next, so the order only affects where points land in the output, not the clipped shape.
		/// </summary>
		internal static PdfPoint[] ClipPolygon(PdfPoint[] rootCaption, PdfPoint[] generatorHeader)
		{
			List<PdfPoint> points = new List<PdfPoint>(generatorHeader);
			points = ClipToMaxY(rootCaption[1].Y, points);
			points = ClipToMaxX(rootCaption[1].X, points);
			points = ClipToMinY(rootCaption[0].Y, points);
			points = ClipToMinX(rootCaption[0].X, points);
			return points.ToArray();
		}

		/// <summary>
		/// Keeps the part of the polygon with Y &lt;= limit. The closing edge from the last point
		/// back to the first is included. A vertex lying exactly on the limit is kept, and only
		/// strict crossings add an intersection, so a point on the line is never added twice.
		/// </summary>
		private static List<PdfPoint> ClipToMaxY(double rootCaption, List<PdfPoint> generatorHeader)
		{
			List<PdfPoint> result = new List<PdfPoint>();

			for (int i = 0; i < generatorHeader.Count; i++)
			{
				PdfPoint first = generatorHeader[i];
				PdfPoint second = (i == generatorHeader.Count - 1) ? generatorHeader[0] : generatorHeader[i + 1];

				if (first.Y <= rootCaption)
					result.Add(first);

				if ((first.Y < rootCaption && second.Y > rootCaption) || (first.Y > rootCaption && second.Y < rootCaption))
				{
					// Vertical segments are handled here because their slope would divide by zero
					// in GetLine.
					if (first.X == second.X)
					{
						result.Add(new PdfPoint(first.X, rootCaption));
						continue;
					}

					PdfPoint point = IntersectHorizontal(rootCaption, first, second);
					result.Add(point);
				}
			}

			return result;
		}

		/// <summary>
		/// Same as ClipToMaxY, but keeps the part with X &lt;= limit.
		/// </summary>
		private static List<PdfPoint> ClipToMaxX(double rootCaption, List<PdfPoint> generatorHeader)
		{
			List<PdfPoint> result = new List<PdfPoint>();

			for (int i = 0; i < generatorHeader.Count; i++)
			{
				PdfPoint first = generatorHeader[i];
				PdfPoint second = (i == generatorHeader.Count - 1) ? generatorHeader[0] : generatorHeader[i + 1];

				if (first.X <= rootCaption)
					result.Add(first);

				if ((first.X < rootCaption && second.X > rootCaption) || (first.X > rootCaption && second.X < rootCaption))
				{
					// A horizontal segment crosses the X limit at its own Y. This branch keeps
					// GetLine from dividing by zero.
					if (first.Y == second.Y)
					{
						result.Add(new PdfPoint(rootCaption, first.Y));
						continue;
					}

					PdfPoint point = IntersectVertical(rootCaption, first, second);
					result.Add(point);
				}
			}
			return result;
		}

		/// <summary>
		/// Keeps the part with Y &gt;= limit. This is the mirror of ClipToMaxY.
		/// </summary>
		private static List<PdfPoint> ClipToMinY(double rootCaption, List<PdfPoint> generatorHeader)
		{
			List<PdfPoint> result = new List<PdfPoint>();
			for (int i = 0; i < generatorHeader.Count; i++)
			{
				PdfPoint first = generatorHeader[i];
				PdfPoint second = (i == generatorHeader.Count - 1) ? generatorHeader[0] : generatorHeader[i + 1];

				if (first.Y >= rootCaption)
					result.Add(first);

				if ((first.Y > rootCaption && second.Y < rootCaption) || (first.Y < rootCaption && second.Y > rootCaption))
				{
					if (first.X == second.X)
					{
						result.Add(new PdfPoint(first.X, rootCaption));
						continue;
					}

					PdfPoint point = IntersectHorizontal(rootCaption, first, second);
					result.Add(point);
				}
			}
			return result;
		}

		/// <summary>
		/// Keeps the part with X &gt;= limit. This is the mirror of ClipToMaxX.
		/// </summary>
		private static List<PdfPoint> ClipToMinX(double rootCaption, List<PdfPoint> generatorHeader)
		{
			List<PdfPoint> result = new List<PdfPoint>();

			for (int i = 0; i < generatorHeader.Count; i++)
			{
				PdfPoint first = generatorHeader[i];
				PdfPoint second = (i == generatorHeader.Count - 1) ? generatorHeader[0] : generatorHeader[i + 1];

				if (first.X >= rootCaption)
					result.Add(first);

				if ((first.X < rootCaption && second.X > rootCaption) || (first.X > rootCaption && second.X < rootCaption))
				{
					if (first.Y == second.Y)
					{
						result.Add(new PdfPoint(rootCaption, first.Y));
						continue;
					}

					PdfPoint point = IntersectVertical(rootCaption, first, second);
					result.Add(point);
				}
			}
			return result;
		}

		/// <summary>
		/// Finds where the segment meets the vertical line x = lineX. Callers pass only
		/// segments with differing X.
		/// </summary>
		private static PdfPoint IntersectVertical(double rootCaption, PdfPoint generatorHeader, PdfPoint keywordsMap)
		{
			double k;
			double setter;
			GetLine(generatorHeader, keywordsMap, out k, out setter);

			PdfPoint result = new PdfPoint();
			result.X = rootCaption;
			result.Y = k * rootCaption + setter;

			return result;
		}

		/// <summary>
		/// Finds where the segment meets the horizontal line y = lineY. A strict crossing
		/// means the Y values differ, so the slope k is never zero here.
		/// </summary>
		private static PdfPoint IntersectHorizontal(double rootCaption, PdfPoint generatorHeader, PdfPoint keywordsMap)
		{
			double k;
			double setter;
			GetLine(generatorHeader, keywordsMap, out k, out setter);

			PdfPoint result = new PdfPoint();
			result.X = (rootCaption - setter) / k;
			result.Y = rootCaption;

			return result;
		}

		/// <summary>
		/// Returns the slope and intercept of the line through the two points (y = k*x + b). The
		/// points must have different X.
		/// </summary>
		private static void GetLine(PdfPoint rootCaption, PdfPoint generatorHeader, out double keywordsMap, out double filterToken)
		{
			keywordsMap = (generatorHeader.Y - rootCaption.Y) / (generatorHeader.X - rootCaption.X);
			filterToken = (rootCaption.Y * generatorHeader.X - generatorHeader.Y * rootCaption.X) / (generatorHeader.X - rootCaption.X);
		}

		/// <summary>
		/// Approximates an elliptical arc in the box (x, y, w, h) with cubic Béziers. Angles are in
		/// degrees: sweepAngle is the sweep and startAngle is the start. The sweep is split
		/// into equal pieces of at most 90 degrees. Example: a sweep of 200 gives n = 3 and delta ≈
		/// 66.67. Each piece writes 8 numbers: start point, control 1, control 2, end point.
		/// </summary>
		internal static double[] GetArcBeziers(double rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage)
		{
			double delta;
			int n;

			if (Math.Abs(childMessage) <= 90)
			{
				delta = childMessage;
				n = 1;
			}
			else
			{
				n = (int)Math.Ceiling(Math.Abs(childMessage) / 90.0);
				delta = childMessage / n;
			}

			double[] result = new double[n * 8];
			double f = keywordsMap / 2.0;
			double g = filterToken / 2.0;
			// h is half the segment sweep in radians. The handle factor 4/3*(1-cos h)/sin h equals
			// 4/3*tan(delta/4); for delta = 90 that is about 0.5523. A zero sweep makes sin h
			// zero, so c becomes NaN.
			double h = delta * Math.PI / (360.0);
			double c = Math.Abs(4.0 / 3.0 * (1 - Math.Cos(h)) / Math.Sin(h));

			for (int j = 0; j < n; j++)
			{
				double xc = rootCaption + keywordsMap / 2.0;
				double yc = generatorHeader + filterToken / 2.0;
				double sk = (activeOutput + j * delta) * Math.PI / (180.0);
				double ek = (activeOutput + (j + 1) * delta) * Math.PI / (180.0);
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
		internal static void WriteYDownTransform(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, int childMessage)
		{
			if (childMessage == 0)
			{
				ContentStreamWriter.WriteString(rootCaption, "1 0 0 1 ");
				ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader, activeOutput });
				ContentStreamWriter.WriteString(rootCaption, "cm\n");

				// This flip must come after the translation. The cm operator multiplies onto the
				// current matrix, so swapping the two would mirror the offset.
				ContentStreamWriter.WriteString(rootCaption, "1 0 0 -1 0 0 cm\n");
			}
			else if (childMessage == 90)
			{
				ContentStreamWriter.WriteString(rootCaption, "1 0 0 1 ");
				ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader, keywordsMap });
				ContentStreamWriter.WriteString(rootCaption, "cm\n");

				ContentStreamWriter.WriteString(rootCaption, "0 1 -1 0 0 0 cm\n");

				ContentStreamWriter.WriteString(rootCaption, "1 0 0 -1 0 0 cm\n");
			}
			else if (childMessage == 180)
			{
				ContentStreamWriter.WriteString(rootCaption, "1 0 0 1 ");
				ContentStreamWriter.WriteNumbers(rootCaption, new double[] { filterToken, keywordsMap });
				ContentStreamWriter.WriteString(rootCaption, "cm\n");

				// For 180 the horizontal mirror combined with the chosen corner already gives the
				// y-down orientation, so no separate flip is written.
				ContentStreamWriter.WriteString(rootCaption, "-1 0 0 1 0 0 cm\n");
			}
			else if (childMessage == 270 || childMessage == -90)
			{
				ContentStreamWriter.WriteString(rootCaption, "1 0 0 1 ");
				ContentStreamWriter.WriteNumbers(rootCaption, new double[] { filterToken, activeOutput });
				ContentStreamWriter.WriteString(rootCaption, "cm\n");

				ContentStreamWriter.WriteString(rootCaption, "0 -1 1 0 0 0 cm\n");

				ContentStreamWriter.WriteString(rootCaption, "1 0 0 -1 0 0 cm\n");
			}
		}

		internal static void SetLineWidth(Stream rootCaption, double generatorHeader)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader });
			ContentStreamWriter.WriteString(rootCaption, "w\n");
		}

		internal static void SetMiterLimit(Stream rootCaption, double generatorHeader)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader });
			ContentStreamWriter.WriteString(rootCaption, "M\n");
		}

		internal static void SetLineCap(Stream rootCaption, int generatorHeader)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader });
			ContentStreamWriter.WriteString(rootCaption, "J\n");
		}

		internal static void SetLineJoin(Stream rootCaption, int generatorHeader)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader });
			ContentStreamWriter.WriteString(rootCaption, "j\n");
		}

		/// <summary>
		/// A null dash array writes "[] 0 d", which resets to a solid line. Otherwise the array and
		/// the phase are written.
		/// </summary>
		internal static void SetDashPattern(Stream rootCaption, double[] generatorHeader, double keywordsMap)
		{
			if (generatorHeader == null)
				ContentStreamWriter.WriteString(rootCaption, "[] 0 d\n");
			else
			{
				ContentStreamWriter.WriteString(rootCaption, "[");
				ContentStreamWriter.WriteNumbers(rootCaption, generatorHeader);
				ContentStreamWriter.WriteString(rootCaption, "] ");
				ContentStreamWriter.WriteNumbers(rootCaption, new double[] { keywordsMap });
				ContentStreamWriter.WriteString(rootCaption, "d\n");
			}
		}

		/// <summary>
		/// Concatenates the matrix onto the current one. This does not replace it, so nested calls
		/// compose.
		/// </summary>
		internal static void ConcatenateMatrix(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage, double valuesID)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader, keywordsMap, filterToken, activeOutput, childMessage, valuesID });
			ContentStreamWriter.WriteString(rootCaption, "cm\n");
		}

		internal static void SetGraphicsState(Stream rootCaption, string generatorHeader)
		{
			ContentStreamWriter.WriteString(rootCaption, generatorHeader);
			ContentStreamWriter.WriteString(rootCaption, " gs\n");
		}

		internal static void SaveGraphicsState(Stream rootCaption)
		{
			ContentStreamWriter.WriteString(rootCaption, "q\n");
		}

		internal static void RestoreGraphicsState(Stream rootCaption)
		{
			ContentStreamWriter.WriteString(rootCaption, "Q\n");
		}

		/// <summary>
		/// The clip takes effect with "n", which also ends the path without painting it. Use this
		/// after building a clip path.
		/// </summary>
		internal static void SetClipNonZero(Stream rootCaption)
		{
			ContentStreamWriter.WriteString(rootCaption, "W\nn\n");
		}

		/// <summary>
		/// Same as SetClipNonZero, but with the even-odd clipping rule.
		/// </summary>
		internal static void SetClipEvenOdd(Stream rootCaption)
		{
			ContentStreamWriter.WriteString(rootCaption, "W*\nn\n");
		}

		internal static void SetStrokeColorSpace(Stream rootCaption, string generatorHeader)
		{
			ContentStreamWriter.WriteString(rootCaption, generatorHeader);
			ContentStreamWriter.WriteString(rootCaption, " CS\n");
		}

		internal static void SetFillColorSpace(Stream rootCaption, string generatorHeader)
		{
			ContentStreamWriter.WriteString(rootCaption, generatorHeader);
			ContentStreamWriter.WriteString(rootCaption, " cs\n");
		}

		/// <summary>
		/// Writes the colour components followed by the operator text the colour space supplies for
		/// stroking. The two int arguments are passed on to the number writer.
		/// </summary>
		internal static void SetStrokeColor(Stream rootCaption, PdfColorSpace generatorHeader, double[] keywordsMap, int filterToken, int activeOutput)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, keywordsMap, filterToken, activeOutput);
			ContentStreamWriter.WriteString(rootCaption, generatorHeader.StrokeOperator + "\n");
		}

		/// <summary>
		/// For pattern colours: the components are optional and the pattern name follows them. A
		/// null for either one leaves it out, and SCN is always written.
		/// </summary>
		internal static void SetStrokeColorN(Stream rootCaption, PdfColorSpace generatorHeader, string keywordsMap, double[] filterToken, int activeOutput, int childMessage)
		{
			if (filterToken != null)
				ContentStreamWriter.WriteNumbers(rootCaption, filterToken, activeOutput, childMessage);
			if (keywordsMap != null)
				ContentStreamWriter.WriteString(rootCaption, keywordsMap + " ");

			ContentStreamWriter.WriteString(rootCaption, "SCN\n");
		}

		internal static void SetFillColor(Stream rootCaption, PdfColorSpace generatorHeader, double[] keywordsMap, int filterToken, int activeOutput)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, keywordsMap, filterToken, activeOutput);
			ContentStreamWriter.WriteString(rootCaption, generatorHeader.FillOperator + "\n");
		}

		/// <summary>
		/// Fill counterpart of SetStrokeColorN, ending with scn.
		/// </summary>
		internal static void SetFillColorN(Stream rootCaption, PdfColorSpace generatorHeader, string keywordsMap, double[] filterToken, int activeOutput, int childMessage)
		{
			if (filterToken != null)
				ContentStreamWriter.WriteNumbers(rootCaption, filterToken, activeOutput, childMessage);
			if (keywordsMap != null)
				ContentStreamWriter.WriteString(rootCaption, keywordsMap + " ");

			ContentStreamWriter.WriteString(rootCaption, "scn\n");
		}

		internal static void Stroke(Stream rootCaption)
		{
			ContentStreamWriter.WriteString(rootCaption, "S\n");
		}

		internal static void Fill(Stream rootCaption)
		{
			ContentStreamWriter.WriteString(rootCaption, "f\n");
		}

		internal static void FillEvenOdd(Stream rootCaption)
		{
			ContentStreamWriter.WriteString(rootCaption, "f*\n");
		}

		internal static void FillStroke(Stream rootCaption)
		{
			ContentStreamWriter.WriteString(rootCaption, "B\n");
		}

		internal static void FillEvenOddStroke(Stream rootCaption)
		{
			ContentStreamWriter.WriteString(rootCaption, "B*\n");
		}

		internal static void EndPath(Stream rootCaption)
		{
			ContentStreamWriter.WriteString(rootCaption, "n\n");
		}

		internal static void PaintShading(Stream rootCaption, string generatorHeader)
		{
			ContentStreamWriter.WriteString(rootCaption, generatorHeader);
			ContentStreamWriter.WriteString(rootCaption, " sh\n");
		}

		internal static void ClosePath(Stream rootCaption)
		{
			ContentStreamWriter.WriteString(rootCaption, "h\n");
		}

		internal static void MoveTo(Stream rootCaption, double generatorHeader, double keywordsMap)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader, keywordsMap });
			ContentStreamWriter.WriteString(rootCaption, "m\n");
		}

		internal static void LineTo(Stream rootCaption, double generatorHeader, double keywordsMap)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader, keywordsMap });
			ContentStreamWriter.WriteString(rootCaption, "l\n");
		}

		internal static void CurveTo(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage, double valuesID)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader, keywordsMap, filterToken, activeOutput, childMessage, valuesID });
			ContentStreamWriter.WriteString(rootCaption, "c\n");
		}

		internal static void VCurveTo(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader, keywordsMap, filterToken, activeOutput });
			ContentStreamWriter.WriteString(rootCaption, "v\n");
		}

		internal static void YCurveTo(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader, keywordsMap, filterToken, activeOutput });
			ContentStreamWriter.WriteString(rootCaption, "y\n");
		}

		/// <summary>
		/// A single straight segment: moveto at the first point, lineto at the second. It is not
		/// stroked here.
		/// </summary>
		internal static void Line(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput)
		{
			MoveTo(rootCaption, generatorHeader, keywordsMap);
			LineTo(rootCaption, filterToken, activeOutput);
		}

		/// <summary>
		/// A rectangle at (x, y) with width width and height height, turned by
		/// rotation degrees about its first corner. It is written as a closed path because the
		/// re specifier cannot carry rotation.
		/// </summary>
		internal static void RotatedRectangle(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage)
		{
			double c1x, c1y, c2x, c2y, c3x, c3y;
			RotatePoint(generatorHeader, keywordsMap, generatorHeader + filterToken, keywordsMap, childMessage, out c1x, out c1y);
			RotatePoint(generatorHeader, keywordsMap, generatorHeader + filterToken, keywordsMap + activeOutput, childMessage, out c2x, out c2y);
			RotatePoint(generatorHeader, keywordsMap, generatorHeader, keywordsMap + activeOutput, childMessage, out c3x, out c3y);

			MoveTo(rootCaption, generatorHeader, keywordsMap);
			LineTo(rootCaption, c1x, c1y);
			LineTo(rootCaption, c2x, c2y);
			LineTo(rootCaption, c3x, c3y);
			ClosePath(rootCaption);
		}

		/// <summary>
		/// A rectangle with cut corners drawn with "y" curves. Each corner point is the shared
		/// control point, and ellipseWidth and ellipseHeight set how far the cut reaches along each edge
		/// (half of each on either side). Every point is then rotated by rotation about
		/// (x, y). All points are computed before rotating, because the rotation overwrites them in
		/// place.
		/// </summary>
		internal static void ChamferedRectangle(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage, double valuesID, double addressCollection)
		{
			double c1x = generatorHeader, c1y = keywordsMap, c2x, c2y, c4y, c3x, c3y, c4x;

			c2x = generatorHeader + filterToken;
			c2y = keywordsMap;

			c3x = generatorHeader + filterToken;
			c3y = keywordsMap + activeOutput;

			c4x = generatorHeader;
			c4y = keywordsMap + activeOutput;

			double d1x = c1x + childMessage / 2.0;
			double d1y = c1y;

			double d2x = c2x - childMessage / 2.0;
			double d2y = c2y;

			double d3x = c2x;
			double d3y = c2y + valuesID / 2.0;

			double d4x = c3x;
			double d4y = c3y - valuesID / 2.0;

			double d3x_1 = c3x - childMessage / 2.0;
			double d3y_1 = c3y;

			double d4x_1 = c4x + childMessage / 2.0;
			double d4y_1 = c4y;

			double d4x_2 = c4x;
			double d4y_2 = c4y - valuesID / 2.0;

			double d1x_2 = c1x;
			double d1y_2 = c1y + valuesID / 2.0;

			RotatePoint(generatorHeader, keywordsMap, c2x, c2y, addressCollection, out c2x, out c2y);
			RotatePoint(generatorHeader, keywordsMap, c3x, c3y, addressCollection, out c3x, out c3y);
			RotatePoint(generatorHeader, keywordsMap, c4x, c4y, addressCollection, out c4x, out c4y);
			RotatePoint(generatorHeader, keywordsMap, d1x, d1y, addressCollection, out d1x, out d1y);
			RotatePoint(generatorHeader, keywordsMap, d2x, d2y, addressCollection, out d2x, out d2y);
			RotatePoint(generatorHeader, keywordsMap, d3x, d3y, addressCollection, out d3x, out d3y);
			RotatePoint(generatorHeader, keywordsMap, d4x, d4y, addressCollection, out d4x, out d4y);
			RotatePoint(generatorHeader, keywordsMap, d3x_1, d3y_1, addressCollection, out d3x_1, out d3y_1);
			RotatePoint(generatorHeader, keywordsMap, d4x_1, d4y_1, addressCollection, out d4x_1, out d4y_1);
			RotatePoint(generatorHeader, keywordsMap, d4x_2, d4y_2, addressCollection, out d4x_2, out d4y_2);
			RotatePoint(generatorHeader, keywordsMap, d1x_2, d1y_2, addressCollection, out d1x_2, out d1y_2);

			MoveTo(rootCaption, d1x, d1y);
			LineTo(rootCaption, d2x, d2y);
			YCurveTo(rootCaption, c2x, c2y, d3x, d3y);
			LineTo(rootCaption, d4x, d4y);
			YCurveTo(rootCaption, c3x, c3y, d3x_1, d3y_1);
			LineTo(rootCaption, d4x_1, d4y_1);
			YCurveTo(rootCaption, c4x, c4y, d4x_2, d4y_2);
			LineTo(rootCaption, d1x_2, d1y_2);
			// The last curve returns to d1 through the unrotated start corner (x, y), which is
			// also the rotation centre, so it needs no mapping.
			YCurveTo(rootCaption, generatorHeader, keywordsMap, d1x, d1y);
		}

		/// <summary>
		/// A rounded rectangle. ellipseWidth and ellipseHeight are the corner sizes, halved to the x and
		/// y radii. k = 0.55 is the quarter-circle Bézier handle factor. The path is rotated by
		/// rotation about (x, y) and is left open; callers close or paint it.
		/// </summary>
		internal static void RoundedRectangle(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage, double valuesID, double addressCollection)
		{
			// 0.55 approximates 4/3*(sqrt 2 - 1) ≈ 0.5523. A larger value makes the corners bulge.
			double k = 0.55;
			double brad = childMessage / 2;
			double art = valuesID / 2;

			#region calculate points

			double d1x, d1y, d2x, d2y, d3x, d3y, d4x, d4y, d3x_1, d3y_1, d4x_1, d4y_1, d3x_2,
				   d3y_2, d4x_2, d4y_2, d3x_3, d3y_3, d4x_3, d4y_3;

			d1x = generatorHeader + brad;
			d1y = keywordsMap;

			d2x = generatorHeader + filterToken - brad;
			d2y = keywordsMap;

			d3x = generatorHeader + filterToken - brad + k * brad;
			d3y = keywordsMap;

			d4x = generatorHeader + filterToken;
			d4y = keywordsMap + art - k * art;

			d3x_1 = generatorHeader + filterToken;
			d3y_1 = keywordsMap + art;

			d4x_1 = generatorHeader + filterToken;
			d4y_1 = keywordsMap + activeOutput - art;

			d3x_2 = generatorHeader + filterToken;
			d3y_2 = keywordsMap + activeOutput - art + k * art;

			d4x_2 = generatorHeader + filterToken - brad + k * brad;
			d4y_2 = keywordsMap + activeOutput;

			d3x_3 = generatorHeader + filterToken - brad;
			d3y_3 = keywordsMap + activeOutput;

			d4x_3 = generatorHeader + brad;
			d4y_3 = keywordsMap + activeOutput;

			double d4x_4, d4y_4, d3x_4, d3y_4, d4x_5, d4y_5, d3x_5, d3y_5, d3x_6, d3y_6, d4x_6,
				   d4y_6, d4x_7, d4y_7;

			d3x_4 = generatorHeader + brad - k * brad;
			d3y_4 = keywordsMap + activeOutput;

			d4x_4 = generatorHeader;
			d4y_4 = keywordsMap + activeOutput - art + k * art;

			d4x_5 = generatorHeader;
			d4y_5 = keywordsMap + activeOutput - art;

			d3x_5 = generatorHeader;
			d3y_5 = keywordsMap + art;

			d4x_6 = generatorHeader;
			d4y_6 = keywordsMap + art - k * art;

			d3x_6 = generatorHeader + brad - k * brad;
			d3y_6 = keywordsMap;

			d4x_7 = generatorHeader + brad;
			d4y_7 = keywordsMap;

			#endregion calculate points

			#region Map coordinates

			RotatePoint(generatorHeader, keywordsMap, d1x, d1y, addressCollection, out d1x, out d1y);
			RotatePoint(generatorHeader, keywordsMap, d2x, d2y, addressCollection, out d2x, out d2y);
			RotatePoint(generatorHeader, keywordsMap, d3x, d3y, addressCollection, out d3x, out d3y);
			RotatePoint(generatorHeader, keywordsMap, d4x, d4y, addressCollection, out d4x, out d4y);
			RotatePoint(generatorHeader, keywordsMap, d3x_1, d3y_1, addressCollection, out d3x_1, out d3y_1);
			RotatePoint(generatorHeader, keywordsMap, d4x_1, d4y_1, addressCollection, out d4x_1, out d4y_1);
			RotatePoint(generatorHeader, keywordsMap, d3x_2, d3y_2, addressCollection, out d3x_2, out d3y_2);
			RotatePoint(generatorHeader, keywordsMap, d4x_2, d4y_2, addressCollection, out d4x_2, out d4y_2);
			RotatePoint(generatorHeader, keywordsMap, d3x_3, d3y_3, addressCollection, out d3x_3, out d3y_3);
			RotatePoint(generatorHeader, keywordsMap, d4x_3, d4y_3, addressCollection, out d4x_3, out d4y_3);

			RotatePoint(generatorHeader, keywordsMap, d3x_4, d3y_4, addressCollection, out d3x_4, out d3y_4);
			RotatePoint(generatorHeader, keywordsMap, d4x_4, d4y_4, addressCollection, out d4x_4, out d4y_4);
			RotatePoint(generatorHeader, keywordsMap, d4x_5, d4y_5, addressCollection, out d4x_5, out d4y_5);
			RotatePoint(generatorHeader, keywordsMap, d3x_5, d3y_5, addressCollection, out d3x_5, out d3y_5);
			RotatePoint(generatorHeader, keywordsMap, d4x_6, d4y_6, addressCollection, out d4x_6, out d4y_6);
			RotatePoint(generatorHeader, keywordsMap, d3x_6, d3y_6, addressCollection, out d3x_6, out d3y_6);
			RotatePoint(generatorHeader, keywordsMap, d4x_7, d4y_7, addressCollection, out d4x_7, out d4y_7);

			#endregion Map coordinates

			MoveTo(rootCaption, d1x, d1y);
			LineTo(rootCaption, d2x, d2y);
			CurveTo(rootCaption, d3x, d3y, d4x, d4y, d3x_1, d3y_1);
			LineTo(rootCaption, d4x_1, d4y_1);
			CurveTo(rootCaption, d3x_2, d3y_2, d4x_2, d4y_2, d3x_3, d3y_3);
			LineTo(rootCaption, d4x_3, d4y_3);
			CurveTo(rootCaption, d3x_4, d3y_4, d4x_4, d4y_4, d4x_5, d4y_5);
			LineTo(rootCaption, d3x_5, d3y_5);
			CurveTo(rootCaption, d4x_6, d4y_6, d3x_6, d3y_6, d4x_7, d4y_7);
		}

		/// <summary>
		/// Polygon from flat x,y pairs: moveto the first pair, lineto the rest, then close. The
		/// array needs an even length of at least 2, or the indexing fails.
		/// </summary>
		internal static void Polygon(Stream rootCaption, double[] generatorHeader)
		{
			MoveTo(rootCaption, generatorHeader[0], generatorHeader[1]);
			for (int i = 2; i < generatorHeader.Length; i += 2)
				LineTo(rootCaption, generatorHeader[i], generatorHeader[i + 1]);
			ClosePath(rootCaption);
		}

		/// <summary>
		/// Writes each polygon as its own closed subpath in one path, so even-odd fills can cut
		/// holes.
		/// </summary>
		internal static void Polygons(Stream rootCaption, double[][] generatorHeader)
		{
			for (int i = 0; i < generatorHeader.Length; i++)
				Polygon(rootCaption, generatorHeader[i]);
		}

		/// <summary>
		/// A full ellipse in the box (x, y, w, h) from four Bézier quarters with handle factor
		/// 0.55. It starts at the right middle and is rotated by rotation about (x, y). The
		/// path is not closed with "h".
		/// </summary>
		internal static void Ellipse(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage)
		{
			double k = 0.55;
			double arc = filterToken / 2;
			double brc = activeOutput / 2;

			#region calculate points

			double c1x, c1y, c2x, c2y, c3x, c3y, c4x, c4y;

			c1x = generatorHeader + filterToken;
			c1y = keywordsMap + brc;
			c2x = generatorHeader + filterToken;
			c2y = keywordsMap + brc + k * brc;
			c3x = generatorHeader + arc + k * arc;
			c3y = keywordsMap + activeOutput;
			c4x = generatorHeader + arc;
			c4y = keywordsMap + activeOutput;

			double d2x, d2y, d3x, d3y, d4x, d4y, d1x_1, d1y_1, d2x_1, d2y_1, d3x_1, d3y_1,
				   d4x_1, d4y_1, d1x_2, d1y_2, d2x_2, d2y_2;

			d2x = generatorHeader + arc - k * arc;
			d2y = keywordsMap + activeOutput;
			d3x = generatorHeader;
			d3y = keywordsMap + brc + k * brc;
			d4x = generatorHeader;
			d4y = keywordsMap + brc;
			d1x_1 = generatorHeader;
			d1y_1 = keywordsMap + brc - k * brc;
			d2x_1 = generatorHeader + arc - k * arc;
			d2y_1 = keywordsMap;
			d3x_1 = generatorHeader + arc;
			d3y_1 = keywordsMap;
			d4x_1 = generatorHeader + arc + k * arc;
			d4y_1 = keywordsMap;
			d1x_2 = generatorHeader + filterToken;
			d1y_2 = keywordsMap + brc - k * brc;
			d2x_2 = generatorHeader + filterToken;
			d2y_2 = keywordsMap + brc;

			#endregion calculate points

			#region Map coordinates

			RotatePoint(generatorHeader, keywordsMap, c1x, c1y, childMessage, out c1x, out c1y);
			RotatePoint(generatorHeader, keywordsMap, c2x, c2y, childMessage, out c2x, out c2y);
			RotatePoint(generatorHeader, keywordsMap, c3x, c3y, childMessage, out c3x, out c3y);
			RotatePoint(generatorHeader, keywordsMap, c4x, c4y, childMessage, out c4x, out c4y);
			RotatePoint(generatorHeader, keywordsMap, d2x, d2y, childMessage, out d2x, out d2y);
			RotatePoint(generatorHeader, keywordsMap, d3x, d3y, childMessage, out d3x, out d3y);
			RotatePoint(generatorHeader, keywordsMap, d4x, d4y, childMessage, out d4x, out d4y);
			RotatePoint(generatorHeader, keywordsMap, d1x_1, d1y_1, childMessage, out d1x_1, out d1y_1);
			RotatePoint(generatorHeader, keywordsMap, d2x_1, d2y_1, childMessage, out d2x_1, out d2y_1);
			RotatePoint(generatorHeader, keywordsMap, d3x_1, d3y_1, childMessage, out d3x_1, out d3y_1);
			RotatePoint(generatorHeader, keywordsMap, d4x_1, d4y_1, childMessage, out d4x_1, out d4y_1);
			RotatePoint(generatorHeader, keywordsMap, d1x_2, d1y_2, childMessage, out d1x_2, out d1y_2);
			RotatePoint(generatorHeader, keywordsMap, d2x_2, d2y_2, childMessage, out d2x_2, out d2y_2);

			#endregion Map coordinates

			MoveTo(rootCaption, c1x, c1y);
			CurveTo(rootCaption, c2x, c2y, c3x, c3y, c4x, c4y);
			CurveTo(rootCaption, d2x, d2y, d3x, d3y, d4x, d4y);
			CurveTo(rootCaption, d1x_1, d1y_1, d2x_1, d2y_1, d3x_1, d3y_1);
			CurveTo(rootCaption, d4x_1, d4y_1, d1x_2, d1y_2, d2x_2, d2y_2);
		}

		/// <summary>
		/// Elliptical arc with the same split rule as GetArcBeziers. arcType chooses the
		/// shape: 0 gives an open arc, 1 a pie (the centre, a line to the arc start, then a close),
		/// and 2 a chord (the arc closed straight back). Any other value writes no moveto, so the
		/// curves continue the current path.
		/// </summary>
		internal static void Arc(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage, double valuesID, double addressCollection, int wrapperCount)
		{
			double delta;
			int n;

			#region calculate split count

			if (Math.Abs(valuesID) <= 90)
			{
				delta = valuesID;
				n = 1;
			}
			else
			{
				// The sweep is a double, so the division is exact before Ceiling. For example, 91
				// gives n = 2.
				n = (int)Math.Ceiling(Math.Abs(valuesID) / 90);
				delta = valuesID / n;
			}

			#endregion calculate split count

			double arc = filterToken / 2;
			double brc = activeOutput / 2;
			double theta = delta * Math.PI / (360);
			double c = Math.Abs(4.0 / 3.0 * (1 - Math.Cos(theta)) / Math.Sin(theta));
			bool first = true;

			for (int j = 0; j < n; j++)
			{
				var xc = generatorHeader + filterToken / 2;
				var yc = keywordsMap + activeOutput / 2;
				var sin = (childMessage + j * delta) * Math.PI / (180);
				var ein = (childMessage + (j + 1) * delta) * Math.PI / (180);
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
				RotatePoint(generatorHeader, keywordsMap, xc, yc, addressCollection, out xc, out yc);
				RotatePoint(generatorHeader, keywordsMap, point[0], point[1], addressCollection, out point[0], out point[1]);
				RotatePoint(generatorHeader, keywordsMap, point[2], point[3], addressCollection, out point[2], out point[3]);
				RotatePoint(generatorHeader, keywordsMap, point[4], point[5], addressCollection, out point[4], out point[5]);
				RotatePoint(generatorHeader, keywordsMap, point[6], point[7], addressCollection, out point[6], out point[7]);

				#endregion Map coordinates

				if (first)
				{
					switch (wrapperCount)
					{
						case 0:
						case 2:
							MoveTo(rootCaption, point[0], point[1]);
							break;

						case 1:
							MoveTo(rootCaption, xc, yc);
							LineTo(rootCaption, point[0], point[1]);
							break;
					}

					first = false;
				}

				CurveTo(rootCaption, point[2], point[3], point[4], point[5], point[6], point[7]);
			}

			if (wrapperCount == 1 || wrapperCount == 2)
				ClosePath(rootCaption);
		}

		internal static void Bezier(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage, double valuesID, double addressCollection, double wrapperCount)
		{
			MoveTo(rootCaption, generatorHeader, keywordsMap);
			CurveTo(rootCaption, filterToken, activeOutput, childMessage, valuesID, addressCollection, wrapperCount);
		}

		/// <summary>
		/// Path from a moveto pair followed by groups of six curve numbers, then closed. The length
		/// must be 2 + 6k.
		/// </summary>
		internal static void ClosedBezierPath(Stream rootCaption, double[] generatorHeader)
		{
			MoveTo(rootCaption, generatorHeader[0], generatorHeader[1]);
			for (int i = 2; i < generatorHeader.Length; i += 6)
				CurveTo(rootCaption, generatorHeader[i], generatorHeader[i + 1], generatorHeader[i + 2], generatorHeader[i + 3], generatorHeader[i + 4], generatorHeader[i + 5]);
			ClosePath(rootCaption);
		}

		/// <summary>
		/// Places an XObject: saves state, then writes a rotation by rotation degrees about an
		/// anchor, then a scale, then Do, then restores. flipY and flipX are ±1 flip
		/// factors on the height and width. A value of -1 moves the anchor so the flipped image
		/// stays in its box.
		/// </summary>
		internal static void DrawXObject(Stream rootCaption, string generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage, double valuesID, double addressCollection, double wrapperCount, int generatorList, int namesEnabled)
		{
			valuesID = -valuesID;
			// cv holds the sine and sv the cosine. The matrix below relies on that order.
			double cv = Math.Sin(Math.PI * valuesID / 180);
			double sv = Math.Cos(Math.PI * valuesID / 180);
			double xt = keywordsMap - childMessage * cv;
			double yt = filterToken + childMessage * sv;

			// If both flags are -1, the anchor is the rotated far corner along the width. If only
			// flipY is -1, the anchor is the unrotated (x, y). If only flipX is -1,
			// the anchor is the rotated corner opposite (x, y). Otherwise the default offset by
			// height from above is kept.
			if (generatorList == -1 && namesEnabled == -1)
				RotatePoint(keywordsMap, filterToken, keywordsMap + activeOutput, filterToken, -valuesID, out xt, out yt);
			else if (generatorList == -1)
			{
				xt = keywordsMap;
				yt = filterToken;
			}
			else if (namesEnabled == -1)
				RotatePoint(keywordsMap, filterToken, keywordsMap + activeOutput, filterToken + childMessage, -valuesID, out xt, out yt);

			ContentStreamWriter.WriteString(rootCaption, "q\n");
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { sv, cv, -cv, sv, xt, yt });
			ContentStreamWriter.WriteString(rootCaption, "cm\n");
			// The height is negated so the image is upright under the y-down page matrix.
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { addressCollection * namesEnabled, 0, 0, -wrapperCount * generatorList, 0, 0 });
			ContentStreamWriter.WriteString(rootCaption, "cm\n");

			ContentStreamWriter.WriteString(rootCaption, generatorHeader + " Do\nQ\n");
		}

		/// <summary>
		/// One whole text object: begins it, sets the matrix and mode, sets the font, shows the
		/// glyph bytes, and ends it. The calls must stay in this order.
		/// </summary>
		internal static void DrawText(Stream rootCaption, byte[] generatorHeader, string keywordsMap, double filterToken, int activeOutput, double childMessage, double valuesID, double addressCollection)
		{
			BeginText(rootCaption, activeOutput, childMessage, valuesID, addressCollection);
			SetTextFontAndSize(rootCaption, keywordsMap, filterToken);
			ShowTextArray(rootCaption, generatorHeader);
			EndText(rootCaption);
		}

		/// <summary>
		/// Opens a text object (BT) with a rotated text matrix. The -x term mirrors y so glyphs
		/// stand upright under the flipped page matrix. The caller must close it with
		/// EndText.
		/// </summary>
		internal static void BeginText(Stream rootCaption, int generatorHeader, double keywordsMap, double filterToken, double activeOutput)
		{
			activeOutput = -activeOutput;
			var angle = activeOutput;
			var y = Math.Sin(Math.PI * angle / 180);
			var x = Math.Cos(Math.PI * angle / 180);

			ContentStreamWriter.WriteString(rootCaption, "BT\n");
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { x, y, y, -x, keywordsMap, filterToken });
			ContentStreamWriter.WriteString(rootCaption, "Tm\n");
			ContentStreamWriter.WriteString(rootCaption, generatorHeader + " Tr\n");
		}

		internal static void SetTextRendering(Stream rootCaption, int generatorHeader)
		{
			ContentStreamWriter.WriteIntegers(rootCaption, new long[] { generatorHeader });
			ContentStreamWriter.WriteString(rootCaption, "Tr\n");
		}

		/// <summary>
		/// The bytes are written unchanged inside the brackets. They must already be valid TJ array
		/// contents (strings and kerning numbers).
		/// </summary>
		internal static void ShowTextArray(Stream rootCaption, byte[] generatorHeader)
		{
			rootCaption.WriteByte((byte)'[');
			rootCaption.Write(generatorHeader, 0, generatorHeader.Length);
			ContentStreamWriter.WriteString(rootCaption, "] TJ\n");
		}

		internal static void SetWordSpacing(Stream rootCaption, double generatorHeader)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader });
			ContentStreamWriter.WriteString(rootCaption, "Tw\n");
		}

		internal static void MoveTextPosition(Stream rootCaption, double generatorHeader, double keywordsMap)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader, keywordsMap });
			ContentStreamWriter.WriteString(rootCaption, "Td\n");
		}

		internal static void SetTextFontAndSize(Stream rootCaption, string generatorHeader, double keywordsMap)
		{
			ContentStreamWriter.WriteString(rootCaption, generatorHeader + " ");
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { keywordsMap });
			ContentStreamWriter.WriteString(rootCaption, "Tf\n");
		}

		internal static void EndText(Stream rootCaption)
		{
			ContentStreamWriter.WriteString(rootCaption, "ET\n");
		}

		internal static void SetCharacterSpacing(Stream rootCaption, double generatorHeader)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader });
			ContentStreamWriter.WriteString(rootCaption, "Tc\n");
		}

		internal static void SetTextHorizontalScaling(Stream rootCaption, double generatorHeader)
		{
			ContentStreamWriter.WriteNumbers(rootCaption, new double[] { generatorHeader });
			ContentStreamWriter.WriteString(rootCaption, "Tz\n");
		}

		internal static void BeginMarkedContent(Stream rootCaption, string generatorHeader)
		{
			// The tag is passed on with a flag telling whether it already starts with "/".
			string tag = PdfUtils.EscapeName(generatorHeader, generatorHeader.StartsWith("/") == true);
			ContentStreamWriter.WriteString(rootCaption, tag + " BMC\n");
		}

		/// <summary>
		/// Marked content with a property dictionary written inline in the stream, then BDC. It
		/// must be paired with EndMarkedContent.
		/// </summary>
		internal static void BeginMarkedContent(Stream rootCaption, string generatorHeader, PdfCosDictionary keywordsMap)
		{
			string tag = PdfUtils.EscapeName(generatorHeader, generatorHeader.StartsWith("/") == true);
			ContentStreamWriter.WriteString(rootCaption, tag + " ");

			SaveContext selectionTable = new SaveContext(0, rootCaption, new NullSecurityHandler(), false);
			keywordsMap.WriteTo(selectionTable, 0L);
			ContentStreamWriter.WriteString(rootCaption, " BDC\n");
		}

		/// <summary>
		/// Optional-content marked section. name must be a property name from the page
		/// resources. It must be paired with EndMarkedContent.
		/// </summary>
		internal static void BeginOptionalContent(Stream rootCaption, string generatorHeader)
		{
			ContentStreamWriter.WriteString(rootCaption, "/OC " + generatorHeader + " BDC\n");
		}

		internal static void EndMarkedContent(Stream rootCaption)
		{
			ContentStreamWriter.WriteString(rootCaption, "EMC\n");
		}
	}
}
