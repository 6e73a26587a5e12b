/*
 * Holds a flatbed scan together with its patient, doctor, address, shoe-size, pain, callus and
 * detected-size values as one flat object of public get/set auto-properties with no logic. Nothing
 * is computed or validated, so a reader sees exactly what was stored. Reference properties start
 * as null and each value-type property is Nullable, so an unset value and a stored zero stay
 * distinguishable.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;

namespace obdavio.entity.products
{
    /// <summary>
    /// Has the same property names and types as SPFLATBEDSELECTONE_Result but is a separate type,
    /// so turning one into the other needs a property-by-property copy.
    /// </summary>
    public class SPFLATBEDSELECTALL_Result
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
        /// Read Value on these dates only after HasValue is true, because Value on an empty
        /// DateTime? throws InvalidOperationException.
        /// </summary>
        public Nullable<System.DateTime> LASTLANDMARKSMODIFIEDDATE { get; set; }
        public Nullable<System.DateTime> CREATEDDATE { get; set; }
        /// <summary>
        /// A null DELETIONCODE is not 0: the lifted test DELETIONCODE == 0 gives false when it is
        /// null.
        /// </summary>
        public Nullable<short> DELETIONCODE { get; set; }
        /// <summary>
        /// The getter returns the stored array reference itself, so editing its bytes changes this
        /// object's image data.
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
        /// <summary>
        /// Doctor fields use a DOCTOR prefix where the patient fields above use the bare name, for
        /// example DOCTORGENDER beside GENDER, while PROFESSION has no prefix.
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

        public string PATIENTFULLNAME { get; set; }

        public string DOCTORFULLNAME { get; set; }

        public string LEFTPAIN { get; set; }

        public string RIGHTPAIN { get; set; }

        public string LEFTCALLUS { get; set; }

        public string RIGHTCALLUS { get; set; }

        /// <summary>
        /// AGE and DOB are separate properties and nothing here keeps them consistent, so a caller
        /// that changes one must update the other.
        /// </summary>
        public Nullable<int> AGE { get; set; }

        /// <summary>
        /// These sizes are doubles, while the DETECTED size values below are strings, so comparing
        /// the two needs an explicit conversion by the caller.
        /// </summary>
        public Nullable<double> USSIZES { get; set; }

        public Nullable<double> EURSIZES { get; set; }
        public Nullable<double> UKSIZES { get; set; }

        public Nullable<double> AUSSIZES { get; set; }

        public string SHOESIZEGENDER { get; set; }

        public string INSURANCE { get; set; }

        public Nullable<System.DateTime> LASTSCANNEDDATE { get; set; }

        public string DETECTEDUSSIZE { get; set; }

        public string DETECTEDUKSIZE { get; set; }

        public string DETECTEDEUROSIZE { get; set; }

        public string DETECTEDAUSSIZE { get; set; }

        public string DETECTEDFOOTWIDTHTYPE { get; set; }
    }
}
