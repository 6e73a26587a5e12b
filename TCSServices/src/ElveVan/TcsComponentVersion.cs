/*
 * Data contract describing one downloadable component version: identity, version string, package
 * file name, activation and creation times, type, severity, and the package signature and file
 * count. It serializes the same members as VersionInfo but has no local-only fields and no copy
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace ElveVan
{
    [DataContract]
    public class TcsComponentVersion
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string VersionString { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public DateTime? ActivedOn { get; set; }

        [DataMember]
        public DateTime? CreatedOn { get; set; }

        [DataMember]
        public string Type { get; set; }

        /// <summary>
        ///     Signature of zipped and encrypted file
        /// </summary>
        [DataMember]
        public string SecurityCode { get; set; }

        /// <summary>
        ///     Files count in zipped file
        /// </summary>
        [DataMember]
        public int FileCount { get; set; }

        [DataMember]
        public string Severity { get; set; }
    }
}
