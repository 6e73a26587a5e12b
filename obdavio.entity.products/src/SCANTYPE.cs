/*
 * Pairs an integer ID with a DESCRIPTION string and a STATUS string, and has no logic.
 */
namespace obdavio.entity.products
{
    public partial class SCANTYPE
    {
        public int ID { get; set; }
        public string DESCRIPTION { get; set; }
        public string STATUS { get; set; }
    }
}
