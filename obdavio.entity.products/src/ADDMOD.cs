/*
 * Groups text, four image paths, four byte arrays and several nullable numeric codes under one
 * string ADDMODID, with no logic binding any of them together.
 */
using System;

namespace obdavio.entity.products
{
    public class ADDMOD
    {
        public string ADDMODID { get; set; }
        public string ADDMODNAME { get; set; }
        /// <summary>
        /// Each ...IMAGEPATH string and its like-named byte[] below are assigned separately, so a
        /// path can be filled while its bytes are null, or the reverse.
        /// </summary>
        public string THUMBNAILIMAGEPATH { get; set; }
        public string SMALLTHUMBNAILIMAGEPATH { get; set; }
        public string DETAILIMAGEPATH { get; set; }
        public string LARGEIMAGEPATH { get; set; }
        public string DESCRIPTION { get; set; }
        public string FORUSEDESC { get; set; }
        public string LABRECOMMENDATION { get; set; }
        public string CONTRAINDICATION { get; set; }
        /// <summary>
        /// The numeric fields are Nullable, so an unset value reads null, not 0, and callers must
        /// check HasValue before using it.
        /// </summary>
        public Nullable<short> ADDMODTYPE { get; set; }
        public Nullable<int> FOOTAREA { get; set; }
        public string FOOTAREADESC { get; set; }
        public string IMPORTANCELEVEL { get; set; }
        public byte[] THUMBNAILIMAGE { get; set; }
        public byte[] SMALLTHUMBNAILIMAGE { get; set; }
        public byte[] DETAILIMAGE { get; set; }
        public byte[] LARGEIMAGE { get; set; }
        public string TCSVISIBLE { get; set; }
        public Nullable<int> ADDSMODSSTATUS { get; set; }
        public Nullable<int> BILATDEFAULTON { get; set; }
    }
}
