namespace Mivoza.Pdf.Imaging.Tiff
{
    using System.ComponentModel;
    using System.IO;
    using Mivoza.Pdf.Core;

    /// <summary>
    /// Represents the TIFF encoder.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TiffEncoder : ImageEncoder
    {
        /// <summary>
        /// Horizontal resolution.
        /// </summary>
        private int dpiX;

        /// <summary>
        /// Vertical resolution.
        /// </summary>
        private int dpiY;

        /// <summary>
        /// Images color map palette.
        /// </summary>
        private byte[] palette = null;

        /// <summary>
        /// A value indicating whether TIFF output should contain alpha channel. Applicable only for RGB images.
        /// </summary>
        private bool includeAlphaChannel;

        /// <summary>
        /// PhotometricInterpretation value.
        /// </summary>
        private short photometricInterpretation;

        /// <summary>
        /// Initializes a new instance of the TiffEncoder class.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="input">The input.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public TiffEncoder(int width, int height, PdfStream input)
            : base(width, height, input)
        {
            this.dpiX = 96;
            this.dpiY = 96;
            this.photometricInterpretation = 0;
        }

        /// <summary>
        /// Gets or sets the horizontal resolution.
        /// </summary>
        /// <value>The horizontal resolution.</value>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int DpiX
        {
            get 
            { 
                return dpiX;
            }

            set
            {
                this.dpiX = value;
            }
        }

        /// <summary>
        /// Gets or sets the value indicating vertical resolution.
        /// </summary>
        /// <value>The vertical resolution.</value>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int DpiY
        {
            get 
            { 
                return dpiY;
            }

            set
            {
                this.dpiY = value;
            }
        }

        /// <summary>
        /// Gets or sets the images color map palette.
        /// </summary>
        /// <value>The image color map palette.</value>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public byte[] Palette
        {
            get 
            { 
                return palette;
            }

            set
            {
                this.palette = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether TIFF output should contain alpha channel. Applicable only for RGB images.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IncludeAlphaChannel
        {
            get 
            { 
                return includeAlphaChannel;
            }

            set
            {
                this.includeAlphaChannel = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="PhotometricInterpretation"/> value.
        /// </summary>
        /// <value>The <see cref="PhotometricInterpretation"/> value.</value>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public short PhotometricInterpretation
        {
            get 
            { 
                return photometricInterpretation;
            }

            set
            {
                this.photometricInterpretation = value;
            }
        }

        /// <summary>
        /// Encodes the target output.
        /// </summary>
        /// <param name="outputStream">The target output.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Encode(Stream outputStream)
        {
            this.EncodeFrame(outputStream, 3);
        }

        /// <summary>
        /// Encodes the frame.
        /// </summary>
        /// <param name="outputStream">The stream for encoded image data.</param>
        /// <param name="frameType">The frame type.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void EncodeFrame(Stream outputStream, int frameType)
        {
            BinaryWriter writer = new BinaryWriter(outputStream);

            // Bit 2 of frameType writes the file header, so only the first frame of a multi-page
            // file should set it; bit 1 marks the last frame.
            if ((frameType & 2) == 2)
            {
                writer.Write((short)0x4949);
                writer.Write((short)42);
                // The first directory always starts at byte 8, straight after this header.
                writer.Write(8);
            }

            long headerOffset = outputStream.Position;

            short fieldCount = this.palette != null ? (short)16 : (short)15;
            if (this.includeAlphaChannel)
            {
                fieldCount++;
            }

            writer.Write(fieldCount);

            this.WriteTag(writer, 0x0100, 4, this.width); // image width [field tag, field type, count, value]
            this.WriteTag(writer, 0x0101, 4, this.height); // image height
            this.WriteTag(writer, 0x0102, 3, this.bitsPerComponent); // bits per sample
            if (this.photometricInterpretation == 0 || this.photometricInterpretation == 1)
            {
                if (this.bitsPerComponent == 1)
                {
                    // Compression 4 is used only for one-bit grey images; every other case stores
                    // the data uncompressed.
                    this.WriteTag(writer, 0x0103, 3, 4); // compression
                }
                else
                {
                    this.WriteTag(writer, 0x0103, 3, 1); // compression
                }
            }
            else
            {
                this.WriteTag(writer, 0x0103, 3, 1); // compression
            }

            this.WriteTag(writer, 0x0106, 3, this.photometricInterpretation); // photometric interpretation

            this.WriteTag(writer, 0x010A, 3, 1); // fill order

            int paletteLength = this.palette != null ? this.palette.Length * 2 : 0;
            // The layout is the entry count (2), the 12-byte entries, the next-directory offset
            // (4), two 8-byte resolution values, the palette, then the image data. Example: 15
            // fields with no palette at offset 8 gives 8+2+180+4+16 = 210.
            long imageDataOffset = headerOffset + 2 + (fieldCount * 12) + 4 + 8 + 8 + paletteLength;

            this.WriteTag(writer, 0x0111, 4, (int)imageDataOffset);

            int sampleCount = 1; // samples per pixel
            if (this.photometricInterpretation == 0 || this.photometricInterpretation == 1 || this.photometricInterpretation == 3)
            {
                sampleCount = 1;
            }
            else if (this.photometricInterpretation == 2)
            {
                sampleCount = 3;
                if (this.includeAlphaChannel)
                {
                    sampleCount++;
                }
            }
            else if (this.photometricInterpretation == 5)
            {
                sampleCount = 4;
            }

            this.WriteTag(writer, 0x0115, 3, sampleCount); // sample per pixel
            this.WriteTag(writer, 0x0116, 4, this.height);
            this.WriteTag(writer, 0x0117, 4, (int)this.input.Length); // strip byte count
            // The resolution values are stored before the palette, so their offsets are counted
            // back from the image data: 16 bytes back for x and 8 bytes back for y.
            this.WriteTag(writer, 0x011A, 5, (int)imageDataOffset - paletteLength - 16); // x resolution
            this.WriteTag(writer, 0x011B, 5, (int)imageDataOffset - paletteLength - 8); // y resolution
            this.WriteTag(writer, 0x0124, 4, 0); // t4 options
            this.WriteTag(writer, 0x0125, 4, 0); // t6 options

            this.WriteTag(writer, 0x0128, 3, 2); // resolution unit

            if (this.palette != null)
            {
                this.WriteTag(writer, 0x0140, 3, (int)imageDataOffset - paletteLength, this.palette.Length); // image color map
            }

            if (this.includeAlphaChannel)
            {
                this.WriteTag(writer, 0x0152, 3, 1); // extra samples per pixel
            }

            if ((frameType & 1) == 1)
            {
                writer.Write(0); // next image file directory offset
            }
            else
            {
                // For a frame that is not the last, the next directory is expected straight after
                // this frame's image data; this only lines up when the stream began at offset 0.
                writer.Write((int)imageDataOffset + (int)this.input.Length);
            }

            // Each resolution is a rational number whose denominator is 1, for example 96/1.
            writer.Write(this.dpiX);
            writer.Write(1);
            writer.Write(this.dpiY);
            writer.Write(1);

            if (this.palette != null)
            {
                // The palette is converted from RGB triples into the TIFF colour map layout of all
                // reds, then all greens, then all blues, each 16 bits with the byte repeated.
                // Example: a red value of 0x80 becomes 0x8080.
                byte[] calculatedPalette = new byte[paletteLength];
                int length = this.palette.Length / 3;
                for (int i = 0; i < length; i++)
                {
                    calculatedPalette[2 * i] = this.palette[3 * i];
                    calculatedPalette[(2 * i) + 1] = this.palette[3 * i];

                    calculatedPalette[2 * (i + length)] = this.palette[(3 * i) + 1];
                    calculatedPalette[(2 * (i + length)) + 1] = this.palette[(3 * i) + 1];

                    calculatedPalette[2 * (i + (2 * length))] = this.palette[(3 * i) + 2];
                    calculatedPalette[(2 * (i + (2 * length))) + 1] = this.palette[(3 * i) + 2];
                }

                outputStream.Write(calculatedPalette, 0, paletteLength);
            }

            this.input.WriteTo(outputStream);
        }

        /// <summary>
        /// Writes a directory entry with a count of one.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="tag">The field tag.</param>
        /// <param name="fieldType">The field type.</param>
        /// <param name="value">The value or value offset.</param>
        private void WriteTag(BinaryWriter writer, short tag, short fieldType, int value)
        {
            this.WriteTag(writer, tag, fieldType, value, 1);
        }

        /// <summary>
        /// Writes a directory entry.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="tag">The field tag.</param>
        /// <param name="fieldType">The field type.</param>
        /// <param name="value">The value or value offset.</param>
        /// <param name="count">The value count.</param>
        private void WriteTag(BinaryWriter writer, short tag, short fieldType, int value, int count)
        {
            writer.Write(tag);
            writer.Write(fieldType);
            writer.Write(count);
            writer.Write(value);
        }
    }
}
