/*
 * Holds one scan record row: scan and owner ids, a short? scan type, creation and review dates, an
 * int? review state, a deletion code and TDATE, each of which may be null.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPORDERSCANSELECTALL_Result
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
