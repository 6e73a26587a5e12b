/*
 * Holds one examination with the same members, names and types as SPEXAMINATIONSELECTALL_Result.
 * That means a string ID per foot, a nullable integer ID beside the text of each finding, and the
 * complaint, note, deletion code and date. The two classes are not linked, so a change to one is
 * not reflected in the other.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPEXAMINATIONSELECTONE_Result
    {
        public string ID { get; set; }
        public string SCANID { get; set; }
        /// <summary>
        /// The per-foot string IDs are distinct from the examination's own ID above.
        /// </summary>
        public string LEFTID { get; set; }
        public Nullable<int> LEFTANKLEID { get; set; }
        public string LEFTANKLE { get; set; }
        public Nullable<int> LEFTARCHHEIGHTWBID { get; set; }
        public string LEFTARCHHEIGHTWB { get; set; }
        public Nullable<int> LEFTARCHHEIGHTNWBID { get; set; }
        /// <summary>
        /// The declaration order does not pair each ID with its text. Here LEFTPRONATIONID sits
        /// between LEFTSUPINATIONID and LEFTSUPINATION, and some text fields appear only at the
        /// end, so match fields by name.
        /// </summary>
        public Nullable<int> LEFTSUPINATIONID { get; set; }
        public Nullable<int> LEFTPRONATIONID { get; set; }
        public string LEFTSUPINATION { get; set; }
        public Nullable<int> LEFTGAITID { get; set; }
        public string LEFTGAIT { get; set; }
        public Nullable<int> LEFTGENERALFOOTMOTIONID { get; set; }
        /// <summary>
        /// The left general foot motion text is named GENERALFOOTMOTION, with no side prefix, while
        /// the right one is RIGHTGENERALFOOTMOTION.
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
        /// This is nullable, so when the value is absent it reads as null rather than 0.
        /// </summary>
        public Nullable<short> DELETIONCODE { get; set; }
        public Nullable<System.DateTime> CREATEDDATE { get; set; }
        /// <summary>
        /// These are the text values for the NWB arch heights, pronation and forefoot valgus of
        /// both feet; their IDs are declared higher up.
        /// </summary>
        public string LEFTARCHHEIGHTNWB { get; set; }
        public string RIGHTARCHHEIGHTNWB { get; set; }
        public string RIGHTPRONATION { get; set; }
        public string RIGHTFOREFOOTVALGUS { get; set; }
        public string LEFTPRONATION { get; set; }
        public string LEFTFOREFOOTVALGUS { get; set; }
    }
}
