/*
 * Data contract for one version-tracking entry. It records which account and system received which
 * update type and version string, and when.
 */
using System;
using System.Runtime.Serialization;

namespace ElveVan
{
    [DataContract]
    public class VersionTrackerRecord
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string AccountNumber { get; set; }

        [DataMember]
        public string UpdateType { get; set; }

        [DataMember]
        public string VersionString { get; set; }

        [DataMember]
        public DateTime UpdateDate { get; set; }

        [DataMember]
        public string SystemId { get; set; }
    }
}
