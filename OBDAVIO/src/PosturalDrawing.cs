/*
 * Renders a pressure-plate balance scan as WPF DrawingVisuals inside a VisualCollection that the
 * element exposes as its visual children. It draws a heat-map bitmap built from a sensor buffer, a
 * legend of nested ellipses with path statistics, the centre-of-pressure (COP) path or a timed
 * playback of it, start/end/farthest markers, a dashed cross and quadrant load percentages.
 * CalculateDrawingAreaEx must run first, because _relativeSize, _rect, _point and _rectangle feed
 * every later coordinate conversion through GetRatioSize. DrawImage clears the whole collection,
 * so each redraw pass (ShowMaxFrame, ShowPreviewRealTime, DrawVisuals) calls it before adding any
 * other layer. Resizing the element reruns ShowMaxFrame, and mouse input can move the cross and
 * recompute the quadrant split.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Data;
using Model;

namespace OBDAVIO
{
    /// <summary>
    /// A FrameworkElement that owns its own VisualCollection instead of a panel of child controls.
    /// WPF reaches the drawn layers only through the VisualChildrenCount and GetVisualChild
    /// overrides below. Both constructors are protected, so only derived types can create it.
    /// </summary>
    public class PosturalDrawing : FrameworkElement
    {

        #region Dependency Properties



        /// <summary>
        /// Registered under the name "PosturalSettings", with a PosturalSettings instance as the
        /// metadata default. In WPF a reference-type default in metadata is one object shared by
        /// every element that sets no value of its own. The Settings property reads it to get the
        /// BackColor handed to the dashed-line drawing calls.
        /// </summary>
        protected static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("PosturalSettings", typeof( PosturalSettings ), typeof( DynamicAcquisition ), new FrameworkPropertyMetadata( new PosturalSettings() ) );

        #endregion Dependency Properties


        #region Data Members

        /// <summary>
        /// Set only by Start, when the device reports error code 0. While it is true, each
        /// ShowPreviewRealTime call appends a timestamped copy of the rotated live buffer to
        /// ObjGaitScanData.Frames.
        /// </summary>
        protected bool IsStarted;
        /// <summary>
        /// Host element whose ActualWidth/ActualHeight size the drawing area. While it is null,
        /// CalculateDrawingAreaEx leaves the geometry untouched, and both
        /// DrawQuadrantsLoadDistribution and DrawQuadrantsLine return at once.
        /// </summary>
        private FrameworkElement _parent;

        /// <summary>
        /// Integer rectangle with origin (1,1) and a size 30 DIPs smaller than _relativeSize. It
        /// crops the live bitmap, and its X/Y are subtracted from every buffer coordinate before
        /// scaling. It is exposed as OriginalRectangle.
        /// </summary>
        private Int32Rect _rect;

        /// <summary>
        /// Destination rectangle, in element coordinates, where the bitmap is drawn: _point as
        /// top-left, the same 30-DIP reduction as _rect. It is exposed as DrawingRectangle.
        /// </summary>
        private Rect _rectangle;


        /// <summary>
        /// Top-left corner that centres the drawing area inside the parent. It is added after
        /// scaling to turn buffer coordinates into element coordinates.
        /// </summary>
        private Point _point;

        /// <summary>
        /// Size of the plate drawing area in DIPs. GetRatioSize divides it by 194 to get DIPs per
        /// buffer cell.
        /// </summary>
        private System.Windows.Size _relativeSize;

        /// <summary>
        /// The fields from here to _ratio are filled together through PrepareImageDesign's out
        /// parameters and shared by DrawCopLine and playBackTimer_Tick. _dc stays open until that
        /// caller closes it, and only then is _visual added to Visuals.
        /// </summary>
        private Pen _penBorder;

        private DrawingVisual _visual;

        private DrawingContext _dc;

        private Size _ratio;

        private Pen _pen;

        /// <summary>
        /// Parent size returned by SetParentSize(1). DrawCopLine uses it to centre Offset.
        /// </summary>
        private Size _dp2Size;

        /// <summary>
        /// Both equal 194 divided by the drawing width or height, and map a pointer offset in DIPs
        /// to a buffer index in CalculateDistribution. Example: w = 388 gives 0.5 horizontally.
        /// </summary>
        private double _sensorVerticalDistributionRatio;
        private double _sensorHorizontalDistributionRatio;

        /// <summary>
        /// Every layer currently shown, in draw order; later entries paint over earlier ones.
        /// Dispose sets it to null, which is why most additions use the ?. operator.
        /// </summary>
        public VisualCollection Visuals;

        /// <summary>
        /// Scan data being displayed: live and max buffers, recorded frames, COP points and
        /// playback flag.
        /// </summary>
        public GaitScanPosturalData ObjGaitScanData;

        /// <summary>
        /// Last bitmap built by ShowMaxFrame or ShowPreviewRealTime. DrawVisuals redraws it without
        /// rebuilding it.
        /// </summary>
        private BitmapSource _source;

        /// <summary>
        /// Named landmark points. ShowToolTip picks a key by position, and DrawLandMarks converts
        /// the values through Helper.GetLandMarks.
        /// </summary>
        protected Dictionary<string, Point> LandMarks;

        private const double Dpi = 300d;

        private const int RulerThickness = 30;

        /// <summary>
        /// COP sign drawn on the previous playback tick. DrawCopSign removes it when a new sign is
        /// added, so only one sign stays visible.
        /// </summary>
        private Visual _previousVisual;

        /// <summary>
        /// The dashed cross currently shown. Both DrawQuadrantsLine overloads remove the old one
        /// before adding a new one, so there is never more than one cross.
        /// </summary>
        private DrawingVisual _copSight;

        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher thread that created it, so the playback
        /// handler can change Visuals and the main window's ribbon directly.
        /// </summary>
        private readonly DispatcherTimer _playBackTimer = new DispatcherTimer();

        /// <summary>
        /// Toggled on every left-button release. While it is true, mouse movement keeps moving the
        /// cross and recomputing the quadrant split.
        /// </summary>
        private bool _moving = false;

        /// <summary>
        /// Built lazily on the first CalculateDistribution call from MaxBuffer rotated 180°.
        /// Nothing in this class resets it, so later clicks reuse that first snapshot.
        /// </summary>
        float[] _distribution = null;

        /// <summary>
        /// Index of the first COP point in the current playback batch. DrawCopLine sets it to 0,
        /// and each tick adds 6.
        /// </summary>
        private int _start = 0;

        /// <summary>
        /// The eight text visuals (four corners, four edge sums) from the last
        /// DrawQuadrantsLoadDistribution call. They are kept so that call can remove them before
        /// adding new ones.
        /// </summary>
        private readonly List<Visual> _quadrantDistribution = new List<Visual>();

        #endregion


        #region P/INVOKE

        /// <summary>
        /// The native handle of the calling thread's active window is passed to Screen.FromHandle
        /// to find the monitor. Its height chooses the legend font size in DrawZones.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetActiveWindow();

        #endregion P/INVOKE
        #region Constructors
        /// <summary>
        /// Gives the element its own scan-data object, with the globally configured palette mode
        /// and the NewGaitScan type. Init then creates the collections and hooks SizeChanged.
        /// </summary>
        protected PosturalDrawing()
        {
            ObjGaitScanData = new GaitScanPosturalData() { PaletteMode = Data.Globals.ConnectedPlatePaletteMode, ScanTypeId = ScanTypeId.NewGaitScan };

            Init();
        }


        /// <summary>
        /// Wraps caller-supplied scan data. It repeats the setup that Init does for the default
        /// constructor, because this constructor does not call Init.
        /// </summary>
        protected PosturalDrawing(GaitScanPosturalData objGaitScanData)
        {
            LandMarks = new Dictionary<string, Point>();

            Visuals = new VisualCollection( this );

            ObjGaitScanData = objGaitScanData;

            SizeChanged += PosturalDrawing_SizeChanged;
        }



        /// <summary>
        /// Creates LandMarks and Visuals and subscribes the resize handler. Visuals must exist
        /// before any draw call, or every ?. addition is skipped.
        /// </summary>
        private void Init()
        {
            LandMarks = new Dictionary<string, Point>();
            Visuals = new VisualCollection( this );
            SizeChanged += PosturalDrawing_SizeChanged;
        }

        #endregion Constructors

        #region Event Handlers

        /// <summary>
        /// The flag is flipped before recomputing, so the cross is drawn OrangeRed when following
        /// starts and DarkGray when it freezes on the second click.
        /// </summary>
        private void OnMouseLeftButtonUp( object sender, MouseButtonEventArgs e )
        {
            _moving = !_moving;
            CalculateDistribution( e.GetPosition( (UIElement)sender ) );
            return;
        }

        private void OnMouseMove( object sender, MouseEventArgs e )
        {
            if (_moving)
                CalculateDistribution( e.GetPosition( (UIElement)sender ) );
        }

        #endregion Event Handlers


        #region Public Methods and Operators

        /// <summary>
        /// Redraws the cross at the pointer, then turns the pointer position into a sensor-buffer
        /// cell. It subtracts the drawing origin _point, scales by the distribution ratio and
        /// floors the result. Example: ratio 0.5 with the pointer 100 DIPs right of _point gives
        /// column 50. The load split around that cell comes from CalcQuadrantsLoadDistributionEx
        /// and is drawn as percentages.
        /// </summary>
        private void CalculateDistribution( Point click )
        {
            DrawQuadrantsLine( click, _moving ? Brushes.OrangeRed : Brushes.DarkGray );
            var pClick = new Point
            {
                X = Math.Floor( (click.X - _point.X) * _sensorHorizontalDistributionRatio ),
                Y = Math.Floor( (click.Y - _point.Y) * _sensorVerticalDistributionRatio )
            };

            if (_distribution == null)
                _distribution = ObjGaitScanData.MaxBuffer.ToArray().Rotate180();

            var ret = _distribution.CalcQuadrantsLoadDistributionEx( pClick );
            DrawQuadrantsLoadDistribution( ret );
        }

        /// <summary>
        /// Detaches the parent and empties Visuals, logging any exception from Clear rather than
        /// letting it escape, and then stops the postural scan. Afterwards Visuals is null, so
        /// VisualChildrenCount reports 0 and the ?. draw calls add nothing.
        /// </summary>
        public virtual void Dispose()
        {
            _parent = null;
            if (Visuals != null)
            {
                try
                {
                    Visuals.Clear();
                }
                catch (Exception ex)
                {
                    welvario.logger.LoggerAsync.Current.LogError(ex);
                }

                Visuals = null;
            }
            Functions.GaitScanFunctions.StopPosturalScan();

        }

        /// <summary>
        /// Every size change rebuilds the full max-pressure view, because all cached geometry
        /// depends on the parent size.
        /// </summary>
        private void PosturalDrawing_SizeChanged( object sender, SizeChangedEventArgs e )
        {
            ShowMaxFrame();
        }



        #endregion Public Methods and Operators

        #region Explicit Interface Methods


        /// <summary>
        /// Returns 0 while Visuals is null, so WPF requests no children after Dispose.
        /// </summary>
        protected override int VisualChildrenCount => Visuals == null ? 0 : Visuals.Count;

        /// <summary>
        /// WPF calls this with indexes from 0 to VisualChildrenCount - 1 to walk the drawn layers
        /// in order.
        /// </summary>
        protected override Visual GetVisualChild( int index )
        {
            if (index < 0 || index > Visuals.Count)
            {
                throw new ArgumentOutOfRangeException( "index" );
            }

            return Visuals[index];
        }

        #endregion Explicit Interface Methods

        #region Properties

        /// <summary>
        /// Centring offset computed in DrawCopLine from SetParentSize(1). DrawCopSign and
        /// DrawLandMarks add it to their positions, so DrawCopLine must have run first.
        /// </summary>
        public Point Offset { get; private set; }


        private PosturalSettings Settings
        {
            get
            {
                return (PosturalSettings)GetValue( SettingsProperty );
            }
            set
            {
                SetValue( SettingsProperty, value );
            }
        }

        public Int32Rect OriginalRectangle => _rect;

        public Rect DrawingRectangle => _rectangle;



        #endregion Properties

        #region Methods

        /// <summary>
        /// Must be called before any drawing. Without a parent, CalculateDrawingAreaEx cannot size
        /// the area and the quadrant overlays return early.
        /// </summary>
        public void SetParent( FrameworkElement parent )
        {
            _parent = parent;
        }

        private void Clear()
        {
            Visuals?.Clear();
        }


        /// <summary>
        /// Live-preview pass. PlateHandler.PreviewStaticDevice is called with the data and the
        /// current rotation before MainBuffer is read. While recording, the rotated buffer is
        /// copied into a new frame. The bitmap is then built and cropped to _rect, which is why
        /// CalculateDrawingAreaEx runs between those two steps. DrawImage clears the old layers
        /// before the live quadrants are added on top.
        /// </summary>
        internal void ShowPreviewRealTime()
        {
            PlateHandler.PreviewStaticDevice( ObjGaitScanData, (int)AppSettings.CurrentStaticRotation, null );

            if (IsStarted)
            {

                // The frame array has the length of MainBuffer, and Array.Copy takes that many
                // values from the rotated copy.
                var frame = new PosturalFrame { Frame = new float[ObjGaitScanData.MainBuffer.Length] };
                Array.Copy( ObjGaitScanData.MainBuffer.Rotate90CCW(), frame.Frame, ObjGaitScanData.MainBuffer.Length );
                // Local time with seven fractional-second digits, e.g. "20240131-142530" followed
                // by the fraction, so successive frames keep distinct stamps.
                frame.DateTimeStemp = DateTime.Now.ToString( format: "yyyyMMdd-HHmmssfffffff" );

                ObjGaitScanData.Frames.Add( frame );
            }

            _source = ObjGaitScanData.MainBuffer.Rotate90CCW().GetFrame( ObjGaitScanData.ScanTypeId, ObjGaitScanData.Divider,0 );
            CalculateDrawingAreaEx();
            var croppedBitmap = _source.CropBitmap( _rect );

            // A one-way latch: the global flag is set the first time the buffer reports itself
            // started and is never cleared here.
            if (!AppSettings.IsStarted)
            {
                if (ObjGaitScanData.MainBuffer.IsStarted())
                {
                    AppSettings.IsStarted = true;                   
                }
            }

            DrawImage( croppedBitmap, _rectangle );
            DrawLiveQuadrants();
        }

        /// <summary>
        /// The side length is the truncated square root of the buffer length. Only a 324-wide
        /// buffer is reduced: every 5th row and column from 0 to 315 is copied into a 64×64 array,
        /// row by row. Example: i = 5, j = 10 reads inputbuffer[5*324+10] = [1630] and stores it at
        /// 1*64+2 = 66. That grid goes to InterpolateRawData with factor 2. Any other size returns
        /// the input array itself, not a copy.
        /// </summary>
        private float[] ReduesBuffer(float[] inputbuffer)
        {
            float[] interopolationData = new float[4096];
            int mtrixSize = (int)Math.Sqrt( inputbuffer.Length );
            
            if (mtrixSize == 324)
            {
                int counterRow = 0;
                for (int i = 0; i < 320; i += 5)
                {
                    for (int j = 0; j < 320; j += 5)
                    {
                        interopolationData[counterRow++] = inputbuffer[i * mtrixSize + j];
                    }
                }
                interopolationData = RSAClient.Helpers.AlgorithmHelper.InterpolateRawData( 64, 64, interopolationData, 2 );
            }
            else
            {
                interopolationData = inputbuffer;
            }
            return interopolationData;
        }

        /// <summary>
        /// Builds the max-pressure view and shows a wait cursor while it runs. The geometry is
        /// recomputed after the bitmap is made and before any layer is drawn. DrawImage runs first
        /// because it clears Visuals; zones, quadrant text, the dashed cross, the COP line (or
        /// playback) and the scatter markers then stack on top in that order.
        /// </summary>
        internal void ShowMaxFrame()
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            // Old scans use the old reversed transparent palette, and every other scan type uses
            // the modern one.
            var rPal = ObjGaitScanData.ScanTypeId == ScanTypeId.OldGaitScan ? PaletteFactory.OldReversedTransparentPalette : PaletteFactory.ModernReversedTransparentPalette;
            // A stored MaxFrame is used as it is. Otherwise MaxBuffer is rotated 90°
            // counter-clockwise, which is the same rotation the live path applies.
            float[] MaxData = ObjGaitScanData.MaxFrame?.Frame.ToArray() ?? ObjGaitScanData.MaxBuffer.ToArray().Rotate90CCW();
            // A 324×324 buffer becomes the interpolated reduced grid here, and any other size
            // passes through unchanged.
            MaxData = ReduesBuffer(MaxData);
            Data.DataHandler.FlushScanData(MaxData.ToList(), 0, Data.LeftOrRight.Both);
            _source = MaxData.GetFrame(ObjGaitScanData.Divider, rPal,0);
            CalculateDrawingAreaEx();
            DrawImage( _source, _rectangle );
            DrawZones( ObjGaitScanData.COPPoints, _point );
            DrawQuadrantsLoadDistribution( ObjGaitScanData.QuadrantsLoadDistribution );
            DrawQuadrantsLine();
            DrawCopLine();
            DrawCopScatter();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Scales a physical length into DIPs. The drawing height, measured in the current unit, is
        /// divided by the plate's Width; in cm mode the Width is first multiplied by 2.54. Example:
        /// a 10 cm drawing height against Width*2.54 = 20 gives 0.5, so 7 becomes 3.5.
        /// </summary>
        private double CalculateHeightRatio( double height )
        {
            double ret = 0;
            if (AppSettings.CurrentLengthUnitMode == Model.LengthUnit.Cm)
            {
                double cmHeight = DrawingRectangle.Height.DipToCm();
                ret = cmHeight / (double)(TcsConstants.RealPlateSize.Width * 2.54f);
            }
            else
            {
                double inchHeight = DrawingRectangle.Height.DipToInch();
                ret = inchHeight / (double)TcsConstants.RealPlateSize.Width;
            }
            return height * ret;
        }

        /// <summary>
        /// Both unit branches compute the same ret = height / 2.54 / 12.8 *
        /// OriginalRectangle.Height. The unit only changes pixesRatio, which is the exact
        /// reciprocal of the factor in CalculateHeightRatio. When DrawZones nests the two calls,
        /// the unit factors cancel, and the ellipse radius becomes height / 2.54 / 12.8 *
        /// _rect.Height. Example: 7 with _rect.Height 370 gives about 79.7 DIPs.
        /// </summary>
        private double CalculateHeightPixesRatio( double height )
        {
            double ret = 0;
            double pixesRatio = 0;
            if (AppSettings.CurrentLengthUnitMode == Model.LengthUnit.Cm)
            {
                pixesRatio = (double)(TcsConstants.RealPlateSize.Width * 2.54f) / DrawingRectangle.Height.DipToCm();
                ret = height / 2.54 / 12.8 * OriginalRectangle.Height;
            }
            else
            {
                pixesRatio = (double)TcsConstants.RealPlateSize.Width / DrawingRectangle.Height.DipToInch();
                ret = height / 2.54 / 12.8 * OriginalRectangle.Height;
            }
            return ret * pixesRatio;
        }

        /// <summary>
        /// The width counterpart of CalculateHeightRatio: the drawing width is paired with the
        /// plate's Height, in inches, or in cm after multiplying by 2.54.
        /// </summary>
        private double CalculateWidthRatio( double width )
        {
            double ret = 0;
            if (AppSettings.CurrentLengthUnitMode == Model.LengthUnit.Cm)
            {
                double cmWidth = DrawingRectangle.Width.DipToCm();
                ret = cmWidth / (double)(TcsConstants.RealPlateSize.Height * 2.54f);
            }
            else
            {
                double inchWidth = DrawingRectangle.Width.DipToInch();
                ret = inchWidth / (double)TcsConstants.RealPlateSize.Height;
            }
            return width * ret;
        }

        /// <summary>
        /// Mirrors CalculateHeightPixesRatio with 19.2 and OriginalRectangle.Width. Nested inside
        /// CalculateWidthRatio it reduces to width / 2.54 / 19.2 * _rect.Width in either unit mode.
        /// </summary>
        private double CalculateWidthPixesRatio( double width )
        {
            double ret = 0;
            double pixesRatio = 0;
            if (AppSettings.CurrentLengthUnitMode == Model.LengthUnit.Cm)
            {
                pixesRatio = (double)(TcsConstants.RealPlateSize.Height * 2.54f) / DrawingRectangle.Width.DipToCm();
                ret = width / 2.54 / 19.2 * OriginalRectangle.Width;
            }
            else
            {
                pixesRatio = (double)TcsConstants.RealPlateSize.Height / DrawingRectangle.Width.DipToInch();
                ret = width / 2.54 / 19.2 * OriginalRectangle.Width;
            }
            return ret * pixesRatio;
        }

        

        /// <summary>
        /// Scales dx by 19.2/1583 and dy by 12.8/798 separately before taking the Euclidean length.
        /// In cm mode the result is then multiplied by 2.54. Example: dx = 1583, dy = 0 gives 19.2,
        /// or 48.768 in cm mode.
        /// </summary>
        private double GetLengthFromTwoPoints( Point p1, Point p2, Point offset )
        {
            double x = p2.X - p1.X;
            double y = p2.Y - p1.Y;
            x = x / 1583 * 19.2;
            y = y / 798 * 12.8;

            var ret = Math.Sqrt( Math.Pow( x, 2 ) + Math.Pow( y, 2 ) );
            if (AppSettings.CurrentLengthUnitMode == Model.LengthUnit.Cm)
            {
                ret = ret * 2.54d;
            }
            return ret;
        }

        /// <summary>
        /// Reads points[0] to seed the bounds and the path walk, so at least one point is required.
        /// Points with a NaN coordinate are dropped before the loop. The path length adds each step
        /// from the previous point, and the first step (points[0] to itself) adds 0 when points[0]
        /// survived the filter. The out width and height are extent lengths multiplied by the fixed
        /// ratios. The returned rectangle is the bounding box in element coordinates.
        /// </summary>
        private  Rect GetPosturalAreaRect( List<Point> points, Point offset,out double totallen,out double areaWidth ,out double areaHeight)
        {
            var ratio = GetRatioSize();
            var minX = points[0].X;
            var minY = points[0].Y;
            var maxX = points[0].X;
            var maxY = points[0].Y;

            totallen = 0;
            Point pPoint = points[0];
            points = points.Where( p => !double.IsNaN( p.X ) && !double.IsNaN( p.Y ) ).ToList();
            foreach (Point point in points)
            {
                if (point.X < minX)
                {
                    minX = point.X;
                }
                if (point.Y < minY)
                {
                    minY = point.Y;
                }
                if (point.X > maxX)
                {
                    maxX = point.X;
                }
                if (point.Y > maxY)
                {
                    maxY = point.Y;
                }
                totallen += GetLengthFromTwoPoints( pPoint, point, offset );
                pPoint = point;
            }


            var fixedRatio = GetFixedRatioSize();
            // Example: a horizontal extent whose length is 2.0 is multiplied by 1613/194 ≈ 8.314,
            // giving about 16.63.
            areaWidth = GetLengthFromTwoPoints( new Point( minX, 0 ), new Point( maxX, 0 ), offset ) * fixedRatio.Width;
            areaHeight = GetLengthFromTwoPoints( new Point( 0, minY ), new Point( 0, maxY ), offset )* fixedRatio.Height;
            // Buffer coordinates go to element coordinates: subtract the crop origin, scale by
            // DIPs per cell, then add the offset. Any value past the drawing area is pulled back
            // to 10 DIPs inside it. Example: 520 against width 500 becomes 490.
            maxX = (maxX - _rect.X) * ratio.Width;
            maxY = (maxY - _rect.Y) * ratio.Height;
            if (maxX > _relativeSize.Width)
            {
                maxX = _relativeSize.Width - 10;
            }
            if (maxY > _relativeSize.Height)
            {
                maxY = _relativeSize.Height - 10;
            }
            maxX = maxX + offset.X;
            maxY = maxY + offset.Y;

            minX = (minX - _rect.X) * ratio.Width;
            minY = (minY - _rect.Y) * ratio.Height;
            if (minX > _relativeSize.Width)
            {
                minX = _relativeSize.Width - 10;
            }
            if (minY > _relativeSize.Height)
            {
                minY = _relativeSize.Height - 10;
            }
            minX = minX + offset.X;
            minY = minY + offset.Y;
            var ret = new Rect( new Point( minX, minY ), new Point( maxX, maxY ) );

            return ret;
        }

        /// <summary>
        /// Draws one visual holding three parts: a marker-colour key, five translucent ellipses
        /// nested around the first COP point, and the path statistics with their bounding box. A
        /// null list draws nothing. Text positions are measured upward from the bottom of the
        /// drawing area minus offsetTop, 20 DIPs per row.
        /// </summary>
        private void DrawZones( List<Point> points, Point offset )
        {
            if (points == null)
                return;

            var zone = points.FirstOrDefault();

            var ratio = GetRatioSize();
            var blackBrush = new SolidColorBrush();
            var btxt = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#FF000000" ) );


            var pen = new Pen();

            var p1 = new Point();
            IntPtr activeWindowHandle = GetActiveWindow();
            var winScreen = System.Windows.Forms.Screen.FromHandle( activeWindowHandle );
            var screenHeight = winScreen.Bounds.Height;
            var screenWidth = winScreen.Bounds.Width;
            int fixedRatio = 12;
            int offsetTop = 60;
            // Monitors 768 pixels tall or smaller get 9-point text instead of 12. The vertical
            // offset is 60 in both cases.
            if (screenHeight <= 768)
            {
                fixedRatio = 9;
                offsetTop = 60;
            }

            // The first point goes through the same origin subtraction, scaling and 10-DIP clamp
            // as GetPosturalAreaRect, so the ellipses centre on the path's start.
            var x = (zone.X - _rect.X) * ratio.Width;
            var y = (zone.Y - _rect.Y) * ratio.Height;
            if (x > _relativeSize.Width)
            {
                x = _relativeSize.Width - 10;
            }
            if (y > _relativeSize.Height)
            {
                y = _relativeSize.Height - 10;
            }
            p1.X = x + offset.X;
            p1.Y = y + offset.Y;
           
            var drawingVisual = new DrawingVisual();
            var drawingContext = drawingVisual.RenderOpen();

            var row = new Rect();
            FormattedText formattedTextCol1 = null;
            FormattedText formattedTextCol2 = null;
            FormattedText formattedTextCol3 = null;
            FormattedText formattedTextCol4 = null;
            FormattedText formattedTextCol5 = null;
            FormattedText formattedTextCol6 = null;
            FormattedText formattedTextCol7 = null;
            Point columnLocation = new Point();

            // Every swatch is a 60×15 rectangle. Its caption starts 5 DIPs to the right of it.
            row.Width = 60;
            row.Height = 15;
            var scaleRatio = new Size();
            scaleRatio.Height = OriginalRectangle.Height / (float)DrawingRectangle.Height;
            scaleRatio.Width = OriginalRectangle.Width / (float)DrawingRectangle.Width;


            formattedTextCol5 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_StartPoint, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );

            formattedTextCol6 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_EndPoint, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
            formattedTextCol7 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_MaxPoint, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );


            // The three key rows share the colours that DrawCopScatter uses: black for the
            // farthest point at the bottom, blue for the end 20 DIPs up, green for the start 40
            // DIPs up. Each dot sits 7 DIPs left of its caption and 8 DIPs lower.
            columnLocation.X = 15;
            columnLocation.Y = _relativeSize.Height - 0 - offsetTop;
            drawingContext.DrawText( formattedTextCol7, columnLocation );
            columnLocation.X = 8;
            columnLocation.Y = _relativeSize.Height - 0 - offsetTop + 8;
            blackBrush = new SolidColorBrush( Color.FromArgb( 255, 0, 0, 0 ) );
            pen = new Pen( blackBrush, 7 );
            drawingContext.DrawEllipse( blackBrush, pen, columnLocation, 4, 4 );
            columnLocation.X = 15;
            columnLocation.Y = _relativeSize.Height - 20 - offsetTop;
            drawingContext.DrawText( formattedTextCol6, columnLocation );
            columnLocation.X = 8 ;
            columnLocation.Y = _relativeSize.Height - 20 - offsetTop + 8;
            blackBrush = new SolidColorBrush( Color.FromArgb( 255, 0, 99, 255 ) );
            pen = new Pen( blackBrush, 7 );
            drawingContext.DrawEllipse( blackBrush, pen, columnLocation, 4, 4 );
            columnLocation.X = 15;
            columnLocation.Y = _relativeSize.Height - 40 - offsetTop;
            drawingContext.DrawText( formattedTextCol5, columnLocation );
            columnLocation.X = 8;
            columnLocation.Y = _relativeSize.Height - 40 - offsetTop + 8;
            blackBrush = new SolidColorBrush( Color.FromArgb( 255, 50, 255, 13 ) );
            pen = new Pen( blackBrush, 7 );
            drawingContext.DrawEllipse( blackBrush, pen, columnLocation, 4, 4 );




            // The outermost ellipse has base radius 7. Its magenta swatch sits alone in the top
            // legend row, 140 DIPs above the base line.
            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#2FFF00FF" ) );
            pen = new Pen( blackBrush, 1 );
            drawingContext.DrawEllipse( blackBrush, pen, p1, CalculateWidthRatio( CalculateWidthPixesRatio( 7 ) ), CalculateHeightRatio( CalculateHeightPixesRatio( 7 ) ) );
            row.X = 5;
            row.Y = _relativeSize.Height - 140 - offsetTop;
            columnLocation.X = row.X + row.Width + 5;
            columnLocation.Y = row.Y;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            if (AppSettings.CurrentLengthUnitMode == Model.LengthUnit.Cm)
            {
                formattedTextCol1 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_700CM, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
            }
            else
            {
                formattedTextCol1 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_275inch, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
            }
            drawingContext.DrawText( formattedTextCol1, columnLocation );
            
            // Each lower swatch row is painted with every outer colour first and then its own. For
            // example, the row at -100 gets magenta, blue and green, so each swatch shows the
            // blended tint of the ring area where those ellipses overlap.
            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#2FFF00FF" ) );
            pen = new Pen( blackBrush, 1 );
            row.X = 5;
            row.Y = _relativeSize.Height - 120 - offsetTop;
            columnLocation.X = row.X + row.Width + 5;
            columnLocation.Y = row.Y;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#2F0000FF" ) );
            pen = new Pen( blackBrush, 1 );
            // Second ring, base radius 5.6, blue. The radii step down by 1.2 each (7, 5.6, 4.4,
            // 3.2), and the innermost ring uses 2.
            drawingContext.DrawEllipse( blackBrush, pen, p1, CalculateWidthRatio( CalculateWidthPixesRatio( 5.6 ) ), CalculateHeightRatio( CalculateHeightPixesRatio( 5.6 ) ) );
            row.X = 5;
            row.Y = _relativeSize.Height - 120 - offsetTop;
            columnLocation.X = row.X + row.Width + 5;
            columnLocation.Y = row.Y;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            if (AppSettings.CurrentLengthUnitMode == Model.LengthUnit.Cm)
            {
                formattedTextCol1 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_560CM, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
            }
            else
            {
                formattedTextCol1 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_220inch, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
            }
            drawingContext.DrawText( formattedTextCol1, columnLocation );

            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#2FFF00FF" ) );
            pen = new Pen( blackBrush, 1 );
            row.X = 5;
            row.Y = _relativeSize.Height - 100 - offsetTop;
            columnLocation.X = row.X + row.Width + 5;
            columnLocation.Y = row.Y;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#2F0000FF" ) );
            pen = new Pen( blackBrush, 1 );
            row.X = 5;
            row.Y = _relativeSize.Height - 100 - offsetTop;
            columnLocation.X = row.X + row.Width + 5;
            columnLocation.Y = row.Y;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#2F00FF00" ) );
            pen = new Pen( blackBrush, 1 );
            drawingContext.DrawEllipse( blackBrush, pen, p1, CalculateWidthRatio( CalculateWidthPixesRatio( 4.4 ) ), CalculateHeightRatio( CalculateHeightPixesRatio( 4.4 ) ) );
            row.X = 5;
            row.Y = _relativeSize.Height - 100 - offsetTop;
            columnLocation.X = row.X + row.Width + 5;
            columnLocation.Y = row.Y;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            if (AppSettings.CurrentLengthUnitMode == Model.LengthUnit.Cm)
            {
                formattedTextCol1 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_440CM, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
            }
            else
            {
                formattedTextCol1 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_173inch, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
            }
            drawingContext.DrawText( formattedTextCol1, columnLocation );

            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#2FFF00FF" ) );
            pen = new Pen( blackBrush, 1 );
            row.X = 5;
            row.Y = _relativeSize.Height - 80 - offsetTop;
            columnLocation.X = row.X + row.Width + 5;
            columnLocation.Y = row.Y;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#2F0000FF" ) );
            pen = new Pen( blackBrush, 1 );
            row.X = 5;
            row.Y = _relativeSize.Height - 80 - offsetTop;
            columnLocation.X = row.X + row.Width + 5;
            columnLocation.Y = row.Y;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#2F00FF00" ) );
            pen = new Pen( blackBrush, 1 );
            row.X = 5;
            row.Y = _relativeSize.Height - 80 - offsetTop;
            columnLocation.X = row.X + row.Width + 5;
            columnLocation.Y = row.Y;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#2FFF0000" ) );
            pen = new Pen( blackBrush, 1 );
            drawingContext.DrawEllipse( blackBrush, pen, p1, CalculateWidthRatio( CalculateWidthPixesRatio( 3.2 ) ), CalculateHeightRatio( CalculateHeightPixesRatio( 3.2 ) ) );
            row.X = 5;
            row.Y = _relativeSize.Height - 80 - offsetTop;
            columnLocation.X = row.X + row.Width + 5;
            columnLocation.Y = row.Y;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            if (AppSettings.CurrentLengthUnitMode == Model.LengthUnit.Cm)
            {
                formattedTextCol1 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_320CM, System.Globalization.CultureInfo.InstalledUICulture, FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
            }
            else
            {
                formattedTextCol1 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_126inch, System.Globalization.CultureInfo.InstalledUICulture, FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
            }
            drawingContext.DrawText( formattedTextCol1, columnLocation );

            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#2FFF00FF" ) );
            pen = new Pen( blackBrush, 1 );
            row.X = 5;
            row.Y = _relativeSize.Height - 60 - offsetTop;
            columnLocation.X = row.X + row.Width + 5;
            columnLocation.Y = row.Y;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#2F0000FF" ) );
            pen = new Pen( blackBrush, 1 );
            row.X = 5;
            row.Y = _relativeSize.Height - 60 - offsetTop;
            columnLocation.X = row.X + row.Width + 5;
            columnLocation.Y = row.Y;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#2F00FF00" ) );
            pen = new Pen( blackBrush, 1 );
            row.X = 5;
            row.Y = _relativeSize.Height - 60 - offsetTop;
            columnLocation.X = row.X + row.Width + 5;
            columnLocation.Y = row.Y;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#2FFF0000" ) );
            pen = new Pen( blackBrush, 1 );
            row.X = 5;
            row.Y = _relativeSize.Height - 60 - offsetTop;
            columnLocation.X = row.X + row.Width + 5;
            columnLocation.Y = row.Y;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#2F000000" ) );
            pen = new Pen( blackBrush, 1 );
            drawingContext.DrawEllipse( blackBrush, pen, p1, CalculateWidthRatio( CalculateWidthPixesRatio( 2 ) ), CalculateHeightRatio( CalculateHeightPixesRatio( 2 ) ) );
            row.X = 5;
            row.Y = _relativeSize.Height - 60 - offsetTop;
            columnLocation.X = row.X + row.Width + 5;
            columnLocation.Y = row.Y;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            if (AppSettings.CurrentLengthUnitMode == Model.LengthUnit.Cm)
            {
                formattedTextCol1 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_200CM, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
            }
            else
            {
                formattedTextCol1 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_078inch, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
            }
            drawingContext.DrawText( formattedTextCol1, columnLocation );

            // Light grey box around the NaN-free COP extent, drawn over the rings, with the
            // statistics text beside it.
            blackBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#8FD0D0D0" ) );
            pen = new Pen( blackBrush, 1 );
           
            var totalLength = 0.0;
            var areaWidth = 0.0;
            var areaHeight = 0.0;
            row = GetPosturalAreaRect( points, offset, out totalLength, out areaWidth, out areaHeight );
            // Path length divided by a fixed 30. Example: 45.00 becomes 1.50, shown with the
            // velocity unit for the current length mode.
            var velocity = totalLength / 30;
            drawingContext.DrawRectangle( blackBrush, pen, row );
            if (AppSettings.CurrentLengthUnitMode == Model.LengthUnit.Cm)
            {
                formattedTextCol2 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_Velocity + velocity.ToString( "0.00" ) + " " + TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_Velocity_UOM_CMPerS, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
                formattedTextCol3 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_AreaWidth + areaWidth.ToString( "0.00" ) + " " + TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_AreaWidth_UOM_CM, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
                formattedTextCol4 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_AreaHeight + areaHeight.ToString( "0.00" ) + " " + TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_AreaHeight_UOM_CM, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
                formattedTextCol1 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_TotalLength + totalLength.ToString( "0.00" ) + " " + TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_TotalLength_UOM_CM, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
            }
            else
            {
                formattedTextCol2 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_Velocity + velocity.ToString( "0.00" ) + " " + TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_Velocity_UOM_InchPerS, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
                formattedTextCol3 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_AreaWidth + areaWidth.ToString( "0.00" ) + " " + TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_AreaWidth_UOM_INCH, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
                formattedTextCol4 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_AreaHeight + areaHeight.ToString( "0.00" ) + " " + TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_AreaHeight_UOM_INCH, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
                formattedTextCol1 = new FormattedText( TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_TotalLength + totalLength.ToString( "0.00" ) + " " + TeltaTec.Resources.Strings.OBDAVIO_PosturalDrawing_TotalLength_UOM_INCH, new CultureInfo( "en-us" ), FlowDirection.LeftToRight, new Typeface( "Verdana" ), fixedRatio, btxt, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
            }
            // The statistics are stacked bottom to top, 20 DIPs apart, above the legend: total
            // length, velocity, area height, area width.
            columnLocation.X = 5;
            columnLocation.Y = _relativeSize.Height - 160 - offsetTop;
            drawingContext.DrawText( formattedTextCol1, columnLocation );
            columnLocation.X = 5;
            columnLocation.Y = _relativeSize.Height - 180 - offsetTop;
            drawingContext.DrawText( formattedTextCol2, columnLocation );
            columnLocation.X = 5;
            columnLocation.Y = _relativeSize.Height - 200 - offsetTop;
            drawingContext.DrawText( formattedTextCol4, columnLocation );
            columnLocation.X = 5;
            columnLocation.Y = _relativeSize.Height - 220 - offsetTop;
            drawingContext.DrawText( formattedTextCol3, columnLocation );

            // The context must be closed before the visual renders its content. The visual is
            // added only after everything is drawn into it.
            drawingContext.Close();
            Visuals?.Add( drawingVisual );
        }

        /// <summary>
        /// Fits the plate aspect ratio (Height/Width) into the parent with a 1-DIP inset, shrinking
        /// whichever side overflows. Example: parent 800×600 with plateRatio 1.5 takes the else
        /// branch, giving 900×600. Width then overflows, so the result becomes 800×533.3, centred
        /// 33.3 DIPs from the top.
        /// </summary>
        private void CalculateDrawingArea()
        {
            if (_parent == null)
                return;

            double parentRatio = _parent.ActualWidth / _parent.ActualHeight;
            double plateRatio = (double)(TcsConstants.RealPlateSize.Height / TcsConstants.RealPlateSize.Width);
            _relativeSize = new Size();
            if (plateRatio > parentRatio && parentRatio < 1)
            {
                _relativeSize.Width = _parent.ActualWidth;
                _relativeSize.Height = _relativeSize.Width / plateRatio;
            }
            else
            {
                _relativeSize.Height = _parent.ActualHeight;
                _relativeSize.Width = _relativeSize.Height * plateRatio;
            }

            if (_relativeSize.Width > _parent.ActualWidth)
            {
                _relativeSize.Width = _parent.ActualWidth;
                _relativeSize.Height = _relativeSize.Width / plateRatio;
            }

            if (_relativeSize.Height > _parent.ActualHeight)
            {
                _relativeSize.Height = _parent.ActualHeight;
                _relativeSize.Width = _relativeSize.Height * plateRatio;
            }

            _rect = new Int32Rect( 1, 1, (int)_relativeSize.Width - 1, (int)_relativeSize.Height - 1 );
            _point = new Point( (_parent.ActualWidth - _relativeSize.Width) / 2, (_parent.ActualHeight - _relativeSize.Height) / 2 );
            _rectangle = new Rect( _point.X, _point.Y, _relativeSize.Width - 1, _relativeSize.Height - 1 );
        }

        /// <summary>
        /// Sizes the area from the parent's area and the primary screen's working-area aspect
        /// xRatio, rather than from the plate ratio alone. The height uses xRatio, while the width
        /// uses xRatio only when it is below 1.3, and a factor of 1 otherwise. Each side is capped
        /// at the parent size. The 194-cell buffer is mapped onto the result for click hit-testing,
        /// and 30 DIPs are taken off for both rectangles, which are then centred. Without a parent,
        /// the previous geometry stays as it was.
        /// </summary>
        public void CalculateDrawingAreaEx()
        {
            var screenSize = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;

            if (_parent != null)
            {
                var maxBufferLength = 194.0;
                var xRatio = (float)screenSize.Width / screenSize.Height;
                var area = _parent.ActualWidth * _parent.ActualHeight * xRatio;
                var h = area / (TcsConstants.RealPlateSize.Height * 60);
                var w = (_parent.ActualWidth * _parent.ActualHeight * (xRatio < 1.3 ? xRatio : 1)) / (TcsConstants.RealPlateSize.Width * 60);

                h = h > _parent.ActualHeight ? _parent.ActualHeight : h;
                w = w > _parent.ActualWidth ? _parent.ActualWidth : w;

                _sensorHorizontalDistributionRatio = maxBufferLength / w;
                _sensorVerticalDistributionRatio = maxBufferLength / h;


                _relativeSize = new Size { Height = h, Width = w };
                _rect = new Int32Rect( 1, 1, (int)_relativeSize.Width - 30, (int)_relativeSize.Height - 30 );
                _point = new Point( (_parent.ActualWidth - _relativeSize.Width) / 2, (_parent.ActualHeight - _relativeSize.Height) / 2 );
                _rectangle = new Rect( _point.X, _point.Y, _relativeSize.Width - 30, _relativeSize.Height - 30 );
            }
        }

        /// <summary>
        /// Puts the bitmap into a fresh visual (empty if bitmap is null). It then removes every
        /// existing layer and adds this one, so it is always the base layer of a redraw pass.
        /// </summary>
        private void DrawImage( BitmapSource bitmap, Rect rect )
        {
            var visual = new DrawingVisual();
            var dc = visual.RenderOpen();

            if (bitmap != null)
            {
                dc.DrawImage( bitmap, rect );
            }

            dc.Close();

            Clear();
            Visuals?.Add( visual );
        }

        /// <summary>
        /// Draws the whole COP path at once, or starts timed playback if the data is in playback
        /// mode. The path is stroked twice, with the 6-DIP white border under the 3-DIP pink line,
        /// so the line stands out on the heat map. tmpSize removes the same 30-DIP margin as _rect
        /// so the path scales like the image.
        /// </summary>
        private void DrawCopLine()
        {
            _pen = PrepareImageDesign( out _penBorder, out _visual, out _dc, out _ratio );
            _dp2Size = Functions.CommonScanFunctions.SetParentSize( 1 );
            Offset = new Point( (_dp2Size.Width - _relativeSize.Width) / 2, (_dp2Size.Height - _relativeSize.Height) / 2 );

            if (!ObjGaitScanData.IsPlayBackMode)
            {
                var tmpSize = _relativeSize;
                tmpSize.Width -= 30;
                tmpSize.Height -= 30;

                Geometry lineGeometry = ObjGaitScanData.COPPoints.GetCOPLine( new Point( _rect.X, _rect.Y ), _ratio, _point, tmpSize );

                _dc.DrawGeometry( null, _penBorder, lineGeometry );
                _dc.DrawGeometry( null, _pen, lineGeometry );
                _dc.Close();
                Visuals?.Add( _visual );
            }
            else
            {
                // The ribbon progress bar's maximum is half the point count, and each tick sets
                // its value to _start.
                MyApp.AppMainWindow.ribbon.progressbarFrame.Maximum = ObjGaitScanData.COPPoints.Count / 2;
                _start = 0;
                SetupTimer();

                StartTimer();
            }
        }

        public void StartTimer()
        {
            _playBackTimer.Start();
        }

        public void StopTimer()
        {
            _playBackTimer.Stop();
        }


        /// <summary>
        /// Interval is RTSpeed * 50 ms. Any earlier Tick handler is removed before it is added
        /// again, so each tick runs the handler once.
        /// </summary>
        private void SetupTimer()
        {
            _playBackTimer.Interval = TimeSpan.FromMilliseconds( AppSettings.RTSpeed * 50 );
            _playBackTimer.Tick -= playBackTimer_Tick;
            _playBackTimer.Tick += playBackTimer_Tick;
        }

        /// <summary>
        /// Each tick draws a partial path into a new visual that is never removed, so the path
        /// builds up on screen. The batch skips _start points and takes _start + 7, e.g. points 0–6
        /// on the first tick and 6–18 on the second, so consecutive batches share a point and the
        /// segments join.
        /// </summary>
        private void playBackTimer_Tick( object sender, EventArgs e )
        {
            _pen = PrepareImageDesign( out _penBorder, out _visual, out _dc, out _ratio );
            var copDrawlist = ObjGaitScanData.COPPoints.Skip( _start ).Take( _start + 7 ).ToList();

            Size tmpSize = _relativeSize;
            tmpSize.Width -= 30;
            tmpSize.Height -= 30;

            Geometry lineGeometry = copDrawlist.GetCOPLine( new Point( _rect.X, _rect.Y ), _ratio, _point, tmpSize );

            _dc.DrawGeometry( null, _pen, lineGeometry );
            // Playback ends when the batch is empty or the last drawn point equals the last COP
            // point.
            if (copDrawlist.Count == 0 || copDrawlist.Last().Equals( ObjGaitScanData.COPPoints.Last() ))
            {
                StopTimer();
                ObjGaitScanData.IsPlayBackMode = false;
                DrawCopScatter();
                MyApp.AppMainWindow.ribbon.ResetPosturalPlay();
            }
            _dc.Close();
            Visuals?.Add( _visual );
            // FindIndex returns the first point equal to the batch's last one, so a repeated
            // coordinate places the sign at its earliest occurrence.
            if (copDrawlist.Count > 0)
                DrawCopSign( ObjGaitScanData.COPPoints.FindIndex( f => f.Equals( copDrawlist.Last() ) ) );

            // _start is reset to 0 when playback is started from DrawCopLine.
            _start += 6;
            MyApp.AppMainWindow.ribbon.progressbarFrame.Value = _start;
        }

        /// <summary>
        /// Returns the 3-DIP pink pen and hands out the 6-DIP white border pen, a new visual with
        /// an already-open context, and the current DIPs-per-cell ratio. The caller must close the
        /// context before adding the visual.
        /// </summary>
        private Pen PrepareImageDesign( out Pen penBorder, out DrawingVisual visual, out DrawingContext dc, out Size ratio )
        {
            var drawLineBrush = new SolidColorBrush( Color.FromArgb( 255, 237, 33, 124 ) );
            var borderLineBrush = new SolidColorBrush( Color.FromArgb( 255, 255, 255, 255 ) );
            var pen = new Pen( drawLineBrush, 3 );
            penBorder = new Pen( borderLineBrush, 6 );

            visual = new DrawingVisual();
            dc = visual.RenderOpen();
            ratio = GetRatioSize();
            return pen;
        }

        /// <summary>
        /// Marks the start, end and farthest COP points, each as a separate visual. Every marker is
        /// passed as a two-entry list holding the same point, so DrawCOPScatter gets a zero-length
        /// pair. The list must hold at least one point, because index 0 is read directly.
        /// </summary>
        private void DrawCopScatter()
        {
            Size ratio = GetRatioSize();

            if (ObjGaitScanData.COPPoints != null)
            {
                // Draw start position
                var blueBrush = new SolidColorBrush( Color.FromArgb( 255, 50, 255, 13 ) );
                var pen = new Pen( blueBrush, 7 );

                var cop = new List<Point> { ObjGaitScanData.COPPoints[0], ObjGaitScanData.COPPoints[0] };

                Visuals?.Add( DataHandler.DrawCOPScatter( pen, cop, new Point( _rect.X, _rect.Y ), ratio, _point, _relativeSize ) );

                blueBrush = new SolidColorBrush( Color.FromArgb( 255, 0, 99, 255 ) );
                pen = new Pen( blueBrush, 7 );
                cop = new List<Point> { ObjGaitScanData.COPPoints[ObjGaitScanData.COPPoints.Count - 1], ObjGaitScanData.COPPoints[ObjGaitScanData.COPPoints.Count - 1] };
                Visuals?.Add( DataHandler.DrawCOPScatter( pen, cop, new Point( _rect.X, _rect.Y ), ratio, _point, _relativeSize ) );

                // Draw the position farthest from the start
                int dist = GetMaxDistPoint();
                blueBrush = new SolidColorBrush( Color.FromArgb( 255, 0, 0, 0 ) );
                pen = new Pen( blueBrush, 7 );
                cop = new List<Point> { ObjGaitScanData.COPPoints[dist], ObjGaitScanData.COPPoints[dist] };
                Visuals?.Add( DataHandler.DrawCOPScatter( pen, cop, new Point( _rect.X, _rect.Y ), ratio, _point, _relativeSize ) );

            }
        }

        /// <summary>
        /// Measures each point's distance from the first point, scaling dx by 19.2/_rect.Width and
        /// dy by 12.8/_rect.Height. Because the test is &gt;=, a tie goes to the later index. Index
        /// 0 always has distance 0, so the result is a valid index whenever the list is not empty.
        /// </summary>
        private int GetMaxDistPoint()
        {
            Point firstPoint = ObjGaitScanData.COPPoints[0];
            double distance = 0;
            double length = 0;
            int idx = 0;
            for (int i = 0; i < ObjGaitScanData.COPPoints.Count; i++)
            {
                double x = firstPoint.X - ObjGaitScanData.COPPoints[i].X;
                double y = firstPoint.Y - ObjGaitScanData.COPPoints[i].Y;

                x = x / (double)OriginalRectangle.Width * 19.2;
                y = y / (double)OriginalRectangle.Height * 12.8;

                length = Math.Sqrt( x * x + y * y );
                if (length >= distance)
                {
                    idx = i;
                    distance = length;
                }
            }

            return idx;
        }

        /// <summary>
        /// Adds the sign for the current point and then removes the previous sign, except at index
        /// 0, where the new sign is simply kept.
        /// </summary>
        private void DrawCopSign( int currentIdx )
        {
            if (currentIdx < ObjGaitScanData.COPPoints.Count)
            {
                Visual visual = DataHandler.DrawPosturalPointSign( Brushes.Black, ObjGaitScanData.COPPoints[currentIdx], new Point( _rect.X, _rect.Y ), _ratio, Offset, _relativeSize );

                Visuals?.Add( visual );

                if (Visuals != null && currentIdx > 0 && _previousVisual != null)
                    Visuals.Remove( _previousVisual );

                _previousVisual = visual;
            }
        }

        /// <summary>
        /// Draws a thin black cross and a point marker at the live buffer's static COP. The COP is
        /// mirrored on both axes (NUMBER_OF_SENSORS minus the coordinate) before the usual crop,
        /// scale and offset. The cross spans only _rectangle. The four-value load split around the
        /// same COP is drawn next. The list can be cleared afterwards because only formatted
        /// strings are kept.
        /// </summary>
        private void DrawLiveQuadrants()
        {
            var drawLineBrush = new SolidColorBrush( Color.FromArgb( 255, 0, 0, 0 ) );
            var ratio = GetRatioSize();


            var cop = ObjGaitScanData.MainBuffer.CalcStaticCop();
            double xBendPos = (TcsConstants.NUMBER_OF_SENSORS - cop.X - _rect.X) * ratio.Width + _point.X;
            double yBendPos = (TcsConstants.NUMBER_OF_SENSORS - cop.Y - _rect.Y) * ratio.Height + _point.Y;

            var drawingVisualCross = new DrawingVisual();
            using (DrawingContext dcCross = drawingVisualCross.RenderOpen())
            {
                dcCross.DrawGeometry( null, new Pen( drawLineBrush, 1 ), new LineGeometry( new Point( _rectangle.X, yBendPos ), new Point( _rectangle.X + _rectangle.Width, yBendPos ) ) );
                dcCross.DrawGeometry( null, new Pen( drawLineBrush, 1 ), new LineGeometry( new Point( xBendPos, _rectangle.Y ), new Point( xBendPos, _rectangle.Y + _rectangle.Height ) ) );
                dcCross.Close();
            }

            Visuals?.Add( drawingVisualCross );
            Visuals?.Add( DataHandler.DrawPointSign( drawLineBrush, new Point( TcsConstants.NUMBER_OF_SENSORS - cop.X, TcsConstants.NUMBER_OF_SENSORS - cop.Y ), new Point( _rect.X, _rect.Y ), ratio, _point, _relativeSize ) );

            List<float> quadrantsLoadDistribution = ObjGaitScanData.MainBuffer.CalcQuadrantsLoadDistribution(cop );
            DrawQuadrantsLoadDistribution( quadrantsLoadDistribution );
            quadrantsLoadDistribution.Clear();
        }

        /// <summary>
        /// Expects four percentages: [0] and [1] for the lower and upper right corners, [2] and [3]
        /// for the lower and upper left. The edge labels add pairs: R = [0]+[1], L = [2]+[3], FF =
        /// [1]+[3], RF = [0]+[2]. Example: 20, 30, 25, 25 gives R 50.00, L 50.00, FF 55.00, RF
        /// 45.00. The previous eight labels are removed before the new ones are added.
        /// </summary>
        private void DrawQuadrantsLoadDistribution( List<float> quadrantsLoadDistribution )
        {
            if (_parent == null)
            {
                return;
            }

            // Only the first value is checked. Under the invariant culture, a float prints as
            // "NaN" exactly when it is NaN, so this test equals float.IsNaN on that element.
            if ((quadrantsLoadDistribution.Count < 1) || quadrantsLoadDistribution[0].ToString(CultureInfo.InvariantCulture) == "NaN")
            {
                return;
            }

            Brush blackBrush = Brushes.Red;
            Brush lackBrush = Brushes.Black;
            string left = $"{quadrantsLoadDistribution[0]:0.00}";
            string right = $"{quadrantsLoadDistribution[1]:0.00}";
            string cop = $"{quadrantsLoadDistribution[2]:0.00}";
            string cof = $"{quadrantsLoadDistribution[3]:0.00}";
            string rs = $"{(quadrantsLoadDistribution[2] + quadrantsLoadDistribution[3]):0.00}";
            string ls = $"{quadrantsLoadDistribution[0] + quadrantsLoadDistribution[1]:0.00}";
            string rb = $"{quadrantsLoadDistribution[1] + quadrantsLoadDistribution[3]:0.00}";
            string lb = $"{quadrantsLoadDistribution[0] + quadrantsLoadDistribution[2]:0.00}";

            if (_quadrantDistribution.Count > 0)
            {
                foreach (Visual vis in _quadrantDistribution)
                    Visuals?.Remove( vis );
            }

            _quadrantDistribution.Clear();

            // Both rectangles come from CalculateDrawingAreaEx and differ only by the int
            // truncation in _rect, so each ratio is close to 1. The font size is therefore about
            // 18 times ratioSize.
            var scaleRatio = new Size();
            scaleRatio.Height = OriginalRectangle.Height / (float)DrawingRectangle.Height;
            scaleRatio.Width = OriginalRectangle.Width / (float)DrawingRectangle.Width;
            double fontSize = 18 * Math.Min(scaleRatio.Height, scaleRatio.Width);

            var parentSize = new Size( _parent.ActualWidth - 30, _parent.ActualHeight - 30 );

            IntPtr activeWindowHandle = GetActiveWindow();
            var winScreen = System.Windows.Forms.Screen.FromHandle( activeWindowHandle );
            var screenHeight = winScreen.Bounds.Height;

            // Layout scales with the parent height against 849. Example: a 424.5-DIP-tall parent
            // halves every offset and the font size.
            var ratioSize = _parent.ActualHeight / 849;

            var xLabelQ3 = _parent.ActualWidth - 40*ratioSize;
            var yLabelQ3 = _parent.ActualHeight - 40 * ratioSize;

            var xLabelQ1 = 200 * ratioSize;
            var yLabelQ1 = 40 * ratioSize;

            fontSize = fontSize * ratioSize;

            // Q3
            _quadrantDistribution.Add( DataHandler.DrawText( lackBrush, fontSize, parentSize, left + " %", "Verdana",
                                new Point( _parent.ActualWidth - 30 - 120 * ratioSize - xLabelQ1, _parent.ActualHeight - 30 - yLabelQ1 ) ) );

            // Q2
            _quadrantDistribution.Add( DataHandler.DrawText( lackBrush, fontSize, parentSize, right + " %", "Verdana",
                                new Point( _parent.ActualWidth - 30 - 120 * ratioSize - xLabelQ1, 15 * ratioSize ) ) );

            // Q4
            _quadrantDistribution.Add( DataHandler.DrawText( lackBrush, fontSize, parentSize, cop + " %", "Verdana",
                                new Point( xLabelQ1, _parent.ActualHeight - 30 - yLabelQ1 ) ) );

            // Q1
            _quadrantDistribution.Add( DataHandler.DrawText( lackBrush, fontSize, parentSize, cof + " %", "Verdana",
                                new Point( xLabelQ1, 15 * ratioSize ) ) );


            // rb
            _quadrantDistribution.Add( DataHandler.DrawText( blackBrush, fontSize, parentSize, TeltaTec.Resources.Strings.TCS_StaticDrawing_FF + " " + rb + " %", "Verdana",
                                new Point( (_parent.ActualWidth - 30) / 2 - 50 * ratioSize, 15 * ratioSize) ) );

            // lb
            _quadrantDistribution.Add( DataHandler.DrawText( blackBrush, fontSize, parentSize, TeltaTec.Resources.Strings.TCS_StaticDrawing_RF + " " + lb + " %", "Verdana",
                                new Point( (_parent.ActualWidth - 30) / 2 - 50 * ratioSize, _parent.ActualHeight - 30 - yLabelQ1 ) ) );

            // rs
            _quadrantDistribution.Add( DataHandler.DrawText( blackBrush, fontSize, parentSize, TeltaTec.Resources.Strings.TCS_StaticDrawing_L + " " + rs + " %", "Verdana",
                                new Point( xLabelQ1, (_parent.ActualHeight - 30) / 2 ) ) );

            // ls
            _quadrantDistribution.Add( DataHandler.DrawText( blackBrush, fontSize, parentSize, TeltaTec.Resources.Strings.TCS_StaticDrawing_R + " " + ls + " %", "Verdana",
                                new Point( _parent.ActualWidth - 30 - 120 * ratioSize - xLabelQ1, (_parent.ActualHeight - 30) / 2 ) ) );

            foreach (Visual vis in _quadrantDistribution)
                Visuals?.Add( vis );
        }

        /// <summary>
        /// Returns the mean of all points, or (0,0) when the list is null or empty.
        /// </summary>
        private static Point GetAveragePoint( List<Point> cop )
        {
            return cop != null && cop.Count != 0 ? new Point
            {
                X = cop.Average( p => p.X ),
                Y = cop.Average( p => p.Y )
            } : new Point();
        }

        /// <summary>
        /// Returns a copy of the first point, or (0,0) for a null or empty list. DrawQuadrantsLine
        /// uses it to anchor the cross.
        /// </summary>
        private static Point GetStartPoint( List<Point> cop )
        {
            return cop != null && cop.Count != 0 ? new Point
            {
                X = cop[0].X,
                Y = cop[0].Y
            } : new Point();
        }

        /// <summary>
        /// Places the dashed dark-grey cross on the first COP point, converted to element
        /// coordinates. It spans the whole parent, not just the drawing area, and replaces any
        /// earlier cross.
        /// </summary>
        private void DrawQuadrantsLine()
        {
            if (_parent == null)
                return;

            Brush back = Settings.BackColor;
            var pen = new Pen( Brushes.DarkGray, 2 ) { DashStyle = DashStyles.Dash };

            var ratio = GetRatioSize();
            var x = _rect.X;
            var y = _rect.Y;

            Point point = GetStartPoint( ObjGaitScanData.COPPoints );
            // Same mapping as the other layers: subtract the crop origin, multiply by DIPs per
            // cell, add the centring offset. No 10-DIP clamp is applied here.
            var p = new Point( (point.X - x) * ratio.Width + _point.X, (point.Y - y) * ratio.Height + _point.Y );

            if (_copSight != null) Visuals?.Remove( _copSight );

            _copSight = new DrawingVisual();
            using (DrawingContext dc = _copSight.RenderOpen())
            {
                dc.DrawGeometry( back, pen, new LineGeometry( new Point( 0, p.Y ), new Point( _parent.ActualWidth, p.Y ) ) );
                dc.DrawGeometry( back, pen, new LineGeometry( new Point( p.X, 0 ), new Point( p.X, _parent.ActualHeight ) ) );
                dc.Close();
            }

            Visuals?.Add( _copSight );
        }

        /// <summary>
        /// Pointer variant: the point is already in element coordinates, and the lines span this
        /// element's own ActualWidth/ActualHeight. The brush colour signals whether the cross is
        /// still following the mouse.
        /// </summary>
        private void DrawQuadrantsLine( Point point, Brush brush )
        {
            Brush back = Settings.BackColor;

            var pen = new Pen( brush, 2 ) { DashStyle = DashStyles.Dash };

            var p11 = new Point( 0, point.Y );
            var p12 = new Point( ActualWidth, point.Y );
            var p21 = new Point( point.X, 0 );
            var p22 = new Point( point.X, ActualHeight );

            if (_copSight != null)
            {
                Visuals?.Remove( _copSight );
                _copSight = null;
            }

            _copSight = new DrawingVisual();

            using (DrawingContext dc = _copSight.RenderOpen())
            {
                dc.DrawGeometry( back, pen, new LineGeometry( p11, p12 ) );
                dc.DrawGeometry( back, pen, new LineGeometry( p21, p22 ) );
                dc.Close();
            }

            Visuals?.Add( _copSight );
        }

        /// <summary>
        /// Fixed scale factors independent of the layout: 1613/194 ≈ 8.314 for width and 828/194 ≈
        /// 4.268 for height. These whole-number strings parse the same under any culture.
        /// </summary>
        private Size GetFixedRatioSize()
        {
            return new Size
            {
                Height = double.Parse("828") / 194d,
                Width = double.Parse("1613") / 194d
            };
        }

        /// <summary>
        /// DIPs per buffer cell in each direction. Example: a 388-DIP-wide area gives 2.0, so cell
        /// 10 lands 20 DIPs past the crop origin.
        /// </summary>
        private Size GetRatioSize()
        {
            return new Size
            {
                Height = _relativeSize.Height / 194d,
                Width = _relativeSize.Width / 194d
            };
        }

        /// <summary>
        /// Starts a measurement with the arguments 0 and 24 and stores the returned id on the scan
        /// data. Recording is switched on only when the error code is 0. The code is returned
        /// unchanged either way.
        /// </summary>
        public int Start()
        {
            int errorResult;
            ObjGaitScanData.StoreId = PlateHandler.StartNewMeasurement(0, 24, out errorResult);
            if (errorResult == 0)
            {
                IsStarted = true;
            }

            return errorResult;
        }

        /// <summary>
        /// Draws the name of the index-th landmark key in bold 12-point Arial on a khaki box placed
        /// 20 DIPs up and left of the position. With centred alignment the text is centred on its
        /// origin, so the box is shifted left by half the text width to sit behind it. With no
        /// landmarks it returns before adding anything. index must be between 0 and Count - 1.
        /// </summary>
        public void ShowToolTip( int index, Point position )
        {
            var drawingVisual = new DrawingVisual();
            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                if (LandMarks.Count < 1)
                    return;

                var files = new string[LandMarks.Count];
                Dictionary<string, Point>.KeyCollection keyColl = LandMarks.Keys;
                // copy the keys into the array
                keyColl.CopyTo( files, 0 );

                var formattedText = new FormattedText( files[index], CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                                                       new Typeface( "Arial" ), 12d.PtToDip(), Brushes.Black, VisualTreeHelper.GetDpi( drawingVisual ).PixelsPerDip );
                formattedText.SetFontWeight( FontWeights.Bold );
                formattedText.TextAlignment = TextAlignment.Center;

                dc.DrawGeometry( Brushes.Khaki, null, new RectangleGeometry( new Rect( position.X - 20 - formattedText.Width / 2, position.Y - 20, formattedText.Width, formattedText.Height ) ) );
                dc.DrawText( formattedText, new Point( position.X - 20, position.Y - 20 ) );
                dc.Close();

                Visuals?.Add( drawingVisual );

            }
        }

        /// <summary>
        /// Clears every layer, including the quadrant labels and the dashed cross, and then
        /// rebuilds the static layers from the cached _source bitmap.
        /// </summary>
        public void ReDrawVisuals()
        {
            Visuals.Clear();
            DrawVisuals();
        }

        /// <summary>
        /// Unlike ShowMaxFrame, this pass draws no quadrant text or cross, and it ends with the
        /// landmarks. DrawCopLine runs before DrawLandMarks, so Offset is up to date when the
        /// landmarks read it.
        /// </summary>
        private void DrawVisuals()
        {
            CalculateDrawingAreaEx();
            DrawImage( _source, _rectangle );
            DrawZones( ObjGaitScanData.COPPoints, _point );
            DrawCopLine();
            DrawCopScatter();
            DrawLandMarks();
        }

        /// <summary>
        /// Each landmark is scaled from original to drawing size (a ratio close to 1, see
        /// DrawQuadrantsLoadDistribution) and shifted by Offset. It is drawn as a blue 4-DIP dot
        /// with a black outline. All dots share one visual, which is added only when
        /// Helper.GetLandMarks returns points.
        /// </summary>
        private void DrawLandMarks()
        {
            var drawLineBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#FF00AEEF" ) );
            var borderLineBrush = new SolidColorBrush( (Color)ColorConverter.ConvertFromString( "#FF000000" ) );
            var pen = (new Pen( borderLineBrush, 1 ));

            var visual = new DrawingVisual();
            DrawingContext context = visual.RenderOpen();
            var scaleRatio = new Size();
            scaleRatio.Height = OriginalRectangle.Height / (float)DrawingRectangle.Height;
            scaleRatio.Width = OriginalRectangle.Width / (float)DrawingRectangle.Width;


            Point[] points = Helper.GetLandMarks( LandMarks );

            if (points != null)
            {
                foreach (Point point in points)
                {
                    double x = Offset.X + (point.X / scaleRatio.Width);
                    double y = Offset.Y + (point.Y / scaleRatio.Height);

                    var newPoint = new Point( x, y );

                    context.DrawEllipse( drawLineBrush, pen, newPoint, 4, 4 );
                }
                context.Close();
                Visuals?.Add( visual );
            }
        }

        #endregion Methods
    }

}
