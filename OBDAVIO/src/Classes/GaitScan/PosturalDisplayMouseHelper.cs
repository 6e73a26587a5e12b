/*
 * Turns mouse input over a postural drawing into a point-to-point measuring tool and landmark
 * tooltips, and sizes the rulers from the drawing area. Setting EventSource wires the mouse
 * handlers and takes the drawing's visual collection, so it must be set before anything is drawn.
 * AssignRulers must run before SetRuler can act. A left press records the start point, dragging
 * stretches the line and shows the nearest landmark's tooltip, and release shows the length in a
 * message box. Everything except releasing capture runs only while AppSettings.CanMeasure is set.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Model;
using OBDAVIO.Classes.Converter;
using TeltaTec.Resources;
using static Data.TcsConstants;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;

namespace OBDAVIO.Classes.GaitScan
{
    public class PosturalDisplayMouseHelper
    {
        public void AssignRulers(Ruler hRuler, Ruler vRuler)
        {
            _hRuler = hRuler;
            _vRuler = vRuler;
        }
        public FrameworkElement EventSource
        {
            get { return _eventSource; }
            // Handlers are removed from the previous element first, so each event fires only once.
            // The new value must be non-null and a PosturalDrawing, because its Visuals are taken
            // through a cast.
            set
            {
                if (_eventSource != null)
                {
                    _eventSource.MouseDown -= OnMouseDown;
                    _eventSource.MouseUp -= OnMouseUp;
                    _eventSource.MouseMove -= OnMouseMove;

                    _eventSource.MouseRightButtonDown -= OnMouseButtonDown;
                    _eventSource.MouseLeftButtonDown -= OnMouseButtonDown;

                }
                _eventSource = value;
                _eventSource.MouseDown += OnMouseDown;
                _eventSource.MouseUp += OnMouseUp;
                _eventSource.MouseMove += OnMouseMove;

                _eventSource.MouseRightButtonDown += OnMouseButtonDown;
                _eventSource.MouseLeftButtonDown += OnMouseButtonDown;
                _visuals = ((PosturalDrawing)_eventSource).Visuals;

            }
        }

        /// <summary>
        /// Holds the last DrawingVisual hit; it keeps its old value when a hit test lands on
        /// anything else.
        /// </summary>
        private PointHitTestResult _hitTestResult;
        private VisualCollection _visuals;
        private Point _firstPoint;
        private Point _secondPoint;
        private Point _position;
        private readonly PosturalDisplay _posturalDrawing;
        /// <summary>
        /// Set by a left press and cleared on release; while it is set, landmark redraws add the
        /// measurement line again.
        /// </summary>
        bool ShowMeasurement = false;
        private FrameworkElement _eventSource;
        private double _footLength;
        private double _footWidth;
        private double _footWidthPercentage;

        private Ruler _hRuler;
        private Ruler _vRuler;

        public PosturalDisplayMouseHelper(PosturalDisplay posturalDisplay)
        {
            _posturalDrawing = posturalDisplay;
        }

        /// <summary>
        /// when left mouse down and move,show toolTip and redo visuals
        /// 当鼠标左键按下并移动时，显示toolTip并重做visuals
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (AppSettings.CanMeasure)
            {
                // The hit test runs on every move, so _hitTestResult follows the pointer even with
                // no button pressed.
                Point poinHit = e.GetPosition(EventSource);
                PointHitTestParameters parameters = new PointHitTestParameters(poinHit);
                VisualTreeHelper.HitTest(EventSource, null, ResultCallback, parameters);

                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    _secondPoint = poinHit;
                    // The line is drawn to the new point. ShowLandMarkInformation then redraws the
                    // display and, while ShowMeasurement is set, draws the line once more.
                    DrawMeasurement();
                    ShowLandMarkInformation(_hitTestResult.PointHit);
                }
            }
        }

        /// <summary>
        /// Draw Visuals
        /// </summary>
        private void DrawVisuals()
        {
            //重画测量
            if (ShowMeasurement)
            {
                DrawMeasurement();
            }
        }

        private void ShowLandMarkInformation(Point point)
        {
            bool isDrawVisuals = true;

            // hitSize holds, per axis, how many original-image units one drawing unit covers. With
            // an original width of 1920 and a drawing width of 960 it is 2, so a landmark at X 400
            // lies at Offset.X + 200.
            Size hitSize = new Size();
            hitSize.Height = _posturalDrawing.OriginalRectangle.Height / (float)_posturalDrawing.DrawingRectangle.Height;
            hitSize.Width = _posturalDrawing.OriginalRectangle.Width / (float)_posturalDrawing.DrawingRectangle.Width;

            int index = -1;
            double distance = double.MaxValue;

            // Finds the landmark nearest the pointer by straight-line distance. With no landmarks,
            // index stays -1 and distance stays at MaxValue.
            for (int i = 0; i < _posturalDrawing.objLandMarks.Length; i++)
            {
                double x = _posturalDrawing.Offset.X + _posturalDrawing.objLandMarks[i].X / hitSize.Width;
                double y = _posturalDrawing.Offset.Y + _posturalDrawing.objLandMarks[i].Y / hitSize.Height;

                Point realPoint = new Point(x, y);
                double dis = (realPoint.X - point.X) * (realPoint.X - point.X) + (realPoint.Y - point.Y) * (realPoint.Y - point.Y);
                dis = Math.Sqrt(dis);

                if (dis < distance)
                {
                    index = i;
                    distance = dis;
                }
            }

            // A tooltip appears only within 15 units of the nearest landmark; either way the
            // display is redrawn first.
            if (distance < 15)
            {
                _posturalDrawing.ReDrawVisuals();
                _posturalDrawing.ShowToolTip(index, point);
            }
            else
            {
                _posturalDrawing.ReDrawVisuals();
            }

            //重画测量
            if (ShowMeasurement)
            {
                DrawMeasurement();
            }
        }

        /// <summary>
        /// 绘制测量线
        /// </summary>
        private void DrawMeasurement()
        {
            SolidColorBrush RedBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFF0000"));
            SolidColorBrush BlackBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF000000"));

            Pen RedPen12 = new Pen(BlackBrush, 2);
            Pen BlackPen7 = new Pen(BlackBrush, 1);
            Pen BlackPen32 = new Pen(BlackBrush, 1);
            Pen RedPen = new Pen(RedBrush, 2);

            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext dc = drawingVisual.RenderOpen();
            dc.DrawGeometry(null, RedPen, new LineGeometry(_firstPoint, _secondPoint));
            dc.DrawEllipse(null, BlackPen7, _firstPoint, 7, 7);
            dc.DrawEllipse(null, RedPen12, _firstPoint, 12, 12);
            dc.DrawLine(BlackPen32, new Point(_firstPoint.X, _firstPoint.Y - 16), new Point(_firstPoint.X, _firstPoint.Y + 16));
            dc.DrawLine(BlackPen32, new Point(_firstPoint.X - 16, _firstPoint.Y), new Point(_firstPoint.X + 16, _firstPoint.Y));

            dc.DrawEllipse(null, BlackPen7, _secondPoint, 7, 7);
            dc.DrawEllipse(null, RedPen12, _secondPoint, 12, 12);
            dc.DrawLine(BlackPen32, new Point(_secondPoint.X, _secondPoint.Y - 16), new Point(_secondPoint.X, _secondPoint.Y + 16));
            dc.DrawLine(BlackPen32, new Point(_secondPoint.X - 16, _secondPoint.Y), new Point(_secondPoint.X + 16, _secondPoint.Y));
            dc.Close();
            _visuals.Add(drawingVisual);
        }

        /// <summary>
        /// 计算测量线长度
        /// </summary>
        private void CalculateMeasurement()
        {
            // Each axis is scaled on its own, x by OriginalRectangle.Width/19.2 and y by
            // Height/12.8, before the Pythagorean length is taken. With a Width of 1920, a
            // horizontal drag of 300 gives 300/100 = 3.00 inches, or 7.62 cm when the unit is not
            // Inch.
            double x = _firstPoint.X - _secondPoint.X;
            double y = _firstPoint.Y - _secondPoint.Y;
            //dip转英寸
            x /= _posturalDrawing.OriginalRectangle.Width / 19.2;
            y /= _posturalDrawing.OriginalRectangle.Height / 12.8;
            double length = Math.Sqrt(x * x + y * y);
            if (AppSettings.CurrentLengthUnitMode == LengthUnit.Inch)
            {
                MessageBox.Show(string.Format("{0:0.00}", length) + " " + Strings.OBDAVIO_DrawingFootBitmap_MessageBox_Inch,
                    Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                length = length * 2.54;
                MessageBox.Show(string.Format("{0:0.00}", length) + " " + Strings.OBDAVIO_DrawingFootBitmap_MessageBox_Centimeter,
                    Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// 处理鼠标按下时的测量效果
        /// 真实图片1pixel = 1/96 inch
        /// 显示图片1dip = 1/96 inch
        /// 真实图片1pixel = 显示图片1dip
        /// 所有单位dip
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (AppSettings.CanMeasure)
            {
                // Capturing the mouse keeps move and release events coming to EventSource even
                // after the pointer leaves it.
                Mouse.Capture(EventSource);
                _position = e.GetPosition(EventSource);
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    ShowMeasurement = true;
                    // Both points start at the press position, so the first line drawn has zero
                    // length.
                    _firstPoint = _secondPoint = _position;
                    DrawMeasurement();
                }
            }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            // Capture is released before the CanMeasure check, so it ends even if measuring was
            // switched off during the drag.
            EventSource.ReleaseMouseCapture();
            if (AppSettings.CanMeasure)
            {
                // ShowMeasurement is cleared once the length is shown, so only the release that
                // follows a left press shows a length.
                if (ShowMeasurement)
                {
                    ShowMeasurement = false;
                    CalculateMeasurement();
                }
                _posturalDrawing.ReDrawVisuals();
            }
        }

        /// <summary>
        /// Runs for both left and right presses and only refreshes _hitTestResult; a right press
        /// never starts a measurement.
        /// </summary>
        private void OnMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (AppSettings.CanMeasure)
            {
                Point poinHit = e.GetPosition(EventSource);
                PointHitTestParameters parameters = new PointHitTestParameters(poinHit);

                VisualTreeHelper.HitTest(EventSource, null, ResultCallback, parameters);
            }
        }

        private HitTestResultBehavior ResultCallback(HitTestResult result)
        {
            // Returning Stop ends the test at the first hit, so only the topmost visual under the
            // point is considered.
            if (result.VisualHit.GetType() == typeof(DrawingVisual))
            {
                _hitTestResult = result as PointHitTestResult;
            }
            return HitTestResultBehavior.Stop;
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        public void SetRuler()
        {
            // Both rulers take the current unit, and DrawingRectangle is recalculated before it is
            // read. The horizontal ruler is paired with RealPlateSize.Height and the vertical one
            // with RealPlateSize.Width. In Cm mode the plate size is multiplied by 2.54, so Scale
            // is drawing length over plate length in the same unit. A drawing width of 10 inches
            // over a plate height of 20 gives 0.5.
            if (_posturalDrawing != null)
            {
                if (_hRuler != null && _vRuler != null)
                {
                    _hRuler.Unit = AppSettings.CurrentLengthUnitMode;

                    _vRuler.Unit = AppSettings.CurrentLengthUnitMode;

                    _posturalDrawing.CalculateDrawingAreaEx();
                    _hRuler.StartPoint = new Point(_posturalDrawing.DrawingRectangle.X, 0);
                    if (_hRuler.Unit == LengthUnit.Cm)
                    {
                        _hRuler.Length = _posturalDrawing.DrawingRectangle.Width.DipToCm();
                        _hRuler.Scale = _hRuler.Length / (RealPlateSize.Height * 2.54f);
                    }
                    else
                    {
                        _hRuler.Length = _posturalDrawing.DrawingRectangle.Width.DipToInch();
                        _hRuler.Scale = _hRuler.Length / RealPlateSize.Height;
                    }
                    _vRuler.StartPoint = new Point(_posturalDrawing.DrawingRectangle.Y, 0);
                    if (_vRuler.Unit == LengthUnit.Cm)
                    {
                        _vRuler.Length = _posturalDrawing.DrawingRectangle.Height.DipToCm();
                        _vRuler.Scale = _vRuler.Length / (RealPlateSize.Width * 2.54f);
                    }
                    else
                    {
                        _vRuler.Length = _posturalDrawing.DrawingRectangle.Height.DipToInch();
                        _vRuler.Scale = _vRuler.Length / RealPlateSize.Width;
                    }

                    // The data object is created when missing, so the foot values below always
                    // have a target.
                    if (_posturalDrawing.ObjGaitScanData == null)
                    {
                        _posturalDrawing.ObjGaitScanData = new Data.GaitScanPosturalData();
                    }
                    // Foot length is the drawing height in inches divided by the vertical Scale,
                    // and foot width is the drawing width in inches divided by the horizontal
                    // Scale. The width percentage is width over length times 100, so 4 over 10
                    // gives 40.
                    _posturalDrawing.ObjGaitScanData.FootLength = _footLength = (_posturalDrawing.DrawingRectangle.Height.DipToInch()) / _vRuler.Scale;
                    _posturalDrawing.ObjGaitScanData.FootWidth = _footWidth = (_posturalDrawing.DrawingRectangle.Width.DipToInch()) / _hRuler.Scale;
                    _footWidthPercentage = (_footWidth / _footLength) * 100;
                }
            }
        }
    }
}
