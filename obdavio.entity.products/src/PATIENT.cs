/*
 * Holds one patient record as settable properties with no validation. PATIENTID and DOCTORID are
 * plain strings, so nothing here ensures that the doctor they point to exists.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class PATIENT
    {
        public string PATIENTID { get; set; }
        public string DOCTORID { get; set; }
        public string SALUTATION { get; set; }
        public string FIRSTNAME { get; set; }
        public string LASTNAME { get; set; }
        /// <summary>
        /// DOB, WEIGHT and the other date fields are nullable, so an unknown value reads as null
        /// rather than as a default.
        /// </summary>
        public Nullable<System.DateTime> DOB { get; set; }
        public Nullable<double> WEIGHT { get; set; }
        /// <summary>
        /// This is a short, matching SHOESIZE.ID, which is also a short.
        /// </summary>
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
        public Nullable<System.DateTime> LASTSCANNEDDATE { get; set; }
        public string INSURANCE { get; set; }
        public Nullable<System.DateTime> TDATE { get; set; }
        /// <summary>
        /// This is nullable, so a record with no value reads as null, not 0, and a filter that
        /// compares against 0 will not match it.
        /// </summary>
        public Nullable<short> DELETIONCODE { get; set; }
    }
}
