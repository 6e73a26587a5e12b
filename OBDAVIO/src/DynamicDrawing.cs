/*
 * Draws pressure-plate gait scan frames as bitmaps into this element's own VisualCollection and
 * keeps a pair of rulers matched to the drawn area. Each display method first sets
 * currentActionMode and builds OriginalBitmapSource from one of the GaitScanData buffers. It then
 * sizes DrawingRectangle, using PrepareDrawing for the live preview and CalculateRects for
 * recorded data, and adds a DrawingVisual through DrawImage. SizeChanged replays whichever mode
 * was shown last and then repositions the rulers, so currentActionMode is what lets a resize
 * redraw the right view. SetParent should be called before drawing, because layout and ruler
 * lookup both use the parent.
 */
using welvario.logger;
using Data;
using Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using OBDAVIO.Functions;
using Data.Enum;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace OBDAVIO
{
    public partial class DynamicDrawing : FrameworkElement
    {
        #region String Variables
        public string PatienName;
        public string Angle;
        public string ToeInfo;
        public string MidstanceInfo;
        public string PropulsionInfo;
        #endregion

        #region Lists
        /// <summary>
        /// Point lists that Dispose clears and sets to null, so any code reaching them after
        /// Dispose has to allow for null.
        /// </summary>
        private List<Point> z1Points = new List<Point>();
        private List<Point> z2Points = new List<Point>();
        private List<Point> z3Points = new List<Point>();
        private List<Point> z7Points = new List<Point>();
        private List<Point> z9Points = new List<Point>();
        private List<Point> z10Points = new List<Point>();

        #region Annotation

        /// <summary>
        /// Annotation lists that Dispose clears and then sets to null.
        /// </summary>
        public List<Point> PainPositions = new List<Point>();
        public List<int> PainValues = new List<int>();
        public List<Point> CallusPositions = new List<Point>();
        public List<int> CallusValues = new List<int>();
        public int painRemoveIndex = -1;
        public int callusRemoveIndex = -1;

        #endregion

        #endregion

        #region Points, Sizes, Offsets
        /// <summary>
        /// Top-left corner and size of the drawn bitmap inside the parent, rewritten by
        /// CalculateRects and PrepareDrawing on every redraw; ExternalSize is read only by
        /// CalculateRects when NeedToBeScaled is set.
        /// </summary>
        public System.Windows.Point Offset = new Point();
        public Size RelativeSize = new Size();
        public Size ExternalSize = new Size();
        #endregion

        #region Rectangles
        /// <summary>
        /// Pixel region of OriginalBitmapSource that is cut into CroppedBitmapSource:
        /// CalculateRects takes it from GaitScanData.SetNewRect, PrepareDrawing derives it from
        /// RelativeSize.
        /// </summary>
        public Int32Rect CroppingRectangle = new Int32Rect();
        public Rect DrawingRectangle;
        #endregion

        #region Bools
        /// <summary>
        /// Set once Start() has returned 0 in the preview, so later preview refreshes skip Start;
        /// it stays false after a failed start, so the next refresh tries again.
        /// </summary>
        protected bool IsStarted = false;
        /// <summary>
        /// When true, CalculateRects uses ExternalSize as the drawn size instead of fitting the
        /// aspect; a zero ExternalSize switches it back to false.
        /// </summary>
        public bool NeedToBeScaled = false;
        public bool ShowPain = false;
        public bool ShowCallus = false;
        #endregion

        #region Bitmaps
        public BitmapSource OriginalBitmapSource;
        public BitmapSource CroppedBitmapSource;
        #endregion

        #region Objects

        public Data.GaitScanData GaitScanData;
        public LeftOrRight currentLeftOrRight;
        /// <summary>
        /// Written by every Show method before it draws; DynamicDrawing_SizeChanged dispatches on
        /// it to redraw the same view.
        /// </summary>
        public ActionMode currentActionMode;
        /// <summary>
        /// Set through SetParent; its actual size drives layout, and a DockPanel parent inside a
        /// Grid is where SetRuler looks for the rulers.
        /// </summary>
        private FrameworkElement _parent;
        #endregion
        #region Protected Variables
        private Point[] footAxisPoint = new Point[2];
        /// <summary>
        /// Children drawn by this element; WPF reaches them only through VisualChildrenCount and
        /// GetVisualChild.
        /// </summary>
        private VisualCollection visuals;
        #endregion
        #region Private Varibales
        private Brush PropulsionBrush;
        private Brush MidstanceBrush;
        #endregion
        #region Global Variables
        public int MidstanceIndex;
        public int PropulsionIndex;
        #endregion

        #region Constructor
        /// <summary>
        /// Starts each instance with a fresh GaitScanData marked as a new gait scan, using the
        /// connected plate's palette mode, and in Default mode, so a resize before the first Show
        /// call draws nothing but the rulers.
        /// </summary>
        protected DynamicDrawing()
        {
            GaitScanData = new Data.GaitScanData();
            GaitScanData.ScanTypeId = ScanTypeId.NewGaitScan;
            GaitScanData.PaletteMode = Data.Globals.ConnectedPlatePaletteMode;
            currentActionMode = ActionMode.Default;
            // Passing this as the parent makes each DrawingVisual added later a visual child of
            // this element.
            this.visuals = new VisualCollection(this);
            this.SizeChanged += this.DynamicDrawing_SizeChanged;
            this.AllowDrop = true;
        }
        #endregion

        #region Set Parent
        public void SetParent(FrameworkElement parent)
        {
            _parent = parent;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Releases the point lists, annotations, bitmaps, visuals and parent. After this call
        /// VisualChildrenCount reports 0 and Clear does nothing, but drawing must not be attempted
        /// again, because DrawImage adds to visuals without a null check.
        /// </summary>
        public virtual void Dispose()
        {
            if (z9Points != null)
            {
                z9Points.Clear();
                z9Points = null;
            }
            if (z10Points != null)
            {
                z10Points.Clear();
                z10Points = null;
            }
            if (z3Points != null)
            {
                z3Points.Clear();
                z3Points = null;
            }
            if (z7Points != null)
            {
                z7Points.Clear();
                z7Points = null;
            }
            if (z1Points != null)
            {
                z1Points.Clear();
                z1Points = null;
            }
            if (z2Points != null)
            {
                z2Points.Clear();
                z2Points = null;
            }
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

            // Resetting to Default means a later SizeChanged matches no drawing branch and only
            // reaches SetRuler.
            currentActionMode = ActionMode.Default;
            if (visuals != null)
            {
                // Any failure while clearing is logged, and the collection is dropped either way.
                try
                {
                    visuals.Clear();
                }
                catch (Exception Ex)
                {
                    LoggerAsync.Current.LogError(Ex);
                }
                visuals = null;
            }
            OriginalBitmapSource = null;
            CroppedBitmapSource = null;
            footAxisPoint = null;
            _parent = null;
        }
        #endregion

        #region Size Changed

        /// <summary>
        /// Re-draw the Ruler on the FrameworkElement when the DrawFrame1 is changed.
        /// </summary>
        public void DynamicDrawing_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Each branch redraws the view of the mode that was shown last. ShowMaxFrame and
            // ShowFrame get opacity 1, so they replace the old visuals instead of layering over
            // them.
            if (currentActionMode == ActionMode.Preview)
            {
                ShowPreviewRealTime();
            }
            else if (currentActionMode == ActionMode.ShowMaxFrame)
            {
                ShowMaxFrame(1);
            }
            else if (currentActionMode == ActionMode.HeatMapS1)
            {
                ShowZones1(1);
            }
            else if (currentActionMode == ActionMode.HeatMapS2)
            {
                ShowZones2();
            }
            else if (currentActionMode == ActionMode.ShowFrame)
            {
                ShowFrame(1);
            }
            else if (currentActionMode == ActionMode.SHOW_CPEI)
            {
                ShowCPEICalculation(getFontSize(), 3, 0.6, true);
            }
            else if (currentActionMode == ActionMode.Zone1_3)
            {
                ShowZoneArea(getFontSize(), 1, 3);
            }
            else if (currentActionMode == ActionMode.HeatMapOverlay)
            {
                ShowOverlay();
            }

            // Runs after the redraw, whatever the mode, so the rulers read the DrawingRectangle
            // that was just computed.
            SetRuler();
        }
        #endregion

        #region Override
        /// <summary>
        /// Returns 0 once Dispose has set visuals to null, so WPF sees no children.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                if (visuals != null)
                {
                    return this.visuals.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// WPF calls this with indices below VisualChildrenCount when it renders or hit-tests the
        /// children.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index > this.visuals.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            return this.visuals[index];
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Typed wrapper over the SettingsProperty dependency property; the cast expects the stored
        /// value to be a DynamicSettings or null.
        /// </summary>
        protected DynamicSettings Settings
        {
            get
            {
                return (DynamicSettings)this.GetValue(SettingsProperty);
            }

            set
            {
                this.SetValue(SettingsProperty, value);
            }
        }

        /// <summary>
        /// Clear all the visuals
        /// </summary>
        public void Clear()
        {
            // The null check keeps this harmless after Dispose.
            if (visuals != null)
            {
                visuals.Clear();
            }
        }

        /// <summary>
        /// Renders the whole bitmap stretched into rect inside a new DrawingVisual. An opacity of 1
        /// or more clears the existing visuals first, so an opaque frame replaces the picture. A
        /// lower opacity layers the new image over what is already drawn, as with ShowFrame(0.5)
        /// drawn over an earlier frame.
        /// </summary>
        protected void DrawImage(BitmapSource bitmap, Rect rect, double opacity)
        {
            DrawingVisual visual = new DrawingVisual();
            visual.Opacity = opacity;
            // Drawing commands take effect only once the context is closed, which is why Close
            // comes before the visual is added.
            DrawingContext context = visual.RenderOpen();
            context.DrawImage(bitmap, rect);
            context.Close();

            if (opacity >= 1)
            {
                Clear();
            }
            visuals.Add(visual);
        }

        /// <summary>
        /// Loads an embedded resource by its full manifest name. The OnLoad cache option reads the
        /// whole stream during EndInit, so the using block can dispose the stream before the image
        /// is returned.
        /// </summary>
        public BitmapSource GetSourceForOnRender(string sourcename)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            BitmapImage image = new BitmapImage();

            using (Stream str = assembly.GetManifestResourceStream(sourcename))
            {
                image.BeginInit();
                image.StreamSource = str;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
            }
            return image;
        }

        /// <summary>
        /// Works only when COPBuffer has entries; otherwise every field keeps its previous value.
        /// It crops the original bitmap, then fits a size whose aspect is the plate ratio times the
        /// crop ratio into the parent. Example: with a 40x80 crop, a plate ratio of 1 and an
        /// 800x600 parent, cropRatio 0.5 is below 1.33, so height is 600 and width is 300. That
        /// gives Offset (250, 0) and DrawingRectangle (250, 0, 299, 599).
        /// </summary>
        public void CalculateRects()
        {
            try
            {
                if (GaitScanData != null)
                {
                    if (GaitScanData.COPBuffer != null && GaitScanData.COPBuffer.Count > 0)
                    {
                        // Fallback size, used when there is no parent or the parent has not been
                        // laid out yet (zero actual size).
                        Size parentSize = CommonScanFunctions.SetParentSize(1);
                        CroppingRectangle = GaitScanData.SetNewRect();
                        CroppedBitmapSource = DataHandler.CropBitmap(OriginalBitmapSource, CroppingRectangle);

                        if (_parent != null)
                        {
                            if (this._parent.ActualWidth != 0 && this._parent.ActualHeight != 0)
                            {
                                parentSize = new Size(this._parent.ActualWidth, this._parent.ActualHeight);
                            }
                        }

                        // new pressure sheet size
                        if (NeedToBeScaled)
                        {
                            // The external size is used exactly as given. A zero size clears the
                            // flag so that the aspect fit below runs, now and on later calls.
                            RelativeSize = ExternalSize;
                            if (ExternalSize == new Size(0, 0))
                            {
                                NeedToBeScaled = false;
                            }
                        }
                        if (!NeedToBeScaled)
                        {
                            double psRatio = TcsConstants.RealPlateSize.Width / TcsConstants.RealPlateSize.Height;

                            double cropRatio = (double)CroppingRectangle.Width / (double)CroppingRectangle.Height;

                            double parentRatio = parentSize.Width / parentSize.Height;

                            double newPsRatio = psRatio * CroppingRectangle.Width / CroppingRectangle.Height;
                            RelativeSize = new Size();
                            // Which side fills the parent is chosen by comparing the crop ratio
                            // with the parent ratio, and a square crop always takes the height
                            // branch. The two clamps that follow shrink the result again if the
                            // plate-scaled ratio makes it overflow.
                            if (cropRatio > parentRatio && cropRatio != 1)
                            {
                                RelativeSize.Width = parentSize.Width;
                                RelativeSize.Height = RelativeSize.Width / newPsRatio;
                            }
                            else
                            {
                                RelativeSize.Height = parentSize.Height;
                                RelativeSize.Width = RelativeSize.Height * newPsRatio;
                            }
                            if (RelativeSize.Width > parentSize.Width)
                            {
                                RelativeSize.Width = parentSize.Width;
                                RelativeSize.Height = RelativeSize.Width / newPsRatio;
                            }
                            if (RelativeSize.Height > parentSize.Height)
                            {
                                RelativeSize.Height = parentSize.Height;
                                RelativeSize.Width = RelativeSize.Height * newPsRatio;
                            }
                        }

                        // Centred horizontally but aligned to the bottom of the parent, since Y is
                        // the whole leftover height.
                        Offset = new Point((parentSize.Width - RelativeSize.Width) / 2, (parentSize.Height)-RelativeSize.Height);

                        // Leaves the previous DrawingRectangle in place when the fitted size is 1
                        // or less, so the width and height minus 1 never go negative.
                        if (RelativeSize.Width > 1 && RelativeSize.Height > 1)
                        {
                            DrawingRectangle = new Rect(Offset.X, Offset.Y, RelativeSize.Width - 1, RelativeSize.Height - 1);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Logs and swallows the failure, so fields set before the exception, such as
                // CroppingRectangle, keep their new values while later ones keep their old values.
                LoggerAsync.Current.LogError(Ex.Message);
                LoggerAsync.Current.LogError(Ex.StackTrace);
                LoggerAsync.Current.LogError(Ex.Source);
                if (Ex.InnerException != null)
                {
                    LoggerAsync.Current.LogError(Ex.InnerException.Message);
                    LoggerAsync.Current.LogError(Ex.InnerException.StackTrace);
                    LoggerAsync.Current.LogError(Ex.InnerException.Source);
                }
                LoggerAsync.Current.LogError(Ex);
            }
        }

        /// <summary>
        /// PresentationSource.FromVisual is called before the ruler check, so this needs the
        /// element to be shown in a window. M11 and M22 are the device-per-DIP scale factors, for
        /// example 1.25 at 120 DPI.
        /// </summary>
        private void SetRuler(Ruler hruler, Ruler vruler)
        {
            Matrix m = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice;
            Size rs = new Size();
            if (hruler == null || vruler == null)
                return;

            // If scan data exists but COPBuffer is empty, rs stays 0x0 and the height check below
            // leaves the rulers untouched.
            if (GaitScanData != null)
            {
                if (GaitScanData.COPBuffer != null && GaitScanData.COPBuffer.Count > 0)
                    rs = CalculatePixcelRealSize();
            }
            else
            {
                // Without scan data the real size is half the fallback width and full height, and
                // the drawing area is taken as the whole fallback area.
                Size parentSize = CommonScanFunctions.SetParentSize(2);
                rs = new Size(parentSize.Width / 2, parentSize.Height);
                DrawingRectangle = new Rect(0, 0, parentSize.Width, parentSize.Height);
            }
            // update ruler
            if (rs.Height > 0)
            {
                hruler.Unit = AppSettings.CurrentLengthUnitMode;
                vruler.Unit = AppSettings.CurrentLengthUnitMode;
                // Both rulers start at the drawing's edge: the left edge for the horizontal ruler
                // and the top edge for the vertical one.
                hruler.StartPoint = new Point(DrawingRectangle.X, 0);
                vruler.StartPoint = new Point(DrawingRectangle.Y, 0);
                if (hruler.Unit == LengthUnit.Cm)
                {
                    hruler.Length = DipHelper.DipToCm(DrawingRectangle.Width);
                    // rs.Width is converted from 96-per-inch units to centimetres: 300 gives
                    // 300*2.54/96 = 7.9375, so Scale is Length/7.9375 times the DPI factor.
                    hruler.Scale = hruler.Length * 96 / (rs.Width * 2.54f) * m.M11;
                }
                else
                {
                    hruler.Length = DipHelper.DipToInch(DrawingRectangle.Width);
                    // rs.Width divided by 96 gives inches, so 192 gives 2 and Scale is Length/2
                    // times the DPI factor.
                    hruler.Scale = hruler.Length / (rs.Width / 96) * m.M11;
                }

                if (vruler.Unit == LengthUnit.Cm)
                {
                    vruler.Length = DipHelper.DipToCm(DrawingRectangle.Height);
                    vruler.Scale = vruler.Length * 96 / (rs.Height * 2.54f) * m.M22;
                }
                else
                {
                    vruler.Length = DipHelper.DipToInch(DrawingRectangle.Height);
                    vruler.Scale = vruler.Length / (rs.Height / 96) * m.M22;
                }
            }
        }

        /// <summary>
        /// Set the position of Ruler  
        /// </summary> 
        public void SetRuler()
        {
            // Rulers are found only when the parent is a DockPanel placed directly in a Grid. A
            // dock whose name contains "Left" uses the left pair, and any other name uses the
            // right pair. A ruler that is not found makes the inner SetRuler return without
            // changes.
            if (_parent is DockPanel)
            {
                DockPanel dock = (DockPanel)_parent;
                if (dock.Parent is Grid grid)
                {
                    Ruler hruler = null;
                    Ruler vruler = null;
                    if (dock.Name.Contains("Left"))
                    {
                        hruler = Helper.FindChild<Ruler>(grid, "leftHruler");
                        vruler = Helper.FindChild<Ruler>(grid, "leftVruler");
                    }
                    else
                    {

                        hruler = Helper.FindChild<Ruler>(grid, "rightHruler");
                        vruler = Helper.FindChild<Ruler>(grid, "rightVruler");
                    }
                    SetRuler(hruler, vruler);
                }
            }
        }
        #endregion

        #region Protected Methods

        #region Annotation
        /// <summary>
        /// Recomputes the layout on every call so the bitmap fits the current parent size; passing
        /// false only updates the rectangles. When COPBuffer is empty, the crop and rectangle from
        /// the previous call are drawn.
        /// </summary>
        public void DrawBuffer(bool bDraw, double opacity = 1)
        {
            CalculateRects();
            if (bDraw)
            {
                DrawImage(CroppedBitmapSource, DrawingRectangle, opacity);
            }
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Layout for the live preview, using only the plate ratio and centring on both axes.
        /// Example: parent 800x600 with a plate ratio of 0.5 takes the else branch, giving height
        /// 600 and width 300. CroppingRectangle is then (1, 1, 299, 599), Offset is (250, 0) and
        /// DrawingRectangle is (250, 0, 299, 599). The clamps cut one dimension without recomputing
        /// the other.
        /// </summary>
        private void PrepareDrawing()
        {
            Size parentSize = CommonScanFunctions.SetParentSize(1);
            if (_parent != null)
            {
                if (this._parent.ActualWidth != 0 && this._parent.ActualHeight != 0)
                {
                    parentSize = new Size(this._parent.ActualWidth, this._parent.ActualHeight);
                }
            }

            var ratio = parentSize.Width / parentSize.Height;
            double psRatio = TcsConstants.RealPlateSize.Width / TcsConstants.RealPlateSize.Height;
            RelativeSize = new Size();
            // This branch multiplies the width by the ratio, while the else branch multiplies the
            // height by it.
            if (psRatio > ratio && psRatio > 1)
            {
                RelativeSize.Width = parentSize.Width;
                RelativeSize.Height = RelativeSize.Width * psRatio;
            }
            else
            {
                RelativeSize.Height = parentSize.Height;
                RelativeSize.Width = RelativeSize.Height * psRatio;
            }
            if (RelativeSize.Width > parentSize.Width)
            {
                RelativeSize.Width = parentSize.Width;
            }
            if (RelativeSize.Height > parentSize.Height)
            {
                RelativeSize.Height = parentSize.Height;
            }

            // The crop starts at pixel (1, 1) and takes its size from the drawn size in DIPs.
            CroppingRectangle = new Int32Rect(1, 1, (int)RelativeSize.Width - 1, (int)RelativeSize.Height - 1);

            Offset = new Point((parentSize.Width - RelativeSize.Width) / 2, (parentSize.Height - RelativeSize.Height) / 2);
            DrawingRectangle = new Rect(Offset.X, Offset.Y, RelativeSize.Width - 1, RelativeSize.Height - 1);
        }

        /// <summary>
        /// Show Preview in realtime
        /// </summary>
        #region ShowPreviewRealTime
        protected void ShowPreviewRealTime()
        {
            try
            {
                currentActionMode = ActionMode.Preview;

                PlateHandler.PreviewDynamicDevice(GaitScanData, null);
                OriginalBitmapSource = DataHandler.GetFrame(GaitScanData.MainBuffer, GaitScanData.ScanTypeId, GaitScanData.Divider, 0);
                if (!IsStarted)
                {
                    // A result of -1 triggers a reconnect, and any non-zero result returns before
                    // drawing with IsStarted still false, so the next refresh calls Start again.
                    var result = Start();
                    switch (result)
                    {
                        case -1:
                            {
                                PlateHandler.Connect();
                                break;
                            }

                        case 0:
                            {
                                break;
                            }
                    }

                    if (result != 0)
                    {
                        return;
                    }

                    IsStarted = true;
                }

                PrepareDrawing();
                CroppedBitmapSource = DataHandler.CropBitmap(OriginalBitmapSource, CroppingRectangle);
                // Latched only once: AppSettings.IsStarted becomes true when DataHandler.IsStarted
                // reports activity in MainBuffer and is never reset here.
                if (!AppSettings.IsStarted)
                {
                    if (DataHandler.IsStarted(this.GaitScanData.MainBuffer))
                        AppSettings.IsStarted = true;
                }

                DrawImage(CroppedBitmapSource, DrawingRectangle, 1);

                // Saves the recorded frames into the static array for the current side, shared by
                // every instance, so that ShowFrame can restore them after FramesBuffer is nulled
                // below. The array holds the same List<float> objects, not copies of their
                // contents. A side other than Left or Right saves nothing.
                if (GaitScanData.FramesBuffer != null)
                {
                    int iFramesCount = GaitScanData.FramesBuffer.Count();
                    if (iFramesCount > 0 && GaitScanData.currentLeftOrRight == LeftOrRight.Left)
                    {
                        Data.GaitScanData._tempDynamicScanFramesbufferLeft = new List<float>[iFramesCount];
                        GaitScanData.FramesBuffer.CopyTo(Data.GaitScanData._tempDynamicScanFramesbufferLeft, 0);
                    }
                    if (iFramesCount > 0 && GaitScanData.currentLeftOrRight == LeftOrRight.Right)
                    {
                        Data.GaitScanData._tempDynamicScanFramesbufferRight = new List<float>[iFramesCount];
                        GaitScanData.FramesBuffer.CopyTo(Data.GaitScanData._tempDynamicScanFramesbufferRight, 0);
                    }
                }

                GaitScanData.FramesBuffer = null;
            }
            catch (Exception Ex)
            {
                LoggerAsync.Current.LogError(Ex.Message);
                LoggerAsync.Current.LogError(Ex.StackTrace);
                LoggerAsync.Current.LogError(Ex.Source);
                if (Ex.InnerException != null)
                {
                    LoggerAsync.Current.LogError(Ex.InnerException.Message);
                    LoggerAsync.Current.LogError(Ex.InnerException.StackTrace);
                    LoggerAsync.Current.LogError(Ex.InnerException.Source);
                }
                LoggerAsync.Current.LogError(Ex);
            }
        }
        #endregion

        /// <summary>
        /// Max-of-max view: the highest pressure each cell reached over the scan (MaxBuffer),
        /// with the COP line and gait analysis when they are switched on.
        /// </summary>
        public void ShowMaxFrame(double opacity = 1)
        {
            try
            {
                // The mode is set before drawing, so even if drawing fails a resize retries this
                // view.
                currentActionMode = ActionMode.ShowMaxFrame;
                Data.Globals.CurrentDynamicDisplayMode = Data.Enum.DynamicDisplayMode.MaxOfMax;
                DataHandler.FlushScanData(GaitScanData.MaxBuffer, 0, GaitScanData.currentLeftOrRight);
                // GetFrame is given frame index 0 here because MaxBuffer is a single combined
                // frame rather than one frame of the sequence.
                OriginalBitmapSource = DataHandler.GetFrame(GaitScanData.MaxBuffer.ToArray(), GaitScanData.ScanTypeId, GaitScanData.Divider, 0);

                DrawBuffer(true, opacity);

                // The overlays are drawn after the image, so they sit on top of it; each is drawn
                // only when its setting is on.
                if (AppSettings.ShowCOPLine)
                    DrawCOPLine();
                if (AppSettings.ShowGaitAnalysis)
                    DrawGaitAnalysis();
            }
            catch (Exception Ex)
            {
                LoggerAsync.Current.LogError(Ex);
            }
        }

        /// <summary>
        /// Show Frame by given buffer
        /// </summary>
        public void ShowFrame(double opacity = 1)
        {
            try
            {
                currentActionMode = ActionMode.ShowFrame;
                Data.Globals.CurrentDynamicDisplayMode = Data.Enum.DynamicDisplayMode.Frame;
                // Restores FramesBuffer from the per-side static copy that the preview saved, when
                // it has been nulled.
                if (GaitScanData.FramesBuffer == null && GaitScanData.currentLeftOrRight == LeftOrRight.Left)
                {
                    GaitScanData.FramesBuffer = Data.GaitScanData._tempDynamicScanFramesbufferLeft;
                }
                if (GaitScanData.FramesBuffer == null && GaitScanData.currentLeftOrRight == LeftOrRight.Right)
                {
                    GaitScanData.FramesBuffer = Data.GaitScanData._tempDynamicScanFramesbufferRight;
                }

                // A null buffer or a CurrentFrame outside the buffer throws here, before
                // DrawBuffer. The exception is logged and the earlier visuals stay on screen.
                DataHandler.FlushScanData(GaitScanData.FramesBuffer[GaitScanData.CurrentFrame], GaitScanData.CurrentFrame, GaitScanData.currentLeftOrRight);
                OriginalBitmapSource = DataHandler.GetFrame(GaitScanData.FramesBuffer[GaitScanData.CurrentFrame].ToArray(), GaitScanData.ScanTypeId, GaitScanData.Divider, 0);

                DrawBuffer(true, opacity);

                if (AppSettings.ShowCOPLine)
                    DrawCOPLine();
                if (AppSettings.ShowGaitAnalysis)
                    DrawGaitAnalysis();
                // The COP line up to the current frame and its marker are drawn whatever the COP
                // and gait settings are.
                DrawCOPLine(GaitScanData.CurrentFrame);
                DrawCOPSign(GaitScanData.CurrentFrame);
            }
            catch (Exception Ex)
            {
                LoggerAsync.Current.LogError(Ex.Message);
                LoggerAsync.Current.LogError(Ex.StackTrace);
                LoggerAsync.Current.LogError(Ex.Source);
                if (Ex.InnerException != null)
                {
                    LoggerAsync.Current.LogError(Ex.InnerException.Message);
                    LoggerAsync.Current.LogError(Ex.InnerException.StackTrace);
                    LoggerAsync.Current.LogError(Ex.InnerException.Source);
                }
                LoggerAsync.Current.LogError(Ex);
            }
        }
        #endregion
        #endregion
    }
}
