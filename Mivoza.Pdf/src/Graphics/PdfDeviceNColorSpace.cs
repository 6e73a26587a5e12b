/*
 * Models a PDF DeviceN color space, which is an array of the /DeviceN name, a colorant name array,
 * an alternate color space and a tint transform function, plus optional attributes. The object
 * either wraps an array read from a document or builds a default one. The typed fields mirror the
 * array's elements, and each setter writes its new value back into the matching slot. Colors
 * convert to RGB or device components by running the tint transform, then handing its output to
 * the alternate space.
 */
namespace Mivoza.Pdf.Graphics
{
    using System;
    using System.Collections.Generic;
    using Mivoza.Pdf.PdfFunctions;
    using Mivoza.Pdf;
    using Mivoza.Pdf.Core.Cos;

    // PDF DeviceN colorspace class.
    public class PdfDeviceNColorSpace : PdfColorSpace
    {
        /// <summary>
        /// Maps a single tint value to the three RGB bytes it produced; it is only read and filled
        /// by ConvertToRgb for one-component colors.
        /// </summary>
        Dictionary<double, byte[]> componentCache;
        PdfDeviceNColorantNameCollection colorantNames;
        PdfFunction tintTransform;
        PdfColorSpace alternate;
        PdfDeviceNAttributes attributes;

        /// <summary>
        /// Reads the array as [/DeviceN, names, alternate, tint transform, attributes?]. Element 1
        /// is cast to an array, element 2 goes through the color space factory, and elements 3 and
        /// 4 are used only when they are dictionaries.
        /// </summary>
        internal PdfDeviceNColorSpace(PdfCosArray cosColorSpace)
            : base(cosColorSpace)
        {
            PdfCosArray nameArray = this.CosArray[1] as PdfCosArray;
            this.colorantNames = new PdfDeviceNColorantNameCollection(nameArray);

            var alternateColorSpace = this.CosArray.GetElement(2);
            this.alternate = PdfColorSpace.CreateFromCosColorSpace(alternateColorSpace);

            // When element 3 is not a PdfCosDictionary, the tintTransform field stays null.
            var tintTransform = this.CosArray[3] as PdfCosDictionary;
            if (tintTransform != null)
            {
                this.tintTransform = PdfFunction.CreateFromCosFunction(tintTransform);
            }

            // The attributes dictionary is optional, so it is read only when a fifth element
            // exists.
            if (this.CosArray.Length > 4)
            {
                PdfCosDictionary attributes = this.CosArray[4] as PdfCosDictionary;
                if (attributes != null)
                {
                    this.attributes = new PdfDeviceNAttributes(attributes);
                }
            }

            this.Type = PdfColorSpaceType.DeviceN;
            // SCN and scn are the content-stream operators that set stroke and fill colors in this
            // kind of space.
            this.strokeOperator = "SCN";
            this.fillOperator = "scn";

            this.componentCache = new Dictionary<double, byte[]>();
        }

        /// <summary>
        /// Builds a fresh array with no colorant names, a CMYK alternate and a PostScript tint
        /// transform. ColorComponentCount is 0 until names are added to ColorNames.
        /// </summary>
        public PdfDeviceNColorSpace()
            : base(new PdfCosArray())
        {
            this.CosArray.Add(new PdfCosName("/DeviceN"));

            PdfCosArray colorantNames = new PdfCosArray();
            this.CosArray.Add(colorantNames);

            this.colorantNames = new PdfDeviceNColorantNameCollection(colorantNames);

            this.alternate = new PdfCmykColorSpace();
            // The add order fixes the array layout that the index-based setters depend on: name at
            // 0, names at 1, alternate at 2 and function at 3.
            this.CosArray.Add(this.alternate.CosObject);

            // The program text is {dup dup dup}. It takes one input in 0..1 and leaves four copies
            // of it on the stack, so tint t becomes CMYK (t, t, t, t), matching the four Range
            // pairs.
            this.tintTransform = new PdfPostScriptFunction();
            this.tintTransform.Domain = new[] { 0.0, 1.0 };
            this.tintTransform.Range = new[] { 0.0, 1.0, 0.0, 1.0, 0.0, 1.0, 0.0, 1.0 };
            ((PdfPostScriptFunction)this.tintTransform).PostScript = new[] { (byte)'{', (byte)'d', (byte)'u', (byte)'p', (byte)' ', (byte)'d', (byte)'u', (byte)'p', (byte)' ', (byte)'d', (byte)'u', (byte)'p', (byte)'}' };

            this.CosArray.Add(this.tintTransform.CosDictionary);


            this.Type = PdfColorSpaceType.DeviceN;
            this.strokeOperator = "SCN";
            this.fillOperator = "scn";

            this.componentCache = new Dictionary<double, byte[]>();
        }

        /// <summary>
        /// Views the base CosObject as the underlying array; the constructors always build it as a
        /// PdfCosArray.
        /// </summary>
        internal PdfCosArray CosArray
        {
            get
            {
                return this.CosObject as PdfCosArray;
            }
        }

        public PdfFunction TintTransform
        {
            get
            {
                return this.tintTransform;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(TintTransform), "TintTransform cannot be null");
                }

                this.tintTransform = value;

                // Slot 3 is updated as well, so the written PDF uses the same function that
                // ConvertToRgb runs.
                this.CosArray[3] = this.tintTransform.CosDictionary;
            }
        }


        public PdfDeviceNColorantNameCollection ColorantNames
        {
            get
            {
                return this.colorantNames;
            }
        }

        public PdfColorSpace AlternateColorSpace
        {
            get
            {
                return this.alternate;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(AlternateColorSpace), "AlternateColorSpace cannot be null");
                }

                this.alternate = value;

                // Slot 2 is replaced to keep the serialized array in step with the field.
                this.CosArray[2] = this.alternate.CosObject;
            }
        }

        public PdfDeviceNAttributes Attributes
        {
            get
            {
                return this.attributes;
            }
            set
            {
                // Setting null drops the fifth element only when one exists. A non-null value is
                // stored at index 4.
                if ((value == null) && (this.CosArray.Length == 5))
                {
                    this.CosArray.RemoveAt(4);
                }

                this.attributes = value;

                if (this.attributes != null)
                {
                    this.CosArray[4] = this.attributes.CosDictionary;
                }
            }
        }

        /// <summary>
        /// One input component per colorant name.
        /// </summary>
        public override int ColorComponentCount
        {
            get
            {
                return this.colorantNames.Count;
            }
        }

        /// <summary>
        /// Reports the alternate's device type, because every conversion ends in the alternate
        /// space.
        /// </summary>
        internal override PdfColorSpaceType DeviceType
        {
            get
            {
                return this.alternate.DeviceType;
            }
        }

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            if (colorOffset != 0)
            {
                // A color inside a larger buffer is read from colorOffset on.
                double[] components = new double[this.ColorComponentCount];
                Array.Copy(color, colorOffset, components, 0, components.Length);
                color = components;
            }

            // Colors with more than one component skip the cache, because the cache is keyed by a
            // single double.
            if (color.Length > 1)
            {
                double[] altColor = this.tintTransform.Calculate(color);

                this.alternate.ConvertToRgb(altColor, 0, rgb, rgbOffset);
                return;
            }

            byte[] cashedRgb;
        
            // For one-component colors the tint value is the key. For example, a second call with
            // 0.5 copies the three bytes saved by the first call instead of running the function
            // again.
            if (this.componentCache.ContainsKey(color[0]))
            {
                cashedRgb = this.componentCache[color[0]];
                for (int x = 0; x < 3; x++)
                {
                    rgb[rgbOffset + x] = cashedRgb[x];
                }
                return;
            }

            // Cache miss: the tint goes through the function, and the alternate space writes RGB
            // straight into the caller's buffer.
            double[] alternateColor = this.tintTransform.Calculate(color);

            this.alternate.ConvertToRgb(alternateColor, 0, rgb, rgbOffset);

            // The cache keeps its own three-byte copy, so later writes to the caller's rgb buffer
            // do not change cached entries.
            byte[] cRgb = new byte[3];
            for (int x = 0; x < 3; x++)
            {
                cRgb[x] = rgb[rgbOffset + x];
            }

            this.componentCache[color[0]] = cRgb;


        }

        /// <summary>
        /// Same route as ConvertToRgb but without caching. The output holds the alternate space's
        /// device components, not RGB.
        /// </summary>
        internal override void ToDeviceComponents(double[] srcColorComponents, int srcOffset, double[] dstColorComponents, int dstOffset)
        {
            if (srcOffset != 0)
            {
                double[] components = new double[this.ColorComponentCount];
                Array.Copy(srcColorComponents, srcOffset, components, 0, components.Length);
                srcColorComponents = components;
            }

            double[] altColor = this.tintTransform.Calculate(srcColorComponents);

            this.alternate.ToDeviceComponents(altColor, 0, dstColorComponents, dstOffset);

        }

        /// <summary>
        /// Copies only the first ColorComponentCount values from comps. Extra values are ignored,
        /// and a shorter comps makes Array.Copy throw.
        /// </summary>
        internal override PdfColor CreateColor(double[] comps)
        {
            PdfDeviceNColor color = new PdfDeviceNColor(this);
            color.ColorComponents = new double[this.ColorComponentCount];
            Array.Copy(comps, color.ColorComponents, color.ColorComponents.Length);
            return color;
        }
    }
}
