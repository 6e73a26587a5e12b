using System;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Imaging
{
    /// <summary>
    /// Reads an image XObject or inline image into a PdfVisualImage: size, bits per component,
    /// colour space, mask flag and the image data. JPEG and JPEG 2000 data is kept encoded
    /// (format Jpeg/Jpeg2000); any other data is run through the stream's filters.
    /// </summary>
    internal static class PdfImageDecoder
    {
        internal static PdfVisualImage Decode(PdfCosStream image, bool decodeData)
        {
            return Decode(image, false, decodeData);
        }

        internal static PdfVisualImage Decode(PdfCosStream image, bool inline, bool decodeData)
        {
            PdfVisualImage result = new PdfVisualImage();
            result.ImageXObject = image;
            // The full key is tried first, then the inline abbreviation. If neither exists the
            // value is 0.
            result.Width = Number(image, "/Width", "/W");
            result.Height = Number(image, "/Height", "/H");
            result.IsImageMask = image.GetKeyValueAsBool("/ImageMask", false) || image.GetKeyValueAsBool("/IM", false);
            // An image mask is always 1 bit per component, whatever the dictionary says.
            result.BitsPerComponent = result.IsImageMask ? 1 : Number(image, "/BitsPerComponent", "/BPC");
            // Without a colour space entry, for example on masks, ColorSpace is left unset.
            PdfCosObject colorSpace = image[PdfNames.ColorSpace] ?? image["/CS"];
            if (colorSpace != null)
            {
                result.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpace);
            }

            string lastFilter = "";
            PdfCosArray filters = image[PdfNames.Filter] as PdfCosArray;
            // Under /F only a single name is read, not an array.
            PdfCosName filter = image[PdfNames.Filter] as PdfCosName ?? image["/F"] as PdfCosName;
            if (filters != null && filters.Length > 0)
            {
                lastFilter = filters.GetElementAsString(filters.Length - 1);
            }
            else if (filter != null)
            {
                lastFilter = filter.Value;
            }

            // The last filter decides the format because its output is the final data.
            // [/FlateDecode /DCTDecode] is JPEG once inflated.
            result.ImageFormat = lastFilter == "/DCTDecode" || lastFilter == "/DCT" ? PdfVisualImageFormat.Jpeg :
                (lastFilter == "/JPXDecode" ? PdfVisualImageFormat.Jpeg2000 : PdfVisualImageFormat.Raw);

            if (decodeData && image.InternalStream != null)
            {
                // Data is kept encoded only when the JPEG or JPEG 2000 filter is the sole one.
                // Chained filters are decoded fully instead.
                bool keepEncoded = result.ImageFormat != PdfVisualImageFormat.Raw && (filters == null || filters.Length == 1);
                result.ImageStream = keepEncoded ? image.InternalStream.Clone() : image.DecodedStream;
            }

            return result;
        }

        private static int Number(PdfCosDictionary dictionary, string key, string inlineKey)
        {
            return dictionary.GetKeyValueAsInteger(key, dictionary.GetKeyValueAsInteger(inlineKey, 0));
        }
    }
}
