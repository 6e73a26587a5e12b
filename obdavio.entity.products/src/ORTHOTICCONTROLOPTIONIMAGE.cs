/*
 * Holds a thickness name and id, a description, and one thumbnail stored both as a path and as
 * bytes, under an int ID.
 */
namespace obdavio.entity.products
{
    public class ORTHOTICCONTROLOPTIONIMAGE
    {
        public int ID { get; set; }
        public string THICKNESSNAME { get; set; }
        public string THUMBNAILIMAGEPATH { get; set; }
        public byte[] THUMBNAILIMAGE { get; set; }
        public string CONTROLOPTIONDESCRIPTION { get; set; }
        public string THICKNESSID { get; set; }
    }
}
