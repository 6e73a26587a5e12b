/*
 * Models an Indexed color space, an array of [/Indexed, base space, highest index, color table].
 * The table holds one byte per base component for each color. Init must run before ConvertToRgb or
 * ToDeviceComponents, because it builds the lookup tables both read. It fills rgbColorTable with
 * three RGB bytes per entry, and componentColorTable with each entry's device components as
 * doubles. Later changes to the table or base space do not rebuild tables that are already set.
 */
namespace Mivoza.Pdf.Graphics
{
    using Mivoza.Pdf.Core.Cos;
    using System;
    using Mivoza.Pdf;
    using Mivoza.Pdf.Core;

    // PDF indexed colorspace class.
    public class PdfIndexedColorSpace : PdfColorSpace
    {
        PdfColorSpace baseColorSpace;
        /// <summary>
        /// Three bytes per color, RGB order. It is null until Init runs.
        /// </summary>
        byte[] rgbColorTable;
        /// <summary>
        /// Device components per color, in rows as wide as the base space's device output. It is
        /// null until Init runs.
        /// </summary>
        double[] componentColorTable;

        internal PdfIndexedColorSpace(PdfCosArray cosColorSpace)
            : base(cosColorSpace)
        {
            var baseColorSpace = this.CosArray.GetElement(1);
            this.baseColorSpace = PdfColorSpace.CreateFromCosColorSpace(baseColorSpace);

            // An ICC base is replaced by a plain device space of the same type as its alternate.
            // Any other alternate type keeps the ICC space.
            PdfIccColorSpace iccBaseColorSpace = this.baseColorSpace as PdfIccColorSpace;
            if (iccBaseColorSpace != null)
            {
                switch (iccBaseColorSpace.AlternateColorSpace.Type)
                {
                    case PdfColorSpaceType.Gray:
                        this.baseColorSpace = new PdfGrayColorSpace();
                        break;

                    case PdfColorSpaceType.Rgb:
                        this.baseColorSpace = new PdfRgbColorSpace();
                        break;

                    case PdfColorSpaceType.Cmyk:
                        this.baseColorSpace = new PdfCmykColorSpace();
                        break;
                }
            }

            // A table given as a string is moved into a new stream at index 3, so ColorTable can
            // always read element 3 as a PdfCosStream.
            var colorTableString = this.CosArray.GetElement(3) as PdfCosString;

            if (colorTableString != null)
            {
                var colorTableStream = new PdfCosStream();
                colorTableStream.Stream = colorTableString.BinaryValue;
                this.CosArray[3] = colorTableStream;
            }

            this.Type = PdfColorSpaceType.Indexed;
        }

        /// <summary>
        /// Default: RGB base, highest index 0 and three zero bytes, which is one black entry.
        /// </summary>
        public PdfIndexedColorSpace()
            : base(new PdfCosArray())
        {
            this.CosArray.Add(PdfNames.Indexed);

            this.baseColorSpace = new PdfRgbColorSpace();
            this.CosArray.Add(this.baseColorSpace.CosObject);

            this.CosArray.Add(new PdfCosNumber(0));
            var colorTableStream = new PdfCosStream();
            colorTableStream.Stream = new byte[3];
            this.CosArray.Add(colorTableStream);

            this.Type = PdfColorSpaceType.Indexed;
        }

        internal PdfCosArray CosArray
        {
            get
            {
                return this.CosObject as PdfCosArray;
            }
        }

        public PdfColorSpace BaseColorSpace
        {
            get
            {
                return this.baseColorSpace;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(BaseColorSpace), "BaseColorSpace cannot be null");
                }

                this.baseColorSpace = value;

                this.CosArray[1] = this.baseColorSpace.CosObject;
            }
        }

        public int ColorCount
        {
            get
            {
                // The array stores the highest index, so the count is that value plus one. For
                // example, 255 gives 256 colors.
                return (int)(this.CosArray.GetElementAsNumber(2)) + 1;
            }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(ColorCount), "ColorCount cannot be less than or equal to zero.");
                }

                // Stores value - 1. For example, a count of 16 writes 15.
                this.CosArray[2] = new PdfCosNumber(value - 1);
            }
        }

        public byte[] ColorTable
        {
            get
            {
                var colorTableStream = this.CosArray[3] as PdfCosStream;
                // Returns the decoded table bytes, after any filter on the stream is applied.
                return ((PdfBlockStream)colorTableStream.DecodedStream).ToArray();
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(ColorTable), "ColorTable cannot be null");
                }

                var colorTableStream = this.CosArray[3] as PdfCosStream;

                // /Filter is removed because the new bytes are stored unencoded, so no earlier
                // filter stays attached to them.
                colorTableStream[PdfNames.Filter] = null;

                colorTableStream.Stream = value;
            }
        }

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public byte[] RgbColorTable
        {
            // Filled by Init and read by ConvertToRgb.
            get { return rgbColorTable; }
        }

        internal double[] ComponentColorTable
        {
            get
            {
                return componentColorTable;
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
                return this.baseColorSpace.DeviceType;
            }
        }

		/// <summary>
		/// Builds each lookup table only while it is null, so repeated calls do not redo the work.
		/// </summary>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public override void Init()
        {
            if (this.rgbColorTable == null)
            {
                PdfColorSpaceType colorSpaceType = this.baseColorSpace.Type;
                switch (colorSpaceType)
                {
                    case PdfColorSpaceType.Rgb:
                    case PdfColorSpaceType.CalRgb:
                        // RGB tables are already three bytes per entry and are used as they are.
                        this.rgbColorTable = this.ColorTable;
                        break;

                    case PdfColorSpaceType.Gray:
                    case PdfColorSpaceType.CalGray:
                        // Each gray byte is repeated into R, G and B. For example, table {0, 255}
                        // becomes {0,0,0, 255,255,255}.
                        var colorTable = this.ColorTable;
                        this.rgbColorTable = new byte[3 * colorTable.Length];

                        for (int x = 0; x < colorTable.Length; x++)
                        {
                            this.rgbColorTable[3 * x] = colorTable[x];
                            this.rgbColorTable[3 * x + 1] = colorTable[x];
                            this.rgbColorTable[3 * x + 2] = colorTable[x];
                        }
                        break;

                    // For other bases each entry's bytes are scaled to 0..1 and passed through the
                    // base space's ConvertToRgb. For example, with CMYK, entry 1 reads bytes 4 to
                    // 7 and writes RGB at offset 3.
                    default:

                        int count = this.ColorCount;
                        this.rgbColorTable = new byte[3 * count];
                        byte[] data = this.ColorTable;
                        int compCount = this.baseColorSpace.ColorComponentCount;
                        var compBuf = new double[compCount];

                        for (int i = 0; i < count; i++)
                        {
                            for (int j = 0; j < compCount; j++)
                            {
                                compBuf[j] = ReadTableComponent(data, i * compCount + j);
                            }

                            this.baseColorSpace.ConvertToRgb(compBuf, 0, this.rgbColorTable, i * 3);
                        }

                        break;

                }
            }
            
            if (componentColorTable == null)
            {
                
                switch (this.baseColorSpace.Type)
                {
                    case PdfColorSpaceType.Rgb:
                    case PdfColorSpaceType.CalRgb:
                        // rgbColorTable is set to the raw table again here, so both tables come
                        // from the same bytes.
                        this.rgbColorTable = this.ColorTable;
                        this.componentColorTable = new double[this.rgbColorTable.Length];

                        for (int x = 0; x < this.rgbColorTable.Length; x++)
                        {
                            // Each byte is scaled to 0..1. For example, 255 gives 1.0 and 51 gives
                            // 0.2.
                            this.componentColorTable[x] = (double)this.rgbColorTable[x] / 255.0;
                        }

                        break;

                    case PdfColorSpaceType.Gray:
                    case PdfColorSpaceType.CalGray:
                        var colorTable = this.ColorTable;
                        this.componentColorTable = new double[colorTable.Length];

                        for (int x = 0; x < colorTable.Length; x++)
                        {
                            this.componentColorTable[x] = (double)colorTable[x] / 255.0;
                        }

                        break;

                    // DeviceN entries are passed through the tint transform into the alternate
                    // space. Rows are therefore as wide as the alternate, not as wide as the
                    // number of colorants.
                    case PdfColorSpaceType.DeviceN:
                        {
                            int count = this.ColorCount;
                            byte[] data = this.ColorTable;
                            int compCount = this.baseColorSpace.ColorComponentCount;
                            var compBuf = new double[compCount];

                            int altCompCount = (this.baseColorSpace as PdfDeviceNColorSpace).AlternateColorSpace.ColorComponentCount;

                            this.componentColorTable = new double[altCompCount * count];


                            for (int i = 0; i < count; i++)
                            {
                                for (int j = 0; j < compCount; j++)
                                {
                                    compBuf[j] = ReadTableComponent(data, i * compCount + j);
                                }

                                this.baseColorSpace.ToDeviceComponents(compBuf, 0, this.componentColorTable, i * altCompCount);
                            }

                            break;
                        }

                    default:
                        {
                            int count = this.ColorCount;
                            byte[] data = this.ColorTable;
                            int compCount = this.baseColorSpace.ColorComponentCount;
                            var compBuf = new double[compCount];

                            int altCompCount = compCount;
                            // Separation bases also produce alternate-space components, so their
                            // row width is the alternate's count. Other bases keep their own
                            // count.
                            if (this.baseColorSpace is PdfSeparationColorSpace)
                            {
                                altCompCount = (this.baseColorSpace as PdfSeparationColorSpace).AlternateColorSpace.ColorComponentCount;
                            }

                            this.componentColorTable = new double[altCompCount*count];


                            for (int i = 0; i < count; i++)
                            {
                                for (int j = 0; j < compCount; j++)
                                {
                                    compBuf[j] = ReadTableComponent(data, i * compCount + j);
                                }

                                // Entry i fills componentColorTable from i × altCompCount onward.
                                this.baseColorSpace.ToDeviceComponents(compBuf, 0, this.componentColorTable, i * altCompCount);
                            }

                            break;
                        }

                }
            }
        }

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            // Entry k begins at byte 3k. For example, index 2 reads bytes 6 to 8.
            int index = 3 * (int)color[colorOffset];

            // The check needs all three bytes in range. An index outside the table leaves the
            // caller's rgb bytes unchanged.
            if (index >= 0 && index < rgbColorTable.Length - 2)
            {
                rgb[rgbOffset] = rgbColorTable[index];
                rgb[rgbOffset + 1] = rgbColorTable[index + 1];
                rgb[rgbOffset + 2] = rgbColorTable[index + 2];
            }
        }

        internal override void ToDeviceComponents(double[] srcColorComponents, int srcOffset, double[] dstColorComponents, int dstOffset)
        {
            var index = (int)srcColorComponents[srcOffset];
            // Rows of a DeviceN or Separation base hold its alternate's components, as Init lays them out.
            PdfDeviceNColorSpace deviceN = this.baseColorSpace as PdfDeviceNColorSpace;
            PdfSeparationColorSpace separation = this.baseColorSpace as PdfSeparationColorSpace;
            int n = deviceN != null ? deviceN.AlternateColorSpace.ColorComponentCount : (separation != null ? separation.AlternateColorSpace.ColorComponentCount : this.baseColorSpace.ColorComponentCount);
            for (int i = 0; i < n; i++)
            {
                // For example, with n = 4 and index 2, slots 8 to 11 are read. Slots past the
                // table, or a negative index, give 0.0.
                int tableIndex = n * index + i;
                dstColorComponents[dstOffset + i] = (index >= 0 && tableIndex < componentColorTable.Length) ? componentColorTable[tableIndex] : 0.0;
            }
        }

        /// <summary>
        /// Scales a table byte to 0..1. Reading past a short table gives 0.0 instead of throwing.
        /// </summary>
        private static double ReadTableComponent(byte[] data, int index)
        {
            return (index >= 0 && index < data.Length) ? (double)data[index] / 255.0 : 0.0;
        }

        internal override PdfColor CreateColor(double[] comps)
        {
            PdfIndexedColor color = new PdfIndexedColor(this);
            // The component is truncated to an int, and ColorIndex then checks it against
            // ColorCount.
            color.ColorIndex = (int)comps[0];
            return color;
        }
    }
}
