/*
 * Holds text for one TOPCOVERLENGTHID, ADDMODID and ADDMODDETAILID combination in one LANG,
 * repeating the string fields of ORTHOTICADDMOD without its numeric codes.
 */
using System;

namespace obdavio.entity.products
{
    public class ORTHOTICADDMODLANGUAGE
    {
        public string ORTHOTICADDMODLANGUAGEID { get; set; }
        public string TOPCOVERLENGTHID { get; set; }
        public string ADDMODID { get; set; }
        public string ADDMODDETAILID { get; set; }
        public string LANG { get; set; }
        /// <summary>
        /// CREATEDDATE and ISACTIVE are non-nullable and default to DateTime.MinValue and 0.
        /// </summary>
        public DateTime CREATEDDATE { get; set; }
        public short ISACTIVE { get; set; }
        public string DEFAULTTYPEDESC { get; set; }
        public string COMMENT { get; set; }
        public string VALUE { get; set; }
        public string CATEGORYDESC { get; set; }
        public string VALUETYPEDESC { get; set; }
    }
}
