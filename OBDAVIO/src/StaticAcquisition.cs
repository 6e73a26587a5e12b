/*
 * A live static acquisition view that polls every 40 ms, or 25 ticks per second, once loaded. Each
 * tick draws a real-time preview until the scan data reports the measurement complete. It then
 * shows the maximum frame, raises OnAcquisitionCompleted and stops the timer. Stop, unloading and
 * Dispose share one teardown that aborts the plate measurement and clears the started and
 * completed flags.
 */
using System.Windows;
using System.Windows.Threading;
using Data;
using System;

namespace OBDAVIO
{
    public class StaticAcquisition : StaticDrawing
    {
        /// <summary>
        /// Timer for real time preview.
        /// </summary>
        DispatcherTimer timer1;

        public Action OnAcquisitionCompleted { get; set; }
        public StaticAcquisition()
        {
            Loaded += StaticAcquisition_Loaded;
            Unloaded += StaticAcquisition_Unloaded;
        }

        void StaticAcquisition_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        void StaticAcquisition_Loaded(object sender, RoutedEventArgs e)
        {
            timer1 = new DispatcherTimer();
            timer1.Interval = System.TimeSpan.FromMilliseconds(40.0);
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
            IsStarted = false;
            // Clearing IsMeasurementCompleted means a timer started on a later load begins in
            // preview mode instead of completing on its first tick.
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
        /// Timer tick for real time preview
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void timer1_Tick(object sender, System.EventArgs e)
        {
            if (ObjGaitScanData.IsMeasurementCompleted == false)
            {
                ShowPreviewRealTime();
            }
            else
            {
                ShowMaxFrame();
                // The callback runs before the timer stops; if it calls Stop, Dispose has already
                // nulled timer1, which the null check below covers.
                if (OnAcquisitionCompleted != null)
                {
                    OnAcquisitionCompleted();
                }
                if (timer1 != null)
                {
                    timer1.Stop();
                }
            }

        }
    }
}
