using System;

namespace OrderingSystem.Models
{
    /// <summary>Examination findings of a scan (table EXAMINATION), with a left and a right detail row.</summary>
    public class EXAMINATION
    {
        public string ID { get; set; }
        public string SCANID { get; set; }
        /// <summary>
        /// LEFTID and RIGHTID each hold the ID of an EXAMINATIONDETAIL row. ExaminationInfo types
        /// them as Guid, so these strings need converting when copied across.
        /// </summary>
        public string LEFTID { get; set; }
        public string RIGHTID { get; set; }
        public Nullable<int> CHIEFCOMPLAINTID { get; set; }
        public string NOTE { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        public Nullable<DateTime> CREATEDDATE { get; set; }
        /// <summary>
        /// ExaminationInfo has no TDate member, so this column is not part of that upload.
        /// </summary>
        public Nullable<DateTime> TDATE { get; set; }
    }

    /// <summary>The extended examination of a scan (table EXAMINATIONEX), same columns as EXAMINATION.</summary>
    public class EXAMINATIONEX
    {
        /// <summary>
        /// This class does not derive from EXAMINATION. A column added to one must be added to the
        /// other by hand.
        /// </summary>
        public string ID { get; set; }
        public string SCANID { get; set; }
        public string LEFTID { get; set; }
        public string RIGHTID { get; set; }
        public Nullable<int> CHIEFCOMPLAINTID { get; set; }
        public string NOTE { get; set; }
        public Nullable<short> DELETIONCODE { get; set; }
        public Nullable<DateTime> CREATEDDATE { get; set; }
        public Nullable<DateTime> TDATE { get; set; }
    }

    /// <summary>One foot's examination values (table EXAMINATIONDETAIL).</summary>
    public class EXAMINATIONDETAIL
    {
        public string ID { get; set; }
        public Nullable<int> ANKLEID { get; set; }
        public Nullable<int> ARCHHEIGHTWBID { get; set; }
        public Nullable<int> ARCHHEIGHTNWBID { get; set; }
        public Nullable<int> SUPINATIONID { get; set; }
        public Nullable<int> PRONATIONID { get; set; }
        public Nullable<int> GAITID { get; set; }
        public Nullable<int> GENERALFOOTMOTIONID { get; set; }
        public Nullable<int> FOREFOOTVARUSID { get; set; }
        public Nullable<int> FOREFOOTVALGUSID { get; set; }
        /// <summary>
        /// ExaminationDetailInfo has no TDate member either.
        /// </summary>
        public Nullable<DateTime> TDATE { get; set; }
    }
}
