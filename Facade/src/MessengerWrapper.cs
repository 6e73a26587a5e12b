/*
 * Exposes one shared Messenger through static methods. Any code can register callbacks under an
 * integer message id and notify them, with or without a parameter, without holding a Messenger
 * instance.
 */
using System;

namespace Facade
{
   public static class MessengerWrapper
    {
       private static readonly Messenger _messenger;
       static MessengerWrapper()
        {
            _messenger = new Messenger();
        }
        public static void Register(int messageId, System.Action callback)
        {
            _messenger.Register(messageId, callback);
        }
        /// <summary>
        /// The generic overload registers a callback that receives a parameter of type T.
        /// </summary>
        public static void Register<T>(int messageId, System.Action<T> callback)
        {
            _messenger.Register<T>(messageId, callback);
        }
        public static void NotifyColleagues(int messageId, object parameter)
        {
            _messenger.NotifyColleagues(messageId, parameter);
        }

        public static void NotifyColleagues(int messageId)
        {
            _messenger.NotifyColleagues(messageId);
        }
        
    }
}
