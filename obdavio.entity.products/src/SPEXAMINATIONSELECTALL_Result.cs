/*
 * Carries one examination record. For each foot it has a string ID, and for each finding a
 * nullable integer ID beside its text, plus the complaint, note, deletion code and created date.
 * Its members match SPEXAMINATIONSELECTONE_Result exactly, but nothing links the two, so a field
 * added to one does not appear in the other.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPEXAMINATIONSELECTALL_Result
    {
        public string ID { get; set; }
        public string SCANID { get; set; }
        /// <summary>
        /// LEFTID and RIGHTID are strings that are separate from the record's own ID.
        /// </summary>
        public string LEFTID { get; set; }
        public Nullable<int> LEFTANKLEID { get; set; }
        public string LEFTANKLE { get; set; }
        public Nullable<int> LEFTARCHHEIGHTWBID { get; set; }
        public string LEFTARCHHEIGHTWB { get; set; }
        public Nullable<int> LEFTARCHHEIGHTNWBID { get; set; }
        /// <summary>
        /// The ID and text properties are not declared in matching pairs. LEFTPRONATIONID comes
        /// before LEFTSUPINATION, and six text fields are declared at the end of the class, so map
        /// them by name rather than by position.
        /// </summary>
        public Nullable<int> LEFTSUPINATIONID { get; set; }
        public Nullable<int> LEFTPRONATIONID { get; set; }
        public string LEFTSUPINATION { get; set; }
        public Nullable<int> LEFTGAITID { get; set; }
        public string LEFTGAIT { get; set; }
        public Nullable<int> LEFTGENERALFOOTMOTIONID { get; set; }
        /// <summary>
        /// The left-side text for general foot motion has no LEFT prefix, while its right-side
        /// counterpart is named RIGHTGENERALFOOTMOTION.
        /// </summary>
        public string GENERALFOOTMOTION { get; set; }
        public Nullable<int> LEFTFOREFOOTVARUSID { get; set; }
        public string LEFTFOREFOOTVARUS { get; set; }
        public Nullable<int> LEFTFOREFOOTVALGUSID { get; set; }
        public string RIGHTID { get; set; }
        public Nullable<int> RIGHTANKLEID { get; set; }
        public string RIGHTANKLE { get; set; }
        public Nullable<int> RIGHTARCHHEIGHTWBID { get; set; }
        public string RIGHTARCHHEIGHTWB { get; set; }
        public Nullable<int> RIGHTARCHHEIGHTNWBID { get; set; }
        public Nullable<int> RIGHTSUPINATIONID { get; set; }
        public string RIGHTSUPINATION { get; set; }
        public Nullable<int> RIGHTPRONATIONID { get; set; }
        public Nullable<int> RIGHTGAITID { get; set; }
        public string RIGHTGAIT { get; set; }
        public Nullable<int> RIGHTGENERALFOOTMOTIONID { get; set; }
        public string RIGHTGENERALFOOTMOTION { get; set; }
        public Nullable<int> RIGHTFOREFOOTVARUSID { get; set; }
        public string RIGHTFOREFOOTVARUS { get; set; }
        public Nullable<int> RIGHTFOREFOOTVALGUSID { get; set; }
        public Nullable<int> CHIEFCOMPLAINTID { get; set; }
        public string CHIEFCOMPLAINT { get; set; }
        public string NOTE { get; set; }
        /// <summary>
        /// This is nullable, so a record with no deletion code reads as null, and any comparison
        /// with 0 must allow for that.
        /// </summary>
        public Nullable<short> DELETIONCODE { get; set; }
        public Nullable<System.DateTime> CREATEDDATE { get; set; }
        /// <summary>
        /// These six text fields belong with ID fields that are declared earlier in the class: the
        /// NWB arch heights, pronation and forefoot valgus for each side.
        /// </summary>
        public string LEFTARCHHEIGHTNWB { get; set; }
        public string RIGHTARCHHEIGHTNWB { get; set; }
        public string RIGHTPRONATION { get; set; }
        public string RIGHTFOREFOOTVALGUS { get; set; }
        public string LEFTPRONATION { get; set; }
        public string LEFTFOREFOOTVALGUS { get; set; }
    }
}
