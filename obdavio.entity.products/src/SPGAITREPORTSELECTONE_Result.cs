/*
 * Holds a single gait report entry with direction, category, zone, measured and optimal timing and
 * impulse values, their colour strings and two chart images. It has no logic of its own and the
 * same members as SPGAITREPORTSELECTALL_Result, though it is a separate type.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;

namespace obdavio.entity.products
{
    public class SPGAITREPORTSELECTONE_Result
    {
        /// <summary>
        /// ID is a string here, unlike the int? ID of the VALUE and ID pair types.
        /// </summary>
        public string ID { get; set; }

        public string SCANID { get; set; }
        public string DIRECTION { get; set; }
        public Nullable<int> CATEGORYID { get; set; }
        public string CATEGORY { get; set; }
        public Nullable<int> ZONEID { get; set; }
        public string ZONE { get; set; }
        /// <summary>
        /// Measured values are text, so sorting or subtracting them as numbers requires parsing
        /// first.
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
