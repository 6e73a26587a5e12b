/*
 * Describes the DeviceGray color space by name only, with one component. Conversion to RGB copies
 * the rounded gray level into all three channels. Every instance compares equal to every other,
 * and CreateColor builds PdfGrayColor values from raw component arrays.
 */
namespace Mivoza.Pdf.Graphics
{
    using System;
    using Mivoza.Pdf;
    using Mivoza.Pdf.Core;

    // PDF grayscale colorspace class.
    public class PdfGrayColorSpace : PdfColorSpace
    {
        public PdfGrayColorSpace()
            : base(PdfNames.DeviceGray)
        {
            this.Type = PdfColorSpaceType.Gray;
        }

        public override bool Equals(object obj)
        {
            PdfGrayColorSpace anotherColorSpace = obj as PdfGrayColorSpace;

            if (anotherColorSpace == null)
            {
                return false;
            }

            // Any two DeviceGray spaces are equal, because they carry no parameters.
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal override string DeviceName
        {
            get
            {
                return "/DeviceGray";
            }
        }

        public override int ColorComponentCount
        {
            get
            {
                return 1;
            }
        }

        internal override PdfColorSpaceType DeviceType
        {
            get
            {
                return PdfColorSpaceType.Gray;
            }
        }

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            // Scales to 0..255 and rounds by adding 0.5 before truncating. For example, 0.5 gives
            // 127.5 + 0.5 = 128, and the same byte goes to R, G and B.
            rgb[rgbOffset] = rgb[rgbOffset + 1] = rgb[rgbOffset + 2] = (byte)(color[colorOffset] * 255 + 0.5);
        }

        /// <summary>
        /// Gray is already a device space, so the one component is copied unchanged.
        /// </summary>
        internal override void ToDeviceComponents(double[] srcColorComponents, int srcOffset, double[] dstColorComponents, int dstOffset)
        {
            dstColorComponents[dstOffset] = srcColorComponents[srcOffset];
        }

        internal override PdfColor CreateColor(double[] comps)
        {
            // A null or empty comps array yields gray 0.
            if (comps == null || comps.Length == 0)
            {
                comps = new double[1];
            }
            PdfGrayColor color = new PdfGrayColor(comps[0]);
            return color;
        }
    }
}
