/*
 * Holds a brand name, a logo path and color, and two logo byte arrays, identified by both a string
 * FOOTWEARBRANDID and an int ID.
 */
namespace obdavio.entity.products
{
    public class FOOTWEARBRANDLOGOIMAGE
    {
        public string FOOTWEARBRANDID { get; set; }
        public string BRANDNAME { get; set; }
        public string BRANDLOGOPATH { get; set; }
        public string BRANDLOGOCOLOR { get; set; }
        public byte[] BRANDLOGOIMAGE { get; set; }
        public byte[] BRANDLOGOCOLORIMAGE { get; set; }
        public int ID { get; set; }
    }
}
