/*
 * Decides whether the service is reachable and, if not, why, and relays network-state changes from
 * an event listener to a single callback. IsInternetConnected probes the configured web-service
 * address on every read. When that fails, it probes two public sites to set either
 * IsWebServiceIssue or IsIneternetIssue. InitNetworkEventListener must run before
 * RequeryNetworkState or ForceNotify, since both dereference the listener. Probe URLs come from
 * the host executable's appSettings, with built-in defaults.
 */
using welvario.logger;
using welvario.network;
using System;
using System.IO;
using System.Net;
using System.Configuration;
using System.Reflection;

namespace TCSServices.Infrastructure
{
    public static class NetworkingHelper
    {
        private static NetworkEventListener _eventListener;

        private static Action<NetworkStateEnum> _onNotify;

        /// <summary>
        /// Set when the service probe fails while a public site still answers. Only a successful
        /// probe clears it, so both flags can be true at once.
        /// </summary>
        public static bool IsWebServiceIssue = false;

        public static bool IsIneternetIssue = false;

        /// <summary>
        /// Only the first call has any effect; later calls keep the original callback.
        /// </summary>
        public static void InitNetworkEventListener(Action<NetworkStateEnum> onNotify)
        {
            if (_eventListener != null)
                return;

            _onNotify = onNotify;
            _eventListener = NetworkEventListener.CreateInstance(OnNetworkAvailabilityChanged, "127.0.0.1");
            RequeryNetworkState();
            LoggerAsync.Current.LogDebug("InitNetworkEventListener called");
        }

        public static void RequeryNetworkState()
        {
            // Must follow InitNetworkEventListener, or _eventListener is null and this line
            // throws. Errors from reading are logged and swallowed.
            if (_eventListener.ListenerState != ListenerStateEnum.Stopped)
            {
                try
                {
                    _eventListener.ReadNetworkInfo();
                }
                catch (Exception ex)
                {
                    LoggerAsync.Current.LogError(ex);
                }
            }
        }

        public static void ForceNotify()
        {
            if (_onNotify != null)
                _onNotify(_eventListener.NetworkState);
        }

        /// <summary>
        /// Forwards the listener's current NetworkState rather than anything from the event args.
        /// </summary>
        private static void OnNetworkAvailabilityChanged(object sender, NetworkEventListenerEventArgs args)
        {
            if (_onNotify != null)
                _onNotify(_eventListener.NetworkState);
        }

        /// <summary>
        /// Not cached: each read runs CheckForInternetConnection. That can mean up to three
        /// requests when the service is down, each allowed ExtendedWebClient's 100-second timeout.
        /// </summary>
        public static bool IsInternetConnected
        {
            get { return CheckForInternetConnection(); }
        }

        public static bool CheckGoogleConnection() //returns true if internet available, otherwise false otherwise
        {
            // A missing GoogleURL setting falls back to the built-in default.
            var url = GetSetting("GoogleURL") ?? "http://www.google.com";
            try
            {
                // Opening the response is enough: the stream is disposed unread, and any error,
                // including a timeout, yields false.
                using (var client = new ExtendedWebClient()) // WebClient with timeout implemented
                using (client.OpenRead(url))
                    return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool CheckMicrosoftConnection() //returns true if internet available, otherwise false otherwise
        {
            // Same pattern as CheckGoogleConnection, using the MicrosoftURL setting.
            var url = GetSetting("MicrosoftURL") ?? "http://www.microsoft.com";
            try
            {
                using (var client = new ExtendedWebClient()) // WebClient with timeout implemented
                using (client.OpenRead(url))
                    return true;
            }
            catch
            {
                return false;
            }
        }

        // Reads an appSetting of TCS.exe.config (else TCSServices.dll.config).
        private static string GetSetting(string key)
        {
            // Builds the config path from this assembly's own file path. OpenExeConfiguration then
            // loads that path with ".config" appended.
            var path = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
            // Replace is case-sensitive text substitution, so it only applies when the path
            // contains the DLL name exactly as written. If TCS.exe is absent, the path reverts to
            // the DLL.
            path = path.Replace("TCSServices.dll", "TCS.exe");
            if(!File.Exists(path))
                path = path.Replace("TCS.exe", "TCSServices.dll");
            if (File.Exists(path))
            {
                var config = ConfigurationManager.OpenExeConfiguration(path);
                var setting = config.AppSettings.Settings[key];
                if (setting != null)
                    return setting.Value;
            }
            // Null when neither file exists or the key is absent.
            return null;
        }

        public static bool CheckForInternetConnection()
        {
            // Success clears both issue flags; failure sets one of them, depending on
            // IsInternetActive.
            string url = GetSetting("WebServiceURL");
            // An empty or missing WebServiceURL falls back to the built-in registration-service
            // address.
            if (string.IsNullOrEmpty(url))
                url = "https://service.example/Services/RegistrationService.svc";
            try
            {
                using (var client = new ExtendedWebClient())
                using (client.OpenRead(url))
                {
                    IsWebServiceIssue = false;
                    IsIneternetIssue = false;
                    return true;
                }
                    
            }
            catch
            {
                if (IsInternetActive())
                    IsWebServiceIssue = true;
                else
                    IsIneternetIssue = true;
                return false;
            }
        }

        public static bool IsInternetActive()
        {
            //Connecting with  Google or Microsoft server to for checking connection
            if (NetworkingHelper.CheckGoogleConnection() || NetworkingHelper.CheckMicrosoftConnection())
                return true;
            return false;
        }
        
        /// <summary>
        /// Listener-based alternative that reads cached state with no web request. It returns false
        /// before InitNetworkEventListener or while the listener is not started.
        /// </summary>
        public static bool GetIsInternetConnected()
        {
            return _eventListener != null &&
                   (_eventListener.ListenerState == ListenerStateEnum.Started &&
                    _eventListener.NetworkState == NetworkStateEnum.Connected);
        }
    }
}
