using System;
using System.ComponentModel;

using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents RGB PDF color space which is device dependent and can be used to specify RGB colors.
    /// </summary>
    public class PdfRgbColorSpace : PdfColorSpace
    {
        /// <summary>
        /// Initializes a new instance of the PdfRgbColorSpace class.
        /// </summary>
        public PdfRgbColorSpace()
            : base(PdfNames.DeviceRGB)
        {
            // Set after the base constructor runs, so it replaces whatever type the base assigned.
            type = PdfColorSpaceType.Rgb;
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Every RGB color space instance is treated as equal to every other, because none
            // carries state of its own.
            return obj as PdfRgbColorSpace != null;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current System.Object.</returns>
        public override int GetHashCode()
        {
            // Equality ignores instance identity, so equal instances must hash alike; this relies
            // on the base hash not depending on the instance.
            return base.GetHashCode();
        }

        internal override string DeviceName
        {
            get
            {
                return "/DeviceRGB";
            }
        }

        /// <summary>
        /// Gets number of color components in specified colorspace.
        /// </summary>
        public override int ColorComponentCount
        {
            get
            {
                // Three components, red, green and blue, in the same order GetComponents writes
                // them.
                return 3;
            }
        }

        internal override Mivoza.Pdf.Graphics.PdfColorSpaceType DeviceType
        {
            get
            {
                return PdfColorSpaceType.Rgb;
            }
        }

        /// <summary>
        /// Converts specified color to RGB color space.
        /// </summary>
        /// <param name="color">Array of color components.</param>
        /// <param name="colorOffset">Offset in color array at witch source color values are specified.</param>
        /// <param name="rgb">Array of color components specified in RGB color space.</param>
        /// <param name="rgbOffset">Offset in color array at witch converted color values will be stored.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            // Adding 0.5 before the cast rounds to the nearest byte, e.g. 0.5 * 255 + 0.5 = 128.0
            // gives 128, and 1.0 gives 255.5, which becomes 255. Inputs are expected in 0..1.
            rgb[rgbOffset] = (byte)(color[colorOffset] * 255.0 + 0.5);
            rgb[rgbOffset + 1] = (byte)(color[colorOffset + 1] * 255.0 + 0.5);
            rgb[rgbOffset + 2] = (byte)(color[colorOffset + 2] * 255.0 + 0.5);
        }

        internal override void ToDeviceComponents(double[] source, int sourceOffset, double[] destination, int destinationOffset)
        {
            // Both arrays need three slots from their offsets; the values are copied unchanged
            // because the source is already RGB.
            destination[destinationOffset] = source[sourceOffset];
            destination[destinationOffset + 1] = source[sourceOffset + 1];
            destination[destinationOffset + 2] = source[sourceOffset + 2];
        }

        internal override PdfColor CreateColor(double[] components)
        {
            // Only a non-null array of exactly three values is used, scaled and rounded like
            // ConvertToRgb. Any other input gives a default color with all channels at zero.
            PdfRgbColor color = components != null && components.Length == 3 ? new PdfRgbColor((byte)(components[0] * 255.0 + 0.5), (byte)(components[1] * 255.0 + 0.5), (byte)(components[2] * 255.0 + 0.5)) : new PdfRgbColor();
            return color;
        }
    }
}
