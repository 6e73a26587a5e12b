/*
 * Decodes a PNG stream into a PDF image stream, names it with a random identifier and derives its
 * color space from the stream's /ColorSpace entry. Width and Height read and write the /Width and
 * /Height entries of that stream.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    public class PdfPngImage : PdfImage
    {
        public PdfPngImage(Stream stream)
        {
            Initialize(stream);
        }
        
        private void Initialize(Stream stream)
        {
            PngDecoder pngReader = new PngDecoder();
            pngReader.Read(stream);
            CosStream = pngReader.CreateImageStream();
            // A GUID in N format gives 32 hex digits with no hyphens, upper-cased here, so each
            // image gets a distinct /Image_ name.
            string text = Guid.NewGuid().ToString("N").ToUpper();
            CosStream[PdfNames.Name] = new PdfCosName("/Image_" + text);
            this.colorSpace = PdfColorSpace.CreateFromCosColorSpace(this.CosStream[PdfNames.ColorSpace]);
        }

        public override int Width
        {
            get
            {
                return CosStream.GetKeyValueAsInteger("/Width", 0);
            }
            set
            {
                // Values are stored as PDF numbers; the getter reads them back as integers and
                // reports 0 when the entry is absent.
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
