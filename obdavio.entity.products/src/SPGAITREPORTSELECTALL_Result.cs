/*
 * Holds one gait report entry for a scan: direction, category and zone, the measured timing and
 * impulse values, a colour string for each, left and right chart images, and the matching optimal
 * values. It is a plain property bag with no logic, and unassigned members read as null.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;

namespace obdavio.entity.products
{
    public class SPGAITREPORTSELECTALL_Result
    {
        public string ID { get; set; }
        public string SCANID { get; set; }
        public string DIRECTION { get; set; }
        public Nullable<int> CATEGORYID { get; set; }
        public string CATEGORY { get; set; }
        public Nullable<int> ZONEID { get; set; }
        public string ZONE { get; set; }
        /// <summary>
        /// Timings and impulse are strings, so arithmetic or comparison with the OPTIMAL values
        /// needs parsing first.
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
        public byte[] LEFTCHARTIMAGE { get; set; }
        public byte[] RIGHTCHARTIMAGE { get; set; }
        public Nullable<System.DateTime> CREATEDDATE { get; set; }

        public string OPTIMALSTARTTIME { get; set; }
        public string OPTIMALENDTIME { get; set; }
        public string OPTIMALTOTALTIME { get; set; }
        public string OPTIMALPEAKTIME { get; set; }
        public string OPTIMALIMPULSE { get; set; }
    }
}
