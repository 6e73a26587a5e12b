/*
 * Describes a resource with text fields, a nullable long SIZE, two thumbnail byte arrays, a
 * creation date, a short TCSVISIBLE and an int category ID, all as plain settable properties.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPRESOURCESELECTALL_Result
    {
        public string RESOURCEID { get; set; }
        public string RESOURCENAME { get; set; }
        public string RESOURCESIZE { get; set; }
        public string LENGTH { get; set; }
        public string NAME { get; set; }
        public string RESOURCECATEGORY { get; set; }
        public string IMAGENAME { get; set; }
        public string SCANNER { get; set; }
        public Nullable<long> SIZE { get; set; }
        /// <summary>
        /// The getter hands back the stored array itself, so a caller that edits it changes this
        /// object's data. Either array may be null.
        /// </summary>
        public byte[] THUMBNAIL { get; set; }
        public byte[] THUMBNAILROLLOVER { get; set; }
        public string TYPE { get; set; }
        public Nullable<System.DateTime> CREATEDON { get; set; }
        public Nullable<short> TCSVISIBLE { get; set; }
        public Nullable<int> RESOURCECATEGORYID { get; set; }
    }
}
