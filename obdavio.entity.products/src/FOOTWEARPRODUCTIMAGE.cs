/*
 * Keyed by WEBPRODUCTCOLORID, the same key name FOOTWEARPRODUCT carries, holds four image paths
 * and four byte arrays that are assigned independently.
 */
namespace obdavio.entity.products
{
    public class FOOTWEARPRODUCTIMAGE
    {
        public string WEBPRODUCTCOLORID { get; set; }
        public string THUMBNAILIMAGE1PATH { get; set; }
        public string THUMBNAILIMAGE2PATH { get; set; }
        public string DETAILIMAGEPATH { get; set; }
        public string LARGEIMAGEPATH { get; set; }
        public byte[] THUMBNAILIMAGE1 { get; set; }
        public byte[] THUMBNAILIMAGE2 { get; set; }
        public byte[] DETAILIMAGE { get; set; }
        public byte[] LARGEIMAGE { get; set; }
    }
}
