/*
 * Turns one frame of a TIFF stream, chosen once at construction, into a PDF image stream. The
 * constructors funnel into Initialize, which reads all directories, records the frame count and
 * calls LoadFrame. LoadFrame clamps the index, rejects JPEG, old JPEG and PackBits compression and
 * zero-sized frames, then builds CosStream and the color space. The disposeStream flag defaults to
 * false and is passed through to the frame's CreateImage.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Imaging.Tiff;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    public class PdfXLTiffImage : PdfImage
    {
        private TiffReader reader;
        private int frameCount;

        public PdfXLTiffImage(Stream stream) : this(stream, 0)
        {
        }

        public PdfXLTiffImage(Stream stream, bool disposeStream) : this(stream, 0, disposeStream)
        {
        }

        public PdfXLTiffImage(Stream stream, int frameIndex) : this(stream, frameIndex, false)
        {
        }
        
        public PdfXLTiffImage(Stream stream, int frameIndex, bool disposeStream)
        {
            Initialize(stream, frameIndex, disposeStream);
        }


        
        private void Initialize(Stream stream, int frameIndex, bool disposeStream)
        {
            reader = new TiffReader();
            reader.Read(stream, 0L, false, true);
            frameCount = reader.Directories.Count;
            LoadFrame(frameIndex, disposeStream);
        }

        public int FrameCount
        {
            get
            {
                return frameCount;
            }
        }

        public override int Width
        {
            get
            {
                return CosStream.GetKeyValueAsInteger("/Width", 0);
            }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Width", "Width cannot be less than or equal to zero.");
                }
                
                // Zero and negative values are refused; accepted ones are stored as PDF numbers
                // and read back as integers, with 0 when the entry is missing.
                base.CosStream[PdfNames.Width] = new PdfCosNumber((double)value);
            }
        }

        public override int Height
        {
            get
            {
                return CosStream.GetKeyValueAsInteger("/Height", 0);
            }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Height", "Height cannot be less than or equal to zero.");
                }
                base.CosStream[PdfNames.Height] = new PdfCosNumber((double)value);
            }
        }

        private void LoadFrame(int frameIndex, bool disposeStream)
        {
            // Out-of-range indexes are clamped, not rejected; with four frames, 9 loads frame 3
            // and -1 loads frame 0.
            if (frameIndex > reader.Directories.Count - 1)
            {
                frameIndex = reader.Directories.Count - 1;
            }
            if (frameIndex < 0)
            {
                frameIndex = 0;
            }
            TiffDirectory frame = reader.Directories[frameIndex];
            TiffField compressionEntry;
            TiffCompression compression;
            // Frames without a Compression field are accepted; only the three listed schemes are
            // refused.
            if (frame.Fields.ContainsKey(TiffFieldTag.Compression))
            {
                compressionEntry = frame.Fields[TiffFieldTag.Compression];
                compression = (TiffCompression)(int)compressionEntry.Value;
                if (((compression == TiffCompression.OldJpeg || compression == TiffCompression.Jpeg) || compression == TiffCompression.PackBits))
                {
                    throw new TiffDecodeException("Unsupported compression mode in TIFF image.");
                }
            }
            int width = frame.Width;
            int height = frame.Height;
            // A zero width or height makes the product zero and aborts before CosStream is
            // assigned.
            if (width * height == 0)
            {
                throw new TiffDecodeException("Invalid TIFF image, width or height is zero.");
            }
            base.CosStream = frame.CreateImage(disposeStream);
            // Read from the stream just created, so the color space matches the loaded frame.
            colorSpace = PdfColorSpace.CreateFromCosColorSpace(CosStream[PdfNames.ColorSpace]);
        }

    }
}
