/*
 * Holds TOPCOVERNAME and TOPCOVERDESCRIPTION for one ORTHOTICTOPCOVERID in one LANG, with
 * non-nullable CREATEDDATE and ISACTIVE that default to DateTime.MinValue and 0.
 */
using System;

namespace obdavio.entity.products
{
    public class ORTHOTICTOPCOVERLANGUAGE
    {
        public string ORTHOTICTOPCOVERLANGUAGEID { get; set; }
        public string ORTHOTICTOPCOVERID { get; set; }
        public string LANG { get; set; }
        public DateTime CREATEDDATE { get; set; }
        public short ISACTIVE { get; set; }
        public string TOPCOVERNAME { get; set; }
        public string TOPCOVERDESCRIPTION { get; set; }
    }
}
