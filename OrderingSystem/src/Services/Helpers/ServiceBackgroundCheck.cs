using System;
using System.Windows.Threading;
using OrderingSystem.Services.Interfaces;
using OrderingSystem.Services.Classes;
using System.ComponentModel;
using System.Threading;
using OrderingSystem.Globals;
using System.Windows;
using TCSServices.Controllers;
using TCSServices.DataContracts;

namespace OrderingSystem.Services.Helpers
{
    /// <summary>
    /// A class that runs a background task to upload orders.
    /// </summary>
    public class ServiceBackgroundCheck
    {
        #region data members

        private readonly DispatcherTimer _timer = new DispatcherTimer();

        /// <summary>
        /// Raises ProgressChanged, which this class forwards to its own listeners.
        /// </summary>
        private readonly ITCSUploadService _service;

        /// <summary>
        /// It is static, so the flag is shared by every instance.
        /// </summary>
        private static bool _isInQueue = false;

        /// <summary>
        /// Held for the whole of an upload, so the timer path and the background task never
        /// upload at once.
        /// </summary>
        private static readonly object _uploadLock = new object();

        /// <summary>
        /// 5 minutes
        /// </summary>
        const int INTERVAL = 300000;
        #endregion data members

        /// <summary>
        /// Registers CallServiceUpload as the work, Uploaded as the completion handler and
        /// bw_ProgressChanged for progress, so that the registered task calls them.
        /// </summary>
        public ServiceBackgroundCheck()
        {
            this._service = new TCSUploadServiceController();
            this._service.ProgressChanged += new ProgressChangedEventHandler(_service_ProgressChanged);

            // Used for BackgroundTask.
            Facade.AppContext.TaskPerfomer.AddTask(Facade.BackgroundTaskType.UploadTCSData,
                CallServiceUpload, Uploaded, bw_ProgressChanged);
        }

        void _service_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(this, e);
            }
        }

        /// <summary>
        /// Each call attaches another Tick handler, so calling Start twice makes every tick upload
        /// twice.
        /// </summary>
        public void Start()
        {
            this._timer.Interval = TimeSpan.FromMilliseconds(INTERVAL);
            this._timer.Tick += new EventHandler(timer_Tick);
            this._timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            UploadWithLowestPriority();
        }

        /// <summary>
        /// Call this function to start the upload process.
        /// If the upload is currently executed, then it will be pended into a queue, waiting 
        /// for serving.
        /// </summary>
        public void StartUpload()
        {
            // 1. Waiting to finalize object.
            GC.WaitForPendingFinalizers();

            // Cleared at the start of every call. A request marked as queued by the else branch is
            // seen only when that call itself reaches the check at the end.
            ServiceBackgroundCheck._isInQueue = false;
            bool executed = false;

            // 2. If it's not occupied.
            if (this._isUploading == false)
            {
                try
                {
                    this._isUploading = true;
                    Facade.AppContext.TaskPerfomer.RunTask(Facade.BackgroundTaskType.UploadTCSData);                    
                }
                finally
                {
                    // Cleared once RunTask returns, so the flag covers only the call to RunTask.
                    this._isUploading = false;
                }
            }
            else 
            {
                // If it's occupied, then we pend this request for a window time.
                ServiceBackgroundCheck._isInQueue = true;
                executed = true;
            }

            // Only the queued branch sets executed to true, so this condition is false in both
            // branches and the method never calls itself.
            if (!executed && ServiceBackgroundCheck._isInQueue)
            {
                StartUpload();
            }
        }

        private void bw_ProgressChanged( object sender, ProgressChangedEventArgs e )
        {
            GerericArgs args = new GerericArgs();
            // 10 and 100 are the progress values CallServiceUpload reports just before and just
            // after the upload. The flag is true while the upload runs and false once it is done.
            if (e.ProgressPercentage == 10 && this.OnServiceAvailableChecked != null)
            {
                args.Flag = true;
                OnServiceAvailableChecked.Invoke(this, args);
            }
            else if (e.ProgressPercentage == 100 && this.OnServiceAvailableChecked != null)
            {
                args.Flag = false;
                OnServiceAvailableChecked.Invoke(this, args);
            }
        }

        /// <summary>
        /// Running a thread to upload data with lowest priority. 
        /// </summary>
        private void UploadWithLowestPriority()
        {
            // The timer path runs on its own thread and skips the availability check that
            // CallServiceUpload makes.
            Thread upload = new Thread(UploadOBDAVIOData);
            upload.Priority = ThreadPriority.Lowest;
            upload.Start();
        }

        private void UploadOBDAVIOData()
        {
            // A tick that comes while another upload runs is skipped; the next tick tries again.
            if (!Monitor.TryEnter(_uploadLock))
                return;
            try
            {
                GlobalViarable.IsSendingOrder = true;
                this._service.UploadTCSData();
            }
            finally
            {
                GlobalViarable.IsSendingOrder = false;
                Monitor.Exit(_uploadLock);
            }
        }

        /// <summary>
        /// Background work that uploads the data.
        /// </summary>
        private void CallServiceUpload(object sender, DoWorkEventArgs e)
        {
            SvcExecutionErrorType errorType = CommonServiceController.CheckServiceAvailable();
            if (errorType != SvcExecutionErrorType.Succeeded)
            {
                // If the web service is not available. We simply returned, and rely on
                // next trile.
                return;
            }

            // ReportProgress needs the BackgroundWorker. Without one the upload is skipped.
            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker == null)
            {
                return;
            }

            // Waits for a timer upload that is still running, so the two never send at once.
            lock (_uploadLock)
            {
                try
                {
                    GlobalViarable.IsSendingOrder = true;
                    worker.ReportProgress(10);
                    this._service.UploadTCSData();
                }
                finally
                {
                    GlobalViarable.IsSendingOrder = false;
                }
            }
            worker.ReportProgress(100);
        }

        /// <summary>
        /// When the upload has been completed.
        /// </summary>
        private void Uploaded(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.OnUploaded != null)
            {
                // Null is passed as the event args, so handlers must not read them.
                OnUploaded(this, null);
            }
        }
        #region Events
        public event EventHandler OnUploaded;
        public event EventHandler OnServiceAvailableChecked;
        public event ProgressChangedEventHandler ProgressChanged;
        #endregion Events

        #region Properties

        private bool _isUploading = false;
        #endregion Properties
    }
}
