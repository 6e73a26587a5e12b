/*
 * Drives a live acquisition view. A 40 ms dispatcher timer, started on Loaded, calls
 * ShowPreviewRealTime until GaitScanData reports the measurement as completed, and from then on
 * invokes OnAcquisitionCompleted on every tick until Dispose stops the timer. Unloading the
 * control and calling Stop both route to Dispose.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Data;

namespace OBDAVIO
{
    public class DynamicAcquisition : DynamicDrawing
    {
        public Action OnAcquisitionCompleted { get; set; }
        public DispatcherTimer timer1 = new DispatcherTimer();
        public DynamicAcquisition()
        {
            GaitScanData.CurrentFrame = 0;
            Loaded += DynamicAcquisition_Loaded;
            Unloaded += DynamicAcquisition_Unloaded;
        }

        void DynamicAcquisition_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        void DynamicAcquisition_Loaded(object sender, RoutedEventArgs e)
        {
            timer1.Interval = TimeSpan.FromMilliseconds(40);
            timer1.Tick += timer1_Tick;
            timer1.Start();
        }

        public void Stop()
        {
            Dispose();
        }

        /// <summary>
        /// Aborts the measurement and resets the shared completion flag. The timer is stopped and
        /// nulled, so a second call (for example Stop and then Unloaded) skips it.
        /// </summary>
        public override void Dispose()
        {
            PlateHandler.AbortMeasurement();
            IsStarted = false;
            GaitScanData.IsMeasurementCompleted = false;

            if (timer1 != null)
            {
                timer1.Stop();
                timer1 = null;
            }

            base.Dispose();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (GaitScanData.IsMeasurementCompleted == false)
            {
                ShowPreviewRealTime();
            }
            else
            {
                if (OnAcquisitionCompleted != null)
                {
                    OnAcquisitionCompleted();
                }
            }
        }
    }
}
