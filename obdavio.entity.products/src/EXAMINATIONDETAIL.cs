/*
 * Holds nine nullable int identifiers and a nullable TDATE under a single string ID.
 */
using System;

namespace obdavio.entity.products
{
    public class EXAMINATIONDETAIL
    {
        public string ID { get; set; }
        /// <summary>
        /// Each ...ID below is Nullable&lt;int&gt;, so an unrecorded item reads null rather than 0,
        /// and 0 remains usable as a real value.
        /// </summary>
        public Nullable<int> ANKLEID { get; set; }
        public Nullable<int> ARCHHEIGHTWBID { get; set; }
        public Nullable<int> ARCHHEIGHTNWBID { get; set; }
        public Nullable<int> SUPINATIONID { get; set; }
        public Nullable<int> PRONATIONID { get; set; }
        public Nullable<int> GAITID { get; set; }
        public Nullable<int> GENERALFOOTMOTIONID { get; set; }
        public Nullable<int> FOREFOOTVARUSID { get; set; }
        public Nullable<int> FOREFOOTVALGUSID { get; set; }
        public Nullable<DateTime> TDATE { get; set; }
    }
}
