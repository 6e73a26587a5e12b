using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Enterprise.Tests
{
    /// <summary>A one-message SMTP listener on 127.0.0.1 for the mail tests: it keeps what the client sends.</summary>
    public sealed class SmtpListener : IDisposable
    {
        private readonly TcpListener _listener;
        public Task<string> Message { get; }

        public SmtpListener(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            // Listening starts before the constructor returns, so a client may connect at once;
            // Message completes on QUIT or when the client closes.
            Message = Task.Run(() => Receive());
        }

        private string Receive()
        {
            // Only one client is accepted; a second connection is never answered.
            using (var client = _listener.AcceptTcpClient())
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                var data = new StringBuilder();
                writer.WriteLine("220 localhost");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Commands are matched on their first four letters in any case; every command
                    // but DATA and QUIT gets 250.
                    string verb = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line;
                    if (verb == "DATA")
                    {
                        writer.WriteLine("354 go on");
                        while ((line = reader.ReadLine()) != null && line != ".") data.AppendLine(line);
                        writer.WriteLine("250 queued");
                    }
                    else if (verb == "QUIT") { writer.WriteLine("221 bye"); break; }
                    else writer.WriteLine("250 ok");
                }
                return data.ToString();
            }
        }

        /// <summary>
        /// Stopping before a client connects makes AcceptTcpClient throw, so Message then faults.
        /// </summary>
        public void Dispose() => _listener.Stop();
    }
}
