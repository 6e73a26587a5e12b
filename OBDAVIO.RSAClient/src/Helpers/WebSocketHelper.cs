using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OBDAVIO.RSAClient.Models;
using welvario.logger;

namespace OBDAVIO.RSAClient.Helpers
{
    /// <summary>
    /// The notification socket of the plate service: login gives the API token, and each create,
    /// start or delete is acknowledged by an event message on it.
    /// </summary>
    public static class WebSocketHelper
    {
        private static ClientWebSocket _socket;
        private static readonly TimeSpan ReceiveTimeout = TimeSpan.FromSeconds(10);

        public static bool Authenticate()
        {
            try
            {
                // Any earlier socket is disposed, so each call starts a fresh connection.
                _socket?.Dispose();
                _socket = new ClientWebSocket();
                string scheme = JalsaliaAppSettings.Ssl ? "wss" : "ws";
                // The call blocks, and a connect failure surfaces as an exception caught below.
                _socket.ConnectAsync(new Uri(scheme + "://localhost:" + JalsaliaAppSettings.NotificationsPort + "/"), CancellationToken.None).Wait();

                Send(new { command = "login", name = JalsaliaAppSettings.Name });
                JObject answer = ReceiveMessage();
                string token = (string)answer?["token"];
                // No reply (socket closed or not open) or no token means failure; ApiToken is left
                // unchanged.
                if (string.IsNullOrEmpty(token))
                    return false;

                JalsaliaAppSettings.ApiToken = token;
                // Stored as the string "true", not a bool.
                JalsaliaAppSettings.authenticated = "true";
                return true;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current?.LogError("RSAClient: WebSocketHelper: Authenticate: ", ex);
                return false;
            }
        }

        /// <summary>
        /// Reads the next event; true when it came and reports no error.
        /// </summary>
        public static bool Receive()
        {
            try
            {
                JObject message = ReceiveMessage();
                // A message that contains an "error" key counts as a failure even though it
                // arrived.
                return message != null && message["error"] == null;
            }
            catch (Exception ex)
            {
                LoggerAsync.Current?.LogError("RSAClient: WebSocketHelper: Receive: ", ex);
                return false;
            }
        }

        /// <summary>
        /// Follows the live stream events until the socket closes.
        /// </summary>
        public static void ReceiveLiveStream()
        {
            // Ends on close, an error message, a parse failure, or 10 s without a message. Each
            // successful event is counted.
            while (Receive())
            {
                JalsaliaAppSettings.LiveStreamStartedCount++;
            }
        }

        public static bool DeleteAllMeasurementsFromStores()
        {
            try
            {
                Send(new { command = "deleteallpressuremeasurements" });
                // Success means the next message has no error; it is not matched against this
                // command.
                return Receive();
            }
            catch (Exception ex)
            {
                LoggerAsync.Current?.LogError("RSAClient: WebSocketHelper: DeleteAllMeasurementsFromStores: ", ex);
                return false;
            }
        }

        private static void Send(object message)
        {
            byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message));
            // The whole message is sent as one final frame.
            _socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
        }

        private static JObject ReceiveMessage()
        {
            // Returns null without throwing when there is no connection or the connection is not
            // open.
            if (_socket == null || _socket.State != WebSocketState.Open)
                return null;

            var text = new StringBuilder();
            var buffer = new byte[4096];
            // The 10 s limit covers the whole message, across all its fragments.
            using (var cancel = new CancellationTokenSource(ReceiveTimeout))
            {
                WebSocketReceiveResult result;
                do
                {
                    result = _socket.ReceiveAsync(new ArraySegment<byte>(buffer), cancel.Token).Result;
                    if (result.MessageType == WebSocketMessageType.Close)
                        return null;
                    text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                } while (!result.EndOfMessage);
            }
            Utils.LogInfo("RSAClient: WebSocketHelper: Receive: " + text);
            // Throws if the text is not a JSON object; callers catch it.
            return JObject.Parse(text.ToString());
        }
    }
}
