using System;
using System.Collections.Generic;
using System.ComponentModel;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// PDF color Separation color space.
    /// </summary>
    public class PdfSeparationColorSpace : PdfColorSpace
    {
        private PdfFunction tintTransform;
        private PdfColorSpace alternateColorSpace;
        private Dictionary<double, byte[]> lookup;

        internal PdfSeparationColorSpace(PdfCosArray array)
            : base(array)
        {
            // Element 2 of the array holds the alternate color space and element 3 the tint
            // function; element 1 is the colorant name.
            PdfCosObject cosObj = cos.GetElement(2);
            alternateColorSpace = CreateFromCosColorSpace(cosObj);

            PdfCosDictionary cosDic = cos[3] as PdfCosDictionary;

            // If element 3 is not a dictionary, tintTransform stays null, and the conversions
            // below then have no function to call.
            if (cosDic != null)
            {
                tintTransform = PdfFunction.CreateFromCosFunction(cosDic);
            }

            type = PdfColorSpaceType.Separation;
            strokeOperator = "SCN";
            fillOperator = "scn";

            // The cache starts empty for each instance, so values from one color space never carry
            // over to another.
            lookup = new Dictionary<double, byte[]>();
        }

        /// <summary>
        /// Creates a new instance of PdfSeparationColorSpace class.
        /// </summary>
        public PdfSeparationColorSpace()
            : base(new PdfCosArray())
        {
            // Order matters: the elements must be added as the type name, colorant, alternate
            // space and then function, so that the indexes 1, 2 and 3 used by the properties line
            // up.
            cos.Add(PdfNames.Separation);
            cos.Add(PdfNames.All);

            // The default alternate is CMYK, so the tint function must produce four outputs,
            // matching the four Range pairs below.
            alternateColorSpace = new PdfCmykColorSpace();
            cos.Add(alternateColorSpace.ColorSpaceObject);

            tintTransform = new PdfPostScriptFunction();
            // One input in 0..1 maps to four outputs, each in 0..1; duplicating the tint gives
            // equal C, M, Y and K, e.g. tint 0.4 gives 0.4, 0.4, 0.4, 0.4.
            tintTransform.Domain = new double[] { 0, 1 };
            tintTransform.Range = new double[] { 0, 1, 0, 1, 0, 1, 0, 1 };
            ((PdfPostScriptFunction)tintTransform).PostScript = WinAnsiEncoding.Instance.Encode("{dup dup dup}");
            cos.Add(tintTransform.CosDictionary);

            type = PdfColorSpaceType.Separation;
            strokeOperator = "SCN";
            fillOperator = "scn";

            lookup = new Dictionary<double, byte[]>();
        }

        internal PdfCosArray cos
        {
            get
            {
                // Returns null if the underlying object is not an array; the indexers used
                // throughout then fail.
                return ColorSpaceObject as PdfCosArray;
            }
        }

        /// <summary>
        /// Gets or sets parameter that transforms color component values in this color space.
        /// </summary>
        public PdfFunction TintTransform
        {
            get
            {
                return tintTransform;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("TintTransform", "TintTransform cannot be null");
                }
                // Replacing the function does not clear the lookup cache, so tints converted
                // earlier keep their old RGB values.
                tintTransform = value;
                // Keeps the field and array element 3 in step, so the written object matches what
                // the conversions use.
                cos[3] = tintTransform.CosDictionary;
            }
        }

        /// <summary>
        /// Gets or sets colorant string which specifies color combination of Separation color space.
        /// </summary>
        public string Colorant
        {
            get
            {
                // Drops the first character, the leading slash of the name, before the rest is
                // passed on.
                string name = cos.GetElementAsString(1).Substring(1);

                return PdfUtils.UnescapeName(name);
            }
            set
            {
                // An empty string is rejected as well as null, even though the exception type
                // names only null.
                if (value == null || value.Length == 0)
                {
                    throw new ArgumentNullException("Colorant", "Colorant cannot be null or empty.");
                }

                // The slash is prefixed again here, mirroring the Substring(1) in the getter.
                cos[1] = new PdfCosName("/" + PdfUtils.EscapeName(value));
            }
        }

        /// <summary>
        /// Gets or sets a color space in which colors are represented in their standard or preferred representation.
        /// </summary>
        public PdfColorSpace AlternateColorSpace
        {
            get
            {
                return alternateColorSpace;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("AlternateColorSpace", "AlternateColorSpace cannot be null");
                }

                // Changing the alternate space does not clear the lookup cache, so tints converted
                // earlier keep their old RGB values.
                alternateColorSpace = value;
                cos[2] = alternateColorSpace.ColorSpaceObject;
            }
        }

        /// <summary>
        /// Gets number of color components in specified colorspace.
        /// </summary>
        public override int ColorComponentCount
        {
            get
            {
                // A separation color has a single tint component, whatever the alternate space's
                // component count.
                return 1;
            }
        }

        internal override Mivoza.Pdf.Graphics.PdfColorSpaceType DeviceType
        {
            get
            {
                // Reports the alternate space's value, not Separation, so callers see the type of
                // the space the tint is mapped into.
                return alternateColorSpace.DeviceType;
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
            byte[] cache;
            // The cache key is the tint value alone, so each distinct tint runs the tint function
            // and the alternate conversion only once per instance.
            if (lookup.ContainsKey(color[colorOffset]))
            {
                cache = lookup[color[colorOffset]];
                rgb[rgbOffset] = cache[0];
                rgb[rgbOffset + 1] = cache[1];
                rgb[rgbOffset + 2] = cache[2];
            }
            else
            {
                cache = new byte[3];
                // Only the tint at colorOffset is passed to the function.
                double[] rgbOut = tintTransform.Calculate(new double[] { color[colorOffset] });
                alternateColorSpace.ConvertToRgb(rgbOut, 0, rgb, rgbOffset);
                cache[0] = rgb[rgbOffset];
                cache[1] = rgb[rgbOffset + 1];
                cache[2] = rgb[rgbOffset + 2];
                // Stores a separate copy of the three bytes, so later writes to rgb do not change
                // the cached entry.
                lookup[color[colorOffset]] = cache;
            }
        }

        internal override void ToDeviceComponents(double[] source, int sourceOffset, double[] destination, int destinationOffset)
        {
            // The tint is first mapped into the alternate space, whose own routine then writes its
            // components at destinationOffset.
            double[] alternateColor = tintTransform.Calculate(new double[] { source[sourceOffset] });
            alternateColorSpace.ToDeviceComponents(alternateColor, 0, destination, destinationOffset);
        }

        internal override PdfColor CreateColor(double[] components)
        {
            PdfSeparationColor color = new PdfSeparationColor(this);
            // Only the first component is read, so the array must hold at least one value; a null
            // or empty array throws.
            color.Tint = components[0];
            return color;
        }
    }
}
