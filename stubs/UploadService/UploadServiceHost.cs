// Stand-in for the maker's upload server (UploadService.svc): a WCF host on 127.0.0.1 implementing
// the contract the ordering system's proxy calls. Every row received is kept (and written as XML
// to <folder>/<Kind>/<id>.xml); each upload answers with the time it was stored, the Verify calls
// answer whether that row was received, and the stock status comes from <folder>/Footwear.xml and
// <folder>/Torsalia.xml. The binding is the client's: WSHttpBinding, transport security (https),
// MTOM; the port needs a server certificate bound to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;
using System.Xml;
using OrderingSystemProxy;

namespace UploadService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class UploadServiceHost : IUploadService
    {
        private readonly string _folder;
        private readonly Dictionary<string, HashSet<Guid>> _received = new Dictionary<string, HashSet<Guid>>();
        private ServiceHost _host;

        public UploadServiceHost(string folder)
        {
            _folder = folder;
        }

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("UploadService.exe <folder> <port>");
                return;
            }
            var host = new UploadServiceHost(args[0]);
            host.Start(int.Parse(args[1]));
            Console.WriteLine("Listening on https://127.0.0.1:" + args[1] + "/UploadService.svc (Enter ends)");
            Console.ReadLine();
            host.Stop();
        }

        public void Start(int port)
        {
            var binding = new WSHttpBinding(SecurityMode.Transport) { MessageEncoding = WSMessageEncoding.Mtom, TextEncoding = Encoding.UTF8, MaxReceivedMessageSize = 10000000 };
            binding.ReaderQuotas.MaxArrayLength = 10000000;
            binding.ReaderQuotas.MaxStringContentLength = 10000000;
            _host = new ServiceHost(this);
            _host.AddServiceEndpoint(typeof(IUploadService), binding, new Uri("https://127.0.0.1:" + port + "/UploadService.svc"));
            _host.Open();
        }

        public void Stop() => _host?.Close();

        /// <summary>Whether a row of this kind and id has been received.</summary>
        public bool Received(string kind, Guid id)
        {
            lock (_received)
                return _received.TryGetValue(kind, out var ids) && ids.Contains(id);
        }

        private DateTime? Store<T>(string kind, Guid id, T row)
        {
            lock (_received)
            {
                if (!_received.TryGetValue(kind, out var ids))
                    _received[kind] = ids = new HashSet<Guid>();
                ids.Add(id);
                var dir = Directory.CreateDirectory(Path.Combine(_folder, kind)).FullName;
                using (var writer = XmlWriter.Create(Path.Combine(dir, id + ".xml")))
                    new DataContractSerializer(typeof(T)).WriteObject(writer, row);
            }
            return DateTime.Now;
        }

        public DateTime? UploadFlatbedInfo(FlatbedInfo row) => Store("Flatbed", row.ScanId, row);
        public DateTime? UploadFlatbedImageInfo(FlatbedImageInfo row) => Store("FlatbedImage", row.Id, row);
        public DateTime? UploadScanInfo(ScanInfo row) => Store("Scan", row.ScanId, row);
        public DateTime? UploadScanReviewCommentInfo(ScanReviewCommentInfo row) => Store("ScanReviewComment", row.CommentId, row);
        public DateTime? UploadScanImageInfo(ScanImageInfo row) => Store("ScanImage", row.ScanId, row);
        public DateTime? UploadGaitScanInfo(GaitScanInfo row) => Store("GaitScan", row.ScanId, row);
        public DateTime? UploadGaitScanDetailInfo(GaitScanDetailInfo row) => Store("GaitScanDetail", row.Id, row);
        public DateTime? UploadPatientInfo(PatientInfo row) => Store("Patient", row.PatientId, row);
        public DateTime? UploadOrderInfo(OrderInfo row) => Store("Order", row.OrderId, row);
        public DateTime? UploadOrderDetailInfo(OrderDetailInfo row) => Store("OrderDetail", row.OrderDetailId, row);
        public DateTime? UploadOrderDetailAddModInfo(OrderDetailAddModInfo row) => Store("OrderDetailAddMod", row.Id, row);
        public DateTime? UploadUsernfo(UserInfo row) => Store("User", row.UserId, row);
        public DateTime? UploadExaminationInfo(ExaminationInfo row) => Store("Examination", row.Id, row);
        public DateTime? UploadExaminationDetailInfo(ExaminationDetailInfo row) => Store("ExaminationDetail", row.Id, row);
        public DateTime? UploadExaminationExInfo(ExaminationExInfo row) => Store("Examination", row.Id, row);
        public DateTime? UploadExaminationExDetailInfo(ExaminationExDetailInfo row) => Store("ExaminationDetail", row.Id, row);

        public XmlElement GetStockStatus(out XmlElement xmlTorsalia)
        {
            xmlTorsalia = ReadStock("Torsalia.xml");
            return ReadStock("Footwear.xml");
        }

        private XmlElement ReadStock(string name)
        {
            var doc = new XmlDocument();
            var path = Path.Combine(_folder, name);
            if (File.Exists(path))
                doc.Load(path);
            else
                doc.LoadXml("<Products />");
            return doc.DocumentElement;
        }

        public VerifyTCSOrderInServerDatabaseResponse VerifyTCSOrderInServerDatabase(VerifyTCSOrderInServerDatabaseRequest request)
        {
            bool found = Received("Order", request.orderId);
            return new VerifyTCSOrderInServerDatabaseResponse(found, found ? "" : "Order not found");
        }

        public bool VerifyUserInfo(Guid userId) => Received("User", userId);
        public bool VerifyPatientInfo(Guid patientId) => Received("Patient", patientId);
        public bool VerifyScanImageInfo(Guid scanId) => Received("ScanImage", scanId);
        public bool VerifyGaitscanData(Guid scanId) => Received("GaitScan", scanId);
        public bool VerifyFlatbedData(Guid scanId) => Received("Flatbed", scanId);
        public bool VerifyExaminationFindingInfo(Guid examId) => Received("Examination", examId);
        public bool VerifyOrderInfo(Guid orderId) => Received("Order", orderId);
    }
}
