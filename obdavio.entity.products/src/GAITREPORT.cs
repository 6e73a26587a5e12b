/*
 * Holds one set of timing values for a SCANID, DIRECTION, CATEGORYID and ZONEID, each stored as
 * text with a companion color string.
 */
using System;

namespace obdavio.entity.products
{
    public class GAITREPORT
    {
        public string ID { get; set; }
        public string SCANID { get; set; }
        public string DIRECTION { get; set; }
        public Nullable<int> CATEGORYID { get; set; }
        public Nullable<int> ZONEID { get; set; }
        /// <summary>
        /// The times and IMPULSE are strings rather than numbers, so any arithmetic or numeric
        /// sorting needs parsing first; each ...COLOR string is stored separately and is not
        /// computed from its value.
        /// </summary>
        public string STARTTIME { get; set; }
        public string ENDTIME { get; set; }
        public string TOTALTIME { get; set; }
        public string PEAKTIME { get; set; }
        public string IMPULSE { get; set; }
        public string STARTTIMECOLOR { get; set; }
        public string ENDTIMECOLOR { get; set; }
        public string TOTALTIMECOLOR { get; set; }
        public string PEAKTIMECOLOR { get; set; }
        public string IMPULSECOLOR { get; set; }
    }
}
