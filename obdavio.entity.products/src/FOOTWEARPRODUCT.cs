/*
 * Flattens one product variant into a single object: web product, brand, model, color, width and
 * size identifiers sit beside nullable numeric codes, most of them followed by a DESC string. The
 * class computes nothing, so codes, descriptions and identifiers are only as consistent as
 * whatever code fills them. Values that are missing show up as null in the Nullable and string
 * properties, and as 0 in the plain int ID and ROW.
 */
using System;

namespace obdavio.entity.products
{
    public class FOOTWEARPRODUCT
    {
        public int ID { get; set; }
        public string WEBPRODUCTID { get; set; }
        /// <summary>
        /// ROW is a non-nullable int beside the int ID, so both read 0 when unassigned.
        /// </summary>
        public int ROW { get; set; }
        public string WEBPRODUCTNAME { get; set; }
        public Nullable<int> PRODUCTYEAR { get; set; }
        public string PRODUCTYEARDESC { get; set; }
        /// <summary>
        /// Each Nullable&lt;int&gt; code such as FIT is paired with a ...DESC string, and the two
        /// are set separately, so changing a code does not refresh its description.
        /// </summary>
        public Nullable<int> FIT { get; set; }
        public string FITDESC { get; set; }
        public string WEBPRODUCTBRANDID { get; set; }
        public string WEBPRODUCTBRANDIDNAME { get; set; }
        public string WEBPRODUCTMODELID { get; set; }
        public string PRODUCTMODELIDNAME { get; set; }
        public Nullable<short> FULLSIZEONLY { get; set; }
        public string FULLSIZEONLYDESC { get; set; }
        public string FEATURES { get; set; }
        public string ORTHOTICID { get; set; }
        public string ORTHOTICTYPEDESC { get; set; }
        public Nullable<short> LIMITEDQTYAVAILABLE { get; set; }
        public string LIMITEDQTYAVAILABLEDESC { get; set; }
        public Nullable<int> FOOTWEARCATEGORY { get; set; }
        public string FOOTWEARCATEGORYDESC { get; set; }
        public Nullable<int> PRODUCTGENDER { get; set; }
        public string PRODUCTGENDERDESC { get; set; }
        public Nullable<int> COLORNAME { get; set; }
        public string COLORNAMEDESC { get; set; }
        public Nullable<int> DEFAULTCOLOR { get; set; }
        public string DEFAULTCOLORDESC { get; set; }
        public string WEBPRODUCTCOLORID { get; set; }
        public Nullable<int> WIDTHNAME { get; set; }
        public string WIDTHNAMEDESC { get; set; }
        public string PRODUCTWIDTHID { get; set; }
        public Nullable<int> SIZE { get; set; }
        public string SIZEDESC { get; set; }
        public Nullable<int> SIZETYPE { get; set; }
        public string SIZETYPEDESC { get; set; }
        public Nullable<int> SIZEGENDER { get; set; }
        public string SIZEGENDERDESC { get; set; }
        public string PRODUCTSIZEID { get; set; }
        public string PRODUCTID { get; set; }
        public string PRODUCTDESC { get; set; }
        public string PRODUCTNUMBER { get; set; }
        public string QTYSTATUS { get; set; }
        public string CRSCOLORDESC { get; set; }
        public Nullable<short> SHOESIZEID { get; set; }
        /// <summary>
        /// USSIZE and EURSIZE are nullable floats stored next to the int SIZE and the short
        /// SHOESIZEID; none of them is derived from another here.
        /// </summary>
        public Nullable<float> USSIZE { get; set; }
        public Nullable<float> EURSIZE { get; set; }
        public string TCSVISIBLE { get; set; }
    }
}
