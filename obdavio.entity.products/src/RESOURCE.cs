/*
 * Holds one resource record. It has descriptive strings, byte arrays for the content and two
 * thumbnails, and a nullable category link. No member computes anything.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class RESOURCE
    {
        public string RESOURCEID { get; set; }
        public string RESOURCENAME { get; set; }
        /// <summary>
        /// RESOURCESIZE and LENGTH are strings that are separate from the numeric SIZE below, and
        /// nothing keeps them consistent.
        /// </summary>
        public string RESOURCESIZE { get; set; }
        public string LENGTH { get; set; }
        public string NAME { get; set; }
        public string RESOURCECATEGORY { get; set; }
        public string IMAGENAME { get; set; }
        public string SCANNER { get; set; }
        public Nullable<long> SIZE { get; set; }
        public byte[] DATA { get; set; }
        public byte[] THUMBNAIL { get; set; }
        public byte[] THUMBNAILROLLOVER { get; set; }
        public string TYPE { get; set; }
        public Nullable<System.DateTime> CREATEDON { get; set; }
        public Nullable<short> TCSVISIBLE { get; set; }
        /// <summary>
        /// This is a nullable int, while RESOURCECATEGORy.RESOURCECATEGORYID is a plain int, so a
        /// lookup must handle null before it matches.
        /// </summary>
        public Nullable<int> RESOURCECATEGORYID { get; set; }
    }
}
