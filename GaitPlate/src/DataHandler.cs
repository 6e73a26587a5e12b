/*
 * Static helpers turn flat float buffers for a 324 × 324 sensor grid, stored row by row, into
 * images, statistics and WPF drawings. GetPixelData scales frame values into Indexed8 bitmaps that
 * use a chosen palette. GetZones renders zone maps through the 255-entry palettes built here,
 * where each zone number times 25 picks its colour block. Other grid helpers rotate buffers, find
 * extents and compute the centre of pressure, and the quadrant load methods split the plate around
 * that centre. Most drawing methods map a grid point p to (p − startP) × ratio + offset and pull
 * coordinates that overshoot szRect back inside it. The only shared state is the optional
 * exception handler and the plate size read once at type initialisation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using tcs.enums;
using Application = System.Windows.Application;
using Drawing = System.Drawing;
using Geometry = System.Windows.Media.Geometry;

namespace GaitPlate
{
    public static class DataHandler
    {
        #region User Delegates
        /// <summary>
        /// Optional handler that OnException forwards caught exceptions to; while it stays null,
        /// those exceptions go no further than OnException.
        /// </summary>
        static Action<Exception> _onException;
        #endregion

        #region Private functions
        /// <summary>
        /// Side length of the square sensor grid; a full frame holds 324 × 324 = 104976 values, the
        /// literal used by the array sizes and reversed indexing below.
        /// </summary>
        private const int NUMBER_OF_SENSORS = 324;
        private const int INTERPOLATION_FACTOR = 4;

        /// <summary>
        /// GetDC with IntPtr.Zero returns a device context for the screen; each such handle must be
        /// handed back through ReleaseDC, as the screen helpers do after disposing their Graphics.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hwnd);
        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);
        /// <summary>
        /// Physical plate size from TcsConstants, read once when the class is first initialised;
        /// the foot-size methods divide it by 64 to get the size of one lattice cell.
        /// </summary>
        private static readonly Size RealPlateSize = TcsConstants.RealPlateSize;
        #endregion

        #region Private functions

        /// <summary>
        /// Calls _onException when one is registered and otherwise does nothing, so callers such as
        /// GetGaitAnalysis must still return their own fallback value.
        /// </summary>
        static void OnException(Exception ex)
        {
            if (_onException != null)
                _onException(ex);
        }
        #endregion
        
        #region Set color palette
        /// <summary>
        /// Builds a 255-entry palette for GetZones: indices 0–4 take the background, then each zone
        /// from 1 to 10 fills a block of 25 entries. Zone k therefore owns indices 25k − 20 through
        /// 25k + 4; for zone 3 that is 55–79, which contains the pixel value 75 that GetZones
        /// writes for it. Keeping exactly 25 entries per zone is what lets that multiply-by-25 land
        /// inside the right block.
        /// </summary>
        public static List<System.Windows.Media.Color> SetZoneColorPalette(System.Windows.Media.Color background)
        {

            List<System.Windows.Media.Color> paletteList = new List<System.Windows.Media.Color>();
            for (int i = 0; i < 5;i++)
            {
                paletteList.Add(background);
            }
            for (int i = 0; i < 25; i++)
            {
                paletteList.Add(GetZoneColor(1));
            }
            for (int i = 0; i < 25; i++)
            {
                paletteList.Add(GetZoneColor(2));
            }
            for (int i = 0; i < 25; i++)
            {
                paletteList.Add(GetZoneColor(3));
            }
            for (int i = 0; i < 25; i++)
            {
                paletteList.Add(GetZoneColor(4));
            }
            for (int i = 0; i < 25; i++)
            {
                paletteList.Add(GetZoneColor(5));
            }
            for (int i = 0; i < 25; i++)
            {
                paletteList.Add(GetZoneColor(6));
            }
            for (int i = 0; i < 25; i++)
            {
                paletteList.Add(GetZoneColor(7));
            }
            for (int i = 0; i < 25; i++)
            {
                paletteList.Add(GetZoneColor(8));
            }
            for (int i = 0; i < 25; i++)
            {
                paletteList.Add(GetZoneColor(9));
            }
            for (int i = 0; i < 25; i++)
            {
                paletteList.Add(GetZoneColor(10));
            }
            return paletteList;
        }

        /// <summary>
        /// Maps a zone number from 1 to 10 to a fixed RGB colour, in the numbering used by
        /// ZoneLabelBrief and ZoneLabelFull; any other value, including 0, yields Colors.Blue.
        /// </summary>
        public static System.Windows.Media.Color GetZoneColor(int zone)
        {
            switch(zone)
            {
                case 1:
                    return System.Windows.Media.Color.FromRgb(23, 171, 255);// "T1";
                case 2: 
                    return System.Windows.Media.Color.FromRgb(0, 53, 0);// "T25";
                case 3:
                    return System.Windows.Media.Color.FromRgb(255, 0, 0);// "M1";
                case 4:
                    return System.Windows.Media.Color.FromRgb(255, 166, 255);// "M2";
                case 5:
                    return System.Windows.Media.Color.FromRgb(128, 128, 128);// "M3";
                case 6:
                    return System.Windows.Media.Color.FromRgb(23, 171, 255);// "M4";
                case 7:
                    return System.Windows.Media.Color.FromRgb(255, 153, 0);// "M5";
                case 8:
                    return System.Windows.Media.Color.FromRgb(107, 170, 120);// "MF";
                case 9:
                    return System.Windows.Media.Color.FromRgb(255, 40, 255);// "MH";
                case 10:
                    return System.Windows.Media.Color.FromRgb(0, 0, 225);// "LH";
                default:
                    return Colors.Blue;
            }
        }

        /// <summary>
        /// Builds a two-colour 255-entry palette: indices 0–4 are transparent and 5–254 all take
        /// the given colour. Through GetZones, zone 0 becomes pixel 0 and shows nothing, while any
        /// zone from 1 to 10 (pixels 25 to 250) draws in the single colour.
        /// </summary>
        public static List<System.Windows.Media.Color> SetMonoColorPalette(System.Windows.Media.Color color)
        {

            List<System.Windows.Media.Color> paletteList = new List<System.Windows.Media.Color>();
            for (int i = 0; i < 5; i++)
            {
                paletteList.Add(Colors.Transparent);
            }
            for (int i = 0; i < 250; i++)
            {
                paletteList.Add(color);
            }
            return paletteList;
        }
        #endregion
        
        #region Bitmap generation functions

        /// <summary>
        /// Converts a full frame into one byte per pixel for an Indexed8 bitmap. Values are scaled
        /// so the frame maximum maps to 255 / divider, then rounded and capped at 255; a divider
        /// above 1 darkens the image and one below 1 pushes more cells to 255. The buffer needs all
        /// 104976 values, since every index is read.
        /// </summary>
        private static byte[] GetPixelData(float[] buffer, float divider)
        {
            // FindMaximum adds a zero to the values, so max is never negative.
            float max = FindMaximum(buffer);
            // Example: max 50 and divider 1 give mul 5.1, so a cell of 25 scales to 127.5 and
            // rounds to 128, and the maximum cell to 255.
            float mul = 255f / (divider * max);
            byte[] pixelData = new byte[104976];
            for (int i = 0; i < NUMBER_OF_SENSORS; i++)
            {
                int rowOffset = i * NUMBER_OF_SENSORS;
                for (int j = 0; j < NUMBER_OF_SENSORS; j++)
                {
                    // The two indices mirror the grid vertically: output row i, column c takes
                    // input row 323 − i, column c. For i = 0 and j = 0 this reads index 104975,
                    // the last input cell, and writes index 323, the end of the first output row.
                    float f = buffer[104976 - j - rowOffset - 1];
                    float pixel = f * mul;
                    // Adding 0.5 before the byte cast rounds to nearest; anything past 255 is
                    // pinned to 255 first so the cast cannot wrap.
                    byte color = (byte)(pixel > 255f ? 255 : pixel + 0.5f);
                    pixelData[(NUMBER_OF_SENSORS - j - 1) + rowOffset] = color;
                }
            }
            return pixelData;
        }

        /// <summary>
        /// Encodes the bitmap with the JPEG encoder and writes it to a path relative to the working
        /// directory, named from which.ToString() and the frame number. FileMode.Create replaces an
        /// existing file of that name; the Frames folder must already exist, since FileStream does
        /// not create directories.
        /// </summary>
        public static void SaveBitmapSource(BitmapSource bitmapSource, LeftOrRight which, int currFrame)
        {

            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            string fileName = String.Format("Frames\\scan_{0}_{1}.bmp", which, currFrame);
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
            {
                encoder.Save(fileStream);
            }

        }

        /// <summary>
        /// Core frame builder: scales the buffer with GetPixelData and wraps it in a 324 × 324
        /// Indexed8 bitmap at 300 dpi, so each byte selects an entry of the given palette. The
        /// stride equals the width because each pixel is one byte. Exceptions are rethrown
        /// unchanged.
        /// </summary>
        public static BitmapSource GetFrame(float[] buffer, float divider, BitmapPalette palette)
        {

            try
            {
                var pixelData = GetPixelData(buffer, divider);
                return BitmapSource.Create(NUMBER_OF_SENSORS, NUMBER_OF_SENSORS,
                                           300, 300, PixelFormats.Indexed8, palette,
                                           pixelData, NUMBER_OF_SENSORS);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Null or empty buffers give null instead of an exception; ScanTypeId.Old selects the
        /// old-style palette and every other scan type the modern one, both taken from
        /// PaletteFactory.
        /// </summary>
        public static BitmapSource GetFrame(float[] buffer, ScanTypeId scanTypeId, float divider)
        {
                if( buffer == null || buffer.Length == 0)                
                    return null;

                var palette = scanTypeId == ScanTypeId.Old  ? PaletteFactory.OldReversedPalette : PaletteFactory.ModernReversedPalette;
                return GetFrame(buffer, divider, palette);
        }

        /// <summary>
        /// Same path as the other GetFrame overload but with PaletteFactory's transparent palettes;
        /// a null or empty buffer returns null.
        /// </summary>
        public static BitmapSource GetTransparentFrame(float[] buffer, ScanTypeId scanTypeId, float divider)
        {

            try
            {
                if( buffer == null || buffer.Length == 0) 
                    return null;

                          
                var palette = scanTypeId == ScanTypeId.Old ? PaletteFactory.TransparentOldBitmapPalette : PaletteFactory.TransparentModernBitmapPalette;
                return GetFrame(buffer, divider, palette);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Zone label
        /// <summary>
        /// Short label for zones 1 to 10, in the same numbering as GetZoneColor and ZoneLabelFull;
        /// any other number yields an empty string.
        /// </summary>
        public static string ZoneLabelBrief(int zone)
        {
            switch(zone)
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
        /// Long anatomical name for zones 1 to 10, matching ZoneLabelBrief case by case; other
        /// numbers yield an empty string.
        /// </summary>
        public static string ZoneLabelFull(int zone)
        {
            switch(zone)
            {
                case 1:
                    return "1st Toe";// "T1";
                case 2: 
                    return "Toes 2-5";// "T25";
                case 3:
                    return "1st Metatarsal";// "M1";
                case 4: 
                    return "2nd Metatarsal"; // "M2";
                case 5:
                    return "3th Metatarsal";// "M3";
                case 6:
                    return "4th Metatarsal";// "M4";
                case 7:
                    return "5th Metatarsal";// "M5";
                case 8:
                    return "Mid Foot";// "MF";
                case 9:
                    return "Medial Heel";// "MH";
                case 10:
                    return "Lateral Heel";// "LH";
                default:
                    return "";
            }
        }

        #endregion

        /// <summary>
        /// Renders a zone map, a full grid of zone numbers, as a 324 × 324 Indexed8 bitmap. The
        /// rows are mirrored vertically exactly as in GetPixelData, and each zone number is
        /// multiplied by 25 to index a palette from SetZoneColorPalette or SetMonoColorPalette. The
        /// list must hold at least 104976 values.
        /// </summary>
        public static BitmapSource GetZones(List<float> buffer, object color, System.Windows.Media.Color background)
        {
            try
            {
                BitmapPalette palette;
                double dpi = 300;
                int width = NUMBER_OF_SENSORS;
                int height = NUMBER_OF_SENSORS;
                byte[] pixelData = new byte[width * height];
                
                for (int i = 0; i < height; i++)
                {
                    int rowOffset = i * width;
                    for (int j = 0; j < width; j++)
                    {
                        // Example: zone 4 becomes 100.0, cast to byte 100, which falls in zone 4's
                        // palette block of 80–104; zone 0 stays 0 and takes the background or
                        // transparent entries.
                        float f = buffer[width * height - j - rowOffset - 1] * 25;
                        pixelData[(width - j - 1) + rowOffset] = (byte)f;
                    }
                }
 
                // A null color selects the multi-colour zone palette with the given background;
                // otherwise color must be a boxed Color, or the unboxing cast throws
                // InvalidCastException, and background plays no part.
                if(color == null)
                {
                    palette = new BitmapPalette(SetZoneColorPalette(background));
                }
                else
                {
                    palette = new BitmapPalette(SetMonoColorPalette((System.Windows.Media.Color)color));
                }
                BitmapSource bmpSource = BitmapSource.Create(width, height,
                                                           dpi, dpi, PixelFormats.Indexed8, palette,
                                                           pixelData, width);
                return bmpSource;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Find average and maximum and minimum
        /// <summary>
        /// Arithmetic mean via LINQ Sum; an empty list gives the float 0 / 0, which is NaN, rather
        /// than an exception.
        /// </summary>
        public static float FindAverage(List<float> buffer)
        {
            try
            {
                float sum = buffer.Sum();
                return sum / buffer.Count;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Appending a single zero makes an empty sequence return 0 instead of throwing, and means
        /// the result is never below 0 even when every value is negative.
        /// </summary>
        public static float FindMaximum(IEnumerable<float> buffer)
        {
            return buffer.Concat(new float[1]).Max();
        }


        /// <summary>
        /// Reading buffer[0] first makes an empty list throw ArgumentOutOfRangeException; appending
        /// that same value back cannot change the minimum.
        /// </summary>
        public static float FindMinimum(List<float> buffer)
        {
            float minFirst = buffer[0];
            return buffer.Concat(new float[] { minFirst }).Min();

        }

        /// <summary>
        /// Same zero-floored maximum as the IEnumerable overload, for arrays; GetPixelData relies
        /// on it for its scale factor.
        /// </summary>
        public static float FindMaximum(float[] buffer)
        {
            return buffer.Concat(new float[1]).Max();
        }

        /// <summary>
        /// Linear scan for the largest value and its position. Starting from 0 with a strict
        /// comparison, it reports the first index of a repeated maximum, and when no value is above
        /// 0 it returns index 0 and max 0. Example: { 1, 5, 3, 5 } gives index 1, max 5.
        /// </summary>
        public static void FindMaximum(List<float> buffer, out int index, out float max)
        {
            max = 0;
            index = 0;
            for (int i = 0; i < buffer.Count; i++)
            {
                if (buffer[i] > max)
                {
                    max = buffer[i];
                    index = i;
                }
            }
        }
        #endregion

        #region Rotation
        /// <summary>
        /// Applies the same quarter-turn mapping as Rotate90CW three times, which amounts to the
        /// inverse of one Rotate90CW. Each pass refills the list with zeros, writes it, then copies
        /// it into a fresh array, so a pass never reads cells it has already written. Null comes
        /// back as null.
        /// </summary>
        public static float[] Rotate90CCW(float[] buffer)
        {
            if (buffer == null)
                return buffer;
            List<float> rotatedBuffer = new List<float>();
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < buffer.Length; j++)
                {
                    // The list must hold buffer.Length entries before the indexed writes below,
                    // which would otherwise throw.
                    rotatedBuffer.Add(0);
                }
                for (int j = 0; j < buffer.Length; j++)
                {
                    int row = j / NUMBER_OF_SENSORS;
                    int col = j - (row * NUMBER_OF_SENSORS);
                    rotatedBuffer[(col * NUMBER_OF_SENSORS) + row] = 
                        buffer[(row * NUMBER_OF_SENSORS) + (NUMBER_OF_SENSORS - 1 - col)];
                }
                // ToArray copies the values, so the Clear that follows leaves the array the next
                // pass reads intact.
                buffer = rotatedBuffer.ToArray();
                rotatedBuffer.Clear();
            }
            return buffer;
        }

        /// <summary>
        /// Single quarter turn into a new array: output cell (R, C) takes input cell (C, 323 − R),
        /// treating each run of 324 values as one row. For example, output (0, 0) takes input (0,
        /// 323), the last cell of the first row. The buffer is expected to hold the full 324 × 324
        /// grid; null returns null.
        /// </summary>
        public static float[] Rotate90CW(float[] buffer)
        {
            if (buffer == null)
                return null;
            float[] rotatedBuffer = new float[buffer.Length];
            for (int j = 0; j < buffer.Length; j++)
            {
                int row = j / NUMBER_OF_SENSORS;
                int col = j - (row * NUMBER_OF_SENSORS);
                rotatedBuffer[(col * NUMBER_OF_SENSORS) + row] =
                    buffer[(row * NUMBER_OF_SENSORS) + (NUMBER_OF_SENSORS - 1 - col)];
            }
            buffer = rotatedBuffer;
            return buffer;
        }

        /// <summary>
        /// Applies the quarter-turn mapping twice, so output cell (R, C) ends up holding input cell
        /// (323 − R, 323 − C). After the first pass, buffer points at the intermediate result and a
        /// fresh array is allocated, so the second pass never reads and writes the same array. The
        /// result arrays are fixed at 104976 cells whatever the input length.
        /// </summary>
        public static float[] Rotate180(float[] buffer)
        {
            if (buffer == null)
                return buffer;
            float[] rotatedBuffer = new float[104976];
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < buffer.Length; j++)
                {
                    int row = j / NUMBER_OF_SENSORS;
                    int col = j - (row * NUMBER_OF_SENSORS);
                    rotatedBuffer[(col * NUMBER_OF_SENSORS) + row] =
                        buffer[(row * NUMBER_OF_SENSORS) + (NUMBER_OF_SENSORS - 1 - col)];
                }
                buffer = rotatedBuffer;
                rotatedBuffer = new float[104976];
            }
            return buffer;
        }
        #endregion


        /// <summary>
        /// True as soon as any value is non-zero, negative values included; an empty sequence gives
        /// false.
        /// </summary>
        public static bool IsStarted(IEnumerable<float> buffer)
        {
            return buffer.Any(t => t != 0);
        }

        #region Mapping and Interpolation
        /// <summary>
        /// Places a rectangular block of source values into an otherwise zero 324 × 324 grid. The
        /// rectangle position and size arrive in coarse units and are each scaled by 5 with 4 added
        /// before use. Source values are consumed in order, Width per grid row, so the buffer is
        /// read as a row-major block of the scaled width.
        /// </summary>
        public static List<float> MapWithInterpolation(DynamicCaculationType dynCalcType, AcquisitionType acqType, List<float> buffer, 
            int _X, int _Y, int _Width, int _Height)
        {
            if (buffer == null)
                return null;
            int row;
            int col = 0;

            // Example: _X = 2 and _Width = 10 give X = 14 and Width = 54, so each filled row
            // covers grid columns 14 through 67.
            int X = _X * 5 + 4 ;
            int Y = _Y * 5 + 4 ;
            int Width =_Width*5 + 4;
            int Height = _Height*5 + 4;

            int count = 0;
            List<float> temp = new List<float>();
            for (int i = 0; i < NUMBER_OF_SENSORS * NUMBER_OF_SENSORS; i++)
            {
                temp.Add(0.0f);
            }
            for (row = 0; row < Height; row++)
            {
                // Start of the current row inside the flat grid; Y + Height must not exceed 324,
                // or the write indexes past the grid's 104976 entries and throws
                // ArgumentOutOfRangeException.
                col = NUMBER_OF_SENSORS * (Y + row ) + X;
                for(int j = 0 ; j < Width; j++)
                {
                    temp[col + j] = buffer[count];
                    count++;
                    // Stops filling once the source runs out; the remaining cells stay zero.
                    if (count >= buffer.Count)
                        return temp;

                }

            }
            return temp;
        }

        #endregion

        #region GetScreenResolution
        /// <summary>
        /// Reads the screen's horizontal and vertical dots per inch through a GDI+ Graphics on the
        /// screen device context, returned as a WPF Size whose Width holds the X value.
        /// </summary>
        public static Size GetScreenResolution()
        {
            float dpiX, dpiY;
            IntPtr desktop = GetDC(IntPtr.Zero);
            // The Graphics is disposed at the end of the using block, before ReleaseDC hands the
            // device context back.
            using (Drawing.Graphics g = Drawing.Graphics.FromHdc(desktop))
            {
                dpiX = g.DpiX;
                dpiY = g.DpiY;
            }
            int r = ReleaseDC(IntPtr.Zero, desktop);
            return new Size(dpiX, dpiY);
        }

        /// <summary>
        /// Returns the width and height of the visible clip bounds of a Graphics created on the
        /// screen device context, using the same GetDC, dispose, ReleaseDC order as
        /// GetScreenResolution.
        /// </summary>
        public static Size GetScreenSize()
        {
            float width, height;
            IntPtr desktop = GetDC(IntPtr.Zero);
            using (Drawing.Graphics g = Drawing.Graphics.FromHdc(desktop))
            {
                width = g.VisibleClipBounds.Width;
                height = g.VisibleClipBounds.Height;
            }
            int r = ReleaseDC(IntPtr.Zero, desktop);
            return new Size(width, height);
        }
        #endregion


        #region Dynamic analysis
        /// <summary>
        /// Builds the guide lines for a gait chart as one geometry of separate two-point figures.
        /// The edge x is the right side of szRect plus offset for RightLeft and offset.X otherwise.
        /// It draws a vertical segment on that edge between the heights of the first and last COP
        /// points. It then draws horizontal lines from the edge to the first point, the last point,
        /// and the points at midstanceIndex and propulsionIndex. Any exception, such as an empty
        /// cop list or an index out of range, goes to OnException and null is returned.
        /// </summary>
        public static Geometry GetGaitAnalysis(List<Point> cop,
                                Point startP,
                                Size ratio,
                                Point offset,
                                Size szRect,
                                LeftOrRight currentLeftOrRight,
                                int midstanceIndex,
                                int propulsionIndex)
        {
            try
            {

                Point point1 = new Point();
                Point point2 = new Point();
                Pen dotLinePen = new Pen(Brushes.DarkGray, 2) { DashStyle = DashStyles.Dash };

                // Example: cop[0] = (15, 30), startP = (10, 20) and ratio = (2, 3) give x1 = 10
                // and y1 = 30; with offset (5, 5) the first point is drawn at (15, 35).
                double x1 = (cop[0].X - startP.X) * ratio.Width;
                double y1 = (cop[0].Y - startP.Y) * ratio.Height;
                // Only the heights of the first and last points are pulled back to 10 below
                // szRect.Height; x and the midstance and propulsion points are used unclamped.
                if (y1 > szRect.Height)
                    y1 = szRect.Height - 10;

                point2 = (currentLeftOrRight == LeftOrRight.RightLeft)
                             ? new Point(szRect.Width + offset.X, y1 + offset.Y)
                             : new Point(offset.X, y1 + offset.Y);

                double x2 = (cop[cop.Count - 1].X - startP.X) * ratio.Width;
                double y2 = (cop[cop.Count - 1].Y - startP.Y) * ratio.Height;

                if (y2 > szRect.Height)
                    y2 = szRect.Height - 10;
                point1 = (currentLeftOrRight == LeftOrRight.RightLeft)
                             ? new Point(szRect.Width + offset.X, y2 + offset.Y)
                             : new Point(offset.X, y2 + offset.Y);

                StreamGeometry streamGeometry = new StreamGeometry();
                using (StreamGeometryContext context = streamGeometry.Open())
                {
                    // BeginFigure with isClosed false keeps each figure an open segment, so no
                    // closing edge runs back to the start point.
                    context.BeginFigure(point2, true, false);
                    context.LineTo(point1, true, true);
                    context.BeginFigure(point2, true, false);
                    context.LineTo(new Point(x1 + offset.X, y1 + offset.Y), true, true);
                    context.BeginFigure(point1, true, false);
                    context.LineTo(new Point(x2 + offset.X, y2 + offset.Y), true, true);
                    if (currentLeftOrRight == LeftOrRight.RightLeft)
                    {
                        context.BeginFigure(
                            new Point(szRect.Width + offset.X,
                                      (cop[midstanceIndex].Y - startP.Y) * ratio.Height + offset.Y),
                            true, false);
                        context.LineTo(new Point((cop[midstanceIndex].X - startP.X) * ratio.Width + offset.X,
                                                 (cop[midstanceIndex].Y - startP.Y) * ratio.Height + offset.Y), true,
                                       true);
                        context.BeginFigure(
                            new Point(szRect.Width + offset.X,
                                      (cop[propulsionIndex].Y - startP.Y) * ratio.Height + offset.Y),
                            true, false);
                        context.LineTo(new Point((cop[propulsionIndex].X - startP.X) * ratio.Width + offset.X,
                                                 (cop[propulsionIndex].Y - startP.Y) * ratio.Height + offset.Y), true,
                                       true);
                    }
                    else
                    {
                        context.BeginFigure(
                            new Point(offset.X, (cop[midstanceIndex].Y - startP.Y) * ratio.Height + offset.Y), true,
                            false);
                        context.LineTo(new Point((cop[midstanceIndex].X - startP.X) * ratio.Width + offset.X,
                                                 (cop[midstanceIndex].Y - startP.Y) * ratio.Height + offset.Y), true,
                                       true);

                        context.BeginFigure(
                            new Point(offset.X, (cop[propulsionIndex].Y - startP.Y) * ratio.Height + offset.Y), true,
                            false);
                        context.LineTo(new Point((cop[propulsionIndex].X - startP.X) * ratio.Width + offset.X,
                                                 (cop[propulsionIndex].Y - startP.Y) * ratio.Height + offset.Y), true,
                                       true);
                    }
                }
                return streamGeometry;
            }
            catch (Exception ex)
            {
                OnException(ex);
                return null;
            }
        }

        /// <summary>
        /// Maps every COP point into the display rectangle and joins them as a single open
        /// polyline; null or empty input returns null.
        /// </summary>
        public static Geometry GetCOPLine(List<Point> cop,
                                Point startP,
                                Size ratio,
                                Point offset,
                                Size szRect)
        {
            if (cop == null)
                return null;
            if (cop.Count < 1)
                return null;

            Point[] points = new Point[cop.Count];
            for (int i = 0; i < cop.Count; i++)
            {
                double x = (cop[i].X - startP.X) * ratio.Width;
                double y = (cop[i].Y - startP.Y) * ratio.Height;

                // A coordinate past the rectangle is replaced by the size minus 10, not by the
                // size itself; for example, with width 100, x = 105 becomes 95. Values below zero
                // are left as they are.
                if (x > szRect.Width)
                    x = szRect.Width - 10;
                if (y > szRect.Height)
                    y = szRect.Height - 10;

                points[i] = new Point(x + offset.X, y + offset.Y);
            }

            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext context = streamGeometry.Open())
            {
                // The figure starts at the first mapped point, and PolyLineTo then visits all
                // points in order, the first included.
                context.BeginFigure(points[0], true, false);
                context.PolyLineTo(points, true, true);
            }
            return streamGeometry;
        }

        /// <summary>
        /// Draws the COP path up to point index untill − 1 as separate line segments into a
        /// DrawingVisual. When untill is not below cop.Count it returns null; an untill of 0 or 1
        /// yields an empty visual. Example: untill = 4 draws segments 0–1, 1–2 and 2–3.
        /// </summary>
        public static Visual DrawCOPLine(Pen pen, Pen penBorder, int untill,
                                List<Point> cop,
                                Point startP,
                                Size ratio,
                                Point offset,
                                Size szRect)
        {
            if (untill < cop.Count)
            {
                DrawingVisual visual = new DrawingVisual();
                DrawingContext context = visual.RenderOpen();
                Point[] points = new Point[cop.Count];

                for (int i = 0; i < cop.Count; i++)
                {
                    double x = (cop[i].X - startP.X) * ratio.Width;
                    double y = (cop[i].Y - startP.Y) * ratio.Height;

                    if (x > szRect.Width)
                        x = szRect.Width - 10;
                    if (y > szRect.Height)
                        y = szRect.Height - 10;

                    points[i] = new Point(x + offset.X, y + offset.Y);
                }

                for (int i = 1; i < untill; i++)
                {
                    // Each segment is drawn with penBorder first and pen second, so pen paints on
                    // top and a wider border pen shows as an outline around it.
                    context.DrawGeometry(null, penBorder, new LineGeometry(points[i - 1], points[i]));
                    context.DrawGeometry(null, pen, new LineGeometry(points[i - 1], points[i]));
                }
                context.Close();
                return visual;
            }
            return null;
        }

        /// <summary>
        /// Draws every mapped COP point as an unfilled circle of radius 4; null or empty input
        /// returns null.
        /// </summary>
        public static Visual DrawCOPScatter(Pen pen,
                                List<Point> cop,
                                Point startP,
                                Size ratio,
                                Point offset,
                                Size szRect)
        {
            if (cop == null)
                return null;
            if (cop.Count < 1)
                return null;

            DrawingVisual visual = new DrawingVisual();
            DrawingContext context = visual.RenderOpen();

            foreach (Point point in cop)
            {
                double x = (point.X - startP.X) * ratio.Width;
                double y = (point.Y - startP.Y) * ratio.Height;

                if (x > szRect.Width)
                    x = szRect.Width - 10;
                if (y > szRect.Height)
                    y = szRect.Height - 10;
                context.DrawEllipse(null, pen, new Point(x + offset.X, y + offset.Y), 4, 4);
            }
            // The drawing commands are committed to the visual when the context is closed, which
            // must happen before the visual is used.
            context.Close();
            return visual;

        }

        /// <summary>
        /// Draws a target marker at one mapped and clamped point: a ring of radius 7 with thickness
        /// 1, a ring of radius 12 with thickness 2, and a cross whose arms reach 16 from the
        /// centre, 4 beyond the outer ring.
        /// </summary>
        public static Visual DrawPointSign(Brush brush,
                                Point cop,
                                Point startP,
                                Size ratio,
                                Point offset,
                                Size szRect)
        {

            Pen penEx = new Pen(brush, 2);
            Pen pen1 = new Pen(brush, 1);
            Pen pen2 = new Pen(brush, 1);
            DrawingVisual visual = new DrawingVisual();
            DrawingContext context = visual.RenderOpen();

            double x = (cop.X - startP.X) * ratio.Width;
            double y = (cop.Y - startP.Y) * ratio.Height;

            if (x > szRect.Width)
                x = szRect.Width - 10;
            if (y > szRect.Height)
                y = szRect.Height - 10;

            Point point = new Point(x + offset.X, y + offset.Y);
            context.DrawEllipse(null, pen1, point, 7, 7);
            context.DrawEllipse(null, penEx, point, 12, 12);
            context.DrawLine(pen2, new Point(point.X, point.Y - 16), new Point(point.X, point.Y + 16));
            context.DrawLine(pen2, new Point(point.X - 16, point.Y), new Point(point.X + 16, point.Y));
           
            context.Close();
            return visual;
        }

        /// <summary>
        /// Draws a small marker at an already mapped point: a disc of radius 2 filled with fill and
        /// a ring of radius 4, both stroked with pen.
        /// </summary>
        public static Visual DrawPointSign(Brush fill, Pen pen, Point point)
        {

            DrawingVisual visual = new DrawingVisual();
            DrawingContext context = visual.RenderOpen();
            context.DrawEllipse(fill, pen, point, 2, 2);
            context.DrawEllipse(null, pen, point, 4, 4);
            context.Close();
            return visual;
        }

        /// <summary>
        /// Applies the shared mapping and clamping to one point and returns the result; nothing is
        /// drawn.
        /// </summary>
        public static Point MapPointSign(Brush fill,
                                Pen pen,
                                Point cop,
                                Point startP,
                                Size ratio,
                                Point offset,
                                Size szRect)
        {
            double x = (cop.X - startP.X) * ratio.Width;
            double y = (cop.Y - startP.Y) * ratio.Height;

            if (x > szRect.Width)
                x = szRect.Width - 10;
            if (y > szRect.Height)
                y = szRect.Height - 10;

            return new Point(x + offset.X, y + offset.Y); ;
        }

        /// <summary>
        /// Draws text with its top-left corner at point, formatted for the en-US culture, left to
        /// right, in a typeface built from the family name; null or empty text returns null instead
        /// of a visual.
        /// </summary>
        public static Visual DrawText(Brush brush,
                                    double fontSize,
                                    Size layoutSize,
                                    string text,
                                    string fontFamily,
                                        Point point)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            DrawingVisual visual = new DrawingVisual();
            DrawingContext context = visual.RenderOpen();
            Drawing.Font font = new Drawing.Font(fontFamily, (float)fontSize, Drawing.FontStyle.Regular);

            FormattedText formattedText
                  = new FormattedText(text,
                        CultureInfo.GetCultureInfo("en-us"),
                        FlowDirection.LeftToRight,
                        new Typeface(fontFamily),
                        fontSize,
                        brush);
            context.DrawText(formattedText, point);
            context.Close();
            return visual;
        }

        /// <summary>
        /// Turns the same formatted text into glyph outlines placed at point; the returned Geometry
        /// carries only shape, so whoever draws it supplies the fill. Null or empty text returns
        /// null.
        /// </summary>
        public static Geometry DrawGeometryText(Brush brush,
            double fontSize,
            Size layoutSize,
            string text,
            string fontFamily,
            Point point)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            Drawing.Font font = new Drawing.Font(fontFamily, (float)fontSize, Drawing.FontStyle.Regular);

            FormattedText formattedText
                  = new FormattedText(text,
                        CultureInfo.GetCultureInfo("en-us"),
                        FlowDirection.LeftToRight,
                        new Typeface(fontFamily),
                        fontSize,
                        brush);

            return formattedText.BuildGeometry(point);
        }

        /// <summary>
        /// Maps the m2 and h4 points with the shared transform and clamping and draws one straight
        /// segment between them with pen.
        /// </summary>
        public static Visual DrawFootAxis(Brush fill,
                                Pen pen,
                                Point m2,
                                Point h4,
                                Point startP,
                                Size ratio,
                                Point offset,
                                Size szRect)
        {
            DrawingVisual visual = new DrawingVisual();
            DrawingContext context = visual.RenderOpen();
            var points = new Point[2];
            double x1 = (m2.X - startP.X) * ratio.Width;
            double y1 = (m2.Y - startP.Y) * ratio.Height;

            if (x1 > szRect.Width)
                x1 = szRect.Width - 10;
            if (y1 > szRect.Height)
                y1 = szRect.Height - 10;

            double x2 = (h4.X - startP.X) * ratio.Width;
            double y2 = (h4.Y - startP.Y) * ratio.Height;

            if (x2 > szRect.Width)
                x2 = szRect.Width - 10;
            if (y2 > szRect.Height)
                y2 = szRect.Height - 10;

            points[0] = new Point(x1 + offset.X, y1 + offset.Y);
            points[1] = new Point(x2 + offset.X, y2 + offset.Y);
            context.DrawGeometry(fill, pen, new LineGeometry(points[0], points[1]));
            context.Close();
            return visual;

        }

        /// <summary>
        /// Splits the buffer into 10 consecutive equal blocks, one per zone, and returns from each
        /// the values at positions start through end inclusive. Block length is buffer.Count / 10
        /// with integer division, so up to 9 trailing values are ignored. Example: 500 values give
        /// blocks of 50; start 5 and end 9 return five values per zone, with zone index 2 taking
        /// buffer[105] to buffer[109]. end must be below the block length.
        /// </summary>
        public static List<float>[] GetLocalPressure(List<float> buffer, int start, int end)
        {
            int number = buffer.Count / 10;
            List<float>[] zonedBuffers = new List<float>[10];

            for (int i = 0; i < 10; i++)
            {
                List<float> bufferOfZone = new List<float>();
                for (int j = 0; j < number; j++)
                {
                    bufferOfZone.Add(buffer[i * number + j]);
                }
                zonedBuffers[i] = new List<float>();
                for (int j = start; j <= end; j++)
                {
                    zonedBuffers[i].Add(bufferOfZone[j]);
                }
                bufferOfZone = null;
            }
            return zonedBuffers;
        }

        /// <summary>
        /// Pressure-weighted mean position over the full grid: X is the mean row and Y the mean
        /// column, both zero-based. Example: a single cell of value 3 at row 10, column 20 gives
        /// totals 3, 30 and 60, so the result is (10, 20). A frame with zero total pressure yields
        /// NaN from the double 0 / 0.
        /// </summary>
        public static Point CalcStaticCop(float[] buffer)
        {
            double totalPressure = 0;
            double totalX = 0;
            double totalY = 0;

            for (int Col = 0; Col < NUMBER_OF_SENSORS; Col++)
            {
                for (int Row = 0; Row < NUMBER_OF_SENSORS; Row++)
                {
                    totalPressure += buffer[Col + Row * NUMBER_OF_SENSORS];
                    totalX += Row * buffer[Col + Row * NUMBER_OF_SENSORS];
                }
            }
            for (int Row = 0; Row < NUMBER_OF_SENSORS; Row++)
            {
                for (int Col = 0; Col < NUMBER_OF_SENSORS; Col++)
                {
                    totalY += Col * buffer[Col + Row * NUMBER_OF_SENSORS];
                }
            }
            return new Point(totalX / totalPressure, totalY / totalPressure);
        }

        /// <summary>
        /// Pressure-weighted mean with one-based weights and swapped, flipped axes: X is the mean
        /// column plus 1, and Y is 324 minus (mean row plus 1), so Y grows toward the first row.
        /// Example: a single cell of value 3 at row 10, column 20 gives row total 33 and column
        /// total 63, so the result is (21, 313).
        /// </summary>
        public static Point CalcDynamicCop(float[] buffer)
        {
            double totalPressure = 0;
            double totalX = 0;
            double totalY = 0;

            for (int Col = 0; Col < NUMBER_OF_SENSORS; Col++)
            {
                for (int Row = 0; Row < NUMBER_OF_SENSORS; Row++)
                {
                    totalPressure += buffer[Col + Row * NUMBER_OF_SENSORS];
                    totalX += (Row + 1) * buffer[Col + Row * NUMBER_OF_SENSORS];
                }
            }
            for (int Row = 0; Row < NUMBER_OF_SENSORS; Row++)
            {
                for (int Col = 0; Col < NUMBER_OF_SENSORS; Col++)
                {
                    totalY += (Col + 1) * buffer[Col + Row * NUMBER_OF_SENSORS];
                }
            }
            return new Point(totalY / totalPressure, NUMBER_OF_SENSORS - totalX / totalPressure);
        }

        /// <summary>
        /// Samples a 64 x 64 lattice from the full grid, every fifth cell of every fifth row, at
        /// index 5 * (324 * row + col). For example, row 1, column 2 reads index 1630 (grid row 5,
        /// column 10). It averages the frame values of the samples whose zone number equals
        /// zoneIndex. If no sample matches, the float 0 / 0 gives NaN.
        /// </summary>
        public static float GetZoneLocalPressure(GaitScanMetric objScanData, int frameIndex, int zoneIndex)
        {
            float value = 0;
            int count = 0;
            for (int row = 0; row < 64; row++)
            {
                for (int col = 0; col < 64; col++)
                {
                    // The largest index read, at row 63 and column 63, is 5 × 20475 = 102375,
                    // inside the 104976-value grid.
                    if (objScanData.ZoneBuffer[5 * (row * NUMBER_OF_SENSORS + col)] == zoneIndex)
                    {
                        count++;
                        value += objScanData.FramesBuffer[frameIndex][5 * (row * NUMBER_OF_SENSORS + col)];
                    }
                }
            }
            return value / count;
        }

        /// <summary>
        /// Percentages of positive pressure in the four quadrants around cop, reading cop.X as a
        /// row and cop.Y as a column, as CalcStaticCop returns them. Index 0 holds row &lt; cop.X
        /// with column &lt; cop.Y, 1 row &lt; cop.X with column &gt; cop.Y, 2 row &gt; cop.X with
        /// column &lt; cop.Y, and 3 both greater. Example: pressure 2 in quadrant 0 and 6 in
        /// quadrant 3 gives 25, 0, 0, 75.
        /// </summary>
        public static List<float> CalcQuadrantsLoadDistribution(float[] buffer, Point cop)
        {
            List<float> loadDist = new List<float>();
            float[] sumPressure = new float[4];
            float totalPressure = 0;

            for (int Col = 0; Col < NUMBER_OF_SENSORS; Col++)
            {
                for (int Row = 0; Row < NUMBER_OF_SENSORS; Row++)
                {
                    float pressure = buffer[Col + Row * NUMBER_OF_SENSORS];
                    if (pressure > 0)
                    {
                        if (Col < cop.Y && Row < cop.X)
                        {
                            sumPressure[0] += pressure;
                        }
                        else if (Col > cop.Y && Row < cop.X)
                        {
                            sumPressure[1] += pressure;
                        }
                        else if (Col < cop.Y && Row > cop.X)
                        {
                            sumPressure[2] += pressure;
                        }
                        else if (Col > cop.Y && Row > cop.X)
                        {
                            sumPressure[3] += pressure;
                        }
                        // Cells lying exactly on the centre's row or column count toward the total
                        // but toward no quadrant, so the four shares can sum to less than 100; a
                        // total of zero gives NaN shares.
                        totalPressure += pressure;
                    }
                }
            }
            for (int i = 0; i < 4; i++)
            {
                loadDist.Add(sumPressure[i] / totalPressure * 100);
            }
            return loadDist;
        }

        /// <summary>
        /// A second quadrant split with different rules: cells below 0.5 are skipped, and cells on
        /// the centre lines join the lower-index side. The indices are also arranged differently: 3
        /// for row ≤ cop.X with column ≤ cop.Y, 1 for row &gt; cop.X with column ≤ cop.Y, 2 for row
        /// ≤ cop.X with column &gt; cop.Y, and 0 for both greater. It also writes a character dump
        /// of the frame to a new text file on every call.
        /// </summary>
        public static List<float> CalcQuadrantsLoadDistributionEx(float[] buffer, Point cop)
        {
            List<float> loadDist = new List<float>();
            float[] sumPressure = new float[4];
            float totalPressure = 0;
            StringBuilder sb = new StringBuilder();
            for (int Col = 0; Col < NUMBER_OF_SENSORS; Col++)
            {
                for (int Row = 0; Row < NUMBER_OF_SENSORS; Row++)
                {
                    float pressure = buffer[Col + Row * NUMBER_OF_SENSORS];
                    // One character per cell for the dump: 0 for zero, 9 above 10, + for any other
                    // value below 1 (negatives included), else the integer part.
                    sb.Append(pressure == 0 ? "0" : pressure > 10 ? "9" : pressure < 1 ? "+" : ((int) pressure).ToString());
                    if (pressure < 0.5f)
                    {
                        continue;
                    }
                    if (Col <= cop.Y)
                    {
                        if(Row <= cop.X)
                            sumPressure[3] += pressure;
                        else
                            sumPressure[1] += pressure;
                    }
                    else
                    {
                        if(Row <= cop.X)
                            sumPressure[2] += pressure;
                        else
                            sumPressure[0] += pressure;
                    }
                    totalPressure += pressure;
                }
                // The outer loop runs over columns, so each text line holds one grid column across
                // all rows.
                sb.Append(Environment.NewLine);
            }
            // The data folder is resolved against the working directory and created on first use;
            // a failing write throws, and then no percentages are returned.
            if(!Directory.Exists("data")) Directory.CreateDirectory("data");
            // The file name uses the negated DateTime.ToBinary value of the current local time.
            File.WriteAllText(String.Format("data\\scan_data_{0}.txt", -1 * DateTime.Now.ToBinary()), sb.ToString());
            for (int i = 0; i < 4; i++)
            {
                loadDist.Add(sumPressure[i] / totalPressure * 100);
            }
            return loadDist;
        }

        /// <summary>
        /// Builds, for each zone 1 to 10, the series of its average pressure per frame. It then
        /// rescales every series against the single largest value found across all zones, so that
        /// value becomes 100. Example: with an overall maximum of 40, an average of 10 becomes 25.
        /// Each entry costs a 4096-sample scan in GetZoneLocalPressure, so the work grows with ten
        /// times the frame count.
        /// </summary>
        public static List<float>[] GetLocalPressure(GaitScanMetric objScanData)
        {

            List<float>[] localPressure = new List<float>[10];

            for (int i = 0; i < 10; i++)
            {
                localPressure[i] = new List<float>();
                for (int j = 0; j < objScanData.NumberOfFrames; j++)
                {
                    // Zone numbers are one-based while the array slot is i, so slot 0 holds zone
                    // 1.
                    float pressure = GetZoneLocalPressure(objScanData, j, i + 1);
                    localPressure[i].Add(pressure);
                }
            }
            float[] maxData = new float[10];
            for (int i = 0; i < 10; i++)
            {
                maxData[i] = FindMaximum(localPressure[i]);
            }
            float max = FindMaximum(maxData);
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < objScanData.NumberOfFrames; j++)
                {
                    localPressure[i][j] = (localPressure[i][j] * 100 / max);
                }
            }
            maxData = null;
            return localPressure;
        }

        /// <summary>
        /// Sums each of the 10 MELRORELPressure series over all frames. MELRORELPressure must hold 10 series,
        /// each with at least NumberOfFrames values.
        /// </summary>
        public static List<float> CalculateRelativeMELRORELImpulse(GaitScanMetric objScanData)
        {
            List<float> relativeMELRORELImpulse = new List<float>();

            for (int j = 0; j < 10; j++)
            {
                float sum = 0;
                for (int i = 0; i < objScanData.NumberOfFrames; i++)
                {
                    sum += objScanData.MELRORELPressure[j][i];
                }
                relativeMELRORELImpulse.Add(sum);
            }
            return relativeMELRORELImpulse;
        }

        /// <summary>
        /// Foot size on screen: FootLocation[2] and [3] hold the extent in lattice cells, each cell
        /// measures RealPlateSize / 64, and the product is multiplied by the screen DPI from
        /// GetScreenResolution. Example: a plate 16 wide gives cells of 0.25, so 40 cells measure
        /// 10 and, at 96 dpi, 960. A null or empty FootLocation gives a zero size.
        /// </summary>
        public static Size GetPixcelFootSize(GaitScanMetric objScanData)
        {
            Size footSize = new Size(0,0);
            if (objScanData.FootLocation != null && objScanData.FootLocation.Count > 0)
            {
                Size dSize = new Size(objScanData.FootLocation[2], objScanData.FootLocation[3]);
                Size sRes = GetScreenResolution();
                Size dSizePerPixcel = new Size(RealPlateSize.Width / 64, RealPlateSize.Height / 64);
                footSize = new Size(dSize.Width * dSizePerPixcel.Width * sRes.Width, dSize.Height * dSizePerPixcel.Height *
                    sRes.Height);
                
            }
            return footSize;
        }
        /// <summary>
        /// Same cell-to-plate scaling as GetPixcelFootSize without the DPI step; FootLocation must
        /// be non-null and hold at least four entries.
        /// </summary>
        public static Size GetInchFootSize(GaitScanMetric objScanData)
        {
            Size dSize = new Size(objScanData.FootLocation[2], objScanData.FootLocation[3]);
            Size multipler = new Size(RealPlateSize.Width / 64, RealPlateSize.Height / 64);
            return new Size(dSize.Width * multipler.Width, dSize.Height * multipler.Height);
        }

        /// <summary>
        /// Scans the array in order and returns one more than the index of the first buffer holding
        /// a positive value, or 0 when none does. Example: buffers 0 and 1 all zero and buffer 2
        /// with a positive entry give 3.
        /// </summary>
        public static int MakeupEarlyBuffers(List<float>[] buffer)
        {

            for (int i = 0; i < buffer.Length; i++)
            {
                for (int j = 0; j < buffer[i].Count; j++)
                {
                    if (buffer[i][j] > 0)
                    {
                        return i + 1 ;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Scans from the end and returns one less than the index of the last buffer holding a
        /// positive value, or 0 when none does. Example: ten buffers whose last positive value sits
        /// in buffer 7 give 6; a positive value only in buffer 0 gives −1.
        /// </summary>
        public static int MakeupLatelyBuffers(List<float>[] buffer)
        {
            for (int i = buffer.Length - 1; i >= 0; i--)
            {
                for (int j = 0; j < buffer[i].Count; j++)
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
        /// Copies the entries from index 2 × start through 2 × end inclusive, dropping negative
        /// values. Example: start 3 and end 5 read indices 6 to 10, at most five values. buffer
        /// must hold at least 2 × end + 1 entries.
        /// </summary>
        public static List<float> MakeUpCOP(List<float> buffer, int start, int end)
        {
            List<float> bufferOfCOP = new List<float>();

            for (int i = 2 * start; i <= 2 * end; i++)
            {
                if (buffer[i] >= 0)
                    bufferOfCOP.Add(buffer[i]);
            }
            return new List<float>(bufferOfCOP);
        }
        
        /// <summary>
        /// Returns the flat array position of the first non-zero value, or 0 when all values are
        /// zero, the same result as a non-zero first cell.
        /// </summary>
        public static int GetMinimumRow(float[] buffer)
        {
            int min = 0;
            for (int j = 0; j < buffer.Length; j++)
            {
                if (buffer[j] != 0)
                {
                    min = j;
                    break;
                }
            }
            return min;
        }

        /// <summary>
        /// Returns the flat array position of the last non-zero value, or the last position when
        /// all values are zero.
        /// </summary>
        public static int GetMaximumRow(float[] buffer)
        {
            int max = buffer.Length - 1;
            for (int j = buffer.Length - 1; j >= 0; j--)
            {
                if (buffer[j] != 0)
                {
                    max = j;
                    break;
                }
            }
            return max;
        }

        /// <summary>
        /// Smallest grid column, 0 to 323, among non-zero cells, taking column j mod 324 for flat
        /// position j; with no non-zero cells it stays 323. Example: non-zero values at positions
        /// 330 and 650 lie in columns 6 and 2, giving 2.
        /// </summary>
        public static int GetMinimumColumn(float[] buffer)
        {
            int min = 323;
            for (int j = 0; j < buffer.Length; j++)
            {
                if (buffer[j] != 0)
                {
                    int row = j / NUMBER_OF_SENSORS;
                    int col = j - (row * NUMBER_OF_SENSORS);
                    if (col == 0)
                    {
                        min = col;
                    }
                    if (col < min)
                    {
                        min = col;
                    }
                }
            }
            return min;
        }

        /// <summary>
        /// Largest grid column among non-zero cells, computed the same way; an all-zero buffer
        /// gives 0.
        /// </summary>
        public static int GetMaximumColumn(float[] buffer)
        {
            int max = 0;
            for (int j = 0; j < buffer.Length; j++)
            {
                if (buffer[j] != 0)
                {
                    int row = j / NUMBER_OF_SENSORS;
                    int col = j - (row * NUMBER_OF_SENSORS);
                    if (col > max)
                    {
                        max = col;
                    }
                }
            }
            return max;
        }
        #endregion

    }
}
