/*
 * Holds the string keys SCANID, LEFTID and RIGHTID with a note, a nullable code and two nullable
 * dates; nothing here resolves those keys.
 */
using System;

namespace obdavio.entity.products
{
    public class EXAMINATION
    {
        public string ID { get; set; }
        public string SCANID { get; set; }
        public string LEFTID { get; set; }
        public string RIGHTID { get; set; }
        public Nullable<int> CHIEFCOMPLAINTID { get; set; }
        public string NOTE { get; set; }
        /// <summary>
        /// DELETIONCODE is a nullable short that this class stores without interpreting.
        /// </summary>
        public Nullable<short> DELETIONCODE { get; set; }
        public Nullable<DateTime> CREATEDDATE { get; set; }
        public Nullable<DateTime> TDATE { get; set; }
    }
}
