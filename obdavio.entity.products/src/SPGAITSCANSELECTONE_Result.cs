/*
 * Holds a single gait scan: left, right, static and postural values with binary scan data and
 * protocol IDs, plus the doctor's and patient's names, addresses, contact values, sizes and
 * conditions. The class is only public get/set auto-properties, with no checks or derived values.
 * Value-type members are Nullable, so a missing value is null rather than a default number or
 * date. It mirrors SPGAITSCANSELECTALL_Result and SPGAITSCANSELECTALLBYPATIENTID_Result member for
 * member, though the types are distinct.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;

namespace obdavio.entity.products
{
    /// <summary>
    /// Being a separate class from the two matching gait scan types, it needs an explicit copy or
    /// mapper to convert to or from them.
    /// </summary>
    public class SPGAITSCANSELECTONE_Result
    {
        public string SCANID { get; set; }
        public string DOCTORID { get; set; }
        public string PATIENTID { get; set; }
        public string LEFT { get; set; }
        public string RIGHT { get; set; }
        public string STATIC { get; set; }
        public string POSTURAL { get; set; }
        /// <summary>
        /// Scanned data comes as byte arrays shared by reference, so clone one before changing it
        /// if the original must stay intact.
        /// </summary>
        public byte[] LEFTSCANNEDDATA { get; set; }
        public byte[] RIGHTSCANNEDDATA { get; set; }
        public byte[] STATICSCANNEDDATA { get; set; }
        public byte[] POSTURALSCANNEDDATA { get; set; }
        public string POSTURALCOPS { get; set; }
        public Nullable<System.DateTime> CREATEDDATE { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        /// <summary>
        /// Doctor naming here follows the other gait scan types (DOCTORUSERNAME, DOCTORPROFESSION,
        /// CLINIC), not the flatbed names PROFESSION and DOCTORCLINIC.
        /// </summary>
        public string DOCTORUSERNAME { get; set; }
        public string DOCTORSALUTATION { get; set; }
        public string DOCTORFIRSTNAME { get; set; }
        public string DOCTORLASTNAME { get; set; }
        public string DOCTORGENDER { get; set; }
        public Nullable<System.DateTime> DOCTORCREATEDDATE { get; set; }
        public string DOCTORPROFESSION { get; set; }
        public string DOCTORLINE1 { get; set; }
        public string DOCTORLINE2 { get; set; }
        public string DOCTORLINE3 { get; set; }
        public string DOCTORCOUNTRY { get; set; }
        public string DOCTORSTATEORPROVINCE { get; set; }
        public string DOCTORCITY { get; set; }
        public string DOCTORPOSTALCODE { get; set; }
        public string DOCTORPHONE1 { get; set; }
        public string DOCTORPHONE2 { get; set; }
        public string DOCTORCELL { get; set; }
        public string DOCTORFAX { get; set; }
        public string DOCTOREMAILADDRESS1 { get; set; }
        public string DOCTOREMAILADDRESS2 { get; set; }
        public string DOCTORACCOUNTNUMBER { get; set; }
        public string DOCTORACCESSTYPE { get; set; }
        public string SALUTATION { get; set; }
        public string FIRSTNAME { get; set; }
        public string LASTNAME { get; set; }
        public Nullable<System.DateTime> DOB { get; set; }
        public Nullable<double> WEIGHT { get; set; }
        public Nullable<short> SHOESIZEID { get; set; }
        public string GENDER { get; set; }
        public string NOTE { get; set; }
        public Nullable<System.DateTime> PATIENTCREATEDDATE { get; set; }
        public string OCCUPATION { get; set; }
        public string LINE1 { get; set; }
        public string LINE2 { get; set; }
        public string LINE3 { get; set; }
        public string COUNTRY { get; set; }
        public string STATEORPROVINCE { get; set; }
        public string CITY { get; set; }
        public string POSTALCODE { get; set; }
        public string PHONE { get; set; }
        public string CELL { get; set; }
        public string FAX { get; set; }
        public string EMAIL { get; set; }
        public string PATIENTFULLNAME { get; set; }
        public string DOCTORFULLNAME { get; set; }
        public string CLINIC { get; set; }
        public string LEFTPAIN { get; set; }
        public string RIGHTPAIN { get; set; }
        public string LEFTCALLUS { get; set; }
        public string RIGHTCALLUS { get; set; }
        /// <summary>
        /// Each protocol ID may be null, and a lifted test such as RIGHTPROTOCOLID &gt; n is false
        /// when it is null.
        /// </summary>
        public Nullable<short> LEFTPROTOCOLID { get; set; }
        public Nullable<short> RIGHTPROTOCOLID { get; set; }
        public Nullable<short> STATICPROTOCOLID { get; set; }
        public Nullable<short> POSTURALPROTOCOLID { get; set; }
        public Nullable<int> AGE { get; set; }
        public Nullable<double> USSIZES { get; set; }
        public Nullable<double> EURSIZES { get; set; }
        public Nullable<double> UKSIZES { get; set; }
        public Nullable<double> AUSSIZES { get; set; }
        public string SHOESIZEGENDER { get; set; }
        public string INSURANCE { get; set; }
        public Nullable<System.DateTime> LASTSCANNEDDATE { get; set; }
        /// <summary>
        /// ISREPORTUPGRADED is a short?, so null, 0 and nonzero are all possible and nothing here
        /// maps them to a bool.
        /// </summary>
        public Nullable<short> ISREPORTUPGRADED { get; set; }
    }
}
