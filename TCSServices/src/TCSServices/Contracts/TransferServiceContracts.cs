/*
 * Streamed file transfer contract. A download takes a file name and returns a RemoteFileInfo whose
 * body is a stream; an upload sends one. TransferServiceClient forwards each call through its
 * channel.
 */
using ElveVan;
using System.ServiceModel;

namespace TCSServices.Contracts
{
    [ServiceContract]
    public interface ITransferService
    {
        [OperationContract]
        RemoteFileInfo DownloadFile(DownloadRequestInfo request);

        [OperationContract]
        void UploadFile(RemoteFileInfo request);
    }

    public class TransferServiceClient : ClientBase<ITransferService>, ITransferService
    {
        public TransferServiceClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        /// <summary>
        /// Keeps the binding of the named configuration entry but sends to remoteAddress instead of
        /// the configured address.
        /// </summary>
        public TransferServiceClient(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public RemoteFileInfo DownloadFile(DownloadRequestInfo request)
        {
            return Channel.DownloadFile(request);
        }

        public void UploadFile(RemoteFileInfo request)
        {
            Channel.UploadFile(request);
        }
    }
}
