/*
 * Runs an action and then an optional completion action on a new named background thread with a
 * chosen priority. Both actions run on that thread and receive the task itself as sender, along
 * with empty event-argument objects. IsBusy is set by the thread when it begins and cleared after
 * the completion action. Run spins until the thread has left the unstarted state.
 */
using System;
using System.Threading;

namespace Facade
{
    /// <summary>
    /// Carries no data; these types only give each callback its own argument type.
    /// </summary>
    public class PreformActionEventArg : EventArgs
    {
        
    }

    public class CompleteEventArg : EventArgs
    {

    }

    public class BackgroundThreadTask
    {
        private readonly string _threadName;
        private readonly Action<object, PreformActionEventArg> _preformAction;
        private readonly Action<object, CompleteEventArg> _completeAction;
        private readonly ThreadPriority _priority;
        /// <summary>
        /// Written only inside the thread body, so it reads false between Start and the moment that
        /// body begins.
        /// </summary>
        private bool _isBusy;
        private Thread _thread;

        public BackgroundThreadTask(string threadName, Action<object, PreformActionEventArg> preformAction, Action<object, CompleteEventArg> completeAction, ThreadPriority priority)
        {
            _threadName = threadName;
            _preformAction = preformAction;
            _completeAction = completeAction;
            _priority = priority;
        }

        public bool IsBusy { get { return _isBusy; } }

        /// <summary>
        /// Each call creates a new thread and overwrites _thread, whatever the value of IsBusy.
        /// </summary>
        public void Run()
        {
            _thread = new Thread(() =>
                                        {
                                            _isBusy = true;
                                           
                                            // If this action throws, the completion action is not
                                            // run and _isBusy stays true.
                                            _preformAction.Invoke(this, new PreformActionEventArg());

                                            if (_completeAction != null)
                                            {
                                                _completeAction.Invoke(this, new CompleteEventArg());
                                            }

                                            _isBusy = false;
                                        })
                                        {
                                            // A background thread does not keep the process alive
                                            // when the foreground threads end.
                                            IsBackground = true,
                                            Name = _threadName,
                                            Priority = _priority
                                        };

            // Start may return before the thread leaves the unstarted state; the loop that follows
            // spins until it has, so Run returns only once the thread has started.
            _thread.Start();
            
            while ((_thread.ThreadState & ThreadState.Unstarted) != 0);//wait to make sure the thread has stared
        }
    }
}
