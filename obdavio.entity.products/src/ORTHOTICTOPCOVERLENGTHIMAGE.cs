/*
 * Holds ten images for one TOPCOVERLENGTHID: plain, SIDE and TOP variants at thumbnail, detail and
 * large size, plus a TINY image, each stored as a path and as a byte array.
 */
namespace obdavio.entity.products
{
    public class ORTHOTICTOPCOVERLENGTHIMAGE
    {
        public string TOPCOVERLENGTHID { get; set; }
        public string THUMBNAILSIDEIMAGEPATH { get; set; }
        public string THUMBNAILTOPIMAGEPATH { get; set; }
        public string THUMBNAILIMAGEPATH { get; set; }
        public string DETAILIMAGEPATH { get; set; }
        public string DETAILSIDEIMAGEPATH { get; set; }
        public string DETAILTOPIMAGEPATH { get; set; }
        public string LARGEIMAGEPATH { get; set; }
        public string LARGESIDEIMAGEPATH { get; set; }
        public string LARGETOPIMAGEPATH { get; set; }
        public string TINYIMAGEPATH { get; set; }
        /// <summary>
        /// Each byte[] matches a ...PATH above by name only; they are assigned separately, so a
        /// path can be present while its bytes are null, or the reverse, and no field records which
        /// of the two is current.
        /// </summary>
        public byte[] THUMBNAILSIDEIMAGE { get; set; }
        public byte[] THUMBNAILTOPIMAGE { get; set; }
        public byte[] THUMBNAILIMAGE { get; set; }
        public byte[] DETAILIMAGE { get; set; }
        public byte[] DETAILSIDEIMAGE { get; set; }
        public byte[] DETAILTOPIMAGE { get; set; }
        public byte[] LARGEIMAGE { get; set; }
        public byte[] LARGESIDEIMAGE { get; set; }
        public byte[] LARGETOPIMAGE { get; set; }
        public byte[] TINYIMAGE { get; set; }
    }
}
