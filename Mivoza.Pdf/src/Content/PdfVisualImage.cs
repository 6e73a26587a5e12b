/*
 * Wraps one image XObject taken from a page: its dictionary, its pixel or encoded data stream,
 * where it sits on the page, its color space, and an optional mask image or color-key range. Save
 * writes the stream as is, or re-encodes it as TIFF or PNG. JPEG data is decoded first through
 * PdfImageDecoder, and color spaces the encoders cannot take are converted to RGB one pixel at a
 * time. The Clear methods zero pixels directly in the buffer of an in-memory stream for redaction,
 * choosing a routine by bits per pixel. Rows are assumed to be tightly packed, with 1-bit rows
 * rounded up to whole bytes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;
using System.IO;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Imaging.Png;
using Mivoza.Pdf.Imaging.Tiff;
using Mivoza.Pdf.Imaging;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents image XObject extracted from PDF document.
    /// </summary>
    public class PdfVisualImage
    {
        /// <summary>
        /// Creates new instance/ Not intended to be instantiated by client code, use factory method to create new instances.
        /// </summary>
        internal PdfVisualImage()
        {
        }

        /// <summary>
        /// Initializes new instance of PdfVisualImage class as deep copy of existing PdfVisualImage.
        /// </summary>
        /// <param name="source">Source image.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfVisualImage(PdfVisualImage source)
        {
            // The dictionary, corner array, color space and chroma-key array are assigned by
            // reference, so both instances share them. Only the stream goes through Clone, and the
            // mask is copied by recursing into this constructor. The source must have a non-null
            // image stream.
            this.imageDictionary = source.imageDictionary;
            this.isImageMask = source.isImageMask;
            this.imageFormat = source.imageFormat;
            this.width = source.width;
            this.height = source.height; //pdf image dimensions
            this.displayWidth = source.displayWidth;
            this.displayHeight = source.displayHeight; //image dimensions in page coordinates
            this.dpiX = source.dpiX; //ppi
            this.dpiY = source.dpiY; // ppi
            this.imageId = source.imageId;
            this.imageCorners = source.imageCorners;
            this.imageStream = source.imageStream.Clone();
            this.bitsPerComponent = source.bitsPerComponent;
            this.colorSpace = source.colorSpace;
            this.chromaKeyMask = source.chromaKeyMask;

            if (source.mask != null)
            {
                this.mask = new PdfVisualImage(source.mask);
            }
        }

        //image dictionary
        private PdfCosStream imageDictionary;
        internal PdfCosStream ImageXObject
        {
            get { return this.imageDictionary; }
            set { this.imageDictionary = value; }
        }

        //is image a mask image
        private bool isImageMask;
        /// <summary>
        /// Gets whether image is mark image.
        /// </summary>
        public bool IsImageMask
        {
            get { return this.isImageMask; }
            internal set { this.isImageMask = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool Interpolate
        {
            get
            {
                bool doInterpolation = false;
                // A missing /Interpolate entry, or one that is not a boolean, yields false.
                PdfCosBoolean o = this.imageDictionary[PdfNames.Interpolate] as PdfCosBoolean;
                if (o != null)
                {
                    doInterpolation = o.Value;
                }
                return doInterpolation;
            }
        }

        //original image format
        private PdfVisualImageFormat imageFormat;
        /// <summary>
        /// Gets imageformat.
        /// </summary>
        public PdfVisualImageFormat ImageFormat
        {
            get { return this.imageFormat; }
            internal set { this.imageFormat = value; }
        }

        private int width;
        /// <summary>
        /// Gets width of the image in pixels.
        /// </summary>
        public int Width
        {
            get { return this.width; }
            internal set { this.width = value; }
        }

        //original image height
        private int height;
        /// <summary>
        /// Gets height of the image in pixels.
        /// </summary>
        public int Height
        {
            get { return this.height; }
            internal set { this.height = value; }
        }

        //displayed image width
        private double displayWidth;
        /// <summary>
        /// Gets image width on the page when displayed [1/72 of inch].
        /// </summary>
        public double DisplayWidth
        {
            get { return this.displayWidth; }
            internal set { this.displayWidth = value; }
        }

        //displayed image height
        private double displayHeight;
        /// <summary>
        /// Gets image height on the page when displayed [1/72 of inch].
        /// </summary>
        public double DisplayHeight
        {
            get { return this.displayHeight; }
            internal set { this.displayHeight = value; }
        }

        //image ppi
        private double dpiX;
        /// <summary>
        /// Gets image resolution in dots per inch along horizontal axis for the image when displayed with DisplayWidth.
        /// </summary>
        public double DpiX
        {
            get { return this.dpiX; }
            internal set { this.dpiX = value; }
        }

        private double dpiY;
        /// <summary>
        /// Gets image resolution in dots per inch along vertical axis for the image when displayed with DisplayHeight.
        /// </summary>
        public double DpiY
        {
            get { return this.dpiY; }
            internal set { this.dpiY = value; }
        }

        //id of the image
        private string imageId;
        /// <summary>
        /// Gets id of the image in current page XObject resources.
        /// </summary>
        public string ImageID
        {
            get { return this.imageId; }
            internal set { this.imageId = value; }
        }

        //four coordinates of the image - if the image is skewed or rotated
        /// <summary>
        /// Gets image corner coordinates represented by four points.
        /// </summary>
        private PdfPoint[] imageCorners;
        public PdfPoint[] ImageCorners
        {
            get { return this.imageCorners; }
            internal set {
                this.imageCorners = value;
                // Display width is the distance from corner 0 to corner 1, and display height the
                // distance from corner 0 to corner 3. For corners (0,0), (100,0), (100,50), (0,50)
                // this gives 100 by 50 even when the image is rotated. The array must hold at
                // least four points, and corner 2 is not used.
                this.displayWidth = Math.Sqrt((imageCorners[0].X - imageCorners[1].X) * (imageCorners[0].X - imageCorners[1].X) +
                    (imageCorners[0].Y - imageCorners[1].Y) * (imageCorners[0].Y - imageCorners[1].Y));
                this.displayHeight = Math.Sqrt((imageCorners[0].X - imageCorners[3].X) * (imageCorners[0].X - imageCorners[3].X) +
                    (imageCorners[0].Y - imageCorners[3].Y) * (imageCorners[0].Y - imageCorners[3].Y));
            }
        }

        //the underlying image stream
        private PdfStream imageStream;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfStream ImageStream
        {
            get { return imageStream; }
            set { imageStream = value; }
        }

        //image stenciling mask 
        private PdfVisualImage mask;
        /// <summary>
        /// Gets Stencil Mask image.
        /// </summary>
        public PdfVisualImage Mask
        {
            get { return this.mask; }
            internal set { this.mask = value; }
        }

        /// <summary>
        /// Save only applies it for PNG output of RGB images, and only when it has at least six
        /// entries.
        /// </summary>
        private int[] chromaKeyMask;//2 elements if the component count is 1, 6 elements if the component count is 3
        /// <summary>
        /// Gets color values for color key masking array. Can be null. In that case image does not contain mask.
        /// Mask values are divided for color spaces with 1 color component where mask array contains 2 values (min, max)
        /// and color spaces with 3 color components where mask array contains 6 values in order R_min, R_max, G_min, G_max, B_min, B_max
        /// </summary>
        public int[] ChromaKeyMask
        {
            get { return this.chromaKeyMask; }
            internal set { this.chromaKeyMask = value; }
        }

        //bits per colro component
        private int bitsPerComponent;
        /// <summary>
        /// Gets bits per color value.
        /// </summary>
        public int BitsPerComponent
        {
            get { return this.bitsPerComponent; }
            internal set { this.bitsPerComponent = value; }
        }

        private PdfColorSpace colorSpace;
        /// <summary>
        /// Gets color space used by image. If color space is n/a (stencil masks), the this property returns null.
        /// </summary>
        public PdfColorSpace ColorSpace
        {
            get { return this.colorSpace; }
            internal set { this.colorSpace = value; }
        }

        /// <summary>
        /// Saves image data to the Stream.
        /// </summary>
        /// <param name="stream">Output stream.</param>
        /// <param name="imageSaveFormat">Format of the saved image.</param>
        public void Save(Stream stream, PdfVisualImageSaveFormat imageSaveFormat)
        {
            // Save needs extracted data and rewinds the stream at the end, so it can be called
            // again on the same instance.
            if (this.imageStream == null)
            {
                throw new InvalidOperationException("Image data has not been extracted for this image.");
            }

            // JPEG2000 data is never decoded here, so only a raw copy of it is possible.
            if (this.imageFormat == PdfVisualImageFormat.Jpeg2000 && imageSaveFormat != PdfVisualImageSaveFormat.Raw)
            {
                throw new InvalidOperationException("JPEG2000 images can be saved only in JPEG2000 format (PdfEmbeddedImageSaveFormat.Native).");
            }

            if (imageSaveFormat == PdfVisualImageSaveFormat.Raw)
            {
                this.imageStream.WriteTo(stream);
            }
            else
            {
                //in case of jpeg we need to decode the jpeg
                PdfStream s1 = this.imageStream;
                // A JPEG stream holds compressed bytes, so it is decoded through the dictionary to
                // get the samples the TIFF and PNG encoders expect. Other formats pass imageStream
                // through as it is.
                if (this.imageFormat == PdfVisualImageFormat.Jpeg)
                {
                    PdfVisualImage decoded = PdfImageDecoder.Decode(this.imageDictionary, true);
                    s1 = decoded.ImageStream;
                }

                switch (imageSaveFormat)
                {
                    case PdfVisualImageSaveFormat.Tiff:
						this.SaveTiff(s1, stream);
                    break;
                    case PdfVisualImageSaveFormat.Raw:
                    s1.WriteTo(stream);
                    break;
                    case PdfVisualImageSaveFormat.Png:
                    this.SavePng(s1, stream);
                    break;
                }
            }

            // This rewinds only imageStream; a decoded JPEG stream is a separate object and is
            // dropped.
            this.imageStream.Position = 0;
        }

        private void SaveTiff(PdfStream imageData, Stream output)
        {
            // One-bit images that are gray or have no color space (stencil masks) are
            // CCITT-compressed into a bilevel TIFF instead of being stored uncompressed.
            if (this.bitsPerComponent == 1 && (this.colorSpace == null || (this.colorSpace != null && this.colorSpace.Type == PdfColorSpaceType.Gray)))
            {

                CcittEncoder ccittEncoder = new CcittEncoder(this.width, this.height, imageData);

                PdfBlockStream ccittData = ccittEncoder.Encode();
                ccittEncoder = null;

                // TIFF photometric 1 means BlackIsZero and 0 means WhiteIsZero. A true /ImageMask
                // or a true /BlackIs1 in /DecodeParms switches to 0, and everything else keeps 1.
                short photometricInterpretation = 1;
                if (this.imageDictionary[PdfNames.ImageMask] != null)
                {
                    bool isMask = this.imageDictionary.GetKeyValueAsBool("/ImageMask", false);
                    photometricInterpretation = (short)(isMask ? 0 : 1);
                }
                else
                {
                    PdfCosDictionary decodeParams = this.imageDictionary[PdfNames.DecodeParms] as PdfCosDictionary;
                    if (decodeParams != null)
                    {
                        bool isBlackIs1 = decodeParams.GetKeyValueAsBool("/BlackIs1", false);
                        photometricInterpretation = (short)(isBlackIs1 ? 0 : 1);

                    }
                }

                TiffEncoder mono = new TiffEncoder(this.width, this.height, ccittData);
                mono.BitsPerComponent = this.bitsPerComponent;
                mono.PhotometricInterpretation = photometricInterpretation;
                mono.Encode(output);
            }
            else
            {
                TiffEncoder encoder = new TiffEncoder(this.width, this.height, imageData);
                encoder.BitsPerComponent = this.bitsPerComponent;
                // TIFF photometric codes are used: 2 for RGB, 1 for BlackIsZero gray, 3 for a
                // palette and 5 for separated (CMYK) data.
                switch (this.colorSpace.Type)
                {
                    case PdfColorSpaceType.Rgb:
                    case PdfColorSpaceType.CalRgb:
                            encoder.PhotometricInterpretation = 2;
                            break;
                    case PdfColorSpaceType.Gray:
                    case PdfColorSpaceType.CalGray:
                        encoder.PhotometricInterpretation = 1;
                            break;
                    case PdfColorSpaceType.Indexed: 
                            encoder.PhotometricInterpretation = 3;
                            (this.colorSpace as PdfIndexedColorSpace).Init();
                            encoder.Palette = (this.colorSpace as PdfIndexedColorSpace).RgbColorTable;
                            break;
                    case PdfColorSpaceType.Cmyk: 
                            encoder.PhotometricInterpretation = 5;
                            break;
                        default:
                        // For any other color space, each pixel is read as one byte per component,
                        // scaled to 0..1 (128 becomes about 0.502), converted to three RGB bytes,
                        // and then written as an RGB TIFF.
                        PdfBlockStream rgsStream=new PdfBlockStream();
                        byte[] rgbData=new byte[3];
                        byte[] inputData = new byte[this.colorSpace.ColorComponentCount];
                        double[] inputDataDouble = new double[this.colorSpace.ColorComponentCount];
                        for(int i=0;i< this.height;i++)
                        {
                            for(int j=0;j< this.width;j++)
                            {
                                imageData.Read(inputData, 0, inputData.Length);
                                for (int k = 0; k < inputDataDouble.Length; k++)
                                {
                                    inputDataDouble[k] = ((double)inputData[k]) / 255.0;
                                }
                                this.colorSpace.ConvertToRgb(inputDataDouble, 0, rgbData, 0);
                                rgsStream.Write(rgbData,0,3);
                            }
                        }
                        rgsStream.Position = 0;
                        encoder.Input = rgsStream;
                        encoder.PhotometricInterpretation = 2;
                        break;
                }
                encoder.Encode(output);
            }
        }

        private void SavePng(PdfStream imageData, Stream output)
        {
            // createData turns RGB data into RGBA. It is set by a mask of the same size with 8
            // bits per sample, read as one alpha byte per pixel, or by a chroma-key array of six
            // or more values.
            bool createData = false;
            PdfStream memoryStream = null;

            if (this.mask != null && this.mask.Width == this.Width && this.mask.Height == this.Height && this.mask.BitsPerComponent == 8)
            {
                memoryStream = this.mask.imageStream;
                memoryStream.Position = 0;
                createData = true;
            }

            if (this.chromaKeyMask != null && this.chromaKeyMask.Length >= 6)
            {
                createData = true;
            }

            // PNG takes gray, RGB and indexed samples directly, and no color space is treated as
            // gray. Every other color space goes through the per-pixel RGB conversion in the else
            // branch.
            if (this.colorSpace == null || this.colorSpace.Type == PdfColorSpaceType.Rgb || this.colorSpace.Type == PdfColorSpaceType.CalRgb ||
                this.colorSpace.Type == PdfColorSpaceType.Gray || this.colorSpace.Type == PdfColorSpaceType.CalGray || this.colorSpace.Type == PdfColorSpaceType.Indexed)
            {

                if (this.colorSpace != null && (this.colorSpace.Type == PdfColorSpaceType.Rgb || this.colorSpace.Type == PdfColorSpaceType.CalRgb))
                {
                    if (createData)
                    {
                        // Each pixel's three color bytes fill the first slots and the fourth slot
                        // is alpha. When both are present, the soft mask wins over the chroma key.
                        byte[] InputData = new byte[4];
                        imageData.Position = 0;
                        PdfBlockStream rgbaStream = new PdfBlockStream();

                        for (int i = 0; i < this.width * this.height; i++)
                        {
                            imageData.Read(InputData, 0, 3);
                            if (memoryStream != null)
                            {
                                InputData[3] = (byte)memoryStream.ReadByte();
                            }
                            else
                            {
                                byte maskByte = 255;
                                // A pixel inside all three key ranges becomes fully transparent.
                                // With a key of [250,255,250,255,250,255], the pixel (252,251,255)
                                // gets alpha 0, and (249,251,255) keeps 255.
                                if (InputData[0] >= chromaKeyMask[0] && InputData[0] <= chromaKeyMask[1]
                                    && InputData[1] >= chromaKeyMask[2] && InputData[1] <= chromaKeyMask[3]
                                    && InputData[2] >= chromaKeyMask[4] && InputData[2] <= chromaKeyMask[5])
                                {
                                    maskByte = 0;
                                }
                                InputData[3] = maskByte;
                            }
                            rgbaStream.Write(InputData, 0, InputData.Length);
                        }

                        rgbaStream.Position = 0;
                        imageData = rgbaStream;
                    }
                }

                PngEncoder encoder = new PngEncoder(this.width, this.height, imageData);
                encoder.BitsPerComponent = this.bitsPerComponent;
                // Images without a color space (stencil masks) are encoded as gray.
                if (this.colorSpace == null)
                {
                    encoder.ColorSpaceType = PdfColorSpaceType.Gray;
                }
                else
                {
                    encoder.ColorSpaceType = this.colorSpace.Type;
                    // As in the TIFF path, the indexed color space is initialized before its RGB
                    // table becomes the PNG palette.
                    if (this.colorSpace.Type == PdfColorSpaceType.Indexed)
                    {
                        (this.colorSpace as PdfIndexedColorSpace).Init();
                        encoder.Palette = (this.colorSpace as PdfIndexedColorSpace).RgbColorTable;
                    }
                }
                encoder.Encode(output);
            }
            else 
            {
                //other color spaces, convert to rgb manually 
                PdfBlockStream rgbaStream = new PdfBlockStream();
                // The output pixel is 3 bytes, or 4 when a soft mask supplies alpha after
                // conversion. The chroma key is not applied in this branch.
                int i = 3;
                if (memoryStream != null)
                {
                    i++;
                }
                byte[] rgbaColor = new byte[i];
                byte[] inputData = new byte[this.colorSpace.ColorComponentCount];
                double[] inputDataDouble = new double[this.colorSpace.ColorComponentCount];

                for (int y = 0; y < this.height; y++)
                {
                    for (int x = 0; x < this.width; x++)
                    {
                        imageData.Read(inputData, 0, inputData.Length);
                        for (int k = 0; k < inputDataDouble.Length; k++)
                        {
                            // As in the TIFF path, each component is taken as one byte and scaled
                            // to 0..1 before ConvertToRgb.
                            inputDataDouble[k] = ((double)inputData[k]) / 255.0;
                        }
                        this.colorSpace.ConvertToRgb(inputDataDouble, 0, rgbaColor, 0);
                        if (memoryStream != null)
                        {
                            rgbaColor[3] = (byte)memoryStream.ReadByte();
                        }
                        rgbaStream.Write(rgbaColor, 0, rgbaColor.Length);
                    }
                }
                rgbaStream.Position = 0;
                PngEncoder encoder = new PngEncoder(this.width, this.height, rgbaStream);
                encoder.BitsPerComponent = this.bitsPerComponent;
                encoder.Encode(output);
            }

            // The mask's stream is rewound so that a later Save can read its alpha bytes again
            // from the start.
            if (memoryStream != null)
            {
                memoryStream.Position = 0;
            }
        }

        internal void ClearImage()
        {
            // Zeroes every byte of the buffer, so imageStream must be a PdfMemoryStream for this
            // to work.
            PdfMemoryStream ms = this.imageStream as PdfMemoryStream;
            Array.Clear(ms.Buffer, 0, ms.Buffer.Length);
        }

        internal void ClearRectangle(int left, int top, int right, int bottom)
        {
            // Both bounds are inclusive: top 2 and bottom 4 clear rows 2, 3 and 4, each from left
            // to right.
            for (int j = top; j <= bottom; j++)
            {
                this.ClearRow(left, right, j);
            }
        }

        internal void ClearRow(int startX, int endX, int y)
        {
            // An endX of -1 means the row has nothing to clear. Reversed bounds are swapped so the
            // per-format routines can always walk left to right.
            if (endX == -1) return;
            if (endX < startX)
            {
                int temp = endX;
                endX = startX;
                startX = temp;
            }
            // Bits per pixel picks the routine. 8-bit RGB gives 24, 8-bit CMYK gives 32, 8-bit
            // gray or indexed gives 8, and a 1-bit mask with no color space gives 1. Any other
            // size, such as 16-bit samples, throws.
            int pixelSizeBits = this.bitsPerComponent * (this.colorSpace != null ? this.colorSpace.ColorComponentCount : 1);

            switch (pixelSizeBits)
            {
                case 1:
                this.ClearPixels1Bit(startX, endX, y);
                break;
                case 8:
                this.ClearPixels8Bit(startX, endX, y);
                break;
                case 24:
                this.ClearPixels24Bit(startX, endX, y);
                break;
                case 32:
                this.ClearPixels32Bit(startX, endX, y);
                break;
                default:
                throw new PdfUnsupportedDataException("Image format not supported for redaction.");
            }
        }

        private void ClearPixels1Bit(int startX, int endX, int y)
        {
            PdfMemoryStream ms = (PdfMemoryStream)this.imageStream;

            //get number of bits to clear 
            int length = endX - startX + 1;

            // Rows are rounded up to whole bytes with the leftmost pixel in the high bit, so a
            // width of 10 gives a pitch of 2 bytes.
            int pitch = (width + 7) / 8;
            int dataIndex = pitch * y + startX / 8;

            //clear the first byte
            int bitIndex = startX % 8;
            byte mask = ms.Buffer[dataIndex];

            // Example with startX 3 and endX 12: length is 10, bitIndex 3 and bitsInByte 5. The
            // mask is 0x1F before inversion, so only the top three bits of the first byte survive.
            // Five bits remain for the following bytes.
            int bitsInByte = Math.Min(length, 8 - bitIndex);
            int bitMask = 255 >> bitIndex; //bit masked used to clear the start of the byte
            bitMask &= 255 << 8 - (bitIndex + bitsInByte);	//clear the end of the byte
            bitMask = ~bitMask; //invert
            ms.Buffer[dataIndex] = (byte)(mask & bitMask);
            dataIndex++;
            length -= bitsInByte;

            //clear bytes
            while (length >= 8)
            {
                // Whole bytes lying fully inside the run are zeroed directly.
                ms.Buffer[dataIndex] = 0;
                dataIndex++;
                length -= 8;
            }

            //clear rest
            if (length > 0)
            {
                mask = ms.Buffer[dataIndex];
                // This clears the top length bits of the last byte. In the example above, the 5
                // remaining bits give a kept mask of 0x07, so only its three low bits survive.
                bitMask = ~(255 << 8 - length);
                mask = (byte)(mask & bitMask);
                ms.Buffer[dataIndex] = mask;
            }
        }

        private void ClearPixels8Bit(int startX, int endX, int y)
        {
            PdfMemoryStream ms = (PdfMemoryStream)this.imageStream;
            // One byte per pixel, with rows packed by width and no padding.
            int byteStart = this.width * y + startX;

            for (int i = startX; i <= endX; i++) ms.Buffer[byteStart++] = 0x00;
        }

        private void ClearPixels24Bit(int startX, int endX, int y)
        {
            PdfMemoryStream ms = (PdfMemoryStream)this.imageStream;
            // Three bytes per pixel, with each of the pixel's three samples set to 0.
            int sourcePitch = width * 3;
            int dataIndex = sourcePitch * y + 3 * startX;
            for (int i = startX; i <= endX; i++)
            {
                ms.Buffer[dataIndex++] = 0x00;
                ms.Buffer[dataIndex++] = 0x00;
                ms.Buffer[dataIndex++] = 0x00;
            }
        }

        private void ClearPixels32Bit(int startX, int endX, int y)
        {
            PdfMemoryStream ms = (PdfMemoryStream)this.imageStream;
            // Four bytes per pixel are zeroed; for a CMYK image, all-zero components mean no ink.
            int sourcePitch = width * 4;
            int dataIndex = sourcePitch * y + 4 * startX;
            for (int i = startX; i <= endX; i++)
            {
                ms.Buffer[dataIndex++] = 0x00;
                ms.Buffer[dataIndex++] = 0x00;
                ms.Buffer[dataIndex++] = 0x00;
                ms.Buffer[dataIndex++] = 0x00;
            }
        }

    }
}
