/*
 * Carries a patient record as public get/set properties with no logic of its own. It covers
 * identity strings, personal details, address and contact text, more text fields, four shoe size
 * values and audit dates. Every value type is wrapped in Nullable, so an absent value reads as
 * null rather than zero or DateTime.MinValue, and strings start as null. The class is partial, so
 * other declarations of it can add members.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPPATIENTSELECTONE_Result
    {
        public string PATIENTID { get; set; }
        public string DOCTORID { get; set; }
        public string SALUTATION { get; set; }
        public string FIRSTNAME { get; set; }
        public string LASTNAME { get; set; }
        /// <summary>
        /// Reading .Value on a null date throws InvalidOperationException, so check HasValue or use
        /// GetValueOrDefault before doing date arithmetic.
        /// </summary>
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
