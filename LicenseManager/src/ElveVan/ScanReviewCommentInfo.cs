using System;
using System.Runtime.Serialization;

namespace ElveVan
{
    /// <summary>
    /// Review comment on a scan, as returned by the registration service.
    /// </summary>
    [DataContract]
    public class ScanReviewCommentInfo
    {
        [DataMember]
        public Guid CommentId { get; set; }

        [DataMember]
        public Guid ScanId { get; set; }

        /// <summary>
        /// Unlike CommentId and ScanId, the author fields are nullable and may be absent, so
        /// readers must handle null.
        /// </summary>
        [DataMember]
        public Guid? UserId { get; set; }

        [DataMember]
        public int? PartyId { get; set; }

        [DataMember]
        public string Party { get; set; }

        [DataMember]
        public string Comments { get; set; }

        [DataMember]
        public int? Flag { get; set; }

        [DataMember]
        public DateTime? UpdatedOn { get; set; }
    }
}
