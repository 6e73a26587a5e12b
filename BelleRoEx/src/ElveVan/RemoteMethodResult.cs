/*
 * Data contract carrying a remote call's error code and message.
 */
using System.Runtime.Serialization;

namespace ElveVan
{
    [DataContract]
    public class RemoteMethodResult
    {
        [DataMember]
        public int ErrorCode { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
