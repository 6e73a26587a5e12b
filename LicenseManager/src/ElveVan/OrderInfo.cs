using System;
using System.Runtime.Serialization;

namespace ElveVan
{
    /// <summary>
    /// Order state exchanged with the registration service: sent with OrderId/UpdatedOn, returned with the server's state.
    /// </summary>
    [DataContract]
    public class OrderInfo
    {
        /// <summary>
        /// OrderId is not nullable, so it is always serialized. The nullable members below can come
        /// back null when the service has no value for them.
        /// </summary>
        [DataMember]
        public Guid OrderId { get; set; }

        [DataMember]
        public string OrderNumber { get; set; }

        [DataMember]
        public int? OrderStatus { get; set; }

        [DataMember]
        public string OrderStatusFlag { get; set; }

        [DataMember]
        public string OrderStatusName { get; set; }

        [DataMember]
        public string OrderStatusDisplay { get; set; }

        [DataMember]
        public DateTime? UpdatedOn { get; set; }

        [DataMember]
        public DateTime? ShippedDate { get; set; }

        [DataMember]
        public string ShipVia { get; set; }

        [DataMember]
        public string TrackNumber { get; set; }
    }
}
