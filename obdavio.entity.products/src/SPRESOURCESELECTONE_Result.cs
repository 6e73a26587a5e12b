/*
 * Holds every field of SPRESOURCESELECTALL_Result plus a DATA byte array, again as plain settable
 * properties with no logic.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPRESOURCESELECTONE_Result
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
        /// DATA starts as null. Like the thumbnail arrays it is held by reference, so an array
        /// assigned here is not copied, and later changes to it show through every holder.
        /// </summary>
        public byte[] DATA { get; set; }
        public byte[] THUMBNAIL { get; set; }
        public byte[] THUMBNAILROLLOVER { get; set; }
        public string TYPE { get; set; }
        public Nullable<System.DateTime> CREATEDON { get; set; }
        public Nullable<short> TCSVISIBLE { get; set; }
        public Nullable<int> RESOURCECATEGORYID { get; set; }
    }
}
