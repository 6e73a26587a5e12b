using System;
using System.Runtime.Serialization;

namespace ElveVan
{
    /// <summary>
    /// Registration service's user record (the account's admin user).
    /// </summary>
    [DataContract]
    public class UserInfo
    {
        /// <summary>
        /// Member names are the wire names and, with no Order set, are serialized alphabetically.
        /// Renaming a property here changes the contract; moving it within the class does not.
        /// </summary>
        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string Salutation { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string Gender { get; set; }

        /// <summary>
        /// CreatedDate, DeletionCode and TDate are nullable and arrive as null when the service
        /// leaves them out.
        /// </summary>
        [DataMember]
        public DateTime? CreatedDate { get; set; }

        [DataMember]
        public string Profession { get; set; }

        [DataMember]
        public string Line1 { get; set; }

        [DataMember]
        public string Line2 { get; set; }

        [DataMember]
        public string Line3 { get; set; }

        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public string StateOrProvince { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string PostalCode { get; set; }

        [DataMember]
        public string Phone1 { get; set; }

        [DataMember]
        public string Phone2 { get; set; }

        [DataMember]
        public string Cell { get; set; }

        [DataMember]
        public string Fax { get; set; }

        [DataMember]
        public string EmailAddress1 { get; set; }

        [DataMember]
        public string EmailAddress2 { get; set; }

        /// <summary>
        /// This AccountNumber is independent of CustomerAccountInfo.AccountNumber; nothing in this
        /// type keeps the two in step.
        /// </summary>
        [DataMember]
        public string AccountNumber { get; set; }

        [DataMember]
        public string AccessType { get; set; }

        [DataMember]
        public short? DeletionCode { get; set; }

        [DataMember]
        public string Clinic { get; set; }

        [DataMember]
        public DateTime? TDate { get; set; }
    }
}
