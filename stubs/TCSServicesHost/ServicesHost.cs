// Stand-in for the maker's cloud services (CommonService.svc, UpdateService.svc, TransferService.svc):
// a WCF host on 127.0.0.1 that serves the versions and packages found in a folder.
// Folder layout: <root>/<Type>/<VersionString>/<files...>; each version is packed as
// <Version>..</Version><TCS><SoftwareXml><file>..</file><data>base64</data></SoftwareXml>...</TCS>
// and DES-encrypted with its security code (key = IV), as the updater expects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using ElveVan;
using TCSServices.Contracts;

namespace TCSServicesHost
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ServicesHost : ICommonService, IUpdateService, ITransferService
    {
        private readonly string _root;
        private readonly TimeSpan _clockOffset;
        private readonly Dictionary<string, string> _codes = new Dictionary<string, string>();
        private readonly List<ServiceHost> _hosts = new List<ServiceHost>();

        public Uri BaseAddress { get; private set; }
        public List<VersionTrackerRecord> TrackingRecords { get; } = new List<VersionTrackerRecord>();

        public ServicesHost(string root, TimeSpan clockOffset)
        {
            _root = root;
            _clockOffset = clockOffset;
        }

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("TCSServicesHost.exe <folder> <port> [clockOffsetMinutes]");
                return;
            }
            var host = new ServicesHost(args[0], TimeSpan.FromMinutes(args.Length > 2 ? double.Parse(args[2]) : 0));
            host.Start(int.Parse(args[1]));
            Console.WriteLine("Listening on " + host.BaseAddress + " (Enter ends)");
            Console.ReadLine();
            host.Stop();
        }

        public void Start(int port)
        {
            BaseAddress = new Uri("http://127.0.0.1:" + port + "/");
            Open(typeof(ICommonService), "CommonService.svc");
            Open(typeof(IUpdateService), "UpdateService.svc");
            Open(typeof(ITransferService), "TransferService.svc");
        }

        private void Open(Type contract, string name)
        {
            var host = new ServiceHost(this, new Uri(BaseAddress, name));
            host.AddServiceEndpoint(contract, new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, "");
            // Mono's ServiceHost.Open leaves an ambient transaction on the calling thread: put back the one there was.
            var ambient = System.Transactions.Transaction.Current;
            host.Open();
            System.Transactions.Transaction.Current = ambient;
            _hosts.Add(host);
        }

        public void Stop()
        {
            _hosts.ForEach(h => h.Close());
        }

        public DateTime GetServerUtcNow()
        {
            return DateTime.UtcNow + _clockOffset;
        }

        public EndpointInfoResponse GetEndpointInfo(string accountNumber)
        {
            return new EndpointInfoResponse { EndpointAddress = BaseAddress.AbsoluteUri };
        }

        public bool RegisterRPC(int utcOffset, string accountNumber)
        {
            return !string.IsNullOrEmpty(accountNumber);
        }

        public RemoteMethodResult AddTrackingRecords(List<VersionTrackerRecord> records)
        {
            lock (TrackingRecords)
                TrackingRecords.AddRange(records);
            return new RemoteMethodResult { ErrorCode = 0, ErrorMessage = string.Empty };
        }

        public List<VersionInfo> LoadAvailableVersions(string accountNumber)
        {
            var list = new List<VersionInfo>();
            foreach (var typeDir in Directory.GetDirectories(_root))
                foreach (var verDir in Directory.GetDirectories(typeDir))
                {
                    var type = Path.GetFileName(typeDir);
                    var ver = Path.GetFileName(verDir);
                    list.Add(new VersionInfo
                    {
                        Id = Guid.NewGuid(),
                        Type = type,
                        VersionString = ver,
                        FileName = type + "_" + ver + ".tcs",
                        SecurityCode = SecurityCode(type + "_" + ver + ".tcs"),
                        FileCount = Directory.GetFiles(verDir, "*", SearchOption.AllDirectories).Length,
                        ActivedOn = Directory.GetLastWriteTime(verDir),
                        CreatedOn = Directory.GetCreationTime(verDir),
                        Severity = "N"
                    });
                }
            return list;
        }

        private string SecurityCode(string fileName)
        {
            lock (_codes)
            {
                if (!_codes.TryGetValue(fileName, out var code))
                {
                    var rnd = new byte[8];
                    using (var rng = RandomNumberGenerator.Create())
                        rng.GetBytes(rnd);
                    code = new string(rnd.Select(b => "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"[b % 32]).ToArray());
                    _codes[fileName] = code;
                }
                return code;
            }
        }

        public RemoteFileInfo DownloadFile(DownloadRequestInfo request)
        {
            var name = Path.GetFileNameWithoutExtension(request.FileName ?? "");
            var sep = name.IndexOf('_');
            var dir = sep > 0 ? Path.Combine(_root, name.Substring(0, sep), name.Substring(sep + 1)) : null;
            if (dir == null || !Directory.Exists(dir))
                throw new FaultException("File not found: " + request.FileName);

            var sb = new StringBuilder("<Version>" + name.Substring(sep + 1) + "</Version><TCS>");
            foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                sb.Append("<SoftwareXml><file>").Append(file.Substring(dir.Length + 1).Replace('/', '\\'))
                  .Append("</file><data>").Append(Convert.ToBase64String(File.ReadAllBytes(file))).Append("</data></SoftwareXml>");
            sb.Append("</TCS>");

            var key = Encoding.ASCII.GetBytes(SecurityCode(request.FileName));
            var mem = new MemoryStream();
            using (var des = new DESCryptoServiceProvider { Key = key, IV = key })
            using (var cs = new CryptoStream(mem, des.CreateEncryptor(), CryptoStreamMode.Write))
            {
                var bytes = Encoding.UTF8.GetBytes(sb.ToString());
                cs.Write(bytes, 0, bytes.Length);
            }
            var data = mem.ToArray();
            return new RemoteFileInfo { FileName = request.FileName, FilePath = "", Length = data.Length, FileByteStream = new MemoryStream(data) };
        }

        public void UploadFile(RemoteFileInfo request)
        {
            var dir = Path.Combine(_root, "Uploads");
            Directory.CreateDirectory(dir);
            using (var fs = File.Create(Path.Combine(dir, Path.GetFileName(request.FileName))))
                request.FileByteStream.CopyTo(fs);
        }
    }
}
