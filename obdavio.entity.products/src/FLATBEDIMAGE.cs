/*
 * Holds one image as a byte array with a string ID, a DIRECTION string and two nullable
 * timestamps.
 */
using System;

namespace obdavio.entity.products
{
    public class FLATBEDIMAGE
    {
        public string ID { get; set; }
        public string DIRECTION { get; set; }
        public byte[] IMAGE { get; set; }
        public Nullable<DateTime> CREATEDDATE { get; set; }
        public Nullable<DateTime> TDATE { get; set; }
    }
}
