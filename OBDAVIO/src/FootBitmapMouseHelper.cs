/*
 * Turns mouse input on an assigned WPF element into editing of a foot bitmap display. A left press
 * either starts a measurement or picks a pain or callus mark under the pointer to move, or opens a
 * context menu on it. Moves update the measurement end point and hit-test for landmark
 * information. A release either finishes the measurement or writes the moved mark back, scaled
 * into original-image coordinates, then saves and redraws. _RemoveIndex and the drawing's pain and
 * callus remove indexes carry the picked mark from press to release. EventSource must be set
 * before any events arrive.
 */
using Data;
using Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace OBDAVIO
{
    public class FootBitmapMouseHelper
    {
        /// <summary>
        /// Last point hit whose visual is a DrawingVisual, stored by ResultCallback; it keeps its
        /// value when later hit tests find no DrawingVisual.
        /// </summary>
        private PointHitTestResult _hitTestResult;
        private FrameworkElement _eventSource;
        
        Point _position;

        /// <summary>
        /// Mark index from GetPainCallusIndex on press, -1 when nothing was hit; OnMouseUp uses it
        /// to index PainPositions or CallusPositions and then resets it to -1.
        /// </summary>
        int _RemoveIndex;

        LeftOrRight _leftOrRight;
        
        DisplayFootBitmapControl _displayFootBitmapControl;

        public FootBitmapMouseHelper(DisplayFootBitmapControl displayFootBitmapControl, LeftOrRight leftOrRight)
        {
            _leftOrRight = leftOrRight;
            _displayFootBitmapControl = displayFootBitmapControl;
        }
        
        public FrameworkElement EventSource
        {
            get
            {
                return _eventSource;
            }
            // Detaches the handlers from the previous element first so they are not attached to
            // two elements; the new value is dereferenced without a check, so it must not be null.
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
            }
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Capture keeps MouseMove and MouseUp coming to this element while the pointer is
            // outside it; OnMouseUp releases it.
            Mouse.Capture(EventSource, CaptureMode.Element);

            _position = e.GetPosition(EventSource);

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (AppSettings.CanMeasure)
                {
                    _displayFootBitmapControl.objDrawingFootBitmap.ShowMeasurement = true;
                    // Both ends start at the press point, so the measurement has zero length until
                    // OnMouseMove moves secondPoint.
                    _displayFootBitmapControl.objDrawingFootBitmap.firstPoint = _displayFootBitmapControl.objDrawingFootBitmap.secondPoint = _position;
                    _displayFootBitmapControl.objDrawingFootBitmap.DrawMeasurement();
                }
                else
                {

                    if (_displayFootBitmapControl.objDrawingFootBitmap.currentPainCallusModifyOption == PainCallusModifyOption.Move)
                    {
                        _RemoveIndex = _displayFootBitmapControl.GetPainCallusIndex(_position);

                        if (_RemoveIndex > -1)
                        {
                            Mouse.OverrideCursor = Cursors.Cross;
                            // Whenever painRemoveIndex is -1, including the state OnMouseUp leaves
                            // with both at -1, the index is stored as the callus index.
                            if (_displayFootBitmapControl.objDrawingFootBitmap.painRemoveIndex == -1)
                            {
                                _displayFootBitmapControl.objDrawingFootBitmap.callusRemoveIndex = _RemoveIndex;
                            }
                            else if (_displayFootBitmapControl.objDrawingFootBitmap.callusRemoveIndex == -1)
                            {
                                _displayFootBitmapControl.objDrawingFootBitmap.painRemoveIndex = _RemoveIndex;
                            }
                        }
                    }
                    else if (_displayFootBitmapControl.objDrawingFootBitmap.currentPainCallusModifyOption == PainCallusModifyOption.None)
                    {
                        _RemoveIndex = _displayFootBitmapControl.GetPainCallusIndex(_position);
                        
                        if (_RemoveIndex > -1)
                        {
                            // With no modify option, pressing on a mark attaches ctxMenu and opens
                            // it; pressing elsewhere detaches the menu.
                            _displayFootBitmapControl.objDrawingFootBitmap.ContextMenu = _displayFootBitmapControl.objDrawingFootBitmap.ctxMenu;
                            _displayFootBitmapControl.objDrawingFootBitmap.ContextMenu.IsOpen = true;
                            _displayFootBitmapControl.objDrawingFootBitmap.ContextMenu.StaysOpen = true;
                        }
                        else
                        {
                            _displayFootBitmapControl.objDrawingFootBitmap.ContextMenu = null;
                            _displayFootBitmapControl.objDrawingFootBitmap.currentPainCallusModifyOption = PainCallusModifyOption.None;
                        }
                    }
                }
            }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            // ShowMeasurement is set only on a measuring press, so this release completes the
            // measurement and skips the move handling.
            if (_displayFootBitmapControl.objDrawingFootBitmap.ShowMeasurement)
            {
                _displayFootBitmapControl.objDrawingFootBitmap.ShowMeasurement = false;
                _displayFootBitmapControl.objDrawingFootBitmap.CalculateMeasurement();
            }
            else
            {
                Point point = e.GetPosition(EventSource);
                
                Size mySize = new Size();
                // Per-axis ratio of original to drawn size maps view coordinates back to the
                // image. Example: original width 1000, drawn width 500, Offset.X 20, mouse X 120
                // gives (120 - 20) * 2 = 200.
                mySize.Height = _displayFootBitmapControl.objDrawingFootBitmap.OriginalRectangle.Height / _displayFootBitmapControl.objDrawingFootBitmap.DrawingRectangle.Height;
                mySize.Width = _displayFootBitmapControl.objDrawingFootBitmap.OriginalRectangle.Width / _displayFootBitmapControl.objDrawingFootBitmap.DrawingRectangle.Width;

                Point Point1 = new Point((point.X - _displayFootBitmapControl.objDrawingFootBitmap.Offset.X) * mySize.Width, (point.Y - _displayFootBitmapControl.objDrawingFootBitmap.Offset.Y) * mySize.Height);

                // The pain index is checked before the callus index; _RemoveIndex from the press
                // selects the list entry.
                if (_displayFootBitmapControl.objDrawingFootBitmap.painRemoveIndex > -1)
                {
                    _displayFootBitmapControl.objDrawingFootBitmap.PainPositions[_RemoveIndex] = Point1;
                    _displayFootBitmapControl.objDrawingFootBitmap.SavePainCallus();
                    // Calling the size-changed handler with nulls redraws the bitmap with the
                    // updated positions.
                    _displayFootBitmapControl.objDrawingFootBitmap.DrawingFootBitmap_SizeChanged(null, null);
                }
                else if (_displayFootBitmapControl.objDrawingFootBitmap.callusRemoveIndex > -1)
                {
                    _displayFootBitmapControl.objDrawingFootBitmap.CallusPositions[_RemoveIndex] = Point1;
                    _displayFootBitmapControl.objDrawingFootBitmap.SavePainCallus();
                    _displayFootBitmapControl.objDrawingFootBitmap.DrawingFootBitmap_SizeChanged(null, null);
                }

                // Chained assignment resets all three indexes, so the next release without a
                // picked mark changes nothing.
                _displayFootBitmapControl.objDrawingFootBitmap.callusRemoveIndex =
                _displayFootBitmapControl.objDrawingFootBitmap.painRemoveIndex =
                _RemoveIndex = -1;
            }
            // These steps run after either branch, ending capture, the cross cursor and any modify
            // option.
            Mouse.Capture(EventSource, CaptureMode.None);
            Mouse.OverrideCursor = null;
            _displayFootBitmapControl.objDrawingFootBitmap.currentPainCallusModifyOption = PainCallusModifyOption.None;
        }
        
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            Point point = e.GetPosition(EventSource);
            PointHitTestParameters hitParams = new PointHitTestParameters(point);

            // With a null filter, ResultCallback sees the topmost hit and may store it in
            // _hitTestResult.
            VisualTreeHelper.HitTest(EventSource, null, ResultCallback, hitParams);

            
            // Any left-button drag moves secondPoint and redraws the measurement, whether or not a
            // measurement is in progress.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                _displayFootBitmapControl.objDrawingFootBitmap.secondPoint = point;
                _displayFootBitmapControl.objDrawingFootBitmap.DrawMeasurement();
            }

            if (_hitTestResult != null)
            {
                _displayFootBitmapControl.ShowLandMarkInformation(_hitTestResult.PointHit);
            }

        }

        private void OnMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point point = e.GetPosition(EventSource);
            PointHitTestParameters hitParams = new PointHitTestParameters(point);
            VisualTreeHelper.HitTest(EventSource, null, ResultCallback, hitParams);
        }

        /// <summary>
        /// Exact type match, so subclasses of DrawingVisual are ignored; returning Stop ends the
        /// test after the first result either way.
        /// </summary>
        public HitTestResultBehavior ResultCallback(HitTestResult result)
        {
            if (result.VisualHit.GetType() == typeof(DrawingVisual))
            {
                _hitTestResult = result as PointHitTestResult;
            }

            return HitTestResultBehavior.Stop;
        }
    }
}
