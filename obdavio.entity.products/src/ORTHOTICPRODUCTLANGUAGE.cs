/*
 * Holds text for one PRODUCTID and THICKNESSTYPE pair in one LANG, repeating the descriptive
 * string names of ORTHOTICPRODUCT.
 */
using System;

namespace obdavio.entity.products
{
    public class ORTHOTICPRODUCTLANGUAGE
    {
        public string ORTHOTICPRODUCTLANGUAGEID { get; set; }
        public string PRODUCTID { get; set; }
        /// <summary>
        /// THICKNESSTYPE is a Nullable&lt;int&gt;, so a null value is a distinct key from 0.
        /// </summary>
        public Nullable<int> THICKNESSTYPE { get; set; }
        public string LANG { get; set; }
        /// <summary>
        /// CREATEDDATE and ISACTIVE are non-nullable, so an unset instance reports
        /// DateTime.MinValue and 0.
        /// </summary>
        public DateTime CREATEDDATE { get; set; }
        public short ISACTIVE { get; set; }
        public string WEBPRODUCTNAME { get; set; }
        public string ORTHOTICTYPEDESC { get; set; }
        public string SHOESELECTION { get; set; }
        public string SPECIALFEATURES { get; set; }
        public string PATIENTSELECTION { get; set; }
        public string TOPCOVERNAME { get; set; }
        public string TOPCOVERLENGTHNAMEDESC { get; set; }
        public string THICKNESSNAME { get; set; }
        public string THICKNESSTYPEDESC { get; set; }
        public string TOPCOVERCOMBNAME { get; set; }
        public string PRODUCTDESC { get; set; }
        public string TOPCOVERDESCRIPTION { get; set; }
    }
}
