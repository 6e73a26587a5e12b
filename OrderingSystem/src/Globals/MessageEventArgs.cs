/*
 * Event data wrapping one typed message that only the constructor can set.
 */
namespace OrderingSystem.Globals
{
    using System;
    public class MessageEventArgs<T> : EventArgs
    {
        public MessageEventArgs(T message)
        {
            Message = message;
        }

        public T Message { get; private set; }
    }
}
