/*
 * Models an ICCBased color space, an array of the /ICCBased name and a profile stream whose
 * dictionary carries /N, /Alternate and /Range. Most properties read and write that stream's
 * dictionary directly, so the stream at index 1 must exist before any of them runs. Color
 * conversion does not use the profile data. ConvertToRgb and ToDeviceComponents forward to the
 * alternate space, which comes from /Alternate or else from /N.
 */
namespace Mivoza.Pdf.Graphics
{
    using System;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;

    // PDF ICC based colorspace class.
    public class PdfIccColorSpace : PdfColorSpace
    {
        PdfColorSpace alternate;

        // constructor for the PdfIccColorSpace class.
        internal PdfIccColorSpace(PdfCosArray cosColorSpace)
            : base(cosColorSpace)
        {
            // Element 1 is cast straight to a stream, so an array whose second element is not a
            // stream throws here.
            PdfCosStream profile = (PdfCosStream)this.CosArray[1];

            var alternate = profile[PdfNames.Alternate];

            if (alternate != null)
            {
                this.alternate = PdfColorSpace.CreateFromCosColorSpace(alternate);
            }

            // Without /Alternate, the component count chooses a device space: 1 for gray, 3 for
            // RGB, 4 for CMYK. Any other /N leaves the alternate unset.
            if (this.alternate == null)
            {
                int numComps = profile.GetKeyValueAsInteger("/N", 0);
                switch (numComps)
                {
                    case 1:
                        this.alternate = new PdfGrayColorSpace();
                        break;

                    case 3:
                        this.alternate = new PdfRgbColorSpace();
                        break;

                    case 4:
                        this.alternate = new PdfCmykColorSpace();
                        break;
                }
            }

            this.Type = PdfColorSpaceType.IccBased;
            this.strokeOperator = "SCN";
            this.fillOperator = "scn";
        }


        /// <summary>
        /// The profile stream is added before AlternateColorSpace and ColorComponents are set,
        /// because both setters write into CosArray[1].
        /// </summary>
        public PdfIccColorSpace()
            : base(new PdfCosArray())
        {
            this.CosArray.Add(new PdfCosName("/ICCBased"));
            PdfCosStream profile = new PdfCosStream();
            this.CosArray.Add(profile);

            this.AlternateColorSpace = new PdfRgbColorSpace();
            this.ColorComponents = 3;

            this.Type = PdfColorSpaceType.IccBased;
            this.strokeOperator = "SCN";
            this.fillOperator = "scn";
        }

        internal PdfCosArray CosArray
        {
            get
            {
                return this.CosObject as PdfCosArray;
            }
        }

        /// <summary>
        /// The raw profile bytes from the stream at index 1.
        /// </summary>
        public byte[] IccProfile
        {
            get
            {
                PdfCosStream profile = (PdfCosStream)this.CosArray[1];
                return (profile.Stream);
            }

            set
            {
                PdfCosStream profile = (PdfCosStream)this.CosArray[1];
                profile.Stream = value;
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
                PdfCosStream profile = (PdfCosStream)this.CosArray[1];

                // Null writes null under /Alternate, and the field is cleared just after.
                if (value == null)
                {
                    profile[PdfNames.Alternate] = null;
                }

                this.alternate = value;
                if (this.alternate != null)
                {
                    profile[PdfNames.Alternate] = this.alternate.CosObject;
                }
            }
        }

        public int ColorComponents
        {
            get
            {
                PdfCosStream profile = (PdfCosStream)this.CosArray[1];

                // A missing /N reads as 0.
                return profile.GetKeyValueAsInteger("/N", 0);
            }
            set
            {
                // Only the gray, RGB and CMYK counts are accepted, the same three the reading
                // constructor can map to an alternate.
                switch (value)
                {
                    case 1:
                    case 3:
                    case 4:
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(ColorComponents), "ColorComponents must be 1, 3 or 4.");
                }

                PdfCosStream profile = (PdfCosStream)this.CosArray[1];

                profile[PdfNames.N] = new PdfCosNumber(value);
            }
        }

        public double[] Range
        {
            get
            {
                // Returns null when /Range is absent or is not an array.
                double[] result = null;
                PdfCosStream profile = (PdfCosStream)this.CosArray[1];
                var range = profile[PdfNames.Range] as PdfCosArray;

                if (range != null)
                {
                    result = range.ToDoubleArray();
                }
                return result;
            }
            set
            {
                PdfCosStream profile = (PdfCosStream)this.CosArray[1];

                if (value != null)
                {
                    profile[PdfNames.Range] = new PdfCosArray(value);
                }
                else
                {
                    // Null writes null under /Range.
                    profile[PdfNames.Range] = null;
                }
            }
        }

        /// <summary>
        /// Comes from /N in the profile, not from the alternate space.
        /// </summary>
        public override int ColorComponentCount
        {
            get
            {
                return this.ColorComponents;
            }
        }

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
            // Components pass to the alternate unchanged, so they must already fit its ranges.
            this.alternate.ConvertToRgb(color, colorOffset, rgb, rgbOffset);
        }

        internal override void ToDeviceComponents(double[] srcColorComponents, int srcOffset, double[] dstColorComponents, int dstOffset)
        {
            this.alternate.ToDeviceComponents(srcColorComponents, srcOffset, dstColorComponents, dstOffset);
        }

        internal override PdfColor CreateColor(double[] comps)
        {
            PdfIccColor color = new PdfIccColor(this);
            // Only /N values are taken from comps. The ICC color's setter then checks the length
            // against the same count.
            color.ColorComponents = new double[this.ColorComponents];
            Array.Copy(comps, color.ColorComponents, color.ColorComponents.Length);
            return color;
        }
    }
}
