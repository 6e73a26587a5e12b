/*
 * Holds one setting for a TOPCOVERLENGTHID and ADDMODID: a VALUE string plus nullable codes, each
 * with its own DESC text, along with default flags and a display order.
 */
using System;

namespace obdavio.entity.products
{
    public class ORTHOTICADDMOD
    {
        public string TOPCOVERLENGTHID { get; set; }
        public string ADDMODID { get; set; }
        public string ADDMODDETAILID { get; set; }
        public Nullable<int> DEFAULTTYPE { get; set; }
        public string DEFAULTTYPEDESC { get; set; }
        public string COMMENT { get; set; }
        public string VALUE { get; set; }
        public Nullable<int> CATEGORY { get; set; }
        public string CATEGORYDESC { get; set; }
        public Nullable<int> VALUETYPE { get; set; }
        public string VALUETYPEDESC { get; set; }
        public Nullable<int> LABDESCRETIONDEFAULT { get; set; }
        public Nullable<int> NOADDSMODSDEFAULT { get; set; }
        /// <summary>
        /// VALUEDISPLAYORDER is nullable, so any ordering by it must decide where null entries go;
        /// the class does not sort anything itself.
        /// </summary>
        public Nullable<int> VALUEDISPLAYORDER { get; set; }
        public int ID { get; set; }
    }
}
