/*
 * Extension methods that convert images between WPF BitmapSource and GDI+ Bitmap, and apply a
 * per-channel gain to a Bitmap's pixels. ColorBalance copies the locked pixel data into a managed
 * byte array, rescales the blue, green and red bytes in place, then copies the array into a new
 * Bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace OBDAVIO
{
    public static class ColorBalancer
    {
        public static Bitmap ToBitmap(this BitmapSource source, PixelFormat pixelFormat)
        {
            var bitmap = new Bitmap(source.PixelWidth, source.PixelHeight, pixelFormat);
            // The buffer is locked in pixelFormat and the bytes are copied without conversion, so
            // the source's pixel layout must match pixelFormat. Int32Rect.Empty copies the whole
            // image, and the buffer size is Height times Stride.
            var data = bitmap.LockBits(new Rectangle(System.Drawing.Point.Empty, bitmap.Size), ImageLockMode.WriteOnly, pixelFormat);
            source.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
            bitmap.UnlockBits(data);
            return bitmap;
        }

        public static BitmapSource ToBitmapSource(this Bitmap source, PixelFormat pixelFormat)
        {
            BitmapSource bitmapSource = null;

            // GetHbitmap allocates a GDI handle that the garbage collector does not free. The
            // finally block releases it through DeleteObject even when conversion fails, and a
            // Win32Exception turns into a null result.
            var hBitmap = source.GetHbitmap();
            try
            {
                try
                {
                    bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());
                }
                catch (Win32Exception)
                {
                    bitmapSource = null;
                }
            }
            finally
            {
                NativeMethods.DeleteObject(hBitmap);
            }

            return bitmapSource;
        }

        public static Bitmap ColorBalance(this Bitmap sourceBitmap, byte blueLevel, byte greenLevel, byte redLevel, PixelFormat pixelFormat)
        {
            BitmapData sourceData = sourceBitmap.LockBits(new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height),
                                                          ImageLockMode.ReadOnly, pixelFormat);

            byte[] pixelBuffer = new byte[sourceData.Stride * sourceData.Height];

            Marshal.Copy(sourceData.Scan0, pixelBuffer, 0, pixelBuffer.Length);

            sourceBitmap.UnlockBits(sourceData);

            float blue = 0;
            float green = 0;
            float red = 0;

            float blueBalance = blueLevel;
            float greenBalance = greenLevel;
            float redBalance = redLevel;

            // Pixels are walked row by row from offset y * Stride, so row padding is skipped. GDI+
            // keeps these formats in memory as blue, green, red, which gives offsets k, k+1 and
            // k+2; a fourth byte, as in 32-bit formats, is left as it was.
            int bytesPerPixel = Image.GetPixelFormatSize(pixelFormat) / 8;

            for (int y = 0; y < sourceData.Height; y++)
            for (int x = 0, k = y * sourceData.Stride; x < sourceData.Width; x++, k += bytesPerPixel)
            {
                // Each channel is scaled by 255 / level, so the given level maps to full
                // intensity: with blueLevel 200, a byte of 100 becomes 127.5 and is stored as 127,
                // while 220 gives 280.5 and is clamped to 255.
                blue = (255 / blueBalance) * pixelBuffer[k];
                green = (255 / greenBalance) * pixelBuffer[k + 1];
                red = (255 / redBalance) * pixelBuffer[k + 2];

                if (blue > 255)
                { blue = 255; }
                else if (blue < 0)
                { blue = 0; }

                if (green > 255)
                { green = 255; }
                else if (green < 0)
                { green = 0; }

                if (red > 255)
                { red = 255; }
                else if (red < 0)
                { red = 0; }

                pixelBuffer[k] = (byte)blue;
                pixelBuffer[k + 1] = (byte)green;
                pixelBuffer[k + 2] = (byte)red;
            }

            Bitmap resultBitmap = new Bitmap(sourceBitmap.Width, sourceBitmap.Height);

            BitmapData resultData = resultBitmap.LockBits(new Rectangle(0, 0, resultBitmap.Width, resultBitmap.Height), ImageLockMode.WriteOnly, pixelFormat);

            Marshal.Copy(pixelBuffer, 0, resultData.Scan0, pixelBuffer.Length);

            resultBitmap.UnlockBits(resultData);

            return resultBitmap;
        }
    }
}
