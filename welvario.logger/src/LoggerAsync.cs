/*
 * Sends log calls through one FIFO queue drained on a BackgroundWorker, so callers only enqueue
 * while a worker thread writes each entry to log4net. Init creates the shared instance returned by
 * Current, and Current is null until Init runs. Every Log* overload builds a LogEntery and passes
 * it to Enqueue, which starts the worker if it is idle. DoWork drains entries in order, and the
 * completion handler restarts the worker if entries arrived after it stopped. The queue and the
 * busy check are shared state guarded by one static lock.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using log4net;
using log4net.Repository.Hierarchy;
using log4net.Appender;

namespace welvario.logger
{
    public class LoggerAsync
    {
        /// <summary>
        /// Instance returned by Current; each Init call replaces it, and an earlier instance keeps
        /// its own queue and worker.
        /// </summary>
        private static LoggerAsync _current;
        private readonly Queue<LogEntery> _logEntryQueue = new Queue<LogEntery>();
        private readonly BackgroundWorker _logger = new BackgroundWorker();
        /// <summary>
        /// Static, so this one lock covers every instance's queue and IsBusy checks; Enqueue,
        /// DoWork and the completion handler all take it.
        /// </summary>
        private static readonly Object LogEntryQueueLock = new Object();
        /// <summary>
        /// Logger resolved for the LoggerAsync type, so the log4net configuration for that logger
        /// name controls which levels are written.
        /// </summary>
        private static readonly ILog Log =
           LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static void Init()
        {
            _current = new LoggerAsync();
        }

        /// <summary>
        /// Only AdoNet settings change the log4net setup; with RollingFile the existing
        /// configuration is used as is. A null settings throws at the check after _current has
        /// already been replaced.
        /// </summary>
        public static void Init(LoggerSettings settings)
        {
            _current = new LoggerAsync();
            if (settings.ActiveAppenderType == AppenderType.AdoNet)
            {
                _current.ConfigureLog4Net(settings);
            }
        }



        public static LoggerAsync Current { get { return _current; } }

        /// <summary>
        /// Protected, so outside code gets an instance through Init. Cancellation is off, and the
        /// worker stops only when DoWork finds the queue empty.
        /// </summary>
        protected LoggerAsync()
        {
            _logger.WorkerSupportsCancellation = false;
            _logger.DoWork += new DoWorkEventHandler(_Logger_DoWork);
            _logger.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_Logger_RunWorkerCompleted);
        }

        /// <summary>
        /// DoWork can exit just after an Enqueue saw IsBusy true and did not start the worker;
        /// checking the queue again here, under the same lock, restarts the worker so that entry is
        /// still written.
        /// </summary>
        private void _Logger_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (LogEntryQueueLock)
            {
                if (_logEntryQueue.Count > 0 && !_logger.IsBusy)
                    _logger.RunWorkerAsync();
            }
        }

        public void LogInfo(string message)
        {
            this.AddToQueue(LogEntery.LogType.IsInfo, message);
        }

        public void LogError(string message)
        {
            this.LogError(message, null);
        }

        public void LogError(Exception exception)
        {
            this.LogError("", exception);
        }

        public void LogError(String message, Exception ex)
        {
            this.AddToQueue(LogEntery.LogType.IsError, message, ex);
        }

        public void LogFatalError(Exception ex)
        {
            this.LogFatalError("", ex);
        }

        public void LogFatalError(string message, Exception ex)
        {
            this.AddToQueue(LogEntery.LogType.IsFatal, message, ex);
        }

        public void LogDebug(string message)
        {
            this.LogDebug(message, null);
        }

        public void LogDebug(Exception ex)
        {
            this.LogDebug("", ex);
        }

        public void LogDebug(String message, Exception ex)
        {
            this.AddToQueue(LogEntery.LogType.IsDebug, message, ex);
        }

        public void LogWarn(string message)
        {
            this.LogWarn(message, null);
        }

        public void LogWarn(Exception ex)
        {
            this.LogWarn("", ex);
        }

        public void LogWarn(String message, Exception ex)
        {
            this.AddToQueue(LogEntery.LogType.IsWarn, message, ex);
        }

        /// <summary>
        /// The exception defaults to null, so LogInfo can pass only a message.
        /// </summary>
        private void AddToQueue(LogEntery.LogType type, string message, Exception ex = null)
        {
            LogEntery le = new LogEntery(type, message, ex);
            this.Enqueue(le);
        }


        /// <summary>
        /// log4net must already be configured: if the repository is not a configured Hierarchy,
        /// nothing changes. Each AdoNetAppender gets the new connection string and ActivateOptions
        /// applies it. Any exception is swallowed so that Init still returns.
        /// </summary>
        private void ConfigureLog4Net(LoggerSettings settings)
        {
            try
            {
                Hierarchy hierarchy = LogManager.GetRepository() as Hierarchy;
                if (hierarchy != null && hierarchy.Configured)
                {
                    foreach (IAppender appender in hierarchy.GetAppenders())
                    {
                        AdoNetAppender netAppender = appender as AdoNetAppender;
                        if (netAppender != null)
                        {
                            netAppender.ConnectionString = settings.ConnectionString;
                            netAppender.ActivateOptions();
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// RunWorkerAsync throws if the worker is already running, so IsBusy is tested and the
        /// worker started inside the lock, which stops two callers from both starting it.
        /// </summary>
        private void Enqueue(LogEntery le)
        {
            lock (LogEntryQueueLock)
            {
                _logEntryQueue.Enqueue(le);
                if (!_logger.IsBusy)
                {
                    _logger.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread and takes one entry per pass, writing it outside the lock so
        /// callers can keep enqueuing during the log4net call.
        /// </summary>
        private void _Logger_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                LogEntery le = null;
                bool enqueued = false;
                lock (LogEntryQueueLock)
                {
                    // The empty check and the exit happen under the lock that Enqueue uses; an
                    // entry added after this check while IsBusy still reads true is picked up by
                    // the completion handler.
                    if (_logEntryQueue.Count <= 0)
                        break;
                    // Example: with three entries queued, enqueued is true and two remain after
                    // Dequeue; with one queued it stays false, and the next pass's empty check
                    // ends the loop.
                    if (_logEntryQueue.Count > 1) enqueued = true;
                    le = _logEntryQueue.Dequeue();
                }
                LogWithLog4Net(le);
                // After writing an entry that had others behind it, the queue is checked again
                // under the lock before the next pass.
                if (enqueued)
                {
                    lock (LogEntryQueueLock)
                    {
                        if (_logEntryQueue.Count <= 0)
                            break;
                    }
                }
            }
        }



        /// <summary>
        /// Maps each LogType to the matching log4net level. Info drops the Exception, and any value
        /// outside the enum falls to the default and is logged as Error.
        /// </summary>
        private static void LogWithLog4Net(LogEntery le)
        {
            switch(le.Logtype)
            {
                case LogEntery.LogType.IsInfo:
                    Log.Info(le.Message);
                    break;
                case LogEntery.LogType.IsError:
                    Log.Error(le.Message, le.Exception);
                    break;
                case LogEntery.LogType.IsFatal:
                    Log.Fatal(le.Message, le.Exception);
                    break;
                case LogEntery.LogType.IsDebug:
                    Log.Debug(le.Message, le.Exception);
                    break;
                case LogEntery.LogType.IsWarn:
                    Log.Warn(le.Message, le.Exception);
                    break;
                default:
                    Log.Error(le.Message, le.Exception);
                    break;
            }
        }
    }
}
