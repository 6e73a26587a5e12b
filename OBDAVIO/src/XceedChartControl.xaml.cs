/*
 * Plays back the left and right gait-scan frame sequences of ScanData.Current as two 3D Xceed
 * charts hosted through WindowsFormsHost. Loaded calls Initialize, which builds a GraphHandler and
 * a chart for each side, sizes the charts from the panels, sets the view angles and sliders, and
 * wires a 50 ms DispatcherTimer. Loaded then queues a background task that builds the first mesh
 * surfaces. Once StartTimer runs, each tick advances both sides' CurrentFrame, loads that frame
 * into each handler and redraws. Unloaded disposes the timer, hosts, charts and handlers, and a
 * later Loaded builds them all again.
 */
using Data;
using Data.Enum;

using Facade;
using Model;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using Xceed.Chart.Core;
using Xceed.Chart.GraphicsCore;
using System.Windows.Media;
using System.Xml.Linq;

namespace OBDAVIO
{
    /// <summary>
    /// Interaction logic for XceedChartControl.xaml
    /// </summary>

    public partial class XceedChartControl : UserControl, IDisposable
    {
        private DispatcherTimer timer1 = new DispatcherTimer();
        private WindowsFormsHost leftHost;
        private WindowsFormsHost rightHost;
        private Xceed.Chart.ChartControl leftChart;
        private Xceed.Chart.ChartControl rightChart;
        private ProgressBar progressBarGraph;
        private GraphHandler _leftGraphHandler = null;
        private GraphHandler _rightGraphHandler = null;
        private double plateratio;
        /// <summary>
        /// Initialize sets this from currentChartMode: 5 for LineGraph and 2 for any other mode.
        /// Both handlers receive it before they set up their charts.
        /// </summary>
        public int portion;
        private Int32Rect rectLeft;
        private Int32Rect rectRight;
        /// <summary>
        /// Only Initialize reads this, so it must be set before the control loads; a later change
        /// takes effect on the next Loaded.
        /// </summary>
        public ChartMode currentChartMode;
        //Constructor
        public XceedChartControl()
        {
            InitializeComponent();
            progressBarGraph = new ProgressBar
            {
                Minimum = 0,
                Value = 0
            };


        }
        /// <summary>
        /// Stops the timer first so no tick reaches disposed charts, then releases the hosts,
        /// charts and handlers. Each field is nulled, so a second call does nothing, StartTimer and
        /// StopTimer become no-ops, and the slider handlers skip their work.
        /// </summary>
        public void Dispose()
        {


            if (timer1 != null)
            {
                timer1.Stop();
                timer1 = null;
            }

            if (leftHost != null)
            {
                leftHost.Dispose();
                leftHost = null;
            }

            if (rightHost != null)
            {
                rightHost.Dispose();
                rightHost = null;

            }

            if (leftChart != null)
            {
                leftChart.Dispose();
                leftChart = null;

            }

            if (rightChart != null)
            {
                rightChart.Dispose();
                rightChart = null;

            }

            if (_leftGraphHandler != null)
            {
                _leftGraphHandler.Dispose();
                _leftGraphHandler = null;
            }

            if (_rightGraphHandler != null)
            {
                _rightGraphHandler.Dispose();
                _rightGraphHandler = null;
            }

        }

        /// <summary>
        /// Appends 0 before taking Max, so an empty sequence returns 0 instead of throwing, and a
        /// sequence of only negatives such as {-2, -5} also returns 0.
        /// </summary>
        public static float FindMaximum(System.Collections.Generic.IEnumerable<float> buffer)
        {
            return buffer.Concat(new[] { 0f }).Max();
        }

        /// <summary>
        /// With threshold 0 the caller's list itself is returned, not a copy. Otherwise maxval is
        /// the buffer maximum plus threshold, and each value is multiplied by factor twice.
        /// Example: maxbuffer {10}, divider 1 and threshold 5 give maxval 15 and factor 17; then
        /// 10*17 = 170 and 170*17 = 2890. An empty buffer yields an empty list.
        /// </summary>
        List<float> GetDrawBuffer(List<float> maxbuffer, float divider, float threshold = 0)
        {
            List<float> drawBuffer = new List<float>();
            if (threshold == 0)
            {
                return maxbuffer;
            }

            float maxval = FindMaximum(maxbuffer) + threshold;
            float factor = 255f / (divider * maxval);


            if (maxbuffer.Count > 0)
            {
                for (int i = 0; i < maxbuffer.Count; i++)
                {
                    float pressure = maxbuffer[i];
                    float pressurethreshold = pressure * factor;
                    float bar_1_z = factor * pressurethreshold;
                    drawBuffer.Add(bar_1_z);

                }
            }

            return drawBuffer;

        }

        /// <summary>
        /// Must run after layout, because InitializeChart reads the panels' ActualWidth and
        /// ActualHeight, so Loaded calls it. It reads both sides of ScanData.Current and the
        /// ribbon's frame progress bar, so those must exist by then.
        /// </summary>
        private void Initialize()
        {
            progressBarGraph.Maximum = Math.Min(ScanData.Current.LeftGaitScanData.NumberOfFrames, ScanData.Current.RightGaitScanData.NumberOfFrames);

            // From here on, the ribbon's progress bar replaces the one made in the constructor,
            // and the tick handler writes to it.
            progressBarGraph = MyApp.AppMainWindow.ribbon.progressbarFrame;
            rectLeft = ScanData.Current.LeftGaitScanData.SetNewRect();
            rectRight = ScanData.Current.RightGaitScanData.SetNewRect();
            // Height over width of the real plate; InitializeChart divides by it to give the chart
            // the plate's proportions.
            plateratio = TcsConstants.RealPlateSize.Height / TcsConstants.RealPlateSize.Width;
            leftHost = new WindowsFormsHost();
            rightHost = new WindowsFormsHost();
            leftChart = new Xceed.Chart.ChartControl();
            rightChart = new Xceed.Chart.ChartControl();
            _leftGraphHandler = new GraphHandler();
            _rightGraphHandler = new GraphHandler();
            if (currentChartMode == ChartMode.LineGraph)
            {
                portion = 5;
            }
            else
            {
                portion = 2;
            }

            // Architech scans use the Old palette on both sides; every other scan type gets Modern
            // on both sides, whatever the acquisition type.
            if (Globals.ScanTypeId == ScanTypeId.Architech)
            {
                _leftGraphHandler.currentChartPalette = ChartPalette.Old;
                _rightGraphHandler.currentChartPalette = ChartPalette.Old;
            }
            else
            {
                if (ScanData.Current.LeftGaitScanData.currentAcquisitionType == AcquisitionType.SixtyFour)
                {
                    _leftGraphHandler.currentChartPalette = ChartPalette.Modern;
                }
                else
                {
                    _leftGraphHandler.currentChartPalette = ChartPalette.Modern;
                }

                if (ScanData.Current.RightGaitScanData.currentAcquisitionType == AcquisitionType.SixtyFour)
                {
                    _rightGraphHandler.currentChartPalette = ChartPalette.Modern;
                }
                else
                {
                    _rightGraphHandler.currentChartPalette = ChartPalette.Modern;
                }
            }

            InitializeChart(dpLeft, _leftGraphHandler, leftChart, ScanData.Current.LeftGaitScanData.MaxBuffer, ScanData.Current.LeftGaitScanData.MaxBuffer, rectLeft, portion);
            InitializeChart(dpRight, _rightGraphHandler, rightChart, ScanData.Current.RightGaitScanData.MaxBuffer, ScanData.Current.RightGaitScanData.MaxBuffer, rectRight, portion);

            // Each chained assignment sets the chart view first and then the slider, so the
            // slider's ValueChanged handler writes the same angle back. The right chart turns the
            // opposite way (-30 against 30) at the same 45 elevation.
            leftChart.Charts[0].View.Projection = ProjectionType.Perspective;
            xSliderLeft.Value = leftChart.Charts[0].View.Rotation = 30;
            ySliderLeft.Value = leftChart.Charts[0].View.Elevation = 45;

            rightChart.Charts[0].View.Projection = ProjectionType.Perspective;
            xSliderRight.Value = rightChart.Charts[0].View.Rotation = -30;
            ySliderRight.Value = rightChart.Charts[0].View.Elevation = 45;

            // The panels are emptied first, so hosts disposed by an earlier Unloaded do not stay
            // beside the new ones.
            leftHost.Child = leftChart;
            dpLeft.Children.Clear();
            dpLeft.Children.Add(leftHost);

            rightHost.Child = rightChart;
            dpRight.Children.Clear();
            dpRight.Children.Add(rightHost);

            // Dispose clears timer1, so a control loaded again after Unloaded needs a new timer
            // here.
            if (timer1 == null)
            {
                timer1 = new DispatcherTimer();
            }
            timer1.Interval = TimeSpan.FromMilliseconds(50); // 50 ms
            // Tick is added on every Initialize. A second Loaded on the same instance would add
            // the handler twice, and a timer cleared by Dispose is created again above.
            timer1.Tick += new EventHandler(timer1_Tick);
        }

        /// <summary>
        /// Copies both lists so the handler does not hold the scan data's own lists, and sets right
        /// and bottom to X+Width and Y+Height. Depth is the chart width scaled by the panel's
        /// height-to-width ratio, and width is then rescaled from depth by the rect's aspect and
        /// the plate ratio. Example: width 100 in a panel 400 wide and 200 high gives depth 50; a
        /// rect 10 wide and 20 high with plateratio 2 then gives width 50*10/20/2 = 12.5.
        /// </summary>
        private void InitializeChart(DockPanel dockPanel, GraphHandler graphHandler, Xceed.Chart.ChartControl chart, List<float> MaxBuffer, List<float> buffer, Int32Rect rect, int portion)
        {
            graphHandler.maxbuffer = new List<float>(MaxBuffer);
            graphHandler.buffer = new List<float>(buffer);
            graphHandler.chartControl = chart;
            graphHandler.portion = portion;
            graphHandler.scaleMode = ScaleMode.Linear;
            graphHandler.left = rect.X;
            graphHandler.top = rect.Y;
            graphHandler.right = rect.X + rect.Width;
            graphHandler.bottom = rect.Y + rect.Height;
            graphHandler.InitializeChartControl();
            chart.Labels.Clear();
            chart.Background.FrameType = FrameType.None;
            chart.Charts[0].MarginMode = MarginMode.FixedMargin;
            chart.Charts[0].Depth = chart.Charts[0].Width * (float)dockPanel.ActualHeight / (float)dockPanel.ActualWidth;
            chart.Charts[0].Width = (chart.Charts[0].Depth * rect.Width / rect.Height / (float)plateratio);
        }

        /// <summary>
        /// The task registered under DrawXceedChart runs DrawChart through worker_DoWork and is
        /// removed again in worker_RunWorkerCompleted. The scale check divides the left slider's
        /// height by the left panel's height. When that ratio is above the fixed size constant, the
        /// whole control is scaled by that constant in both directions from its top-left corner.
        /// </summary>
        private void myXceedChartControl_Loaded(object sender, RoutedEventArgs e)
        {
            Initialize();
            Facade.AppContext.TaskPerfomer.AddTask(Facade.BackgroundTaskType.DrawXceedChart, worker_DoWork, worker_RunWorkerCompleted,
                worker_ProgressChanged);
            Facade.AppContext.TaskPerfomer.RunTask(BackgroundTaskType.DrawXceedChart);

            // resize layouttransform of chart control so that it fits in the window
            var chartHeight = dpLeft.ActualHeight;
            var chartYSliderHeight = ySliderLeft.Height;
            var ratio = chartYSliderHeight / chartHeight;
            var size = 0.46571798188874514;
            if (ratio > size)
                this.LayoutTransform = new ScaleTransform(size, size, 0, 0);
        }

        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            DrawChart();
        }
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Facade.AppContext.TaskPerfomer.RemoveTask(BackgroundTaskType.DrawXceedChart);
        }
        void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        public void StartTimer()
        {
            timer1?.Start();
        }

        public void StopTimer()
        {
            timer1?.Stop();
        }

        /// <summary>
        /// Each tick steps by RTSpeed: 1 adds 1, 2 adds 2, and 3 or more adds RTSpeed plus 4, so 3
        /// adds 7; any other value leaves the frames unchanged. Each side is clamped to its last
        /// frame, and both restart at 0 only when both sit on their last frame, so the shorter side
        /// waits there. Example: 100 frames, frame 95 and speed 3 give 102, clamped to 99. The
        /// progress bar shows the lower of the two frames.
        /// </summary>
        void timer1_Tick(object sender, EventArgs e)
        {
            if (AppSettings.RTSpeed == 1)
            {
                ScanData.Current.LeftGaitScanData.CurrentFrame++;
                ScanData.Current.RightGaitScanData.CurrentFrame++;
            }

            if (AppSettings.RTSpeed == 2)
            {
                ScanData.Current.LeftGaitScanData.CurrentFrame =
                    ScanData.Current.LeftGaitScanData.CurrentFrame + AppSettings.RTSpeed;
                ScanData.Current.RightGaitScanData.CurrentFrame =
                    ScanData.Current.RightGaitScanData.CurrentFrame + AppSettings.RTSpeed;
            }

            if (AppSettings.RTSpeed >= 3)
            {
                ScanData.Current.LeftGaitScanData.CurrentFrame =
                    ScanData.Current.LeftGaitScanData.CurrentFrame + AppSettings.RTSpeed + 4;
                ScanData.Current.RightGaitScanData.CurrentFrame =
                    ScanData.Current.RightGaitScanData.CurrentFrame + AppSettings.RTSpeed + 4;
            }

            if (ScanData.Current.LeftGaitScanData.CurrentFrame >= ScanData.Current.LeftGaitScanData.NumberOfFrames)
            {
                ScanData.Current.LeftGaitScanData.CurrentFrame = ScanData.Current.LeftGaitScanData.NumberOfFrames - 1;
            }

            if (ScanData.Current.RightGaitScanData.CurrentFrame >= ScanData.Current.RightGaitScanData.NumberOfFrames)
            {
                ScanData.Current.RightGaitScanData.CurrentFrame = ScanData.Current.RightGaitScanData.NumberOfFrames - 1;
            }

            if (ScanData.Current.LeftGaitScanData.CurrentFrame == ScanData.Current.LeftGaitScanData.NumberOfFrames -
                1 && ScanData.Current.RightGaitScanData.CurrentFrame ==
                ScanData.Current.RightGaitScanData.NumberOfFrames - 1)
            {
                ScanData.Current.LeftGaitScanData.CurrentFrame = ScanData.Current.RightGaitScanData.CurrentFrame = 0;
            }

            progressBarGraph.Value = Math.Min(ScanData.Current.LeftGaitScanData.CurrentFrame, ScanData.Current.RightGaitScanData.CurrentFrame);

            PlaybackChart();
            PlaybackChart();
        }

        void DrawChart()
        {
            _leftGraphHandler.CreateMeshSurface();
            _rightGraphHandler.CreateMeshSurface();
        }



        /// <summary>
        /// Points each handler's buffer at the current frame's list in FramesBuffer, not a copy,
        /// then rebuilds both meshes and refreshes both charts. CurrentFrame must be a valid index,
        /// which the tick's clamping keeps.
        /// </summary>
        public void PlaybackChart()
        {
            _leftGraphHandler.buffer = ScanData.Current.LeftGaitScanData.FramesBuffer[ScanData.Current.LeftGaitScanData.CurrentFrame];
            _rightGraphHandler.buffer = ScanData.Current.RightGaitScanData.FramesBuffer[ScanData.Current.RightGaitScanData.CurrentFrame];

            _leftGraphHandler.CreateMeshSurface();
            _rightGraphHandler.CreateMeshSurface();

            leftChart.Refresh();
            rightChart.Refresh();
        }

        private void myXceedChartControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        private void myXceedChartControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        /// <summary>
        /// The null check skips the update before Initialize has created the chart and after
        /// Dispose has cleared it; the other three slider handlers follow the same pattern.
        /// </summary>
        private void xSliderLeft_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (leftChart != null)
            {
                var chart = leftChart.Charts[0];
                chart.View.Rotation = (float)xSliderLeft.Value;
                leftChart.Refresh();
            }
        }

        private void ySliderLeft_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (leftChart != null)
            {
                var chart = leftChart.Charts[0];
                chart.View.Elevation = (float)ySliderLeft.Value;
                leftChart.Refresh();
            }
        }

        private void xSliderRight_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (rightChart != null)
            {
                var chart = rightChart.Charts[0];
                chart.View.Rotation = (float)xSliderRight.Value;
                rightChart.Refresh();
            }
        }

        private void ySliderRight_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (rightChart != null)
            {
                var chart = rightChart.Charts[0];
                chart.View.Elevation = (float)ySliderRight.Value;
                rightChart.Refresh();
            }
        }
    }
}
