/*
 * WCF client for the transfer service; each method hands its argument straight to the channel, and
 * the endpoint configuration name selects the binding and address, with an optional address
 * override.
 */
using System.ServiceModel;
using ElveVan;

namespace TCSServices.Contracts
{
    public class TransferServiceClient : ClientBase<ITransferService>, ITransferService
    {
        public TransferServiceClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }

        public TransferServiceClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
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
