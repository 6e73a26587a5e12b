namespace obdavio.entity.products
{
    using System;
    
    public partial class TORSALIAPRODUCTLANGUAGE
    {
        public string TORSALIAPRODUCTLANGUAGEID { get; set; }
        public string PRODUCTID { get; set; }
        /// <summary>
        /// One row per product and language; these texts shadow the same-named fields on
        /// TORSALIAPRODUCT.
        /// </summary>
        public string LANG { get; set; }
        public System.DateTime CREATEDDATE { get; set; }
        /// <summary>
        /// A short flag, not bool.
        /// </summary>
        public short ISACTIVE { get; set; }
        public string WEBPRODUCT { get; set; }
        public string TORSALIADESCRIPTION { get; set; }
        public string PRODUCTGENDERDESC { get; set; }
        public string SUPPORTNAMEDESC { get; set; }
        public string COLORNAMEDESC { get; set; }
        public string PRODUCTDESC { get; set; }
    }
}
