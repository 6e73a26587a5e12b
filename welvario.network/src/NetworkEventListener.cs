using System;
using System.Net.NetworkInformation;

namespace welvario.network
{
    public class NetworkEventListenerEventArgs : EventArgs
    {
        public NetworkStateEnum NetworkState { get; set; }
    }

    /// <summary>
    /// Watches the machine's network availability and tells the handler when it changes.
    /// </summary>
    public class NetworkEventListener
    {
        private readonly EventHandler<NetworkEventListenerEventArgs> _handler;

        public string Host { get; private set; }
        public ListenerStateEnum ListenerState { get; private set; }
        public NetworkStateEnum NetworkState { get; private set; }

        private NetworkEventListener(EventHandler<NetworkEventListenerEventArgs> handler, string host)
        {
            _handler = handler;
            Host = host;
        }

        public static NetworkEventListener CreateInstance(EventHandler<NetworkEventListenerEventArgs> handler, string host)
        {
            var listener = new NetworkEventListener(handler, host);
            // This subscription to the static event is never removed, so the listener is kept
            // alive as long as the process runs.
            NetworkChange.NetworkAvailabilityChanged += (s, e) => listener.ReadNetworkInfo();
            listener.ListenerState = ListenerStateEnum.Started;
            // The starting state is set without calling the handler. Only later changes are
            // reported.
            listener.NetworkState = NetworkInterface.GetIsNetworkAvailable() ? NetworkStateEnum.Connected : NetworkStateEnum.Disconnected;
            return listener;
        }

        public void ReadNetworkInfo()
        {
            var state = NetworkInterface.GetIsNetworkAvailable() ? NetworkStateEnum.Connected : NetworkStateEnum.Disconnected;
            // Repeated notices with the same availability are dropped, so the handler sees each
            // change once.
            if (state == NetworkState)
                return;
            NetworkState = state;
            // A null handler is allowed. The state is still tracked.
            _handler?.Invoke(this, new NetworkEventListenerEventArgs { NetworkState = state });
        }
    }
}
