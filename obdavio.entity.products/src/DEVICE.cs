/*
 * Holds string identifiers, an ACCOUNTNO with the same name as the key in ACCOUNT, a nullable type
 * code and expiry, and DEVICEXML and LICENSE as unparsed strings.
 */
using System;

namespace obdavio.entity.products
{
    public class DEVICE
    {
        public string ID { get; set; }
        public string SERIALNUMBER { get; set; }
        public string ACCOUNTNO { get; set; }
        public string DEVICENAME { get; set; }
        public Nullable<int> DEVICETYPE { get; set; }
        public string DEVICEXML { get; set; }
        public Nullable<DateTime> EXPIREDATE { get; set; }
        public string LICENSE { get; set; }
    }
}
