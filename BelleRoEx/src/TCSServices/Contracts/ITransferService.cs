/*
 * WCF service contract for moving files: a download takes a request and returns the file's
 * information, and an upload sends it.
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
}
