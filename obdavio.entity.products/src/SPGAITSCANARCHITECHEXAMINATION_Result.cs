/*
 * Carries examination text for a scan (category, subcategory, chief complaint, a note, and
 * separate left and right foot values) as strings that default to null.
 */
using System.Data.Entity.Core.Objects.DataClasses;

namespace obdavio.entity.products
{
    public class SPGAITSCANARCHITECHEXAMINATION_Result
    {
        public string SCANID { get; set; }
        public string CATEGORY { get; set; }
        public string SUBCATEGORY { get; set; }
        public string CHIEFCOMPLAINT { get; set; }
        public string NOTE { get; set; }
        public string LEFTFOOT { get; set; }
        public string RIGHTFOOT { get; set; }
    }
}
