/*
 * Holds the name, size, content and thumbnails of a resource for one language, keyed by
 * RESOURCESID and LANG.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class RESOURCESLANGUAGE
    {
        public string RESOURCESLANGUAGEID { get; set; }
        public string RESOURCESID { get; set; }
        public string LANG { get; set; }
        /// <summary>
        /// These two are non-nullable, so when unset they read as DateTime.MinValue and 0.
        /// </summary>
        public System.DateTime CREATEDDATE { get; set; }
        public short ISACTIVE { get; set; }
        public string RESOURCENAME { get; set; }
        public Nullable<long> SIZE { get; set; }
        public byte[] DATA { get; set; }
        public byte[] THUMBNAIL { get; set; }
        public byte[] THUMBNAILROLLOVER { get; set; }
    }
}
