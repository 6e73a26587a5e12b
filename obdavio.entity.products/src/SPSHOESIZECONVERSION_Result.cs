/*
 * Holds four nullable shoe size values, foot lengths in both inches and centimetres, and a GENDER
 * string, all as plain properties.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPSHOESIZECONVERSION_Result
    {
        public Nullable<double> USSIZES { get; set; }
        public Nullable<double> EURSIZES { get; set; }
        public Nullable<double> UKSIZES { get; set; }
        public Nullable<double> AUSSIZES { get; set; }
        /// <summary>
        /// Both length units are stored separately, and nothing here keeps FOOTLENGTH_INCHES and
        /// FOOTLENGTH_CM in step.
        /// </summary>
        public Nullable<double> FOOTLENGTH_INCHES { get; set; }
        public Nullable<double> FOOTLENGTH_CM { get; set; }
        public string GENDER { get; set; }
    }
}
