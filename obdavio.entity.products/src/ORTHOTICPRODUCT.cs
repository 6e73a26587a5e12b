/*
 * Flattens one product variant into one object: product, top cover, top cover length and thickness
 * identifiers and names sit together with nullable codes and their DESC strings. The class derives
 * none of these values from one another, so keeping them consistent is up to whatever code fills
 * them.
 */
using System;

namespace obdavio.entity.products
{
    public class ORTHOTICPRODUCT
    {
        public int ID { get; set; }
        public string WEBPRODUCTID { get; set; }
        public string WEBPRODUCTNAME { get; set; }
        public Nullable<int> ORTHOTICTYPE { get; set; }
        public string ORTHOTICTYPEDESC { get; set; }
        public Nullable<int> DISPLAYORDER { get; set; }
        public string SHOESELECTION { get; set; }
        public string SPECIALFEATURES { get; set; }
        public string PATIENTSELECTION { get; set; }
        public string PRODUCTTOPCOVERID { get; set; }
        public string TOPCOVERNAME { get; set; }
        public string TOPCOVERDESCRIPTION { get; set; }
        public string TOPCOVERLENGTHID { get; set; }
        /// <summary>
        /// TOPCOVERLENGTHNAME holds a nullable int code and TOPCOVERLENGTHNAMEDESC holds its text;
        /// the two are set separately.
        /// </summary>
        public Nullable<int> TOPCOVERLENGTHNAME { get; set; }
        public string TOPCOVERLENGTHNAMEDESC { get; set; }
        public string THICKNESSNAME { get; set; }
        public Nullable<int> THICKNESSTYPE { get; set; }
        public string THICKNESSTYPEDESC { get; set; }
        public string TOPCOVERCOMBNAME { get; set; }
        public string PRODUCTID { get; set; }
        public string PRODUCTNUMBER { get; set; }
        public string PRODUCTDESC { get; set; }
        /// <summary>
        /// CONTROLOPTIONID is a nullable int while ORTHOTICCONTROLOPTIONIMAGE uses an int ID, and
        /// no link between them is enforced here.
        /// </summary>
        public Nullable<int> CONTROLOPTIONID { get; set; }
        public string TCSVISIBLE { get; set; }
        public string ORTHOTICTHICKNESSID { get; set; }
    }
}
