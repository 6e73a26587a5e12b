/*
 * Works on WPF bitmaps converted to Bgra32 WriteableBitmaps, reading and writing pixels through
 * raw pointers into the back buffer. One path crops an image: it flood-fills near-black or gray
 * pixels connected to a seed so they become transparent, clears connected shapes whose bounding
 * box is under a minimum size, finds the extent of what remains, and crops and rescales to it.
 * Another path turns luminance into color bands: it computes per-pixel luminance, counts pixels
 * per band, narrows min and max to the outermost bands holding at least 1000 pixels, then maps
 * every pixel to a band number and a palette color. The static stat, statValue and ColorRange
 * fields are shared, so ColorBitmap(out byte[], BitmapSource) must set ColorRange before
 * GetRangeStat(WpfColor[,], ref, ref) and GetAjustedRange(ref, ref) read them; the other overloads
 * pass their tables explicitly. Further helpers rotate, mirror, whiten transparent pixels and walk
 * along a line to a shape's edge.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Collections;
using System.Collections.Generic;
using WpfColor = System.Windows.Media.Color;
using WpfPoint = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using Point = System.Drawing.Point;

namespace OBDAVIO
{
    public static class BitmapHelper
    {
        /// <summary>
        /// A pixel passes the dark test in CheckPixel when each of R, G and B is within this many
        /// steps (42) of StartColor; with StartColor black the lower bounds go negative, so the
        /// test reduces to every channel being at most 42.
        /// </summary>
        private static WpfColor Tolerance = WpfColor.FromRgb(0x2A, 0x2A, 0x2A);
        /// <summary>
        /// Fully transparent black; writing it marks a pixel as empty for CheckEmpty, and because
        /// its RGB is black it still passes CheckPixel.
        /// </summary>
        private static WpfColor Fillcolor = WpfColor.FromArgb(0x00, 0x00, 0x00, 0x00);
        private static WpfColor StartColor = WpfColor.FromRgb(0x00, 0x00, 0x00);
        /// <summary>
        /// Reversed palettes of 256 entries each, built once by the static constructor; their Count
        /// sets the number of bands in the overloads that do not use ColorRange, and GetRangeColor
        /// and GetRangeColor2 index them by band number minus one.
        /// </summary>
        private static List<WpfColor> BitmapColorPalette = null;
        private static List<WpfColor> BitmapColorPalette2 = null;
        /// <summary>
        /// Band count for GetRelativeRangeNumber and GetRangeStat(WpfColor[,], ref, ref); it stays
        /// 0 until ColorBitmap(out byte[], BitmapSource) sets it to the palette size of 256.
        /// </summary>
        private static int ColorRange = 0;
        private static List<WpfColor> Colors = null;
        /// <summary>
        /// Histogram of 257 bins, indices 0 to 256, so 256 bands plus the zero bin fit; filled by
        /// GetRangeStat(WpfColor[,], ref, ref) and read by GetAjustedRange(ref, ref).
        /// </summary>
        private static int[] stat = new int[257];
        /// <summary>
        /// For each bin, column 0 holds the smallest and column 1 the largest luminance counted in
        /// it; GetAjustedRange takes its new min and max from these.
        /// </summary>
        private static float[,] statValue = new float[257, 2];


        /// <summary>
        /// Runs once before any member is used, so GetRangeColor and the NoLost overloads can rely
        /// on both palettes being present.
        /// </summary>
        static BitmapHelper()
        {
            BitmapColorPalette = SetReverseColorPalette();
            BitmapColorPalette2 = SetReverseColorPalette2();
        }



        /// <summary>
        /// Crop image by Flood fill algorithm
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static BitmapSource CropImage(Point startPoint, BitmapSource bitmap)
        {
            // ConvertToWriteable copies the pixels into a new Bgra32 WriteableBitmap, so the fill
            // and blob removal below change that copy and the caller's bitmap stays as it was.
            WriteableBitmap wBitmap = ConvertToWriteable(bitmap);
            FloodFill(startPoint, wBitmap);
            // Remove small noises
            RemoveBlobs(100, 100, wBitmap);
            // Returned at full size: cleared areas are transparent rather than cut away, unlike
            // the scale overload, which crops to the remaining extent.
            return wBitmap;
        }


        /// <summary>
        /// Crop image by Flood fill algorithm
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static BitmapSource CropImage(float scale, BitmapSource bitmap)
        {
            // Crop extra area
            CroppedBitmap cBitmap = new CroppedBitmap(bitmap, new Int32Rect(120, 0, 1200, bitmap.PixelHeight));
            // The CroppedBitmap keeps columns 120 through 1319 over the full height, so the source
            // must be at least 1320 pixels wide.
            WriteableBitmap wBitmap = ConvertToWriteable(cBitmap);

            // Clearing the left and right columns here and the top and bottom rows below gives a
            // one-pixel transparent frame; its black RGB passes CheckPixel, so the flood fill
            // seeded at (0,0) runs all the way round the frame and reaches every dark or gray area
            // touching any edge.
            for (int j = 0; j < wBitmap.PixelHeight; j++)
            {
                SetColor(wBitmap.PixelWidth - 1, j, Fillcolor, wBitmap);
                SetColor(0, j, Fillcolor, wBitmap);
            }

            // Cut first row and last row
            for (int i = 0; i < wBitmap.PixelWidth; i++)
            {
                SetColor(i, wBitmap.PixelHeight - 1, Fillcolor, wBitmap);
                SetColor(i, 0, Fillcolor, wBitmap);
            }


            // (0,0) lies on the cleared frame, so the seed always passes CheckPixel.
            Point pt = new Point(0, 0);
            // Flood algorithm
            FloodFill(pt, wBitmap);
            // Remove small noises
            RemoveBlobs(100, 100, wBitmap);

            // Get real range
            int left = 0;
            int top = 0;
            int right = 0;
            int bottom = 0;
            // GetImageRange returns inclusive bounds of the non-transparent area left after the
            // fill and blob removal, searching outward from the image centre.
            GetImageRange(ref left, ref top, ref right, ref bottom, wBitmap.PixelWidth, wBitmap.PixelHeight, wBitmap);
            // Bounds are inclusive, so left 10 and right 19 give a width of 10; a zero or negative
            // size makes ChangeImageSize return null.
            int width = right - left + 1;
            int height = bottom - top + 1;
            // Crop the real range
            
            BitmapSource croppedBmp = ChangeImageSize(left, top, width, height, scale, wBitmap);
            return croppedBmp;
        }

        /// <summary>
        /// Returns null for null input; otherwise converts any other pixel format to Bgra32 first,
        /// so the pointer helpers can assume 4 bytes per pixel in B, G, R, A order. The returned
        /// bitmap is a new copy.
        /// </summary>
        private static WriteableBitmap ConvertToWriteable(BitmapSource bmp)
        {
            {
                if (bmp  != null)
                {
                    if (bmp.Format != PixelFormats.Bgra32)
                    {
                        bmp = new FormatConvertedBitmap(bmp, PixelFormats.Bgra32, null, 0);
                    }
                    return new WriteableBitmap(bmp);
                }
            }
         
            return null;
        }

        /// <summary>
        /// Crops the rectangle (x, y, width, height) out of wBmp and scales it, keeping the aspect
        /// ratio, so its height equals the whole bitmap's height times scale; returns null when
        /// width or height is below 1.
        /// </summary>
        public static BitmapSource ChangeImageSize(int x, int y, int width, int height, float scale, WriteableBitmap wBmp)
        {
            BitmapSource bitmap;
            if (width < 1 || height < 1)
                return null;
            if (wBmp.Format != PixelFormats.Bgra32)
                wBmp = ConvertToWriteable(wBmp);

            int xx = (int)(wBmp.PixelWidth * scale);
            int yy = (int)(wBmp.PixelHeight * scale);
            // The requested scale is replaced by the factor that takes the crop height to yy: with
            // a 1000-pixel-high bitmap, scale 0.5 and a 400-pixel crop, yy is 500 and the factor
            // becomes 1.25.
            scale = yy * 1.0f / height;
            // Multiplying the DPI by the same factor as the pixel count keeps the image's size in
            // device-independent units unchanged, since WPF sizes a bitmap as pixels times 96 over
            // DPI.
            float resolutionX = (float)wBmp.DpiX * scale;
            float resolutionY = (float)wBmp.DpiY * scale;
            // The rectangle must lie inside wBmp.
            CroppedBitmap cp = new CroppedBitmap(wBmp, new Int32Rect(x, y, width, height));
            TransformedBitmap t = new TransformedBitmap(cp, new ScaleTransform(scale, scale));
            cp = null;
            wBmp = new WriteableBitmap(t);
            t = null;

            // BitmapSource.Create copies the scaled pixels into a new bitmap so the adjusted DPI
            // values can be attached to it.
            bitmap = BitmapSource.Create(wBmp.PixelWidth, wBmp.PixelHeight, resolutionX, resolutionY, PixelFormats.Bgra32, null, wBmp.BackBuffer, wBmp.PixelWidth * wBmp.PixelHeight * 4, wBmp.BackBufferStride);
            wBmp = null;
            return bitmap;
        }

        /// <summary>
        /// Treats a color as gray when the population standard deviation of its R, G and B about
        /// their mean is below 4.5; alpha and the x, y arguments play no part. Example: (100, 104,
        /// 98) gives about 2.49 and counts as gray, while (100, 110, 100) gives about 4.71 and does
        /// not. Transparent black counts as gray.
        /// </summary>
        public static bool CheckInGrayRange(int x, int y, WpfColor color)
        {
            double defaultDiff = 4.5; // Experiment founded value

            double avg = ((double)color.R + (double)color.G + (double)color.B) / 3.0f;
            double stdev = Math.Sqrt((((double)color.R - avg) * ((double)color.R - avg) + ((double)color.G - avg) * ((double)color.G - avg) + ((double)color.B - avg) * ((double)color.B - avg)) / 3);

            return (stdev < defaultDiff);
        }


        #region ========= Flood Fill ==========

        /// <summary>
        /// Breadth-first fill over 8-connected neighbors: starting at pt, every reachable pixel
        /// that passes CheckPixel is overwritten with Fillcolor, so all near-black or gray pixels
        /// connected to the seed become transparent. Pixels failing the test stop the spread but
        /// are still marked visited. pt must lie inside the bitmap.
        /// </summary>
        private static void FloodFill(Point pt, WriteableBitmap wBmp)
        {
            // Callers in this class pass bitmaps from ConvertToWriteable, which are already
            // Bgra32; for any other format the fill runs on a converted copy that is not handed
            // back.
            if (wBmp.Format != PixelFormats.Bgra32)
                wBmp = ConvertToWriteable(wBmp);

            int width = wBmp.PixelWidth;
            int height = wBmp.PixelHeight;
            // Visited marks, indexed [x, y]; a pixel is marked once examined whether or not it
            // passed, so each pixel is tested at most once as a neighbor and the queue stays
            // bounded by the pixel count.
            bool[,] flags = new bool[wBmp.PixelWidth, wBmp.PixelHeight];

            Queue<Point> points = new Queue<Point>();
            points.Enqueue(pt);
            while (points.Count > 0)
            {
                Point p = points.Dequeue();
                // Only the seed reaches this test unflagged, since neighbors are flagged when
                // queued; the neighbors of a failing seed are still examined, so the fill can
                // start beside a seed that itself does not match.
                if (!flags[p.X, p.Y] && CheckPixel(p, wBmp))
                {
                    SetColor(p.X, p.Y, Fillcolor, wBmp);
                }
                flags[p.X, p.Y] = true;

                int x = p.X;
                int y = p.Y;
                // left
                if (x - 1 >= 0)
                {
                    Point ptLeft = new Point(x - 1, y);
                    // Each neighbor is colored and flagged as it is queued rather than when
                    // dequeued, so no pixel enters the queue twice; the same pattern repeats for
                    // all eight directions.
                    if (!flags[x - 1, y] && CheckPixel(ptLeft, wBmp))
                    {
                        points.Enqueue(ptLeft);
                        SetColor(ptLeft.X, ptLeft.Y, Fillcolor, wBmp);
                    }
                    flags[x - 1, y] = true;
                }

                // top
                if (y - 1 >= 0)
                {
                    Point ptTop = new Point(x, y - 1);
                    if (!flags[x, y - 1] && CheckPixel(ptTop, wBmp))
                    {
                        points.Enqueue(ptTop);
                        SetColor(ptTop.X, ptTop.Y, Fillcolor, wBmp);
                    }
                    flags[x, y - 1] = true;
                }

                // left-top
                if (x - 1 >= 0 && y - 1 >= 0)
                {
                    Point ptLeftTop = new Point(x - 1, y - 1);
                    if (!flags[x - 1, y - 1] && CheckPixel(ptLeftTop, wBmp))
                    {
                        points.Enqueue(ptLeftTop);
                        SetColor(ptLeftTop.X, ptLeftTop.Y, Fillcolor, wBmp);
                    }
                    flags[x - 1, y - 1] = true;
                }

                // right
                if (x + 1 < width)
                {
                    Point ptRight = new Point(x + 1, y);
                    if (!flags[x + 1, y] && CheckPixel(ptRight, wBmp))
                    {
                        points.Enqueue(ptRight);
                        SetColor(ptRight.X, ptRight.Y, Fillcolor, wBmp);
                    }
                    flags[x + 1, y] = true;
                }


                // bottom
                if (y + 1 < height)
                {
                    Point ptBottom = new Point(x, y + 1);
                    if (!flags[x, y + 1] && CheckPixel(ptBottom, wBmp))
                    {
                        points.Enqueue(ptBottom);
                        SetColor(ptBottom.X, ptBottom.Y, Fillcolor, wBmp);
                    }
                    flags[x, y + 1] = true;
                }

                // right-bottom
                if (x + 1 < width && y + 1 < height)
                {
                    Point ptRightBottom = new Point(x + 1, y + 1);
                    if (!flags[x + 1, y + 1] && CheckPixel(ptRightBottom, wBmp))
                    {
                        points.Enqueue(ptRightBottom);
                        SetColor(ptRightBottom.X, ptRightBottom.Y, Fillcolor, wBmp);
                    }
                    flags[x + 1, y + 1] = true;
                }


                // right-top
                if (x + 1 < width && y - 1 >= 0)
                {
                    Point ptRightTop = new Point(x + 1, y - 1);
                    if (!flags[x + 1, y - 1] && CheckPixel(ptRightTop, wBmp))
                    {
                        points.Enqueue(ptRightTop);
                        SetColor(ptRightTop.X, ptRightTop.Y, Fillcolor, wBmp);
                    }
                    flags[x + 1, y - 1] = true;
                }

                // left-bottom
                if (x - 1 >= 0 && y + 1 < height)
                {
                    Point ptLeftBottom = new Point(x - 1, y + 1);
                    if (!flags[x - 1, y + 1] && CheckPixel(ptLeftBottom, wBmp))
                    {
                        points.Enqueue(ptLeftBottom);
                        SetColor(ptLeftBottom.X, ptLeftBottom.Y, Fillcolor, wBmp);
                    }
                    flags[x - 1, y + 1] = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// Remove small noises
        /// </summary>
        /// <param name="minWidth"></param>
        /// <param name="minHeight"></param>
        /// <param name="wBmp"></param>
        private static void RemoveBlobs(int minWidth, int minHeight, WriteableBitmap wBmp)
        {
            // Scans every pixel column by column; each non-transparent pixel not yet visited
            // starts a breadth-first search that gathers its 8-connected non-transparent pixels
            // into allPoints and tracks their bounding box. A component whose box spans less than
            // minWidth in x or less than minHeight in y is painted with Fillcolor. Span is max
            // minus min, so with minWidth 100 a shape covering x from 10 to 109 has span 99 and is
            // removed, while one reaching x 110 stays.
            int width = wBmp.PixelWidth;
            int height = wBmp.PixelHeight;
            bool[,] flags = new bool[width, height];
            Queue<Point> points = new Queue<Point>();
            List<Point> allPoints = new List<Point>();

            // The scan order only decides which pixel of a component is met first; each component
            // is searched once, because all its pixels are flagged during its search.
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                {
                    // The bounding box starts inverted (min at the far edge, max at 0) so the
                    // first recorded point sets both ends.
                    int ixMin = width;
                    int ixMax = 0;
                    int iyMin = height;
                    int iyMax = 0;



                    // Transparent pixels belong to no component; pixels already flagged were
                    // gathered by an earlier component.
                    if (flags[x, y] || CheckEmpty(x, y, wBmp))   // Empty pixel or already checked
                    {
                        flags[x, y] = true;
                        continue;
                    }

                    points.Enqueue(new Point(x, y));
                    while (points.Count > 0)
                    {
                        Point p = points.Dequeue();
                        // The dequeued point is added here and was also added when it was queued,
                        // so allPoints can hold a pixel twice, which only repaints it twice. Its
                        // own coordinates also update the box here, so every queued neighbor
                        // enters the box when its turn comes.
                        allPoints.Add(p);
                        if (ixMin > p.X)
                            ixMin = p.X;
                        if (ixMax < p.X)
                            ixMax = p.X;
                        if (iyMin > p.Y)
                            iyMin = p.Y;
                        if (iyMax < p.Y)
                            iyMax = p.Y;
                        flags[p.X, p.Y] = true;

                        int xx = p.X;
                        int yy = p.Y;
                        // left
                        if (xx - 1 >= 0)
                        {
                            if (flags[xx - 1, yy] == false)
                            {
                                // Flags are set before the emptiness test, so transparent
                                // neighbors are not tested again from other pixels.
                                flags[xx - 1, yy] = true;
                                Point ptLeft = new Point(xx - 1, yy);
                                if (!CheckEmpty(ptLeft, wBmp))
                                {
                                    allPoints.Add(ptLeft);
                                    points.Enqueue(ptLeft);
                                    // These updates use the current point p; the neighbor's own
                                    // coordinates enter the box when it is dequeued, so the final
                                    // box still covers every pixel of the component.
                                    if (ixMin > p.X)
                                        ixMin = p.X;
                                    if (ixMax < p.X)
                                        ixMax = p.X;
                                    if (iyMin > p.Y)
                                        iyMin = p.Y;
                                    if (iyMax < p.Y)
                                        iyMax = p.Y;
                                }
                            }
                        }


                        // top
                        if (yy - 1 >= 0)
                        {
                            if (!flags[xx, yy - 1])
                            {
                                flags[xx, yy - 1] = true;
                                Point ptTop = new Point(xx, yy - 1);
                                if (!CheckEmpty(ptTop, wBmp))
                                {
                                    allPoints.Add(ptTop);
                                    points.Enqueue(ptTop);
                                    if (ixMin > p.X)
                                        ixMin = p.X;
                                    if (ixMax < p.X)
                                        ixMax = p.X;
                                    if (iyMin > p.Y)
                                        iyMin = p.Y;
                                    if (iyMax < p.Y)
                                        iyMax = p.Y;
                                }
                            }
                        }

                        // left-top
                        if (xx - 1 >= 0 && yy - 1 >= 0)
                        {
                            if (!flags[xx - 1, yy - 1])
                            {
                                flags[xx - 1, yy - 1] = true;
                                Point ptLeftTop = new Point(xx - 1, yy - 1);
                                if (!CheckEmpty(ptLeftTop, wBmp))
                                {
                                    allPoints.Add(ptLeftTop);
                                    points.Enqueue(ptLeftTop);
                                    if (ixMin > p.X)
                                        ixMin = p.X;
                                    if (ixMax < p.X)
                                        ixMax = p.X;
                                    if (iyMin > p.Y)
                                        iyMin = p.Y;
                                    if (iyMax < p.Y)
                                        iyMax = p.Y;
                                }
                            }
                        }

                        // right
                        if (xx + 1 < width)
                        {
                            if (!flags[xx + 1, yy])
                            {
                                flags[xx + 1, yy] = true;
                                Point ptRight = new Point(xx + 1, yy);
                                if (!CheckEmpty(ptRight, wBmp))
                                {
                                    allPoints.Add(ptRight);
                                    points.Enqueue(ptRight);
                                    if (ixMin > p.X)
                                        ixMin = p.X;
                                    if (ixMax < p.X)
                                        ixMax = p.X;
                                    if (iyMin > p.Y)
                                        iyMin = p.Y;
                                    if (iyMax < p.Y)
                                        iyMax = p.Y;
                                }
                            }
                        }


                        // bottom
                        if (yy + 1 < height)
                        {
                            if (!flags[xx, yy + 1])
                            {
                                flags[xx, yy + 1] = true;
                                Point ptBottom = new Point(xx, yy + 1);
                                if (!CheckEmpty(ptBottom, wBmp))
                                {
                                    allPoints.Add(ptBottom);
                                    points.Enqueue(ptBottom);
                                    if (ixMin > p.X)
                                        ixMin = p.X;
                                    if (ixMax < p.X)
                                        ixMax = p.X;
                                    if (iyMin > p.Y)
                                        iyMin = p.Y;
                                    if (iyMax < p.Y)
                                        iyMax = p.Y;
                                }
                            }
                        }

                        // right-bottom
                        if (xx + 1 < width && yy + 1 < height)
                        {
                            if (!flags[xx + 1, yy + 1])
                            {
                                flags[xx + 1, yy + 1] = true;
                                Point ptRightBottom = new Point(xx + 1, yy + 1);
                                if (!CheckEmpty(ptRightBottom, wBmp))
                                {
                                    allPoints.Add(ptRightBottom);
                                    points.Enqueue(ptRightBottom);
                                    if (ixMin > p.X)
                                        ixMin = p.X;
                                    if (ixMax < p.X)
                                        ixMax = p.X;
                                    if (iyMin > p.Y)
                                        iyMin = p.Y;
                                    if (iyMax < p.Y)
                                        iyMax = p.Y;
                                }
                            }
                        }


                        // right-top
                        if (xx + 1 < width && yy - 1 >= 0)
                        {
                            if (!flags[xx + 1, yy - 1])
                            {
                                flags[xx + 1, yy - 1] = true;
                                Point ptRightTop = new Point(xx + 1, yy - 1);
                                if (!CheckEmpty(ptRightTop, wBmp))
                                {
                                    allPoints.Add(ptRightTop);
                                    points.Enqueue(ptRightTop);
                                    if (ixMin > p.X)
                                        ixMin = p.X;
                                    if (ixMax < p.X)
                                        ixMax = p.X;
                                    if (iyMin > p.Y)
                                        iyMin = p.Y;
                                    if (iyMax < p.Y)
                                        iyMax = p.Y;
                                }
                            }
                        }

                        // left-bottom
                        if (xx - 1 >= 0 && yy + 1 < height)
                        {
                            if (!flags[xx - 1, yy + 1])
                            {
                                flags[xx - 1, yy + 1] = true;
                                Point ptLeftBottom = new Point(xx - 1, yy + 1);
                                if (!CheckEmpty(ptLeftBottom, wBmp))
                                {
                                    allPoints.Add(ptLeftBottom);
                                    points.Enqueue(ptLeftBottom);
                                    if (ixMin > p.X)
                                        ixMin = p.X;
                                    if (ixMax < p.X)
                                        ixMax = p.X;
                                    if (iyMin > p.Y)
                                        iyMin = p.Y;
                                    if (iyMax < p.Y)
                                        iyMax = p.Y;
                                }
                            }
                        }

                    }

                    // Remove all data of the points.
                    if (ixMax - ixMin < minWidth || iyMax - iyMin < minHeight)
                    {
                        // Clearing the component makes it empty for every later CheckEmpty call,
                        // including those in GetImageRange.
                        foreach (Point pt in allPoints)
                        {
                            SetColor(pt.X, pt.Y, Fillcolor, wBmp);
                        }
                    }
                    // Cleared after each component, whether it was removed or kept, so the next
                    // component's list starts empty.
                    allPoints.Clear();
                }
        }


        /// <summary>
		/// Get the RGB and Alpha color from the Bitmap.		
		/// </summary>
		/// <param name="x">Your point X</param>
		/// <param name="y">Your point Y</param>
		/// <param name="wBmp">The Bitmap</param>
		/// <returns>A ARGB color</returns>
		public unsafe static int GetColor(int x, int y, WriteableBitmap wBmp)
        {
            // Reads the 4 bytes at offset stride*y + x*4 as one uint; x and y must lie inside the
            // bitmap, as nothing here checks them. BitConverter.GetBytes follows the machine's
            // byte order, so on a little-endian machine bytes 0 to 3 are B, G, R, A for Bgra32.
            byte[] bytes = BitConverter.GetBytes(*(uint*)(((byte*)wBmp.BackBuffer.ToPointer()) + wBmp.BackBufferStride * y + x * 4));
            // Reassembles the bytes as an ARGB int: B 0x10, G 0x20, R 0x30, A 0xFF give
            // 0xFF302010, which is negative as an int whenever alpha is 0x80 or more. On a
            // little-endian machine this equals the raw stored value.
            return (bytes[3] << 24) | (bytes[2] << 16) | (bytes[1] << 8) | bytes[0];
        }

        /// <summary>
        /// Returns both the color and the raw 32-bit value; CheckEmpty, CheckPixel and the matrix
        /// builders read pixels through this overload.
        /// </summary>
        public unsafe static void GetColor(int x, int y, WriteableBitmap wBmp, out WpfColor color, out int iColor)
        {
            uint u = *(uint*)(((byte*)wBmp.BackBuffer.ToPointer()) + wBmp.BackBufferStride * y + x * 4);
            byte[] bytes = BitConverter.GetBytes(u);
            // FromArgb takes A, R, G, B, so the bytes are passed in reverse of their storage
            // order.
            color = WpfColor.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);
            // iColor is the raw value reinterpreted as int rather than rebuilt from the bytes; on
            // a little-endian machine it matches what GetColor(x, y, wBmp) returns.
            iColor = (int)u;
        }

        /// <summary>
        /// Set color to the bitmap
        /// </summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <param name="color">decimal color</param>
        /// <param name="bmp">WriteableBitmap</param>
        public unsafe static void SetColor(int x, int y, int color, WriteableBitmap bmp)
        {
            *(int*)(((byte*)bmp.BackBuffer.ToPointer()) + bmp.BackBufferStride * y + x * 4) = color;
        }

        /// <summary>
        /// Set color to the bitmap
        /// </summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <param name="c">WPF color</param>
        /// <param name="bmp">WriteableBitmap</param>
        public unsafe static void SetColor(int x, int y, WpfColor c, WriteableBitmap bmp)
        {
            // Packing A<<24 | R<<16 | G<<8 | B and storing the int lays the bytes out as B, G, R,
            // A on a little-endian machine, which is the Bgra32 layout GetColor reads back. As
            // with GetColor, x and y are not bounds-checked.
            uint color = ((uint)c.A << 24) | (uint)c.R << 16 | (uint)c.G << 8 | (uint)c.B;
            *(int*)(((byte*)bmp.BackBuffer.ToPointer()) + bmp.BackBufferStride * y + x * 4) = (int)color;
        }

        /// <summary>
        /// Check if current pixel is an expected color or not
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="wBmp"></param>
        /// <returns></returns>
        private static bool CheckPixel(int x, int y, WriteableBitmap wBmp)
        {
            WpfColor color;
            int iColor;
            // A pixel matches when it passes the dark test against StartColor within Tolerance or
            // the gray test; alpha is ignored, so transparent pixels written with Fillcolor match
            // too. Example: (30, 40, 20) matches by tolerance, (200, 202, 199) by gray, and (200,
            // 60, 60) by neither.
            GetColor(x, y, wBmp, out color, out iColor);

            // Detect color by seetting tolorance
            bool inTolerance =
                color.R >= StartColor.R - Tolerance.R && color.R <= StartColor.R + Tolerance.R && 
                color.G >= StartColor.G - Tolerance.G && color.G <= StartColor.G + Tolerance.G && 
                color.B >= StartColor.B - Tolerance.B && color.B <= StartColor.B + Tolerance.B;

            bool inGrayRange = CheckInGrayRange(x, y, color);

            // The non-short-circuit | evaluates both tests; the result is the same as with ||.
            return inTolerance | inGrayRange;
        }

        private static bool CheckPixel(Point pt, WriteableBitmap wBmp)
        {
            return CheckPixel(pt.X, pt.Y, wBmp);
        }

        /// <summary>
        /// Finds inclusive left, right, top and bottom bounds of the opaque area around the image
        /// centre. Horizontal bounds come from walking rows outward from the middle column to the
        /// first transparent pixel on each side, and vertical bounds from doing the same along
        /// columns. Bounds only ever widen: each row or column starts its walk at the edge found so
        /// far, so a narrower opaque run cannot pull them back. width and height are passed in and
        /// must match wBmp.
        /// </summary>
        public static void GetImageRange(ref int left, ref int top, ref int right, ref int bottom, int width, int height, WriteableBitmap wBmp)
        {
            int xh = width / 2;
            int yh = height / 2;

            // The starting values are out of range (left at width, right at 0, and likewise top
            // and bottom) so the loops can tell whether an edge has been found yet.
            left = width;
            right = 0;
            top = height;
            bottom = 0;
            int i;
            int a = xh;

            // Row i starts at the middle row and moves up one row per iteration until the upper
            // half is done, then restarts at the middle and follows y downward.
            i = yh;
            for (int y = 0; y < height; y++)
            {
                int j;
                int k;

                // Before any left edge is known the walk starts at the middle column xh;
                // afterwards it starts at the current left bound.
                if (left < width)
                    j = left;
                else
                    j = xh;

                if (right > 0)
                    k = right;
                else
                    k = xh + 1;

                // Find left and right
                while (j > 0)
                {
                    // The first transparent pixel ends the walk and the bound becomes the pixel
                    // just inside it; when the walk reaches column 0 without finding one, this row
                    // leaves left unchanged.
                    if (CheckEmpty(j, i, wBmp))
                    {
                        if (left > j + 1)
                        {
                            left = j + 1;
                        }
                        break;
                    }
                    j--;
                }
                while (k < width)
                {
                    if (CheckEmpty(k, i, wBmp))
                    {
                        if (right < k - 1)
                        {
                            right = k - 1;
                        }
                        break;
                    }
                    k++;
                }

                if (y < yh)
                    i--;
                else if (y == yh)
                {
                    // If no row of the upper half found a left edge, left becomes 0 here.
                    i = y;

                    if (left < width)
                    {
                        j = left;
                    }
                    else
                    {
                        j = 0;
                        left = 0;
                    }

                    if (k > 0)
                    {
                        k = right;
                    }
                    else
                    {
                        k = width - 1;
                        right = width - 1;
                    }
                }
                else
                    i = y;
            }

            // A right bound never found falls back to the last column.
            if (right == 0)
                right = width - 1;
            // Find top and bottom
            for (int x = left; x <= right; x++)
            {
                // For each x between left and right, the column actually walked is a, which starts
                // at the middle column xh, moves left by one while x is below xh, is reset at x ==
                // xh and then follows x. Top and bottom walk from the current bound, or from the
                // middle row yh, to the first transparent pixel above and below, and only widen.
                int j;
                int k;

                if (top < height)
                    j = top;
                else
                    j = yh;

                if (bottom > 0)
                    k = bottom;
                else
                    k = yh + 1;

                // Find top and bottom
                while (j > 0)
                {
                    if (CheckEmpty(a, j, wBmp))
                    {
                        if (top > j + 1)
                        {
                            top = j + 1;
                        }
                        break;
                    }
                    j--;
                }
                while (k < height)
                {
                    if (CheckEmpty(a, k, wBmp))
                    {
                        if (bottom < k - 1)
                        {
                            bottom = k - 1;
                        }
                        break;
                    }
                    k++;
                }

                if (x < xh)
                    a--;
                else if (x == xh)
                {
                    a = x;

                    // If no column before the middle found a top edge, top becomes 0; an unfound
                    // bottom likewise becomes height - 1.
                    if (top < height)
                    {
                        j = top;
                    }
                    else
                    {
                        j = 0;
                        top = 0;
                    }

                    if (bottom > 0)
                    {
                        k = bottom;
                    }
                    else
                    {
                        k = height - 1;
                        bottom = height - 1;
                    }
                }
                else
                    a = x;
                // A bottom bound still unfound after a column becomes the last row.
                if (bottom == 0)
                    bottom = height - 1;
            }
        }


        /// <summary>
        /// Empty means alpha 0, whatever the RGB; pixels cleared with Fillcolor and pixels
        /// transparent in the source both count.
        /// </summary>
        public static bool CheckEmpty(int x, int y, WriteableBitmap wBmp)
        {
            WpfColor color;
            int iColor;
            GetColor(x, y, wBmp, out color, out iColor);
            return color.A == 0;
        }

        public static bool CheckEmpty(Point pt, WriteableBitmap wBmp)
        {
            return CheckEmpty(pt.X, pt.Y, wBmp);
        }


        /// <summary>
        /// Builds 256 colors as six ramps of 42 followed by four near-white entries: red with green
        /// rising 0 to 82, red with green 128 to 251, yellow to green with red falling 246 to 0,
        /// green to cyan with blue rising 9 to 255, cyan to blue with green falling 246 to 0, then
        /// a pale ramp ending at (243, 251, 214). Every byte stays in range; the largest computed
        /// value is 6*41+9 = 255.
        /// </summary>
        public static List<WpfColor> SetColorPalette()
        {
            List<WpfColor> colorList = new List<WpfColor>();
            for (int i = 0; i < 42; i++)
            {
                colorList.Add(WpfColor.FromRgb(255, (byte)(i * 2), 0));
            }
            for (int i = 0; i < 42; i++)
            {
                colorList.Add(WpfColor.FromRgb(255, (byte)(128 + i * 3), 0));
            }
            for (int i = 0; i < 42; i++)
            {
                colorList.Add(WpfColor.FromRgb((byte)(255 - 6 * i - 9), 255, 0));
            }
            for (int i = 0; i < 42; i++)
            {
                colorList.Add(WpfColor.FromRgb(0, 255, (byte)(6 * i + 9)));
            }
            for (int i = 0; i < 42; i++)
            {
                colorList.Add(WpfColor.FromRgb(0, (byte)(255 - 6 * i - 9), 255));
            }
            for (int i = 0; i < 42; i++)
            {
                colorList.Add(WpfColor.FromRgb((byte)(5 * (i + 7) + 3), (byte)(5 * (i + 9) + 1), (byte)(255 - i)));
            }

            // After reversal these last four entries come first, so bands 1 to 4 get the
            // near-white colors.
            colorList.Add(WpfColor.FromRgb(243, 246, 238));
            colorList.Add(WpfColor.FromRgb(243, 246, 236));
            colorList.Add(WpfColor.FromRgb(243, 246, 234));
            colorList.Add(WpfColor.FromRgb(243, 246, 232));

            return colorList;
        }

        /// <summary>
        /// Also 256 colors, but mostly in flat blocks: 42 of dark red (168, 0, 0), an orange ramp
        /// with green 64 to 228, a yellow-to-green ramp, 42 of (0, 255, 222), 84 of pure blue, then
        /// the same four near-whites. After reversal band 1 is (243, 246, 232) and band 256 is
        /// (168, 0, 0).
        /// </summary>
        public static List<WpfColor> SetColorPalette2()
        {
            List<WpfColor> colorList = new List<WpfColor>();
            for (int i = 0; i < 42; i++)
            {
                colorList.Add(WpfColor.FromRgb(168, 0, 0));
            }
            for (int i = 0; i < 42; i++)
            {
                colorList.Add(WpfColor.FromRgb(255, (byte)(64 + i * 4), 0));
            }
            for (int i = 0; i < 42; i++)
            {
                colorList.Add(WpfColor.FromRgb((byte)(255 - 6 * i - 9), 255, 0));
            }
            for (int i = 0; i < 42; i++)
            {
                colorList.Add(WpfColor.FromRgb(0, 255, 222));
            }
            for (int i = 0; i < 84; i++)
            {
                colorList.Add(WpfColor.FromRgb(0, 0, 255));
            }

            colorList.Add(WpfColor.FromRgb(243, 246, 238));
            colorList.Add(WpfColor.FromRgb(243, 246, 236));
            colorList.Add(WpfColor.FromRgb(243, 246, 234));
            colorList.Add(WpfColor.FromRgb(243, 246, 232));
            return colorList;
        }

        /// <summary>
        /// Returns a new list in reverse order, so band n, stored at index n - 1, is counted from
        /// the end of the forward list: band 1 is (243, 246, 232) and band 256 is (255, 0, 0).
        /// </summary>
        public static List<WpfColor> SetReverseColorPalette()
        {
            List<WpfColor> colorList = new List<WpfColor>();
            var list = SetColorPalette();
            for (int i = 0; i < list.Count; i++)
            {
                colorList.Add(list[list.Count - i - 1]);
            }
            return colorList;
        }

        public static List<WpfColor> SetReverseColorPalette2()
        {
            List<WpfColor> colorList = new List<WpfColor>();
            var list = SetColorPalette2();
            for (int i = 0; i < list.Count; i++)
            {
                colorList.Add(list[list.Count - i - 1]);
            }
            return colorList;
        }

        /// <summary>
        /// Narrows min and max to the outermost histogram bins holding at least maxPixel pixels,
        /// using the static stat and statValue filled by GetRangeStat(WpfColor[,], ref, ref). One
        /// pass walks up from bin 0 for min, taking that bin's smallest value, and down from bin
        /// 255 for max, taking its largest; it returns once both are found. If no bin reaches the
        /// count, min or max keeps its passed value. Example: if bin 3 is the first with 1200
        /// pixels and its smallest value is 12.4, min becomes 12.4.
        /// </summary>
        private static void GetAjustedRange(ref float min, ref float max)
        {
            int maxPixel = 1000; // Important: This number generated from experiment
            bool ajusted = false; // Ajusted start
            bool ajustedEnd = false; // Ajusted end;
            for (int i = 0; i < stat.Length; i++)
            {
                if (!ajusted && stat[i] >= maxPixel)
                {
                    min = statValue[i, 0];
                    ajusted = true;
                }
                // The i < stat.Length - 1 guard keeps the index stat.Length - i - 2 at 0 or above;
                // it runs from 255 down to 0, so bin 256 never sets max.
                if (!ajustedEnd && i < stat.Length - 1 && stat[stat.Length - i - 2] >= maxPixel)
                {
                    max = statValue[stat.Length - i - 2, 1];
                    ajustedEnd = true;
                }
                if (ajustedEnd && ajusted)
                    return;
            }
        }

        #region Get range number by min max

        /// <summary>
        /// Maps value to a band from 0 to ColorRange: values below min give 0, values above max
        /// give ColorRange, and when max is not above min the result is ColorRange. range is the
        /// band width times 100, and adding range - 1 before flooring makes the result roughly the
        /// ceiling of the band position. Example with min 0, max 256 and ColorRange 256: range is
        /// 100, so 0 gives 0, 0.5 and 1 give 1, 1.01 gives 2 and 256 gives 256. A value equal to
        /// min thus shares band 0 with values below it.
        /// </summary>
        public static int GetRelativeRangeNumber(float value, float min, float max)
        {
            int rangeNumber = ColorRange;
            if (max > min)
            {
                float range = (max - min) * 100 / ColorRange;
                if (value <= max && value >= min)
                    rangeNumber = (int)Math.Floor(((value - min) * 100 + range - 1) / range);
                else if (value > max)
                    rangeNumber = ColorRange;
                else
                    rangeNumber = 0;
            }
            return rangeNumber;
        }



        #endregion

        /// <summary>
        /// Sets max to the largest luminance and min to the smallest positive one, so black and
        /// transparent-black pixels (luminance 0) never set min; if no pixel is positive, min stays
        /// 255 and max 0.
        /// </summary>
        public static void GetLuminanceRange(ref float min, ref float max, WpfColor[,] colorMatrix)
        {
            float value = 0;
            max = 0;
            min = 255;
            for (int i = 0; i <= colorMatrix.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= colorMatrix.GetUpperBound(1); j++)
                {
                    value = GetLuminanceY(colorMatrix[i, j]);
                    if (max < value)
                        max = value;
                    if (min > value && value > 0)
                        min = value;
                }
            }
        }

        /// <summary>
        /// Rec. 709 luma weights, which sum to 1, so the result runs from 0 to 255: white gives 255
        /// and pure red about 54.2. Arguments come in b, g, r order.
        /// </summary>
        public static float GetLuminanceY(byte b, byte g, byte r)
        {
            float color = 0.2126f * r + 0.7152f * g + 0.0722f * b;
            return color;
        }

        /// <summary>
        /// Get the distribution of the range
        /// </summary>
        /// <param name="colorMatrix"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public static void GetRangeStat(WpfColor[,] colorMatrix, ref float min, ref float max)
        {
            // Counts pixels per luminance band into the static stat and records each bin's
            // smallest and largest value in statValue; pixels outside [min, max] are not counted,
            // and min and max are left unchanged. ColorRange must already be set and at most 256,
            // since bins run up to index ColorRange in 257-slot arrays.
            int rangeNumber = ColorRange;
            float value = 0;
            float range = 0;
            range = (max - min) * 1 * 100 / ColorRange;
            for (int i = 0; i <= ColorRange; i++)
            {
                // Resetting the smallest value to 255 and the largest to 0 lets the first counted
                // value overwrite both.
                stat[i] = 0;
                statValue[i, 0] = 255;
                statValue[i, 1] = 0;
            }
            for (int i = 0; i <= colorMatrix.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= colorMatrix.GetUpperBound(1); j++)
                {
                    value = GetLuminanceY(colorMatrix[i, j]);
                    if (value <= max && value >= min)
                    {
                        // Subtracting 0.1 rather than 1 moves where rounding up switches bands;
                        // with min 0, max 256 and 256 bands, 0 falls in bin 0, 0.01 and 1 in bin
                        // 1, and 256 in bin 256, so the whole range stays within the 257 bins.
                        rangeNumber = (int)Math.Floor(((value - min) * 100 + range - 0.1) / range);
                        // stat is static and is cleared above, so counts cover only this
                        // call.
                        stat[rangeNumber]++;
                        if (statValue[rangeNumber, 0] > value)
                            statValue[rangeNumber, 0] = value;
                        if (statValue[rangeNumber, 1] < value)
                            statValue[rangeNumber, 1] = value;
                    }
                    else
                    {
                        rangeNumber = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the static-state pipeline in its required order: set Colors and ColorRange (256),
        /// find the luminance range, fill stat and statValue, narrow min and max with
        /// GetAjustedRange, then map each pixel to a band and paint it with that band's palette
        /// color. pixelData holds one byte per pixel, with band numbers 0 to 255 and band 256
        /// stored as 255.
        /// </summary>
        public static BitmapSource ColorBitmap(out byte[] pixelData, BitmapSource bmp)
        {
            WriteableBitmap wBmp = ConvertToWriteable(bmp);
            var colorMatrix = GetColorMatrix(wBmp);
            Colors = SetReverseColorPalette();
            ColorRange = Colors.Count;
            float min = 0;
            float max = 0;
            GetLuminanceRange(ref min, ref max, colorMatrix);
            GetRangeStat(colorMatrix, ref min, ref max);
            GetAjustedRange(ref min, ref max);
            // Sized from the upper bounds, (width - 1) by (height - 1), and the loops below stop
            // before the last column and row, so those keep their original pixels and pixelData is
            // laid out row by row with rows width - 1 long.
            pixelData = new byte[colorMatrix.GetUpperBound(0) * colorMatrix.GetUpperBound(1)];

            for (int j = 0; j < colorMatrix.GetUpperBound(1); j++)
            {
                for (int i = 0; i < colorMatrix.GetUpperBound(0); i++)
                {
                    float ft = GetLuminanceY(colorMatrix[i, j]);
                    int rangeNumber = GetRelativeRangeNumber(ft, min, max);
                    // GetRelativeRangeNumber returns 0 to 256, so here the else branch only
                    // catches band 256.
                    if (rangeNumber > -1 && rangeNumber < 256)
                    {
                        pixelData[i + j * colorMatrix.GetUpperBound(0)] = (byte)rangeNumber;
                    }
                    else
                    {
                        pixelData[i + j * colorMatrix.GetUpperBound(0)] = 255;
                    }

                    // Band 0 paints the pixel transparent; other bands use the reversed palette,
                    // so higher luminance gets colors toward red.
                    WpfColor c = GetRangeColor(rangeNumber);
                    SetColor(i, j, c, wBmp);
                }
            }
            // Clone gives the caller a copy independent of the working bitmap.
            return wBmp.Clone();
        }


        /// <summary>
        /// Replaces every fully transparent pixel with opaque white on a copy of the input; other
        /// pixels keep their color. The loops stop before the last column and row, as in
        /// ColorBitmap.
        /// </summary>
        public static BitmapSource WhiteBackgroundBitmap(BitmapSource bmp)
        {
            WriteableBitmap wBmp = ConvertToWriteable(bmp);
            var colorMatrix = GetColorMatrix(wBmp);

            for (int j = 0; j < colorMatrix.GetUpperBound(1); j++)
            {
                for (int i = 0; i < colorMatrix.GetUpperBound(0); i++)
                {
                    // Tests the snapshot in colorMatrix, so writes earlier in this loop do not
                    // affect later tests.
                    if (colorMatrix[i, j].A == 0)
                    {
                        SetColor(i, j, WpfColor.FromRgb(255, 255, 255), wBmp);
                    }
                }
            }
            return wBmp.Clone();
        }




        /// <summary>
        /// Builds two width-by-height matrices indexed [x, y]: the raw 32-bit pixel values and
        /// their luminance. minLuminance is the smallest positive luminance (255 if none) and
        /// maxLuminance the largest. A non-Bgra32 input is read from a converted copy.
        /// </summary>
        public static float[,] GetLuminance(out float minLuminance, out float maxLuminance, out int[,] colorMatrix, WriteableBitmap wBmp)
        {
            if (wBmp.Format != PixelFormats.Bgra32)
                wBmp = ConvertToWriteable(wBmp);
            int width = wBmp.PixelWidth;
            int height = wBmp.PixelHeight;
            colorMatrix = new int[width, height];
            WpfColor c;
            int ic = 0;
            minLuminance = 255;
            maxLuminance = 0;
            float[,] luminanceMatrix = new float[width, height];

            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    GetColor(i, j, wBmp, out c, out ic);
                    colorMatrix[i, j] = ic;

                    luminanceMatrix[i, j] = GetLuminanceY(c);
                    if (minLuminance > luminanceMatrix[i, j] && luminanceMatrix[i, j] > 0)
                        minLuminance = luminanceMatrix[i, j];
                    if (maxLuminance < luminanceMatrix[i, j])
                        maxLuminance = luminanceMatrix[i, j];
                }
            }
            return luminanceMatrix;
        }


        /// <summary>
        /// Same weights as the byte overload; alpha is ignored, so transparent black gives 0 while
        /// other transparent pixels get the luminance of their RGB.
        /// </summary>
        public static float GetLuminanceY(WpfColor color)
        {
            float luminance = 0.2126f * color.R + 0.7152f * color.G + 0.0722f * color.B;
            return luminance;
        }



        /// <summary>
        /// Same counting as the static-state overload, but into fresh arrays returned through stat
        /// and statValue, with the band count taken from BitmapColorPalette (256); no shared field
        /// is written.
        /// </summary>
        public static void GetRangeStat(WpfColor[,] colorMatrix, ref float min, ref float max, out int[] stat, out float[,] statValue)
        {
            stat = new int[257];
            statValue = new float[257, 2];
            int rangeNumber = BitmapColorPalette.Count;
            // This local shadows the static ColorRange field, so the result does not depend on
            // whether ColorBitmap(out byte[], BitmapSource) has run.
            int ColorRange = BitmapColorPalette.Count;
            float value = 0;
            float range = 0;
            range = (max - min) * 1 * 100 / ColorRange;
            for (int i = 0; i <= ColorRange; i++)
            {
                statValue[i, 0] = 255;
                statValue[i, 1] = 0;
            }
            for (int i = 0; i <= colorMatrix.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= colorMatrix.GetUpperBound(1); j++)
                {
                    value = GetLuminanceY(colorMatrix[i, j]);
                    if (value <= max && value >= min)
                    {
                        rangeNumber = (int)Math.Floor(((value - min) * 100 + range - 0.1) / range);
                        stat[rangeNumber]++;
                        if (statValue[rangeNumber, 0] > value)
                            statValue[rangeNumber, 0] = value;
                        if (statValue[rangeNumber, 1] < value)
                            statValue[rangeNumber, 1] = value;
                    }
                    else
                    {
                        rangeNumber = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Counts precomputed luminance values into 256 fixed bands and returns fresh arrays;
        /// ColorBitmap(BitmapSource, out byte[], int) passes them on to GetAjustedRange(ref, ref,
        /// int[], float[,]).
        /// </summary>
        public static void GetRangeStat(float[,] luminanceMatrix, ref float min, ref float max, out int[] stat, out float[,] statValue)
        {
            stat = new int[257];
            statValue = new float[257, 2];
            int rangeNumber = 256;
            int ColorRange = 256;
            float value = 0;
            float range = 0;
            // range holds the band width times 100: with min 30 and max 50 it is 7.8125, and a
            // value of 40 lands in bin floor((1000 + 7.8125 - 0.1) / 7.8125) = 128.
            range = (max - min) * 1 * 100 / ColorRange;
            for (int i = 0; i <= ColorRange; i++)
            {
                statValue[i, 0] = 255;
                statValue[i, 1] = 0;
            }
            for (int i = 0; i <= luminanceMatrix.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= luminanceMatrix.GetUpperBound(1); j++)
                {
                    value = luminanceMatrix[i, j];
                    if (value <= max && value >= min)
                    {
                        rangeNumber = (int)Math.Floor(((value - min) * 100 + range - 0.1) / range);
                        stat[rangeNumber]++;
                        if (statValue[rangeNumber, 0] > value)
                            statValue[rangeNumber, 0] = value;
                        if (statValue[rangeNumber, 1] < value)
                            statValue[rangeNumber, 1] = value;
                    }
                    else
                    {
                        rangeNumber = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Same luminance-to-band coloring as the other ColorBitmap, but with local tables only, so
        /// it neither reads nor writes the shared statics. Bands come from the threshold overload
        /// of GetNoLostRelativeRangeNumber, which places the narrowed min at band threshold;
        /// pixeData holds width * height bytes, row by row.
        /// </summary>
        public static WriteableBitmap ColorBitmap(BitmapSource bmpSource, out byte[] pixeData, int threshold)
        {
            WriteableBitmap wBmp = ConvertToWriteable(bmpSource);
            int[,] colorMatrix;
            float min = 0;
            float max = 0;
            int width = wBmp.PixelWidth;
            int height = wBmp.PixelHeight;
            // ConvertToWriteable has already made a copy; the clone is a second one, and all
            // painting goes to it.
            wBmp = wBmp.Clone();
            float[,] luminanceMatrix = GetLuminance(out min, out max, out colorMatrix, wBmp);
            float oMin = min;
            float oMax = max;
            pixeData = new byte[width * height];
            int[] stat;
            float[,] statValue;
            int[,] rangeMatrix = new int[width, height];
            // Get the stat number of different value
            GetRangeStat(luminanceMatrix, ref min, ref max, out stat, out statValue);
            // Narrows min and max to the outermost bins with at least 1000 pixels; if no bin
            // qualifies, the full range from GetLuminance stays.
            GetAjustedRange(ref min, ref max, stat, statValue);
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    // Band numbers reach 256 here, so they are capped at 255 for the byte data.
                    // Band 0 marks empty pixels.
                    rangeMatrix[i, j] = GetNoLostRelativeRangeNumber(luminanceMatrix[i, j], min, max, threshold);
                    pixeData[i + j * width] = (byte)Math.Min(rangeMatrix[i, j], 255);
                    WpfColor c = GetRangeColor(rangeMatrix[i, j]);
                    SetColor(i, j, c, wBmp);
                }
            }
            return wBmp;
        }



        /// <summary>
        /// The number should be more precise.
        /// For example, min = 30, max = 50, number = 30, then we need to give the precision 
        /// then return the result.
        /// Some number such as 30 will mis-converted to 0.
        /// Try to give the 30 a value between 1 and 4.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static int GetNoLostRelativeRangeNumber(double value, double min, double max)
        {
            // Unlike GetRelativeRangeNumber, any positive value gets a band of at least 1: only 0
            // returns 0, positive values below min are raised to min and return 1, and values
            // above max are lowered to max. Example with min 30, max 50 and 256 bands: range is
            // 7.8125, so 25, 30 and 30.01 give 1, 40 gives 128, and 50 or more gives 256. When max
            // equals min every positive value returns 1 before range is used.
            int rangeNumber = BitmapColorPalette.Count;
            int ColorRange = BitmapColorPalette.Count;
            if (value == 0)
                return 0;
            if (value > 0 && value < min)
                value = min;
            if (value > max)
                value = max;
            if (value == min)
                return 1;

            double range = (max - min) * 100 / ColorRange;
            rangeNumber = (int)Math.Floor(((value - min) * 100 + range - 0.0001) / range);

            return rangeNumber;
        }

        /// <summary>
        /// Get result by threshold
        /// </summary>
        /// <param name="value"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="threshold"></param>
        /// <returns></returns>
        public static int GetNoLostRelativeRangeNumber(double value, double min, double max, int threshold)
        {
            // Gives positive values a band from 1 to 256 where the narrowed min falls at band
            // threshold and min to max fills bands threshold to 256; bands up to threshold + 10
            // are then recomputed from the unclamped value, so values at or below min are spread
            // over the low bands instead of sharing one. threshold must be below the palette count
            // of 256, or the stretch below divides by zero or flips sign.
            int rangeNumber = BitmapColorPalette.Count;
            int ColorRange = BitmapColorPalette.Count;
            if (value == 0)
                return 0;
            // ScaleNumber uses exponent 1, so value, min and max pass through unchanged; value1
            // keeps the value before clamping.
            value = ScaleNumber(value);
            double value1 = value;
            min = ScaleNumber(min);
            max = ScaleNumber(max);
            if (value > 0 && value < min)
                value = min;
            if (value > max)
                value = max;


            // Moves min down so that the original min lands exactly threshold bands above it: with
            // C bands, C*(min - newMin)/(max - newMin) works out to threshold. Example with min
            // 30, max 50, threshold 56 and 256 bands: (30 - 56*50/256) * 256/200 = 24.4, range
            // below is 10, and 30 maps to band 56.
            min = (min - threshold * max / ColorRange) * ColorRange / (ColorRange - threshold);
            if (value == min)
                return 1;

            double range = (max - min) * 100 / ColorRange;

            rangeNumber = (int)Math.Floor(((value - min) * 100 + range - 0.0001) / range);

            // Low bands are recomputed by rescaling value1 linearly: value2 is the upper edge of
            // band threshold + 9 and xx2 that of band 89, so 0 to value2 maps onto newMin to xx2.
            // In the example value2 is 30.9 and xx2 is 33.3, so a raw 30 becomes 24.4 +
            // 30*8.9/30.9, about 33.04, band 87, and a raw 1 lands in band 3.
            if (rangeNumber <= threshold + 10)
            {
                double start = 0;
                double value2 = (threshold + 10 - 1) * range / 100 + min;

                double xx1 = min;
                double xx2 = 89 * range / 100 + min;
                value = min + (value1 - start) * (xx2 - xx1) / (value2 - start);
                rangeNumber = (int)Math.Floor(((value - min) * 100 + range - 0.0001) / range);
            }

            // Capped at 256, the last palette band.
            if (rangeNumber >= 257)
                rangeNumber = 256;

            return rangeNumber;
        }

        /// <summary>
        /// Raises value to ss = 1, which returns every value as it is; the NoLost overloads apply
        /// it alike to value, min and max, so the bands come out the same as without it.
        /// </summary>
        private static double ScaleNumber(double value)
        // Used as a power
        {
            double ss = 1;
            value = Math.Pow(value, ss);
            return value;
        }

        /// <summary>
        /// Stretches before banding: a value v becomes min + (v - originalMin)*(max - min)/(max -
        /// originalMin), so originalMin lands on min and max stays max; the result is clamped to
        /// [min, max] and banded with a rounding offset of +0.0001. Zero or negative values return
        /// 0, and when max is not above min the result is 256.
        /// </summary>
        public static int GetNoLostRelativeRangeNumber(double value, double min, double max, double originalMin, double originalMax)
        {
            int rangeNumber = BitmapColorPalette.Count;
            int ColorRange = BitmapColorPalette.Count;

            if (value > 0)
            {
                value = ScaleNumber(value);
                min = ScaleNumber(min);
                max = ScaleNumber(max);
                originalMin = ScaleNumber(originalMin);
                originalMax = ScaleNumber(originalMax);
            }
            else
            {
                return 0;
            }
            double v1 = 1;
            if (max > min)
            {
                double range = (max - min) * 100 / ColorRange;
                if (value > max)
                    value = max;
                if (value > 0)
                {
                    // Example with originalMin 10, min 30 and max 50: 20 becomes 35 and lands in
                    // band 65, 10 becomes 30 and lands in band 1, and 5 becomes 27.5, is raised to
                    // 30 and also gets band 1.
                    value = min + Math.Pow(value - originalMin, v1) * (max - min) / Math.Pow(max - originalMin, v1);

                }
                if (value > max)
                    value = max;

                if (value > 0 && value < min)
                    value = min;

                if (value > 0)
                {
                    // Adding 0.0001 instead of subtracting it means a value exactly at max reaches
                    // 257, which the cap below turns into 256.
                    rangeNumber = (int)Math.Floor(((value - min) * 100 + range + 0.0001) / range);
                    if (rangeNumber >= 257)
                        rangeNumber = 256;
                }
                else
                    rangeNumber = 0;
            }
            return rangeNumber;
        }


        /// <summary>
        /// Band 0 is transparent; bands 1 to 256 index BitmapColorPalette at n - 1, so band 1 is
        /// (243, 246, 232) and band 256 is (255, 0, 0). Larger numbers are capped at 256;
        /// rangeNumber must not be negative.
        /// </summary>
        public static WpfColor GetRangeColor(int rangeNumber)
        {
            if (rangeNumber == 0)
                return WpfColor.FromArgb(0, 0, 0, 0); // Empty
            if (rangeNumber > 256)
                rangeNumber = 256;
            return BitmapColorPalette[rangeNumber - 1];
        }

        /// <summary>
        /// Same lookup over the second palette, where band 256 is (168, 0, 0).
        /// </summary>
        public static WpfColor GetRangeColor2(int rangeNumber)
        {
            if (rangeNumber == 0)
                return WpfColor.FromArgb(0, 0, 0, 0); // Empty
            if (rangeNumber > 256)
                rangeNumber = 256;
            return BitmapColorPalette2[rangeNumber - 1];
        }


        /// <summary>
        /// Get min and max value from peek.
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        private static void GetAjustedRange(ref float min, ref float max, int[] stat, float[,] statValue)
        {
            // Same narrowing as the static-state version, on the arrays handed back by the out
            // overloads of GetRangeStat; with the 1000-pixel minimum fixed here too, images with
            // fewer pixels in every bin keep their full luminance range.
            int maxPixel = 1000; // Important
            bool ajusted = false; // Ajusted start
            bool ajustedEnd = false; // Ajusted end;
            for (int i = 0; i < stat.Length; i++)
            {
                if (!ajusted && stat[i] >= maxPixel)
                {
                    min = statValue[i, 0];
                    ajusted = true;
                }
                if (!ajustedEnd && i < stat.Length - 1 && stat[stat.Length - i - 2] >= maxPixel)
                {
                    max = statValue[stat.Length - i - 2, 1];
                    ajustedEnd = true;
                }
                if (ajustedEnd && ajusted)
                    return;
            }
        }


        #region Color Matrix

        /// <summary>
        /// Get the color matrix
        /// </summary>
        /// <param name="wBmp"></param>
        /// <returns></returns>
        public static WpfColor[,] GetColorMatrix(WriteableBitmap wBmp)
        {
            // Copies every pixel into a matrix indexed [x, y], width first; a non-Bgra32 input is
            // read from a converted copy.
            if (wBmp.Format != PixelFormats.Bgra32)
                wBmp = ConvertToWriteable(wBmp);
            int width = wBmp.PixelWidth;
            int height = wBmp.PixelHeight;
            WpfColor[,] colorMatrix = new WpfColor[width, height];
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    WpfColor c; int ic;
                    GetColor(i, j, wBmp, out c, out ic);
                    colorMatrix[i, j] = c;
                }
            }
            return colorMatrix;
        }

        /// <summary>
        /// Get the color matrix
        /// </summary>
        /// <param name="wBmp"></param>
        /// <returns></returns>
        public static int[,] GetIntColorMatrix(WriteableBitmap wBmp)
        {
            // Same layout but holding raw ARGB ints from GetColor, so 0 means transparent black;
            // CalculateForefootWidthPoints tests for exactly that 0.
            if (wBmp.Format != PixelFormats.Bgra32)
                wBmp = ConvertToWriteable(wBmp);
            int[,] colorMatrix = new int[wBmp.PixelWidth, wBmp.PixelHeight];
            for (int i = 0; i < wBmp.PixelWidth; i++)
            {
                for (int j = 0; j < wBmp.PixelHeight; j++)
                {
                    colorMatrix[i, j] = GetColor(i, j, wBmp);
                }
            }
            return colorMatrix;
        }

        /// <summary>
        /// Get matrix of Luninance
        /// </summary>
        /// <param name="bmpSource"></param>
        /// <returns></returns>
        public static float[,] GetLuminance(BitmapSource bmpSource)
        {
            // Returns a matrix one smaller in each dimension than the image, read in reverse:
            // entry [i, j] is the luminance of pixel (width - 1 - i, height - 1 - j). For a 4-by-3
            // image the result is 3 by 2, [0, 0] comes from pixel (3, 2) and [2, 1] from (1, 1),
            // so column 0 and row 0 of the image do not appear.
            WriteableBitmap buffer = ConvertToWriteable(bmpSource);
            var colorMatrix = GetColorMatrix(buffer);
            float[,] luminanceMatrix = new float[colorMatrix.GetUpperBound(0), colorMatrix.GetUpperBound(1)];
            for (int j = 0; j < colorMatrix.GetUpperBound(1); j++)
            {
                for (int i = 0; i < colorMatrix.GetUpperBound(0); i++)
                {
                    luminanceMatrix[i, j] = GetLuminanceY(colorMatrix[colorMatrix.GetUpperBound(0) - i, colorMatrix.GetUpperBound(1) - j]);
                }
            }
            return luminanceMatrix;
        }

        /// <summary>
        /// Find Maximum value.
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static float FindMaximum(float[,] buffer)
        {
            // Starts from negative infinity, so an empty matrix returns negative infinity; NaN
            // entries never replace the current maximum, since comparisons with NaN are false.
            float max = Single.NegativeInfinity;
            for (int i = 0; i <= buffer.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= buffer.GetUpperBound(1); j++)
                {
                    if (buffer[i, j] > max)
                    {
                        max = buffer[i, j];
                    }
                }
            }
            return max;
        }

        /// <summary>
        /// Find Maximum value.
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static int FindMaximum(int[,] buffer)
        {
            // An empty matrix returns int.MinValue.
            int max = int.MinValue;
            for (int i = 0; i <= buffer.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= buffer.GetUpperBound(1); j++)
                {
                    if (buffer[i, j] > max)
                    {
                        max = buffer[i, j];
                    }
                }
            }
            return max;
        }

        /// <summary>
        /// Find Mininum value.
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static float FindMinimum(float[,] buffer)
        {
            // An empty matrix returns positive infinity; NaN entries are passed over by the
            // comparison.
            float min = Single.PositiveInfinity;
            for (int i = 0; i <= buffer.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= buffer.GetUpperBound(1); j++)
                {
                    if (buffer[i, j] < min)
                    {
                        min = buffer[i, j];
                    }
                }
            }
            return min;
        }

        #endregion

        #region Image Process

        /// <summary>
        /// Rotate 180 degrees
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static BitmapSource Rotate180(BitmapSource bmp)
        {
            // Writes each pixel (i, j) of the snapshot to (width - 1 - i, height - 1 - j) on a
            // converted copy; reading from the snapshot matters, because writing in place would
            // overwrite pixels before they are read.
            WriteableBitmap wBmp = ConvertToWriteable(bmp);
            var colorMatrix = GetColorMatrix(wBmp);
            int x = 0, y = 0;
            // x counts up as i counts down, and y restarts at 0 for each column, so x = width - 1
            // - i and y = height - 1 - j.
            for (int i = colorMatrix.GetUpperBound(0); i >= 0; i--)
            {
                y = 0;
                for (int j = colorMatrix.GetUpperBound(1); j >= 0; j--)
                {
                    WpfColor c = colorMatrix[i, j];
                    SetColor(x, y, c, wBmp);
                    y++;
                }
                x++;
            }
            return wBmp;
        }

        /// <summary>
        /// Mirror the bitmap horizonitally
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static BitmapSource MirrorHorizonally(BitmapSource bmp)
        {
            // Swaps columns left to right on a copy: column i goes to width - 1 - i with rows
            // unchanged; like Rotate180 it reads from a snapshot, so the writes cannot disturb
            // pixels still to be read.
            WriteableBitmap wBmp = ConvertToWriteable(bmp);
            var colorMatrix = GetColorMatrix(wBmp);
            int width1 = colorMatrix.GetUpperBound(0);
            int height1 = colorMatrix.GetUpperBound(1);
            int x = 0;
            for (int i = 0; i <= width1; i++)
            {
                x = width1 - i;
                for (int j = 0; j <= height1; j++)
                {
                    WpfColor c = colorMatrix[i, j];
                    SetColor(x, j, c, wBmp);
                }
            }

            return wBmp;
        }

        #endregion

        /// <summary>
        /// Finds where the line through the two given points leaves the shape in ColorMatrix, where
        /// an entry of 0 marks outside. Starting at the midpoint it walks the line one pixel at a
        /// time in each direction and stops before the first 0 entry or the image border; left
        /// receives the end toward smaller x (smaller y for steep or vertical lines) and right the
        /// other. Coordinates are truncated to int, and the midpoint must lie within the matrix.
        /// </summary>
        public static void CalculateForefootWidthPoints(int[,] ColorMatrix, WpfPoint FirstMetatarsal, WpfPoint FifthMetatarsal
            , out WpfPoint left, out WpfPoint right)
        {
            // ColorMatrix is indexed [x, y], so dimension 0 is the width.
            int width = ColorMatrix.GetUpperBound(0) + 1;
            int height = ColorMatrix.GetUpperBound(1) + 1;
            double x1 = FirstMetatarsal.X;
            double y1 = FirstMetatarsal.Y;
            double x2 = FifthMetatarsal.X;
            double y2 = FifthMetatarsal.Y;

            double px1 = 0;
            double px2 = 0;
            double py1 = 0;
            double py2 = 0;

            bool found = false;

            double a;
            // A vertical line has no slope, so the walk goes straight down and up column x1 from
            // the middle row; x1 must lie inside the matrix.
            if (x1 == x2)
            {
                px1 = x1;
                px2 = x1;

                //bottom
                {
                    int middle = (int)((y1 + y2) / 2);
                    for (int y = middle; y < height; y++)
                    {
                        // py2 ends one row above the first 0 entry below the middle, or on the
                        // last row if there is none; py1 likewise ends one row below the first 0
                        // above, or on row 0.
                        if (ColorMatrix[(int)x1, y] == 0)
                        {
                            py2 = y - 1;
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        py2 = height - 1;
                    }
                    found = false;

                    for (int y = middle - 1; y >= 0; y--)
                    {
                        if (ColorMatrix[(int)x1, y] == 0)
                        {
                            py1 = y + 1;
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        py1 = 0;
                    }
                }

                left = new WpfPoint(px1, py1);
                right = new WpfPoint(px2, py2);
            }
            else
            {
                // get the weigth
                a = (y2 - y1) * 1.0 / (x2 - x1);
                // With a slope between -1 and 1 the walk steps in x and computes y from the line,
                // otherwise it steps in y and computes x; stepping along the longer axis keeps
                // consecutive samples adjacent, and because slope 0 takes the shallow branch, the
                // steep branch never divides by zero. Example: points (100, 200) and (300, 240)
                // give a = 0.2, the walk starts at x = 200, and x = 250 samples y = 230.
                if (a < 1 && a > -1)
                {
                    //right
                    int middle = (int)((x1 + x2) / 2);

                    int temp2 = 0; // the last y value
                    for (int x = middle; x < width; x++)
                    {
                        int y = (int)(a * (x - x1) + y1);

                        // Leaving the image or hitting a 0 entry ends the walk; the kept point is
                        // the previous step's, x - 1 with the y remembered in temp2, since y is
                        // not recomputed on exit.
                        if (y < 0 || y >= height || ColorMatrix[x, y] == 0)
                        {
                            px2 = x - 1;
                            py2 = temp2;
                            found = true;
                            break;
                        }
                        temp2 = y;
                    }
                    if (!found)
                    {
                        px2 = width - 1;
                        py2 = temp2;
                    }
                    found = false;
                    //left
                    for (int x = middle - 1; x >= 0; x--)
                    {
                        int y = (int)(a * (x - x1) + y1);

                        if (y < 0 || y >= height || ColorMatrix[x, y] == 0)
                        {
                            px1 = x + 1;
                            py1 = temp2;
                            found = true;
                            break;
                        }
                        temp2 = y;
                    }
                    if (!found)
                    {
                        px1 = 0;
                        py1 = temp2;
                    }
                }
                else
                {
                    //bottom
                    int middle = (int)((y1 + y2) / 2);

                    // Steep case: y steps and x = (y - y1)/a + x1, truncated; temp2 remembers the
                    // last x that was inside the shape.
                    int temp2 = 0; // the last x value
                    for (int y = middle; y < height; y++)
                    {
                        int x = (int)((y - y1) / a + x1);

                        if (x < 0 || x >= width || ColorMatrix[x, y] == 0)
                        {
                            py2 = y - 1;
                            px2 = temp2;
                            found = true;
                            break;
                        }
                        temp2 = x;
                    }
                    if (!found)
                    {
                        py2 = height - 1;
                        px2 = temp2;
                    }
                    found = false;
                    //top
                    for (int y = middle - 1; y >= 0; y--)
                    {
                        int x = (int)((y - y1) / a + x1);

                        if (x < 0 || x >= width || ColorMatrix[x, y] == 0)
                        {
                            py1 = y + 1;
                            px1 = temp2;
                            found = true;
                            break;
                        }
                        temp2 = x;
                    }
                    if (!found)
                    {
                        py1 = 0;
                        px1 = temp2;
                    }
                }

                // left and right are assigned on every path of this branch, as out parameters
                // require.
                left = new WpfPoint(px1, py1);
                right = new WpfPoint(px2, py2);
            }
        }
    }
}
