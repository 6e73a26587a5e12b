/*
 * Holds one flatbed scan with its patient, doctor, address, shoe-size, pain, callus and
 * detected-size details as a flat set of public get/set auto-properties. The class adds no
 * behaviour, so values are exactly what was assigned. Properties left unassigned read as null,
 * because every value-type member is Nullable and the rest are strings or byte arrays.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;

namespace obdavio.entity.products
{
    /// <summary>
    /// Matches SPFLATBEDSELECTALL_Result member for member, but the compiler treats the two as
    /// unrelated types, so code written for one cannot take the other without copying.
    /// </summary>
    public class SPFLATBEDSELECTONE_Result
    {
        public string SCANID { get; set; }
        public string DOCTORID { get; set; }
        public string PATIENTID { get; set; }
        public string LEFTIMAGEID { get; set; }
        public string RIGHTIMAGEID { get; set; }
        public string LEFTLANDMARKS { get; set; }
        public string RIGHTLANDMARKS { get; set; }
        public string LEFTMODIFIEDLANDMARKS { get; set; }
        public string RIGHTMODIFIEDLANDMARKS { get; set; }
        /// <summary>
        /// Unset dates are null, not DateTime.MinValue, so use HasValue or GetValueOrDefault before
        /// formatting or comparing them.
        /// </summary>
        public Nullable<System.DateTime> LASTLANDMARKSMODIFIEDDATE { get; set; }
        public Nullable<System.DateTime> CREATEDDATE { get; set; }
        /// <summary>
        /// DELETIONCODE keeps null apart from 0, so a check such as DELETIONCODE != 0 is also true
        /// for a null value.
        /// </summary>
        public Nullable<short> DELETIONCODE { get; set; }
        /// <summary>
        /// Both image arrays are held by reference, so a caller that needs an independent copy must
        /// clone the array.
        /// </summary>
        public byte[] LEFTIMAGESCAN { get; set; }
        public byte[] RIGHTIMAGESCAN { get; set; }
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
        public string DOCTORSALUTATION { get; set; }
        public string DOCTORFIRSTNAME { get; set; }
        public string DOCTORLASTNAME { get; set; }
        public string DOCTORGENDER { get; set; }
        public Nullable<System.DateTime> DOCTORCREATEDDATE { get; set; }
        public string PROFESSION { get; set; }
        /// <summary>
        /// Doctor address lines carry a DOCTOR prefix, while the patient address lines above are
        /// the unprefixed LINE1 to LINE3.
        /// </summary>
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
        public string PATIENTFULLNAME { get; set; }
        public string DOCTORFULLNAME { get; set; }
        public string LEFTPAIN { get; set; }
        public string RIGHTPAIN { get; set; }
        public string LEFTCALLUS { get; set; }
        public string RIGHTCALLUS { get; set; }
        /// <summary>
        /// AGE is a stored number beside DOB, not computed from it, so the two can disagree if only
        /// one is set.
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
        /// Detected sizes are strings, unlike the double-valued sizes above, so any comparison
        /// between the two needs a parse in the caller.
        /// </summary>
        public string DETECTEDUSSIZE { get; set; }
        public string DETECTEDUKSIZE { get; set; }
        public string DETECTEDEUROSIZE { get; set; }
        public string DETECTEDAUSSIZE { get; set; }
        public string DETECTEDFOOTWIDTHTYPE { get; set; }
    }
}
