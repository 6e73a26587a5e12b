/*
 * Holds one scan as settable properties: string ids for the record, scan, doctor and patient, a
 * nullable scan type and review state, creation and review dates, a deletion code and TDATE.
 */
using System;

namespace LicenseManager.DAL
{
    public class SCAN
    {
        public string ID { get; set; }

        public string SCANID { get; set; }

        public string DOCTORID { get; set; }

        public string PATIENTID { get; set; }

        public Nullable<short> SCANTYPEID { get; set; }

        public Nullable<System.DateTime> CREATEDDATE { get; set; }

        public Nullable<System.DateTime> REVIEWDATE { get; set; }

        public Nullable<int> REVIEWSTATE { get; set; }

        public Nullable<short> DELETIONCODE { get; set; }

        public Nullable<System.DateTime> TDATE { get; set; }
    }
}
