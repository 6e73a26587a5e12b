/*
 * Holds one shoe-size record: the same size in four numbering systems, plus foot length and
 * heel-to-ball length, split by GENDER.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SHOESIZE
    {
        public short ID { get; set; }
        public Nullable<double> USSIZES { get; set; }
        public Nullable<double> EURSIZES { get; set; }
        public Nullable<double> UKSIZES { get; set; }
        public Nullable<double> AUSSIZES { get; set; }
        /// <summary>
        /// The inch and centimetre lengths are independent properties, so setting one does not
        /// update the other.
        /// </summary>
        public Nullable<double> FOOTLENGTH_INCHES { get; set; }
        public Nullable<double> FOOTLENGTH_CM { get; set; }
        public Nullable<double> HEELTOBALLLENGTH_CM { get; set; }
        public Nullable<double> HEELTOBALLLENGTH_INCHES { get; set; }
        public string GENDER { get; set; }
    }
}
