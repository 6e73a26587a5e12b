/*
 * Holds copies, for one language, of the descriptive text that OTHERPRODUCT carries. Each copy is
 * keyed by PRODUCTID and LANG, and the class has no logic.
 */
namespace obdavio.entity.products
{
    public partial class OTHERPRODUCTLANGUAGE
    {
        public string OTHERPRODUCTLANGUAGEID { get; set; }
        public string PRODUCTID { get; set; }
        public string LANG { get; set; }
        /// <summary>
        /// CREATEDDATE and ISACTIVE are non-nullable, so when they are unset they read as
        /// DateTime.MinValue and 0.
        /// </summary>
        public System.DateTime CREATEDDATE { get; set; }
        public short ISACTIVE { get; set; }
        public string OTHERPRODUCTDESCRIPTION { get; set; }
        public string CATEGORYDESC { get; set; }
        public string SIZEDESC { get; set; }
        public string COLORNAMEDESC { get; set; }
        public string WIDTHNAMEDESC { get; set; }
        public string PRODUCTDESC { get; set; }
    }
}
