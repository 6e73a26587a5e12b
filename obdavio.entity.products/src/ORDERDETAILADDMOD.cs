/*
 * Attaches one ADDMODID and ADDMODDETAILID to an ORDERDETAILID, with a nullable ADDMODLEFTRIGHT
 * code and a timestamp; the class does not check the identifiers.
 */
using System;

namespace obdavio.entity.products
{
    public class ORDERDETAILADDMOD
    {
        public string ID { get; set; }
        public string ORDERDETAILID { get; set; }
        public string ADDMODID { get; set; }
        public string ADDMODDETAILID { get; set; }
        public Nullable<int> ADDMODLEFTRIGHT { get; set; }
        public Nullable<DateTime> TDATE { get; set; }
    }
}
