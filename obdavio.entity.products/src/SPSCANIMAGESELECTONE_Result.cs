/*
 * Has the same members, names and types as SPSCANIMAGESELECTALL_Result: a SCANID, a nullable
 * TDATE, nine LEFT/RIGHT byte-array pairs and a lone STATICIMAGE array. All are plain settable
 * properties.
 */
namespace obdavio.entity.products
{
    using System;
    
    public partial class SPSCANIMAGESELECTONE_Result
    {
        public string SCANID { get; set; }
        /// <summary>
        /// The arrays are stored by reference, so copying this object field by field shares them
        /// rather than duplicating them. Any of them may be null.
        /// </summary>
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
        public byte[] STATICIMAGE { get; set; }
        public Nullable<System.DateTime> TDATE { get; set; }
    }
}
