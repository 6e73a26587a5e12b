/*
 * Holds text for one ADDMODID in one LANG, repeating the text property names of ADDMOD, plus a
 * creation stamp and an active flag.
 */
using System;

namespace obdavio.entity.products
{
    public class ADDMODLANGUAGE
    {
        public string ADDMODLANGUAGEID { get; set; }
        public string ADDMODID { get; set; }
        public string LANG { get; set; }
        /// <summary>
        /// CREATEDDATE and ISACTIVE are non-nullable, so an unassigned instance reports
        /// DateTime.MinValue and 0 rather than null.
        /// </summary>
        public DateTime CREATEDDATE { get; set; }
        public short ISACTIVE { get; set; }
        public string ADDMODNAME { get; set; }
        public string DESCRIPTION { get; set; }
        public string FORUSEDESC { get; set; }
        public string LABRECOMMENDATION { get; set; }
        public string CONTRAINDICATION { get; set; }
    }
}
