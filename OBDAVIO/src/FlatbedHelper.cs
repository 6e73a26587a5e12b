/*
 * Turns scan data into false-colour images and depth point clouds, and converts landmark maps and
 * per-point integer maps to and from strings. GetFrame scales a float buffer so its largest value
 * lands on palette index 254 and renders it as an 8-bit indexed bitmap. The byte array GetFrame
 * returns can be rendered again with another palette by GetFrameWithWhiteBackground. The palette
 * builders produce 255 colours running from red through yellow and green to blue, ending in a
 * light or white block, and the reverse versions flip that order. CalculatePointCloud and
 * ReconstructPointClouds read luminance through BitmapHelper and map it to depth on X, with the
 * pixel grid centred on Y and Z at 25 pixels per unit, then flatten isolated peaks and fill narrow
 * dips in a fixed order of passes. Landmark conversion to 3D uses the same 25-pixel scale, and
 * GetExtremeX reports the depth range of the positive points.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using welvario.logger;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;
using System.Linq;

namespace OBDAVIO
{
    /// <summary>
    /// Holds no state of its own; ReconstructPointClouds is the one method that writes into an
    /// object it is given, the control's PointClouds array.
    /// </summary>
    public static class FlatbedHelper
    {
        /// <summary>
        /// The running maximum starts at 0, so an empty list, or one with no positive value,
        /// returns 0. A value replaces the running maximum only when it is strictly larger.
        /// </summary>
        public static float FindMaximum(List<float> buffer)
        {
            float max = 0;
            for (int i = 0; i < buffer.Count; i++)
            {
                if (buffer[i] > max)
                    max = buffer[i];
            }
            return max;
        }

        
        /// <summary>
        /// Collects the first two numbers of every entry whose key contains key as a case-sensitive
        /// substring, in the order the dictionary enumerates its keys. Each matching array must
        /// hold at least two values, and a null key throws. Example: keys "eye_L" and "eye_R" with
        /// key "eye" both match and give two pairs.
        /// </summary>
        public static List<int[]> SetCordinates(Dictionary<string, int[]> buffer, string key)
        {
            List<int[]> currentCordinates = new List<int[]>();
            Dictionary<string, int[]>.KeyCollection keyColl = buffer.Keys;
            // The keys are copied to an array first, so the loop indexes a snapshot and fetches
            // each value by its key.
            string[] source = new string[keyColl.Count];
            keyColl.CopyTo(source, 0);

            for (int i = 0; i < source.Length; i++)
            {
                if (source[i].Contains(key))
                {
                    IList<int> cordinateValues = buffer[source[i]];
                    // A new two-element array is built, so the caller gets only the first two
                    // values and can change them without touching the dictionary's arrays.
                    currentCordinates.Add(new int[2] { cordinateValues[0], cordinateValues[1] });
                }
            }
            return currentCordinates;
        }
        /// <summary>
        /// Builds 255 colours in blocks. Sixteen blocks of 5 shade from red through yellow to
        /// yellow-green (entries 0–79), and 20 entries of one yellow-green follow. Six blocks of 25
        /// then run through greens, cyan, light blue and blue (100–249), and the last 5 (250–254)
        /// are a pale off-white. 255 entries fit an 8-bit indexed palette and cover GetFrame's
        /// index range 0–254. Changing any block size shifts every later colour to a new index.
        /// </summary>
        public static List<Color> SetColorPalette()
        {
            List<Color> colorPalette = new List<Color>();
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 0, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 10, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 20, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 30, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 40, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 50, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 60, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 70, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 80, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 120, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 200, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 255, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(240, 255, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(225, 255, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(205, 255, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(190, 255, 0));
            for (int i = 0; i < 20; i++)
                colorPalette.Add(Color.FromRgb(175, 255, 0));
            for (int i = 0; i < 25; i++)
                colorPalette.Add(Color.FromRgb(150, 255, 0));
            for (int i = 0; i < 25; i++)
                colorPalette.Add(Color.FromRgb(100, 255, 0));
            for (int i = 0; i < 25; i++)
                colorPalette.Add(Color.FromRgb(0, 255, 0));
            for (int i = 0; i < 25; i++)
                colorPalette.Add(Color.FromRgb(0, 255, 240));
            for (int i = 0; i < 25; i++)
                colorPalette.Add(Color.FromRgb(0, 150, 255));
            for (int i = 0; i < 25; i++)
                colorPalette.Add(Color.FromRgb(0, 0, 255));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(243, 246, 232));
            return colorPalette;

        }
        /// <summary>
        /// Uses the same sequence and block sizes as SetColorPalette; only the last five entries
        /// (250–254) differ, being pure white instead of off-white. Keeping both lists the same
        /// length makes a given pixel index render alike in both, apart from that last block.
        /// </summary>
        public static List<Color> SetColorPaletteWithWhiteBackground()
        {
            List<Color> colorPalette = new List<Color>();
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 0, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 10, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 20, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 30, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 40, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 50, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 60, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 70, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 80, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 120, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 200, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 255, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(240, 255, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(225, 255, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(205, 255, 0));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(190, 255, 0));
            for (int i = 0; i < 20; i++)
                colorPalette.Add(Color.FromRgb(175, 255, 0));
            for (int i = 0; i < 25; i++)
                colorPalette.Add(Color.FromRgb(150, 255, 0));
            for (int i = 0; i < 25; i++)
                colorPalette.Add(Color.FromRgb(100, 255, 0));
            for (int i = 0; i < 25; i++)
                colorPalette.Add(Color.FromRgb(0, 255, 0));
            for (int i = 0; i < 25; i++)
                colorPalette.Add(Color.FromRgb(0, 255, 240));
            for (int i = 0; i < 25; i++)
                colorPalette.Add(Color.FromRgb(0, 150, 255));
            for (int i = 0; i < 25; i++)
                colorPalette.Add(Color.FromRgb(0, 0, 255));
            for (int i = 0; i < 5; i++)
                colorPalette.Add(Color.FromRgb(255, 255, 255));
            return colorPalette;

        }
        /// <summary>
        /// Returns SetColorPalette back to front, so index 0 becomes the off-white block and 254
        /// becomes red. Paired with GetFrame's scaling, this shows the largest value in red and
        /// zero in off-white.
        /// </summary>
        public static List<Color> SetReverseColorPalette()
        {
            List<Color> colorPalette;
            List<Color> reverseColorPalette = new List<Color>();
            colorPalette = SetColorPalette();
            for (int i = 0; i < colorPalette.Count; i++)
            {
                // (Count − i) − 1 walks the source from its last index down to 0. With 255
                // entries, i = 0 reads entry 254 and i = 254 reads entry 0.
                reverseColorPalette.Add(colorPalette[(colorPalette.Count - i) - 1]);

            }
            return reverseColorPalette;

        }
        /// <summary>
        /// Back-to-front copy of the white-ended palette, so indices 0–4 are pure white and 250–254
        /// are red; GetFrameWithWhiteBackground builds its palette from this.
        /// </summary>
        public static List<Color> SetReverseColorPaletteWithWhiteBackground()
        {
            List<Color> colorPalette;
            List<Color> reverseColorPalette = new List<Color>();
            colorPalette = SetColorPaletteWithWhiteBackground();
            for (int i = 0; i < colorPalette.Count; i++)
            {
                reverseColorPalette.Add(colorPalette[(colorPalette.Count - i) - 1]);

            }
            return reverseColorPalette;

        }
        /// <summary>
        /// Scales buffer so its maximum lands on 254, writes one byte per pixel into pixelData, and
        /// wraps the bytes as an Indexed8 bitmap coloured by myPalette. buffer must hold at least
        /// width × height values. On any exception the error is logged and null is returned.
        /// pixelData is then null if the failure came before allocation; otherwise it holds what
        /// had been written.
        /// </summary>
        public static BitmapSource GetFrame(List<float> buffer, int width, int height, double dpi, BitmapPalette myPalette, out byte[] pixelData)
        {
            // Assigned first because the catch path returns without reaching the allocation, and
            // an out parameter must be set on every return.
            pixelData = null;
            try
            {
                float maxValue = 0;

                // Holds a scale factor, not a value: each buffer entry is multiplied by it.
                // Example: a maximum of 508 gives 0.5, so 508 becomes 254 and 100 becomes 50.
                maxValue = 254 / FindMaximum(buffer);
                pixelData = new byte[width * height];

                for (int i = 0; i < width; i++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        // Together, the source and destination indices flip the image vertically:
                        // output row j, column c reads buffer row (height − 1 − j) at the same
                        // column. Example with width 3 and height 2: i = 0, j = 0 reads index 5
                        // (row 1, column 2) and writes index 2 (row 0, column 2).
                        float temp = buffer[(width * height) - i - (j * width) - 1] * maxValue;
                        // Clamping guards against float rounding pushing the maximum just past
                        // 254. Otherwise, adding 0.5 before the byte cast rounds to the nearest
                        // index, so 50.6 becomes 51.
                        if (temp > 254)
                            pixelData[width - i - 1 + (j * width)] = (byte)254;
                        else
                            pixelData[width - i - 1 + (j * width)] = (byte)(temp + 0.5f);

                    }
                }
                // Stride equals width because Indexed8 uses one byte per pixel and the rows are
                // packed with no padding.
                BitmapSource image = BitmapSource.Create(width, height, dpi, dpi, System.Windows.Media.PixelFormats.Indexed8, myPalette, pixelData, width);

                return image;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return null;
            }

        }

        /// <summary>
        /// Renders an existing index array, such as the pixelData from GetFrame, with the reversed
        /// white-ended palette. No rescaling is done, so width and height must match the array. The
        /// palette is rebuilt on every call, and failures are logged and give null.
        /// </summary>
        public static BitmapSource GetFrameWithWhiteBackground(int width, int height, double dpi, byte[] pixelData)
        {
            try
            {
                BitmapPalette myPaletteWihWhiteBackground = new BitmapPalette(SetReverseColorPaletteWithWhiteBackground());
                BitmapSource image = BitmapSource.Create(width, height, dpi, dpi, System.Windows.Media.PixelFormats.Indexed8, myPaletteWihWhiteBackground, pixelData, width);

                return image;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// Builds a depth grid from an image's luminance: X holds depth, while Y and Z hold the
        /// centred pixel position. The out counts come from GetUpperBound, which returns the
        /// highest index, so they are one less than the luminance dimensions and the last column
        /// and row are not used. After the grid is filled, one peak-flattening pass and then six
        /// dip-filling passes adjust X in place.
        /// </summary>
        public static Point3D[,] CalculatePointCloud(BitmapSource original, out int xPointsNumber, out int yPointsNumber)
        {
            float[,] luminance = BitmapHelper.GetLuminance(original);
            yPointsNumber = luminance.GetUpperBound(1);
            xPointsNumber = luminance.GetUpperBound(0);

            Point3D[,] pointClouds = new Point3D[xPointsNumber, yPointsNumber];

            float maxz = BitmapHelper.FindMaximum(luminance);
            float minz = BitmapHelper.FindMinimum(luminance);

            for (int y = 0; y < yPointsNumber; y++)
                for (int x = 0; x < xPointsNumber; x++)
                {
                    // Depth stretches luminance so the darkest pixel gives 0 and the brightest
                    // gives 4; for example, min 10, max 50 and luminance 30 give 20 / 10 = 2. Y
                    // and Z put the grid centre at 0 with 25 pixels per unit, so with 200 rows,
                    // row 150 gives Y = 2.
                    pointClouds[x, y] = new Point3D((luminance[x, y] - minz) / ((float)0.25 * (maxz - minz)), (float)(y - yPointsNumber / 2f) / 25, (float)(x - xPointsNumber / 2f) / 25);
                }

            // Peak pass: each point is compared with up to four strips of ten points lying ten
            // cells away to the left, right, above and below, each strip running from offset −5 to
            // +4 across. If the point is lower than any sampled point, it is left alone. Only a
            // point at least as high as all of them is replaced by their mean. The grid is updated
            // in place in scan order, so later points compare against values already replaced.
            for (int i = 0; i < yPointsNumber; i++)
            {
                for (int j = 0; j < xPointsNumber; j++)
                {
                    bool isNeedToPass = false;

                    // These bounds keep every index inside the grid: j > 9 makes j − 10 at least
                    // 0, and i between 5 and yPointsNumber − 5 keeps i − 5 and i + 4 valid. A
                    // strip whose bounds fail is neither checked nor averaged.
                    if ((j > 9) && (i > 4) && (i < yPointsNumber - 4))
                        for (int k = -5; k < 5; k++)
                        {
                            if (pointClouds[j, i].X < pointClouds[j - 10, i + k].X)
                            {
                                isNeedToPass = true;
                                break;
                            }
                        }
                    if (isNeedToPass)
                        continue;

                    if ((j < xPointsNumber - 10) && (i > 4) && (i < yPointsNumber - 4))
                        for (int k = -5; k < 5; k++)
                        {
                            if (pointClouds[j, i].X < pointClouds[j + 10, i + k].X)
                            {
                                isNeedToPass = true;
                                break;
                            }
                        }
                    if (isNeedToPass)
                        continue;

                    if ((i > 9) && (j > 4) && (j < xPointsNumber - 4))
                        for (int k = -5; k < 5; k++)
                        {
                            if (pointClouds[j, i].X < pointClouds[j + k, i - 10].X)
                            {
                                isNeedToPass = true;
                                break;
                            }
                        }
                    if (isNeedToPass)
                        continue;

                    if ((i < yPointsNumber - 10) && (j > 4) && (j < xPointsNumber - 4))
                        for (int k = -5; k < 5; k++)
                        {
                            if (pointClouds[j, i].X < pointClouds[j + k, i + 10].X)
                            {
                                isNeedToPass = true;
                                break;
                            }
                        }
                    if (isNeedToPass)
                        continue;

                    // Averages every strip that passed its bounds test, using the same conditions
                    // as the checks, so each strip adds 10 to cnt, up to 40 in all. Example: a
                    // spike of 3.9 whose four strips average 1, 1.2, 0.8 and 1 becomes 1.0.
                    double sumz = 0; int cnt = 0;
                    if ((j > 9) && (i > 4) && (i < yPointsNumber - 4))
                    {
                        for (int k = -5; k < 5; k++)
                        {
                            sumz += pointClouds[j - 10, i + k].X;
                            cnt++;
                        }
                    }
                    if ((j < xPointsNumber - 10) && (i > 4) && (i < yPointsNumber - 4))
                    {
                        for (int k = -5; k < 5; k++)
                        {
                            sumz += pointClouds[j + 10, i + k].X;
                            cnt++;
                        }
                    }
                    if ((i > 9) && (j > 4) && (j < xPointsNumber - 4))
                    {
                        for (int k = -5; k < 5; k++)
                        {
                            sumz += pointClouds[j + k, i - 10].X;
                            cnt++;
                        }
                    }
                    if ((i < yPointsNumber - 10) && (j > 4) && (j < xPointsNumber - 4))
                    {
                        for (int k = -5; k < 5; k++)
                        {
                            sumz += pointClouds[j + k, i + 10].X;
                            cnt++;
                        }
                    }
                    pointClouds[j, i].X = sumz / cnt;
                }
            }



            // Dip-filling passes: a point lower than both of its neighbours at a given distance
            // along x takes their mean, so neighbours 3 and 5 around a 2 give 4. The distances are
            // 4, then 2, then 1. The loop bounds start and stop at the distance so that both
            // neighbours exist. Each pass works in place, so a fill feeds the next comparison.
            for (int i = 0; i < yPointsNumber; i++)
                for (int j = 4; j < xPointsNumber - 4; j++)
                    if (pointClouds[j, i].X < pointClouds[j - 4, i].X && pointClouds[j, i].X < pointClouds[j + 4, i].X)
                        pointClouds[j, i].X = (pointClouds[j - 4, i].X + pointClouds[j + 4, i].X) / 2;
            for (int i = 0; i < yPointsNumber; i++)
                for (int j = 2; j < xPointsNumber - 2; j++)
                    if (pointClouds[j, i].X < pointClouds[j - 2, i].X && pointClouds[j, i].X < pointClouds[j + 2, i].X)
                        pointClouds[j, i].X = (pointClouds[j - 2, i].X + pointClouds[j + 2, i].X) / 2;
            for (int i = 0; i < yPointsNumber; i++)
                for (int j = 1; j < xPointsNumber - 1; j++)
                    if (pointClouds[j, i].X < pointClouds[j - 1, i].X && pointClouds[j, i].X < pointClouds[j + 1, i].X)
                        pointClouds[j, i].X = (pointClouds[j - 1, i].X + pointClouds[j + 1, i].X) / 2;
            // The same three distances are then applied along y, after all the x passes.
            // Reordering the passes changes the result, because each pass works on the output of
            // the one before.
            for (int j = 0; j < xPointsNumber; j++)
                for (int i = 4; i < yPointsNumber - 4; i++)
                    if (pointClouds[j, i].X < pointClouds[j, i - 4].X && pointClouds[j, i].X < pointClouds[j, i + 4].X)
                        pointClouds[j, i].X = (pointClouds[j, i - 4].X + pointClouds[j, i + 4].X) / 2;
            for (int j = 0; j < xPointsNumber; j++)
                for (int i = 2; i < yPointsNumber - 2; i++)
                    if (pointClouds[j, i].X < pointClouds[j, i - 2].X && pointClouds[j, i].X < pointClouds[j, i + 2].X)
                        pointClouds[j, i].X = (pointClouds[j, i - 2].X + pointClouds[j, i + 2].X) / 2;
            for (int j = 0; j < xPointsNumber; j++)
                for (int i = 1; i < yPointsNumber - 1; i++)
                    if (pointClouds[j, i].X < pointClouds[j, i - 1].X && pointClouds[j, i].X < pointClouds[j, i + 1].X)
                        pointClouds[j, i].X = (pointClouds[j, i - 1].X + pointClouds[j, i + 1].X) / 2;

            return pointClouds;
        }

        /// <summary>
        /// Rounds to the nearest multiple of 0.25 by measuring the fractional part against 0, 0.25,
        /// 0.5, 0.75 and 1. Example: 2.38 has distances 0.38, 0.13, 0.12, 0.37 and 0.62, so index 2
        /// wins and the result is 2.5. Only a strictly smaller distance replaces the best, so exact
        /// ties go to the lower quarter: 1.125 gives 1.0. Negative input works because Floor moves
        /// down: −0.1 has fraction 0.9 and rounds to 0.
        /// </summary>
        public static float Setluminance(float number)
        {
            float fractional = number - (float)Math.Floor(number);
            float[] distances = { fractional, Math.Abs(fractional - 0.25f), Math.Abs(fractional - 0.50f), Math.Abs(fractional - 0.75f), Math.Abs(fractional - 1f) };
            int minIndex = 0;
            float minDistance = distances[0];
            for (int i = 1; i < distances.Length; i++)
            {
                if (distances[i] < minDistance)
                {
                    minDistance = distances[i];
                    minIndex = i;
                }

            }
            // Index 4 means the distance to 1 was smallest, which adds a full 1.0 and carries into
            // the next whole number, so 2.9 gives 3.0.
            return (float)Math.Floor(number) + minIndex * 0.25f;
        }

        /// <summary>
        /// Recomputes only the depth of the control's existing PointClouds grid from a new bitmap,
        /// keeping each point's Y and Z. It then runs the same peak-flattening and dip-filling
        /// passes as CalculatePointCloud. The array is changed in place and also returned. The
        /// counts come from this bitmap's luminance, so the array must be at least that large. A
        /// null bitmap gives null and leaves the grid untouched.
        /// </summary>
        public static Point3D[,] ReconstructPointClouds(FlatbedScanControl objFlatbedScanControl, BitmapSource bitmapSource)
        {
            if (bitmapSource != null)
            {
                float[,] luminance = BitmapHelper.GetLuminance(bitmapSource);
                int yPointsNumber = luminance.GetUpperBound(1);
                int xPointsNumber = luminance.GetUpperBound(0);

                float maxz = BitmapHelper.FindMaximum(luminance);
                float minz = BitmapHelper.FindMinimum(luminance);

                for (int y = 0; y < yPointsNumber; y++)
                    for (int x = 0; x < xPointsNumber; x++)
                    {
                        // Depth is inverted compared with CalculatePointCloud: the brightest pixel
                        // gives 0 and the darkest gives 4. Example: min 10, max 50 and luminance
                        // 20 give 30 / 10 = 3.
                        objFlatbedScanControl.PointClouds[x, y] = new Point3D((maxz - luminance[x, y]) / ((float)0.25 * (maxz - minz)), objFlatbedScanControl.PointClouds[x, y].Y, objFlatbedScanControl.PointClouds[x, y].Z);
                    }

                // This peak pass uses the same strips, bounds and in-place scan order as the one
                // in CalculatePointCloud.
                for (int i = 0; i < yPointsNumber; i++)
                {
                    for (int j = 0; j < xPointsNumber; j++)
                    {
                        bool isNeedToPass = false;

                        if ((j > 9) && (i > 4) && (i < yPointsNumber - 4))
                            for (int k = -5; k < 5; k++)
                            {
                                if (objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j - 10, i + k].X)
                                {
                                    isNeedToPass = true;
                                    break;
                                }
                            }
                        if (isNeedToPass)
                            continue;

                        if ((j < xPointsNumber - 10) && (i > 4) && (i < yPointsNumber - 4))
                            for (int k = -5; k < 5; k++)
                            {
                                if (objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j + 10, i + k].X)
                                {
                                    isNeedToPass = true;
                                    break;
                                }
                            }
                        if (isNeedToPass)
                            continue;

                        if ((i > 9) && (j > 4) && (j < xPointsNumber - 4))
                            for (int k = -5; k < 5; k++)
                            {
                                if (objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j + k, i - 10].X)
                                {
                                    isNeedToPass = true;
                                    break;
                                }
                            }
                        if (isNeedToPass)
                            continue;

                        if ((i < yPointsNumber - 10) && (j > 4) && (j < xPointsNumber - 4))
                            for (int k = -5; k < 5; k++)
                            {
                                if (objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j + k, i + 10].X)
                                {
                                    isNeedToPass = true;
                                    break;
                                }
                            }
                        if (isNeedToPass)
                            continue;

                        // The average uses the same bounds conditions as the checks above, so each
                        // passing strip adds ten samples.
                        double sumz = 0; int cnt = 0;
                        if ((j > 9) && (i > 4) && (i < yPointsNumber - 4))
                        {
                            for (int k = -5; k < 5; k++)
                            {
                                sumz += objFlatbedScanControl.PointClouds[j - 10, i + k].X;
                                cnt++;
                            }
                        }
                        if ((j < xPointsNumber - 10) && (i > 4) && (i < yPointsNumber - 4))
                        {
                            for (int k = -5; k < 5; k++)
                            {
                                sumz += objFlatbedScanControl.PointClouds[j + 10, i + k].X;
                                cnt++;
                            }
                        }
                        if ((i > 9) && (j > 4) && (j < xPointsNumber - 4))
                        {
                            for (int k = -5; k < 5; k++)
                            {
                                sumz += objFlatbedScanControl.PointClouds[j + k, i - 10].X;
                                cnt++;
                            }
                        }
                        if ((i < yPointsNumber - 10) && (j > 4) && (j < xPointsNumber - 4))
                        {
                            for (int k = -5; k < 5; k++)
                            {
                                sumz += objFlatbedScanControl.PointClouds[j + k, i + 10].X;
                                cnt++;
                            }
                        }
                        objFlatbedScanControl.PointClouds[j, i].X = sumz / cnt;
                    }
                }



                // Dip-filling runs along x at distances 4, 2 and 1, then along y, in the same
                // order as in CalculatePointCloud, since each pass feeds the next.
                for (int i = 0; i < yPointsNumber; i++)
                    for (int j = 4; j < xPointsNumber - 4; j++)
                        if (objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j - 4, i].X && objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j + 4, i].X)
                            objFlatbedScanControl.PointClouds[j, i].X = (objFlatbedScanControl.PointClouds[j - 4, i].X + objFlatbedScanControl.PointClouds[j + 4, i].X) / 2;
                for (int i = 0; i < yPointsNumber; i++)
                    for (int j = 2; j < xPointsNumber - 2; j++)
                        if (objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j - 2, i].X && objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j + 2, i].X)
                            objFlatbedScanControl.PointClouds[j, i].X = (objFlatbedScanControl.PointClouds[j - 2, i].X + objFlatbedScanControl.PointClouds[j + 2, i].X) / 2;
                for (int i = 0; i < yPointsNumber; i++)
                    for (int j = 1; j < xPointsNumber - 1; j++)
                        if (objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j - 1, i].X && objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j + 1, i].X)
                            objFlatbedScanControl.PointClouds[j, i].X = (objFlatbedScanControl.PointClouds[j - 1, i].X + objFlatbedScanControl.PointClouds[j + 1, i].X) / 2;
                for (int j = 0; j < xPointsNumber; j++)
                    for (int i = 4; i < yPointsNumber - 4; i++)
                        if (objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j, i - 4].X && objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j, i + 4].X)
                            objFlatbedScanControl.PointClouds[j, i].X = (objFlatbedScanControl.PointClouds[j, i - 4].X + objFlatbedScanControl.PointClouds[j, i + 4].X) / 2;
                for (int j = 0; j < xPointsNumber; j++)
                    for (int i = 2; i < yPointsNumber - 2; i++)
                        if (objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j, i - 2].X && objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j, i + 2].X)
                            objFlatbedScanControl.PointClouds[j, i].X = (objFlatbedScanControl.PointClouds[j, i - 2].X + objFlatbedScanControl.PointClouds[j, i + 2].X) / 2;
                for (int j = 0; j < xPointsNumber; j++)
                    for (int i = 1; i < yPointsNumber - 1; i++)
                        if (objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j, i - 1].X && objFlatbedScanControl.PointClouds[j, i].X < objFlatbedScanControl.PointClouds[j, i + 1].X)
                            objFlatbedScanControl.PointClouds[j, i].X = (objFlatbedScanControl.PointClouds[j, i - 1].X + objFlatbedScanControl.PointClouds[j, i + 1].X) / 2;

                return objFlatbedScanControl.PointClouds;
            }
            else
                return null;
        }

        /// <summary>
        /// Stored format is "name,x,y;" for each entry, with numbers written in the invariant
        /// culture. A name containing ',' or ';' will not read back. Keys and Values of an
        /// unchanged Dictionary enumerate in the same order, which keeps names paired with their
        /// points.
        /// </summary>
        public static string ConvertLandMarksToString(Dictionary<string, Point> LandMarks)
        {
            string LandMarksString = "";
            // A null or empty dictionary gives an empty string, which ConvertStringToLandMarks
            // reads back as an empty dictionary.
            if (LandMarks != null)
                if (LandMarks.Count > 0)
                {
                    Point[] tempMarks = new Point[LandMarks.Count];
                    Dictionary<string, Point>.ValueCollection valueColl = LandMarks.Values;
                    valueColl.CopyTo(tempMarks, 0);
                    string[] tempNames = new string[LandMarks.Count];
                    Dictionary<string, Point>.KeyCollection keyColl = LandMarks.Keys;
                    keyColl.CopyTo(tempNames, 0);
                    // Example: a single entry "A" at (1.5, 2) becomes "A,1.5,2;".
                    for (int i = 0; i < LandMarks.Count; i++)
                        LandMarksString += tempNames[i] + "," + tempMarks[i].X.ToString(CultureInfo.InvariantCulture) + "," + tempMarks[i].Y.ToString(CultureInfo.InvariantCulture) + ";";
                }
            return LandMarksString;
        }

        /// <summary>
        /// Writes each entry as "value,x,y;", with the integer first and the point's coordinates in
        /// the invariant culture; ConvertStringToPain reads this form back. A null or empty
        /// dictionary gives an empty string.
        /// </summary>
        public static string ConvertPainToString(Dictionary<Point, int> pain)
        {
            string painString = "";
            if (pain != null)
                if (pain.Count > 0)
                {
                    // Both arrays are copied from the same unchanged dictionary, so index i in
                    // each refers to one entry.
                    int[] tempValues = new int[pain.Count];
                    Point[] tempKeys = new Point[pain.Count];
                    Dictionary<Point, int>.KeyCollection keyColl = pain.Keys;
                    keyColl.CopyTo(tempKeys, 0);
                    Dictionary<Point, int>.ValueCollection valueColl = pain.Values;
                    valueColl.CopyTo(tempValues, 0);
                    // Example: value 3 at point (10, 20.5) becomes "3,10,20.5;".
                    for (int i = 0; i < pain.Count; i++)
                        painString += tempValues[i] + "," + tempKeys[i].X.ToString(CultureInfo.InvariantCulture) + "," + tempKeys[i].Y.ToString(CultureInfo.InvariantCulture) + ";";
                }
            return painString;
        }

        /// <summary>
        /// Reverses ConvertLandMarksToString. Empty segments, including the one after the trailing
        /// ';', are skipped. Numbers are parsed in the invariant culture, as they are written. A
        /// repeated name throws from Dictionary.Add.
        /// </summary>
        public static Dictionary<string, Point> ConvertStringToLandMarks(string LandMarksString)
        {
            Dictionary<string, Point> LandMarks = new Dictionary<string, Point>();
            if (LandMarksString != null)
                if (LandMarksString.Trim() != "")
                {
                    string[] parts = LandMarksString.Split(';');
                    for (int i = 0; i < parts.Length; i++)
                        if (parts[i].Trim() != "")
                        {
                            // Each segment must split into at least three fields, or indexing
                            // throws; any extra fields are ignored. Fields are not trimmed, so a
                            // name keeps any surrounding spaces.
                            string[] partsOfParts = parts[i].Split(',');
                            Point point = new Point(Convert.ToDouble(partsOfParts[1], CultureInfo.InvariantCulture), Convert.ToDouble(partsOfParts[2], CultureInfo.InvariantCulture));
                            LandMarks.Add(partsOfParts[0], point);
                        }
                }
            return LandMarks;
        }

        /// <summary>
        /// Reverses ConvertPainToString: each "value,x,y" segment becomes an entry keyed by its
        /// point. Empty segments are skipped, and null or blank input gives an empty dictionary. A
        /// repeated point throws from Dictionary.Add, and points match only when both coordinates
        /// are exactly equal.
        /// </summary>
        public static Dictionary<Point, int> ConvertStringToPain(string painString)
        {
            Dictionary<Point, int> pain = new Dictionary<Point, int>();
            if (painString != null)
                if (painString.Trim() != "")
                {
                    string[] parts = painString.Split(';');
                    for (int i = 0; i < parts.Length; i++)
                        if (parts[i].Trim() != "")
                        {
                            string[] partsOfParts = parts[i].Split(',');
                            Point point = new Point(Convert.ToDouble(partsOfParts[1], CultureInfo.InvariantCulture), Convert.ToDouble(partsOfParts[2], CultureInfo.InvariantCulture));
                            // Convert.ToInt16 parses with the current culture and throws
                            // OverflowException for values outside −32768 to 32767; the result
                            // widens to int when stored.
                            pain.Add(point, Convert.ToInt16(partsOfParts[0]));
                        }
                }
            return pain;
        }

        /// <summary>
        /// Places 2D landmarks on the point cloud's Y–Z plane at depth 0, centred on the middle of
        /// OriginalRectangle at 25 pixels per unit, with both axes negated relative to
        /// CalculatePointCloud. Example: width 200, height 100 and point (150, 30) give Y = −(30 −
        /// 50)/25 = 0.8 and Z = −(150 − 100)/25 = −2. Null or empty input gives null, not an empty
        /// dictionary.
        /// </summary>
        public static Dictionary<string, Point3D> Convert2DLandMarksTo3DLandMarks(Dictionary<string, Point> _2DLandMarks, Int32Rect OriginalRectangle)
        {
            if (_2DLandMarks != null)
                if (_2DLandMarks.Count > 0)
                {
                    Dictionary<string, Point3D> _3DlandMarks = new Dictionary<string, Point3D>();
                    Point[] tempMarks = new Point[_2DLandMarks.Count];
                    Dictionary<string, Point>.ValueCollection valueColl = _2DLandMarks.Values;
                    valueColl.CopyTo(tempMarks, 0);
                    string[] tempNames = new string[_2DLandMarks.Count];
                    Dictionary<string, Point>.KeyCollection keyColl = _2DLandMarks.Keys;
                    keyColl.CopyTo(tempNames, 0);
                    for (int i = 0; i < _2DLandMarks.Count; i++)
                    {
                        double X = 0;
                        // The difference is cast to float before dividing, so the stored double
                        // carries only float precision.
                        double Y = -(float)(tempMarks[i].Y - OriginalRectangle.Height / 2f) / 25;
                        double Z = -(float)(tempMarks[i].X - OriginalRectangle.Width / 2f) / 25;
                        _3DlandMarks.Add(tempNames[i], new Point3D(X, Y, Z));
                    }
                    return _3DlandMarks;
                }
            return null;
        }

        /// <summary>
        /// Finds the smallest and largest depth (X) over the first xPointsNumber by yPointsNumber
        /// points, counting only points whose X is above 0, so zero-depth and NaN points are left
        /// out. If no point qualifies, minimumX stays double.MaxValue and maximumX stays
        /// double.MinValue, the most negative double, so minimumX &gt; maximumX marks that case.
        /// </summary>
        public static void GetExtremeX(Point3D[,] PointClouds,int xPointsNumber, int yPointsNumber, out double minimumX, out double maximumX)
        {
            minimumX = double.MaxValue;
            maximumX = double.MinValue;
            for (int i = 0; i < xPointsNumber; i++)
            {
                for (int j = 0; j < yPointsNumber; j++)
                {
                    if (PointClouds[i,j].X > 0)
                    {
                        if (PointClouds[i,j].X < minimumX)
                            minimumX = PointClouds[i, j].X;
                        if (PointClouds[i,j].X > maximumX)
                            maximumX = PointClouds[i, j].X;
                    }
                }
            }
        }

    }
}
