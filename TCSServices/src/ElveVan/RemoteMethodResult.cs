/*
 * Status returned by remote calls: a numeric code, with zero meaning success, and a message text.
 */
using System.Runtime.Serialization;

namespace ElveVan
{
    [DataContract]
    public class RemoteMethodResult
    {
        /// <summary>
        /// ErrorCode = 0 - successful
        /// </summary>
        [DataMember]
        public int ErrorCode { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
