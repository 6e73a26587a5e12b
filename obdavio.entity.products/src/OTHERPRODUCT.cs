/*
 * Holds one product record as settable properties, with no checks and no behavior. The class is
 * partial, so other declarations may add members. Each image appears twice, as a path string and
 * as a raw byte array, and nothing here keeps the two in step.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class OTHERPRODUCT
    {
        public string WEBPRODUCTID { get; set; }
        public string WEBPRODUCT { get; set; }
        public string OTHERPRODUCTDESCRIPTION { get; set; }
        /// <summary>
        /// This is nullable, so a product with no category reads as null rather than 0.
        /// </summary>
        public Nullable<int> CATEGORY { get; set; }
        public string CATEGORYDESC { get; set; }
        public string SIZEDESC { get; set; }
        public string COLORNAMEDESC { get; set; }
        public string WIDTHNAMEDESC { get; set; }
        public string THUMBNAILIMAGE1PATH { get; set; }
        public string THUMBNAILIMAGE2PATH { get; set; }
        public string DETAILIMAGEPATH { get; set; }
        public string LARGEIMAGEPATH { get; set; }
        public string FILEDOWNLOAD { get; set; }
        public byte[] THUMBNAILIMAGE1 { get; set; }
        public byte[] THUMBNAILIMAGE2 { get; set; }
        public byte[] DETAILIMAGE { get; set; }
        public byte[] LARGEIMAGE { get; set; }
        public string PRODUCTID { get; set; }
        public string PRODUCTNUMBER { get; set; }
        public string PRODUCTDESC { get; set; }
        /// <summary>
        /// This is a string here, while RESOURCE keeps its TCSVISIBLE as a nullable short, so one
        /// comparison cannot serve both.
        /// </summary>
        public string TCSVISIBLE { get; set; }
    }
}
