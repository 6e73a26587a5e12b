/*
 * Pairs each of four image variants (thumbnail, detail, large and small thumbnail) with both a
 * path string and a byte array; the class does nothing to keep the two in step.
 */
namespace obdavio.entity.products
{
    public partial class TORSALIAPRODUCTIMAGE
    {
        public string TORSALIACOLORID { get; set; }
        public string THUMBNAILIMAGEPATH { get; set; }
        public string DETAILIMAGEPATH { get; set; }
        public string LARGEIMAGEPATH { get; set; }
        public string SMALLTHUMBNAILIMAGEPATH { get; set; }
        public byte[] THUMBNAILIMAGE { get; set; }
        public byte[] DETAILIMAGE { get; set; }
        public byte[] LARGEIMAGE { get; set; }
        public byte[] SMALLTHUMBNAILIMAGE { get; set; }
    }
}
