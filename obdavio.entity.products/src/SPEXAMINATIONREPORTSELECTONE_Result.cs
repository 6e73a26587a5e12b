/*
 * Carries an examination summary for a scan in which each foot's findings arrive as one string,
 * LEFTFOOT or RIGHTFOOT, rather than as separate fields.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SPEXAMINATIONREPORTSELECTONE_Result
    {
        public string SCANID { get; set; }
        public string CATEGORY { get; set; }
        public string SUBCATEGORY { get; set; }
        public string CHIEFCOMPLAINT { get; set; }
        public string NOTE { get; set; }
        /// <summary>
        /// These two strings are not split or parsed here.
        /// </summary>
        public string LEFTFOOT { get; set; }
        public string RIGHTFOOT { get; set; }
        public Nullable<int> EXAMINATIONCATEGORYID { get; set; }
        public Nullable<int> EXAMINATIONSUBCATEGORYID { get; set; }
        public Nullable<int> CHIEFCOMPLAINTID { get; set; }
    }
}
