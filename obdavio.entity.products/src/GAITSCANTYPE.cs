/*
 * Pairs an int id and NAME with an int BITMASK, and does not combine or test masks itself.
 */
namespace obdavio.entity.products
{
    public class GAITSCANTYPE
    {
        public int GAITSCANTYPEID { get; set; }
        public string NAME { get; set; }
        public int BITMASK { get; set; }
    }
}
