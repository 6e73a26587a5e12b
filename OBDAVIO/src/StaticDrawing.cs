/*
 * A WPF element that draws pressure-plate data into its own VisualCollection: a palette-coloured
 * frame image, then overlays for centre-of-pressure (COP) points, a dashed crosshair and quadrant
 * load percentages. SetParent must be called before any drawing, because every layout step reads
 * the parent's ActualWidth and ActualHeight. CalculateDrawingAreaEx fills the shared fields
 * _point, _rect, _rectangle and _relativeSize, and all later drawing calls map data onto the
 * screen through them. Each size change redraws the max frame. After the first redraw, a
 * left-button release toggles a drag mode in which the crosshair follows the mouse and the
 * quadrant loads are recalculated from the max buffer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using welvario.logger;
using Data;
using Model;
using TeltaTec.Resources;
using Rectangle = System.Drawing.Rectangle;
using Screen = System.Windows.Forms.Screen;

namespace OBDAVIO
{
    public class StaticDrawing : FrameworkElement
    {
        /// <summary>
        /// Registered under the name StaticSettings with DynamicAcquisition as the owner type.
        /// Settings reads and writes through it, and both DrawQuadrantsLine overloads use its
        /// BackColor.
        /// </summary>
        protected static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register("StaticSettings", typeof(StaticSettings), typeof(DynamicAcquisition),
                new FrameworkPropertyMetadata(new StaticSettings()));

        /// <summary>
        /// Destination rectangle in element coordinates: the centred drawing area, one pixel
        /// narrower and shorter than _relativeSize.
        /// </summary>
        private Rect _rectangle;
        private FrameworkElement _parent
        ;

        /// <summary>
        /// Holds every visual this element renders; VisualChildrenCount and GetVisualChild expose
        /// it to WPF, and Dispose sets it to null.
        /// </summary>
        private VisualCollection _visuals;

        internal GaitScanData ObjGaitScanData;
        /// <summary>
        /// Top-left offset that centres the drawing area inside the parent; it is added after
        /// scaling data coordinates to pixels.
        /// </summary>
        private Point _point;
        /// <summary>
        /// Integer crop rectangle starting at (1,1); its X and Y also serve as the data-space
        /// origin subtracted before scaling.
        /// </summary>
        private Int32Rect _rect;
        /// <summary>
        /// The crosshair visual, kept so each redraw can remove the previous one before adding a
        /// new one.
        /// </summary>
        private DrawingVisual _copSight;
        /// <summary>
        /// Flipped on every left-button release; while true, mouse moves drag the crosshair and it
        /// is drawn OrangeRed instead of DarkGray.
        /// </summary>
        private bool _moving = false;
        /// <summary>
        /// Ensures the mouse handlers are attached only once, even though ShowMaxFrame runs on
        /// every size change.
        /// </summary>
        private bool _eventsAssigned = false;
        /// <summary>
        /// Sensor cells per pixel, from 194 divided by the drawn size; for example, a drawn width
        /// of 388 gives 0.5.
        /// </summary>
        private double _sensorVerticalDistributionRatio;
        private double _sensorHorizontalDistributionRatio;
        /// <summary>
        /// Max buffer rotated 180 degrees, built on the first CalculateDistribution call and reused
        /// after that.
        /// </summary>
        private float[] _distribution = null;
        /// <summary>
        /// The quadrant text visuals last added to _visuals, so the next call can remove them and
        /// percentages do not pile up.
        /// </summary>
        private readonly List<Visual> _quadrantDistribution = new List<Visual>();
        protected bool IsStarted;
        private Size _relativeSize;
        private const double DPI = 300.0;

        /// <summary>
        /// Starts with an empty GaitScanData set to the connected plate's palette mode and the new
        /// scan type.
        /// </summary>
        protected StaticDrawing()
        {
            ObjGaitScanData = new GaitScanData { PaletteMode = Globals.ConnectedPlatePaletteMode, ScanTypeId = ScanTypeId.NewGaitScan };
            Init();
        }

        /// <summary>
        /// Uses the given scan data; it sets up the visuals and the size hook the same way Init
        /// does.
        /// </summary>
        protected StaticDrawing(GaitScanData objGaitScanData)
        {
            _visuals = new VisualCollection(this);
            ObjGaitScanData = objGaitScanData;
            SizeChanged += StaticDrawing_SizeChanged;
        }

        private void Init()
        {
            _visuals = new VisualCollection(this);
            SizeChanged += StaticDrawing_SizeChanged;
        }

        /// <summary>
        /// Each release toggles drag mode, so the first click starts tracking and the second fixes
        /// the crosshair at the click point, drawn in grey.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _moving = !_moving;
            CalculateDistribution(e.GetPosition((UIElement)sender));
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_moving)
                CalculateDistribution(e.GetPosition((UIElement)sender));
        }

        /// <summary>
        /// Draws the crosshair at the mouse position, converts it to sensor cells and shows the
        /// quadrant split at that point. For example, with _point.X 10 and a horizontal ratio of
        /// 0.5, a click at X 110 gives cell 50.
        /// </summary>
        private void CalculateDistribution(Point click)
        {
            DrawQuadrantsLine(click, _moving ? Brushes.OrangeRed : Brushes.DarkGray);
            Point relativePoint = new Point
            {
                X = Math.Floor((click.X - _point.X) * _sensorHorizontalDistributionRatio),
                Y = Math.Floor((click.Y - _point.Y) * _sensorVerticalDistributionRatio)
            };

            if (_distribution == null)
                _distribution = ObjGaitScanData.MaxBuffer.ToArray().Rotate180();

            List<float> qd = DataHandler.CalcQuadrantsLoadDistributionEx(_distribution, relativePoint);
            DrawQuadrantsLoadDistribution(qd);
        }

        /// <summary>
        /// Clears and then drops the visual collection; an error from Clear is only logged, and
        /// VisualChildrenCount then returns 0.
        /// </summary>
        public virtual void Dispose()
        {
            _parent = null;

            if (_visuals != null)
            {
                try
                {
                    _visuals.Clear();
                }
                catch (Exception ex)
                {
                    LoggerAsync.Current.LogError(ex);
                }

                _visuals = null;
            }
        }

        /// <summary>
        /// Any resize recomputes the layout and rebuilds all visuals from the max buffer.
        /// </summary>
        private void StaticDrawing_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ShowMaxFrame();
        }

        protected override int VisualChildrenCount => _visuals?.Count ?? 0;

        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index > _visuals.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            return _visuals[index];
        }

        internal StaticSettings Settings
        {
            get { return (StaticSettings)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        public void SetParent(FrameworkElement parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Removes every visual, including the crosshair and the quadrant texts.
        /// </summary>
        protected void Clear()
        {
            _visuals?.Clear();
        }

        /// <summary>
        /// Live preview: it fills MainBuffer from the device using the current rotation, builds a
        /// 90-degree counter-clockwise frame, crops it to the drawing area and overlays quadrants
        /// at the live COP. When running with an agent and the rotation is Rotate180, the frame is
        /// rebuilt with an extra 180-degree turn.
        /// </summary>
        internal void ShowPreviewRealTime()
        {
            PlateHandler.PreviewStaticDevice(ObjGaitScanData, (int)AppSettings.CurrentStaticRotation);
            BitmapSource bitmapSource =
                DataHandler.Rotate90CCW(ObjGaitScanData.MainBuffer).GetFrame(ObjGaitScanData.ScanTypeId, ObjGaitScanData.Divider);
            if (AppSettings.RunWithAgent)
            {
                if (AppSettings.CurrentStaticRotation == StaticRotation.Rotate180)
                {
                    bitmapSource = ObjGaitScanData.MainBuffer.Rotate90CCW()
                        .Rotate180()
                        .GetFrame(ObjGaitScanData.ScanTypeId, ObjGaitScanData.Divider);
                }
            }

            // Must run before the crop, because the crop uses the _rect this call computes.
            CalculateDrawingAreaEx();
            BitmapSource croppedSource = DataHandler.CropBitmap(bitmapSource, _rect);
            // Sets AppSettings.IsStarted once, as soon as the buffer reports that it has started;
            // the flag is never reset here.
            if (!AppSettings.IsStarted)
            {
                if (ObjGaitScanData.MainBuffer.IsStarted())
                {
                    AppSettings.IsStarted = true;
                }
            }

            // DrawImage clears all visuals, so it must come before the overlays.
            DrawImage(croppedSource, _rectangle);

            DrawLiveQuadrants();
        }

        /// <summary>
        /// Redraws everything from the max buffer. The palette follows the scan type, and the image
        /// goes first because DrawImage clears the collection. The stored quadrant percentages, the
        /// crosshair at the average COP, the COP line and the scatter are then layered on top.
        /// </summary>
        internal void ShowMaxFrame()
        {
            BitmapPalette palette =
                ObjGaitScanData.ScanTypeId == ScanTypeId.OldGaitScan ? PaletteFactory.OldReversedTransparentPalette : PaletteFactory.ModernReversedTransparentPalette;
            float[] buf = ObjGaitScanData.MaxBuffer.ToArray().Rotate90CCW();
            DataHandler.FlushScanData(buf.ToList(), 0, LeftOrRight.Both);
            BitmapSource bitmapSource = buf.GetFrame(ObjGaitScanData.Divider, palette);

            CalculateDrawingAreaEx();

            DrawImage(bitmapSource, _rectangle);
            DrawQuadrantsLoadDistribution(ObjGaitScanData.QuadrantsLoadDistribution);
            DrawQuadrantsLine();
            DrawCOPLine();
            DrawCOPScatter();
            if (!_eventsAssigned)
            {
                MouseLeftButtonUp += OnMouseLeftButtonUp;
                MouseMove += OnMouseMove;
                _eventsAssigned = true;
            }
        }

        /// <summary>
        /// Fits the plate's height-to-width ratio inside the parent, then clamps both sides to the
        /// parent. For example, with an 800x600 parent (ratio 1.33) and a plate ratio of 0.5, the
        /// else branch gives height 600 and width 300, centred at X 250.
        /// </summary>
        private void CalculateDrawingArea()
        {
            double parentRatio = _parent.ActualWidth / _parent.ActualHeight;
            double realRatio = TcsConstants.RealPlateSize.Height / TcsConstants.RealPlateSize.Width;

            _relativeSize = new Size();
            if (realRatio > parentRatio && parentRatio < 1.0)
            {
                _relativeSize.Width = _parent.ActualWidth;
                _relativeSize.Height = _relativeSize.Width / realRatio;
            }
            else
            {
                _relativeSize.Height = _parent.ActualHeight;
                _relativeSize.Width = _relativeSize.Height * realRatio;
            }

            if (_relativeSize.Width > _parent.ActualWidth)
            {
                _relativeSize.Width = _parent.ActualWidth;
                _relativeSize.Height = _relativeSize.Width / realRatio;
            }

            if (_relativeSize.Height > _parent.ActualHeight)
            {
                _relativeSize.Height = _parent.ActualHeight;
                _relativeSize.Width = _relativeSize.Height * realRatio;
            }

            _rect = new Int32Rect(1, 1, (int)_relativeSize.Width - 1, (int)_relativeSize.Height - 1);

            _point = new Point((_parent.ActualWidth - _relativeSize.Width) / 2.0,
                (_parent.ActualHeight - _relativeSize.Height) / 2.0);
            _rectangle = new Rect(_point.X, _point.Y, _relativeSize.Width - 1.0, _relativeSize.Height - 1.0);
        }

        /// <summary>
        /// Sizes the drawing area from the parent's area, the screen aspect ratio and the plate
        /// size times 60, caps each side at the parent's size, and centres it. It also sets the
        /// pixel-to-cell ratios that CalculateDistribution uses.
        /// </summary>
        private void CalculateDrawingAreaEx()
        {
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            // Width is cast to float so the division keeps the fraction: 1920 / 1080 gives 1.78.
            // Ratios of 1.3 or more make the test below use 1 instead of workingRatio.
            float workingRatio = (float)workingArea.Width / workingArea.Height;

            double x = _parent.ActualWidth * _parent.ActualHeight * workingRatio;
            double newHeight = x / (TcsConstants.RealPlateSize.Height * 60.0);
            double y = _parent.ActualWidth * _parent.ActualHeight * (workingRatio < 1.3 ? workingRatio : 1f);
            double newWidth = y / (TcsConstants.RealPlateSize.Width * 60.0);

            newHeight = newHeight > _parent.ActualHeight ? _parent.ActualHeight : newHeight;
            newWidth = newWidth > _parent.ActualWidth ? _parent.ActualWidth : newWidth;

            // These divide by the final, capped sizes, so a mouse position maps onto the full 194
            // cells across the drawn area.
            _sensorHorizontalDistributionRatio = 194d / newWidth;
            _sensorVerticalDistributionRatio = 194d / newHeight;

            _relativeSize = new Size
            {
                Height = newHeight,
                Width = newWidth
            };

            _rect = new Int32Rect(1, 1, (int)_relativeSize.Width - 1, (int)_relativeSize.Height - 1);

            _point = new Point((_parent.ActualWidth - _relativeSize.Width) / 2.0,
                (_parent.ActualHeight - _relativeSize.Height) / 2.0);
            _rectangle = new Rect(_point.X, _point.Y, _relativeSize.Width - 1.0, _relativeSize.Height - 1.0);
        }

        /// <summary>
        /// Replaces every existing visual with this image; the drawing always targets _rectangle.
        /// </summary>
        internal void DrawImage(BitmapSource bitmap, Rect rect)
        {
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();
            drawingContext.DrawImage(bitmap, _rectangle);
            drawingContext.Close();

            Clear();

            _visuals.Add(drawingVisual);
        }

        /// <summary>
        /// Draws a white 6-pixel stroke and then a red 3-pixel stroke over it, so the COP path
        /// appears as a red line with a white border.
        /// </summary>
        internal void DrawCOPLine()
        {
            SolidColorBrush redBrush = new SolidColorBrush(Color.FromArgb(255, 237, 33, 124));
            SolidColorBrush whiteBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            Pen redPen = new Pen(redBrush, 3.0);
            Pen borderPen = new Pen(whiteBrush, 6.0);
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();

            // Pixels per data unit; DataHandler maps each COP point using the _rect origin, this
            // scale and the _point offset.
            Size ratio = GetRatioSize();
            Geometry geometry = DataHandler.GetCOPLine(ObjGaitScanData.COPPoints,
                new Point(_rect.X, _rect.Y), ratio, _point, _relativeSize);

            drawingContext.DrawGeometry(null, borderPen, geometry);
            drawingContext.DrawGeometry(null, redPen, geometry);
            drawingContext.Close();

            _visuals.Add(drawingVisual);
        }

        internal void DrawCOPScatter()
        {
            SolidColorBrush blackBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            Pen pen = new Pen(blackBrush, 1.0);
            Size ratio = GetRatioSize();
            _visuals.Add(DataHandler.DrawCOPScatter(pen, ObjGaitScanData.COPPoints,
                new Point(_rect.X, _rect.Y), ratio, _point, _relativeSize));
        }

        /// <summary>
        /// Draws a black crosshair across the drawing area at the live COP, a point marker and the
        /// quadrant percentages for that COP.
        /// </summary>
        internal void DrawLiveQuadrants()
        {
            SolidColorBrush blackBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            Size ratio = GetRatioSize();

            Point cop = DataHandler.CalcStaticCop(ObjGaitScanData.MainBuffer);

            // COP coordinates are mirrored as 194 minus the value before scaling. For example,
            // cop.X 94, _rect.X 1, ratio.Width 2 and _point.X 10 give (194-94-1)*2+10 = 208.
            double x = (194d - cop.X - _rect.X) * ratio.Width + _point.X;
            double y = (194d - cop.Y - _rect.Y) * ratio.Height + _point.Y;

            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                dc.DrawGeometry(null, new Pen(blackBrush, 1.0),
                    new LineGeometry(new Point(_rectangle.X, y), new Point(_rectangle.X + _rectangle.Width, y)));
                dc.DrawGeometry(null, new Pen(blackBrush, 1.0),
                    new LineGeometry(new Point(x, _rectangle.Y), new Point(x, _rectangle.Y + _rectangle.Height)));
                dc.Close();
            }

            _visuals.Add(drawingVisual);
            _visuals.Add(DataHandler.DrawPointSign(blackBrush, new Point(194d - cop.X, 194d - cop.Y),
                new Point(_rect.X, _rect.Y), ratio, _point, _relativeSize));

            // The list is cleared after drawing; the text visuals have already been built from it.
            List<float> qd = DataHandler.CalcQuadrantsLoadDistribution(ObjGaitScanData.MainBuffer, cop);
            DrawQuadrantsLoadDistribution(qd);

            qd.Clear();
        }

        /// <summary>
        /// Expects four quadrant values in order 0 to 3. It exits on an empty list or when the
        /// first value is NaN, which it detects through the invariant-culture string.
        /// </summary>
        internal void DrawQuadrantsLoadDistribution(List<float> quadrantsLoadDistribution)
        {
            if (quadrantsLoadDistribution.Count < 1)
                return;

            if (quadrantsLoadDistribution[0].ToString(CultureInfo.InvariantCulture) == "NaN")
                return;

            Brush redBrush = Brushes.Red;
            Brush blackBrush = Brushes.Black;

            string fLeft = $"{quadrantsLoadDistribution[0]:0.00}";
            string fRight = $"{quadrantsLoadDistribution[1]:0.00}";
            string rLeft = $"{quadrantsLoadDistribution[2]:0.00}";
            string rRight = $"{quadrantsLoadDistribution[3]:0.00}";

            // Side and front/rear totals are pairwise sums. For example, [30,20,25,25] gives L
            // 50.00, R 50.00, FF 45.00 and RF 55.00.
            string lb = $"{(quadrantsLoadDistribution[2] + quadrantsLoadDistribution[3]):0.00}";
            string rb = $"{(quadrantsLoadDistribution[0] + quadrantsLoadDistribution[1]):0.00}";
            string ff = $"{(quadrantsLoadDistribution[1] + quadrantsLoadDistribution[3]):0.00}";
            string rf = $"{(quadrantsLoadDistribution[0] + quadrantsLoadDistribution[2]):0.00}";

            // Removes the previous labels first, so repeated calls while dragging replace the
            // texts instead of stacking them.
            if (_quadrantDistribution.Count > 0)
            {
                foreach (Visual visual in _quadrantDistribution)
                {
                    _visuals.Remove(visual);
                }
            }

            _quadrantDistribution.Clear();

            // Labels are placed relative to the parent's size: index 0 bottom-right, index 1
            // top-right, index 2 bottom-left and index 3 top-left, with the red totals centred on
            // the edges.
            _quadrantDistribution.Add(DataHandler.DrawText(blackBrush, 18, new Size(_parent.ActualWidth, _parent.ActualHeight), $"{fLeft} %",
                "Verdana", new Point(_parent.ActualWidth - 120, _parent.ActualHeight - 40)));
            _quadrantDistribution.Add(DataHandler.DrawText(blackBrush, 18, new Size(_parent.ActualWidth, _parent.ActualHeight), $"{fRight} %",
                "Verdana", new Point(_parent.ActualWidth - 120, 15)));

            _quadrantDistribution.Add(DataHandler.DrawText(blackBrush, 18, new Size(_parent.ActualWidth, _parent.ActualHeight), $"{rLeft} %",
                "Verdana", new Point(40, _parent.ActualHeight - 40)));
            _quadrantDistribution.Add(DataHandler.DrawText(blackBrush, 18, new Size(_parent.ActualWidth, _parent.ActualHeight), $"{rRight} %",
                "Verdana", new Point(40, 15)));

            _quadrantDistribution.Add(DataHandler.DrawText(redBrush, 18, new Size(_parent.ActualWidth, _parent.ActualHeight),
                $@"{Strings.TCS_StaticDrawing_FF} {ff} %", "Verdana",
                new Point(_parent.ActualWidth / 2 - 50, 15)));
            _quadrantDistribution.Add(DataHandler.DrawText(redBrush, 18, new Size(_parent.ActualWidth, _parent.ActualHeight),
                $@"{Strings.TCS_StaticDrawing_RF} {rf} %", "Verdana",
                new Point(_parent.ActualWidth / 2 - 50, _parent.ActualHeight - 40)));

            _quadrantDistribution.Add(DataHandler.DrawText(redBrush, 18, new Size(_parent.ActualWidth, _parent.ActualHeight),
                $@"{Strings.TCS_StaticDrawing_L} {lb} %", "Verdana",
                new Point(40, _parent.ActualHeight / 2)));
            _quadrantDistribution.Add(DataHandler.DrawText(redBrush, 18, new Size(_parent.ActualWidth, _parent.ActualHeight),
                $@"{Strings.TCS_StaticDrawing_R} {rb} %", "Verdana",
                new Point(_parent.ActualWidth - 120, _parent.ActualHeight / 2)));

            foreach (Visual visual in _quadrantDistribution)
            {
                _visuals.Add(visual);
            }
        }

        /// <summary>
        /// Returns the mean of all points, or (0,0) when the list is null or empty.
        /// </summary>
        public static Point GetAveragePoint(List<Point> cop)
        {
            return cop != null && cop.Count > 0 ?
                new Point
                {
                    X = cop.Average(p => p.X),
                    Y = cop.Average(p => p.Y)
                } : new Point();
        }

        /// <summary>
        /// Keeps only points where both X and Y are numbers; null input returns null.
        /// </summary>
        private List<Point> removeNANValues(List<Point> points)
        {
            if (points != null)
            {
                List<Point> cop = points.Where(p => !Double.IsNaN(p.X) && !Double.IsNaN(p.Y)).ToList();

                return cop;
            }
            else return null;
        }

        /// <summary>
        /// Draws the dashed grey crosshair through the average COP, spanning the parent's full
        /// width and height. It first writes the NaN-free COP list back into the scan data, so
        /// those points are gone for later calls too.
        /// </summary>
        protected void DrawQuadrantsLine()
        {
            Brush backColor = Settings.BackColor;
            Pen linePen = new Pen(Brushes.DarkGray, 2.0) { DashStyle = DashStyles.Dash };

            Size ratio = GetRatioSize();

            int x = _rect.X;
            int y = _rect.Y;

            ObjGaitScanData.COPPoints = removeNANValues(ObjGaitScanData.COPPoints);

            Point avCop = StaticDrawing.GetAveragePoint(ObjGaitScanData.COPPoints);
            // Maps the average COP to pixels: subtract the _rect origin, multiply by pixels per
            // unit, then add the centring offset.
            Point copScaled = new Point((avCop.X - x) * ratio.Width + _point.X, (avCop.Y - y) * ratio.Height + _point.Y);

            if (_copSight != null)
                _visuals.Remove(_copSight);

            _copSight = new DrawingVisual();
            using (DrawingContext dc = _copSight.RenderOpen())
            {
                dc.DrawGeometry(backColor, linePen,
                    new LineGeometry(new Point(0, copScaled.Y), new Point(_parent.ActualWidth, copScaled.Y)));
                dc.DrawGeometry(backColor, linePen,
                    new LineGeometry(new Point(copScaled.X, 0), new Point(copScaled.X, _parent.ActualHeight)));
                dc.Close();
            }
            _visuals.Add(_copSight);
        }

        /// <summary>
        /// Draws the crosshair through a point in element coordinates, spanning this element's own
        /// size, and replaces any earlier crosshair.
        /// </summary>
        protected void DrawQuadrantsLine(Point point, Brush brush)
        {
            Brush backColor = Settings.BackColor;
            Pen linePen = new Pen(brush, 2.0) { DashStyle = DashStyles.Dash };

            Point sensorPoint = new Point(0, point.Y);
            Point sensorPoint2 = new Point(ActualWidth, point.Y);
            Point sensorPoint3 = new Point(point.X, 0);
            Point sensorPoint4 = new Point(point.X, ActualHeight);


            if (_copSight != null)
            {
                _visuals.Remove(_copSight);
                _copSight = null;
            }
            _copSight = new DrawingVisual();
            using (DrawingContext drawingContext = _copSight.RenderOpen())
            {
                drawingContext.DrawGeometry(backColor, linePen, new LineGeometry(sensorPoint, sensorPoint2));
                drawingContext.DrawGeometry(backColor, linePen, new LineGeometry(sensorPoint3, sensorPoint4));
                drawingContext.Close();
            }
            _visuals.Add(_copSight);
        }

        /// <summary>
        /// Pixels per data unit on each axis; for example, a 388-pixel width gives 2.0.
        /// </summary>
        private Size GetRatioSize()
        {
            Size ratio = new Size
            {
                Height = _relativeSize.Height / 194d,
                Width = _relativeSize.Width / 194d
            };

            return ratio;
        }

        /// <summary>
        /// Starts a measurement and stores its id on the scan data. IsStarted is set only when the
        /// error code is 0, and the code is returned to the caller in every case.
        /// </summary>
        public int Start()
        {
            LoggerAsync.Current.LogInfo("StaticDrawing: Start");

            ObjGaitScanData.StoreId = PlateHandler.StartNewMeasurement(0, 24, out int errCode);
            if (errCode == 0)
            {
                IsStarted = true;
            }

            return errCode;
        }
    }

    /// <summary>
    /// Each setter stores the value and then raises PropertyChanged with the property's name, even
    /// when the value is unchanged.
    /// </summary>
    public class PosturalSettings : INotifyPropertyChanged
    {
        private Brush backColor = Brushes.Transparent;
        private Brush borderColor = Brushes.Black;
        private double borderWidth = 1;

        public event PropertyChangedEventHandler PropertyChanged;

        private void FirePropertyChangedEvent(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public Brush BackColor
        {
            get { return backColor; }
            set { backColor = value; FirePropertyChangedEvent("BackColor"); }
        }

        public Brush BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; FirePropertyChangedEvent("BorderColor"); }
        }

        public double BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; FirePropertyChangedEvent("BorderWidth"); }
        }
    }

    /// <summary>
    /// Same fields, defaults and change notification as PosturalSettings; this type backs the
    /// Settings dependency property.
    /// </summary>
    public class StaticSettings : INotifyPropertyChanged
    {
        private Brush backColor = Brushes.Transparent;
        private Brush borderColor = Brushes.Black;
        private double borderWidth = 1;

        public event PropertyChangedEventHandler PropertyChanged;

        private void FirePropertyChangedEvent(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public Brush BackColor
        {
            get { return backColor; }
            set { backColor = value; FirePropertyChangedEvent("BackColor"); }
        }

        public Brush BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; FirePropertyChangedEvent("BorderColor"); }
        }

        public double BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; FirePropertyChangedEvent("BorderWidth"); }
        }
    }
}
