/*
 * Holds an int STATUSID with STATUS, FILTERDISPLAY and FLAG strings, and has no logic.
 */
namespace obdavio.entity.products
{
    public class ORDERSTATU
    {
        public int STATUSID { get; set; }
        public string STATUS { get; set; }
        public string FILTERDISPLAY { get; set; }
        public string FLAG { get; set; }
    }
}
