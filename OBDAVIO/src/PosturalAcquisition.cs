/*
 * Drives a live postural acquisition view: once loaded, a DispatcherTimer redraws the preview on
 * every tick until stopped. CompleteScan, which the tick never calls, stores the CalcStaticCop
 * result for every frame and collects them as COPPoints. It then shows the maximum frame, raises
 * OnAcquisitionCompleted and stops the preview. Unloading, Stop and Dispose all end in one
 * teardown that aborts the plate measurement and clears the started and completed flags.
 */
using System.Windows;
using System.Windows.Threading;
using Data;
using System.Linq;

namespace OBDAVIO
{
    public class PosturalAcquisition : PosturalDrawing
    {
        /// <summary>
        /// Timer for real time preview.
        /// </summary>
        DispatcherTimer timer1;

        public System.Action OnAcquisitionCompleted { get; set; }

        public PosturalAcquisition()
        {
            Loaded += PosturalAcquisition_Loaded;
            Unloaded += PosturalAcquisition_Unloaded;
        }

        void PosturalAcquisition_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        void PosturalAcquisition_Loaded(object sender, RoutedEventArgs e)
        {
            timer1 = new DispatcherTimer();
            // Unlike the static view, the tick never checks IsMeasurementCompleted, so the preview
            // runs until CompleteScan or Dispose stops the timer.
            timer1.Interval = System.TimeSpan.FromMilliseconds(1.0);
            timer1.Tick += new System.EventHandler(timer1_Tick);
            timer1.Start();
        }

        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public override void Dispose()
        {
            /// Abort measurement on the undrelaying device
            PlateHandler.AbortMeasurement();
            // The timer null check lets Dispose run again from Unloaded after Stop without
            // touching a released timer.
            IsStarted = false;
            ObjGaitScanData.IsMeasurementCompleted = false;
            if (timer1 != null)
            {
                timer1.Stop();
                timer1 = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// Stop the acuisition
        /// </summary>
        public void Stop()
        {
            Dispose();
        }

        /// <summary>
        /// Complete scan
        /// </summary>
        public void CompleteScan()
        {
            foreach (PosturalFrame frm in ObjGaitScanData.Frames)
            {
                frm.Cop = DataHandler.CalcStaticCop(frm.Frame);
            }
            // COPPoints follows the order of Frames, so entry k belongs to frame k.
            ObjGaitScanData.COPPoints = ObjGaitScanData.Frames.Select(f => f.Cop).ToList();
            ShowMaxFrame();
            OnAcquisitionCompleted?.Invoke();
            timer1?.Stop();
        }

        /// <summary>
        /// Timer tick for real time preview
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void timer1_Tick(object sender, System.EventArgs e)
        {
            ShowPreviewRealTime();
        }
    }
}
