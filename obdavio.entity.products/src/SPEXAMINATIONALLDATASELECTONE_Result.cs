/*
 * Carries one examination for a scan in flat form. Category, subcategory and complaint appear as
 * text alongside their nullable integer IDs, and each foot finding appears as a separate left
 * string and right string. The class holds data only.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPEXAMINATIONALLDATASELECTONE_Result
    {
        public string SCANID { get; set; }
        public string CATEGORY { get; set; }
        public string SUBCATEGORY { get; set; }
        public string CHIEFCOMPLAINT { get; set; }
        public string NOTE { get; set; }
        /// <summary>
        /// The left-side findings are text only, and unlike SPEXAMINATIONSELECTONE_Result no ID
        /// appears for each finding.
        /// </summary>
        public string ANKLE_LEFT { get; set; }
        public string ARCHHEIGHTWB_LEFT { get; set; }
        public string ARCHHEIGHTNWB_LEFT { get; set; }
        public string SUPINATION_LEFT { get; set; }
        public string PRONATION_LEFT { get; set; }
        public string GAIT_LEFT { get; set; }
        public string GENERALFOOTMOTION_LEFT { get; set; }
        public string FOREFOOTVARUS_LEFT { get; set; }
        public string FOREFOOTVALGUS_LEFT { get; set; }
        public string ANKLE_RIGHT { get; set; }
        public string ARCHHEIGHTWB_RIGHT { get; set; }
        public string ARCHHEIGHTNWB_RIGHT { get; set; }
        public string SUPINATION_RIGHT { get; set; }
        public string PRONATION_RIGHT { get; set; }
        public string GAIT_RIGHT { get; set; }
        public string GENERALFOOTMOTION_RIGHT { get; set; }
        public string FOREFOOTVARUS_RIGHT { get; set; }
        public string FOREFOOTVALGUS_RIGHT { get; set; }
        /// <summary>
        /// These three IDs are independent of the CATEGORY, SUBCATEGORY and CHIEFCOMPLAINT text,
        /// and nothing here keeps them consistent.
        /// </summary>
        public Nullable<int> EXAMINATIONCATEGORYID { get; set; }
        public Nullable<int> EXAMINATIONSUBCATEGORYID { get; set; }
        public Nullable<int> CHIEFCOMPLAINTID { get; set; }
    }
}
