/*
 * Carries one flat record that combines scan identifiers and type, a patient's personal, address
 * and contact fields, the same kinds of fields under a DR_ prefix, and clinic and account strings.
 * It also holds four shoe size values and five HAS integers. Every property is a plain
 * auto-property, and value types are Nullable, so a missing value reads as null. Apart from
 * leading with ACCOUNTNUM, its members match SPSCANSELECTONE_Result name for name and type for
 * type.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPSCANSELECTALL_Result
    {
        /// <summary>
        /// ACCOUNTNUM and ACCOUNTNUMBER are separate properties, so setting one leaves the other
        /// unchanged.
        /// </summary>
        public string ACCOUNTNUM { get; set; }
        public string ID { get; set; }
        public string SCANID { get; set; }
        public string DOCTORID { get; set; }
        public string PATIENTID { get; set; }
        public Nullable<short> SCANTYPEID { get; set; }
        public Nullable<System.DateTime> CREATEDON { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        public string SCANTYPE { get; set; }
        /// <summary>
        /// The patient fields run from here through EMAIL. They use DOB and REGISTEREDON where
        /// SPPATIENTSELECTONE_Result uses DATEOFBIRTH and CREATEDDATE, so name-based copying
        /// between the two types skips those dates.
        /// </summary>
        public string SALUTATION { get; set; }
        public string FIRSTNAME { get; set; }
        public string LASTNAME { get; set; }
        public Nullable<System.DateTime> DOB { get; set; }
        public Nullable<double> WEIGHT { get; set; }
        public Nullable<short> SHOESIZEID { get; set; }
        public string GENDER { get; set; }
        public string NOTE { get; set; }
        public Nullable<System.DateTime> REGISTEREDON { get; set; }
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
        /// <summary>
        /// The DR_ block mirrors the patient block under a prefix, but it has PHONE1/PHONE2 and
        /// EMAIL1/EMAIL2 slots, PROFESSION in place of OCCUPATION, and no date of birth, weight or
        /// shoe size.
        /// </summary>
        public string DR_SALUTATION { get; set; }
        public string DR_FIRSTNAME { get; set; }
        public string DR_LASTNAME { get; set; }
        public string DR_GENDER { get; set; }
        public Nullable<System.DateTime> DR_CREATEDDATE { get; set; }
        public string PROFESSION { get; set; }
        public string DR_LINE1 { get; set; }
        public string DR_LINE2 { get; set; }
        public string DR_LINE3 { get; set; }
        public string DR_COUNTRY { get; set; }
        public string DR_STATEORPROVINCE { get; set; }
        public string DR_CITY { get; set; }
        public string DR_POSTALCODE { get; set; }
        public string DR_PHONE1 { get; set; }
        public string DR_PHONE2 { get; set; }
        public string DR_CELL { get; set; }
        public string DR_FAX { get; set; }
        public string DR_EMAIL1 { get; set; }
        public string DR_EMAIL2 { get; set; }
        public string CLINIC { get; set; }
        public string ACCOUNTNUMBER { get; set; }
        public string FULLNAME { get; set; }
        public string DR_FULLNAME { get; set; }
        public string DR_FULLADDRESS { get; set; }
        /// <summary>
        /// AGE is stored as its own nullable int beside DOB. Nothing here keeps the two consistent,
        /// so changing DOB leaves AGE as it was.
        /// </summary>
        public Nullable<int> AGE { get; set; }
        public Nullable<double> USSIZES { get; set; }
        public Nullable<double> EURSIZES { get; set; }
        public Nullable<double> UKSIZES { get; set; }
        public Nullable<double> AUSSIZES { get; set; }
        public string SHOESIZEGENDER { get; set; }
        public string INSURANCE { get; set; }
        public Nullable<System.DateTime> LASTSCANNEDDATE { get; set; }
        /// <summary>
        /// The HAS fields are nullable ints rather than bools, so a test must compare against a
        /// number and decide how to treat null.
        /// </summary>
        public Nullable<int> HASARCHITECH { get; set; }
        public Nullable<int> HASOLDDYNAMIC { get; set; }
        public Nullable<int> HASDYNAMIC { get; set; }
        public Nullable<int> HASSTATIC { get; set; }
        public Nullable<int> HASPOSTURAL { get; set; }
    }
}
