/*
 * Pairs an int GAITANALYSISREPORTID with a DESCRIPTION string and has no behaviour.
 */
namespace obdavio.entity.products
{
    public class GAITREPORTANALYSI
    {
        public int GAITANALYSISREPORTID { get; set; }
        public string DESCRIPTION { get; set; }
    }
}
