/*
 * Carries a scan's doctor and patient identifiers, plus the left and right image IDs and their
 * bytes, either of which may be null. It has the same members as SPFLATBEDIMAGESELECTONE_Result.
 */
namespace obdavio.entity.products
{
    public partial class SPFLATBEDIMAGESELECTALL_Result
    {
        public string SCANID { get; set; }
        public string DOCTORID { get; set; }
        public string PATIENTID { get; set; }
        public string LEFTIMAGEID { get; set; }
        public string RIGHTIMAGEID { get; set; }
        public byte[] LEFTIMAGE { get; set; }
        public byte[] RIGHTIMAGE { get; set; }
    }
}
