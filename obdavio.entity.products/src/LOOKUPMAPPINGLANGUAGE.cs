/*
 * Holds a VALUE for one LANG together with TABLENAME and FIELDNAME strings. The source can be
 * identified through SOURCEINTID, SOURCEGUIDID or SOURCESTRINGKEY, and the class does not require
 * exactly one of them to be set.
 */
using System;

namespace obdavio.entity.products
{
    public class LOOKUPMAPPINGLANGUAGE
    {
        public string LANGUAGEMAPPINGID { get; set; }
        public string LANG { get; set; }
        public Nullable<int> SOURCEINTID { get; set; }
        public string SOURCEGUIDID { get; set; }
        public string SOURCESTRINGKEY { get; set; }
        public string TABLENAME { get; set; }
        public string FIELDNAME { get; set; }
        public string VALUE { get; set; }
    }
}
