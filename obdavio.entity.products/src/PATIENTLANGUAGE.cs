/*
 * Holds a SALUTATION for one patient in one language, keyed by PATIENTID and LANG. An unset
 * CREATEDDATE reads as DateTime.MinValue and an unset ISACTIVE reads as 0.
 */
namespace obdavio.entity.products
{
    public partial class PATIENTLANGUAGE
    {
        public string PATIENTLANGUAGEID { get; set; }
        public string PATIENTID { get; set; }
        public string LANG { get; set; }
        public System.DateTime CREATEDDATE { get; set; }
        public short ISACTIVE { get; set; }
        public string SALUTATION { get; set; }
    }
}
