// Stand-in for the maker's registration service (RegistrationService.svc, a licence server reached
// over HTTPS by LicenseManager's TCSRegistrationServiceController): an HTTPS listener on 127.0.0.1 that
// refuses every request (403 Forbidden), whatever the account, password or operation.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace RegistrationServiceHost
{
    public class RegistrationServiceHost
    {
        private TcpListener _listener;

        public Uri ServiceAddress { get; private set; }
        /// <summary>Self-signed certificate made at start; clients must trust it to reach the service.</summary>
        public X509Certificate2 Certificate { get; private set; }
        /// <summary>Request lines ("POST /Services/RegistrationService.svc HTTP/1.1") of the requests refused.</summary>
        public List<string> Refused { get; } = new List<string>();

        public static void Main(string[] args)
        {
            var host = new RegistrationServiceHost();
            host.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine("Refusing on " + host.ServiceAddress + " (Enter ends)");
            Console.ReadLine();
            host.Stop();
        }

        public void Start(int port)
        {
            Certificate = MakeCertificate();
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            ServiceAddress = new Uri("https://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/Services/RegistrationService.svc");
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                try
                {
                    using (client)
                    using (var ssl = new SslStream(client.GetStream()))
                    {
                        ssl.AuthenticateAsServer(Certificate, false, SslProtocols.Tls12, false);
                        var head = new StringBuilder();
                        var b = new byte[1];
                        while (!head.ToString().EndsWith("\r\n\r\n") && ssl.Read(b, 0, 1) == 1)
                            head.Append((char)b[0]);
                        var lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                        lock (Refused)
                            Refused.Add(lines[0]);
                        // A body sent without waiting for "100 Continue" is read before the answer.
                        if (Array.IndexOf(lines, "Expect: 100-continue") < 0)
                            foreach (var line in lines)
                                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                                    for (int n = int.Parse(line.Substring(15)); n > 0 && ssl.Read(b, 0, 1) == 1; n--) { }
                        var body = Encoding.ASCII.GetBytes("Registration refused.");
                        var reply = "HTTP/1.1 403 Forbidden\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                        ssl.Write(Encoding.ASCII.GetBytes(reply));
                        ssl.Write(body);
                        ssl.Flush();
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                }
            }
        }

        private static X509Certificate2 MakeCertificate()
        {
            var key = new RSACryptoServiceProvider(2048);
            var builder = new Mono.Security.X509.X509CertificateBuilder(3)
            {
                SerialNumber = Guid.NewGuid().ToByteArray(),
                IssuerName = "CN=127.0.0.1",
                SubjectName = "CN=127.0.0.1",
                NotBefore = DateTime.UtcNow.AddDays(-1),
                NotAfter = DateTime.UtcNow.AddDays(1),
                SubjectPublicKey = key,
                Hash = "SHA256"
            };
            var pfx = new Mono.Security.X509.PKCS12 { Password = "standin" };
            pfx.AddCertificate(new Mono.Security.X509.X509Certificate(builder.Sign(key)));
            pfx.AddPkcs8ShroudedKeyBag(key);
            return new X509Certificate2(pfx.GetBytes(), "standin");
        }
    }
}
