/*
 * Turns pressure-plate and flatbed scan data into report bitmaps and stores them as byte arrays on
 * a ScanImage record. GetScanImages and GetActualScanImages build the base images. The overlay
 * methods then wrap a source bitmap in a DrawingGroup, add vector or icon layers on top, and
 * flatten the group through ConvertImageToBitmapsource. Overlay coordinates are scaled with the
 * same crop rectangle and 300x450 fit that the base images use, so layers line up only when the
 * source was built for that target. SaveGaitScanImages and SaveFlatbedScanImages build base images
 * first, feed them into the overlays, convert each result to bytes, then call Remove followed by
 * Add on the record.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using welvario.logger;
using Data;
using Data.Enum;
using Facade;
using TeltaTec.Resources;
using Visifire.Charts;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Pen = System.Windows.Media.Pen;
using Brushes = System.Windows.Media.Brushes;

namespace OBDAVIO.Functions
{
    public static class ScanImageFunctions
    {
        /// <summary>
        /// Flattens an Image's Source into a RenderTargetBitmap at 96 DPI. At that DPI one
        /// device-independent unit is one pixel, so the bitmap has the drawing's size. A null image
        /// yields null. An image whose Source is null throws when its Width is read, so callers
        /// must set Source first.
        /// </summary>
        public static BitmapSource ConvertImageToBitmapsource(Image image)
        {
            if (image == null) return null;
            RenderTargetBitmap bmp;

            var v = new DrawingVisual();
            var drawingContext = v.RenderOpen();
            drawingContext.DrawImage(image.Source, new Rect(0, 0, image.Source.Width, image.Source.Height));
            drawingContext.Close();

            // The Source width and height are doubles and the casts truncate them, so a 300.7-wide
            // drawing becomes a 300-pixel-wide bitmap and the fractional edge is cut off.
            bmp = new RenderTargetBitmap((int)image.Source.Width, (int)image.Source.Height, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(v);
            // The Image element itself is rendered onto the same bitmap after the drawing visual,
            // so anything it paints lands on top.
            bmp.Render(image);
            return bmp;
        }

        /// <summary>
        /// Overlays the path built from COPPoints, drawn with a black 3-unit pen, on the given
        /// source. The scale is cells-to-pixels: the size returned by FindGaitScanReatio for the
        /// crop rectangle and a 300x450 box, divided by the rectangle's cell size. If that call
        /// returns 225x450 for a 60x120 rectangle, both factors are 3.75. Returns null when either
        /// argument is null.
        /// </summary>
        public static BitmapSource GetScanImagesWGL(BitmapSource source, GaitScanData objGaitScanData)
        {
            if (source == null || objGaitScanData == null)
                return null;
            DrawingGroup drawingGroup = new DrawingGroup();

            GeometryDrawing dRGLine = new GeometryDrawing();
            dRGLine.Pen = new Pen(System.Windows.Media.Brushes.Black, 3);

            // SetNewRect supplies the crop rectangle in sensor cells. Its X and Y are passed below
            // as the origin offset, so the line is placed relative to the same crop that
            // GetScanImages applies.
            Int32Rect rect = objGaitScanData.SetNewRect();
            Size size = Helper.FindGaitScanReatio(rect, new Size(300, 450));

            Size size1 = new Size();
            // The float operand divided by an int rectangle dimension gives float division. A
            // zero-width or zero-height rectangle therefore produces Infinity rather than
            // throwing.
            size1.Height = (float)size.Height / rect.Height;
            size1.Width = (float)size.Width / rect.Width;

            Geometry gl = DataHandler.GetCOPLine(objGaitScanData.COPPoints, new Point(rect.X, rect.Y), size1, new Point(0, 0), size);
            dRGLine.Geometry = gl;

            // The source is placed at its pixel size and added before the line, so the line paints
            // above it. The overlay only matches when the source came from the same 300x450 fit.
            ImageDrawing imageSource = new ImageDrawing(source, new Rect(0, 0, source.PixelWidth, source.PixelHeight));
            drawingGroup.Children.Add(imageSource);
            drawingGroup.Children.Add(dRGLine);
            Image image = new Image();
            image.Source = new DrawingImage(drawingGroup);
            return ConvertImageToBitmapsource(image);
        }

        /// <summary>
        /// Same layering and scaling as GetScanImagesWGL, but the geometry comes from
        /// GetGaitAnalysis with the foot side and the index range from 10 to the last COP point. A
        /// null COPPoints list throws when Count is read, before GetGaitAnalysis runs.
        /// </summary>
        public static BitmapSource GetScanImagesWGA(BitmapSource source, GaitScanData objGaitScanData, LeftOrRight currentLeftOrRight)
        {
            if (source == null || objGaitScanData == null)
                return null;
            DrawingGroup drawingGroup = new DrawingGroup();

            GeometryDrawing dRGLine = new GeometryDrawing();
            dRGLine.Pen = new Pen(System.Windows.Media.Brushes.Black, 3);

            Int32Rect rect = objGaitScanData.SetNewRect();
            Size size = Helper.FindGaitScanReatio(rect, new Size(300, 450));

            Size size1 = new Size();
            size1.Height = (float)size.Height / rect.Height;
            size1.Width = (float)size.Width / rect.Width;

            Geometry gl = DataHandler.GetGaitAnalysis(objGaitScanData.COPPoints, new Point(rect.X, rect.Y), size1, new Point(0, 0),
                size, currentLeftOrRight, 10, objGaitScanData.COPPoints.Count - 1);
            dRGLine.Geometry = gl;

            ImageDrawing imageSource = new ImageDrawing(source, new Rect(0, 0, source.PixelWidth, source.PixelHeight));
            drawingGroup.Children.Add(imageSource);
            drawingGroup.Children.Add(dRGLine);
            Image image = new Image();
            image.Source = new DrawingImage(drawingGroup);
            return ConvertImageToBitmapsource(image);
        }

        /// <summary>
        /// Builds the base pressure image from MaxBuffer. It returns null for null data, for a null
        /// or empty COPBuffer, or when frame creation returns null. Static mode rotates the frame
        /// and fits it to the plate proportions. Every other mode crops to SetNewRect and scales to
        /// fit the requested size.
        /// </summary>
        public static BitmapSource GetScanImages(GaitScanData objGaitScanData, double width, double height, bool hasWhiteBackground, DirectionMode mode)
        {
            if (objGaitScanData == null)
                return null;
            Int32Rect rectCrop = new Int32Rect();
            if (objGaitScanData != null)
            {
                if (objGaitScanData.COPBuffer != null && objGaitScanData.COPBuffer.Count > 0)
                {
                    BitmapSource source;
                    if (mode == DirectionMode.Static)
                    {
                        // hasWhiteBackground selects GetTransparentFrame. Otherwise GetFrame is
                        // called with a trailing 0. Both receive the MaxBuffer frame rotated 90
                        // degrees counter-clockwise.
                        if (hasWhiteBackground)
                            source = DataHandler.GetTransparentFrame(DataHandler.Rotate90CCW(objGaitScanData.MaxBuffer.ToArray()), objGaitScanData.ScanTypeId, objGaitScanData.Divider);
                        else
                            source = DataHandler.GetFrame(DataHandler.Rotate90CCW(objGaitScanData.MaxBuffer.ToArray()), objGaitScanData.ScanTypeId, objGaitScanData.Divider, 0);
                        if (source != null)
                        {
                            // The target ratio is width/height, while the plate ratio is plate
                            // height over plate width, because the frame was rotated. For an
                            // 800x600 target the ratio is 1.333. A plate ratio of 1.2 takes the
                            // else branch: height 600 and width 720. A plate ratio of 2 takes the
                            // first branch: width 800 and height 400.
                            double ratio = width / height;
                            double plateRatio = TcsConstants.RealPlateSize.Height / TcsConstants.RealPlateSize.Width;
                            Size size = new Size();
                            if (plateRatio > ratio)
                            {
                                size.Width = width;
                                size.Height = size.Width / plateRatio;
                            }
                            else
                            {
                                size.Height = height;
                                size.Width = size.Height * plateRatio;
                            }

                            // These clamps keep the fitted size within the requested width and
                            // height, whichever branch produced it.
                            if (size.Width > width)
                                size.Width = width;
                            if (size.Height > height)
                                size.Height = height;
                            // The crop starts one pixel in from the top-left and is one pixel
                            // shorter in each direction. A fitted 720x600 becomes the rectangle
                            // (1, 1, 719, 599). The rectangle is in the frame's pixel units, so
                            // the frame must be at least that large.
                            rectCrop = new Int32Rect(1, 1, (int)size.Width - 1, (int)size.Height - 1);
                            BitmapSource newbp = DataHandler.CropBitmap(source, rectCrop);
                           
                            // The static result is doubled in both axes whatever the target size,
                            // so 719x599 becomes 1438x1198. GetStaticScanImagesWGL draws its fixed
                            // scale-2 COP line on this doubled image.
                            return new TransformedBitmap(newbp, new ScaleTransform(2,2));

                        }

                    }
                    else
                    {
                        // Non-static modes use MaxBuffer unrotated, matching the crop rectangle
                        // that SetNewRect gives in the same orientation.
                        if (hasWhiteBackground)
                            source = DataHandler.GetTransparentFrame(objGaitScanData.MaxBuffer.ToArray(), objGaitScanData.ScanTypeId, objGaitScanData.Divider);
                        else
                            source = DataHandler.GetFrame(objGaitScanData.MaxBuffer.ToArray(), objGaitScanData.ScanTypeId, objGaitScanData.Divider, 0);
                        if (source != null)
                        {
                            rectCrop = objGaitScanData.SetNewRect();
                            BitmapSource newbp = DataHandler.CropBitmap(source, rectCrop);

                            // The cropped region is stretched to the size FindGaitScanReatio
                            // returns. For a 60x120-cell crop and a returned 225x450, scaleX and
                            // scaleY are both 3.75. The overlay methods rebuild exactly this
                            // factor for a 300x450 target.
                            Size size = Helper.FindGaitScanReatio(rectCrop, new Size(width, height));

                            double scaleX = size.Width / (float)rectCrop.Width;
                            double scaleY = size.Height / (float)rectCrop.Height;
                            return new TransformedBitmap(newbp, new ScaleTransform(scaleX, scaleY));
                        }
                    }
                   
                }
            }
            return null;
        }

        /// <summary>
        /// Whitens the background of ColoredBitmapSource and scales the whole bitmap, without
        /// cropping. The scale factors are computed from OriginalBitmapSource's pixel size, so the
        /// colored and original bitmaps need the same dimensions for the result to reach the fitted
        /// size.
        /// </summary>
        public static BitmapSource GetScanImages(FlatbedData objFlatbedData, double width, double height, bool hasWhiteBackground)
        {
            BitmapSource source = BitmapHelper.WhiteBackgroundBitmap(objFlatbedData.ColoredBitmapSource);
            if (objFlatbedData != null)
            {
                if (source != null)
                {

                    // The rectangle covers the whole original bitmap. FindFlatbedReatio turns it
                    // into the fitted output size used for both scale factors.
                    Int32Rect rectCrop = new Int32Rect(0, 0, objFlatbedData.OriginalBitmapSource.PixelWidth, objFlatbedData.OriginalBitmapSource.PixelHeight);

                    Size size = Helper.FindFlatbedReatio(rectCrop, new Size(width, height));

                    double scaleX = size.Width / (float)rectCrop.Width;
                    double scaleY = size.Height / (float)rectCrop.Height;
                    return new TransformedBitmap(source, new ScaleTransform(scaleX, scaleY));


                }
            }
            return null;
        }

        /// <summary>
        /// Identical to the flatbed GetScanImages except that the whitened bitmap is
        /// OriginalBitmapSource. The result is the base image for the landmark and pain/callus
        /// overlays in SaveFlatbedScanImages.
        /// </summary>
        public static BitmapSource GetActualScanImages(FlatbedData objFlatbedData, double width, double height, bool hasWhiteBackground)
        {
            BitmapSource source = BitmapHelper.WhiteBackgroundBitmap(objFlatbedData.OriginalBitmapSource);
            if (objFlatbedData != null)
            {
                if (source != null)
                {

                    Int32Rect rectCrop = new Int32Rect(0, 0, objFlatbedData.OriginalBitmapSource.PixelWidth, objFlatbedData.OriginalBitmapSource.PixelHeight);

                    Size size = Helper.FindFlatbedReatio(rectCrop, new Size(width, height));

                    double scaleX = size.Width / (float)rectCrop.Width;
                    double scaleY = size.Height / (float)rectCrop.Height;
                    return new TransformedBitmap(source, new ScaleTransform(scaleX, scaleY));

                }
            }
            return null;
        }

        /// <summary>
        /// Draws a circle of radius 5 at each landmark, with a white fill and a black 3-unit
        /// outline, over the source. Landmark coordinates are in original-bitmap pixels and are
        /// scaled by the ratio of the 300x450 fit to the original size. For a 1200x1800 original
        /// fitted to 300x450 the factors are 0.25, so landmark (400, 800) is drawn at (100, 200).
        /// </summary>
        public static BitmapSource GetLandmarkImages(BitmapSource source, FlatbedData objFlatbedData)
        {
            DrawingGroup drawingGroup = new DrawingGroup();


            ImageDrawing imageSource = new ImageDrawing(source, new Rect(0, 0, source.PixelWidth, source.PixelHeight));
            drawingGroup.Children.Add(imageSource);

            Int32Rect rectCrop = new Int32Rect(0, 0, objFlatbedData.OriginalBitmapSource.PixelWidth, objFlatbedData.OriginalBitmapSource.PixelHeight);
            Size size = Helper.FindFlatbedReatio(rectCrop, new Size(300, 450));

            Size size1 = new Size();
            size1.Height = (float)size.Height / rectCrop.Height;
            size1.Width = (float)size.Width / rectCrop.Width;

            // When GetLandMarks returns null, no circles are added and the result is just the
            // flattened source.
            Point[] landMarks = Helper.GetLandMarks(objFlatbedData.LandMarks);

            if (landMarks != null)
            {
                for (int i = 0; i < landMarks.Length; i++)
                {
                    GeometryDrawing dRG = new GeometryDrawing();
                    dRG.Pen = new Pen(System.Windows.Media.Brushes.Black, 3);
                    dRG.Brush = System.Windows.Media.Brushes.White;
                    // The scaled coordinates assume the source was produced at the same 300x450
                    // fit, as GetActualScanImages does in SaveFlatbedScanImages.
                    double x = (landMarks[i].X) * (size1.Width);
                    double y = (landMarks[i].Y) * (size1.Height);
                    Point point = new Point(x, y);
                    Geometry circle = new EllipseGeometry(point, 5, 5);
                    dRG.Geometry = circle;
                    drawingGroup.Children.Add(dRG);
                }
            }

            Image image = new Image();
            image.Source = new DrawingImage(drawingGroup);
            return ConvertImageToBitmapsource(image);

        }

        /// <summary>
        /// Renders ZoneBuffer on a white background, then crops it to SetNewRect and scales it to
        /// the 300x450 fit, the same crop and scale as the non-static base image. It returns null
        /// under the same COPBuffer conditions as GetScanImages, even though the pixels come from
        /// ZoneBuffer.
        /// </summary>
        public static BitmapSource GetZoneImages(GaitScanData objGaitScanData)
        {
            if (objGaitScanData != null)
            {
                if (objGaitScanData.COPBuffer != null && objGaitScanData.COPBuffer.Count > 0)
                {
                    BitmapSource source = DataHandler.GetZones(objGaitScanData.ZoneBuffer, null, System.Windows.Media.Colors.White);
                    if (source != null)
                    {
                        Int32Rect rectCrop = objGaitScanData.SetNewRect();
                        BitmapSource newbp = DataHandler.CropBitmap(source, rectCrop);

                        Size size = Helper.FindGaitScanReatio(rectCrop, new Size(300, 450));

                        double scaleX = size.Width / (float)rectCrop.Width;
                        double scaleY = size.Height / (float)rectCrop.Height;
                        return new TransformedBitmap(newbp, new ScaleTransform(scaleX, scaleY));

                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Puts pain and callus icons over a gait source image. Each position is shifted back by 5
        /// cells before scaling, so the icon starts up and to the left of the point. With a factor
        /// of 3.75, point (20, 40) lands at (56.25, 131.25). Pain icons are a fixed 32x32. Callus
        /// icons are 10 cells scaled by the height factor in both directions, 37.5 at that factor,
        /// which keeps them square.
        /// </summary>
        public static BitmapSource GetPainCallusImages(BitmapSource source, GaitScanData objGaitScanData)
        {
            if (source == null || objGaitScanData == null)
                return null;
            // The callus icon is loaded once and shared by every callus drawing. Pain icons are
            // loaded per point because their file depends on the frame value.
            ImageSource callusImage = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/calluiseb32.png");
            DrawingGroup drawingGroup = new DrawingGroup();

            ImageDrawing imageSource = new ImageDrawing(source, new Rect(0, 0, source.PixelWidth, source.PixelHeight));
            drawingGroup.Children.Add(imageSource);

            Int32Rect rectCrop = objGaitScanData.SetNewRect();
            Size size = Helper.FindGaitScanReatio(rectCrop, new Size(300, 450));

            Size size1 = new Size();
            size1.Height = (float)size.Height / rectCrop.Height;
            size1.Width = (float)size.Width / rectCrop.Width;

            List<Point> painsPosision = new List<Point>();
            List<int> painsFrame = new List<int>();

            List<Point> calluPosision = new List<Point>();
            List<int> calluFrame = new List<int>();

            bool ispainvisible = false;
            // GetPains fills a position list and a frame list. Positions and frames are read by
            // the same index below, so the frame list must be at least as long as the position
            // list.
            Helper.GetPains(objGaitScanData.Pain, out painsPosision, out painsFrame, out ispainvisible);
            Helper.GetPains(objGaitScanData.Callus, out calluPosision, out calluFrame, out ispainvisible);

            if (painsPosision != null)
            {
                for (int i = 0; i < painsPosision.Count; i++)
                {
                    double x = (painsPosision[i].X - 5) * size1.Width;
                    double y = (painsPosision[i].Y - 5) * size1.Height;

                    // The frame number is formatted with the invariant culture, so the pack
                    // resource name does not change with the UI culture.
                    string fileName = "pack://application:,,,/TCS;component/Images/painb32_" + painsFrame[i].ToString(CultureInfo.InvariantCulture) + ".png";
                    ImageSource pldImage = Facade.Helper.CreateImage(fileName);
                    ImageDrawing image = new ImageDrawing(pldImage, new Rect(x, y, 32, 32));
                    drawingGroup.Children.Add(image);
                }

            }
            if (calluPosision != null)
            {
                for (int i = 0; i < calluPosision.Count; i++)
                {
                    double x = (calluPosision[i].X - 5) * size1.Width;
                    double y = (calluPosision[i].Y - 5) * size1.Height;

                    ImageDrawing image = new ImageDrawing(callusImage, new Rect(x, y, 10 * size1.Height, 10 * size1.Height));
                    drawingGroup.Children.Add(image);
                }

            }
            Image image1 = new Image();
            image1.Source = new DrawingImage(drawingGroup);
            return ConvertImageToBitmapsource(image1);
        }

        /// <summary>
        /// Flatbed variant of the pain and callus overlay. The scale comes from the original bitmap
        /// fitted to 300x450, the same as GetLandmarkImages. Both pain and callus icons are a fixed
        /// 32x32 here. Markers are kept only when y is above 0 and the icon's bottom edge stays
        /// below 450. There is no null check on the arguments.
        /// </summary>
        public static BitmapSource GetPainCallusImages(BitmapSource source, FlatbedData objFlatbedData)
        {
            ImageSource callusImage = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/calluiseb32.png");
            DrawingGroup drawingGroup = new DrawingGroup();

            ImageDrawing imageSource = new ImageDrawing(source, new Rect(0, 0, source.PixelWidth, source.PixelHeight));
            drawingGroup.Children.Add(imageSource);

            Int32Rect rectCrop = new Int32Rect(0, 0, objFlatbedData.OriginalBitmapSource.PixelWidth, objFlatbedData.OriginalBitmapSource.PixelHeight);
            Size size = Helper.FindFlatbedReatio(rectCrop, new Size(300, 450));

            Size size1 = new Size();
            size1.Height = (float)size.Height / rectCrop.Height;
            size1.Width = (float)size.Width / rectCrop.Width;

            List<Point> painsPosision = new List<Point>();
            List<int> painsFrame = new List<int>();

            List<Point> calluPosision = new List<Point>();
            List<int> calluFrame = new List<int>();

            bool ispainvisible = false;
            Helper.GetPains(objFlatbedData.Pain, out painsPosision, out painsFrame, out ispainvisible);
            Helper.GetPains(objFlatbedData.Callus, out calluPosision, out calluFrame, out ispainvisible);

            if (painsPosision != null)
            {
                for (int i = 0; i < painsPosision.Count; i++)
                {
                    double x = (painsPosision[i].X - 5) * size1.Width;
                    double y = (painsPosision[i].Y - 5) * size1.Height;

                    // A marker at y = 430 gives a bottom edge of 462 and is skipped. A marker at y
                    // = 0 is also skipped. The x coordinate is not checked.
                    if (y + 32 < 450 && y > 0)
                    {
                        string fileName = "pack://application:,,,/TCS;component/Images/painb32_" + painsFrame[i].ToString(CultureInfo.InvariantCulture) + ".png";
                        ImageSource pldImage = Facade.Helper.CreateImage(fileName);

                        ImageDrawing image = new ImageDrawing(pldImage, new Rect(x, y, 32, 32));
                        drawingGroup.Children.Add(image);

                    }
                }
            }
            if (calluPosision != null)
            {
                for (int i = 0; i < calluPosision.Count; i++)
                {
                    double x = (calluPosision[i].X - 5) * size1.Width;
                    double y = (calluPosision[i].Y - 5) * size1.Height;

                    // This is the same vertical filter as the pain loop, written as an early
                    // continue.
                    if (y + 32 >= 450 || y <= 0)
                        continue;

                    ImageDrawing image = new ImageDrawing(callusImage, new Rect(x, y, 32, 32));
                    drawingGroup.Children.Add(image);
                }
            }
            Image image1 = new Image();
            image1.Source = new DrawingImage(drawingGroup);
            return ConvertImageToBitmapsource(image1);
        }

        /// <summary>
        /// Builds the report pressure chart for the scan with the given title, then runs layout by
        /// hand. The chart is never shown in a window, so without Measure, Arrange and UpdateLayout
        /// it would have no size and RenderTargetBitmap would capture an empty element. Returns PNG
        /// bytes, or null when the data, COPBuffer or chart is missing.
        /// </summary>
        public static byte[] GetChartImages(GaitScanData objGaitScanData, string title, int width, int height)
        {
            if (objGaitScanData == null)
                return null;
            if (objGaitScanData != null)
            {
                if (objGaitScanData.COPBuffer != null && objGaitScanData.COPBuffer.Count > 0)
                {
                    VisifireChartControl visifireChartControl = new VisifireChartControl();

                    Chart chart = visifireChartControl.CreateLocalPressureChartForReport(ChartMode.Pressure, objGaitScanData,
                        title, 18, 18, 18, 18, 18);

                    if (chart != null)
                    {
                        chart.BeginInit();
                        chart.EndInit();
                        chart.Measure(new Size(width, height));
                        chart.Arrange(new Rect(0, 0, width, height));
                        chart.UpdateLayout();

                        return ExportToPng(chart, width, height);
                    }

                }

            }
            return null;



        }
        /// <summary>
        /// Renders the chart into a width x height bitmap at 96 DPI and encodes it as a
        /// single-frame PNG byte array. LayoutTransform is cleared during rendering and restored
        /// afterwards, so the capture uses untransformed layout while the chart keeps its
        /// transform.
        /// </summary>
        public static byte[] ExportToPng(Chart chart, int width, int height)
        {
            byte[] result = null;
            Transform temp = chart.LayoutTransform;
            chart.LayoutTransform = null;

            RenderTargetBitmap bmp = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(chart);


            using (MemoryStream ms = new MemoryStream())
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bmp));
                encoder.Save(ms);
                result = ms.ToArray();
            }

            chart.LayoutTransform = temp;


            return result;
        }

        /// <summary>
        /// Builds every gait report image for one scan and stores them on a single ScanImage
        /// record. Each image has its own try/catch, so a failure is logged, the matching field
        /// stays unset, and the remaining images are still attempted. Order matters: the base
        /// sources built first are reused by the line, gait-analysis and pain/callus overlays. The
        /// pain/callus results are then reused for the combined images.
        /// </summary>
        public static void SaveGaitScanImages(GaitScanData leftGaitScanData, GaitScanData rightGaitScanData,
            GaitScanData staticGaitScanData, string ScanId)
        {
            BitmapSource leftSource = null;
            BitmapSource rightSource = null;
            BitmapSource leftZoneSource = null;
            BitmapSource rightZoneSource = null;
            BitmapSource leftPainCallusSource = null;
            BitmapSource rightPainCallusSource = null;
            BitmapSource leftGaitCircleSource = null;
            BitmapSource rightGaitCircleSource = null;
            BitmapSource leftAllGaitCircleSource = null;
            BitmapSource rightAllGaitCircleSource = null;
            BitmapSource lastSource = null;

            Byte[] images = null;

            ScanImage objFile = new ScanImage();
            objFile.ScanId = ScanId;

            try
            {
                // When this step throws or returns null, leftSource stays null. The later overlays
                // that take it as their source then return null.
                leftSource = ScanImageFunctions.GetScanImages(leftGaitScanData, 300, 450, true, DirectionMode.Left);
                images = Facade.Helper.ConvertImageToByte(leftSource);
                objFile.LeftImage = images;

            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            try
            {
                rightSource = ScanImageFunctions.GetScanImages(rightGaitScanData, 300, 450, true, DirectionMode.Right);
                images = Facade.Helper.ConvertImageToByte(rightSource);
                objFile.RightImage = images;

            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            try
            {
                // The static image is made only when the static data has COP samples. It uses an
                // 800x600 fit and then GetStaticScanImagesWGL adds the crosshair and load labels.
                if (staticGaitScanData != null && staticGaitScanData.COPBuffer != null && staticGaitScanData.COPBuffer.Count > 0)
                {
                    BitmapSource source = ScanImageFunctions.GetScanImages(staticGaitScanData, 800, 600, true, DirectionMode.Static);
                    BitmapSource newSource = ScanImageFunctions.GetStaticScanImagesWGL(source, staticGaitScanData);

                    images = Facade.Helper.ConvertImageToByte(newSource);

                    objFile.StaticImage = images;
                }
            }

            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            try
            {
                lastSource = ScanImageFunctions.GetScanImagesWGL(leftSource, leftGaitScanData);
                images = Facade.Helper.ConvertImageToByte(lastSource);
                objFile.LeftImageWGL = images;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }


            try
            {
                lastSource = ScanImageFunctions.GetScanImagesWGL(rightSource, rightGaitScanData);
                images = Facade.Helper.ConvertImageToByte(lastSource);
                objFile.RightImageWGL = images;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            try
            {
                leftZoneSource = ScanImageFunctions.GetZoneImages(leftGaitScanData);
                images = Facade.Helper.ConvertImageToByte(leftZoneSource);
                objFile.LeftZoneImage = images;

            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            try
            {
                rightZoneSource = ScanImageFunctions.GetZoneImages(rightGaitScanData);
                images = Facade.Helper.ConvertImageToByte(rightZoneSource);
                objFile.RightZoneImage = images;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            try
            {
                leftPainCallusSource = ScanImageFunctions.GetPainCallusImages(leftSource, leftGaitScanData);
                images = Facade.Helper.ConvertImageToByte(leftPainCallusSource);
                objFile.LeftImageWPC = images;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            try
            {
                rightPainCallusSource = ScanImageFunctions.GetPainCallusImages(rightSource, rightGaitScanData);
                images = Facade.Helper.ConvertImageToByte(rightPainCallusSource);
                objFile.RightImageWPC = images;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            try
            {
                // Chart images are PNG byte arrays from ExportToPng, so they are stored directly
                // without ConvertImageToByte.
                images = ScanImageFunctions.GetChartImages(leftGaitScanData, Strings.OBDAVIO_ScanImageFunctions_Left_Text, 800, 400);
                objFile.LeftChartImage = images;

            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            try
            {
                images = ScanImageFunctions.GetChartImages(rightGaitScanData, Strings.OBDAVIO_ScanImageFunctions_Right_Text, 800, 400);
                objFile.RightChartImage = images;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            try
            {
                leftGaitCircleSource = ScanImageFunctions.GetScanImagesWGA(leftSource, leftGaitScanData, LeftOrRight.Left);
                images = Facade.Helper.ConvertImageToByte(leftGaitCircleSource);
                objFile.LeftImageWGA = images;

            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            try
            {
                rightGaitCircleSource = ScanImageFunctions.GetScanImagesWGA(rightSource, rightGaitScanData, LeftOrRight.Right);
                images = Facade.Helper.ConvertImageToByte(rightGaitCircleSource);
                objFile.RightImageWGA = images;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            try
            {
                // The combined image draws the COP line on top of the pain/callus image. If that
                // image is null, GetScanImagesWGL returns null here.
                leftAllGaitCircleSource = ScanImageFunctions.GetScanImagesWGL(leftPainCallusSource, leftGaitScanData);
                images = Facade.Helper.ConvertImageToByte(leftAllGaitCircleSource);
              
                objFile.LeftImageAll = images;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            try
            {
                rightAllGaitCircleSource = ScanImageFunctions.GetScanImagesWGL(rightPainCallusSource, rightGaitScanData);
                images = Facade.Helper.ConvertImageToByte(rightAllGaitCircleSource);
                objFile.RightImageAll = images;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
            }

            // Remove runs on the record before Add, so each save goes through both calls for this
            // ScanId. A false result from Add has no handling.
            objFile.Remove();
            if (objFile.Add() == false)
            {
            }
        }

        /// <summary>
        /// Builds and stores the flatbed report images for the current global scan. Unlike the gait
        /// save there is no try/catch, so any exception stops the method before Remove and Add run.
        /// The actual images, fitted to 300x450, are the base for the landmark images and for the
        /// pain/callus images, which get landmarks drawn on top.
        /// </summary>
        public static void SaveFlatbedScanImages()
        {
            ScanImage objFile = new ScanImage();
            objFile.ScanId = Globals.Flatbed.ScanId;

            BitmapSource leftActualSource = ScanImageFunctions.GetActualScanImages(ScanData.Current.LeftFlatbedData, 300, 450, true);
            BitmapSource rightActualSource = ScanImageFunctions.GetActualScanImages(ScanData.Current.RightFlatbedData, 300, 450, true);
            BitmapSource leftSource = ScanImageFunctions.GetScanImages(ScanData.Current.LeftFlatbedData, 300, 450, true);
            Byte[] images = Facade.Helper.ConvertImageToByte(leftSource);
            objFile.LeftImage = images;

            BitmapSource rightSource = ScanImageFunctions.GetScanImages(ScanData.Current.RightFlatbedData, 300, 450, true);
            images = Facade.Helper.ConvertImageToByte(rightSource);
            objFile.RightImage = images;

            BitmapSource leftSource1 = ScanImageFunctions.GetLandmarkImages(leftActualSource, ScanData.Current.LeftFlatbedData);
            images = Facade.Helper.ConvertImageToByte(leftSource1);
            objFile.LeftActualImage = images;

            BitmapSource rightSource1 = ScanImageFunctions.GetLandmarkImages(rightActualSource, ScanData.Current.RightFlatbedData);
            images = Facade.Helper.ConvertImageToByte(rightSource1);
            objFile.RightActualImage = images;

            // The pain and callus icons go on first and the landmark circles are drawn over them.
            // Both layers share the 300x450 scale of leftActualSource.
            BitmapSource leftSource2 = ScanImageFunctions.GetPainCallusImages(leftActualSource, ScanData.Current.LeftFlatbedData);
            BitmapSource leftSource3 = ScanImageFunctions.GetLandmarkImages(leftSource2, ScanData.Current.LeftFlatbedData);
            images = Facade.Helper.ConvertImageToByte(leftSource3);
            objFile.LeftActualImageWPC = images;

            BitmapSource rightSource2 = ScanImageFunctions.GetPainCallusImages(rightActualSource, ScanData.Current.RightFlatbedData);
            BitmapSource rightSource3 = ScanImageFunctions.GetLandmarkImages(rightSource2, ScanData.Current.RightFlatbedData);
            images = Facade.Helper.ConvertImageToByte(rightSource3);
            objFile.RightActualImageWPC = images;

            objFile.Remove();
            if (objFile.Add() == false)
            {
            }
        }

        /// <summary>
        /// Decorates the static image with the COP path, a dashed crosshair at the average COP
        /// point, and eight load-percentage labels. The path uses a fixed scale of 2 with no crop
        /// offset, the same factor the static branch of GetScanImages applies. Returns null when
        /// either argument is null.
        /// </summary>
        public static BitmapSource GetStaticScanImagesWGL(BitmapSource source, GaitScanData objGaitScanData)
        {
            if (source == null || objGaitScanData == null)
                return null;

            Geometry textArea = null;
            Geometry textAreaRearfoot = null;
            Geometry textAreaForefoot = null;
            Geometry textAreaLineLeft = null;
            Geometry textAreaLineRight = null;
            Geometry textAreaLineRerarfoot = null;
            Geometry textAreaLineFront = null;
            GeometryDrawing geometryDrawing;

            DrawingGroup drawingGroup = new DrawingGroup();


            ImageDrawing imageSource = new ImageDrawing(source, new Rect(0, 0, source.PixelWidth, source.PixelHeight));
            drawingGroup.Children.Add(imageSource);

            GeometryDrawing dRGLine = new GeometryDrawing();
            dRGLine.Pen = new Pen(System.Windows.Media.Brushes.Black, 3);

            Geometry gl = DataHandler.GetCOPLine(objGaitScanData.COPPoints, new Point(0, 0), new Size(2, 2), new Point(0, 0), new Size(source.PixelWidth, source.PixelHeight));
            dRGLine.Geometry = gl;
            drawingGroup.Children.Add(dRGLine);

            // The crosshair X factor comes from the pixel height and the Y factor from the pixel
            // width, both divided by 194. On a 1438x1198 source the factors are about 6.175 and
            // 7.412, so an average point of (80, 90) maps to about (494, 667).
            Point point = StaticDrawing.GetAveragePoint(objGaitScanData.COPPoints);
            Size size1 = new Size();
            size1.Height = source.PixelWidth / 194f;
            size1.Width = source.PixelHeight / 194f;

            Point pixelPoint = new Point(point.X * size1.Width, point.Y * size1.Height);

            StreamGeometry linesGeometry = new StreamGeometry();

            using (StreamGeometryContext context = linesGeometry.Open())
            {
                // horizontal line
                context.BeginFigure(new Point(0, pixelPoint.Y), true, false);
                context.LineTo(new Point(source.PixelWidth, pixelPoint.Y), true, true);

                // vertical line
                context.BeginFigure(new Point(pixelPoint.X, 0), true, false);
                context.LineTo(new Point(pixelPoint.X, source.PixelHeight), true, true);
            }

            // This is a gray 1-unit dashed pen. The transparent brush means the open line figures
            // show no fill even though they are marked filled.
            var pen = new Pen(System.Windows.Media.Brushes.Gray, 1);
            pen.DashStyle = System.Windows.Media.DashStyles.Dash;

            drawingGroup.Children.Add(new GeometryDrawing(
                System.Windows.Media.Brushes.Transparent, pen, linesGeometry));

            // QuadrantsLoadDistribution must hold at least four values. Interpolation with "0.00"
            // uses the current culture, so the decimal separator follows the user's settings.
            string rearfoot = $"{objGaitScanData.QuadrantsLoadDistribution[0]:0.00}";
            string forefoot = $"{objGaitScanData.QuadrantsLoadDistribution[1]:0.00}";
            string leftfoot = $"{objGaitScanData.QuadrantsLoadDistribution[2]:0.00}";
            string rightfoot = $"{objGaitScanData.QuadrantsLoadDistribution[3]:0.00}";

            // The totals pair the quadrant indices: 2 and 3 become "L", 0 and 1 become "R", 1 and
            // 3 become "FF", and 0 and 2 become "RF". With the values 20, 30, 25 and 25 the labels
            // read L 50.00, R 50.00, FF 55.00 and RF 45.00.
            string totalleftFoot = $"{(objGaitScanData.QuadrantsLoadDistribution[2] + objGaitScanData.QuadrantsLoadDistribution[3]):0.00}";
            string totalrightFoot = $"{(objGaitScanData.QuadrantsLoadDistribution[0] + objGaitScanData.QuadrantsLoadDistribution[1]):0.00}";
            string totalfrontFoot = $"{(objGaitScanData.QuadrantsLoadDistribution[1] + objGaitScanData.QuadrantsLoadDistribution[3]):0.00}";
            string totalrearFoot = $"{(objGaitScanData.QuadrantsLoadDistribution[0] + objGaitScanData.QuadrantsLoadDistribution[2]):0.00}";

            // Each label is text geometry filled white and outlined with a 1-unit pen. Index 0 is
            // placed bottom-right, index 2 bottom-left, index 1 top-right and index 3 top-left,
            // whatever the variable names say.
            textArea = DataHandler.DrawGeometryText(Brushes.Black, 12, new Size(source.Width, source.Height), rearfoot + "%", "Verdana",
                new Point(source.PixelWidth - 60, source.PixelHeight - 25));

            geometryDrawing = new GeometryDrawing(
               Brushes.White, new Pen(Brushes.Black, 1), textArea);

            drawingGroup.Children.Add(geometryDrawing);

            textAreaForefoot = DataHandler.DrawGeometryText(Brushes.Black, 12, new Size(source.Width, source.Height), leftfoot + "%", "Verdana",
                new Point(10, source.PixelHeight - 25));

            geometryDrawing = new GeometryDrawing(
               Brushes.White, new Pen(Brushes.Black, 1), textAreaForefoot);

            drawingGroup.Children.Add(geometryDrawing);



            textAreaLineLeft = DataHandler.DrawGeometryText(Brushes.Black, 12, new Size(source.Width, source.Height), forefoot + "%", "Verdana",
                new Point(source.PixelWidth - 60, 10));

            geometryDrawing = new GeometryDrawing(
               Brushes.White, new Pen(Brushes.Black, 1), textAreaLineLeft);

            drawingGroup.Children.Add(geometryDrawing);

            textAreaLineRight = DataHandler.DrawGeometryText(Brushes.Black, 12, new Size(source.Width, source.Height), rightfoot + "%", "Verdana",
                new Point(10, 10));

            geometryDrawing = new GeometryDrawing(
               Brushes.White, new Pen(Brushes.Black, 1), textAreaLineRight);

            drawingGroup.Children.Add(geometryDrawing);

            // The red totals sit at mid-height on the left and right edges, and at the horizontal
            // centre along the top and bottom edges. The offsets of 60, 70 and 25 pixels pull the
            // text inside the bitmap.
            textAreaLineRerarfoot = DataHandler.DrawGeometryText(Brushes.Red, 12, new Size(source.Width, source.Height), "L " + totalleftFoot + "%", "Verdana",
                new Point(10, source.PixelHeight / 2));

            geometryDrawing = new GeometryDrawing(
               Brushes.White, new Pen(Brushes.Red, 1), textAreaLineRerarfoot);

            drawingGroup.Children.Add(geometryDrawing);

            textAreaLineFront = DataHandler.DrawGeometryText(Brushes.Red, 12, new Size(source.Width, source.Height), "R " + totalrightFoot + "%", "Verdana",
                new Point(source.PixelWidth - 70, source.PixelHeight / 2));

            geometryDrawing = new GeometryDrawing(
               Brushes.White, new Pen(Brushes.Red, 1), textAreaLineFront);

            drawingGroup.Children.Add(geometryDrawing);


            textAreaForefoot = DataHandler.DrawGeometryText(Brushes.Red, 12, new Size(source.Width, source.Height), "FF " + totalfrontFoot + "%", "Verdana",
                new Point(source.PixelWidth / 2 - 25, 10));

            geometryDrawing = new GeometryDrawing(
               Brushes.White, new Pen(Brushes.Red, 1), textAreaForefoot);

            drawingGroup.Children.Add(geometryDrawing);

            textAreaRearfoot = DataHandler.DrawGeometryText(Brushes.Red, 12, new Size(source.Width, source.Height), "RF " + totalrearFoot + "%", "Verdana",
                new Point(source.PixelWidth / 2 - 25, source.PixelHeight - 25));

            geometryDrawing = new GeometryDrawing(
               Brushes.White, new Pen(Brushes.Red, 1), textAreaRearfoot);

            drawingGroup.Children.Add(geometryDrawing);

            // The labels are added last, so they paint over the image, the COP line and the
            // crosshair before the group is flattened.
            Image image = new Image();
            image.Source = new DrawingImage(drawingGroup);
            return ConvertImageToBitmapsource(image);
        }
    }
}
