/*
 * Holds the same size and foot length fields as SPSHOESIZECONVERSION_Result, plus a short ID and
 * heel-to-ball lengths in centimetres and inches. All are plain nullable properties.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPSHOESIZESELECTALL_Result
    {
        /// <summary>
        /// ID is a nullable short, the same type as SHOESIZEID on the patient and scan records, so
        /// the two can be compared without a cast.
        /// </summary>
        public Nullable<short> ID { get; set; }
        public Nullable<double> USSIZES { get; set; }
        public Nullable<double> EURSIZES { get; set; }
        public Nullable<double> UKSIZES { get; set; }
        public Nullable<double> AUSSIZES { get; set; }
        public Nullable<double> FOOTLENGTH_INCHES { get; set; }
        public Nullable<double> FOOTLENGTH_CM { get; set; }
        public Nullable<double> HEELTOBALLLENGTH_CM { get; set; }
        public Nullable<double> HEELTOBALLLENGTH_INCHES { get; set; }
        public string GENDER { get; set; }
    }
}
