/*
 * Holds a scan's left and right images in several forms as raw byte arrays, plus a nullable
 * creation date. Each array is null until set and is returned by reference.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;

namespace obdavio.entity.products
{
    public class SPGAITSCANARCHITECHIMAGES_Result
    {
        public string SCANID { get; set; }
        public byte[] LEFTACTUALIMAGE { get; set; }
        public byte[] RIGHTACTUALIMAGE { get; set; }
        public byte[] LEFTIMAGE { get; set; }
        public byte[] RIGHTIMAGE { get; set; }
        public byte[] LEFTACTUALIMAGEWPC { get; set; }
        public byte[] RIGHTACTUALIMAGEWPC { get; set; }
        public Nullable<System.DateTime> CREATEDDATE { get; set; }
    }
}
