/*
 * Stores caller-supplied image bytes as a Flate-compressed PDF image stream. No dimensions or
 * color space are read from the data, so Width and Height report 0 until their entries are
 * written.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    public class PdfRawImage : PdfImage
    {
        public PdfRawImage(Stream stream)
        {
            Initialize(stream);
        }

        private void Initialize(Stream stream)
        {
            // The /Filter entry must name FlateDecode because the stored bytes are the compressed
            // form, so readers inflate them before use.
            CosStream.InternalStream = StreamFilters.EncodeFlate(stream);
            CosStream[PdfNames.Filter] = PdfNames.FlateDecode;
        }

        public override int Width
        {
            get
            {
                return CosStream.GetKeyValueAsInteger("/Width", 0);
            }
            set
            {
                // Zero and negative sizes are rejected before the entry is written; the getter
                // reads the number back as an integer.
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
