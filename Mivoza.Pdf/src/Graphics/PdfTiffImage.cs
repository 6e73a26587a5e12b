/*
 * Reads every directory of a TIFF stream up front and exposes one of them at a time as a PDF image
 * stream. Setting ActiveFrame clamps the index to the available frames and rejects JPEG, old JPEG
 * and PackBits compression and zero-sized frames. It then rebuilds CosStream and the color space
 * from that frame, so switching frames replaces the image data in place.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Imaging.Tiff;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    public class PdfTiffImage : PdfImage
    {
        /// <summary>
        /// Kept after construction because ActiveFrame reads other directories from it later.
        /// </summary>
        private TiffReader reader;
        private int frameCount;
        private int activeFrame;

        public PdfTiffImage(Stream stream) : this(stream, 0)
        {
        }

        public PdfTiffImage(Stream stream, int frameIndex)
        {
            Initialize(stream, frameIndex);
        }
        
        private void Initialize(Stream stream, int frameIndex)
        {
            reader = new TiffReader();
            reader.Read(stream);
            frameCount = reader.Directories.Count;
            // The -1 sentinel makes the first assignment differ from the stored value, so frame 0
            // or any other valid index gets loaded.
            this.activeFrame = -1;
            this.ActiveFrame = frameIndex;
        }

        public int FrameCount
        {
            get
            {
                return frameCount;
            }
        }

        public int ActiveFrame
        {
            get
            {
                return activeFrame;
            }
            set
            {
                // Assigning the current index again does nothing and leaves the existing CosStream
                // untouched.
                if (value != activeFrame)
                {
                    activeFrame = value;
                    // Out-of-range indexes are clamped, not rejected; e.g. 7 with three frames
                    // loads frame 2, and -4 loads frame 0.
                    if (activeFrame > reader.Directories.Count - 1)
                    {
                        activeFrame = reader.Directories.Count - 1;
                    }
                    if (activeFrame < 0)
                    {
                        activeFrame = 0;
                    }
                    TiffDirectory frame = reader.Directories[activeFrame];
                    TiffField compressionEntry;
                    TiffCompression compression;
                    // A frame without a Compression field passes this check.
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
                    if (width * height == 0)
                    {
                        throw new TiffDecodeException("Invalid TIFF image, width or height is zero.");
                    }
                    // The color space is derived from the new stream's /ColorSpace entry, so it
                    // matches the frame just loaded.
                    CosStream = frame.CreateImage(false);
                    colorSpace = PdfColorSpace.CreateFromCosColorSpace(CosStream[PdfNames.ColorSpace]);
                }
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
                CosStream[PdfNames.Width] = new PdfCosNumber((double)value);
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
                CosStream[PdfNames.Height] = new PdfCosNumber((double)value);
            }
        }
    }
}
