using System;
using System.Runtime.Serialization;

namespace ElveVan
{
    /// <summary>
    /// Licensed device of an account; License is the signed licence text stored in DEVICE.LICENSE.
    /// </summary>
    [DataContract]
    public class DeviceInfo
    {
        [DataMember]
        public string SerialNumber { get; set; }

        [DataMember]
        public string AccountNo { get; set; }

        [DataMember]
        public string DeviceName { get; set; }

        [DataMember]
        public int? DeviceType { get; set; }

        [DataMember]
        public string DeviceXML { get; set; }

        [DataMember]
        public DateTime? ExpireDate { get; set; }

        [DataMember]
        public string License { get; set; }
    }
}
