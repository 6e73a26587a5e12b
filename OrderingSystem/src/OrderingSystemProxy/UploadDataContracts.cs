// The data contracts of the upload service that the proxy's operations take (namespace
// "ElveVan", as the other contracts of the proxy); members as the upload controller fills them.
using System;
using System.Runtime.Serialization;

namespace OrderingSystemProxy
{
    /// <summary>
    /// Name and Namespace are the names on the wire and must match the service's contract. The C#
    /// class can be renamed freely, but changing either string makes the data no longer match.
    /// </summary>
    [DataContract(Name = "PatientInfo", Namespace = "http://schemas.datacontract.org/2004/07/ElveVan")]
    public class PatientInfo : IExtensibleDataObject
    {
        /// <summary>
        /// This is not a DataMember. Through IExtensibleDataObject it keeps any elements the
        /// service sends that this class does not declare, and writes them back when the same
        /// object is serialized again. A round trip therefore does not drop them.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        /// <summary>
        /// With no Name or Order set, each member goes on the wire under its property name and in
        /// alphabetical order, which is why the members are listed alphabetically. Renaming a
        /// property changes its wire name.
        /// </summary>
        [DataMember] public string Cell { get; set; }
        [DataMember] public string City { get; set; }
        [DataMember] public string Country { get; set; }
        [DataMember] public DateTime? CreatedDate { get; set; }
        [DataMember] public DateTime? DOB { get; set; }
        /// <summary>
        /// Guid members are not nullable and are always sent with a value. Nullable members such as
        /// CreatedDate can be sent as nil.
        /// </summary>
        [DataMember] public Guid DoctorId { get; set; }
        [DataMember] public string Email { get; set; }
        [DataMember] public string Fax { get; set; }
        [DataMember] public string FirstName { get; set; }
        [DataMember] public string Gender { get; set; }
        [DataMember] public string Insurance { get; set; }
        [DataMember] public string LastName { get; set; }
        [DataMember] public DateTime? LastScannedDate { get; set; }
        [DataMember] public string Line1 { get; set; }
        [DataMember] public string Line2 { get; set; }
        [DataMember] public string Line3 { get; set; }
        [DataMember] public string Note { get; set; }
        [DataMember] public string Occupation { get; set; }
        [DataMember] public Guid PatientId { get; set; }
        [DataMember] public string Phone { get; set; }
        [DataMember] public string PostalCode { get; set; }
        [DataMember] public string Salutation { get; set; }
        [DataMember] public short? ShoeSizeId { get; set; }
        [DataMember] public string StateOrProvince { get; set; }
        [DataMember] public DateTime? TDate { get; set; }
        [DataMember] public double? Weight { get; set; }
    }

    [DataContract(Name = "OrderInfo", Namespace = "http://schemas.datacontract.org/2004/07/ElveVan")]
    public class OrderInfo : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] public string AccountNo { get; set; }
        [DataMember] public int? AdditionalOrderInfo { get; set; }
        [DataMember] public short? DeletionCode { get; set; }
        [DataMember] public double? Freight { get; set; }
        [DataMember] public DateTime? OrderDate { get; set; }
        [DataMember] public Guid OrderId { get; set; }
        [DataMember] public string OrderNotes { get; set; }
        [DataMember] public int? OrderStatus { get; set; }
        [DataMember] public int? OrderType { get; set; }
        [DataMember] public Guid PatientId { get; set; }
        [DataMember] public DateTime? RequiredDate { get; set; }
        [DataMember] public Guid ScanId { get; set; }
        [DataMember] public int? ServicePriority { get; set; }
        [DataMember] public string ShipVia { get; set; }
        [DataMember] public Guid UserId { get; set; }
    }

    [DataContract(Name = "OrderDetailInfo", Namespace = "http://schemas.datacontract.org/2004/07/ElveVan")]
    public class OrderDetailInfo : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        /// <summary>
        /// ProductKind, Quantity and UnitPrice are not nullable and always carry a value, while
        /// AddModOption may be null.
        /// </summary>
        [DataMember] public int? AddModOption { get; set; }
        [DataMember] public Guid OrderDetailId { get; set; }
        [DataMember] public Guid OrderId { get; set; }
        [DataMember] public Guid PatientId { get; set; }
        [DataMember] public Guid ProductId { get; set; }
        [DataMember] public int ProductKind { get; set; }
        [DataMember] public string ProductNumber { get; set; }
        [DataMember] public int Quantity { get; set; }
        [DataMember] public Guid ScanId { get; set; }
        [DataMember] public string ThicknessName { get; set; }
        [DataMember] public Guid TopCoverId { get; set; }
        [DataMember] public double UnitPrice { get; set; }
    }

    [DataContract(Name = "OrderDetailAddModInfo", Namespace = "http://schemas.datacontract.org/2004/07/ElveVan")]
    public class OrderDetailAddModInfo : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        /// <summary>
        /// AddModDetailId is the only nullable Guid in this contract, so an entry can be sent
        /// without a detail id.
        /// </summary>
        [DataMember] public Guid? AddModDetailId { get; set; }
        [DataMember] public Guid AddModId { get; set; }
        [DataMember] public int? AddModLeftRight { get; set; }
        [DataMember] public Guid Id { get; set; }
        [DataMember] public Guid OrderDetailId { get; set; }
    }

    [DataContract(Name = "UserInfo", Namespace = "http://schemas.datacontract.org/2004/07/ElveVan")]
    public class UserInfo : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] public string AccessType { get; set; }
        [DataMember] public string AccountNumber { get; set; }
        [DataMember] public string Cell { get; set; }
        [DataMember] public string City { get; set; }
        [DataMember] public string Clinic { get; set; }
        [DataMember] public string Country { get; set; }
        [DataMember] public DateTime? CreatedDate { get; set; }
        [DataMember] public short? DeletionCode { get; set; }
        [DataMember] public string EmailAddress1 { get; set; }
        [DataMember] public string EmailAddress2 { get; set; }
        [DataMember] public string Fax { get; set; }
        [DataMember] public string FirstName { get; set; }
        [DataMember] public string Gender { get; set; }
        [DataMember] public string LastName { get; set; }
        [DataMember] public string Line1 { get; set; }
        [DataMember] public string Line2 { get; set; }
        [DataMember] public string Line3 { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public string Phone1 { get; set; }
        [DataMember] public string Phone2 { get; set; }
        [DataMember] public string PostalCode { get; set; }
        [DataMember] public string Profession { get; set; }
        [DataMember] public string Salutation { get; set; }
        [DataMember] public string StateOrProvince { get; set; }
        [DataMember] public DateTime? TDate { get; set; }
        [DataMember] public Guid UserId { get; set; }
        [DataMember] public string UserName { get; set; }
    }

    /// <summary>
    /// LeftId and RightId are Guids here, while EXAMINATION holds them as strings. Unlike that
    /// model, this contract has no TDate member.
    /// </summary>
    [DataContract(Name = "ExaminationInfo", Namespace = "http://schemas.datacontract.org/2004/07/ElveVan")]
    public class ExaminationInfo : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] public int? ChiefComplaintId { get; set; }
        [DataMember] public DateTime? CreatedDate { get; set; }
        [DataMember] public short? DeletionCode { get; set; }
        [DataMember] public Guid Id { get; set; }
        [DataMember] public Guid LeftId { get; set; }
        [DataMember] public string Note { get; set; }
        [DataMember] public Guid RightId { get; set; }
        [DataMember] public Guid ScanId { get; set; }
    }

    /// <summary>
    /// This contract carries no TDate, unlike EXAMINATIONDETAIL.
    /// </summary>
    [DataContract(Name = "ExaminationDetailInfo", Namespace = "http://schemas.datacontract.org/2004/07/ElveVan")]
    public class ExaminationDetailInfo : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] public int? AnkleId { get; set; }
        [DataMember] public int? ArchHeightNWBId { get; set; }
        [DataMember] public int? ArchHeightWBId { get; set; }
        [DataMember] public int? ForeFootValgusId { get; set; }
        [DataMember] public int? ForeFootVarusId { get; set; }
        [DataMember] public int? GaitId { get; set; }
        [DataMember] public int? GeneralFootMotionId { get; set; }
        [DataMember] public Guid Id { get; set; }
        [DataMember] public int? PronationId { get; set; }
        [DataMember] public int? SupinationId { get; set; }
    }

}
