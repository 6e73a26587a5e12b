/*
 * Keyed by ORTHOTICIMAGEID, holds four sizes of image, each as a path string and a byte array,
 * with nothing keeping a path and its bytes in step.
 */
namespace obdavio.entity.products
{
    public class ORTHOTICPRODUCTIMAGE
    {
        public string ORTHOTICIMAGEID { get; set; }
        public string SMALLTHUMBNAILIMAGEPATH { get; set; }
        public string THUMBNAILIMAGEPATH { get; set; }
        public string DETAILIMAGEPATH { get; set; }
        public string LARGEIMAGEPATH { get; set; }
        public byte[] SMALLTHUMBNAILIMAGE { get; set; }
        public byte[] THUMBNAILIMAGE { get; set; }
        public byte[] DETAILIMAGE { get; set; }
        public byte[] LARGEIMAGE { get; set; }
    }
}
