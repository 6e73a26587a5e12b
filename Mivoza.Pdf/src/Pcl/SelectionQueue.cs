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
	internal class SelectionQueue
	{
		/// <summary>
		/// Rotates the point (keywordsMap, filterToken) about the centre (rootCaption,
		/// generatorHeader) by activeOutput degrees and returns it in childMessage/valuesID. The y
		/// difference is taken as centre minus point, so a positive angle turns counter-clockwise
		/// as seen on a y-down page. Example: centre (0,0), point (10,0), angle 90 gives d = 10,
		/// sita = 90, result (0, -10).
		/// </summary>
		internal static void DeployBookmark(double rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, out double childMessage, out double valuesID)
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

		internal static double PublishView(double[] rootCaption)
		{
			PdfMatrix a = new PdfMatrix(rootCaption);
			return a.ProcessProject();
		}

		/// <summary>
		/// Builds a 6-number matrix that moves the box rootCaption ([x0, y0, x1, y1]) to the origin
		/// and turns it by the page rotation. Only 0, 90, 180 and 270 are handled; any other value
		/// returns null, so callers must check for it.
		/// </summary>
		internal static double[] SelectResource(double[] rootCaption, int generatorHeader)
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
		internal static bool SearchContext(PdfStandardRectangle rootCaption, PdfPoint[] generatorHeader)
		{
			PdfPoint[] result = rootCaption.AttachOptions(generatorHeader);
			return result.Length > 0;
		}

		/// <summary>
		/// Clips a polygon to an axis-aligned rectangle, one edge at a time (Sutherland–Hodgman).
		/// rootCaption[0] is the minimum corner and rootCaption[1] the maximum. Each pass feeds the
		/// next, so the order only affects where points land in the output, not the clipped shape.
		/// </summary>
		internal static PdfPoint[] AttachOptions(PdfPoint[] rootCaption, PdfPoint[] generatorHeader)
		{
			List<PdfPoint> points = new List<PdfPoint>(generatorHeader);
			points = UncheckNode(rootCaption[1].Y, points);
			points = SearchPath(rootCaption[1].X, points);
			points = ListDeployment(rootCaption[0].Y, points);
			points = ProcessProject(rootCaption[0].X, points);
			return points.ToArray();
		}

		/// <summary>
		/// Keeps the part of the polygon with Y &lt;= limit. The closing edge from the last point
		/// back to the first is included. A vertex lying exactly on the limit is kept, and only
		/// strict crossings add an intersection, so a point on the line is never added twice.
		/// </summary>
		private static List<PdfPoint> UncheckNode(double rootCaption, List<PdfPoint> generatorHeader)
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
					// in BuildEditor.
					if (first.X == second.X)
					{
						result.Add(new PdfPoint(first.X, rootCaption));
						continue;
					}

					PdfPoint point = EnableXmlFile(rootCaption, first, second);
					result.Add(point);
				}
			}

			return result;
		}

		/// <summary>
		/// Same as UncheckNode, but keeps the part with X &lt;= limit.
		/// </summary>
		private static List<PdfPoint> SearchPath(double rootCaption, List<PdfPoint> generatorHeader)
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
					// BuildEditor from dividing by zero.
					if (first.Y == second.Y)
					{
						result.Add(new PdfPoint(rootCaption, first.Y));
						continue;
					}

					PdfPoint point = CloneReference(rootCaption, first, second);
					result.Add(point);
				}
			}
			return result;
		}

		/// <summary>
		/// Keeps the part with Y &gt;= limit. This is the mirror of UncheckNode.
		/// </summary>
		private static List<PdfPoint> ListDeployment(double rootCaption, List<PdfPoint> generatorHeader)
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

					PdfPoint point = EnableXmlFile(rootCaption, first, second);
					result.Add(point);
				}
			}
			return result;
		}

		/// <summary>
		/// Keeps the part with X &gt;= limit. This is the mirror of SearchPath.
		/// </summary>
		private static List<PdfPoint> ProcessProject(double rootCaption, List<PdfPoint> generatorHeader)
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

					PdfPoint point = CloneReference(rootCaption, first, second);
					result.Add(point);
				}
			}
			return result;
		}

		/// <summary>
		/// Finds where the segment meets the vertical line x = rootCaption. Callers pass only
		/// segments with differing X.
		/// </summary>
		private static PdfPoint CloneReference(double rootCaption, PdfPoint generatorHeader, PdfPoint keywordsMap)
		{
			double k;
			double setter;
			BuildEditor(generatorHeader, keywordsMap, out k, out setter);

			PdfPoint result = new PdfPoint();
			result.X = rootCaption;
			result.Y = k * rootCaption + setter;

			return result;
		}

		/// <summary>
		/// Finds where the segment meets the horizontal line y = rootCaption. A strict crossing
		/// means the Y values differ, so the slope k is never zero here.
		/// </summary>
		private static PdfPoint EnableXmlFile(double rootCaption, PdfPoint generatorHeader, PdfPoint keywordsMap)
		{
			double k;
			double setter;
			BuildEditor(generatorHeader, keywordsMap, out k, out setter);

			PdfPoint result = new PdfPoint();
			result.X = (rootCaption - setter) / k;
			result.Y = rootCaption;

			return result;
		}

		/// <summary>
		/// Returns the slope and intercept of the line through the two points (y = k*x + b). The
		/// points must have different X.
		/// </summary>
		private static void BuildEditor(PdfPoint rootCaption, PdfPoint generatorHeader, out double keywordsMap, out double filterToken)
		{
			keywordsMap = (generatorHeader.Y - rootCaption.Y) / (generatorHeader.X - rootCaption.X);
			filterToken = (rootCaption.Y * generatorHeader.X - generatorHeader.Y * rootCaption.X) / (generatorHeader.X - rootCaption.X);
		}

		/// <summary>
		/// Approximates an elliptical arc in the box (x, y, w, h) with cubic Béziers. Angles are in
		/// degrees: childMessage is the sweep and activeOutput is the start. The sweep is split
		/// into equal pieces of at most 90 degrees. Example: a sweep of 200 gives n = 3 and delta ≈
		/// 66.67. Each piece writes 8 numbers: start point, control 1, control 2, end point.
		/// </summary>
		internal static double[] RebuildToolbox(double rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage)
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
		/// use y-down coordinates. The box edges generatorHeader, keywordsMap, filterToken,
		/// activeOutput are used as x0, y0, x1, y1. Each rotation picks a different corner as the
		/// new origin. A rotation other than 0, ±90, 180 or 270 writes nothing.
		/// </summary>
		internal static void GeneratePartition(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, int childMessage)
		{
			if (childMessage == 0)
			{
				BuilderProvider.SearchContext(rootCaption, "1 0 0 1 ");
				BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader, activeOutput });
				BuilderProvider.SearchContext(rootCaption, "cm\n");

				// This flip must come after the translation. The cm operator multiplies onto the
				// current matrix, so swapping the two would mirror the offset.
				BuilderProvider.SearchContext(rootCaption, "1 0 0 -1 0 0 cm\n");
			}
			else if (childMessage == 90)
			{
				BuilderProvider.SearchContext(rootCaption, "1 0 0 1 ");
				BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader, keywordsMap });
				BuilderProvider.SearchContext(rootCaption, "cm\n");

				BuilderProvider.SearchContext(rootCaption, "0 1 -1 0 0 0 cm\n");

				BuilderProvider.SearchContext(rootCaption, "1 0 0 -1 0 0 cm\n");
			}
			else if (childMessage == 180)
			{
				BuilderProvider.SearchContext(rootCaption, "1 0 0 1 ");
				BuilderProvider.SearchPath(rootCaption, new double[] { filterToken, keywordsMap });
				BuilderProvider.SearchContext(rootCaption, "cm\n");

				// For 180 the horizontal mirror combined with the chosen corner already gives the
				// y-down orientation, so no separate flip is written.
				BuilderProvider.SearchContext(rootCaption, "-1 0 0 1 0 0 cm\n");
			}
			else if (childMessage == 270 || childMessage == -90)
			{
				BuilderProvider.SearchContext(rootCaption, "1 0 0 1 ");
				BuilderProvider.SearchPath(rootCaption, new double[] { filterToken, activeOutput });
				BuilderProvider.SearchContext(rootCaption, "cm\n");

				BuilderProvider.SearchContext(rootCaption, "0 -1 1 0 0 0 cm\n");

				BuilderProvider.SearchContext(rootCaption, "1 0 0 -1 0 0 cm\n");
			}
		}

		internal static void ShowFile(Stream rootCaption, double generatorHeader)
		{
			BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader });
			BuilderProvider.SearchContext(rootCaption, "w\n");
		}

		internal static void DeploySymbol(Stream rootCaption, double generatorHeader)
		{
			BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader });
			BuilderProvider.SearchContext(rootCaption, "M\n");
		}

		internal static void NavigateTextFile(Stream rootCaption, int generatorHeader)
		{
			BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader });
			BuilderProvider.SearchContext(rootCaption, "J\n");
		}

		internal static void ConnectVector(Stream rootCaption, int generatorHeader)
		{
			BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader });
			BuilderProvider.SearchContext(rootCaption, "j\n");
		}

		/// <summary>
		/// A null dash array writes "[] 0 d", which resets to a solid line. Otherwise the array and
		/// the phase are written.
		/// </summary>
		internal static void TestActivity(Stream rootCaption, double[] generatorHeader, double keywordsMap)
		{
			if (generatorHeader == null)
				BuilderProvider.SearchContext(rootCaption, "[] 0 d\n");
			else
			{
				BuilderProvider.SearchContext(rootCaption, "[");
				BuilderProvider.SearchPath(rootCaption, generatorHeader);
				BuilderProvider.SearchContext(rootCaption, "] ");
				BuilderProvider.SearchPath(rootCaption, new double[] { keywordsMap });
				BuilderProvider.SearchContext(rootCaption, "d\n");
			}
		}

		/// <summary>
		/// Concatenates the matrix onto the current one. This does not replace it, so nested calls
		/// compose.
		/// </summary>
		internal static void CleanPath(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage, double valuesID)
		{
			BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader, keywordsMap, filterToken, activeOutput, childMessage, valuesID });
			BuilderProvider.SearchContext(rootCaption, "cm\n");
		}

		internal static void AllocateDeployment(Stream rootCaption, string generatorHeader)
		{
			BuilderProvider.SearchContext(rootCaption, generatorHeader);
			BuilderProvider.SearchContext(rootCaption, " gs\n");
		}

		internal static void QuoteFile(Stream rootCaption)
		{
			BuilderProvider.SearchContext(rootCaption, "q\n");
		}

		internal static void ResolveSolution(Stream rootCaption)
		{
			BuilderProvider.SearchContext(rootCaption, "Q\n");
		}

		/// <summary>
		/// The clip takes effect with "n", which also ends the path without painting it. Use this
		/// after building a clip path.
		/// </summary>
		internal static void BuildPage(Stream rootCaption)
		{
			BuilderProvider.SearchContext(rootCaption, "W\nn\n");
		}

		/// <summary>
		/// Same as BuildPage, but with the even-odd clipping rule.
		/// </summary>
		internal static void AllocateDomain(Stream rootCaption)
		{
			BuilderProvider.SearchContext(rootCaption, "W*\nn\n");
		}

		internal static void RemovePciture(Stream rootCaption, string generatorHeader)
		{
			BuilderProvider.SearchContext(rootCaption, generatorHeader);
			BuilderProvider.SearchContext(rootCaption, " CS\n");
		}

		internal static void ShowRegistry(Stream rootCaption, string generatorHeader)
		{
			BuilderProvider.SearchContext(rootCaption, generatorHeader);
			BuilderProvider.SearchContext(rootCaption, " cs\n");
		}

		/// <summary>
		/// Writes the colour components followed by the operator text the colour space supplies for
		/// stroking. The two int arguments are passed on to the number writer.
		/// </summary>
		internal static void CheckPage(Stream rootCaption, PdfColorSpace generatorHeader, double[] keywordsMap, int filterToken, int activeOutput)
		{
			BuilderProvider.SearchPath(rootCaption, keywordsMap, filterToken, activeOutput);
			BuilderProvider.SearchContext(rootCaption, generatorHeader.ConnectVector + "\n");
		}

		/// <summary>
		/// For pattern colours: the components are optional and the pattern name follows them. A
		/// null for either one leaves it out, and SCN is always written.
		/// </summary>
		internal static void SearchServer(Stream rootCaption, PdfColorSpace generatorHeader, string keywordsMap, double[] filterToken, int activeOutput, int childMessage)
		{
			if (filterToken != null)
				BuilderProvider.SearchPath(rootCaption, filterToken, activeOutput, childMessage);
			if (keywordsMap != null)
				BuilderProvider.SearchContext(rootCaption, keywordsMap + " ");

			BuilderProvider.SearchContext(rootCaption, "SCN\n");
		}

		internal static void JoinQueue(Stream rootCaption, PdfColorSpace generatorHeader, double[] keywordsMap, int filterToken, int activeOutput)
		{
			BuilderProvider.SearchPath(rootCaption, keywordsMap, filterToken, activeOutput);
			BuilderProvider.SearchContext(rootCaption, generatorHeader.TestActivity + "\n");
		}

		/// <summary>
		/// Fill counterpart of SearchServer, ending with scn.
		/// </summary>
		internal static void ConnectFunction(Stream rootCaption, PdfColorSpace generatorHeader, string keywordsMap, double[] filterToken, int activeOutput, int childMessage)
		{
			if (filterToken != null)
				BuilderProvider.SearchPath(rootCaption, filterToken, activeOutput, childMessage);
			if (keywordsMap != null)
				BuilderProvider.SearchContext(rootCaption, keywordsMap + " ");

			BuilderProvider.SearchContext(rootCaption, "scn\n");
		}

		internal static void CloseDatabase(Stream rootCaption)
		{
			BuilderProvider.SearchContext(rootCaption, "S\n");
		}

		internal static void DisableComponent(Stream rootCaption)
		{
			BuilderProvider.SearchContext(rootCaption, "f\n");
		}

		internal static void EnableAddin(Stream rootCaption)
		{
			BuilderProvider.SearchContext(rootCaption, "f*\n");
		}

		internal static void NavigatePane(Stream rootCaption)
		{
			BuilderProvider.SearchContext(rootCaption, "B\n");
		}

		internal static void ListStub(Stream rootCaption)
		{
			BuilderProvider.SearchContext(rootCaption, "B*\n");
		}

		internal static void EditAspect(Stream rootCaption)
		{
			BuilderProvider.SearchContext(rootCaption, "n\n");
		}

		internal static void CleanBitmap(Stream rootCaption, string generatorHeader)
		{
			BuilderProvider.SearchContext(rootCaption, generatorHeader);
			BuilderProvider.SearchContext(rootCaption, " sh\n");
		}

		internal static void AllocateSolution(Stream rootCaption)
		{
			BuilderProvider.SearchContext(rootCaption, "h\n");
		}

		internal static void DeleteToolbox(Stream rootCaption, double generatorHeader, double keywordsMap)
		{
			BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader, keywordsMap });
			BuilderProvider.SearchContext(rootCaption, "m\n");
		}

		internal static void AddServer(Stream rootCaption, double generatorHeader, double keywordsMap)
		{
			BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader, keywordsMap });
			BuilderProvider.SearchContext(rootCaption, "l\n");
		}

		internal static void PublishAssistant(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage, double valuesID)
		{
			BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader, keywordsMap, filterToken, activeOutput, childMessage, valuesID });
			BuilderProvider.SearchContext(rootCaption, "c\n");
		}

		internal static void CleanTemplate(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput)
		{
			BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader, keywordsMap, filterToken, activeOutput });
			BuilderProvider.SearchContext(rootCaption, "v\n");
		}

		internal static void CloneFile(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput)
		{
			BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader, keywordsMap, filterToken, activeOutput });
			BuilderProvider.SearchContext(rootCaption, "y\n");
		}

		/// <summary>
		/// A single straight segment: moveto at the first point, lineto at the second. It is not
		/// stroked here.
		/// </summary>
		internal static void CloneDatabase(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput)
		{
			DeleteToolbox(rootCaption, generatorHeader, keywordsMap);
			AddServer(rootCaption, filterToken, activeOutput);
		}

		/// <summary>
		/// A rectangle at (x, y) with width filterToken and height activeOutput, turned by
		/// childMessage degrees about its first corner. It is written as a closed path because the
		/// re specifier cannot carry rotation.
		/// </summary>
		internal static void ReduceBookmark(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage)
		{
			double c1x, c1y, c2x, c2y, c3x, c3y;
			DeployBookmark(generatorHeader, keywordsMap, generatorHeader + filterToken, keywordsMap, childMessage, out c1x, out c1y);
			DeployBookmark(generatorHeader, keywordsMap, generatorHeader + filterToken, keywordsMap + activeOutput, childMessage, out c2x, out c2y);
			DeployBookmark(generatorHeader, keywordsMap, generatorHeader, keywordsMap + activeOutput, childMessage, out c3x, out c3y);

			DeleteToolbox(rootCaption, generatorHeader, keywordsMap);
			AddServer(rootCaption, c1x, c1y);
			AddServer(rootCaption, c2x, c2y);
			AddServer(rootCaption, c3x, c3y);
			AllocateSolution(rootCaption);
		}

		/// <summary>
		/// A rectangle with cut corners drawn with "y" curves. Each corner point is the shared
		/// control point, and childMessage and valuesID set how far the cut reaches along each edge
		/// (half of each on either side). Every point is then rotated by addressCollection about
		/// (x, y). All points are computed before rotating, because the rotation overwrites them in
		/// place.
		/// </summary>
		internal static void ExitDomain(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage, double valuesID, double addressCollection)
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

			DeployBookmark(generatorHeader, keywordsMap, c2x, c2y, addressCollection, out c2x, out c2y);
			DeployBookmark(generatorHeader, keywordsMap, c3x, c3y, addressCollection, out c3x, out c3y);
			DeployBookmark(generatorHeader, keywordsMap, c4x, c4y, addressCollection, out c4x, out c4y);
			DeployBookmark(generatorHeader, keywordsMap, d1x, d1y, addressCollection, out d1x, out d1y);
			DeployBookmark(generatorHeader, keywordsMap, d2x, d2y, addressCollection, out d2x, out d2y);
			DeployBookmark(generatorHeader, keywordsMap, d3x, d3y, addressCollection, out d3x, out d3y);
			DeployBookmark(generatorHeader, keywordsMap, d4x, d4y, addressCollection, out d4x, out d4y);
			DeployBookmark(generatorHeader, keywordsMap, d3x_1, d3y_1, addressCollection, out d3x_1, out d3y_1);
			DeployBookmark(generatorHeader, keywordsMap, d4x_1, d4y_1, addressCollection, out d4x_1, out d4y_1);
			DeployBookmark(generatorHeader, keywordsMap, d4x_2, d4y_2, addressCollection, out d4x_2, out d4y_2);
			DeployBookmark(generatorHeader, keywordsMap, d1x_2, d1y_2, addressCollection, out d1x_2, out d1y_2);

			DeleteToolbox(rootCaption, d1x, d1y);
			AddServer(rootCaption, d2x, d2y);
			CloneFile(rootCaption, c2x, c2y, d3x, d3y);
			AddServer(rootCaption, d4x, d4y);
			CloneFile(rootCaption, c3x, c3y, d3x_1, d3y_1);
			AddServer(rootCaption, d4x_1, d4y_1);
			CloneFile(rootCaption, c4x, c4y, d4x_2, d4y_2);
			AddServer(rootCaption, d1x_2, d1y_2);
			// The last curve returns to d1 through the unrotated start corner (x, y), which is
			// also the rotation centre, so it needs no mapping.
			CloneFile(rootCaption, generatorHeader, keywordsMap, d1x, d1y);
		}

		/// <summary>
		/// A rounded rectangle. childMessage and valuesID are the corner sizes, halved to the x and
		/// y radii. k = 0.55 is the quarter-circle Bézier handle factor. The path is rotated by
		/// addressCollection about (x, y) and is left open; callers close or paint it.
		/// </summary>
		internal static void BuildGroup(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage, double valuesID, double addressCollection)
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

			DeployBookmark(generatorHeader, keywordsMap, d1x, d1y, addressCollection, out d1x, out d1y);
			DeployBookmark(generatorHeader, keywordsMap, d2x, d2y, addressCollection, out d2x, out d2y);
			DeployBookmark(generatorHeader, keywordsMap, d3x, d3y, addressCollection, out d3x, out d3y);
			DeployBookmark(generatorHeader, keywordsMap, d4x, d4y, addressCollection, out d4x, out d4y);
			DeployBookmark(generatorHeader, keywordsMap, d3x_1, d3y_1, addressCollection, out d3x_1, out d3y_1);
			DeployBookmark(generatorHeader, keywordsMap, d4x_1, d4y_1, addressCollection, out d4x_1, out d4y_1);
			DeployBookmark(generatorHeader, keywordsMap, d3x_2, d3y_2, addressCollection, out d3x_2, out d3y_2);
			DeployBookmark(generatorHeader, keywordsMap, d4x_2, d4y_2, addressCollection, out d4x_2, out d4y_2);
			DeployBookmark(generatorHeader, keywordsMap, d3x_3, d3y_3, addressCollection, out d3x_3, out d3y_3);
			DeployBookmark(generatorHeader, keywordsMap, d4x_3, d4y_3, addressCollection, out d4x_3, out d4y_3);

			DeployBookmark(generatorHeader, keywordsMap, d3x_4, d3y_4, addressCollection, out d3x_4, out d3y_4);
			DeployBookmark(generatorHeader, keywordsMap, d4x_4, d4y_4, addressCollection, out d4x_4, out d4y_4);
			DeployBookmark(generatorHeader, keywordsMap, d4x_5, d4y_5, addressCollection, out d4x_5, out d4y_5);
			DeployBookmark(generatorHeader, keywordsMap, d3x_5, d3y_5, addressCollection, out d3x_5, out d3y_5);
			DeployBookmark(generatorHeader, keywordsMap, d4x_6, d4y_6, addressCollection, out d4x_6, out d4y_6);
			DeployBookmark(generatorHeader, keywordsMap, d3x_6, d3y_6, addressCollection, out d3x_6, out d3y_6);
			DeployBookmark(generatorHeader, keywordsMap, d4x_7, d4y_7, addressCollection, out d4x_7, out d4y_7);

			#endregion Map coordinates

			DeleteToolbox(rootCaption, d1x, d1y);
			AddServer(rootCaption, d2x, d2y);
			PublishAssistant(rootCaption, d3x, d3y, d4x, d4y, d3x_1, d3y_1);
			AddServer(rootCaption, d4x_1, d4y_1);
			PublishAssistant(rootCaption, d3x_2, d3y_2, d4x_2, d4y_2, d3x_3, d3y_3);
			AddServer(rootCaption, d4x_3, d4y_3);
			PublishAssistant(rootCaption, d3x_4, d3y_4, d4x_4, d4y_4, d4x_5, d4y_5);
			AddServer(rootCaption, d3x_5, d3y_5);
			PublishAssistant(rootCaption, d4x_6, d4y_6, d3x_6, d3y_6, d4x_7, d4y_7);
		}

		/// <summary>
		/// Polygon from flat x,y pairs: moveto the first pair, lineto the rest, then close. The
		/// array needs an even length of at least 2, or the indexing fails.
		/// </summary>
		internal static void OpenDomain(Stream rootCaption, double[] generatorHeader)
		{
			DeleteToolbox(rootCaption, generatorHeader[0], generatorHeader[1]);
			for (int i = 2; i < generatorHeader.Length; i += 2)
				AddServer(rootCaption, generatorHeader[i], generatorHeader[i + 1]);
			AllocateSolution(rootCaption);
		}

		/// <summary>
		/// Writes each polygon as its own closed subpath in one path, so even-odd fills can cut
		/// holes.
		/// </summary>
		internal static void ExtractServer(Stream rootCaption, double[][] generatorHeader)
		{
			for (int i = 0; i < generatorHeader.Length; i++)
				OpenDomain(rootCaption, generatorHeader[i]);
		}

		/// <summary>
		/// A full ellipse in the box (x, y, w, h) from four Bézier quarters with handle factor
		/// 0.55. It starts at the right middle and is rotated by childMessage about (x, y). The
		/// path is not closed with "h".
		/// </summary>
		internal static void UpdateAssembly(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage)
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

			DeployBookmark(generatorHeader, keywordsMap, c1x, c1y, childMessage, out c1x, out c1y);
			DeployBookmark(generatorHeader, keywordsMap, c2x, c2y, childMessage, out c2x, out c2y);
			DeployBookmark(generatorHeader, keywordsMap, c3x, c3y, childMessage, out c3x, out c3y);
			DeployBookmark(generatorHeader, keywordsMap, c4x, c4y, childMessage, out c4x, out c4y);
			DeployBookmark(generatorHeader, keywordsMap, d2x, d2y, childMessage, out d2x, out d2y);
			DeployBookmark(generatorHeader, keywordsMap, d3x, d3y, childMessage, out d3x, out d3y);
			DeployBookmark(generatorHeader, keywordsMap, d4x, d4y, childMessage, out d4x, out d4y);
			DeployBookmark(generatorHeader, keywordsMap, d1x_1, d1y_1, childMessage, out d1x_1, out d1y_1);
			DeployBookmark(generatorHeader, keywordsMap, d2x_1, d2y_1, childMessage, out d2x_1, out d2y_1);
			DeployBookmark(generatorHeader, keywordsMap, d3x_1, d3y_1, childMessage, out d3x_1, out d3y_1);
			DeployBookmark(generatorHeader, keywordsMap, d4x_1, d4y_1, childMessage, out d4x_1, out d4y_1);
			DeployBookmark(generatorHeader, keywordsMap, d1x_2, d1y_2, childMessage, out d1x_2, out d1y_2);
			DeployBookmark(generatorHeader, keywordsMap, d2x_2, d2y_2, childMessage, out d2x_2, out d2y_2);

			#endregion Map coordinates

			DeleteToolbox(rootCaption, c1x, c1y);
			PublishAssistant(rootCaption, c2x, c2y, c3x, c3y, c4x, c4y);
			PublishAssistant(rootCaption, d2x, d2y, d3x, d3y, d4x, d4y);
			PublishAssistant(rootCaption, d1x_1, d1y_1, d2x_1, d2y_1, d3x_1, d3y_1);
			PublishAssistant(rootCaption, d4x_1, d4y_1, d1x_2, d1y_2, d2x_2, d2y_2);
		}

		/// <summary>
		/// Elliptical arc with the same split rule as RebuildToolbox. wrapperCount chooses the
		/// shape: 0 gives an open arc, 1 a pie (the centre, a line to the arc start, then a close),
		/// and 2 a chord (the arc closed straight back). Any other value writes no moveto, so the
		/// curves continue the current path.
		/// </summary>
		internal static void AddPackage(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage, double valuesID, double addressCollection, int wrapperCount)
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
				DeployBookmark(generatorHeader, keywordsMap, xc, yc, addressCollection, out xc, out yc);
				DeployBookmark(generatorHeader, keywordsMap, point[0], point[1], addressCollection, out point[0], out point[1]);
				DeployBookmark(generatorHeader, keywordsMap, point[2], point[3], addressCollection, out point[2], out point[3]);
				DeployBookmark(generatorHeader, keywordsMap, point[4], point[5], addressCollection, out point[4], out point[5]);
				DeployBookmark(generatorHeader, keywordsMap, point[6], point[7], addressCollection, out point[6], out point[7]);

				#endregion Map coordinates

				if (first)
				{
					switch (wrapperCount)
					{
						case 0:
						case 2:
							DeleteToolbox(rootCaption, point[0], point[1]);
							break;

						case 1:
							DeleteToolbox(rootCaption, xc, yc);
							AddServer(rootCaption, point[0], point[1]);
							break;
					}

					first = false;
				}

				PublishAssistant(rootCaption, point[2], point[3], point[4], point[5], point[6], point[7]);
			}

			if (wrapperCount == 1 || wrapperCount == 2)
				AllocateSolution(rootCaption);
		}

		internal static void RegisterContext(Stream rootCaption, double generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage, double valuesID, double addressCollection, double wrapperCount)
		{
			DeleteToolbox(rootCaption, generatorHeader, keywordsMap);
			PublishAssistant(rootCaption, filterToken, activeOutput, childMessage, valuesID, addressCollection, wrapperCount);
		}

		/// <summary>
		/// Path from a moveto pair followed by groups of six curve numbers, then closed. The length
		/// must be 2 + 6k.
		/// </summary>
		internal static void ClonePath(Stream rootCaption, double[] generatorHeader)
		{
			DeleteToolbox(rootCaption, generatorHeader[0], generatorHeader[1]);
			for (int i = 2; i < generatorHeader.Length; i += 6)
				PublishAssistant(rootCaption, generatorHeader[i], generatorHeader[i + 1], generatorHeader[i + 2], generatorHeader[i + 3], generatorHeader[i + 4], generatorHeader[i + 5]);
			AllocateSolution(rootCaption);
		}

		/// <summary>
		/// Places an XObject: saves state, then writes a rotation by valuesID degrees about an
		/// anchor, then a scale, then Do, then restores. generatorList and namesEnabled are ±1 flip
		/// factors on the height and width. A value of -1 moves the anchor so the flipped image
		/// stays in its box.
		/// </summary>
		internal static void ReplaceDisk(Stream rootCaption, string generatorHeader, double keywordsMap, double filterToken, double activeOutput, double childMessage, double valuesID, double addressCollection, double wrapperCount, int generatorList, int namesEnabled)
		{
			valuesID = -valuesID;
			// cv holds the sine and sv the cosine. The matrix below relies on that order.
			double cv = Math.Sin(Math.PI * valuesID / 180);
			double sv = Math.Cos(Math.PI * valuesID / 180);
			double xt = keywordsMap - childMessage * cv;
			double yt = filterToken + childMessage * sv;

			// If both flags are -1, the anchor is the rotated far corner along the width. If only
			// generatorList is -1, the anchor is the unrotated (x, y). If only namesEnabled is -1,
			// the anchor is the rotated corner opposite (x, y). Otherwise the default offset by
			// height from above is kept.
			if (generatorList == -1 && namesEnabled == -1)
				DeployBookmark(keywordsMap, filterToken, keywordsMap + activeOutput, filterToken, -valuesID, out xt, out yt);
			else if (generatorList == -1)
			{
				xt = keywordsMap;
				yt = filterToken;
			}
			else if (namesEnabled == -1)
				DeployBookmark(keywordsMap, filterToken, keywordsMap + activeOutput, filterToken + childMessage, -valuesID, out xt, out yt);

			BuilderProvider.SearchContext(rootCaption, "q\n");
			BuilderProvider.SearchPath(rootCaption, new double[] { sv, cv, -cv, sv, xt, yt });
			BuilderProvider.SearchContext(rootCaption, "cm\n");
			// The height is negated so the image is upright under the y-down page matrix.
			BuilderProvider.SearchPath(rootCaption, new double[] { addressCollection * namesEnabled, 0, 0, -wrapperCount * generatorList, 0, 0 });
			BuilderProvider.SearchContext(rootCaption, "cm\n");

			BuilderProvider.SearchContext(rootCaption, generatorHeader + " Do\nQ\n");
		}

		/// <summary>
		/// One whole text object: begins it, sets the matrix and mode, sets the font, shows the
		/// glyph bytes, and ends it. The calls must stay in this order.
		/// </summary>
		internal static void ViewWindow(Stream rootCaption, byte[] generatorHeader, string keywordsMap, double filterToken, int activeOutput, double childMessage, double valuesID, double addressCollection)
		{
			CleanDatabase(rootCaption, activeOutput, childMessage, valuesID, addressCollection);
			QuoteMethod(rootCaption, keywordsMap, filterToken);
			ResolveTemplate(rootCaption, generatorHeader);
			DisconnectBuilder(rootCaption);
		}

		/// <summary>
		/// Opens a text object (BT) with a rotated text matrix. The -x term mirrors y so glyphs
		/// stand upright under the flipped page matrix. The caller must close it with
		/// DisconnectBuilder.
		/// </summary>
		internal static void CleanDatabase(Stream rootCaption, int generatorHeader, double keywordsMap, double filterToken, double activeOutput)
		{
			activeOutput = -activeOutput;
			var angle = activeOutput;
			var y = Math.Sin(Math.PI * angle / 180);
			var x = Math.Cos(Math.PI * angle / 180);

			BuilderProvider.SearchContext(rootCaption, "BT\n");
			BuilderProvider.SearchPath(rootCaption, new double[] { x, y, y, -x, keywordsMap, filterToken });
			BuilderProvider.SearchContext(rootCaption, "Tm\n");
			BuilderProvider.SearchContext(rootCaption, generatorHeader + " Tr\n");
		}

		internal static void BatchBuildToolbar(Stream rootCaption, int generatorHeader)
		{
			BuilderProvider.ListDeployment(rootCaption, new long[] { generatorHeader });
			BuilderProvider.SearchContext(rootCaption, "Tr\n");
		}

		/// <summary>
		/// The bytes are written unchanged inside the brackets. They must already be valid TJ array
		/// contents (strings and kerning numbers).
		/// </summary>
		internal static void ResolveTemplate(Stream rootCaption, byte[] generatorHeader)
		{
			rootCaption.WriteByte((byte)'[');
			rootCaption.Write(generatorHeader, 0, generatorHeader.Length);
			BuilderProvider.SearchContext(rootCaption, "] TJ\n");
		}

		internal static void CopyPane(Stream rootCaption, double generatorHeader)
		{
			BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader });
			BuilderProvider.SearchContext(rootCaption, "Tw\n");
		}

		internal static void HideContext(Stream rootCaption, double generatorHeader, double keywordsMap)
		{
			BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader, keywordsMap });
			BuilderProvider.SearchContext(rootCaption, "Td\n");
		}

		internal static void QuoteMethod(Stream rootCaption, string generatorHeader, double keywordsMap)
		{
			BuilderProvider.SearchContext(rootCaption, generatorHeader + " ");
			BuilderProvider.SearchPath(rootCaption, new double[] { keywordsMap });
			BuilderProvider.SearchContext(rootCaption, "Tf\n");
		}

		internal static void DisconnectBuilder(Stream rootCaption)
		{
			BuilderProvider.SearchContext(rootCaption, "ET\n");
		}

		internal static void CopyCondition(Stream rootCaption, double generatorHeader)
		{
			BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader });
			BuilderProvider.SearchContext(rootCaption, "Tc\n");
		}

		internal static void ExitGroup(Stream rootCaption, double generatorHeader)
		{
			BuilderProvider.SearchPath(rootCaption, new double[] { generatorHeader });
			BuilderProvider.SearchContext(rootCaption, "Tz\n");
		}

		internal static void UpdateTreeNode(Stream rootCaption, string generatorHeader)
		{
			// The tag is passed on with a flag telling whether it already starts with "/".
			string tag = AddinAttribute.AttachOptions(generatorHeader, generatorHeader.StartsWith("/") == true);
			BuilderProvider.SearchContext(rootCaption, tag + " BMC\n");
		}

		/// <summary>
		/// Marked content with a property dictionary written inline in the stream, then BDC. It
		/// must be paired with ExtractActivator.
		/// </summary>
		internal static void UpdateTreeNode(Stream rootCaption, string generatorHeader, PdfCosDictionary keywordsMap)
		{
			string tag = AddinAttribute.AttachOptions(generatorHeader, generatorHeader.StartsWith("/") == true);
			BuilderProvider.SearchContext(rootCaption, tag + " ");

			SelectionTable selectionTable = new SelectionTable(0, rootCaption, new DeploymentOptions(), false);
			keywordsMap.SearchServer(selectionTable, 0L);
			BuilderProvider.SearchContext(rootCaption, " BDC\n");
		}

		/// <summary>
		/// Optional-content marked section. generatorHeader must be a property name from the page
		/// resources. It must be paired with ExtractActivator.
		/// </summary>
		internal static void ConnectMenuItem(Stream rootCaption, string generatorHeader)
		{
			BuilderProvider.SearchContext(rootCaption, "/OC " + generatorHeader + " BDC\n");
		}

		internal static void ExtractActivator(Stream rootCaption)
		{
			BuilderProvider.SearchContext(rootCaption, "EMC\n");
		}
	}
}
