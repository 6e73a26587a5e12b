/*
 * Turns gait-plate scan metrics into report images: a cropped and scaled pressure map per foot,
 * overlays of the centre-of-pressure line, gait-analysis geometry, a zone map, pain and callus
 * icons, a static-scan view with load percentages, and pressure/time charts. Each image ends up as
 * encoded bytes in a GaitScanImageSet. For each foot, GetScanImageBytes produces a base image, and
 * the overlay methods draw on that base, sized with the same FindGaitScanRatio rule so the
 * overlays line up. WPF drawings are turned into pixels by ConvertImageToBitmapsource and then
 * into JPEG bytes by ConvertImageToByte, while chart images are drawn with GDI+ by CreateChart and
 * come out as PNG. GetGaitScanImages runs the same steps as GetGaitScanImagesMta, but on a
 * dedicated STA thread that it waits for. Each step reports its exception through onException and
 * leaves its property unset, so later steps still run.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Controls;
using GaitPlate.Model;
using System.Windows.Media.Animation;
using Visifire.Charts;
using tcs.enums;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Interop;
using System.Globalization;
using System.Threading;
using System.IO;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Image = System.Windows.Controls.Image;
using Pen = System.Windows.Media.Pen;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Drawing.Color;

#endregion

namespace GaitPlate
{
    /// <summary>
    /// Creates images ( map/zone/charts) of the particular gait scan data.
    /// </summary>
    public static class GaitImageFunctions
    {
        #region Image Functions

        /// <summary>
        /// Maps a zone number from 1 to 10 to the GDI+ colour of that zone's chart trace.
        /// CreateChart calls it with nzone + 1 for the traces, and with 0 for its initial brush.
        /// </summary>
        private static System.Drawing.Color GetZoneColor(int zone)
        {
            // Zones 1 and 6 return the same ARGB value, so their traces differ only by dash style
            // (dotted against dashed in CreateChart).
            switch (zone)
            {
                case 1:
                    return System.Drawing.Color.FromArgb(255, 23, 171, 255);
                case 2:
                    return System.Drawing.Color.FromArgb(255, 0, 53, 0);
                case 3:
                    return System.Drawing.Color.FromArgb(255, 255, 0, 0);
                case 4:
                    return System.Drawing.Color.FromArgb(255, 255, 166, 255);
                case 5:
                    return System.Drawing.Color.FromArgb(255, 128, 128, 128);
                case 6:
                    return System.Drawing.Color.FromArgb(255, 23, 171, 255);
                case 7:
                    return System.Drawing.Color.FromArgb(255, 255, 153, 0);
                case 8:
                    return System.Drawing.Color.FromArgb(255, 107, 170, 120);
                case 9:
                    return System.Drawing.Color.FromArgb(255, 255, 40, 255);
                case 10:
                    return System.Drawing.Color.FromArgb(255, 0, 0, 225);
            }
            // Any number outside 1 to 10, including the 0 passed when CreateChart builds its first
            // brush, falls through to plain Blue.
            return System.Drawing.Color.Blue;
        }

        /// <summary>
        /// Draws the per-zone pressure/time chart with GDI+ on a new width x height bitmap and
        /// returns it as PNG bytes. The plot area is inset 55 px on every side. Both axes get
        /// eleven grid positions labelled 0 to 100 in steps of 10, and then one polyline per zone
        /// is drawn for the ten zones. Static mode plots LocalPressure; every other mode plots
        /// MELRORELPressure. Each trace is expected to hold NumberOfFrames percentage values in the
        /// range 0 to 100.
        /// </summary>
        private static byte[] CreateChart(ChartMode mode, GaitScanMetric objGaitScanData, string text, int width, int height)
        {
            Bitmap _MyImage = new Bitmap(width, height);
            // Space between plot and border
            int xOffset = 55, yOffset = 55;
            // Size of the plot area inside the margins. For the 800 x 400 charts requested by
            // GetChartImages this gives pixx = 800 - 110 = 690 and pixy = 400 - 110 = 290.
            float pixx = (float)width - xOffset * 2, pixy = (float)height - yOffset * 2;
            // X distance between points on the plot.
            // - Greater numbers will cause some data points to
            //   be skipped in the plot.
            // - Lower numbers will provide more data points on plot.
            int minXStepDist = 5;
            // Pen thickness
            float thkLine = 4, thkLine2 = 1;
            // The X mapping further down divides by numFrames - 1, so frame 0 lands on the left
            // border and the last frame on the right border.
            int numFrames = objGaitScanData.NumberOfFrames;

            // Create a solid brush     
            SolidBrush brushy = new SolidBrush(GetZoneColor(0));
            // Create a thick pen
            System.Drawing.Pen skinnyPeny = new System.Drawing.Pen(brushy, thkLine);

            // Create font and brush 
            Font drawFont = new Font("Calibri", 14, System.Drawing.FontStyle.Bold);
            // Far alignment right-aligns the Y-axis labels inside their rectangles. The alignment
            // is switched to Center before the vertical grid, and that setting is what centres the
            // title and the two axis titles.
            StringFormat drawformat = new StringFormat();
            drawformat.Alignment = StringAlignment.Far;

            // Start graph drawing
            using (Graphics DrawingArea = Graphics.FromImage(_MyImage))
            {
                // Disable smoothing to improve drawing efficiency
                DrawingArea.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

                // Draw horizontal grid lines
                thkLine2 = 1;
                // These starting values are overwritten inside the grid loops before they are
                // used.
                PointF pt1 = new PointF(0 + xOffset, 0 + yOffset);
                PointF pt2 = new PointF(0 + xOffset, 0 + yOffset);
                for (int nlev = 0; nlev <= 10; ++nlev)
                {
                    // The offset is measured upward from the bottom of the plot, because the line
                    // is drawn at pixy + yOffset - y. With pixy 290, nlev 0 gives the bottom line
                    // at y 345, and nlev 10 gives the top line at y 55.
                    float y = ((float)pixy / 10.0f) * nlev;
                    brushy = new SolidBrush(Color.Silver);
                    skinnyPeny = new System.Drawing.Pen(brushy, thkLine2);
                    pt1 = new PointF(xOffset, pixy + yOffset - y);
                    pt2 = new PointF(pixx + xOffset, pixy + yOffset - y);
                    DrawingArea.DrawLine(skinnyPeny, pt1, pt2);
                    // nlev * 10 gives the percentage labels 0, 10, …, 100 for the eleven lines.
                    String textOnGraph = System.Convert.ToString(nlev * 10);
                    brushy = new SolidBrush(Color.Gray);
                    // Moves the label origin 38 px to the left of the axis and 9 px up, so the
                    // right-aligned text ends just left of the plot and sits roughly level with
                    // its grid line.
                    pt1.X -= 38.0f;
                    pt1.Y -= 9;
                    DrawingArea.DrawString(textOnGraph, drawFont, brushy, new RectangleF(pt1.X, pt1.Y, pt1.X + 20, pt1.Y - 14), drawformat);
                }
                // Draw vertical grid lines
                drawformat.Alignment = StringAlignment.Center;
                for (int nlev = 0; nlev <= 10; ++nlev)
                {
                    // Vertical ticks are 5 px marks below the plot bottom at every tenth of the
                    // plot width. With pixx 690, they are 69 px apart, starting at x 55.
                    float x = ((float)pixx / 10.0f) * nlev;
                    brushy = new SolidBrush(Color.Silver);
                    skinnyPeny = new System.Drawing.Pen(brushy, thkLine2);
                    pt1 = new PointF(xOffset + x, pixy + yOffset);
                    pt2 = new PointF(xOffset + x, pixy + yOffset + 5);
                    DrawingArea.DrawLine(skinnyPeny, pt1, pt2);
                    String textOnGraph = System.Convert.ToString(nlev * 10);
                    brushy = new SolidBrush(Color.Gray);
                    // Shifts the label 8 px left and 6 px below the tick end, so the percentage
                    // text sits roughly centred under its tick.
                    pt2.X -= 8;
                    pt2.Y += 6;
                    DrawingArea.DrawString(textOnGraph, drawFont, brushy, pt2);
                }

                // The text argument is the foot side. For example, "Left" in MELROREL mode becomes
                // "MELROREL Pressure/Time - Left Foot", and every other mode uses "Max" in place
                // of "MELROREL". The brush in use is the last gray brush made in the grid loop.
                text = ((mode == ChartMode.MELROREL) ? "MELROREL" : "Max") + " Pressure/Time - " + text + " Foot";
                pt1 = new PointF(pixx / 2.0f - 80, 0);
                DrawingArea.DrawString(text, drawFont, brushy, new RectangleF(0, 0, width, 36), drawformat);
                pt1 = new PointF(pixx / 2.0f, (pixy + yOffset) + 32);
                // "% Time" is centred horizontally in a band that starts 32 px below the bottom of
                // the plot.
                DrawingArea.DrawString("% Time", drawFont, brushy, new RectangleF(0, (pixy + yOffset) + 32, width, (pixy + yOffset + 32 + 36)), drawformat);
                // Moving the origin down by pixy and then rotating 270 degrees makes the text run
                // bottom-to-top along the left edge. Its rectangle is height / 2 long, so with
                // height 400 the label is centred about 100 px above y 290. ResetTransform must
                // follow, or the borders and traces would be drawn rotated too.
                DrawingArea.TranslateTransform(0, (float)pixy);
                DrawingArea.RotateTransform(270);
                DrawingArea.DrawString("% Pressure", drawFont, brushy, new RectangleF(0, 0, height / 2, 36), drawformat);
                DrawingArea.ResetTransform();

                // The left and right borders reuse the last 1 px silver pen from the grid loop.
                pt1 = new PointF(0 + xOffset, 0 + yOffset);
                pt2 = new PointF(0 + xOffset, pixy + yOffset);
                DrawingArea.DrawLine(skinnyPeny, pt1, pt2);
                pt1 = new PointF(pixx + xOffset, 0 + yOffset);
                pt2 = new PointF(pixx + xOffset, pixy + yOffset);
                DrawingArea.DrawLine(skinnyPeny, pt1, pt2);

                // Draw zone data traces
                for (int nzone = 0; nzone < 10; ++nzone)
                {
                    // Each zone gets a 4 px pen in its colour. Indices 0 and 1 are dotted, 2 to 6
                    // are dashed and 7 to 9 are solid. Pt starts at the bottom-left corner, so
                    // every trace begins at time 0 with 0 % pressure.
                    brushy = new SolidBrush(GetZoneColor(nzone + 1));
                    skinnyPeny = new System.Drawing.Pen(brushy, thkLine);
                    PointF Pt = new PointF(0 + xOffset, (((float)pixy - 0) + yOffset));
                    if (nzone <= 1)
                        skinnyPeny.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    else if (nzone >= 2 && nzone <= 6)
                        skinnyPeny.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    else
                        skinnyPeny.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

                    for (int nframe = 0; nframe < numFrames; ++nframe)
                    {
                        // X spreads frames linearly across the plot width, and Y maps 0 to 100 %
                        // pressure from the bottom to the top. For example, with pixx 690, pixy
                        // 290 and 101 frames, frame 50 at 40 % gives X = 690·50/100 + 55 = 400 and
                        // Y = 290 − 116 + 55 = 229.
                        PointF pt = new PointF()
                        {
                            X = (((float)pixx * ((float)nframe) / (float)(numFrames - 1))) + xOffset,
                            Y = (float)pixy - ((float)pixy / 100.0f * ((mode == ChartMode.Static) ? objGaitScanData.LocalPressure[nzone][nframe] : objGaitScanData.MELRORELPressure[nzone][nframe])) + yOffset
                        };
                        // A segment is drawn only once the new point is at least minXStepDist
                        // pixels to the right of the last drawn point. Frames in between are
                        // dropped, not averaged. With 1000 frames across 690 px, each frame
                        // advances about 0.69 px, so roughly every eighth frame is drawn. The last
                        // frame is always drawn so that the trace reaches the right border.
                        if (pt.X - Pt.X >= minXStepDist || nframe == numFrames - 1) // We -want- to plot the last data point
                        {
                            DrawingArea.DrawLine(skinnyPeny, Pt, pt);
                            Pt = pt;
                        }
                    }
                }
            }
            drawformat = null;
            // The PNG is encoded into memory, and ToArray returns a copy whose length equals the
            // bytes written. The font, the pen, the brush and the bitmap are disposed before the
            // bytes are returned.
            using (MemoryStream tmpStrm = new MemoryStream())
            {
                _MyImage.Save(tmpStrm, System.Drawing.Imaging.ImageFormat.Png);
                byte[] retBytes = tmpStrm.ToArray();
                tmpStrm.Close();

                if (drawFont != null)
                {
                    drawFont.Dispose();
                }
                if (skinnyPeny != null)
                {
                    skinnyPeny.Dispose();
                }
                if (brushy != null)
                {
                    brushy.Dispose();
                }
                if (_MyImage != null)
                {
                    _MyImage.Dispose();
                }

                return retBytes;
            }
        }

        

        // Convert BitmapImage to byte[]
        private static byte[] ConvertImageToByte(BitmapSource source)
        {
            // Encodes any BitmapSource as JPEG bytes and turns null into null. Every image
            // property in GaitScanImageSet except the two charts goes through here. JPEG has no
            // alpha channel, so the transparency left by the frame and overlay steps does not
            // survive into the stored bytes.
            byte[] data = null;
            if (source == null)
                return null;

            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Save(ms);
                data = ms.GetBuffer();
                ms.Close();
            }

            encoder = null;
            return data;
        }

        // Convert Image to BitmapSource
        private static BitmapSource ConvertImageToBitmapsource(Image image)
        {
            // Rasterises an Image's Source into a 96-DPI Pbgra32 RenderTargetBitmap. The overlay
            // methods use this to flatten their DrawingGroup composites into pixels. The Source is
            // drawn into a DrawingVisual at its own width and height (truncated to whole pixels),
            // and the Image element itself is then rendered onto the same bitmap.
            if (image == null)
                return null;

            var visual = new DrawingVisual();
            var context = visual.RenderOpen();
            context.DrawImage(image.Source, new Rect(0, 0, image.Source.Width, image.Source.Height));
            context.Close();
            // For a DrawingImage, Width and Height come from the drawing's bounds, so the bitmap
            // covers the union of the background and every overlay. An overlay that reaches past
            // the background changes the output size.
            var bitmap = new RenderTargetBitmap((int)image.Source.Width, (int)image.Source.Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Render(image);
            return bitmap;
        }

        /// <summary>
        /// Decodes encoded image bytes into a BitmapImage at exactly width x height pixels. Setting
        /// both DecodePixelWidth and DecodePixelHeight makes WPF ignore the source's aspect ratio,
        /// so the caller must pass a size that already has the right proportions. Null input, and
        /// any decode error, return null.
        /// </summary>
        private static BitmapImage Scale(Byte[] byteVal, int width, int height)
        {
            if (byteVal == null)
                return null;

            try
            {
                MemoryStream lMem = new MemoryStream(byteVal);
                BitmapImage bmi = new BitmapImage();
                bmi.BeginInit();
                bmi.StreamSource = lMem;
                bmi.DecodePixelWidth = width;
                bmi.DecodePixelHeight = height;
                bmi.EndInit();

                return bmi;
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }

            return null;
        }

        private static BitmapImage CreateImage(string path)
        {
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
            img.EndInit();
            return img;
        }

        /// <summary>
        /// Works out the pixel size at which a cropped foot rectangle is drawn inside initialSize.
        /// The output aspect is the crop's width/height multiplied by the real plate's
        /// width/height. One side is filled first, and the other side follows from that aspect. The
        /// two clamps then guarantee that neither side exceeds initialSize, while the aspect stays
        /// the same.
        /// </summary>
        private static Size FindGaitScanRatio(Int32Rect croppingRectangle, Size initialSize)
        {
            // This is the ratio of how large the resulting mannequin footprint image will be based on the final dimensions of the saved scan image.
            double plateRatio = TcsConstants.RealPlateSize.Width / TcsConstants.RealPlateSize.Height;
            // scanRatio and initialRatio only choose which side to fill first. The size itself
            // always comes from pixelRatio.
            double scanRatio = (double)croppingRectangle.Width / (double)croppingRectangle.Height;
            double initialRatio = initialSize.Width / initialSize.Height;
            double pixelRatio = plateRatio * (double)croppingRectangle.Width / (double)croppingRectangle.Height;

            // resulting image size
            Size result = new Size();

            // A square crop (scanRatio exactly 1) always fills the height first. For example, a 40
            // x 80 crop in 200 x 300 with a plate ratio of 1 has scanRatio 0.5, which is less than
            // 0.667, so the height is 300 and the width is 300·0.5 = 150. Neither clamp then
            // applies.
            if ((scanRatio > initialRatio && scanRatio != (double)1))
            {
                result.Width = initialSize.Width;
                result.Height = result.Width / pixelRatio;
            }
            else
            {
                result.Height = initialSize.Height;
                result.Width = result.Height * pixelRatio;
            }

            // If filling the height made the result too wide, the width is pinned to the limit and
            // the height is shrunk by the same aspect. The check after this one handles the
            // reverse case.
            if (result.Width > initialSize.Width)
            {
                result.Width = initialSize.Width;
                result.Height = result.Width / pixelRatio;
            }

            if (result.Height > initialSize.Height)
            {
                result.Height = initialSize.Height;
                result.Width = result.Height * pixelRatio;
            }

            return result;
        }
        /// <summary>
        /// Method to extract position and value from pain dictionaries
        /// </summary>
        /// <param name="pains">Dictionary of pain source</param>
        /// <param name="listPositions">List of pain positions</param>
        /// <param name="listValues">List of pain values</param>
        /// <param name="isCalculated">Found some pain points ?</param>
        private static void GetPains(Dictionary<Point, int> pains, out List<Point> listPositions,
                    out List<int> listValues, out bool isCalculated)
        {
            // Splits a position-to-value dictionary into two parallel lists. A Dictionary
            // enumerates Keys and Values in matching order, so index i in one list pairs with
            // index i in the other. A null or empty dictionary leaves both lists null and
            // isCalculated false, and callers test the lists for null.
            listPositions = null;
            listValues = null;
            isCalculated = false;
            if (pains != null)
            {
                if (pains.Count > 0)
                {
                    isCalculated = true;
                    var points = new Point[pains.Count];
                    var painValues = new int[pains.Count];
                    var keyCollection = pains.Keys;
                    keyCollection.CopyTo(points, 0);
                    var valueCollection = pains.Values;
                    valueCollection.CopyTo(painValues, 0);
                    listPositions = new List<Point>(points);
                    listValues = new List<int>(painValues);
                }
            }
        }
        /// <summary>
        /// Method that provides average for given points (e.g. compute position of pain image)
        /// </summary>
        /// <param name="cop">List of points</param>
        /// <returns>Point</returns>
        private static Point GetAveragePoint(List<Point> cop)
        {
            // Returns the mean X and mean Y of the points. A null or empty list yields (0, 0), so
            // the static-scan aid lines then run along the top and left edges.
            return (cop != null && cop.Count != 0) ? new Point() { X = cop.Average(p => p.X), Y = cop.Average(p => p.Y) } : new Point();
        }

        /// <summary>
        /// Method that provides gait scan image together with COP line on it (in memory operation)
        /// </summary>
        /// <param name="source">Background image</param>
        /// <param name="objGaitScanData">Metric representing single footscan</param>
        /// <param name="size">Window size</param>
        /// <returns>BitmapSource</returns>
        private static BitmapSource GetScanImagesWGL(BitmapSource source, GaitScanMetric objGaitScanData, Size size)
        {
            // Draws the centre-of-pressure path as a 3 px black line over a background image and
            // returns the flattened result. The background is expected to be the cropped and
            // scaled base from GetScanImageBytes, or an image built on it. Using the same
            // rectangle and FindGaitScanRatio size lets DataHandler map plate coordinates onto it:
            // the rectangle origin is passed as the offset, and result size divided by rectangle
            // size is passed as the scale.
            if (source == null || objGaitScanData == null)
                return null;

            DrawingGroup drawingGroup = new DrawingGroup();
            var pathGeometryDrawing = new GeometryDrawing() { Pen = new Pen(Brushes.Black, 3.0) };
            var rect = objGaitScanData.SetNewRect();
            Size resultSize = FindGaitScanRatio(rect, size);
            // The scale is in output pixels per plate cell on each axis. For example, a 40 x 80
            // rectangle fitted to 150 x 300 gives 3.75 on both axes.
            Size scale = new Size() { Height = resultSize.Height / rect.Height, Width = resultSize.Width / rect.Width };
            Geometry lineCOP = DataHandler.GetCOPLine(objGaitScanData.COPPoints, new System.Windows.Point(rect.X, rect.Y), scale, new System.Windows.Point(0, 0), resultSize);
            pathGeometryDrawing.Geometry = lineCOP;

            // The background is placed at its pixel size with its top-left at the origin, which is
            // the coordinate frame the COP geometry was computed for.
            var imageDrawing = new ImageDrawing(source, new Rect(0, 0, source.PixelWidth, source.PixelHeight));

            // add background and COP points
            drawingGroup.Children.Add(imageDrawing);
            drawingGroup.Children.Add(pathGeometryDrawing);
            Image image = new Image() { Source = new DrawingImage(drawingGroup) };
            return ConvertImageToBitmapsource(image);
        }

        /// <summary>
        /// Method that provides gait analysis image (in memory operation)
        /// </summary>
        /// <param name="source">Background image</param>
        /// <param name="objGaitScanData">Metric representing single footscan</param>
        /// <param name="currentLeftOrRight">Left foot or Right foot</param>
        /// <param name="size">Window size</param>
        /// <returns>BitmapSource</returns>
        private static BitmapSource GetScanImagesWGA(BitmapSource source, GaitScanMetric objGaitScanData, LeftOrRight currentLeftOrRight, Size size)
        {
            // Same layering and sizing as GetScanImagesWGL, but the overlay is the geometry from
            // DataHandler.GetGaitAnalysis. That call is given the foot side, the constant 10 and
            // the last index of COPPoints.
            if (source == null || objGaitScanData == null)
                return null;

            DrawingGroup drawingGroup = new DrawingGroup();
            var pathGeometryDrawing = new GeometryDrawing() { Pen = new Pen(Brushes.Black, 3.0) };
            var rect = objGaitScanData.SetNewRect();
            Size resultSize = FindGaitScanRatio(rect, size);
            Size scale = new Size() { Height = (float)resultSize.Height / rect.Height, Width = (float)resultSize.Width / rect.Width };
            Geometry gaitAnalysis = DataHandler.GetGaitAnalysis(objGaitScanData.COPPoints, new System.Windows.Point(rect.X, rect.Y), scale, new System.Windows.Point(0, 0), resultSize, currentLeftOrRight, 10, objGaitScanData.COPPoints.Count - 1);
            pathGeometryDrawing.Geometry = gaitAnalysis;

            var imageDrawing = new ImageDrawing(source, new Rect(0, 0, source.PixelWidth, source.PixelHeight));

            // add background and COP points
            drawingGroup.Children.Add(imageDrawing);
            drawingGroup.Children.Add(pathGeometryDrawing);
            BitmapSource source1 = ConvertImageToBitmapsource(new Image() { Source = new DrawingImage(drawingGroup) });
            return source1;
        }

        /// <summary>
        /// Crops only when both rect.X and rect.Y are greater than 1. A rectangle that starts at 0
        /// or 1 on either axis returns the input unchanged, whatever its size. Null input returns
        /// null.
        /// </summary>
        private static BitmapSource CropBitmap(BitmapSource bitmap, Int32Rect rect)
        {
            if (bitmap != null)
            {
                if (rect.X > 1 && rect.Y > 1)
                    return BitmapFrame.Create(new CroppedBitmap(bitmap, rect));
                else
                    return bitmap;
            }
            else
                return null;
            
        }

        /// <summary>
        /// Method that provides static scan image (in memory operation)
        /// </summary>
        /// <param name="objGaitScanData">Metric representing single footscan</param>
        /// <param name="width">Width pixel size</param>
        /// <param name="height">Height pixel size</param>
        /// <param name="analyzerMode">Analyzer mode</param>
        /// <returns>BitmapSource</returns>
        private static BitmapSource GetStaticScanImage(GaitScanMetric objGaitScanData, double width, double height, GaitAnalyzerModeEnum analyzerMode)
        {
            // Builds the enlarged static-scan heat map. A metric with a null or empty COPBuffer
            // yields null. The MaxBuffer frame is rotated 90° counter-clockwise before it is
            // rendered.
            if (objGaitScanData == null || objGaitScanData.COPBuffer == null)
                return null;
            else if (objGaitScanData.COPBuffer.Count <= 0)
                return null;

            // In ImportOldGs mode the frame is rendered on a transparent background, and a Divider
            // that is not positive is replaced by 0.60. In all other modes the opaque frame is
            // used, with Divider as stored.
            BitmapSource source = (analyzerMode == GaitAnalyzerModeEnum.ImportOldGs) ? DataHandler.GetTransparentFrame(DataHandler.Rotate90CCW(objGaitScanData.MaxBuffer.ToArray()), objGaitScanData.ScanTypeId,
                (objGaitScanData.Divider * 1.0f > 0) ? objGaitScanData.Divider : 0.60f) :
                DataHandler.GetFrame(DataHandler.Rotate90CCW(objGaitScanData.MaxBuffer.ToArray()), objGaitScanData.ScanTypeId, objGaitScanData.Divider);
            
            if(source != null)
            {
                // Fits the plate's aspect (ratio1 = height / width) into width x height. For
                // example, a 300 x 200 box has ratio 1.5; if ratio1 were 2, the width would be
                // kept at 300 and the height set to 150.
                double ratio = width / height;
                double ratio1 = TcsConstants.RealPlateSize.Height / TcsConstants.RealPlateSize.Width;
                Size resultSize = new Size();
                if (ratio1 > ratio)
                {
                    resultSize.Width = width;
                    resultSize.Height = resultSize.Width / ratio1;
                }
                else
                {
                    resultSize.Height = height;
                    resultSize.Width = resultSize.Height / ratio1;
                }
                if (resultSize.Width > width)
                {
                    resultSize.Width = width;
                }
                if (resultSize.Height > height)
                {
                    resultSize.Height = height;
                }
                // The rectangle starts at (1, 1), so CropBitmap hands back the whole rotated
                // frame.
                Int32Rect rect = new Int32Rect(1, 1, (int)resultSize.Width - 1, (int)resultSize.Height - 1);
                BitmapSource source1 = CropBitmap(source, rect);           
                // The JPEG round trip through Scale doubles both pixel dimensions.
                // GetStaticScanImagesWGL relies on this, since it draws the COP line with a fixed
                // scale of 2.
                Size s = new Size(source1.PixelWidth * 2, source1.PixelHeight * 2);
                return Scale(ConvertImageToByte(source1), (int)s.Width, (int)s.Height);
            }
            else 
                return null;
        }


        /// <summary>
        /// Method that provides gait scan image (in memory operation)
        /// </summary>
        /// <param name="objGaitScanData">Metric representing single footscan</param>
        /// <param name="width">Width pixel size</param>
        /// <param name="height">Height pixel size</param>
        /// <param name="hasWhiteBackground">Use transparent frame</param>
        /// <returns>BitmapSource</returns>
        private static BitmapSource GetScanImageBytes(GaitScanMetric objGaitScanData, double width, double height, bool hasWhiteBackground)
        {
            // Builds the base heat map for one foot: MaxBuffer is rendered, on a transparent
            // background when hasWhiteBackground is true and opaque otherwise. It is then cropped
            // to the foot rectangle from SetNewRect and re-decoded through JPEG at the
            // FindGaitScanRatio size. All callers in this class pass true. A null metric, or one
            // with a null or empty COPBuffer, gives null.
            if (objGaitScanData == null || objGaitScanData.COPBuffer == null || objGaitScanData.COPBuffer.Count == 0)
                return null;

            BitmapSource source = hasWhiteBackground ? DataHandler.GetTransparentFrame(objGaitScanData.MaxBuffer.ToArray(), objGaitScanData.ScanTypeId, objGaitScanData.Divider) : DataHandler.GetFrame(objGaitScanData.MaxBuffer.ToArray(), objGaitScanData.ScanTypeId, objGaitScanData.Divider);

            if (source != null)
            {
                var rect = objGaitScanData.SetNewRect();
                Size resultSize = FindGaitScanRatio(rect, new Size(width, height));
                // Scale fixes both pixel dimensions. The result therefore has exactly the size the
                // overlay methods assume when they recompute FindGaitScanRatio from the same
                // rectangle and size.
                BitmapImage source1 = Scale(ConvertImageToByte(CropBitmap(source, rect)), (int)resultSize.Width, (int)resultSize.Height);
                return source1;
            }
            else
                return null;
        }

        /// <summary>
        /// Method that provides scan image with details regarding zone in it (in memory operation)
        /// </summary>
        /// <param name="objGaitScanData">Metric representing single footscan</param>
        /// <param name="size">Width/height pixel size</param>
        /// <returns>BitmapSource</returns>
        private static BitmapSource GetZoneImages(GaitScanMetric objGaitScanData, Size size)
        {
            // Renders the zone map from ZoneBuffer with white as the colour argument, crops it to
            // the same foot rectangle as the base image, and stretches it with per-axis factors.
            // That makes it the same size as the base image from GetScanImageBytes. It is gated on
            // COPBuffer like the other per-foot images.
            if (objGaitScanData == null || objGaitScanData.COPBuffer == null || objGaitScanData.COPBuffer.Count == 0)
                return null;

            BitmapSource source = DataHandler.GetZones(objGaitScanData.ZoneBuffer, null, System.Windows.Media.Colors.White);
            if (source != null)
            {
                var rect = objGaitScanData.SetNewRect();
                BitmapSource source1 = CropBitmap(source, rect);
                var size1 = FindGaitScanRatio(rect, size);
                // The factors are output size divided by rectangle size. A 40 x 80 rectangle
                // fitted to 150 x 300 gives 3.75 on each axis, so the 40 x 80 crop becomes 150 x
                // 300.
                double scaleX = (double)(size1.Width / rect.Width);
                double scaleY = (double)(size1.Height / rect.Height);
                return new TransformedBitmap(source1, new ScaleTransform(scaleX, scaleY));
            }
            else
                return null;
        }

        /// <summary>
        /// Method that provides scan image with details regarding pain/callus in it (in memory operation)
        /// </summary>
        /// <param name="source">Background image</param>
        /// <param name="objGaitScanData">Metric representing single footscan</param>
        /// <param name="size">Width/height pixel size</param>
        /// <returns>BitmapSource</returns>
        private static BitmapSource GetPainCallusImages(BitmapSource source, GaitScanMetric objGaitScanData, Size size)
        {
            // Lays pain and callus markers over a background image and returns the flattened
            // result. Positions come in plate units and are converted with the same factors the
            // base image was sized with. Pain markers are 32 x 32 icons picked by the pain value,
            // while callus markers use one icon sized by the height factor.
            if (source == null || objGaitScanData == null)
                return null;

            // create sources to display resources
            ImageSource callusImage = CreateImage(@"pack://application:,,,/GaitPlate;component/Images/calluiseb32.png");
            DrawingGroup drawingGroup = new DrawingGroup();
            ImageDrawing imageDrawing = new ImageDrawing(source, new Rect(0, 0, source.PixelWidth, source.PixelHeight));
            drawingGroup.Children.Add(imageDrawing);

            // calculate foot rectangle and conversion factors
            var rect = objGaitScanData.SetNewRect();
            Size result = FindGaitScanRatio(rect, size);
            // For example, a 40 x 80 foot rectangle fitted to 150 x 300 gives a factor of 3.75 on
            // both axes.
            Size conversionFactor = new Size() { Height = (float)result.Height / rect.Height, Width = (float)result.Width / rect.Width };

            // get positions and values of pains
            List<Point> listPainPositions;
            List<int> listPainValues;
            List<Point> listCallusPositions;
            List<int> listCallusValues;
            bool isCalculated;
            // isCalculated is overwritten by the second call. Only the null tests on the lists
            // decide what gets drawn.
            GetPains(objGaitScanData.Pain, out listPainPositions, out listPainValues, out isCalculated);
            GetPains(objGaitScanData.Callus, out listCallusPositions, out listCallusValues, out isCalculated);

            // add pain images
            if (listPainPositions != null)
            {
                for (int row = 0; row < listPainPositions.Count; row++)
                {
                    // A pain point at (20, 30) with factors of 3.75 is drawn from (56.25, 93.75).
                    // The icon name appends the pain value with invariant culture, so a value of 3
                    // loads painb32_3.png, whatever the current culture.
                    double x = (listPainPositions[row].X - 5) * conversionFactor.Width; // -5px offset for arbitrary reason
                    double y = (listPainPositions[row].Y - 5) * conversionFactor.Height; // -5px offset for arbitrary reason
                    string fileName = @"pack://application:,,,/GaitPlate;component/Images/painb32_" + listPainValues[row].ToString(CultureInfo.InvariantCulture) + ".png";
                    drawingGroup.Children.Add(new ImageDrawing(CreateImage(fileName), new Rect(x, y, 32, 32)));
                }
            }

            // add callus images
            if (listCallusPositions != null)
            {
                foreach (Point position in listCallusPositions)
                {
                    double x = (position.X - 5) * conversionFactor.Width;  // -5px offset for arbitrary reason
                    double y = (position.Y - 5) * conversionFactor.Height; // -5px offset for arbitrary reason
                    // Both sides of the callus icon use the height factor: 10 × 3.75 gives a 37.5
                    // px square.
                    drawingGroup.Children.Add(new ImageDrawing(callusImage, new Rect(x, y, 10 * conversionFactor.Height, 10 * conversionFactor.Height)));
                }
            }

            // back to base image
            Image image = new Image() { Source = new DrawingImage(drawingGroup) };

            // Since the positions are the center of the pain/callus image, x and y have been decreased by 5 as to
            // place the icon where we want it.  32 pixels is the GaitScan X/Y pixel size.  However, if the standard scan pixel
            // size is ever changed, this method will need to be redone.

            return ConvertImageToBitmapsource(image);
        }

        /// <summary>
        /// Method that provides static scan image together with COP line, aid lines and load percentages on it (in memory operation)
        /// </summary>
        /// <param name="source">Background image</param>
        /// <param name="objGaitScanData">Metric representing single footscan</param>
        /// <returns>BitmapSource</returns>
        private static BitmapSource GetStaticScanImagesWGL(BitmapSource source, GaitScanMetric objGaitScanData)
        {
            // Decorates the enlarged static-scan image with three things: the COP line, dashed aid
            // lines crossing at the mean COP point, and eight load-percentage labels from
            // QuadrantsLoadDistribution. The COP line is drawn with a fixed scale of 2 and no
            // offset, matching the doubling done in GetStaticScanImage.
            if (source == null || objGaitScanData == null)
                return null;

            const double penThickness = 1.0;
            // Despite its name, this pen strokes in black; it outlines the white-filled quadrant
            // labels.
            Pen whitePen = new Pen(Brushes.Black, penThickness);
            Pen redPen = new Pen(Brushes.Red, penThickness);
            DrawingGroup drawingGroup = new DrawingGroup();
            var imageDrawing = new ImageDrawing(source, new Rect(0, 0, source.PixelWidth, source.PixelHeight));
            drawingGroup.Children.Add(imageDrawing);

            // Add COP points
            GeometryDrawing pathGeometryDrawing = new GeometryDrawing() { Pen = new Pen(Brushes.Black, 3.0) };
            Geometry lineCOP = DataHandler.GetCOPLine(objGaitScanData.COPPoints, new System.Windows.Point(0, 0), new Size(2, 2), new System.Windows.Point(0, 0), new Size(source.PixelWidth, source.PixelHeight));
            pathGeometryDrawing.Geometry = lineCOP;
            drawingGroup.Children.Add(pathGeometryDrawing);

            // Add aid lines
            Point p = GetAveragePoint(objGaitScanData.COPPoints);
            // The height factor is built from PixelWidth and the width factor from PixelHeight,
            // each divided by 324. On a 648 x 648 image both factors are 2, so a mean COP of (50,
            // 80) puts the crossing at (100, 160).
            Size scale = new Size() { Height = (double)(source.PixelWidth / 324.0F), Width = (double)(source.PixelHeight / 324.0F) };
            Point aveCop = new Point(p.X * scale.Width, p.Y * scale.Height);
            StreamGeometry lineGeometry = new StreamGeometry();
            using (StreamGeometryContext ctx = lineGeometry.Open())
            {
                // Two open figures form a horizontal line across the full width at the mean Y and
                // a vertical line down the full height at the mean X. They are filled with a
                // transparent brush, so only the dashed gray strokes show.
                ctx.BeginFigure(new Point(0, aveCop.Y), true /* is filled */, false /* is closed */);
                ctx.LineTo(new Point(source.PixelWidth, aveCop.Y), true /* is stroked */, true /* is smooth join */);

                ctx.BeginFigure(new Point(aveCop.X, 0), true /* is filled */, false /* is closed */);
                ctx.LineTo(new Point(aveCop.X, source.PixelHeight), true /* is stroked */, true /* is smooth join */);
            }
            Pen aidlinePen = new Pen(Brushes.Gray, 1) { DashStyle = DashStyles.Dash };
            drawingGroup.Children.Add(new GeometryDrawing(Brushes.Transparent, aidlinePen, lineGeometry));

            // Add quadrant percentages
            string quanLT = string.Format("{0:0.00}", objGaitScanData.QuadrantsLoadDistribution[0]);
            string quanRT = string.Format("{0:0.00}", objGaitScanData.QuadrantsLoadDistribution[1]);
            string quanLB = string.Format("{0:0.00}", objGaitScanData.QuadrantsLoadDistribution[2]);
            string quanRB = string.Format("{0:0.00}", objGaitScanData.QuadrantsLoadDistribution[3]);
            string leftFoot = string.Format("{0:0.00}", (objGaitScanData.QuadrantsLoadDistribution[2] + objGaitScanData.QuadrantsLoadDistribution[3]));
            string rightFoot = string.Format("{0:0.00}", (objGaitScanData.QuadrantsLoadDistribution[0] + objGaitScanData.QuadrantsLoadDistribution[1]));
            string footTopToBottom = string.Format("{0:0.00}", (objGaitScanData.QuadrantsLoadDistribution[1] + objGaitScanData.QuadrantsLoadDistribution[3])); // top to bottom
            string footleftToRight = string.Format("{0:0.00}", (objGaitScanData.QuadrantsLoadDistribution[0] + objGaitScanData.QuadrantsLoadDistribution[2])); // left to right

            // Bottom right
            Geometry lineRB = DataHandler.DrawGeometryText(Brushes.Black, 12.0, new Size(source.Width, source.Height),
                quanLT + "%", "Verdana", new Point((double)source.PixelWidth - 60, (double)source.PixelHeight - 25));
            // Each label is converted to geometry, filled white and outlined with the pen. Index 0
            // goes to bottom right, index 2 to bottom left, index 1 to top right and index 3 to
            // top left, each inset 10 px from the sides (60 px on the right) and 25 px from the
            // bottom.
            pathGeometryDrawing = new GeometryDrawing(Brushes.White, whitePen, lineRB);
            drawingGroup.Children.Add(pathGeometryDrawing);

            // Bottom left
            Geometry lineLB = DataHandler.DrawGeometryText(Brushes.Black, 12.0, new Size(source.Width, source.Height),
                quanLB + "%", "Verdana", new Point(10.0f, (float)source.PixelHeight - 25));
            pathGeometryDrawing = new GeometryDrawing(Brushes.White, whitePen, lineLB);
            drawingGroup.Children.Add(pathGeometryDrawing);

            // Top right
            Geometry lineRT = DataHandler.DrawGeometryText(Brushes.Black, 12.0, new Size(source.Width, source.Height),
                quanRT + "%", "Verdana", new Point((double)source.PixelWidth - 60, 10));
            pathGeometryDrawing = new GeometryDrawing(Brushes.White, whitePen, lineRT);
            drawingGroup.Children.Add(pathGeometryDrawing);

            // Top left
            Geometry lineLT = DataHandler.DrawGeometryText(Brushes.Black, 12.0, new Size(source.Width, source.Height),
                quanRB + "%", "Verdana", new Point(10, 10));
            pathGeometryDrawing = new GeometryDrawing(Brushes.White, whitePen, lineLT);
            drawingGroup.Children.Add(pathGeometryDrawing);

            // Left foot (red)
            Geometry lineLeft = DataHandler.DrawGeometryText(Brushes.Red, 12.0, new Size(source.Width, source.Height),
                "L " + leftFoot + "%", "Verdana", new Point(10.0f, (double)(source.PixelHeight / 2)));
            // The L and R totals sit at half the pixel height (integer division), 10 px from the
            // left and 70 px from the right edge. FF and RF sit 25 px left of the centre line, at
            // the top and bottom.
            pathGeometryDrawing = new GeometryDrawing(Brushes.White, redPen, lineLeft);
            drawingGroup.Children.Add(pathGeometryDrawing);

            // Right foot (red)
            Geometry lineRight = DataHandler.DrawGeometryText(Brushes.Red, 12.0, new Size(source.Width, source.Height),
                "R " + rightFoot + "%", "Verdana", new Point((double)source.PixelWidth - 70, (double)(source.PixelHeight / 2)));
            pathGeometryDrawing = new GeometryDrawing(Brushes.White, redPen, lineRight);
            drawingGroup.Children.Add(pathGeometryDrawing);

            // Foot top to bottom (red)
            Geometry lineFootTB = DataHandler.DrawGeometryText(Brushes.Red, 12.0, new Size(source.Width, source.Height),
                "FF " + footTopToBottom + "%", "Verdana", new Point((double)(source.PixelWidth / 2 - 25), 10));
            pathGeometryDrawing = new GeometryDrawing(Brushes.White, redPen, lineFootTB);
            drawingGroup.Children.Add(pathGeometryDrawing);

            // Foot left to right (red)
            Geometry lineFootLR = DataHandler.DrawGeometryText(Brushes.Red, 12.0, new Size(source.Width, source.Height),
                "RF " + footleftToRight + "%", "Verdana", new Point((double)(source.PixelWidth / 2 - 25), (double)source.PixelHeight - 25));
            pathGeometryDrawing = new GeometryDrawing(Brushes.White, redPen, lineFootLR);
            drawingGroup.Children.Add(pathGeometryDrawing);

            BitmapSource source1 = ConvertImageToBitmapsource(new Image() { Source = new DrawingImage(drawingGroup) });
            return source1;
        }

        #endregion

        #region Visifire Charts

        /// <summary>
        /// Builds an interactive Visifire chart with the same content as CreateChart: ten spline
        /// series with percentage time on X and percentage pressure on Y, both from 0 to 100.
        /// Static mode reads LocalPressure, and the other modes read MELRORELPressure. Animation,
        /// zooming, scrolling and the watermark are off, and every font size is optional with a
        /// default of 18.
        /// </summary>
        public static Visifire.Charts.Chart CreateLocalPressureChart(ChartMode mode, GaitScanMetric objGaitScanData, string text, double xAxisLabelsFsz = 18, double yAxisLabelsFsz = 18, double xAxisFsz = 18, double yAaxisFsz = 18, double titleFsz = 18)
        {
            int numFrames = objGaitScanData.NumberOfFrames;
            Chart chart = new Chart()
            {
                Background = Brushes.White,
                ZoomingEnabled = false,
                ScrollingEnabled = false,
                ShadowEnabled = false,
                AnimationEnabled = false,
                Watermark = false,
                Padding = new Thickness(10, 10, 10, 10),
                Margin = new Thickness(1, 1, 1, 1),
                BorderThickness = new Thickness(0, 0, 0, 0)
            };

            chart.ShowIndicator(0, 0);
            AxisLabels yAxisLabels = new AxisLabels() { FontSize = yAxisLabelsFsz, Interval = 10.0 };
            Axis yAxis = new Axis() { AxisLabels = yAxisLabels, AxisMinimum = 0, AxisMaximum = 100, Title = "% Pressure", TitleFontSize = yAaxisFsz };
            AxisLabels xAxisLabels = new AxisLabels() { FontSize = xAxisLabelsFsz, Interval = 10.0 };
            Axis xAxis = new Axis() { AxisLabels = xAxisLabels };
            xAxis.AxisLabels.Angle = 0;
            xAxis.AxisMinimum = 0;
            xAxis.AxisMaximum = 100;
            xAxis.Title = "% Time";
            xAxis.TitleFontSize = xAxisFsz;
            Title title = new Title();
            title.Text = ((mode == ChartMode.MELROREL) ? "MELROREL" : "Max") + " Pressure/Time - " + text + " Foot";
            title.FontSize = titleFsz;

            chart.AxesY.Add(yAxis);
            chart.AxesX.Add(xAxis);
            chart.Titles.Add(title);

            DataSeries[] ds = new DataSeries[10];
            for (int nzone = 0; nzone < 10; ++nzone)
            {
                ds[nzone] = new DataSeries();
                ds[nzone].RenderAs = RenderAs.Spline;
                for (int nframe = 0; nframe < numFrames; ++nframe)
                {
                    // XValue rescales the frame index to 0 to 100 % of the recording. For example,
                    // with 51 frames, frame 25 maps to 2500 / 50 = 50.
                    var dataPoint = new DataPoint()
                    {
                        XValue = (double)((double)(nframe * 100) / (double)(numFrames - 1)),
                        YValue = (double)((mode == ChartMode.Static) ? objGaitScanData.LocalPressure[nzone][nframe] : objGaitScanData.MELRORELPressure[nzone][nframe]),
                        MarkerEnabled = false
                    };
                    ds[nzone].ShowInLegend = false;
                    // The line style follows the same index bands as CreateChart: 0 and 1 dotted,
                    // 2 to 6 dashed, 7 to 9 solid.
                    if (nzone <= 1)
                        ds[nzone].LineStyle = LineStyles.Dotted;
                    else if (nzone >= 2 && nzone <= 6)
                        ds[nzone].LineStyle = LineStyles.Dashed;
                    else
                        ds[nzone].LineStyle = LineStyles.Solid;

                    ds[nzone].DataPoints.Add(dataPoint);
                }
                ds[nzone].LineThickness = 4.0;
                ds[nzone].ShadowEnabled = false;
                // Series names and colours come from DataHandler with the one-based zone number.
                // That GetZoneColor belongs to DataHandler, not to the private GDI+ helper in this
                // class.
                ds[nzone].Name = DataHandler.ZoneLabelBrief(nzone + 1);
                ds[nzone].Color = new SolidColorBrush(DataHandler.GetZoneColor(nzone + 1));
                chart.Series.Add(ds[nzone]);
            }

            return chart;
        }

        #endregion

        #region Export PNG charts for reports

        // Render chart to png
        private static byte[] GetChartImages(GaitScanMetric objGaitScanData, string title,
                int width, int height)
        {
            // Produces the PNG chart for one foot. A null metric, or one with a null or empty
            // COPBuffer, returns null. Otherwise CreateChart is always called in MELROREL mode, so
            // MELRORELPressure is what gets plotted.
            if(objGaitScanData == null)
                return null;            

            if (objGaitScanData.COPBuffer != null && objGaitScanData.COPBuffer.Count > 0)
            {
                return CreateChart(ChartMode.MELROREL, objGaitScanData, title, width, height);
            }

            return null;
        }

        // Export chart to PNG
        private static byte[] ExportToPng(Visifire.Charts.Chart chart, int width, int height)
        {
            //Save original chart layout before making changes
            System.Windows.Media.Transform OriginalLayoutTransform = chart.LayoutTransform;
            //Update layout transform so that chart is always exported with same dimension
            chart.LayoutTransform = null;

            // Renders a Visifire chart to PNG bytes at width x height and 96 DPI. The chart's
            // LayoutTransform is cleared during the render so that any on-screen scaling does not
            // change the exported pixels, and it is put back afterwards.
            byte[] retVal;
            // Render chart as Bitmap
            RenderTargetBitmap bmp = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(chart);

            // Save bitmap as a png file
            using (MemoryStream stream = new MemoryStream())
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bmp));
                encoder.Save(stream);
                retVal = stream.ToArray();
            }
            //Restore original layout
            chart.LayoutTransform = OriginalLayoutTransform;
            return retVal;
        }

        #endregion

        #region GetGaitScanCharts

        /// <summary>
        /// Builds an image set holding only the scan id and the two 800 x 400 chart images. Each
        /// side is attempted separately, so an exception on the left is reported and the right is
        /// still produced. A null onException is replaced by a no-op, so a failure then leaves the
        /// chart null without any signal.
        /// </summary>
        public static GaitScanImageSet GetGaitScanCharts(GaitScanMetric leftGaitScanData, GaitScanMetric rightGaitScanData,
                string scanId, Action<Exception> onException)
        {
            GaitScanImageSet scanImageSet = new GaitScanImageSet() { ScanId = scanId };

            if (onException == null) onException = (ex) => { };

            try
            {
                scanImageSet.LeftChartImage = GetChartImages(leftGaitScanData, "Left", 800, 400);
            }
            catch (Exception err)
            {
                onException(err);
            }

            try
            {
                scanImageSet.RightChartImage = GetChartImages(rightGaitScanData, "Right", 800, 400);
            }
            catch (Exception err)
            {
                onException(err);
            }

            return scanImageSet;
        }

        #endregion

        #region GetGaitScanImages

        /// <summary>
        /// Runs the full image pipeline on the calling thread: for each foot, the base map and its
        /// four overlay variants, then the static scan, then the charts if requested. The steps
        /// create WPF Image elements, which need an STA thread, so callers on any other thread get
        /// the failing steps reported through onException. Properties whose step fails or is
        /// skipped stay null.
        /// </summary>
        public static GaitScanImageSet GetGaitScanImagesMta(GaitScanMetric leftGaitScanData, GaitScanMetric rightGaitScanData, GaitScanMetric staticGaitScanData,
        string scanId, Action<Exception> onException, double fixedWidth, double fixedHeight, GaitAnalyzerModeEnum analyzerMode, bool generateCharts = true)
        {
            {
                GaitScanImageSet scanImageSet = new GaitScanImageSet() { ScanId = scanId };
                BitmapSource convertedLeftIMG = null;
                BitmapSource convertedRightIMG = null;
                Size pixcelLeft = new Size();
                Size pixcelRight = new Size();


                if (onException == null) onException = (ex) => { };

                if (leftGaitScanData != null)
                {
                    try
                    {
                        // A fixed size is used only when fixedWidth × fixedHeight is positive. For
                        // example, 0 x 400 gives a product of 0, so the foot's own pixel size from
                        // DataHandler.GetPixcelFootSize is used instead. The same size object is
                        // then passed to every overlay, so that they all match the base image.
                        pixcelLeft = ((fixedWidth * fixedHeight) > 0) ? new Size(fixedWidth, fixedHeight) : DataHandler.GetPixcelFootSize(leftGaitScanData);
                        convertedLeftIMG = GetScanImageBytes(leftGaitScanData, pixcelLeft.Width, pixcelLeft.Height, true);
                    }
                    catch (Exception err)
                    {
                        onException(err);
                    }

                    // Every overlay is drawn on the base image. If it is null, because the metric
                    // had no COP data or rendering threw, all five left-side images are skipped.
                    if (convertedLeftIMG != null)
                    {
                        try
                        {
                            scanImageSet.LeftImage = ConvertImageToByte(convertedLeftIMG);
                        }
                        catch (Exception err)
                        {
                            onException(err);
                        }

                        try
                        {
                            // The overlays take the decoded base bitmap, not the JPEG bytes stored
                            // in LeftImage, so each overlay is encoded to JPEG only once.
                            BitmapSource source = GetScanImagesWGL(convertedLeftIMG, leftGaitScanData, pixcelLeft);
                            scanImageSet.LeftImageWGL = ConvertImageToByte(source);
                        }
                        catch (Exception err)
                        {
                            onException(err);
                        }

                        try
                        {
                            scanImageSet.LeftZoneImage = ConvertImageToByte(GetZoneImages(leftGaitScanData, pixcelLeft));
                        }
                        catch (Exception err)
                        {
                            onException(err);
                        }

                        try
                        {
                            scanImageSet.LeftImageWGA = ConvertImageToByte(GetScanImagesWGA(convertedLeftIMG, leftGaitScanData, LeftOrRight.Left, pixcelLeft));
                        }
                        catch (Exception err)
                        {
                            onException(err);
                        }

                        //GetPain/Callus position image and value
                        try
                        {
                            // LeftImageAll is the COP line drawn over the pain and callus
                            // composite. Both properties therefore come from one step, and an
                            // exception in either leaves both unset.
                            BitmapSource source = GetPainCallusImages(convertedLeftIMG, leftGaitScanData, pixcelLeft);
                            scanImageSet.LeftImageWPC = ConvertImageToByte(source);
                            scanImageSet.LeftImageAll = ConvertImageToByte(GetScanImagesWGL(source, leftGaitScanData, pixcelLeft));
                        }
                        catch (Exception err)
                        {
                            onException(err);
                        }
                    }
                }

                if (rightGaitScanData != null)
                {
                    try
                    {
                        // The right side follows the same sizing rule and step order as the left,
                        // with its own size so that a foot-specific size can differ between sides.
                        pixcelRight = ((fixedWidth * fixedHeight) > 0) ? new Size(fixedWidth, fixedHeight) : DataHandler.GetPixcelFootSize(rightGaitScanData);
                        convertedRightIMG = GetScanImageBytes(rightGaitScanData, pixcelRight.Width, pixcelRight.Height, true);
                    }
                    catch (Exception err)
                    {
                        onException(err);
                    }

                    if (convertedRightIMG != null)
                    {
                        try
                        {
                            scanImageSet.RightImage = ConvertImageToByte(convertedRightIMG);
                        }
                        catch (Exception err)
                        {
                            onException(err);
                        }

                        try
                        {
                            scanImageSet.RightImageWGL = ConvertImageToByte(GetScanImagesWGL(convertedRightIMG, rightGaitScanData, pixcelRight));
                        }
                        catch (Exception err)
                        {
                            onException(err);
                        }

                        try
                        {
                            scanImageSet.RightZoneImage = ConvertImageToByte(GetZoneImages(rightGaitScanData, pixcelRight));
                        }
                        catch (Exception err)
                        {
                            onException(err);
                        }

                        // Pauses the thread for 2 ms between the zone step and the gait-analysis
                        // step. This happens only on the right side.
                        System.Threading.Thread.Sleep(2);
                        try
                        {
                            scanImageSet.RightImageWGA = ConvertImageToByte(GetScanImagesWGA(convertedRightIMG, rightGaitScanData, LeftOrRight.Right, pixcelRight));
                        }
                        catch (Exception err)
                        {
                            onException(err);
                        }

                        //GetPain/Callus position image and value
                        try
                        {
                            BitmapSource source = GetPainCallusImages(convertedRightIMG, rightGaitScanData, pixcelRight);
                            scanImageSet.RightImageWPC = ConvertImageToByte(source);
                            scanImageSet.RightImageAll = ConvertImageToByte(GetScanImagesWGL(source, rightGaitScanData, pixcelRight));
                        }
                        catch (Exception err)
                        {
                            onException(err);
                        }
                    }
                }

                // Static scan
                if (staticGaitScanData != null && staticGaitScanData.COPBuffer != null && staticGaitScanData.COPBuffer.Count > 0)
                {
                    try
                    {
                        // The static scan always takes its size from
                        // DataHandler.GetPixcelFootSize, ignoring fixedWidth and fixedHeight. A
                        // null source from GetStaticScanImage passes through
                        // GetStaticScanImagesWGL and ConvertImageToByte as null, leaving
                        // StaticImage null without raising anything.
                        Size pixcels = DataHandler.GetPixcelFootSize(staticGaitScanData);
                        BitmapSource source = GetStaticScanImage(staticGaitScanData, pixcels.Width, pixcels.Height, analyzerMode);
                        BitmapSource tmp = GetStaticScanImagesWGL(source, staticGaitScanData);
                        scanImageSet.StaticImage = ConvertImageToByte(tmp);
                    }
                    catch (Exception err)
                    {
                        onException(err);
                    }
                }

                // The charts use the same calls as GetGaitScanCharts, so callers that fetch charts
                // separately can pass false to avoid rendering them twice.
                if (generateCharts)
                {
                    try
                    {
                        scanImageSet.LeftChartImage = GetChartImages(leftGaitScanData, "Left", 800, 400);
                    }
                    catch (Exception err)
                    {
                        onException(err);
                    }

                    try
                    {
                        scanImageSet.RightChartImage = GetChartImages(rightGaitScanData, "Right", 800, 400);
                    }
                    catch (Exception err)
                    {
                        onException(err);
                    }
                }

                return scanImageSet;
            }
        }

        /// <summary>
        /// Runs the same steps as GetGaitScanImagesMta, in the same order, inside a new thread. The
        /// result object is created before the thread starts and is filled through the closure.
        /// </summary>
        public static GaitScanImageSet GetGaitScanImages(GaitScanMetric leftGaitScanData, GaitScanMetric rightGaitScanData, GaitScanMetric staticGaitScanData,
string scanId, Action<Exception> onException, double fixedWidth, double fixedHeight, GaitAnalyzerModeEnum analyzerMode, bool generateCharts = true)
        {
            GaitScanImageSet scanImageSet = new GaitScanImageSet() { ScanId = scanId };
            // Everything that creates WPF objects happens inside this thread body. This lets
            // callers on MTA or thread-pool threads still get images.
            Thread thread = new Thread(() =>
        {
            BitmapSource convertedLeftIMG = null;
            BitmapSource convertedRightIMG = null;
            Size pixcelLeft = new Size();
            Size pixcelRight = new Size();


            // The null check runs inside the worker. Every onException call, user-supplied or
            // no-op, therefore happens on the worker thread, not on the caller's thread.
            if (onException == null) onException = (ex) => { };

            if (leftGaitScanData != null)
            {
                try
                {
                    // Same size rule as the other method: a positive fixedWidth × fixedHeight
                    // wins, otherwise the per-foot pixel size is used.
                    pixcelLeft = ((fixedWidth * fixedHeight) > 0) ? new Size(fixedWidth, fixedHeight) : DataHandler.GetPixcelFootSize(leftGaitScanData);
                    convertedLeftIMG = GetScanImageBytes(leftGaitScanData, pixcelLeft.Width, pixcelLeft.Height, true);
                }
                catch (Exception err)
                {
                    onException(err);
                }

                // A null base image skips all overlays for this foot and leaves their properties
                // null.
                if (convertedLeftIMG != null)
                {
                    try
                    {
                        scanImageSet.LeftImage = GaitImageFunctions.ConvertImageToByte(convertedLeftIMG);
                    }
                    catch (Exception err)
                    {
                        onException(err);
                    }

                    try
                    {
                        BitmapSource source = GetScanImagesWGL(convertedLeftIMG, leftGaitScanData, pixcelLeft);
                        scanImageSet.LeftImageWGL = GaitImageFunctions.ConvertImageToByte(source);
                    }
                    catch (Exception err)
                    {
                        onException(err);
                    }

                    try
                    {
                        scanImageSet.LeftZoneImage = GaitImageFunctions.ConvertImageToByte(GetZoneImages(leftGaitScanData, pixcelLeft));
                    }
                    catch (Exception err)
                    {
                        onException(err);
                    }

                    try
                    {
                        scanImageSet.LeftImageWGA = GaitImageFunctions.ConvertImageToByte(GetScanImagesWGA(convertedLeftIMG, leftGaitScanData, LeftOrRight.Left, pixcelLeft));
                    }
                    catch (Exception err)
                    {
                        onException(err);
                    }

                    //GetPain/Callus position image and value
                    try
                    {
                        // The pain and callus composite is the background for LeftImageAll, so
                        // that image stacks icons and COP line on the heat map.
                        BitmapSource source = GetPainCallusImages(convertedLeftIMG, leftGaitScanData, pixcelLeft);
                        scanImageSet.LeftImageWPC = GaitImageFunctions.ConvertImageToByte(source);
                        scanImageSet.LeftImageAll = GaitImageFunctions.ConvertImageToByte(GetScanImagesWGL(source, leftGaitScanData, pixcelLeft));
                    }
                    catch (Exception err)
                    {
                        onException(err);
                    }
                }
            }

            if (rightGaitScanData != null)
            {
                try
                {
                    pixcelRight = ((fixedWidth * fixedHeight) > 0) ? new Size(fixedWidth, fixedHeight) : DataHandler.GetPixcelFootSize(rightGaitScanData);
                    convertedRightIMG = GetScanImageBytes(rightGaitScanData, pixcelRight.Width, pixcelRight.Height, true);
                }
                catch (Exception err)
                {
                    onException(err);
                }

                if (convertedRightIMG != null)
                {
                    try
                    {
                        scanImageSet.RightImage = GaitImageFunctions.ConvertImageToByte(convertedRightIMG);
                    }
                    catch (Exception err)
                    {
                        onException(err);
                    }

                    try
                    {
                        scanImageSet.RightImageWGL = GaitImageFunctions.ConvertImageToByte(GetScanImagesWGL(convertedRightIMG, rightGaitScanData, pixcelRight));
                    }
                    catch (Exception err)
                    {
                        onException(err);
                    }

                    try
                    {
                        scanImageSet.RightZoneImage = GaitImageFunctions.ConvertImageToByte(GetZoneImages(rightGaitScanData, pixcelRight));
                    }
                    catch (Exception err)
                    {
                        onException(err);
                    }

                    try
                    {
                        scanImageSet.RightImageWGA = GaitImageFunctions.ConvertImageToByte(GetScanImagesWGA(convertedRightIMG, rightGaitScanData, LeftOrRight.Right, pixcelRight));
                    }
                    catch (Exception err)
                    {
                        onException(err);
                    }

                    //GetPain/Callus position image and value
                    try
                    {
                        // As on the left, the WPC image and the combined image share one try block
                        // and succeed or fail together.
                        BitmapSource source = GetPainCallusImages(convertedRightIMG, rightGaitScanData, pixcelRight);
                        scanImageSet.RightImageWPC = GaitImageFunctions.ConvertImageToByte(source);
                        scanImageSet.RightImageAll = GaitImageFunctions.ConvertImageToByte(GetScanImagesWGL(source, rightGaitScanData, pixcelRight));
                    }
                    catch (Exception err)
                    {
                        onException(err);
                    }
                }
            }

            // Static scan
            if (staticGaitScanData != null && staticGaitScanData.COPBuffer != null && staticGaitScanData.COPBuffer.Count > 0)
            {
                try
                {
                    // The static image ignores the fixed size here as well, and is enlarged to
                    // twice the rendered frame by GetStaticScanImage.
                    Size pixcels = DataHandler.GetPixcelFootSize(staticGaitScanData);
                    BitmapSource source = GetStaticScanImage(staticGaitScanData, pixcels.Width, pixcels.Height, analyzerMode);
                    BitmapSource tmp = GetStaticScanImagesWGL(source, staticGaitScanData);
                    scanImageSet.StaticImage = GaitImageFunctions.ConvertImageToByte(tmp);
                }
                catch (Exception err)
                {
                    onException(err);
                }
            }

            // Chart failures are reported separately for each side, and they never affect the
            // images already stored.
            if (generateCharts)
            {
                try
                {
                    scanImageSet.LeftChartImage = GetChartImages(leftGaitScanData, "Left", 800, 400);
                }
                catch (Exception err)
                {
                    onException(err);
                }

                try
                {
                    scanImageSet.RightChartImage = GetChartImages(rightGaitScanData, "Right", 800, 400);
                }
                catch (Exception err)
                {
                    onException(err);
                }
            }
        });
            // The apartment state can only be set before Start, and STA is what the WPF Image
            // elements and bitmaps created inside need.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Join blocks the caller until every step has finished. That guarantees all properties
            // have been written before the set is returned.
            thread.Join();
            return scanImageSet;
        }
        #endregion
    }
}
