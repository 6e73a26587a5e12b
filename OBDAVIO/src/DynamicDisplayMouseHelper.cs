/*
 * Turns mouse input on a DynamicDisplay into edits of its pain and callus markers. Setting
 * EventSource subscribes the handlers. Pressing the left button captures the mouse. When the
 * display's modify option is Move, the press records which marker lies under the pointer; when it
 * is None, the press opens the display's context menu over a marker. Releasing the button converts
 * the release point back to data coordinates, writes it into the selected marker list, saves and
 * redraws. It then resets the shared indices, cursor, capture and modify option. Move and
 * button-down events also run a visual hit test that keeps the topmost DrawingVisual.
 */
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using Data;

namespace OBDAVIO
{
    public class DynamicDisplayMouseHelper
    {
        /// <summary>
        /// Last point hit-test result from ResultCallback; it is replaced only when the topmost hit
        /// is a DrawingVisual, otherwise it keeps its earlier value.
        /// </summary>
        private PointHitTestResult _hitTestResult;
        private FrameworkElement _eventSource;
        private Point _position;
        /// <summary>
        /// Index of the marker picked on mouse down, or -1 when none was found; OnMouseUp writes to
        /// that slot of PainPositions or CallusPositions and then resets it to -1.
        /// </summary>
        private int _RemoveIndex;
        private LeftOrRight _leftOrRight;
        private DynamicDisplay _dynamicDrawing;

        public DynamicDisplayMouseHelper(DynamicDisplay dynamicDisplay, LeftOrRight leftOrRight)
        {
            _leftOrRight = leftOrRight;
            _dynamicDrawing = dynamicDisplay;
        }

        public FrameworkElement EventSource
        {
            get
            {
                return _eventSource;
            }
            set
            {
                // Handlers are detached from the previous element first so that switching elements
                // leaves only the new one feeding this helper. The new value is subscribed without
                // a null check, so it must not be null.
                if (_eventSource != null)
                {
                    _eventSource.MouseDown -= new MouseButtonEventHandler(OnMouseDown);
                    _eventSource.MouseUp -= new MouseButtonEventHandler(OnMouseUp);
                    _eventSource.MouseMove -= new MouseEventHandler(OnMouseMove);
                    _eventSource.MouseRightButtonDown -= new MouseButtonEventHandler(OnMouseButtonDown);
                    _eventSource.MouseLeftButtonDown -= new MouseButtonEventHandler(OnMouseButtonDown);
                }
                _eventSource = value;
                _eventSource.MouseDown += new MouseButtonEventHandler(OnMouseDown);
                _eventSource.MouseUp += new MouseButtonEventHandler(OnMouseUp);
                _eventSource.MouseMove += new MouseEventHandler(OnMouseMove);
                _eventSource.MouseRightButtonDown += new MouseButtonEventHandler(OnMouseButtonDown);
                _eventSource.MouseLeftButtonDown += new MouseButtonEventHandler(OnMouseButtonDown);
            }
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {

            // Capturing the element keeps MouseUp coming to it even if the button is released
            // outside, which OnMouseUp needs to finish a move and reset state.
            Mouse.Capture(EventSource, CaptureMode.Element);
            _position = e.GetPosition(EventSource);
           
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (_dynamicDrawing.currentPainCallusModifyOption == PainCallusModifyOption.Move)
                {
                    // GetPainCallusIndex returns -1 when no marker is under the pointer; any other
                    // value is kept in _RemoveIndex for the release.
                    _RemoveIndex = _dynamicDrawing.GetPainCallusIndex(_position);
                    if (_RemoveIndex > -1)
                    {
                        Mouse.OverrideCursor = Cursors.Cross;
                        // Only one list is targeted: with no pain index set, the hit index is
                        // stored as the callus index; otherwise, if no callus index is set, it
                        // becomes the pain index.
                        if (_dynamicDrawing.painRemoveIndex == -1)
                            _dynamicDrawing.callusRemoveIndex = _RemoveIndex;
                        else if (_dynamicDrawing.callusRemoveIndex == -1)
                            _dynamicDrawing.painRemoveIndex = _RemoveIndex;
                    }
                }
                else if (_dynamicDrawing.currentPainCallusModifyOption == PainCallusModifyOption.None)
                {
                    _RemoveIndex = _dynamicDrawing.GetPainCallusIndex(_position);
                    if (_RemoveIndex > -1)
                    {
                        // Over a marker the display's ctxMenu is attached and opened; StaysOpen
                        // keeps it up after the button is released.
                        _dynamicDrawing.ContextMenu = _dynamicDrawing.ctxMenu;
                        _dynamicDrawing.ContextMenu.IsOpen = true;
                        _dynamicDrawing.ContextMenu.StaysOpen = true;
                    }
                    else
                    {
                        // A click on empty space detaches the menu and keeps the option at None.
                        _dynamicDrawing.ContextMenu = null;
                        _dynamicDrawing.currentPainCallusModifyOption = PainCallusModifyOption.None;
                    }
                }
            }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            Point a = e.GetPosition(EventSource);
            System.Windows.Size s = new System.Windows.Size();
            // Per-axis scale of DrawingRectangle over CroppingRectangle; the release point loses
            // Offset and is divided by it. Example: width 400 over 200 gives 2, so x 150 with
            // Offset.X 50 becomes (150 - 50) / 2 = 50.
            s.Height = ((float)_dynamicDrawing.DrawingRectangle.Height / _dynamicDrawing.CroppingRectangle.Height);
            s.Width = ((float)_dynamicDrawing.DrawingRectangle.Width / _dynamicDrawing.CroppingRectangle.Width);
            Point ht = new Point((a.X - _dynamicDrawing.Offset.X) / s.Width, (a.Y - _dynamicDrawing.Offset.Y) / s.Height);
            // Pain is checked first. The new point replaces the entry at _RemoveIndex, the markers
            // are saved, and the size-changed handler is called with null arguments to redraw.
            if (_dynamicDrawing.painRemoveIndex > -1)
            {
                _dynamicDrawing.PainPositions[_RemoveIndex] = ht;
                _dynamicDrawing.SavePainCallus();
                _dynamicDrawing.DynamicDrawing_SizeChanged(null, null);
            }
            else if (_dynamicDrawing.callusRemoveIndex > -1)
            {
                _dynamicDrawing.CallusPositions[_RemoveIndex] = ht;
                _dynamicDrawing.SavePainCallus();
                _dynamicDrawing.DynamicDrawing_SizeChanged(null, null);
            }
            // Runs whether or not anything moved, so the next press always starts with no
            // selection, normal cursor and option None.
            _dynamicDrawing.callusRemoveIndex = _dynamicDrawing.painRemoveIndex = _RemoveIndex = -1;
            // CaptureMode.None ends the capture taken in OnMouseDown.
            Mouse.Capture(EventSource, CaptureMode.None);
            Mouse.OverrideCursor = null;
            _dynamicDrawing.currentPainCallusModifyOption = PainCallusModifyOption.None;
        }


        // Get the visual at the ht position
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point p = e.GetPosition(EventSource);
            PointHitTestParameters hitTestParameters = new PointHitTestParameters(p);
            VisualTreeHelper.HitTest(EventSource, null, new HitTestResultCallback(ResultCallback), hitTestParameters);
        }

        // Get the visual at the ht position
        private void OnMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Point p = e.GetPosition(EventSource);
            PointHitTestParameters hitTestParameters = new PointHitTestParameters(p);
            VisualTreeHelper.HitTest(EventSource, null, new HitTestResultCallback(ResultCallback), hitTestParameters);
        }

        /// <summary>
        /// VisualTreeHelper.HitTest calls this for hits from the top down; returning Stop ends the
        /// test after the first hit, so a non-DrawingVisual on top means nothing is stored.
        /// </summary>
        public HitTestResultBehavior ResultCallback(HitTestResult result)
        {
            if (result.VisualHit.GetType() == typeof(System.Windows.Media.DrawingVisual))
                _hitTestResult = result as PointHitTestResult;
            return HitTestResultBehavior.Stop;
        }
    }
}
