/*
 * Turns mouse input on a WPF element into slider movement and 3D hit tests. Once EventSource is
 * assigned, its mouse events reach the private handlers. A press captures the mouse and records
 * the pointer position. Moving the mouse with the left button held shifts the two sliders against
 * the drag direction, by half the pointer travel. Every move and every button press also runs a
 * visual-tree hit test whose callback stores the last mesh hit.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Data;

namespace OBDAVIO
{
    public class FlatbedMouseHelper
    {
        /// <summary>
        /// Set by ResultCallback. It becomes null when a ray hit is not a mesh hit, and it keeps
        /// its old value when a hit test finds no 3D content at all.
        /// </summary>
        private RayMeshGeometry3DHitTestResult rayMeshResult;

        private Slider _xSlider;
        private Slider _ySlider;
        /// <summary>
        /// Hold the slider deltas applied by the latest move. Both are reset to 0 on each press and
        /// at the start of each move.
        /// </summary>
        private double _diffX = 0;
        private double _diffY = 0;

        private PerspectiveCamera _camera;
        private FrameworkElement _eventSource;
        /// <summary>
        /// Last pointer position relative to EventSource. It is updated on press and on every move,
        /// so each drag step is measured from the previous event.
        /// </summary>
        private Point _position;

        private LeftOrRight _leftOrRight;
        private FlatbedScanControl _flatbedScanControl;

        /// <summary>
        /// Only stores the given references. No events are handled until EventSource is set.
        /// </summary>
        public FlatbedMouseHelper(Slider xSlider, Slider ySlider, PerspectiveCamera camera, LeftOrRight leftOrRight, FlatbedScanControl flatbedScanControl)
        {
            this._xSlider = xSlider;
            this._ySlider = ySlider;
            this._camera = camera;
            this._leftOrRight = leftOrRight;
            this._flatbedScanControl = flatbedScanControl;
        }

        public FrameworkElement EventSource
        {
            get { return _eventSource; }
            // Detaches the handlers from the previous element before attaching them to the new
            // one, so reassigning never leaves two elements feeding this helper. The new value
            // must not be null, because handlers are attached to it directly.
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
            // Capturing keeps move and release events coming to this element while a drag leaves
            // its bounds. OnMouseUp releases the capture.
            Mouse.Capture(EventSource, CaptureMode.Element);

            _position = e.GetPosition(EventSource);
            _diffX = _diffY = 0;
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            Mouse.Capture(EventSource, CaptureMode.None);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            Point position = e.GetPosition(EventSource);

            PointHitTestParameters hitParams = new PointHitTestParameters(position);

            // The hit test runs on every move, whether a button is pressed or not.
            VisualTreeHelper.HitTest(EventSource, null, ResultCallback, hitParams);

            _diffX = _diffY = 0;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // For example, dragging 10 px right and 4 px down lowers the x slider by 5 and the
                // y slider by 2.
                _diffX = (position.X - _position.X) * 0.5;
                _xSlider.Value -= _diffX;

                _diffY = (position.Y - _position.Y) * 0.5;
                _ySlider.Value -= _diffY;
            }

            _position = position;
        }

        /// <summary>
        /// Mouse Down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point position = e.GetPosition(EventSource);
            PointHitTestParameters hitParams = new PointHitTestParameters(position);

            VisualTreeHelper.HitTest(EventSource, null, ResultCallback, hitParams);
        }

        /// <summary>
        /// ResultCallback method for VisualTreeHelper.HitTest
        /// </summary>
        public HitTestResultBehavior ResultCallback(System.Windows.Media.HitTestResult result)
        {
            RayHitTestResult rayResult = result as RayHitTestResult;

            if (rayResult != null)
            {
                rayMeshResult = rayResult as RayMeshGeometry3DHitTestResult;
                if (rayMeshResult != null)
                {
                }
            }

            return HitTestResultBehavior.Continue;
        }
    }
}
