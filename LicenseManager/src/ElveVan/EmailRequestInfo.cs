using System;
using System.Runtime.Serialization;

namespace ElveVan
{
    /// <summary>
    /// Request for the registration service to mail a user's login details.
    /// </summary>
    [DataContract]
    public class EmailRequestInfo
    {
        [DataMember]
        public string AccountNumber { get; set; }

        /// <summary>
        /// UserId and ReasonId are value types, so they are always serialized, with their default
        /// values when unset.
        /// </summary>
        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string UserPassword { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string EmailAddress { get; set; }

        [DataMember]
        public string EmailSubject { get; set; }

        [DataMember]
        public int ReasonId { get; set; }

        [DataMember]
        public string RequestComputerName { get; set; }

        /// <summary>
        /// The wire element name is this property name exactly as it stands; keep it unchanged to
        /// match the service.
        /// </summary>
        [DataMember]
        public string RequestComuterIpAddress { get; set; }
    }
}
