/*
 * Pairs an int identifier with a string VALUE and carries EXAMINATIONCATEGORYID, the same key name
 * that EXAMINATIONCATEGORy uses.
 */
namespace obdavio.entity.products
{
    public class EXAMINATIONSUBCATEGORy
    {
        public int EXAMINATIONSUBCATEGORYID { get; set; }
        public int EXAMINATIONCATEGORYID { get; set; }
        public string VALUE { get; set; }
    }
}
