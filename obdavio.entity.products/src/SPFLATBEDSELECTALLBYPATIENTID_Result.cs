/*
 * Carries one scan flattened together with its patient, a doctor, shoe-size values and detected
 * sizes, so a single object holds data that PATIENT, SHOESIZE and other records hold separately.
 * Nothing here links back to those classes or keeps the copies consistent, so editing a field
 * changes only this object.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPFLATBEDSELECTALLBYPATIENTID_Result
    {
        public string SCANID { get; set; }
        public string DOCTORID { get; set; }
        public string PATIENTID { get; set; }
        public string LEFTIMAGEID { get; set; }
        public string RIGHTIMAGEID { get; set; }
        /// <summary>
        /// The landmark strings, plain and modified for each side, are kept as raw text, and
        /// nothing here parses or compares them.
        /// </summary>
        public string LEFTLANDMARKS { get; set; }
        public string RIGHTLANDMARKS { get; set; }
        public string LEFTMODIFIEDLANDMARKS { get; set; }
        public string RIGHTMODIFIEDLANDMARKS { get; set; }
        public Nullable<System.DateTime> LASTLANDMARKSMODIFIEDDATE { get; set; }
        /// <summary>
        /// CREATEDDATE, PATIENTCREATEDDATE and DOCTORCREATEDDATE are three separate dates, so keep
        /// them apart when mapping.
        /// </summary>
        public Nullable<System.DateTime> CREATEDDATE { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        /// <summary>
        /// These hold the scan bytes for each side, and either may be null.
        /// </summary>
        public byte[] LEFTIMAGESCAN { get; set; }
        public byte[] RIGHTIMAGESCAN { get; set; }
        /// <summary>
        /// The patient fields start here, named as in PATIENT, with PATIENTCREATEDDATE standing in
        /// for that class's CREATEDDATE.
        /// </summary>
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
        public string USERNAME { get; set; }
        public string PASSWORD { get; set; }
        /// <summary>
        /// The DOCTOR prefix keeps these fields apart from the patient's fields with the same
        /// names, such as SALUTATION and LINE1, within this one flat class.
        /// </summary>
        public string DOCTORSALUTATION { get; set; }
        public string DOCTORFIRSTNAME { get; set; }
        public string DOCTORLASTNAME { get; set; }
        public string DOCTORGENDER { get; set; }
        public Nullable<System.DateTime> DOCTORCREATEDDATE { get; set; }
        public string PROFESSION { get; set; }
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
        public string DOCTORCLINIC { get; set; }
        /// <summary>
        /// The full names are separate strings, and nothing here builds them from the first-name
        /// and last-name fields.
        /// </summary>
        public string PATIENTFULLNAME { get; set; }
        public string DOCTORFULLNAME { get; set; }
        public string LEFTPAIN { get; set; }
        public string RIGHTPAIN { get; set; }
        public string LEFTCALLUS { get; set; }
        public string RIGHTCALLUS { get; set; }
        /// <summary>
        /// AGE is stored independently of DOB, and nothing here derives one from the other.
        /// </summary>
        public Nullable<int> AGE { get; set; }
        /// <summary>
        /// These numeric sizes match SHOESIZE's columns, with SHOESIZEGENDER standing in for its
        /// GENDER.
        /// </summary>
        public Nullable<double> USSIZES { get; set; }
        public Nullable<double> EURSIZES { get; set; }
        public Nullable<double> UKSIZES { get; set; }
        public Nullable<double> AUSSIZES { get; set; }
        public string SHOESIZEGENDER { get; set; }
        public string INSURANCE { get; set; }
        public Nullable<System.DateTime> LASTSCANNEDDATE { get; set; }
        /// <summary>
        /// The detected sizes are strings, unlike the nullable doubles above, so comparing the two
        /// kinds needs parsing first.
        /// </summary>
        public string DETECTEDUSSIZE { get; set; }
        public string DETECTEDUKSIZE { get; set; }
        public string DETECTEDEUROSIZE { get; set; }
        public string DETECTEDAUSSIZE { get; set; }
        public string DETECTEDFOOTWIDTHTYPE { get; set; }
    }
}
