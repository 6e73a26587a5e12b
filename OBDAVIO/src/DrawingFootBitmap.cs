using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using welvario.logger;
using OBDAVIO.Functions;
using System.Windows.Media.Media3D;
using TeltaTec.Resources;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace OBDAVIO
{
    /// <summary>
    /// YCordinateComparer class is for C# version of List<T>.Sort() method
    /// </summary>
    class YCordinateComparer : IComparer
    {
        #region Sort Method
        /// <summary>
        /// implement intreface I Comparer
        /// </summary>
        /// <param name="x">compare first object</param>
        /// <param name="y">compare second object</param>
        /// <returns>compare result</returns>
        public int Compare(object x, object y)
        {
            //Casting
            Point pointX = (Point)x;
            // Both arguments must be boxed Point values, or the cast throws InvalidCastException.
            // Points are ordered by ascending Y.
            Point pointY = (Point)y;

            //Compare
            return pointX.Y.CompareTo(pointY.Y);
        }
        #endregion Sort Method
    }

    /// <summary>
    /// XCordinateComparer class is for C# version of List<T>.Sort() method
    /// </summary>
    class XCordinateComparer : IComparer
    {
        #region Sort Method
        /// <summary>
        /// implement intreface I Comparer
        /// </summary>
        /// <param name="x">compare first object</param>
        /// <param name="y">compare second object</param>
        /// <returns>compare result</returns>
        public int Compare(object x, object y)
        {
            //Casting
            Point pointX = (Point)x;
            // Both arguments must be boxed Point values, or the cast throws InvalidCastException.
            // Points are ordered by ascending X.
            Point pointY = (Point)y;

            //Compare
            return pointX.X.CompareTo(pointY.X);
        }
        #endregion Sort Method
    }

    /// <summary>
    /// The class for drawing left foot and right foot to the panel on Flatbed module.
    /// </summary>
    public class DrawingFootBitmap : FrameworkElement
    {
        #region Variables
        //A left or right foot object.
        public DrawingFootBitmap objNeighbor;

        //Represents the setting for the color.
        protected static readonly DependencyProperty SettingsProperty = DependencyProperty.Register
            ("ColorMapSettings", typeof(ColorMapSettings),
            typeof(DrawingFootBitmap), new FrameworkPropertyMetadata(new ColorMapSettings()));

        //A context menu.
        public ContextMenu ctxMenu = new ContextMenu();

        //A left or right foot.
        public Data.LeftOrRight currentLeftOrRight;

        //A bitmapsource for left or right foot.
        public BitmapSource objBitmapSource;

        //Represents a collection of Visual objects.
        private VisualCollection visuals;

        //The rectangle where the left or right foot is drawn.
        public Rect DrawingRectangle;

        //A scanner setting.
        ScannerSetting ini;

        //A framework element.
        private FrameworkElement _parent;

        //A scanner.
        Scanner objScanner;

        //Represents a rectangle.
        public Int32Rect OriginalRectangle = new Int32Rect();

        //A relative size for the scanned image.
        public Size RelativeSize = new Size();

        //A standard plate's size.
        public static readonly Size RealPlateSize = new Size(12.8f, 19.2f);

        //An index for deleteting a pain position after right clicking.
        public int painRemoveIndex = -1;

        //An index for deleteting a callus position after right clicking.
        public int callusRemoveIndex = -1;

        //Represents all pain positions.
        public List<int> PainValues = new List<int>();

        //Represents all callus positions.
        public List<int> CallusValues = new List<int>();

        //Represents the names for the landmark.
        public Dictionary<string, Point> LandMarks;

        //Represents the names for the 3D landmark.
        public Dictionary<string, Point3D> _3DLandMarks;

        //This property is for check showing the pain is true or false.
        public bool ShowPain = false;

        //This property is for check showing the callus is true or false.
        public bool ShowCallus = false;

        //This property is for change the Right foot scanned image's length and width if the length and width of the left foot scanned image are changed.
        public bool NeedToBeScaled = false;

        //This property is for check showing the measurement is true or false.
        public bool ShowMeasurement = false;

        //The first point for measurement
        public Point firstPoint = new Point();

        //The second point for measurement.
        public Point secondPoint = new Point();

        //represents the width and height of the white are for left or right foot image on flatbed.
        public Point Offset = new Point();

        //The current modify option for changing the parameter.
        public PainCallusModifyOption currentPainCallusModifyOption;

        //Rasprentrs the points for the foot.
        public List<Point> CallusPositions = new List<Point>();

        //Represents the points for pain.
        public List<Point> PainPositions = new List<Point>();
        #endregion

        #region Constructor
        //Constructor.
        public DrawingFootBitmap()
        {
            // The field initializer has already created ctxMenu before this body runs, so the menu
            // items can be added to it here.
            CreateContextMenu();
            LandMarks = new Dictionary<string, Point>();
            _3DLandMarks = new Dictionary<string, Point3D>();
            // The collection is parented to this element, so every visual added here becomes a
            // visual child reported through VisualChildrenCount and GetVisualChild.
            visuals = new VisualCollection(this);

            // Every resize rebuilds the drawing, because the image rectangle and all overlay
            // positions depend on the panel size.
            SizeChanged += new SizeChangedEventHandler(DrawingFootBitmap_SizeChanged);
            this.AllowDrop = true;
            ini = new ScannerSetting();
            // The scanner is built from the settings object, so the settings must exist first.
            objScanner = new Scanner(ini);

            //At the beginning the current pain, callus modified option is set as None.
            currentPainCallusModifyOption = PainCallusModifyOption.None;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The frameworkelement object which represents the outside area.
        /// </summary>
        public FrameworkElement parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// This method is to release all memory when MainWindow is Closing
        /// </summary>
        public void Dispose()
        {
            // After this runs, the lists and dictionaries are null. Any later draw or save call on
            // this instance will fail on them.
            if (PainPositions != null)
            {
                PainPositions.Clear();
                PainPositions = null;
            }
            if (PainValues != null)
            {
                PainValues.Clear();
                PainValues = null;
            }
            if (CallusPositions != null)
            {
                CallusPositions.Clear();
                CallusPositions = null;
            }
            if (CallusValues != null)
            {
                CallusValues.Clear();
                CallusValues = null;
            }
            if (LandMarks != null)
            {
                LandMarks.Clear();
                LandMarks = null;
            }
            if (_3DLandMarks != null)
            {
                _3DLandMarks.Clear();
                _3DLandMarks = null;
            }
            objScanner = null;
            _parent = null;
            ini = null;
            ctxMenu = null;
            objBitmapSource = null;
            if (visuals != null)
            {
                try
                {
                    // A failure while clearing the visuals is only logged, so the remaining
                    // references are still released.
                    visuals.Clear();
                }
                catch (Exception ex)
                {
                    LoggerAsync.Current.LogError(ex);
                }
                visuals = null;
            }
        }
        /// <summary>
        /// Scanning the left and right foot and saving it as a bitmap.
        /// </summary>
        public System.Drawing.Bitmap StartScan()
        {
            // When the scanner is not Ready, this returns null without showing a message. The
            // message is shown only when a scan runs and produces no bitmap.
            try
            {
                //Chenking the scanner ready or not.
                if (MyApp.AppMainWindow.statusbar.ScannerStatus == Model.ScannerState.Ready)
                {
                    //Delaying some time because there `s some problem on using the scanner Doll.
                    System.Threading.Thread.Sleep(50);
                    System.Drawing.Bitmap bitmap = objScanner.Scan();
                    if (bitmap != null)
                    {
                        return bitmap;
                    }
                    //No foot was scanned.
                    MessageBox.Show(Strings.OBDAVIO_DrawingFootBitmap_MessageBox_NoFootScan, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }
            }          
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);                
            }
            return null;
        }

        /// <summary>
        /// Run this method when the SizeChange event happened
        /// </summary>
        public void DrawingFootBitmap_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (NeedToBeScaled)
            {
                // With NeedToBeScaled set, this foot takes its neighbour's size so both feet are
                // drawn at the same scale. objNeighbor must be assigned before that.
                RelativeSize = objNeighbor.RelativeSize;
            }
            DrawVisuals();
        }
        #endregion

        #region Private Method
        /// <summary>
        /// In this method the bitmap, pin, and landmark are drawn.
        /// </summary>
        private void DrawVisuals()
        {
            //Drawing the left or right foot's image which is scanned by scanner.
            DrawBuffer(this.objBitmapSource, 1);
            
            //Drawing the pain.
            if (ShowPain)
            {
                // The order sets the layers. The full-opacity base image clears everything first,
                // then pain, callus, landmarks and the measurement are stacked on top in that
                // order.
                AddPain();
            }
            //Drawing the callus.
            if (ShowCallus)
            {
                AddCallus();
            }
            //Drawing the landmark.
            DrawLandMarks();
            //Drawing the measurement line.
            if (ShowMeasurement)
            {
                DrawMeasurement();
            }
        }

        /// <summary>
        /// Tells the framework how many visuals are contained in the panel, in this case visuals.
        /// </summary>
        protected override int VisualChildrenCount
        {
            // Returns zero after Dispose, so WPF stops asking for children once visuals is null.
            get { return visuals == null ? 0 : visuals.Count; }
        }

        /// <summary>
        /// A method needed by WPF, to return the object corresponding to the index passed in.
        /// </summary>
        /// <param name="index">Is the zero based index into the visuals collection</param>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index > visuals.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return visuals[index];
        }

        /// <summary>
        /// Represents the setting for the color.
        /// </summary>
        protected ColorMapSettings Settings
        {
            get { return (ColorMapSettings)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        /// <summary>
        /// Given a Bitmap, and the pixel units to display it at create a DrawingVisual, place it in the visuals Collection.
        /// This will cause WPF to call the function to get it.
        /// </summary>
        protected void DrawImage(BitmapSource _bitmap, Rect _rect, double _opacity)
        {
            DrawingVisual drawingVisual = new DrawingVisual();
            drawingVisual.Opacity = _opacity;            
            DrawingContext drawingContext = drawingVisual.RenderOpen();
            drawingContext.DrawImage(_bitmap, _rect);

            drawingContext.Close();

            //If opacity is 1 then it is drawn one layer under all of the layers are removed.
            if (_opacity >= 1)
            {
                // Opacity 1 or more marks the base image. Every earlier layer is dropped, so the
                // image always ends up at the bottom. Lower opacities are added on top of what is
                // already there.
                visuals.Clear();
            }
            visuals.Add(drawingVisual);
        }

        /// <summary>
        /// Claculating the relative size of the image and the size of the image to draw it on panel.
        /// </summary>
        public void CalculateRects()
        {
            // This size is used when there is no parent, or when the parent has not been laid out
            // yet and reports a zero width or height.
            Size size = CommonScanFunctions.SetParentSize(1);

            //If the parent is not null
            if (parent != null)
            {
                if (parent.ActualWidth != 0 && parent.ActualHeight != 0)
                {
                    size = new Size(parent.ActualWidth, parent.ActualHeight);
                }
            }

            //If the image needs to be scaled.
            if (NeedToBeScaled)
            {
                RelativeSize = objNeighbor.RelativeSize;
            }
            else
            {
                // Example: a 640x960 bitmap gives a ratio of 0.667. On a 400x400 panel that ratio
                // is below the panel's 1.0, so the height fills 400 and the width becomes 266.67.
                double aspectRatioBitmap = (double)OriginalRectangle.Width / (double)OriginalRectangle.Height;
                double aspectRatioPanel = (double)size.Width / (double)size.Height;
                RelativeSize = new Size();

                // A bitmap ratio of exactly 1 always falls through to the height-fitting branch.
                if (aspectRatioBitmap > aspectRatioPanel && aspectRatioBitmap != 1) //image is wider than display panel
                {
                    RelativeSize.Width = size.Width;
                    RelativeSize.Height = (RelativeSize.Width / aspectRatioBitmap);
                }
                else //image is taller than display panel
                {
                    RelativeSize.Height = size.Height;
                    RelativeSize.Width = (RelativeSize.Height * aspectRatioBitmap);
                }
                // These two clamps keep the result inside the panel whichever branch was taken,
                // while the aspect ratio is kept.
                if (RelativeSize.Width > size.Width)
                {
                    RelativeSize.Width = size.Width;
                    RelativeSize.Height = (RelativeSize.Width / aspectRatioBitmap);
                }
                if (RelativeSize.Height > size.Height)
                {
                    RelativeSize.Height = size.Height;
                    RelativeSize.Width = (RelativeSize.Height * aspectRatioBitmap);
                }
            }
            // The image is centred horizontally and pushed to the bottom edge. In the 266.67x400
            // example on a 400x400 panel, the offset is (66.67, 0).
            Offset = new Point((size.Width - RelativeSize.Width) / 2, size.Height - RelativeSize.Height);
          
            DrawingRectangle = new Rect(Offset.X, Offset.Y, RelativeSize.Width, RelativeSize.Height);
        }

        /// <summary>
        /// Create a Bitmap having the same size with the panel'size, and then add the save scanned image to it.
        /// </summary>
        public void DrawBuffer(BitmapSource source, double opacity)
        {
            CalculateRects();
            DrawImage(source, this.DrawingRectangle, opacity);
        }

        /// <summary>
        /// Drawing one geometry.
        /// </summary>
        public void DrawGeometry(List<Point> orderedpointList, Color color, Pen pen, double _opacity)
        {
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext geometrycontext = streamGeometry.Open())
            {
                // The list must hold at least one point. Its first point starts the figure, and
                // the figure is closed and filled.
                geometrycontext.BeginFigure(orderedpointList[0], true /* is filled */, true /* is closed */);
                geometrycontext.PolyLineTo(orderedpointList, true /* is stroked */, true /* is smooth join */);
            }
            SolidColorBrush Border = new SolidColorBrush();
            Border.Color = color;
            DrawingVisual drawingVisual = new DrawingVisual();
            drawingVisual.Opacity = _opacity;
            DrawingContext drawingContext = drawingVisual.RenderOpen();
            drawingContext.DrawGeometry(Border, pen, streamGeometry);
            drawingContext.Close();
            visuals.Add(drawingVisual);
            // The caller's list is emptied here, so it cannot be reused after this call.
            orderedpointList.Clear();
        }

        /// <summary>
        /// Draw the landmarks on panel.
        /// </summary>
        protected void DrawLandMarks()
        {
            SolidColorBrush fillbrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF00aeef"));
            SolidColorBrush borderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF000000"));
            Pen border = new Pen(borderBrush, 1);
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();
            Size relSize = new Size();
            // This is the number of source pixels per drawn unit. Example: an original width of
            // 640 drawn 320 wide gives 2, so a landmark at x 100 is drawn at Offset.X + 50.
            relSize.Height = OriginalRectangle.Height / (float)DrawingRectangle.Height;
            relSize.Width = OriginalRectangle.Width / (float)DrawingRectangle.Width;
            Point[] lms = Helper.GetLandMarks(LandMarks);

            // The landmark visual is only added when there are landmarks to return.
            if (lms != null)
            {
                for (int i = 0; i < lms.Length; i++)
                {
                    double x = Offset.X + (lms[i].X / relSize.Width);
                    double y = Offset.Y + (lms[i].Y / relSize.Height);
                    Point p = new Point(x, y);
                    drawingContext.DrawEllipse(fillbrush, border, p, 4, 4);
                }
                drawingContext.Close();
                visuals.Add(drawingVisual);
            }
        }

        /// <summary>
        /// Redraw all visuals in the panel.
        /// </summary>
        public void ReDrawVisuals()
        {
            visuals.Clear();

            //Regenerate the visuals need to show.
            DrawVisuals();
        }

        /// <summary>
        /// Drawing the landmark's name on panel when mouse over the landmark.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="position"></param>
        public void ShowToolTip(int index, Point position)
        {
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();

            // index must be below LandMarks.Count. Keys are taken in the dictionary's enumeration
            // order.
            if (LandMarks.Count < 1)
                return;

            string[] keys = new string[LandMarks.Count];
            Dictionary<string, Point>.KeyCollection keyColl = LandMarks.Keys;
            keyColl.CopyTo(keys, 0);
            FormattedText formattedText = new FormattedText(keys[index], System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Arial"), DipHelper.PtToDip(12), System.Windows.Media.Brushes.Black, VisualTreeHelper.GetDpi(drawingVisual).PixelsPerDip ); 
            formattedText.SetFontWeight(FontWeights.Bold);
            formattedText.TextAlignment = TextAlignment.Center;
            //draw Toolt
            drawingContext.DrawGeometry(System.Windows.Media.Brushes.Khaki, null, new RectangleGeometry(new Rect(position.X - 20 - formattedText.Width / 2, position.Y - 20, formattedText.Width, formattedText.Height)));
            drawingContext.DrawText(formattedText, new Point(position.X - 20, position.Y - 20));
            drawingContext.Close();
            visuals.Add(drawingVisual);
        }


        /// <summary>
        /// Drawing pain image on panel.
        /// </summary>
        public void AddPain()
        {
            Size relSize = new Size();
            relSize.Height = OriginalRectangle.Height / (float)DrawingRectangle.Height;
            relSize.Width = OriginalRectangle.Width / (float)DrawingRectangle.Width;

            DrawingVisual drawingVisual = new DrawingVisual();
            drawingVisual.Opacity = 1;
            DrawingContext drawingContext = drawingVisual.RenderOpen();

            //Drawing all pain images.
            for (int i = 0; i < PainPositions.Count; i++)
            {
                // PainValues runs in parallel with PainPositions, so they must be the same length.
                // The value at the same index picks which pain icon file is loaded.
                double x = Offset.X + (PainPositions[i].X / relSize.Width);
                double y = Offset.Y + (PainPositions[i].Y / relSize.Height);
                string painLink = string.Format("pack://application:,,,/TCS;component/Images/painb32_" + PainValues[i].ToString(System.Globalization.CultureInfo.InvariantCulture) + ".png");
                ImageSource image = Facade.Helper.CreateImage(painLink);
                // The 48-pixel icon is scaled like the image. With relSize 2 it is drawn 24 units
                // wide and centred on the point.
                drawingContext.DrawImage(image, new Rect(x - 24 / relSize.Width, y - 24 / relSize.Height, 48 / relSize.Width, 48 / relSize.Height));
            }
            drawingContext.Close();
            visuals.Add(drawingVisual);
        }
        /// <summary>
        /// Drawing callus image on panel.
        /// </summary>
        public void AddCallus()
        {
            ImageSource image = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/calluiseb32.png");
            Size relSize = new Size();
            relSize.Height = OriginalRectangle.Height / (float)DrawingRectangle.Height;
            relSize.Width = OriginalRectangle.Width / (float)DrawingRectangle.Width;
            DrawingVisual drawingVisual = new DrawingVisual();
            drawingVisual.Opacity = 1;
            DrawingContext drawingContext = drawingVisual.RenderOpen();

            //Drawing callus image.
            for (int i = 0; i < CallusPositions.Count; i++)
            {
                double x = Offset.X + (CallusPositions[i].X / relSize.Width);
                double y = Offset.Y + (CallusPositions[i].Y / relSize.Height);

                // The callus icon uses the same centring and scaling as the pain icon.
                drawingContext.DrawImage(image, new Rect(x - 24 / relSize.Width, y - 24 / relSize.Height, 48 / relSize.Width, 48 / relSize.Height));
            }
            drawingContext.Close();
            visuals.Add(drawingVisual);
        }

        /// <summary>
        /// Drawing the measuremethod line from the right foot to left foot.
        /// </summary>
        public void DrawMeasurement()
        {
            SolidColorBrush whiteBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
            SolidColorBrush blackBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF000000"));
            Pen blackBoard = new Pen(blackBrush, 2);
            Pen blackPen = new Pen(blackBrush, 1);
            Pen blackPen1 = new Pen(blackBrush, 1);
            Pen whitePen = new Pen(whiteBrush, 2);
            DrawingVisual drawingvisual = new DrawingVisual();
            DrawingContext drawingcontext = drawingvisual.RenderOpen();

            //Drawing the measurement line.
            drawingcontext.DrawGeometry(null, whitePen, new LineGeometry(firstPoint, secondPoint));

            //drawing the first point
            drawingcontext.DrawEllipse(null, blackPen, firstPoint, 7, 7);
            drawingcontext.DrawEllipse(null, blackBoard, firstPoint, 12, 12);
            drawingcontext.DrawLine(blackPen1, new Point(firstPoint.X, firstPoint.Y - 16), new Point(firstPoint.X, firstPoint.Y + 16));
            drawingcontext.DrawLine(blackPen1, new Point(firstPoint.X - 16, firstPoint.Y), new Point(firstPoint.X + 16, firstPoint.Y));

            //drawing the second point
            drawingcontext.DrawEllipse(null, blackPen, secondPoint, 7, 7);
            drawingcontext.DrawEllipse(null, blackBoard, secondPoint, 12, 12);
            drawingcontext.DrawLine(blackPen1, new Point(secondPoint.X, secondPoint.Y - 16), new Point(secondPoint.X, secondPoint.Y + 16));
            drawingcontext.DrawLine(blackPen1, new Point(secondPoint.X - 16, secondPoint.Y), new Point(secondPoint.X + 16, secondPoint.Y));
            drawingcontext.Close();
            visuals.Add(drawingvisual);            
        }

        /// <summary>
        /// After measuring the foot length and width, this method is needed to calculate the length and width.
        /// </summary>
        public void CalculateMeasurement()
        {
            // The distance in panel units is divided by the drawn image width, giving a fraction
            // of that width. That fraction is then multiplied by the foot's stored FootWidth.
            double measurement = (firstPoint.X - secondPoint.X) * (firstPoint.X - secondPoint.X) + (firstPoint.Y - secondPoint.Y) * (firstPoint.Y - secondPoint.Y);
            measurement = Math.Sqrt(measurement);
            measurement /= this.DrawingRectangle.Width;
            // Example: a 100-unit line on a 200-unit-wide image gives 0.5. With a FootWidth of 4
            // that shows 2.00 in English mode.
            if (currentLeftOrRight == Data.LeftOrRight.Right)
            {
                measurement = Data.ScanData.Current.RightFlatbedData.FootWidth * measurement;
            }
            else
            {
                measurement = Data.ScanData.Current.LeftFlatbedData.FootWidth * measurement;
            }
            if (Model.AppSettings.CurrentLengthUnitMode == Model.LengthUnit.Inch)
            {
                MessageBox.Show(string.Format("{0:0.00}", measurement) + " " + Strings.OBDAVIO_DrawingFootBitmap_MessageBox_Inch, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                // FootWidth is shown unchanged in English mode. Here it is multiplied by 2.54 cm
                // per inch, so the 2 above shows as 5.08.
                measurement *= 2.54;
                MessageBox.Show(string.Format("{0:0.00}", measurement) + " " + Strings.OBDAVIO_DrawingFootBitmap_MessageBox_Centimeter, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
        #endregion        

        #region Context Menu for Pain and Callus

        /// <summary>
        /// Context menu instance.
        /// </summary>
        public void CreateContextMenu()
        {
            MenuItem mi_Delete = new MenuItem();
            mi_Delete.Header = "Remove";
            System.Windows.Controls.Image image1 = new System.Windows.Controls.Image();
            image1.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/delete16.png");
            mi_Delete.Icon = image1;
            mi_Delete.Click += new RoutedEventHandler(miDelete_Click);
            ctxMenu.Items.Add(mi_Delete);

            MenuItem miMove = new MenuItem();
            miMove.Header = "Move";
            System.Windows.Controls.Image image2 = new System.Windows.Controls.Image();
            image2.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/move.jpg");
            miMove.Icon = image2;
            miMove.Click += new RoutedEventHandler(miMove_Click);
            ctxMenu.Items.Add(miMove);
        }

        /// <summary>
        /// Modify option is Move.
        /// </summary>
        private void miMove_Click(object sender, RoutedEventArgs e)
        {
            currentPainCallusModifyOption = PainCallusModifyOption.Move;
        }

        /// <summary>
        /// This is remove pin and callus method, Save the current pin and callus into PainPoints and Callus Points after remove points.      
        /// </summary>
        private void miDelete_Click(object sender, RoutedEventArgs e)
        {
            // Both indices can be set at once, and each removal is done when its index is not -1.
            // The paired value list is cut at the same index so the lists stay aligned.
            if (painRemoveIndex > -1)
            {
                PainPositions.RemoveAt(painRemoveIndex);
                PainValues.RemoveAt(painRemoveIndex);
            }
            if (callusRemoveIndex > -1)
            {
                CallusPositions.RemoveAt(callusRemoveIndex);
                CallusValues.RemoveAt(callusRemoveIndex);
            }
            // The stored data is rewritten right after the removal, so the scan matches what is on
            // screen.
            SavePainCallus();
        }

        /// <summary>
        /// A method to save remove Pain and Removed Callus points to database.
        /// </summary>
        public void SavePainCallus()
        {
            // The stored pain set is cleared and then rebuilt from the current lists, so
            // afterwards it mirrors PainPositions and PainValues exactly.
            if (currentLeftOrRight == Data.LeftOrRight.Left)
            {
                //Clear the current pain object in database.
                Data.ScanData.Current.LeftFlatbedData.Pain.Clear();
            }
            else
            {
                //Clear the current pain object in database.
                Data.ScanData.Current.RightFlatbedData.Pain.Clear();
            }
            //If the pain point is not null then save the pain points to database.
            if (PainPositions != null)
            {
                for (int i = 0; i < PainPositions.Count; i++)
                {
                    if (currentLeftOrRight == Data.LeftOrRight.Left)
                    {
                        Data.ScanData.Current.LeftFlatbedData.Pain.Add(PainPositions[i], PainValues[i]);
                    }
                    else
                    {
                        Data.ScanData.Current.RightFlatbedData.Pain.Add(PainPositions[i], PainValues[i]);
                    }
                }
            }
            // Callus data is cleared and rebuilt in the same way, from CallusPositions and
            // CallusValues.
            if (currentLeftOrRight == Data.LeftOrRight.Left)
            {
                //Clear the current Callus object in database.
                Data.ScanData.Current.LeftFlatbedData.Callus.Clear();
            }
            else
            {
                //Clear the current Callus object in database.
                Data.ScanData.Current.RightFlatbedData.Callus.Clear();
            }
            //If the current callus object is not null then save the current points to database.
            if (CallusPositions != null)
            {
                for (int i = 0; i < CallusPositions.Count; i++)
                {
                    if (currentLeftOrRight == Data.LeftOrRight.Left)
                    {
                        Data.ScanData.Current.LeftFlatbedData.Callus.Add(CallusPositions[i], CallusValues[i]);
                    }
                    else
                    {
                        Data.ScanData.Current.RightFlatbedData.Callus.Add(CallusPositions[i], CallusValues[i]);
                    }
                }
            }
            //After deleteting the pain and callus points, save them to database.
            FlatbedFunctions.Update();
        }
        #endregion
    }
}
