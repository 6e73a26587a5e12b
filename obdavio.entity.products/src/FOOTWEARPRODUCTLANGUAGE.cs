/*
 * Holds text for one FOOTWEARPRODUCTID in one LANG, using the same descriptive string names found
 * on FOOTWEARPRODUCT but without the numeric codes or identifiers those strings describe.
 */
using System;

namespace obdavio.entity.products
{
    public class FOOTWEARPRODUCTLANGUAGE
    {
        public string FOOTWEARPRODUCTLANGUAGEID { get; set; }
        public string FOOTWEARPRODUCTID { get; set; }
        public string LANG { get; set; }
        /// <summary>
        /// CREATEDDATE and ISACTIVE are non-nullable, so an instance that was never assigned
        /// reports DateTime.MinValue and 0, and an ISACTIVE of 0 cannot be told apart from unset.
        /// </summary>
        public DateTime CREATEDDATE { get; set; }
        public short ISACTIVE { get; set; }
        public string WEBPRODUCTNAME { get; set; }
        public string WEBPRODUCTBRANDIDNAME { get; set; }
        public string PRODUCTMODELIDNAME { get; set; }
        public string ORTHOTICTYPEDESC { get; set; }
        public string FOOTWEARCATEGORYDESC { get; set; }
        public string PRODUCTGENDERDESC { get; set; }
        public string COLORNAMEDESC { get; set; }
        public string WIDTHNAMEDESC { get; set; }
        public string SIZEDESC { get; set; }
        public string SIZETYPEDESC { get; set; }
        public string PRODUCTDESC { get; set; }
        public string CRSCOLORDESC { get; set; }
        public string FEATURES { get; set; }
    }
}
