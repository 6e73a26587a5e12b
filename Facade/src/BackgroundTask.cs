/*
 * Wraps a BackgroundWorker so callers supply the work, completion and optional progress handlers
 * once, then start or cancel it. Cancellation is enabled in both constructors; progress reporting
 * is switched on only by the three-handler constructor.
 */
using System.ComponentModel;

namespace Facade
{
    public class BackgroundTask
    {
        private readonly BackgroundWorker _worker;

        public bool IsBusy { get { return _worker.IsBusy; } }
      
        public BackgroundTask(DoWorkEventHandler onDoWork, RunWorkerCompletedEventHandler onCompleted)
        {
            _worker = new BackgroundWorker
                          {
                              WorkerReportsProgress = false,
                              WorkerSupportsCancellation = true
                          };

            _worker.DoWork += onDoWork;
            _worker.RunWorkerCompleted += onCompleted;
        }

        public BackgroundTask(DoWorkEventHandler onDoWork, RunWorkerCompletedEventHandler onCompleted, ProgressChangedEventHandler onProgress)
        {
            _worker = new BackgroundWorker
                          {
                              WorkerReportsProgress = true,
                              WorkerSupportsCancellation = true
                          };

            _worker.DoWork += onDoWork;
            _worker.RunWorkerCompleted += onCompleted;
            _worker.ProgressChanged += onProgress;
        }

        /// <summary>
        /// RunWorkerAsync throws InvalidOperationException when the worker is already busy, which
        /// is why BackgroundTaskPerformer.RunTask checks IsBusy first.
        /// </summary>
        public void Run()
        {
           
            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// CancelAsync only sets CancellationPending; the DoWork handler has to check that flag and
        /// stop itself.
        /// </summary>
        public void Cancel()
        {
            _worker.CancelAsync();
        }
    }
}
