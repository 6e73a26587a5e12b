/*
 * Links FIRSTADDMODID and SECONDADDMODID with a nullable DEFAULTTYPE code and a separate
 * DEFAULTTYPEDESC text; the class imposes no order or distinctness on the two identifiers.
 */
using System;

namespace obdavio.entity.products
{
    public class ADDMODCOMBINATION
    {
        public string ADDMODCOMBINATIONID { get; set; }
        public string FIRSTADDMODID { get; set; }
        public string SECONDADDMODID { get; set; }
        public Nullable<int> DEFAULTTYPE { get; set; }
        public string DEFAULTTYPEDESC { get; set; }
        public string COMMENT { get; set; }
    }
}
