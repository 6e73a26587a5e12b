/*
 * Holds the same members as SPFLATBEDIMAGESELECTALL_Result: a scan's doctor and patient IDs, plus
 * left and right image IDs with byte arrays that may be null.
 */
namespace obdavio.entity.products
{
    public partial class SPFLATBEDIMAGESELECTONE_Result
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
