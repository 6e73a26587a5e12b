/*
 * Holds the name, description and four image sizes of one ORTHOTICTOPCOVERID, with each image
 * stored as a path and as a byte array, plus a TCSVISIBLE string.
 */
namespace obdavio.entity.products
{
    public class ORTHOTICTOPCOVER
    {
        public string ORTHOTICTOPCOVERID { get; set; }
        public string TOPCOVERNAME { get; set; }
        public string TOPCOVERDESCRIPTION { get; set; }
        public string THUMBNAILIMAGEPATH { get; set; }
        public string DETAILIMAGEPATH { get; set; }
        public string LARGEIMAGEPATH { get; set; }
        public string SMALLTHUMBNAILIMAGEPATH { get; set; }
        /// <summary>
        /// These byte arrays are set independently of the paths above, so either may be null while
        /// the other is filled.
        /// </summary>
        public byte[] THUMBNAILIMAGE { get; set; }
        public byte[] DETAILIMAGE { get; set; }
        public byte[] LARGEIMAGE { get; set; }
        public byte[] SMALLTHUMBNAILIMAGE { get; set; }
        public string TCSVISIBLE { get; set; }
    }
}
