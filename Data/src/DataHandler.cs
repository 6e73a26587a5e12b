/*
 * Helpers for a 194 by 194 grid of pressure readings. The grid is held row by row in flat float
 * arrays or lists. Frames become 8-bit indexed bitmaps: GetFrame and GetTransparentFrame pick a
 * palette, and GetPixelData scales each reading against the frame maximum from FindMaximum. Other
 * helpers rotate frames, find centres of pressure, split load into quadrants around such a centre,
 * and average per-zone pressure over frames into percent-of-peak tracks. The drawing helpers move
 * recorded points into a target rectangle and build WPF visuals or geometries from them. The only
 * shared state is constants, and several methods log exceptions through LoggerAsync and return
 * null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using welvario.logger;
using Data.Enum;
using Drawing = System.Drawing;
    
namespace Data
{
	public static class DataHandler
	{
		/// <summary>
		/// Side length of the square sensor grid, so a full frame has 194 * 194 = 37636 cells, the
		/// literal used in GetPixelData.
		/// </summary>
		private const int NUMBER_OF_SENSORS = 194;
		/// <summary>
		/// Used two ways: MapWithInterpolation adds it to the scaled window origin and size, and
		/// MakeUpCOP multiplies frame numbers by it to get list positions.
		/// </summary>
		private const int INTERPOLATION_FACTOR = 2;

		/// <summary>
		/// Divided by 64 in the foot-size helpers to get the size of one plate cell.
		/// </summary>
		private static readonly Size RealPlateSize = TcsConstants.RealPlateSize;

		#region Win32

		/// <summary>
		/// Passing IntPtr.Zero returns the device context of the whole screen; every GetDC here is
		/// paired with ReleaseDC.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern IntPtr GetDC(IntPtr hwnd);

		[DllImport("user32.dll")]
		private static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

		#endregion Win32

		/// <summary>
		/// Builds a 255-entry Indexed8 palette: 5 background entries, then ten bands of 25 entries,
		/// one band per zone in the order T1 through LH. GetZones multiplies zone numbers by 25, so
		/// a value n lands in band n.
		/// </summary>
		public static List<Color> SetZoneColorPalette(Color background)
		{
			var lstColor = new List<Color>();

			// Indexes 0-4 stay background, so cells with zone value 0 draw as background.
			for (var i = 0; i < 5; i++)
			{
				lstColor.Add(background);
			}

			// Indexes 5-29 form the first band, so zone value 1 (index 25) takes the T1 colour.
			for (var i = 0; i < 25; i++)
			{
				lstColor.Add(GetZoneColor((int)ZoneTypes.T1));
			}

			for (var i = 0; i < 25; i++)
			{
				lstColor.Add(GetZoneColor((int)ZoneTypes.T2_5));
			}

			for (var i = 0; i < 25; i++)
			{
				lstColor.Add(GetZoneColor((int)ZoneTypes.M1));
			}

			for (var i = 0; i < 25; i++)
			{
				lstColor.Add(GetZoneColor((int)ZoneTypes.M2));
			}

			for (var i = 0; i < 25; i++)
			{
				lstColor.Add(GetZoneColor((int)ZoneTypes.M3));
			}

			for (var i = 0; i < 25; i++)
			{
				lstColor.Add(GetZoneColor((int)ZoneTypes.M4));
			}

			for (var i = 0; i < 25; i++)
			{
				lstColor.Add(GetZoneColor((int)ZoneTypes.M5));
			}

			for (var i = 0; i < 25; i++)
			{
				lstColor.Add(GetZoneColor((int)ZoneTypes.MF));
			}

			for (var i = 0; i < 25; i++)
			{
				lstColor.Add(GetZoneColor((int)ZoneTypes.MH));
			}

			for (var i = 0; i < 25; i++)
			{
				lstColor.Add(GetZoneColor((int)ZoneTypes.LH));
			}

			return lstColor;
		}

		/// <summary>
		/// Any value that matches no case falls to Colors.Blue.
		/// </summary>
		public static Color GetZoneColor(int zone)
		{
			switch (zone)
			{
				case (int)ZoneTypes.T1:
					return Color.FromRgb(23, 171, 255); //1T = blue

				case (int)ZoneTypes.T2_5:
					return Color.FromRgb(0, 53, 0); //2-5T = dark green

				case (int)ZoneTypes.M1:
					return Color.FromRgb(255, 0, 0); //M1 = red

				case (int)ZoneTypes.M2:
					return Color.FromRgb(255, 166, 255); //M2 = light pink

				case (int)ZoneTypes.M3:
					return Color.FromRgb(128, 128, 128); //M3 = dak gray

				case (int)ZoneTypes.M4:
					return Color.FromRgb(23, 171, 255); //M4 = blue

				case (int)ZoneTypes.M5:
					return Color.FromRgb(255, 153, 0); //M5 = Yellow

				case (int)ZoneTypes.MF:
					return Color.FromRgb(107, 170, 120); //MF = green

				case (int)ZoneTypes.MH:
					return Color.FromRgb(255, 40, 255); //MH = purple

				case (int)ZoneTypes.LH:
					return Color.FromRgb(0, 0, 225); //LH = blue
				default:
					return Colors.Blue;
			}
		}

		/// <summary>
		/// Same layout as the zone palette: 5 transparent entries, then 250 entries of one colour,
		/// so only zone value 0 stays see-through.
		/// </summary>
		public static List<Color> SetMonoColorPalette(Color color)
		{
			var lstColor = new List<Color>();

			for (var i = 0; i < 5; i++)
			{
				lstColor.Add(Colors.Transparent);
			}

			for (var i = 0; i < 250; i++)
			{
				lstColor.Add(color);
			}

			return lstColor;
		}

		/// <summary>
		/// Converts one full frame into Indexed8 bytes. The rows are written in reverse order while
		/// the columns keep their order, and each reading is scaled so the frame maximum maps to
		/// 255 / divider.
		/// </summary>
		private static byte[] GetPixelData(float[] buffer,  float divider, float threshold = 0f)
		{
			//check
			if (buffer.Length == 0)
			{
				return null;
			}

			// FindMaximum appends a 0, so max is never negative; a positive threshold raises max
			// and dims the whole image.
			var max = FindMaximum(buffer) + threshold;
			// Worked example: max 100, divider 1 gives k = 2.55, so a reading of 50 becomes 127.5.
			var k = 255f / (divider * max);
			var data = new byte[37636];

			// Source index 37636 - z - offset - 1 equals (193 - x) * 194 + (193 - z), so output
			// row x holds input row 193 - x.
			for (var x = 0; x < NUMBER_OF_SENSORS; x++)
			{
				var offset = x * NUMBER_OF_SENSORS;

				for (var z = 0; z < NUMBER_OF_SENSORS; z++)
				{
					var newVal = buffer[37636 - z - offset - 1] * k;
					// Results above 255 clamp to 255; the rest round by adding 0.5, so 127.5
					// becomes 128.
					var value = (byte)(newVal > 255 ? 255 : newVal + .5f);
					data[NUMBER_OF_SENSORS - z - 1 + offset] = value;
				}
			}

			return data;
		}

		/// <summary>
		/// The encoder writes JPEG data whatever the extension. The path is relative to the current
		/// directory, and FileStream throws if the Frames folder does not exist there.
		/// </summary>
		public static void SaveBitmapSource(BitmapSource bitmapSource, LeftOrRight which, int currFrame)
		{
			var encoder = new JpegBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(bitmapSource));

			// FileMode.Create overwrites an earlier image with the same side and frame number.
			using (var stream = new FileStream(string.Format("Frames\\scan_{0}_{1}.bmp", which, currFrame), FileMode.Create))
			{
				encoder.Save(stream);
			}
		}

		/// <summary>
		/// A null from GetPixelData (empty buffer) or any exception during creation is logged where
		/// needed and returns null.
		/// </summary>
		public static BitmapSource GetFrame(this float[] buffer,  float divider, BitmapPalette palette, float threshold = 0f)
		{
			try
			{
				var data = GetPixelData(buffer, divider, threshold);
				if (data == null)
				{
					return null;
				}
				// One byte per pixel in Indexed8, so the stride equals the width of 194; the
				// bitmap is tagged at 300 dpi.
				return BitmapSource.Create(NUMBER_OF_SENSORS, NUMBER_OF_SENSORS, 300, 300, PixelFormats.Indexed8, palette, data, NUMBER_OF_SENSORS);
			}
			catch (Exception ex)
			{
				LoggerAsync.Current.LogError(ex);
				return null;
			}
		}

		/// <summary>
		/// The scan type only picks the reversed palette: OldGaitScan gets the old one and every
		/// other type the modern one.
		/// </summary>
		public static BitmapSource GetFrame(this float[] buffer, ScanTypeId scanTypeId,  float divider, float threshold = 0f)
		{
			if (buffer == null || buffer.Length == 0) { return null; }
			var palette = scanTypeId == ScanTypeId.OldGaitScan ? PaletteFactory.OldReversedPalette : PaletteFactory.ModernReversedPalette;
			return GetFrame(buffer, divider, palette, threshold);
		}

		/// <summary>
		/// Like the overload above but uses the transparent palettes and no threshold; errors are
		/// logged and give null.
		/// </summary>
		public static BitmapSource GetTransparentFrame(float[] buffer, ScanTypeId scanTypeId,  float divider)
		{
			try
			{
				if (buffer == null || buffer.Length == 0) { return null; }

				var palette = scanTypeId == ScanTypeId.OldGaitScan ? PaletteFactory.TransparentOldBitmapPalette : PaletteFactory.TransparentModernBitmapPalette;
				return GetFrame(buffer, divider, palette);
			}
			catch (Exception ex)
			{
				LoggerAsync.Current.LogError(ex);
				return null;
			}
		}

		/// <summary>
		/// Maps zone numbers 1-10 to short labels in the same order as the zone palette bands;
		/// GetLocalPressure uses this numbering as i + 1. Other numbers give an empty string.
		/// </summary>
		public static string ZoneLabelBrief(int zone)
		{
			switch (zone)
			{
				case 1:
					return "T1";

				case 2:
					return "T25";

				case 3:
					return "M1";

				case 4:
					return "M2";

				case 5:
					return "M3";

				case 6:
					return "M4";

				case 7:
					return "M5";

				case 8:
					return "MF";

				case 9:
					return "MH";

				case 10:
					return "LH";

				default:
					return "";
			}
		}

		/// <summary>
		/// Long-form names for the same 1-10 zone numbering; other numbers give an empty string.
		/// </summary>
		public static string ZoneLabelFull(int zone)
		{
			switch (zone)
			{
				case 1:
					return "1st Toe";

				case 2:
					return "Toes 2-5";

				case 3:
					return "1st Metatarsal";

				case 4:
					return "2nd Metatarsal";

				case 5:
					return "3th Metatarsal";

				case 6:
					return "4th Metatarsal";

				case 7:
					return "5th Metatarsal";

				case 8:
					return "Mid Foot";

				case 9:
					return "Medial Heel";

				case 10:
					return "Lateral Heel";

				default:
					return "";
			}
		}

		/// <summary>
		/// Renders a zone map. Each cell's zone number is multiplied by 25 to index the palette,
		/// and rows are written in reverse order like GetPixelData. A null color picks the
		/// multi-zone palette; otherwise every zone is drawn in the one given colour.
		/// </summary>
		public static BitmapSource GetZones(List<float> buffer, object color, Color background)
		{
			try
			{
				BitmapPalette currentPalette;
				const float dpi = 300;
				const int columns = NUMBER_OF_SENSORS;
				const int rows = NUMBER_OF_SENSORS;

				var rawData = new byte[columns * rows];

				for (var row = 0; row < rows; row++)
				{
					var offset = row * columns;

					for (var col = 0; col < columns; col++)
					{
						// Zone 10 gives 250, the last LH entry. A value of 11 or more gives 275
						// and above, which falls outside the 0-254 range of these palettes.
						var value = buffer[columns * rows - col - offset - 1] * 25.0f;
						rawData[columns - col - 1 + offset] = (byte)value;
					}
				}

				// color is boxed, so a non-null value must be a Color or the cast throws; the
				// catch logs it and returns null.
				if (color == null)
				{
					currentPalette = new BitmapPalette(SetZoneColorPalette(background));
				}
				else
				{
					currentPalette = new BitmapPalette(SetMonoColorPalette((Color)color));
				}

				return BitmapSource.Create(columns, rows, dpi, dpi, PixelFormats.Indexed8, currentPalette, rawData, columns);
			}
			catch (Exception ex)
			{
				LoggerAsync.Current.LogError(ex);
				return null;
			}
		}

		/// <summary>
		/// Float division does not throw, so an empty list gives NaN; a null list throws in Sum, is
		/// logged, and returns 0.
		/// </summary>
		public static float FindAverage(List<float> buffer)
		{
			try
			{
				var average = buffer.Sum() / buffer.Count;
				return average;
			}
			catch (Exception ex)
			{
				LoggerAsync.Current.LogError(ex);
				return 0;
			}
		}

		/// <summary>
		/// Appending a single 0 makes an empty sequence return 0 and keeps the result at least 0.
		/// </summary>
		public static float FindMaximum(IEnumerable<float> buffer)
		{
			return buffer.Concat(new float[1]).Max();
		}

		/// <summary>
		/// Appending the first element leaves the minimum unchanged; an empty list throws at
		/// buffer[0].
		/// </summary>
		public static float FindMinimum(List<float> buffer)
		{
			var empty = buffer[0];

			return buffer.Concat(new[] { empty }).Min();
		}

		public static float FindMaximum(float[] buffer)
		{
			return buffer.Concat(new float[1]).Max();
		}

		/// <summary>
		/// Scans from max = 0, so only strictly positive values count. With no positive value the
		/// result is index 0 and max 0; ties keep the earliest index.
		/// </summary>
		public static void FindMaximum(List<float> buffer, out int index, out float max)
		{
			max = 0;
			index = 0;

			for (var i = 0; i < buffer.Count; i++)
			{
				if (buffer[i] > max)
				{
					max = buffer[i];
					index = i;
				}
			}
		}

		/// <summary>
		/// Returns a new array and leaves the caller's array untouched. Each pass sends the cell at
		/// (row, 193 - col) to (col, row), the pass runs three times, and a null buffer is returned
		/// as null.
		/// </summary>
		public static float[] Rotate90CCW(this float[] buffer)
		{
			if (buffer != null)
			{
				var temp = new float[buffer.Length];
				Array.Copy(buffer, temp, buffer.Length);

				// loop 3 timesfor 90 degrees
				for (var j = 0; j < 3; j++)
				{
					for (var i = 0; i < buffer.Length; i++)
					{
						var row = i / NUMBER_OF_SENSORS;
						var col = i - (row * NUMBER_OF_SENSORS);

						// The input must hold exactly 194 * 194 values, because cells are
						// addressed through NUMBER_OF_SENSORS rather than the array length.
						temp[col * NUMBER_OF_SENSORS + row] = buffer[row * NUMBER_OF_SENSORS + ((NUMBER_OF_SENSORS - 1) - col)];
					}

					// A copy is taken so the next pass reads this result while writing into temp.
					buffer = temp.ToArray();
				}

				temp = null;
			}

			return buffer;
		}

		/// <summary>
		/// Same cell mapping as Rotate90CCW applied twice. A fresh temp each pass keeps reads and
		/// writes on separate arrays.
		/// </summary>
		public static float[] Rotate180(this float[] buffer)
		{
			if (buffer != null)
			{
				var temp = new float[NUMBER_OF_SENSORS * NUMBER_OF_SENSORS];

				// loop 2 times for 180 degrees
				for (var j = 0; j < 2; j++)
				{
					for (var i = 0; i < buffer.Length; i++)
					{
						var row = i / NUMBER_OF_SENSORS;
						var col = i - (row * NUMBER_OF_SENSORS);

						temp[col * NUMBER_OF_SENSORS + row] = buffer[row * NUMBER_OF_SENSORS + ((NUMBER_OF_SENSORS - 1) - col)];
					}

					buffer = temp;
					temp = new float[NUMBER_OF_SENSORS * NUMBER_OF_SENSORS];
				}
			}

			return buffer;
		}

		/// <summary>
		/// True as soon as any reading is non-zero, so an empty sequence gives false.
		/// </summary>
		public static bool IsStarted(this IEnumerable<float> buffer)
		{
			return buffer.Any(t => t != 0);
		}

		/// <summary>
		/// Places a window of input values into an all-zero 194 by 194 list. Window coordinates on
		/// a 64-cell grid are scaled by 3 and shifted by INTERPOLATION_FACTOR, so 64 * 3 + 2 = 194
		/// spans the whole grid.
		/// </summary>
		public static List<float> MapWithInterpolation(DynamicCaculationType dynCalcType, AcquisitionType acqType, List<float> buffer, int _X, int _Y, int _Width, int _Height)
		{
			if (buffer == null)
			{
				return null;
			}

			var offset = 0;
			var index = 0;
			// Example: _X = 10 gives column 32, and _Width = 20 gives 62 columns.
			var x = _X * 3 + INTERPOLATION_FACTOR;
			var y = _Y * 3 + INTERPOLATION_FACTOR;
			var width = _Width * 3 + INTERPOLATION_FACTOR;
			var height = _Height * 3 + INTERPOLATION_FACTOR;
			var returnBuffer = new List<float>();

			for (var i = 0; i < NUMBER_OF_SENSORS * NUMBER_OF_SENSORS; i++)
			{
				returnBuffer.Add(0.0f);
			}

			for (var row = 0; row < height; row++)
			{
				// Rows start at y and are filled left to right from column x. The window must fit
				// inside the grid, or the index passes the end of returnBuffer and throws.
				index = NUMBER_OF_SENSORS * (y + row) + x;

				for (var col = 0; col < width; col++)
				{
					returnBuffer[index + col] = buffer[offset];
					offset++;

					// Once the input runs out, the remaining cells stay zero.
					if (offset >= buffer.Count)
					{
						return returnBuffer;
					}
				}
			}

			return returnBuffer;
		}

		/// <summary>
		/// Crops only when both rect.X and rect.Y exceed 1; otherwise the original bitmap comes
		/// back. A failed crop is logged and also returns the original.
		/// </summary>
		public static BitmapSource CropBitmap(this BitmapSource bitmap, Int32Rect rect)
		{
			try
			{
				if (bitmap != null)
				{
					if (rect.X > 1 && rect.Y > 1)
					{
						return new CroppedBitmap(bitmap, rect);
					}

					return bitmap;
				}

				return null;
			}
			catch (Exception ex)
			{
				LoggerAsync.Current.LogError(ex);
				return bitmap;
			}
		}

		/// <summary>
		/// Reads the screen's horizontal and vertical DPI through GDI+ and returns them as a Size.
		/// </summary>
		public static Size GetScreenResolution()
		{
			float dx;
			float dy;

			var dc = GetDC(IntPtr.Zero);

			using (var g = Drawing.Graphics.FromHdc(dc))
			{
				dx = g.DpiX;
				dy = g.DpiY;
			}

			// Releasing the context after the Graphics object is disposed keeps the GetDC call
			// balanced.
			ReleaseDC(IntPtr.Zero, dc);

			return new Size(dx, dy);
		}

		/// <summary>
		/// Returns the screen's visible clip width and height, read through a screen device
		/// context.
		/// </summary>
		public static Size GetScreenSize()
		{
			float cx;
			float cy;

			var dc = GetDC(IntPtr.Zero);

			using (var g = Drawing.Graphics.FromHdc(dc))
			{
				cx = g.VisibleClipBounds.Width;
				cy = g.VisibleClipBounds.Height;
			}

			ReleaseDC(IntPtr.Zero, dc);

			return new Size(cx, cy);
		}

		/// <summary>
		/// Draws guide lines on one side of the target rectangle: the right edge when
		/// currentLeftOrRight equals 0, otherwise the left edge. Lines join that edge to the first
		/// COP point, the last COP point, and the points at midstanceIndex and propulsionIndex,
		/// plus one line along the edge between the first and last levels. An empty cop list or an
		/// index outside it throws, is logged, and returns null.
		/// </summary>
		public static Geometry GetGaitAnalysis(List<Point> cop, Point startP, Size ratio, Point offset, Size szRect, LeftOrRight currentLeftOrRight, int midstanceIndex, int propulsionIndex)
		{
			try
			{
				var pointTo = new Point();
				var pointFrom = new Point();
				var penfoot = new Pen(Brushes.DarkGray, 2);
				penfoot.DashStyle = DashStyles.Dash;


				// Mapping shared by the drawing helpers is (p - startP) * ratio + offset. Example:
				// startP (10,20), ratio (3,3), offset (5,5) maps (30,40) to (65,65).
				var CopMin_X1 = (cop[0].X - startP.X) * ratio.Width;
				var CopMin_Y1 = (cop[0].Y - startP.Y) * ratio.Height;
				// A mapped Y beyond the rectangle height is pulled to height - 10, so height 300
				// turns 320 into 290; X is not clamped for these two points.
				if (CopMin_Y1 > szRect.Height)
				{
					CopMin_Y1 = szRect.Height - 10;
				}
				pointFrom = currentLeftOrRight == 0 ? new Point(szRect.Width + offset.X, CopMin_Y1 + offset.Y) : new Point(offset.X, CopMin_Y1 + offset.Y);


				var CopEnd_X1 = (cop[cop.Count - 1].X - startP.X) * ratio.Width;
				var CopEnd_Y1 = (cop[cop.Count - 1].Y - startP.Y) * ratio.Height;
				if (CopEnd_Y1 > szRect.Height)
				{
					CopEnd_Y1 = szRect.Height - 10;
				}
				pointTo = currentLeftOrRight == 0 ? new Point(szRect.Width + offset.X, CopEnd_Y1 + offset.Y) : new Point(offset.X, CopEnd_Y1 + offset.Y);


				var geometry = new StreamGeometry();

				using (var ctx = geometry.Open())
				{
					// Each line is its own open figure, so no segments are joined or closed
					// between them.
					ctx.BeginFigure(pointFrom, true, false);
					ctx.LineTo(pointTo, true, true);

					ctx.BeginFigure(pointFrom, true, false);
					ctx.LineTo(new Point(CopMin_X1 + offset.X, CopMin_Y1 + offset.Y), true, true);

					ctx.BeginFigure(pointTo, true, false);
					ctx.LineTo(new Point(CopEnd_X1 + offset.X, CopEnd_Y1 + offset.Y), true, true);

					if (currentLeftOrRight == 0) //Left return
					{
						ctx.BeginFigure(new Point(szRect.Width + offset.X, (cop[midstanceIndex].Y - startP.Y) * ratio.Height + offset.Y), true, false);
						ctx.LineTo(new Point((cop[midstanceIndex].X - startP.X) * ratio.Width + offset.X, (cop[midstanceIndex].Y - startP.Y) * ratio.Height + offset.Y), true, true);

						ctx.BeginFigure(new Point(szRect.Width + offset.X, (cop[propulsionIndex].Y - startP.Y) * ratio.Height + offset.Y), true, false);
						ctx.LineTo(new Point((cop[propulsionIndex].X - startP.X) * ratio.Width + offset.X, (cop[propulsionIndex].Y - startP.Y) * ratio.Height + offset.Y), true, true);
					}
					else
					{
						ctx.BeginFigure(new Point(offset.X, (cop[midstanceIndex].Y - startP.Y) * ratio.Height + offset.Y), true, false);
						ctx.LineTo(new Point((cop[midstanceIndex].X - startP.X) * ratio.Width + offset.X, (cop[midstanceIndex].Y - startP.Y) * ratio.Height + offset.Y), true, true);

						ctx.BeginFigure(new Point(offset.X, (cop[propulsionIndex].Y - startP.Y) * ratio.Height + offset.Y), true, false);
						ctx.LineTo(new Point((cop[propulsionIndex].X - startP.X) * ratio.Width + offset.X, (cop[propulsionIndex].Y - startP.Y) * ratio.Height + offset.Y), true, true);
					}
				}

				return geometry;
			}
			catch (Exception ex)
			{
				LoggerAsync.Current.LogError(ex);
				return null;
			}
		}

		/// <summary>
		/// Maps every point, clamping X and Y that exceed the rectangle to size - 10, and returns
		/// one open polyline through all of them. A null or empty list gives null.
		/// </summary>
		public static Geometry GetCOPLine(this List<Point> cop, Point startP, Size ratio, Point offset, Size szRect)
		{
			if (cop == null)
			{
				return null;
			}

			if (cop.Count < 1)
			{
				return null;
			}

			var ptCOP = new Point[cop.Count];

			for (var i = 0; i < cop.Count; i++)
			{
				var ptX = (cop[i].X - startP.X) * ratio.Width;
				var ptY = (cop[i].Y - startP.Y) * ratio.Height;

				if (ptX > szRect.Width)
				{
					ptX = szRect.Width - 10;
				}

				if (ptY > szRect.Height)
				{
					ptY = szRect.Height - 10;
				}

				ptCOP[i] = new Point(ptX + offset.X, ptY + offset.Y);
			}

			var geometry = new StreamGeometry();

			using (var ctx = geometry.Open())
			{
				// The figure starts at the first point and PolyLineTo lists it again, so the first
				// segment has zero length.
				ctx.BeginFigure(ptCOP[0], true, false);
				ctx.PolyLineTo(ptCOP, true, true);
			}

			return geometry;
		}

		/// <summary>
		/// Returns null unless untill is less than cop.Count; a null cop throws because it is read
		/// before any check.
		/// </summary>
		public static Visual DrawCOPLine(Pen pen, Pen penBorder, int untill, List<Point> cop, Point startP, Size ratio, Point offset, Size szRect)
		{
			if (untill < cop.Count)
			{
				var drawingVisual = new DrawingVisual();
				var drawingContext = drawingVisual.RenderOpen();
				var ptCOP = new Point[cop.Count];

				for (var i = 0; i < cop.Count; i++)
				{
					var ptX = (cop[i].X - startP.X) * ratio.Width;
					var ptY = (cop[i].Y - startP.Y) * ratio.Height;

					if (ptX > szRect.Width)
					{
						ptX = szRect.Width - 10;
					}

					if (ptY > szRect.Height)
					{
						ptY = szRect.Height - 10;
					}

					ptCOP[i] = new Point(ptX + offset.X, ptY + offset.Y);
				}

				// Only points 0 to untill - 1 are joined, so untill of 0 or 1 gives an empty
				// visual. Each segment is drawn first with penBorder and then with pen on top, so
				// the border shows only where penBorder is wider.
				for (var i = 1; i < untill; i++)
				{
					drawingContext.DrawGeometry(null, penBorder, new LineGeometry(ptCOP[i - 1], ptCOP[i]));
					drawingContext.DrawGeometry(null, pen, new LineGeometry(ptCOP[i - 1], ptCOP[i]));
				}

				drawingContext.Close();

				return drawingVisual;
			}

			return null;
		}

		/// <summary>
		/// Draws a 4-unit circle at each mapped and clamped point; a null or empty list gives null.
		/// </summary>
		public static Visual DrawCOPScatter(Pen pen, List<Point> cop, Point startP, Size ratio, Point offset, Size szRect)
		{
			if (cop == null)
			{
				return null;
			}

			if (cop.Count < 1)
			{
				return null;
			}

			var drawingVisual = new DrawingVisual();
			var drawingContext = drawingVisual.RenderOpen();

			foreach (var point in cop)
			{
				var ptX = (point.X - startP.X) * ratio.Width;
				var ptY = (point.Y - startP.Y) * ratio.Height;

				if (ptX > szRect.Width)
				{
					ptX = szRect.Width - 10;
				}

				if (ptY > szRect.Height)
				{
					ptY = szRect.Height - 10;
				}

				// The clamp can pile several far-off points onto the same position near the
				// rectangle edge.
				drawingContext.DrawEllipse(null, pen, new Point(ptX + offset.X, ptY + offset.Y), 4, 4);
			}

			drawingContext.Close();
			return drawingVisual;
		}

		/// <summary>
		/// Draws a target mark at one mapped point: a thin 7-unit ring, a 2-unit-wide 12-unit ring,
		/// and a 32-unit cross.
		/// </summary>
		public static Visual DrawPointSign(Brush brush, Point cop, Point startP, Size ratio, Point offset, Size szRect)
		{
			var pen = new Pen(brush, 2);
			var pen1 = new Pen(brush, 1);
			var pen2 = new Pen(brush, 1);

			var drawingVisual = new DrawingVisual();
			var drawingContext = drawingVisual.RenderOpen();

			var ptX = (cop.X - startP.X) * ratio.Width;
			var ptY = (cop.Y - startP.Y) * ratio.Height;

			if (ptX > szRect.Width)
			{
				ptX = szRect.Width - 10;
			}

			if (ptY > szRect.Height)
			{
				ptY = szRect.Height - 10;
			}

			var point = new Point(ptX + offset.X, ptY + offset.Y);

			drawingContext.DrawEllipse(null, pen1, point, 7, 7);
			drawingContext.DrawEllipse(null, pen, point, 12, 12);
			drawingContext.DrawLine(pen2, new Point(point.X, point.Y - 16), new Point(point.X, point.Y + 16));
			drawingContext.DrawLine(pen2, new Point(point.X - 16, point.Y), new Point(point.X + 16, point.Y));

			drawingContext.Close();

			return drawingVisual;
		}

		/// <summary>
		/// Draws the same target mark as DrawPointSign with the same mapping.
		/// </summary>
		public static Visual DrawPosturalPointSign(Brush brush, Point cop, Point startP, Size ratio, Point offset, Size szRect)
		{
			var pen = new Pen(brush, 2);
			var pen1 = new Pen(brush, 1);
			var pen2 = new Pen(brush, 1);

			var drawingVisual = new DrawingVisual();
			var drawingContext = drawingVisual.RenderOpen();

			var ptX = (cop.X - startP.X) * ratio.Width;
			var ptY = (cop.Y - startP.Y) * ratio.Height;

			if (ptX > szRect.Width)
			{
				ptX = szRect.Width - 10;
			}

			if (ptY > szRect.Height)
			{
				ptY = szRect.Height - 10;
			}

			var point = new Point(ptX + offset.X, ptY + offset.Y);

			drawingContext.DrawEllipse(null, pen1, point, 7, 7);
			drawingContext.DrawEllipse(null, pen, point, 12, 12);
			drawingContext.DrawLine(pen2, new Point(point.X, point.Y - 16), new Point(point.X, point.Y + 16));
			drawingContext.DrawLine(pen2, new Point(point.X - 16, point.Y), new Point(point.X + 16, point.Y));

			drawingContext.Close();

			return drawingVisual;
		}

		/// <summary>
		/// The point is used as given, without mapping: a filled 2-unit dot inside a 4-unit ring.
		/// </summary>
		public static Visual DrawPointSign(Brush fill, Pen pen, Point point)
		{
			var drawingVisual = new DrawingVisual();
			var drawingContext = drawingVisual.RenderOpen();

			//for CanvasSign
			drawingContext.DrawEllipse(fill, pen, point, 2, 2);
			drawingContext.DrawEllipse(null, pen, point, 4, 4);

			drawingContext.Close();

			return drawingVisual;
		}

		/// <summary>
		/// Applies the shared mapping and clamp and returns the point without drawing anything.
		/// </summary>
		public static Point MapPointSign(Brush fill, Pen pen, Point cop, Point startP, Size ratio, Point offset, Size szRect)
		{
			var ptX = (cop.X - startP.X) * ratio.Width;
			var ptY = (cop.Y - startP.Y) * ratio.Height;

			if (ptX > szRect.Width)
			{
				ptX = szRect.Width - 10;
			}

			if (ptY > szRect.Height)
			{
				ptY = szRect.Height - 10;
			}

			return new Point(ptX + offset.X, ptY + offset.Y);
		}

		/// <summary>
		/// Returns null for null or empty text; otherwise draws the text with its top-left at
		/// point.
		/// </summary>
		public static Visual DrawText(Brush brush, double fontSize, Size layoutSize, string text, string fontFamily, Point point)
		{
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}

			var drawingVisual = new DrawingVisual();
			var drawingContext = drawingVisual.RenderOpen();
			var font = new Drawing.Font(fontFamily, (float)fontSize, Drawing.FontStyle.Regular);
			var typeface = new Typeface(fontFamily);

			// The fixed en-us culture keeps layout independent of the machine's culture, and
			// PixelsPerDip comes from the new visual.
			var formattedText = new FormattedText(text, System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, typeface, fontSize, brush, VisualTreeHelper.GetDpi(drawingVisual).PixelsPerDip);
			drawingContext.DrawText(formattedText, point);
			drawingContext.Close();

			return drawingVisual;
		}

		/// <summary>
		/// Lays out the text like DrawText but returns its outline as geometry.
		/// </summary>
		public static Geometry DrawGeometryText(Brush brush, double fontSize, Size layoutSize, string text, string fontFamily, Point point)
		{
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}

			var drawingVisual = new DrawingVisual();
			var drawingContext = drawingVisual.RenderOpen();
			var font = new Drawing.Font(fontFamily, (float)fontSize, Drawing.FontStyle.Regular);
			var typeface = new Typeface(fontFamily);

			var formattedText = new FormattedText(text, System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, typeface, fontSize, brush, VisualTreeHelper.GetDpi(drawingVisual).PixelsPerDip);
			drawingContext.DrawText(formattedText, point);
			drawingContext.Close();

			// BuildGeometry places the outline at point, so the caller does not need an extra
			// transform.
			return formattedText.BuildGeometry(point);
		}

		/// <summary>
		/// Draws one line between the mapped m2 and h4 points, each clamped like the other helpers.
		/// </summary>
		public static Visual DrawFootAxis(Brush fill, Pen pen, Point m2, Point h4, Point startP, Size ratio, Point offset, Size szRect)
		{
			var drawingVisual = new DrawingVisual();
			var drawingContext = drawingVisual.RenderOpen();
			var points = new Point[2];

			var ptX = (m2.X - startP.X) * ratio.Width;
			var ptY = (m2.Y - startP.Y) * ratio.Height;

			if (ptX > szRect.Width)
			{
				ptX = szRect.Width - 10;
			}

			if (ptY > szRect.Height)
			{
				ptY = szRect.Height - 10;
			}

			var ptX1 = (h4.X - startP.X) * ratio.Width;
			var ptY1 = (h4.Y - startP.Y) * ratio.Height;

			if (ptX1 > szRect.Width)
			{
				ptX1 = szRect.Width - 10;
			}

			if (ptY1 > szRect.Height)
			{
				ptY1 = szRect.Height - 10;
			}

			points[0] = new Point(ptX + offset.X, ptY + offset.Y);
			points[1] = new Point(ptX1 + offset.X, ptY1 + offset.Y);

			drawingContext.DrawGeometry(fill, pen, new LineGeometry(points[0], points[1]));
			drawingContext.Close();

			return drawingVisual;
		}

		/// <summary>
		/// Splits buffer into 10 equal tracks of Count / 10 values, dropping any remainder, and
		/// keeps positions start to end, inclusive, of each track. Example: Count 200 gives tracks
		/// of 20, and start 2, end 5 gives 4 values each. end must be below the track size.
		/// </summary>
		public static List<float>[] GetLocalPressure(List<float> buffer, int start, int end)
		{
			var trackSize = buffer.Count / 10;
			var output = new List<float>[10];

			for (var i = 0; i < 10; i++)
			{
				var tempBuffer = new List<float>();

				for (var j = 0; j < trackSize; j++)
				{
					tempBuffer.Add(buffer[(i * trackSize) + j]);
				}

				output[i] = new List<float>();

				for (var j = start; j <= end; j++)
				{
					output[i].Add(tempBuffer[j]);
				}
			}

			return output;
		}

		/// <summary>
		/// Returns the pressure-weighted mean position. X is the mean row and Y the mean column,
		/// both from 0, because index m + i * 194 addresses row i, column m.
		/// </summary>
		public static Point CalcStaticCop(this float[] buffer)
		{
			double x1 = 0;
			double x2 = 0;
			double y1 = 0;

			for (var m = 0; m < NUMBER_OF_SENSORS; m++)
			{
				for (var i = 0; i < NUMBER_OF_SENSORS; i++)
				{
					// x1 is the total pressure and x2 the row-weighted sum.
					x1 = x1 + buffer[m + (i * NUMBER_OF_SENSORS)];
					x2 = x2 + i * buffer[m + (i * NUMBER_OF_SENSORS)];
				}
			}

			for (var j = 0; j < NUMBER_OF_SENSORS; j++)
			{
				for (var n = 0; n < NUMBER_OF_SENSORS; n++)
				{
					y1 = y1 + n * buffer[n + (j * NUMBER_OF_SENSORS)];
				}
			}

			// Example: a single loaded cell at row 10, column 20 gives (10, 20). An all-zero frame
			// gives NaN from 0 / 0.
			return new Point(x2 / x1, y1 / x1);
		}

		/// <summary>
		/// Uses 1-based weights and swaps the axes relative to CalcStaticCop: X is the mean column,
		/// and Y is 194 minus the mean row.
		/// </summary>
		public static Point CalcDynamicCop(float[] buffer)
		{
			double x1 = 0;
			double x2 = 0;
			double y1 = 0;

			for (var m = 0; m < NUMBER_OF_SENSORS; m++)
			{
				for (var i = 0; i < NUMBER_OF_SENSORS; i++)
				{
					x1 = x1 + buffer[m + (i * NUMBER_OF_SENSORS)];
					x2 = x2 + (i + 1) * buffer[m + (i * NUMBER_OF_SENSORS)];
				}
			}

			for (var j = 0; j < NUMBER_OF_SENSORS; j++)
			{
				for (var n = 0; n < NUMBER_OF_SENSORS; n++)
				{
					y1 = y1 + (n + 1) * buffer[n + (j * NUMBER_OF_SENSORS)];
				}
			}

			// Example: one loaded cell at row 10, column 20 gives column weight 21 and row weight
			// 11, so the result is (21, 183).
			return new Point(y1 / x1, NUMBER_OF_SENSORS - (x2 / x1));
		}

		/// <summary>
		/// Averages one frame's readings over the cells whose zone number equals zoneIndex.
		/// </summary>
		public static float GetZoneLocalPressure(GaitScanData objScanData, int frameIndex, int zoneIndex)
		{
			float sumPressure = 0;
			var numberOfPressure = 0;

			// Index 3 * (r * 194 + c) is row 3r, column 3c, so only every third row and column of
			// the full grid is checked. If no sampled cell matches, the average is 0 / 0, which is
			// NaN.
			for (var r = 0; r < 64; r++)
			{
				for (var c = 0; c < 64; c++)
				{
					//check sensor is placed in the desired zoneIndex
					if (objScanData.ZoneBuffer[(3 * (r * NUMBER_OF_SENSORS + c))] == zoneIndex)
					{
						numberOfPressure++;
						sumPressure += objScanData.FramesBuffer[frameIndex][(3 * (r * NUMBER_OF_SENSORS + c))];
					}
				}
			}

			var averagePressure = sumPressure / numberOfPressure;

			return averagePressure;
		}

		/// <summary>
		/// Sums positive readings into four quadrants around cop, comparing the column to cop.Y and
		/// the row to cop.X; CalcStaticCop gives a point in that order. The result is the
		/// percentage of total pressure in each quadrant.
		/// </summary>
		public static List<float> CalcQuadrantsLoadDistribution(this float[] buffer, Point cop)
		{
			var lstQuadrant = new List<float>();
			var quadrant = new float[4];
			float total = 0;

			for (var m = 0; m < NUMBER_OF_SENSORS; m++)
			{
				for (var i = 0; i < NUMBER_OF_SENSORS; i++)
				{
					var tmp = buffer[m + (i * NUMBER_OF_SENSORS)];

					if (tmp > 0)
					{
						// Strict comparisons leave cells exactly on the cop row or column out of
						// every quadrant. They still count in total, so the four percentages can
						// add up to less than 100.
						if (m < cop.Y && i < cop.X)
						{
							quadrant[0] = quadrant[0] + tmp;
						}
						else if (m > cop.Y && i < cop.X)
						{
							quadrant[1] = quadrant[1] + tmp;
						}
						else if (m < cop.Y && i > cop.X)
						{
							quadrant[2] = quadrant[2] + tmp;
						}
						else if (m > cop.Y && i > cop.X)
						{
							quadrant[3] = quadrant[3] + tmp;
						}

						total = total + tmp;
					}
				}
			}

			for (var i = 0; i < 4; i++)
			{
				// With no positive reading, total is 0 and every entry is NaN.
				lstQuadrant.Add((quadrant[i] / total) * 100);
			}

			return lstQuadrant;
		}

		/// <summary>
		/// Variant of CalcQuadrantsLoadDistribution that ignores readings below 0.5 and uses
		/// inclusive comparisons. Every counted cell lands in exactly one quadrant, so the
		/// percentages add up to 100 apart from rounding; quadrant indexes differ from the other
		/// method.
		/// </summary>
		public static List<float> CalcQuadrantsLoadDistributionEx(this float[] buffer, Point cop)
		{
			var lstQuadrant = new List<float>();
			var quadrant = new float[4];
			float total = 0;

			var builder = new System.Text.StringBuilder();

			for (var m = 0; m < NUMBER_OF_SENSORS; m++)
			{
				for (var i = 0; i < NUMBER_OF_SENSORS; i++)
				{
					float tmp = buffer[m + (i * NUMBER_OF_SENSORS)];
					var sign = tmp == 0 ? "0" : tmp > 10 ? "9" : tmp < 1 ? "+" : ((int)tmp).ToString();
					builder.Append(sign);

					if (!(tmp < 0.5f))
					{
						// A column at or before cop.Y with a row at or before cop.X goes to
						// quadrant 3. Rows after cop.X go to quadrant 1, and later columns go to 2
						// or 0.
						if (m <= cop.Y)
						{
							if (i <= cop.X)
							{
								quadrant[3] = quadrant[3] + tmp;
							}
							else
							{
								quadrant[1] = quadrant[1] + tmp;
							}
						}
						else if (i <= cop.X)
						{
							quadrant[2] = quadrant[2] + tmp;
						}
						else
						{
							quadrant[0] = quadrant[0] + tmp;
						}

						total = total + tmp;
					}
				}

				builder.Append(Environment.NewLine);
			}

			for (var i = 0; i < 4; i++)
			{
				float val = quadrant[i] / total * 100;
				lstQuadrant.Add(val);
			}

			return lstQuadrant;
		}

		/// <summary>
		/// Builds ten tracks, one per zone 1-10, each holding the zone's average pressure per
		/// frame. All tracks are then scaled as percentages of the single highest value across
		/// every zone and frame.
		/// </summary>
		public static List<float>[] GetLocalPressure(GaitScanData objScanData)
		{
			var asubsample = new List<float>[10];

			for (var i = 0; i < 10; i++)
			{
				asubsample[i] = new List<float>();

				for (var j = 0; j < objScanData.NumberOfFrames; j++)
				{
					var averagePressure = GetZoneLocalPressure(objScanData, j, i + 1);

					asubsample[i].Add(averagePressure);
				}
			}

			var trackMax = new float[10];

			for (var i = 0; i < 10; i++)
			{
				trackMax[i] = FindMaximum(asubsample[i]);
			}

			// The List overloads resolve to the IEnumerable version and this float array to the
			// array version; both append 0, so the maximum is at least 0.
			var Maxsub = FindMaximum(trackMax);

			for (var j = 0; j < 10; j++)
			{
				for (var i = 0; i < objScanData.NumberOfFrames; i++)
				{
					// Example: a value of 20 with an overall peak of 80 becomes 25. If the peak is
					// 0, every value becomes NaN.
					asubsample[j][i] = ((asubsample[j][i] * 100) / Maxsub);
				}
			}

			return asubsample;
		}

		/// <summary>
		/// Sums each of the ten MELRORELPressure rows over all frames. Each row needs at least
		/// NumberOfFrames entries.
		/// </summary>
		public static List<float> CalculateRelativeMELRORELImpulse(GaitScanData objScanData)
		{
			var grandForce = new List<float>();
			float val;

			for (var i = 0; i < 10; i++)
			{
				val = 0;

				for (var j = 0; j < objScanData.NumberOfFrames; j++)
				{
					val = val + objScanData.MELRORELPressure[i][j];
				}

				grandForce.Add(val);
			}

			return grandForce;
		}

		/// <summary>
		/// FootLocation[2] and [3] are counts of plate cells. Each cell is RealPlateSize / 64, and
		/// multiplying by screen DPI gives screen pixels. The guard only checks for a non-empty
		/// list, but four entries are needed. A null or empty FootLocation gives (0, 0).
		/// </summary>
		public static Size GetPixcelFootSize(GaitScanData objScanData)
		{
			var ptr = new Size(0.0, 0.0);

			if (objScanData.FootLocation != null && objScanData.FootLocation.Count > 0)
			{
				var footSize = new Size(objScanData.FootLocation[2], objScanData.FootLocation[3]);
				var screenResolution = GetScreenResolution();
				var pixcelSize = new Size(RealPlateSize.Width / 64, RealPlateSize.Height / 64);
				ptr = new Size(footSize.Width * pixcelSize.Width * screenResolution.Width, footSize.Height * pixcelSize.Height * screenResolution.Height);
			}

			return ptr;
		}

		/// <summary>
		/// Same cell scaling as GetPixcelFootSize without the DPI factor, and without a null or
		/// length check.
		/// </summary>
		public static Size GetInchFootSize(GaitScanData objScanData)
		{
			var footSize = new Size(objScanData.FootLocation[2], objScanData.FootLocation[3]);
			var pixcelSize = new Size(RealPlateSize.Width / 64, RealPlateSize.Height / 64);
			return new Size(footSize.Width * pixcelSize.Width, footSize.Height * pixcelSize.Height);
		}

		/// <summary>
		/// Returns the position after the first list holding a positive value, so a hit in list 0
		/// gives 1; no positive value anywhere gives 0.
		/// </summary>
		public static int MakeupEarlyBuffers(List<float>[] buffer)
		{
			for (var i = 0; i < buffer.Length; i++)
			{
				for (var j = 0; j < buffer[i].Count; j++)
				{
					if (buffer[i][j] > 0)
					{
						return i + 1;
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// Scans from the end and returns the position before the last list holding a positive
		/// value. Example: with five lists and the last hit in list 3, it returns 2. A hit only in
		/// list 0 gives -1, and no hit gives 0.
		/// </summary>
		public static int MakeupLatelyBuffers(List<float>[] buffer)
		{
			for (int i = buffer.Length - 1; i >= 0; i--)
			{
				for (var j = 0; j < buffer[i].Count; j++)
				{
					if (buffer[i][j] > 0)
					{
						return i - 1;
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// Reads positions start * 2 to end * 2 inclusive and keeps only non-negative values.
		/// Example: start 3, end 5 reads positions 6 to 10.
		/// </summary>
		public static List<float> MakeUpCOP(List<float> buffer, int start, int end)
		{
			var final = new List<float>();

			for (var i = (start) * INTERPOLATION_FACTOR; i <= end * INTERPOLATION_FACTOR; i++)
			{
				if (buffer[i] >= 0)
				{
					final.Add(buffer[i]);
				}
			}

			return new List<float>(final);
		}

		/// <summary>
		/// Returns the linear index of the first non-zero cell, not a row number, or 0 when every
		/// cell is zero.
		/// </summary>
		public static int GetMinimumRow(float[] buffer)
		{
			var val = 0;

			for (var i = 0; i < buffer.Length; i++)
			{
				if (buffer[i] != 0)
				{
					val = i;
					break;
				}
			}

			return val;
		}

		/// <summary>
		/// Returns the linear index of the last non-zero cell, or Length - 1 when every cell is
		/// zero.
		/// </summary>
		public static int GetMaximumRow(float[] buffer)
		{
			var val = buffer.Length - 1;

			for (var i = buffer.Length - 1; i >= 0; i--)
			{
				if (buffer[i] != 0)
				{
					val = i;
					break;
				}
			}

			return val;
		}

		/// <summary>
		/// Returns the smallest column holding a non-zero cell, or 193 when every cell is zero.
		/// </summary>
		public static int GetMinimumColumn(float[] buffer)
		{
			var val = NUMBER_OF_SENSORS - 1;

			for (var i = 0; i < buffer.Length; i++)
			{
				if (buffer[i] != 0)
				{
					var row = i / NUMBER_OF_SENSORS;
					var col = i - (row * NUMBER_OF_SENSORS);

					if (col == 0)
					{
						val = col;
					}

					if (col < val)
					{
						val = col;
					}
				}
			}

			return val;
		}

		/// <summary>
		/// Returns the largest column holding a non-zero cell, or 0 when every cell is zero.
		/// </summary>
		public static int GetMaximumColumn(float[] buffer)
		{
			var val = 0;

			for (var i = 0; i < buffer.Length; i++)
			{
				if (buffer[i] != 0)
				{
					var row = i / NUMBER_OF_SENSORS;
					var col = i - (row * NUMBER_OF_SENSORS);

					if (col > val)
					{
						val = col;
					}
				}
			}

			return val;
		}

		public static void FlushScanData(List<float> data, int frameId, LeftOrRight leftOrRight)
		{
		}
	}
}
