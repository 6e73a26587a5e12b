/*
 * Carries one flattened product record with no behavior: web product identifiers and texts, then
 * gender, support, color and size, each a nullable numeric code paired with a string description,
 * then the product's id, number and status fields.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class TORSALIAPRODUCT
    {
        public string WEBPRODUCTID { get; set; }
        public string WEBPRODUCT { get; set; }
        public string TORSALIADESCRIPTION { get; set; }
        /// <summary>
        /// Null when no gender code is set; the text is kept apart in PRODUCTGENDERDESC.
        /// </summary>
        public Nullable<int> PRODUCTGENDER { get; set; }
        public string PRODUCTGENDERDESC { get; set; }
        public Nullable<int> SUPPORTNAME { get; set; }
        public string SUPPORTIMAGE { get; set; }
        public string SUPPORTSIZE { get; set; }
        public string SUPPORTNAMEDESC { get; set; }
        public string WEBPRODUCTCOLORID { get; set; }
        public Nullable<int> COLORNAME { get; set; }
        public string COLORNAMEDESC { get; set; }
        /// <summary>
        /// A nullable short, unlike the nullable int codes beside it, so values above 32767 cannot
        /// be held here.
        /// </summary>
        public Nullable<short> DEFAULTCOLOR { get; set; }
        public string DEFAULTCOLORDESC { get; set; }
        public Nullable<int> SIZE { get; set; }
        public string SIZEDESC { get; set; }
        public string PRODUCTID { get; set; }
        public string PRODUCTDESC { get; set; }
        public string PRODUCTNUMBER { get; set; }
        public string QTYSTATUS { get; set; }
        public string CRSCOLORDESC { get; set; }
        public string TCSVISIBLE { get; set; }
    }
}
