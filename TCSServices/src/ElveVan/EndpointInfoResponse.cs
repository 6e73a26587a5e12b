/*
 * Result of the common service's per-account endpoint lookup: an address plus a status.
 * EndpointInfoProcessor uses the address only when the status code is zero.
 */
using System.Runtime.Serialization;

namespace ElveVan
{
    [DataContract]
    public class EndpointInfoResponse
    {
        public EndpointInfoResponse()
        {
            MethodResult = new RemoteMethodResult
            {
                ErrorCode = 0,
                ErrorMessage = string.Empty
            };
        }

        [DataMember]
        public RemoteMethodResult MethodResult { get; set; }

        [DataMember]
        public string EndpointAddress { get; set; }
    }
}
