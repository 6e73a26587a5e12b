/*
 * Links a scan to a doctor and a patient through string identifiers, and records its type, review
 * state and dates. Every field that is not a string is nullable.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SCAN
    {
        public string ID { get; set; }
        /// <summary>
        /// ID and SCANID are separate strings, and nothing here ties one to the other.
        /// </summary>
        public string SCANID { get; set; }
        public string DOCTORID { get; set; }
        public string PATIENTID { get; set; }
        /// <summary>
        /// This is a short here, while SCANTYPE.ID is an int.
        /// </summary>
        public Nullable<short> SCANTYPEID { get; set; }
        public Nullable<System.DateTime> CREATEDDATE { get; set; }
        public Nullable<System.DateTime> REVIEWDATE { get; set; }
        public Nullable<int> REVIEWSTATE { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        public Nullable<System.DateTime> TDATE { get; set; }
    }
}
