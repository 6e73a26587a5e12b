/*
 * Message contract for a download request; its body holds just the requested file name.
 */
using System.ServiceModel;

namespace ElveVan
{
    [MessageContract]
    public class DownloadRequestInfo
    {
        [MessageBodyMember]
        public string FileName;
    }
}
