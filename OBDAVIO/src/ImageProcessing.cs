/*
 * Converts images between GDI+ Bitmap, WPF BitmapSource, byte arrays, files and Base64 text, and
 * also crops and straightens scans. CropBitmap finds the leftmost and rightmost columns holding a
 * pixel unlike a fixed background colour and keeps only those columns. CorrectImage unpacks a
 * 32-bit image into an int matrix of packed pixels. StraightImage then repeatedly measures how far
 * the content's horizontal centre drifts between two rows, rotates the matrix with Rotate to
 * cancel that drift, and finally writes the matrix back through CreateCorrectedImage. A matrix
 * value of 0 is treated as empty background throughout.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Data;
using System.Windows;
using Leadtools;
using welvario.logger;
using TCSServices;

namespace OBDAVIO
{
    public static class ImageProcessing
    {
        /// <summary>
        /// Re-encodes the image in its own raw format into a memory stream, which the BitmapImage
        /// then decodes. The stream is left open because it is the BitmapImage's source.
        /// </summary>
        public static BitmapImage ToBitmapImage(System.Drawing.Image image)
        {
            MemoryStream portablePNGStream = new MemoryStream();
            image.Save(portablePNGStream, image.RawFormat);
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = portablePNGStream;
            bitmapImage.EndInit();
            return bitmapImage;
        }

        /// <summary>
        /// Carpı otomatik temizler.
        /// </summary>
        public static BitmapSource AutoGrop(BitmapSource original)
        {
            Guid guid = Guid.NewGuid();
            // The bitmap takes a round trip through a JPEG file in the Temp folder under the
            // application directory. A fresh GUID names the file, so calls never overwrite each
            // other's files. The reloaded file is then cropped and converted.
            Helper.SaveJPGImage(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp"), guid.ToString() + ".jpg", original);
            Bitmap originalBitmap = new Bitmap(System.IO.Path.Combine(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp"), guid.ToString() + ".jpg"));
            Bitmap clone = CropBitmap(originalBitmap);
            return ConvertBitmapToBitmapSource(clone);
        }

        public static BitmapSource ConvertBitmapToBitmapSource(Bitmap bitmap)
        {            
            // The using block disposes the bitmap that was passed in, so callers must not use it
            // afterwards. The pixels are always described as Bgr24, whatever bitmap.PixelFormat
            // is, so the input is expected to be 24-bit BGR. The buffer size handed over is Stride
            // × Height bytes.
            using (bitmap)
            {
                var data = bitmap.LockBits(
                    new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                    System.Drawing.Imaging.ImageLockMode.ReadOnly,
                    bitmap.PixelFormat);

                var r = BitmapSource.Create(
                    bitmap.Width,
                    bitmap.Height,
                    bitmap.HorizontalResolution,
                    bitmap.VerticalResolution,
                    System.Windows.Media.PixelFormats.Bgr24,
                    null,
                    data.Scan0,
                    data.Stride * bitmap.Height,
                    data.Stride);

                bitmap.UnlockBits(data);
                return r;
            }                 
        }

        public static unsafe Bitmap ConvertBitmapSourceToBitmap(BitmapSource bitmapSource, System.Drawing.Imaging.PixelFormat format)
        {
            int width = bitmapSource.PixelWidth;
            int height = bitmapSource.PixelHeight;
            // Each row is padded to a multiple of four bytes. For example, 101 px at 24 bpp gives
            // 304 bytes.
            int stride = ((width * bitmapSource.Format.BitsPerPixel + 31) / 32) * 4;

            // Holds the source pixels, with each row padded to the computed stride.
            byte[] bits = new byte[height * stride];
            bitmapSource.CopyPixels(bits, stride, 0);
            Bitmap result = new Bitmap(width, height, format);
            var data = result.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.WriteOnly, format);
            for (int y = 0; y < height; y++)
            {
                // Copies row by row because the GDI+ row stride can differ from the computed one.
                // Only the smaller of the two strides is copied per row, and no pixel-format
                // conversion is done, so format must match the source's layout.
                Marshal.Copy(bits, y * stride, data.Scan0 + y * data.Stride, Math.Min(stride, data.Stride));
            }
            result.UnlockBits(data);

            return result;
        }

        public static Bitmap CropBitmap(Bitmap original)
        {
            // The first pass scans columns left to right. A column counts as content if any of its
            // pixels has R, G and B all different from 243, 246 and 232. right ends as the highest
            // content column, or 0 if there is none.
            int left = 0;
            int right = 0;
            for (int i = 0; i < original.Width; i++)
            {

                for (int j = 0; j < original.Height; j++)
                {
                    System.Drawing.Color color = original.GetPixel(i, j);
                    if (color.R != 243 && color.G != 246 && color.B != 232)
                    {
                        left = i;
                        break;
                    }
                }
                if (left > right)
                {
                    right = left;
                }
            }


            // The second pass scans from the right edge. button ends as the lowest content column,
            // or stays at Width if there is none. That is the case caught by right < button below.
            int top = original.Width;
            int button = original.Width;
            for (int i = original.Width - 1; i >= 0; i--)
            {

                for (int j = 0; j < original.Height; j++)
                {
                    System.Drawing.Color color = original.GetPixel(i, j);
                    if (color.R != 243 && color.G != 246 && color.B != 232)
                    {
                        top = i;
                        break;
                    }
                }
                if (top < button)
                {
                    button = top;
                }
            }
            // Keeps columns button - 2 through right + 1. For example, button 10 and right 90 give
            // x = 8 and width 84. The range is clipped to the image, and with no content columns
            // the full width is kept.
            int cropLeft = Math.Max(button - 2, 0);
            int cropRight = Math.Min(right + 2, original.Width);
            if (right < button)
            {
                cropLeft = 0;
                cropRight = original.Width;
            }
            System.Drawing.Rectangle cloneRect = new System.Drawing.Rectangle(cropLeft, 0, cropRight - cropLeft, original.Height);

            // Every row is kept; only columns are removed.
            Bitmap cloneBitmap = original.Clone(cloneRect, original.PixelFormat);
            return cloneBitmap;
        }

        public static Bitmap RotateImage(Bitmap original, float angle)
        {
            // The canvas has the same size as the original, and GDI+ rotates about its top-left
            // origin by angle degrees. Content turned outside the canvas is lost, and the
            // uncovered areas of the new Bitmap stay transparent.
            Bitmap rotateBitmap = new Bitmap(original.Width, original.Height);
            using (var graphics = System.Drawing.Graphics.FromImage(rotateBitmap))
            {
                graphics.RotateTransform(angle);
                graphics.DrawImage(original, new System.Drawing.Rectangle(0, 0, rotateBitmap.Width, rotateBitmap.Height));
            }

            return rotateBitmap;
        }

        public static BitmapSource CreateImage(byte[] imageData)
        {
            // Returns null for null input, and also for data that fails to decode; the decode
            // error is logged first.
            if (imageData == null)
                return null;

            try
            {
                var bmp = new BitmapImage();
                bmp.BeginInit();
                // The MemoryStream is not disposed, so it stays readable as the BitmapImage's
                // source.
                bmp.StreamSource = new MemoryStream(imageData);
                bmp.CreateOptions = BitmapCreateOptions.None;
                bmp.CacheOption = BitmapCacheOption.Default;
                bmp.EndInit();
                return bmp;
            }
            catch (Exception e)
            {
                LoggerAsync.Current.LogError(e);
                return null;
            }
        }

        public static unsafe int GetColor(int x, int y, WriteableBitmap wBmp)
        {
            // Reads the 4 bytes of pixel (x, y) from the back buffer. This assumes 4 bytes per
            // pixel and indices inside the image, since nothing is bounds-checked. On a
            // little-endian machine the rebuilt int equals the stored value: for Bgra32 that is
            // A<<24 | R<<16 | G<<8 | B.
            byte[] bytes = System.BitConverter.GetBytes(*(uint*)((byte*)wBmp.BackBuffer.ToPointer() + wBmp.BackBufferStride * y + x * 4));
            return (bytes[3] << 24) | (bytes[2] << 16) | (bytes[1] << 8) | bytes[0];
        }


        public static int[,] Rotate(double theta, int[,] colorMatrix)
        {
            // width and height here are upper bounds, one less than the dimension sizes. For
            // example, a 101-column matrix gives width 100, middleWidth 49.5, and at theta 0
            // newWidth 99.
            double width = colorMatrix.GetUpperBound(0);
            double height = colorMatrix.GetUpperBound(1);

            double middleWidth = (width - 1) / 2;
            double middleHeight = (height - 1) / 2;

            // Point1 (x,y) = (-middleWidth,middleHeight);
            double ax = -middleWidth;
            double ay = middleHeight;

            // Point2 (x,y) = (middleWidth,middleHeight);
            double bx = middleWidth;
            double by = middleHeight;

            // Point3 (x,y) = (-middleWidth,-middleHeight);
            double cx = -middleWidth;
            double cy = -middleHeight;

            // Point4 (x,y) = (middleWidth,-middleHeight);
            double dx = middleWidth;
            double dy = -middleHeight;

            // Rotate Point1
            double aRotationX = ax * Math.Cos(theta) + ay * Math.Sin(theta);
            double aRotationY = -ax * Math.Sin(theta) + ay * Math.Cos(theta);

            // Rotate Point2
            double bRotationX = bx * Math.Cos(theta) + by * Math.Sin(theta);
            double bRotationY = -bx * Math.Sin(theta) + by * Math.Cos(theta);

            // Rotate Point3
            double cRotationX = cx * Math.Cos(theta) + cy * Math.Sin(theta);
            double cRotationY = -cx * Math.Sin(theta) + cy * Math.Cos(theta);

            // RotatePoint4
            double dRotationX = dx * Math.Cos(theta) + dy * Math.Sin(theta);
            double dRotationY = -dx * Math.Sin(theta) + dy * Math.Cos(theta);

            // The corners are rotated with x' = x·cosθ + y·sinθ and y' = −x·sinθ + y·cosθ. The
            // larger diagonal spread, rounded, gives the size of the rotated bounding box.
            int newWidth = (int)(Math.Max(Math.Abs(dRotationX - aRotationX), Math.Abs(cRotationX - bRotationX)) + 0.5);
            int newHeight = (int)(Math.Max(Math.Abs(dRotationY - aRotationY), Math.Abs(cRotationY - bRotationY)) + 0.5);

            int colorMatrixWidth = (newWidth - 1) / 2;
            int colorMatrixHeight = (newHeight - 1) / 2;

            int getColorForWidth, getColorForHeight;
            int[,] rotationMatrix = new int[newWidth, newHeight];

            int newWidthLeft = newWidth;
            int newWidthRight = 0;
            int newHeightAbove = newHeight;
            int newHeightBelow = 0;

            for (int i = 0; i < newWidth; i++)
            {
                for (int j = 0; j < newHeight; j++)
                {
                    // Inverse mapping: each destination cell is shifted by the destination centre,
                    // rotated, then moved to the source centre and rounded. Only source indices
                    // from 1 to the upper bound minus 1 are copied; every other cell stays 0.
                    getColorForWidth = (int)(i * Math.Cos(theta) + j * Math.Sin(theta) - colorMatrixWidth * Math.Cos(theta) - colorMatrixHeight * Math.Sin(theta) + middleWidth + 0.5);
                    getColorForHeight = (int)(-i * Math.Sin(theta) + j * Math.Cos(theta) + colorMatrixWidth * Math.Sin(theta) - colorMatrixHeight * Math.Cos(theta) + middleHeight + 0.5);
                    if ((getColorForWidth > 0 && getColorForWidth < width) && (getColorForHeight > 0 && getColorForHeight < height))
                    {
                        rotationMatrix[i, j] = colorMatrix[getColorForWidth, getColorForHeight];
                    }

                    // Tracks the bounding box of the non-zero cells, so the result can be trimmed
                    // to the content.
                    if (rotationMatrix[i, j] != 0)
                    {
                        if (newWidthLeft > i)
                            newWidthLeft = i;
                        if (newWidthRight < i)
                            newWidthRight = i;
                        if (newHeightAbove > j)
                            newHeightAbove = j;
                        if (newHeightBelow < j)
                            newHeightBelow = j;
                    }
                }
            }

            // The result is the box from newWidthLeft..newWidthRight by
            // newHeightAbove..newHeightBelow, inclusive, shifted to start at index 0.
            int[,] resultMatrix = new int[newWidthRight - newWidthLeft + 1, newHeightBelow - newHeightAbove + 1];


            for (int x = 0; x < newWidth; x++)
            {
                for (int y = 0; y < newHeight; y++)
                {
                    if (x >= newWidthLeft && x <= newWidthRight && y >= newHeightAbove && y <= newHeightBelow)
                    {
                        resultMatrix[x - newWidthLeft, y - newHeightAbove] = rotationMatrix[x, y];
                    }
                }
            }

            return resultMatrix;
        }

        private static unsafe WriteableBitmap CreateCorrectedImage(int[,] colorMatrix, double dpiX, double dpiY)
        {
            // GetUpperBound plus 1 gives the column and row counts. Each int is written as one
            // packed Bgra32 pixel, in the layout GetColor reads.
            int originalWidth = colorMatrix.GetUpperBound(0) + 1;
            int originalHeight = colorMatrix.GetUpperBound(1) + 1;
            WriteableBitmap writeableBitmap = new WriteableBitmap(originalWidth, originalHeight, dpiX, dpiY, System.Windows.Media.PixelFormats.Bgra32, null);

            for (int x = 0; x < originalWidth; x++)
            {
                for (int y = 0; y < originalHeight; y++)
                {
                    *(int*)((byte*)writeableBitmap.BackBuffer.ToPointer() + writeableBitmap.BackBufferStride * y + x * 4) = colorMatrix[x, y];
                }
            }

            // Returns a clone, so the caller gets a separate bitmap from the one just written.
            return writeableBitmap.Clone();
        }

        public static WriteableBitmap CorrectImage(BitmapSource source)
        {
            if (source == null)
            {
                return null;
            }

            int lastX1 = 0;
            int lastX2 = 0;
            int times = 0;

            // Wraps the source so its pixels can be read through the back buffer. GetColor assumes
            // 4 bytes per pixel, so the source should be a 32-bit format.
            WriteableBitmap sourceWBmp = new WriteableBitmap(source);

            int width = sourceWBmp.PixelWidth;
            int height = sourceWBmp.PixelHeight;

            int[,] colorMatrix = new int[width, height];

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    colorMatrix[x, y] = GetColor(x, y, sourceWBmp);
                }
            }

            // The counters start at zero: no earlier midpoints to compare, and no passes done yet.
            return StraightImage(colorMatrix, ref lastX1, ref lastX2, ref times, sourceWBmp.DpiX, sourceWBmp.DpiY);
        }

        private static WriteableBitmap StraightImage(int[,] colorMatrix, ref int lastX1, ref int lastX2, ref int times, double dpiX, double dpiY)
        {
            int originalWidth = colorMatrix.GetUpperBound(0) + 1;
            int originalHeight = colorMatrix.GetUpperBound(1) + 1;

            int originalMiddleWidth = (originalWidth - 1) / 2;
            // Samples the rows at 25% and 75% of the height. For height 401 these are rows 100 and
            // 300.
            int heightUpValue = (int)((originalHeight - 1) * 0.25);
            int heightDownValue = (int)((originalHeight - 1) * 0.75);

            int x1 = 0, x2 = 0;

            int color1ForUpValue = 0;
            int color1ForDownValue = 0;
            int color2ForUpValue = 0;
            int color2ForDownValue = 0;

            int leftUpBoundaryForUpValue = 0;
            int rightUpBoundaryForUpValue = 0;
            int leftUpBoundaryForDownValue = 0;
            int rightUpBoundaryForDownValue = 0;
            bool leftUpWasFoundForUpValue = false;
            bool rightUpWasFoundForUpValue = false;
            bool leftUpWasFoundForDownValue = false;
            bool rightUpWasFoundForDownValue = false;

            //Get x1
            for (int i = originalMiddleWidth; i >= 0; i--)
            {
                color1ForUpValue = colorMatrix[i, heightUpValue];
                color1ForDownValue = colorMatrix[i, heightDownValue];

                if (color1ForUpValue == 0 && !leftUpWasFoundForUpValue)
                {
                    leftUpBoundaryForUpValue = i;
                    leftUpWasFoundForUpValue = true;
                }

                if (color1ForDownValue == 0 && !leftUpWasFoundForDownValue)
                {
                    leftUpBoundaryForDownValue = i;
                    leftUpWasFoundForDownValue = true;
                }

            }

            if (!leftUpWasFoundForUpValue)
            {
                leftUpBoundaryForUpValue = 0;
            }

            if (!leftUpWasFoundForDownValue)
            {
                leftUpBoundaryForDownValue = 0;
            }

            //Get x2
            for (int i = originalMiddleWidth; i < originalWidth; i++)
            {
                color2ForUpValue = colorMatrix[i, heightUpValue];
                color2ForDownValue = colorMatrix[i, heightDownValue];

                if (color2ForUpValue == 0 && !rightUpWasFoundForUpValue)
                {
                    rightUpBoundaryForUpValue = i;
                    rightUpWasFoundForUpValue = true;
                }

                if (color2ForDownValue == 0 && !rightUpWasFoundForDownValue)
                {
                    rightUpBoundaryForDownValue = i;
                    rightUpWasFoundForDownValue = true;
                }
            }

            if (!rightUpWasFoundForUpValue)
            {
                rightUpBoundaryForUpValue = originalWidth - 1;
            }

            if (!rightUpWasFoundForDownValue)
            {
                rightUpBoundaryForDownValue = originalWidth - 1;
            }

            // x1 and x2 are the content midpoints on the upper and lower rows. When they are
            // equal, the content runs vertically.
            x1 = (leftUpBoundaryForUpValue + rightUpBoundaryForUpValue) / 2;
            x2 = (leftUpBoundaryForDownValue + rightUpBoundaryForDownValue) / 2;

            // times is raised before the test, so the sixth pass always returns. At most five
            // rotations are applied.
            times = times + 1;

            // Also stops when |x1 − x2| < 2 or when both midpoints match the previous pass,
            // because another rotation would change little.
            if ((Math.Abs(x1 - x2) < 2) || ((x1 == lastX1 && x2 == lastX2) || times > 5))
            {
                return CreateCorrectedImage(colorMatrix, dpiX, dpiY);
            }
            else
            {
                // The slope is horizontal drift over the row distance. For example, x1 = 210 and
                // x2 = 190 over rows 100 and 300 give 20/200 = 0.1 and θ ≈ 0.0997 rad, which is
                // negated because x1 > x2.
                double diff = Math.Abs((x1 - x2) * 1.0f / (heightUpValue - heightDownValue));

                double theta = Math.Atan(diff);

                if (x1 - x2 > 0)
                    theta = -theta;

                int[,] newColorMatrix = colorMatrix;
                // Insert Blank pixel to the sides
                if (x1 - originalMiddleWidth != 0)
                {
                    int newWidth = originalWidth + Math.Abs(originalMiddleWidth - x1);
                    newColorMatrix = new int[newWidth, originalHeight];

                    for (int x = 0; x < newWidth; x++)
                    {
                        for (int y = 0; y < originalHeight; y++)
                        {
                            if (x1 - originalMiddleWidth < 0)
                            {
                                if (!(x < (originalMiddleWidth - x1)))
                                {
                                    // Source columns are shifted right by middle − x1. For
                                    // example, with middle 200 and x1 150, 50 blank columns lead
                                    // and column x reads source column x − 50.
                                    newColorMatrix[x, y] = colorMatrix[x - originalMiddleWidth + x1, y];
                                }
                            }
                            else
                            {
                                if (x >= originalWidth)
                                    continue;
                                newColorMatrix[x, y] = colorMatrix[x, y];
                            }
                        }
                    }
                }




                // The current midpoints are passed as lastX1 and lastX2, so the next pass can
                // detect when nothing changed.
                return StraightImage(Rotate(theta, newColorMatrix), ref x1, ref x2, ref times, dpiX, dpiY);
            }

        }

        /// <summary>
        /// Will save image to directory
        /// </summary>
        /// <param name="imageBytes">Image bytes</param>
        /// <param name="path">Saving directory</param>
        /// <param name="filename">Image name</param>
        public static void SaveImage(byte[] imageBytes, string path, string filename)
        {
            // The MemoryStream is built over the same array that Write then fills, which leaves
            // the position at the end. The stream is not disposed, since GDI+ needs an image's
            // stream to stay open while the image is in use.
            MemoryStream ms = new MemoryStream(imageBytes, 0, imageBytes.Length);
            ms.Write(imageBytes, 0, imageBytes.Length);
            System.Drawing.Image image = System.Drawing.Image.FromStream(ms, true);
            // Image.Save with only a path picks the encoder from the decoded image's format, not
            // from the file name.
            image.Save(System.IO.Path.Combine(path, filename));
        }
        /// <summary>
        /// Returns image bytes as base 64 string
        /// </summary>
        /// <param name="path"></param>
        /// <param name="filename"></param>
        /// <returns></returns>

        public static string ImageToString(string path, string filename)
        {
            System.Drawing.Image image = System.Drawing.Image.FromFile(System.IO.Path.Combine(path, filename));
            MemoryStream m = new MemoryStream();
            // Re-encodes as PNG, so the Base64 text always holds PNG data, whatever format the
            // file had.
            image.Save(m, System.Drawing.Imaging.ImageFormat.Png);
            byte[] imageBytes = m.ToArray();

            // Convert byte[] to Base64 String
            string base64String = Convert.ToBase64String(imageBytes);

            return base64String;
        }
    }
}
