using System;
using System.Runtime.Serialization;

namespace ElveVan
{
    /// <summary>
    /// Registration service's account record: the account, its admin user and its licensed devices.
    /// </summary>
    [DataContract]
    public class CustomerAccountInfo
    {
        /// <summary>
        /// No Name or Order is set on these members, so each wire element takes its property name
        /// and members are serialized alphabetically. Renaming a property changes the contract;
        /// reordering properties here does not.
        /// </summary>
        [DataMember]
        public string AccountNumber { get; set; }

        [DataMember]
        public string AccountName { get; set; }

        [DataMember]
        public string ServicePassword { get; set; }

        [DataMember]
        public DateTime? RegistrationDate { get; set; }

        [DataMember]
        public short? StatusCode { get; set; }

        [DataMember]
        public string AdminUserName { get; set; }

        [DataMember]
        public string AdminUserPassword { get; set; }

        [DataMember]
        public string AdminUserEmail { get; set; }

        [DataMember]
        public string AccessType { get; set; }

        [DataMember]
        public UserInfo AdminUser { get; set; }

        [DataMember]
        public DeviceInfo[] Devices { get; set; }
    }
}
