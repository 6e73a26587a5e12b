/*
 * Keeps at most one BackgroundTask per BackgroundTaskType and starts, cancels or drops it by that
 * key. Each operation first checks that the key exists, so calls for an unknown type do nothing.
 * Run and remove are skipped while the task is busy, and cancel happens only while it is busy. A
 * task has to be added before RunTask can start it.
 */
using System.Collections.Generic;

namespace Facade
{
    public class BackgroundTaskPerformer
    {
        private readonly Dictionary<BackgroundTaskType, BackgroundTask> _taskList;

        public BackgroundTaskPerformer()
        {
            _taskList = new Dictionary<BackgroundTaskType, BackgroundTask>();
        }

        public void AddTask(BackgroundTaskType taskType, System.ComponentModel.DoWorkEventHandler onDoWork, System.ComponentModel.RunWorkerCompletedEventHandler onCompleted)
        {
            // A second add for a type that is already present is ignored, so the first handlers
            // are kept rather than replaced.
            if (!_taskList.ContainsKey(taskType))
            {
                var task = new BackgroundTask(onDoWork, onCompleted);
                _taskList.Add(taskType, task);
            }
        }

        public void AddTask(BackgroundTaskType taskType, System.ComponentModel.DoWorkEventHandler onDoWork, System.ComponentModel.RunWorkerCompletedEventHandler onCompleted, System.ComponentModel.ProgressChangedEventHandler onProgress)
        {
            if (!_taskList.ContainsKey(taskType))
            {
                var task = new BackgroundTask(onDoWork, onCompleted, onProgress);
                _taskList.Add(taskType, task);
            }
        }

        public void RunTask(BackgroundTaskType taskType)
        {
            // A busy task is skipped because RunWorkerAsync would throw on a running worker, so
            // the call then does nothing.
            if (_taskList.ContainsKey(taskType) && !_taskList[taskType].IsBusy)
            {
                _taskList[taskType].Run();
            }
        }

        public void CancelTask(BackgroundTaskType taskType)
        {
            if (_taskList.ContainsKey(taskType) && _taskList[taskType].IsBusy)
            {
                _taskList[taskType].Cancel();
            }
        }

        public void RemoveTask(BackgroundTaskType taskType)
        {
            if (_taskList.ContainsKey(taskType) && !_taskList[taskType].IsBusy)
            {
                _taskList.Remove(taskType);
            }
        }

        /// <summary>
        /// Requests cancellation if the task is busy, then removes the entry either way. A running
        /// worker keeps going until its handler notices the request, but the performer no longer
        /// tracks it.
        /// </summary>
        public void KillTask(BackgroundTaskType taskType)
        {
            if (_taskList.ContainsKey(taskType))
            {
                CancelTask(taskType);
                _taskList.Remove(taskType);
            }
        }

        public void ClearTaskList()
        {
            _taskList.Clear();
        }

        /// <summary>
        /// Requests cancellation on every task, busy or idle, by calling Cancel directly rather
        /// than CancelTask, then empties the list.
        /// </summary>
        public void CancelAllTasks()
        {
            foreach (var pair in _taskList)
            {
                pair.Value.Cancel();
            }

            ClearTaskList();
        }
    }
}
