using System.IO;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Transforms;
using Xunit;

namespace Enterprise.Tests
{
    public class PdfBarcodeAndColourTests
    {
        private static PdfPage SavedAndLoaded(PdfFixedDocument document)
        {
            MemoryStream output = new MemoryStream();
            document.Save(output);
            return new PdfFixedDocument(new MemoryStream(output.ToArray())).Pages[0];
        }

        // The filled paths of a barcode drawn alone, each as "left-right", in drawing order.
        private static string Bars(PdfBarcode barcode)
        {
            PdfFixedDocument document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawBarcode(barcode, 50, 50);
            return string.Join(" ", new PdfContentExtractor(SavedAndLoaded(document)).ExtractVisualObjects(false).OfType<PdfPathVisualObject>()
                .Where(p => p.Brush != null)
                .Select(p => p.PathItems.Where(i => i.Points != null).SelectMany(i => i.Points).Min(q => q.X).ToString("0.###") + "-" +
                    p.PathItems.Where(i => i.Points != null).SelectMany(i => i.Points).Max(q => q.X).ToString("0.###")));
        }

        private static PdfRawImage RawImage(byte[] samples, int width, PdfColorSpace colorSpace, int bitsPerComponent)
        {
            PdfRawImage image = new PdfRawImage(new MemoryStream(samples));
            image.Width = width;
            image.Height = 1;
            image.ColorSpace = colorSpace;
            image.BitsPerComponent = bitsPerComponent;
            return image;
        }

        private static PdfCosDictionary XObjects(PdfPage page)
        {
            return (PdfCosDictionary)((PdfCosDictionary)page.ContentStreamContainer[PdfNames.Resources])[PdfNames.XObject];
        }

        [Fact]
        public void Code128OneCharacterOrNoneHasTheCheckBarsOfItsSubset()
        {
            // "A" (value 33) in subset A and "a" (value 65) in subset B: each check value equals
            // the character's own value, so the bars match the single-subset barcodes.
            Assert.Equal(Bars(new PdfCode128ABarcode("A")), Bars(new PdfCode128Barcode("A")));
            Assert.Equal(Bars(new PdfCode128BBarcode("a")), Bars(new PdfCode128Barcode("a")));

            // "Ac" has check value 65, the key of its own "A", so its check key is moved aside;
            // the next data on the same barcode starts afresh.
            PdfCode128Barcode barcode = new PdfCode128Barcode("Ac");
            Assert.True(barcode.Width > 0);
            barcode.Data = "A";
            Assert.Equal(Bars(new PdfCode128ABarcode("A")), Bars(barcode));
            // No data: start A (103), check value 0 (the space pattern) and stop.
            barcode.Data = "";
            Assert.Equal(Bars(new PdfCode128ABarcode("")), Bars(barcode));
        }

        [Fact]
        public void GrayTransformReadsIndexedSeparationColoursThroughTheirAlternate()
        {
            // Index 1 is tint 1 of a Separation whose CMYK alternate gives (1, 1, 1, 1): black.
            PdfIndexedColorSpace colorSpace = new PdfIndexedColorSpace();
            colorSpace.BaseColorSpace = new PdfSeparationColorSpace();
            colorSpace.ColorCount = 2;
            colorSpace.ColorTable = new byte[] { 0, 255 };
            PdfIndexedColor color = new PdfIndexedColor(colorSpace);
            color.ColorIndex = 1;
            PdfFixedDocument document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawRectangle(new PdfBrush(color), 50, 50, 100, 100);
            PdfPage page = SavedAndLoaded(document);

            new PdfPageTransformer(page).ApplyTransform(new PdfConvertToGrayTransform());

            PdfPathVisualObject path = new PdfContentExtractor(page).ExtractVisualObjects(false).OfType<PdfPathVisualObject>().Single();
            Assert.Equal(0, ((PdfGrayColor)path.Brush.Color).G, 3);
        }

        [Fact]
        public void GrayTransformKeepsTheImageSoftMaskAndDecodeArray()
        {
            // A red and a blue pixel, with a soft mask; the Decode array inverts each component.
            PdfRawImage image = RawImage(new byte[] { 255, 0, 0, 0, 0, 255 }, 2, new PdfRgbColorSpace(), 8);
            image.Mask = new PdfSoftMask(RawImage(new byte[] { 255, 0 }, 2, new PdfGrayColorSpace(), 8));
            PdfFixedDocument document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawImage(image, 50, 50, 100, 50);
            PdfPage page = SavedAndLoaded(document);
            PdfCosDictionary xObjects = XObjects(page);
            string name = xObjects.Keys.Single();
            PdfCosStream original = (PdfCosStream)xObjects[name];
            PdfCosArray decode = new PdfCosArray();
            foreach (int value in new[] { 1, 0, 1, 0, 1, 0 })
            {
                decode.Add(new PdfCosNumber(value));
            }
            original[PdfNames.Decode] = decode;

            new PdfPageTransformer(page).ApplyTransform(new PdfConvertToGrayTransform());

            PdfCosStream gray = (PdfCosStream)xObjects[name];
            Assert.Equal("/DeviceGray", gray.GetKeyValueAsString(PdfNames.ColorSpace, ""));
            Assert.Same(original[PdfNames.SMask], gray[PdfNames.SMask]);
            // Decoded, red is (0, 1, 1) and blue (1, 1, 0): 0.79 and 0.93 of white.
            byte[] samples = new byte[2];
            gray.DecodedStream.Read(samples, 0, 2);
            Assert.Equal(new byte[] { 201, 237 }, samples);
        }

        [Fact]
        public void GrayTransformKeepsAnImageOfAnotherDepthWhole()
        {
            // One yellow pixel at 16 bits per component.
            PdfRawImage image = RawImage(new byte[] { 255, 255, 255, 255, 0, 0 }, 1, new PdfRgbColorSpace(), 16);
            PdfFixedDocument document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawImage(image, 50, 50, 50, 50);
            PdfPage page = SavedAndLoaded(document);
            PdfCosDictionary xObjects = XObjects(page);
            PdfCosObject original = xObjects[xObjects.Keys.Single()];

            new PdfPageTransformer(page).ApplyTransform(new PdfConvertToGrayTransform());

            Assert.Same(original, xObjects[xObjects.Keys.Single()]);
        }
    }
}
