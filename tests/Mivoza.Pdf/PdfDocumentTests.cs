/*
 * Checks documents that are saved and loaded back: barcode geometry and text, compressed content,
 * pen-only text, DeviceN colour copies, SVG import, AES-256 encryption, a file without a root
 * entry and standard font metrics. Most tests build a page in memory, save it to a MemoryStream
 * and reload the bytes as a new PdfFixedDocument. They then inspect the result with
 * PdfContentExtractor or by searching the raw file bytes. MakeDocument provides the shared
 * one-page document, Text extracts the first page's text, and Bars reduces a drawn barcode to the
 * vertical extent of each filled path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Svg;
using Xunit;

namespace Enterprise.Tests
{
    public class PdfDocumentTests
    {
        // A page with text, a line and a Code 39 barcode, saved to bytes.
        private static byte[] MakeDocument(bool compress)
        {
            PdfFixedDocument document = new PdfFixedDocument();
            PdfPage page = document.Pages.Add();
            page.Graphics.DrawString("Gait report", new PdfStandardFont(PdfStandardFontFace.Helvetica, 20), new PdfBrush(new PdfRgbColor(0, 0, 0)), 50, 50);
            page.Graphics.DrawLine(new PdfPen(new PdfRgbColor(255, 0, 0), 2), 50, 100, 300, 100);
            page.Graphics.DrawBarcode(new PdfCode39Barcode("ABC123"), 50, 150);
            page.Graphics.DrawBarcode(new PdfCode128Barcode("Code128"), 50, 250);
            if (compress)
            {
                // Compression is applied only on request, and
                // FlateCompressedContentDecompressesBack depends on it. Without it, the page
                // content stays plain text in the file.
                page.Graphics.CompressAndClose();
            }
            MemoryStream output = new MemoryStream();
            document.Save(output);
            return output.ToArray();
        }

        /// <summary>
        /// Extracts the text of the first page only.
        /// </summary>
        internal static string Text(PdfFixedDocument document)
        {
            return new PdfContentExtractor(document.Pages[0]).ExtractText();
        }

        // The bars of a barcode drawn alone at 50, 50 with no background, each as { top, bottom }
        // measured down from the top of the page, in drawing order.
        private static List<double[]> Bars(PdfBarcode barcode)
        {
            // Clearing the background leaves the filled paths as bars only. A background fill
            // would otherwise be counted as the first bar.
            barcode.BackgroundColor = null;
            PdfFixedDocument document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawBarcode(barcode, 50, 50);
            MemoryStream output = new MemoryStream();
            document.Save(output);
            PdfPage page = new PdfFixedDocument(new MemoryStream(output.ToArray())).Pages[0];
            List<double[]> bars = new List<double[]>();
            foreach (PdfVisualObject item in new PdfContentExtractor(page).ExtractVisualObjects(false))
            {
                PdfPathVisualObject path = item as PdfPathVisualObject;
                if (path != null && path.Brush != null)
                {
                    // A bar's top and bottom are the smallest and largest Y of all its points.
                    IEnumerable<double> ys = path.PathItems.Where(p => p.Points != null).SelectMany(p => p.Points).Select(p => p.Y);
                    bars.Add(new[] { ys.Min(), ys.Max() });
                }
            }
            return bars;
        }

        [Fact]
        public void Code93DigitFourIsAsWideAsEveryOtherSymbol()
        {
            // Every Code 93 symbol is nine modules wide: "4" gives data 4, checks 4 and C.
            Assert.Equal(new PdfCode93Barcode("5").Width, new PdfCode93Barcode("4").Width, 6);
        }

        [Fact]
        public void PlanetDigitsHaveThreeTallBarsAndTwoShort()
        {
            // Twelve zeros and check digit 0: a PLANET 0 is short, short, tall, tall, tall.
            List<double[]> bars = Bars(new PdfPlanetBarcode("000000000000"));
            // The first bar is a frame bar and is taken as the full height. The checks below allow
            // 0.01 below it to absorb rounding.
            double tall = bars[0][1] - bars[0][0];

            // Thirteen digits of 5 bars each, plus one frame bar at each end, gives 13 * 5 + 2 =
            // 67. Skip(1) steps over the leading frame bar to reach the first digit.
            Assert.Equal(67, bars.Count);
            Assert.Equal(new[] { false, false, true, true, true }, bars.Skip(1).Take(5).Select(b => b[1] - b[0] > tall - 0.01));
            // Three tall bars for each of the 13 digits plus the 2 frame bars gives 39 + 2 = 41.
            Assert.Equal(41, bars.Count(b => b[1] - b[0] > tall - 0.01));
        }

        [Fact]
        public void PostalBarsUnderTopTextKeepTheTopQuietZone()
        {
            // The text is placed on top with a top quiet zone of 10. The bars' bottom edge must
            // still sit at the start of the bottom quiet zone.
            PdfPostNetBarcode barcode = new PdfPostNetBarcode("12345");
            barcode.BarcodeTextPosition = PdfBarcodeTextPosition.Top;
            barcode.QuietZones.Top = 10;
            List<double[]> bars = Bars(barcode);

            // The bars end where the bottom quiet zone starts.
            Assert.Equal(50 + barcode.Height - barcode.QuietZones.Bottom * barcode.XDimension, bars[0][1], 3);
        }

        [Fact]
        public void SavedDocumentLoadsWithItsPagesAndText()
        {
            PdfFixedDocument loaded = new PdfFixedDocument(new MemoryStream(MakeDocument(false)));

            Assert.Equal(1, loaded.Pages.Count);
            Assert.Contains("Gait report", Text(loaded));
        }

        [Fact]
        public void FlateCompressedContentDecompressesBack()
        {
            byte[] pdf = MakeDocument(true);
            // Code page 28591 maps every byte to one character, so compressed binary data survives
            // the string search.
            string raw = Encoding.GetEncoding(28591).GetString(pdf);

            Assert.Contains("/FlateDecode", raw);
            // An uncompressed content stream would hold the literal string "(Gait report)". Its
            // absence shows the content was compressed, while extraction still finds the text.
            Assert.DoesNotContain("(Gait report)", raw);
            Assert.Contains("Gait report", Text(new PdfFixedDocument(new MemoryStream(pdf))));
        }

        [Fact]
        public void BarcodeIsDrawnAsBarsWithItsText()
        {
            PdfFixedDocument loaded = new PdfFixedDocument(new MemoryStream(MakeDocument(false)));
            StringBuilder content = new StringBuilder();
            // The test expects the page's Contents entry to be an array of streams. It decodes
            // each one and joins them as ASCII before counting bar paths.
            PdfCosArray contents = (PdfCosArray)loaded.Pages[0].ContentStreamContainer[PdfNames.Contents];
            for (int i = 0; i < contents.Length; i++)
            {
                PdfStream data = ((PdfCosStream)contents[i]).DecodedStream;
                byte[] bytes = new byte[data.Length];
                data.Read(bytes, 0, bytes.Length);
                content.Append(Encoding.ASCII.GetString(bytes));
            }

            // "*ABC123*" is 8 symbols of 5 bars each and the Code 128 one 10 symbols of 3 bars,
            // every bar a filled path.
            Assert.True(content.ToString().Split(new[] { "h\nf\n" }, System.StringSplitOptions.None).Length - 1 >= 70);
            Assert.Contains("ABC123", Text(loaded));
            Assert.Contains("Code128", Text(loaded));
        }

        [Fact]
        public void UspsAndFunctionCharBarcodesAreDrawnWithTheirText()
        {
            PdfFixedDocument document = new PdfFixedDocument();
            PdfPage page = document.Pages.Add();
            // 21 digits that do not start with "91", and Code 128C data led by the function char.
            page.Graphics.DrawBarcode(new PdfUspsPicBarcode("920551234567890123456"), 50, 50);
            page.Graphics.DrawBarcode(new PdfCode128CBarcode("\u00f0123"), 50, 200);
            MemoryStream output = new MemoryStream();
            document.Save(output);

            // Contains checks only the first twenty digits, grouped by fours as the barcode's text
            // shows them.
            Assert.Contains("9205 5123 4567 8901 2345", Text(new PdfFixedDocument(new MemoryStream(output.ToArray()))));
        }

        [Fact]
        public void PenOnlyUnderlinedTextIsDrawn()
        {
            PdfFixedDocument document = new PdfFixedDocument();
            PdfPage page = document.Pages.Add();
            PdfStandardFont font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 20);
            font.Underline = true;
            // The brush is null, so the underlined text is drawn by the pen alone. The second call
            // adds a Width, so layout both with and without a width is covered.
            PdfStringAppearanceOptions appearance = new PdfStringAppearanceOptions(font, new PdfPen(new PdfRgbColor(0, 0, 255), 1), null);
            page.Graphics.DrawString("Left foot", appearance, new PdfStringLayoutOptions { X = 50, Y = 50 });
            page.Graphics.DrawString("Right foot", appearance, new PdfStringLayoutOptions { X = 50, Y = 100, Width = 300 });
            MemoryStream output = new MemoryStream();
            document.Save(output);

            string text = Text(new PdfFixedDocument(new MemoryStream(output.ToArray())));
            Assert.Contains("Left foot", text);
            Assert.Contains("Right foot", text);
        }

        [Fact]
        public void DeviceNColorCopiesAllItsComponents()
        {
            PdfDeviceNColorSpace space = new PdfDeviceNColorSpace();
            space.ColorantNames.Add("Cyan");
            space.ColorantNames.Add("Magenta");

            // The copy must keep one component per colorant name, which is two here.
            Assert.Equal(2, ((PdfDeviceNColor)new PdfDeviceNColor(space).Copy()).ColorComponents.Length);
        }

        [Fact]
        public void MsiPlesseyCheckOfTenIsDrawnAsTwoDigits()
        {
            // "6" weighs 6 * 2 = 12, remainder 1 modulo 11, so the check is 11 - 1 = 10.
            PdfMsiPlesseyBarcode barcode = new PdfMsiPlesseyBarcode("6");
            // ShowCheckSum puts the check digits into the drawn text, so "610" is the data "6"
            // followed by the two-digit check 10.
            barcode.ShowCheckSum = true;
            PdfFixedDocument document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawBarcode(barcode, 50, 50);
            MemoryStream output = new MemoryStream();
            document.Save(output);

            Assert.Contains("610", Text(new PdfFixedDocument(new MemoryStream(output.ToArray()))));
        }

        [Fact]
        public void SvgViewBoxOriginAndPairsAfterAMoveAreKept()
        {
            // The view box starts at 10,10 and the pairs after the move are lines.
            string svg = "<svg xmlns='http://www.w3.org/2000/svg' viewBox='10 10 100 100'><path d='M10 10 20 20 30 10' stroke='black' fill='none'/></svg>";
            PdfSvgDrawing drawing = new PdfSvgDrawing(new MemoryStream(Encoding.UTF8.GetBytes(svg)));
            drawing.RenderSvgDrawing();
            PdfFixedDocument document = new PdfFixedDocument();
            document.Pages.Add().Graphics.DrawFormXObject(drawing, 0, 0, 100, 100);
            MemoryStream output = new MemoryStream();
            document.Save(output);

            string raw = Encoding.ASCII.GetString(output.ToArray());
            // The form's bounding box starts at 0, 0. The cm translation by -10, -10 moves the
            // view box origin 10, 10 onto it.
            Assert.Contains("/BBox [0  0  100  100  ]", raw);
            Assert.Contains("1 0 0 1 -10 -10 cm", raw);
            // The pairs after M become l operators, and the path ends in S, a stroke only, since
            // fill is none.
            Assert.Contains("10 10 m\n20 20 l\n30 10 l\nS", raw);
        }

        [Fact]
        public void Aes256AsTheReportWorkerUsesItNeedsThePassword()
        {
            // The report worker's steps: the plain PDF is written to the file, read back from the
            // same stream and saved again with AES-256, every permission off.
            string file = Path.Combine(Path.GetTempPath(), "mivoza-report-" + Path.GetRandomFileName() + ".pdf");
            // The file is opened ReadWrite so the same stream can be written, loaded from and
            // saved to again. The second save lands after the plain bytes.
            using (FileStream stream = new FileStream(file, FileMode.Create, FileAccess.ReadWrite))
            {
                byte[] plain = MakeDocument(false);
                stream.Write(plain, 0, plain.Length);
                PdfFixedDocument document = new PdfFixedDocument(stream);
                PdfAesSecurityHandler security = new PdfAesSecurityHandler();
                security.EnablePrint = false;
                security.EnableContentExtraction = false;
                security.EncryptMetadata = true;
                security.UserPassword = "s3cret";
                security.OwnerPassword = "s3cret";
                security.KeySize = 256;
                security.UseEnhancedPasswordValidation = true;
                document.Save(stream, security);
            }
            // The file is read only after the using block has closed the stream.
            byte[] encrypted = File.ReadAllBytes(file);
            File.Delete(file);

            // The encrypted copy follows the plain one in the file; readers take the last one.
            string text = Encoding.GetEncoding(28591).GetString(encrypted);
            // The search starts at the last "%PDF-" header. The earlier plain copy still holds the
            // literal text.
            Assert.DoesNotContain("(Gait report)", text.Substring(text.LastIndexOf("%PDF-")));
            Assert.Contains("Gait report", Text(new PdfFixedDocument(new MemoryStream(encrypted), "s3cret")));
            // Opening with no password and opening with a wrong password must both throw the
            // password exception.
            Assert.Throws<PdfInvalidPasswordException>(() => new PdfFixedDocument(new MemoryStream(encrypted)));
            Assert.Throws<PdfInvalidPasswordException>(() => new PdfFixedDocument(new MemoryStream(encrypted), "wrong"));
        }

        [Fact]
        public void FileWithoutRootIsRefused()
        {
            // The trailer has only /Size and no /Root, so loading must fail with exactly the
            // message below.
            byte[] broken = Encoding.ASCII.GetBytes("%PDF-1.4\n1 0 obj\n<< /Type /Catalog >>\nendobj\ntrailer\n<< /Size 2 >>\nstartxref\n0\n%%EOF\n");

            PdfInvalidDataException error = Assert.Throws<PdfInvalidDataException>(() => new PdfFixedDocument(new MemoryStream(broken)));
            Assert.Equal("Root entry is missing in file trailer.", error.Message);
        }

        [Fact]
        public void StandardFontSetBackFromACjkFaceUsesTheType1Metrics()
        {
            // The font is created with a CJK face and then switched. Metrics must follow the new
            // face rather than the first one.
            PdfStandardFont font = new PdfStandardFont(PdfStandardFontFace.HeiseiMinchoW3, 10);
            font.FontFace = PdfStandardFontFace.Helvetica;

            Assert.Equal("Helvetica", font.Metrics.Name);
        }
    }
}
