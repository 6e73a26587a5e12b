/*
 * Holds one record keyed by SCANID: string references to DOCTORID, PATIENTID and a left and right
 * image, per-side landmark, pain and callus text, and detected sizes in four systems, with no
 * logic among them.
 */
using System;

namespace obdavio.entity.products
{
    public class FLATBED
    {
        public string SCANID { get; set; }
        public string DOCTORID { get; set; }
        public string PATIENTID { get; set; }
        public string LEFTIMAGEID { get; set; }
        public string RIGHTIMAGEID { get; set; }
        public Nullable<DateTime> CREATEDDATE { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        /// <summary>
        /// Original and modified landmarks are kept as separate strings, so setting a MODIFIED
        /// value leaves the original untouched, and LASTLANDMARKSMODIFIEDDATE is not updated
        /// automatically.
        /// </summary>
        public string LEFTLANDMARKS { get; set; }
        public string RIGHTLANDMARKS { get; set; }
        public string RIGHTMODIFIEDLANDMARKS { get; set; }
        public string LEFTMODIFIEDLANDMARKS { get; set; }
        public Nullable<DateTime> LASTLANDMARKSMODIFIEDDATE { get; set; }
        public string LEFTPAIN { get; set; }
        public string RIGHTPAIN { get; set; }
        public string LEFTCALLUS { get; set; }
        public string RIGHTCALLUS { get; set; }
        /// <summary>
        /// The four DETECTED...SIZE values are independent strings; the class neither converts
        /// between them nor keeps them in agreement.
        /// </summary>
        public string DETECTEDUSSIZE { get; set; }
        public string DETECTEDUKSIZE { get; set; }
        public string DETECTEDEUROSIZE { get; set; }
        public string DETECTEDAUSSIZE { get; set; }
        public string DETECTEDFOOTWIDTHTYPE { get; set; }
        public Nullable<DateTime> TDATE { get; set; }
    }
}
