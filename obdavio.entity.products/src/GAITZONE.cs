/*
 * Pairs an int ID with a ZONE string and has no behaviour.
 */
namespace obdavio.entity.products
{
    public class GAITZONE
    {
        public int ID { get; set; }
        public string ZONE { get; set; }
    }
}
