/*
 * Carries one patient row: account and access values, patient and doctor ids, name, birth date,
 * weight, shoe size id, notes, address and contact fields, plus combined text fields, shoe sizes
 * in four scales, last scan date, insurance and a deletion code. It only stores values; nothing
 * here fills or checks them, and each starts as null.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPPATIENTSELECTALL_Result
    {
        public string ACCOUNTNUMBER { get; set; }
        public string ACCESSTYPE { get; set; }
        public string PATIENTID { get; set; }
        public string DOCTORID { get; set; }
        public string SALUTATION { get; set; }
        public string FIRSTNAME { get; set; }
        public string LASTNAME { get; set; }
        public Nullable<System.DateTime> DATEOFBIRTH { get; set; }
        public Nullable<double> WEIGHT { get; set; }
        public Nullable<short> SHOESIZEID { get; set; }
        public string GENDER { get; set; }
        public string NOTE { get; set; }
        public Nullable<System.DateTime> CREATEDDATE { get; set; }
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
        /// FULLNAME, CITYPOSTALCODE, STATECOUNTRY, FULLADDRESS and CONTACTS are set on their own
        /// and are not rebuilt from the part fields, so editing LINE1 or CITY leaves them as they
        /// were.
        /// </summary>
        public string FULLNAME { get; set; }
        public string CITYPOSTALCODE { get; set; }
        public string STATECOUNTRY { get; set; }
        public string FULLADDRESS { get; set; }
        public string CONTACTS { get; set; }
        public Nullable<double> USSIZES { get; set; }
        public Nullable<double> EURSIZES { get; set; }
        public Nullable<double> UKSIZES { get; set; }
        public Nullable<double> AUSSIZES { get; set; }
        public string SHOESIZEGENDER { get; set; }
        public Nullable<System.DateTime> LASTSCANNEDDATE { get; set; }
        public string INSURANCE { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }

    }
}
