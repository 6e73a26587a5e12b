/*
 * Data contract describing one published version as exchanged with the update service.
 * ComputerName and ComputerUser have no DataMember, so the contract serializer leaves them out and
 * they are filled on the client side. The copy constructor copies every property, including those
 * two, and throws NullReferenceException when given null.
 */
using System;
using System.Runtime.Serialization;

namespace ElveVan
{
    [DataContract]
    public class VersionInfo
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

        [DataMember]
        public string SecurityCode { get; set; }

        [DataMember]
        public int FileCount { get; set; }

        [DataMember]
        public string Severity { get; set; }

        //APP SIDE PROPRETIES
        public string ComputerName { get; set; }
        public string ComputerUser { get; set; }

        public VersionInfo() { }

        public VersionInfo(VersionInfo info)
        {
            Id = info.Id;
            VersionString = info.VersionString;
            FileName = info.FileName;
            ActivedOn = info.ActivedOn;
            CreatedOn = info.CreatedOn;
            Type = info.Type;
            SecurityCode = info.SecurityCode;
            FileCount = info.FileCount;
            Severity = info.Severity;
            ComputerName = info.ComputerName;
            ComputerUser = info.ComputerUser;
        }
    }
}
