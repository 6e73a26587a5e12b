/*
 * Gives an image stream a uniform transparency by writing an 8-bit DeviceGray soft mask under
 * /SMask. When no mask exists, a new one is filled with one alpha byte per pixel. Otherwise the
 * existing mask's nonzero bytes are set to that alpha and its zero bytes stay zero. Either way the
 * mask data is Flate-encoded and /Length is updated.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    internal class PdfImageMaskTools
    {
        #region Constructors

        public PdfImageMaskTools()
        {
        }

        #endregion Constructors

        #region Methods

        internal static void ApplyConstantAlpha(PdfCosStream image, double alpha)
        {
            // A missing width or height reads as 0, which yields a mask of zero pixels.
            int width = image.GetKeyValueAsInteger("/Width", 0);

            int height = image.GetKeyValueAsInteger("/Height", 0);

            // Gray should be value from 0.0 to 1.0.

            PdfCosStream masks = image[PdfNames.SMask] as PdfCosStream;

            if (masks == null)
            {
                PdfBlockStream data = new PdfBlockStream();

                for (int i = 0; i < width * height; i++)
                {
                    // Alpha is expected in 0.0–1.0 and is mapped to a rounded byte: 0.5 gives
                    // 255×0.5+0.5 = 128 after truncation.
                    data.WriteByte((byte)(255d * alpha + 0.5));
                }

                masks = new PdfCosStream();
                masks[PdfNames.Width] = new PdfCosNumber(width);
                masks[PdfNames.Height] = new PdfCosNumber(height);
                masks[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
                masks[PdfNames.Filter] = PdfNames.FlateDecode;
                masks[PdfNames.Subtype] = PdfNames.Image;
                masks[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                masks.InternalStream = StreamFilters.EncodeFlate(data);
                // /Length records the encoded size, so it is read after the Flate step.
                masks[PdfNames.Length] = new PdfCosNumber(masks.Stream.Length);
                image[PdfNames.SMask] = masks;
            }
            else
            {
                PdfStream data = masks.DecodedStream;

                // Gray should be value from 0.0 to 1.0.

                byte color = (byte)(255d * alpha + 0.5);

                // Zero bytes stay fully transparent, and every other byte takes the constant
                // alpha.
                for (int i = 0; i < data.Length; i++)
                {
                    if (data.Peek() != 0)
                    {
                        data.WriteByte(color);
                    }
                    else
                    {
                        data.WriteByte(0);
                    }
                }

                masks.InternalStream = StreamFilters.EncodeFlate(data);
                masks[PdfNames.Length] = new PdfCosNumber(masks.Stream.Length);
            }
        }

        #endregion Methods
    }
}
