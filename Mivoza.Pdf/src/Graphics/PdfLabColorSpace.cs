/*
 * Represents a PDF Lab color space as a two-element COS array, a name followed by a parameter
 * dictionary, and exposes the white point, black point and range entries as double arrays read
 * from and written to that dictionary. Each property accessor fetches element 1 of the array, so
 * that element must be a dictionary before any of them is used. A color has three components, l, a
 * and b, which both conversion methods turn into RGB through the same piecewise cube curve,
 * weighted sums and square-root step: one writes bytes, the other doubles.
 */
using System;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// PDF Lab color space.
    /// </summary>
    public class PdfLabColorSpace : PdfColorSpace
    {
        /// <summary>
        /// Wraps an array taken as is; nothing here checks that element 1 is a dictionary, although
        /// every property accessor below depends on it.
        /// </summary>
        internal PdfLabColorSpace(PdfCosArray colorSpaceArray)
            : base(colorSpaceArray)
        {
            type = PdfColorSpaceType.Lab;
        }

        /// <summary>
        /// Initializes a new instance of the PdfLabColorSpace class.
        /// </summary>
        public PdfLabColorSpace()
            : base(new PdfCosArray())
        {
            // Order matters: the name goes at index 0 and the dictionary at index 1 before
            // WhitePoint is assigned, because its setter looks up LabArray[1].
            LabArray.Add(PdfNames.Lab);

            LabArray.Add(new PdfCosDictionary());

            // WhitePoint is the only entry given a default here; BlackPoint and Range are left
            // unset.
            WhitePoint = new double[] { 0.9505, 1d, 1.089 };

            type = PdfColorSpaceType.Lab;
        }

        internal PdfCosArray LabArray
        {
            get
            {
                // The accessors below read element 1 of this array as the parameter dictionary.
                return ColorSpaceObject as PdfCosArray;
            }
        }

        /// <summary>
        /// Sets or gets WhitePoint array.
        /// </summary>
        public double[] WhitePoint
        {
            get
            {
                double[] whitePoint = null;

                PdfCosDictionary dictionary = LabArray[1] as PdfCosDictionary;

                PdfCosArray whitePointArray = dictionary[PdfNames.WhitePoint] as PdfCosArray;

                // If the entry holds no array, the getter returns null.
                if (whitePointArray != null)
                {
                    whitePoint = whitePointArray.ToDoubleArray();
                }

                return whitePoint;
            }
            set
            {
                // Unlike BlackPoint and Range, null is rejected here too, so the white point can
                // be replaced with another three-value array but not cleared through this setter.
                if (value == null || value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("WhitePoint", "WhitePoint array must have 3 elements.");
                }

                PdfCosDictionary dictionary = LabArray[1] as PdfCosDictionary;

                dictionary[PdfNames.WhitePoint] = new PdfCosArray(value);
            }
        }

        /// <summary>
        /// Sets or gets BlackPoint array.
        /// </summary>
        public double[] BlackPoint
        {
            get
            {
                double[] blackPoint = null;

                PdfCosDictionary dictionary = LabArray[1] as PdfCosDictionary;

                PdfCosArray blackPointArray = dictionary[PdfNames.BlackPoint] as PdfCosArray;

                if (blackPointArray != null)
                {
                    blackPoint = blackPointArray.ToDoubleArray();
                }

                return blackPoint;
            }
            set
            {
                // Null passes this check and is handled below by assigning null to the entry; a
                // non-null array must have exactly three values.
                if (value != null && value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("BlackPoint", "BlackPoint array must have 3 elements.");
                }

                PdfCosDictionary dictionary = LabArray[1] as PdfCosDictionary;

                if (value != null)
                {
                    dictionary[PdfNames.BlackPoint] = new PdfCosArray(value);
                }
                else
                {
                    dictionary[PdfNames.BlackPoint] = null;
                }
            }
        }

        /// <summary>
        /// Sets or gets Range array.
        /// </summary>
        public double[] Range
        {
            get
            {
                double[] range = null;

                PdfCosDictionary dictionary = LabArray[1] as PdfCosDictionary;

                PdfCosArray rangeArray = dictionary[PdfNames.Range] as PdfCosArray;

                if (rangeArray != null)
                {
                    range = rangeArray.ToDoubleArray();
                }

                return range;
            }
            set
            {
                // As with BlackPoint, null passes and is assigned below, while a non-null array
                // must have exactly four values.
                if (value != null && value.Length != 4)
                {
                    throw new ArgumentOutOfRangeException("Range", "Range array must have 4 elements.");
                }

                PdfCosDictionary dictionary = LabArray[1] as PdfCosDictionary;

                if (value != null)
                {
                    dictionary[PdfNames.Range] = new PdfCosArray(value);
                }
                else
                {
                    dictionary[PdfNames.Range] = null;
                }
            }
        }

        /// <summary>
        /// Gets number of color components in this color space.
        /// </summary>
        public override int ColorComponentCount
        {
            get 
            { 
                // Three components, matching the l, a and b values read by both conversion methods
                // and by CreateColor.
                return 3;
            }
        }

        internal override PdfColorSpaceType DeviceType
        {
            get
            {
                // Both conversions produce RGB values, written in red, green, blue order.
                return PdfColorSpaceType.Rgb;
            }
        }

        /// <summary>
        /// Converts color values from this color space to RGB color space.
        /// </summary>
        /// <param name="color">Color components.</param>
        /// <param name="colorOffset">Offset in color components array.</param>
        /// <param name="rgb">Target buffer (array with 3 elements).</param>
        /// <param name="rgbOffset">Offset in target buffer.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            // The components are read from colorOffset to colorOffset + 2.
            double l = color[colorOffset];
            double a = color[colorOffset + 1];
            double b = color[colorOffset + 2];

            double tmp;
            // Worked example: l = 100 with a = b = 0 gives dy = 1, so dx, dz and dy_dx are all 1
            // cubed = 1. The sums below then come to about 1.0 for each channel, which clamps to 1
            // and yields 255, 255, 255.
            double dy = (l + 16d) / 116d;
            // a shifts the x term up from dy and b shifts the z term down. Each value is then
            // cubed if it reaches the threshold, otherwise mapped by the linear formula, which can
            // give small or negative results for very low inputs.
            double dx = ((tmp = dy + a / 500d) >= 0.206896551724137931) ? tmp * tmp * tmp : 0.128418549346016646 * (tmp - 0.137931034482758621);
            double dz = ((tmp = dy - b / 200d) >= 0.206896551724137931) ? tmp * tmp * tmp : 0.128418549346016646 * (tmp - 0.137931034482758621);
            double dy_dx = ((tmp = dy) >= 0.206896551724137931) ? tmp * tmp * tmp : 0.128418549346016646 * (tmp - 0.137931034482758621);
            // Each channel is a weighted sum of the three curved values times a per-channel scale.
            // Results can fall below 0 or above 1, which the clamps below absorb.
            double tr = (3.2404490 * dx - 1.5371360 * dy_dx - 0.4985310 * dz) * 0.8300260;
            double tg = (-0.9692650 * dx + 1.8760110 * dy_dx + 0.04155600070953369 * dz) * 1.054520;
            double tb = (0.0556430 * dx - 0.2040260 * dy_dx + 1.0572290 * dz) * 1.1003;

            // Each channel is clamped to 0..1, square-rooted and scaled to 255, and the added 0.5
            // makes the cast round instead of truncate. For example, tr = 0.25 gives sqrt 0.5,
            // then 127.5 + 0.5 = 128.
            rgb[rgbOffset] = (byte)(Math.Sqrt((tr < 0d) ? 0d : (tr > 1) ? 1 : tr) * 255d + .5d);
            rgb[rgbOffset + 1] = (byte)(Math.Sqrt((tg < 0d) ? 0d : (tg > 1) ? 1 : tg) * 255d + .5d);
            rgb[rgbOffset + 2] = (byte)(Math.Sqrt((tb < 0d) ? 0d : (tb > 1) ? 1 : tb) * 255d + .5d);
        }

        /// <summary>
        /// Repeats the ConvertToRgb math exactly, so a change to one method's constants must be
        /// made in the other too.
        /// </summary>
        internal override void ToDeviceComponents(double[] color, int colorOffset, double[] rgb, int rgbOffset)
        {
            double l = color[colorOffset];
            double a = color[colorOffset + 1];
            double b = color[colorOffset + 2];

            double dx, dz;
            double tmp;
            double dy = (l + 16d) / 116d;
            dx = ((tmp = dy + a / 500d) >= 0.206896551724137931) ? tmp * tmp * tmp : 0.128418549346016646 * (tmp - 0.137931034482758621);
            dz = ((tmp = dy - b / 200d) >= 0.206896551724137931) ? tmp * tmp * tmp : 0.128418549346016646 * (tmp - 0.137931034482758621);
            double dy_dx = ((tmp = dy) >= 0.206896551724137931) ? tmp * tmp * tmp : 0.128418549346016646 * (tmp - 0.137931034482758621);
            double tr = (3.2404490 * dx - 1.5371360 * dy_dx - 0.4985310 * dz) * 0.8300260;
            double tg = (-0.9692650 * dx + 1.8760110 * dy_dx + 0.04155600070953369 * dz) * 1.054520;
            double tb = (0.0556430 * dx - 0.2040260 * dy_dx + 1.0572290 * dz) * 1.1003;

            // Same clamp and square root as ConvertToRgb, but the values stay in 0..1 rather than
            // being scaled to bytes.
            rgb[rgbOffset] = Math.Sqrt((tr < 0d) ? 0d : (tr > 1) ? 1 : tr);
            rgb[rgbOffset + 1] = Math.Sqrt((tg < 0d) ? 0d : (tg > 1) ? 1 : tg);
            rgb[rgbOffset + 2] = Math.Sqrt((tb < 0d) ? 0d : (tb > 1) ? 1 : tb);
        }

        /// <summary>
        /// Creates a color from color components.
        /// </summary>
        /// <param name="colorComponents">Color components.</param>
        /// <returns>Color.</returns>
        internal override PdfColor CreateColor(double[] colorComponents)
        {
            // Reads indices 0, 1 and 2 with no offset, so colorComponents must hold at least three
            // values.
            PdfLabColor result = new PdfLabColor(this);

            result.L = colorComponents[0];
            result.A = colorComponents[1];
            result.B = colorComponents[2];

            return result;
        }
    }
}
