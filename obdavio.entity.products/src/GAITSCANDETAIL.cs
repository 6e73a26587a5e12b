/*
 * Holds raw SCANNEDDATA bytes for one DIRECTION, with a nullable PROTOCOLID, a POSTURALCOPS string
 * and two nullable timestamps; nothing here decodes the bytes.
 */
using System;

namespace obdavio.entity.products
{
    public class GAITSCANDETAIL
    {
        public string ID { get; set; }
        public Nullable<DateTime> CREATEDDATE { get; set; }
        public string DIRECTION { get; set; }
        public byte[] SCANNEDDATA { get; set; }
        public Nullable<short> PROTOCOLID { get; set; }
        public string POSTURALCOPS { get; set; }
        public Nullable<DateTime> TDATE { get; set; }
    }
}
