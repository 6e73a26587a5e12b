/*
 * Holds the image set for one scan, keyed by SCANID. Each image variant has a left byte array and
 * a right byte array, and the class also holds one STATICIMAGE and a nullable TDATE. Any array may
 * be null, and nothing checks that a left image has its right counterpart.
 */
namespace obdavio.entity.products
{
    using System;

    public partial class SCANIMAGE
    {
        public string SCANID { get; set; }
        public byte[] LEFTACTUALIMAGE { get; set; }
        public byte[] RIGHTACTUALIMAGE { get; set; }
        public byte[] LEFTIMAGE { get; set; }
        public byte[] RIGHTIMAGE { get; set; }
        public byte[] LEFTIMAGEWGL { get; set; }
        public byte[] RIGHTIMAGEWGL { get; set; }
        public byte[] LEFTIMAGEWPC { get; set; }
        public byte[] RIGHTIMAGEWPC { get; set; }
        public byte[] LEFTACTUALIMAGEWPC { get; set; }
        public byte[] RIGHTACTUALIMAGEWPC { get; set; }
        public byte[] LEFTZONEIMAGE { get; set; }
        public byte[] RIGHTZONEIMAGE { get; set; }
        public byte[] LEFTCHARTIMAGE { get; set; }
        public byte[] RIGHTCHARTIMAGE { get; set; }
        public byte[] LEFTIMAGEWGA { get; set; }
        public byte[] RIGHTIMAGEWGA { get; set; }
        public byte[] LEFTIMAGEALL { get; set; }
        public byte[] RIGHTIMAGEALL { get; set; }
        /// <summary>
        /// This is the only image that has no left/right pair.
        /// </summary>
        public byte[] STATICIMAGE { get; set; }
        public Nullable<System.DateTime> TDATE { get; set; }
    }
}
