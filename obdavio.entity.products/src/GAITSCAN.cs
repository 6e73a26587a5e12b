/*
 * Holds one record keyed by SCANID with doctor and patient references, LEFT, RIGHT, STATIC and
 * POSTURAL strings, per-side pain and callus text, and timestamps.
 */
using System;

namespace obdavio.entity.products
{
    public class GAITSCAN
    {
        public string SCANID { get; set; }
        public string DOCTORID { get; set; }
        public string PATIENTID { get; set; }
        public string LEFT { get; set; }
        public string RIGHT { get; set; }
        public string STATIC { get; set; }
        public string POSTURAL { get; set; }
        public Nullable<DateTime> CREATEDDATE { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        public string LEFTPAIN { get; set; }
        public string RIGHTPAIN { get; set; }
        public string LEFTCALLUS { get; set; }
        public string RIGHTCALLUS { get; set; }
        public Nullable<DateTime> TDATE { get; set; }
        /// <summary>
        /// ISREPORTUPGRADED is a non-nullable short, unlike DELETIONCODE, so an unassigned instance
        /// reads 0 rather than null.
        /// </summary>
        public short ISREPORTUPGRADED { get; set; }
    }
}
