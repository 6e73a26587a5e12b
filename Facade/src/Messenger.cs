using System;
using System.Collections.Generic;

namespace Facade
{
    /// <summary>
    /// Mediator behind MessengerWrapper: the callbacks registered under a message id are called,
    /// in the order of registration, when that id is notified.
    /// </summary>
    public class Messenger
    {
        private readonly Dictionary<int, List<Delegate>> _callbacks = new Dictionary<int, List<Delegate>>();

        public void Register(int messageId, Action callback)
        {
            Add(messageId, callback);
        }

        public void Register<T>(int messageId, Action<T> callback)
        {
            Add(messageId, callback);
        }

        public void NotifyColleagues(int messageId)
        {
            NotifyColleagues(messageId, null);
        }

        public void NotifyColleagues(int messageId, object parameter)
        {
            Delegate[] callbacks;
            lock (_callbacks)
            {
                if (!_callbacks.TryGetValue(messageId, out List<Delegate> list))
                    return;
                // The list is copied under the lock and the callbacks run outside it. This lets a
                // callback register others without deadlock; callbacks added during a notify first
                // run on the next notify.
                callbacks = list.ToArray();
            }
            foreach (Delegate callback in callbacks)
            {
                // Parameterless callbacks ignore the parameter. Typed ones go through
                // DynamicInvoke, which throws ArgumentException when the parameter does not fit T
                // and wraps any exception from the callback in TargetInvocationException.
                if (callback is Action action)
                    action();
                else
                    callback.DynamicInvoke(parameter);
            }
        }

        private void Add(int messageId, Delegate callback)
        {
            lock (_callbacks)
            {
                if (!_callbacks.TryGetValue(messageId, out List<Delegate> list))
                    _callbacks[messageId] = list = new List<Delegate>();
                // Duplicates are kept, so a delegate registered twice is called twice.
                list.Add(callback);
            }
        }
    }
}
