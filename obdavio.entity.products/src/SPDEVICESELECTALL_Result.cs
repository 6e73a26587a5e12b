/*
 * Carries one device record: its identifiers, a nullable type number, an XML string, an expiry
 * date and a LICENSE string. DEVICEXML is kept as raw text and is not parsed here.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPDEVICESELECTALL_Result
    {
        public string ID { get; set; }
        public string SERIALNUMBER { get; set; }
        public string ACCOUNTNUMBER { get; set; }
        public string DEVICENAME { get; set; }
        public Nullable<int> DEVICETYPE { get; set; }
        public string DEVICEXML { get; set; }
        public Nullable<System.DateTime> EXPIREDDATE { get; set; }
        public string LICENSE { get; set; }
    }
}
