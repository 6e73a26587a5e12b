using System.IO;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Graphics;
using Xunit;

namespace Enterprise.Tests
{
    public class PdfReadAndSaveTests
    {
        private static PdfFixedDocument NewDocument()
        {
            PdfFixedDocument document = new PdfFixedDocument();
            PdfPage page = document.Pages.Add();
            page.Graphics.DrawString("Gait report", new PdfStandardFont(PdfStandardFontFace.Helvetica, 20), new PdfBrush(new PdfRgbColor(0, 0, 0)), 50, 50);
            return document;
        }

        [Fact]
        public void PlainCopySavedAfterAnEncryptedOneOpensWithoutPassword()
        {
            PdfFixedDocument document = NewDocument();
            PdfAesSecurityHandler security = new PdfAesSecurityHandler();
            security.UserPassword = "s3cret";
            security.OwnerPassword = "s3cret";
            document.Save(new MemoryStream(), security);

            MemoryStream plain = new MemoryStream();
            document.Save(plain);

            Assert.DoesNotContain("/Encrypt", Encoding.GetEncoding(28591).GetString(plain.ToArray()));
            Assert.Contains("Gait report", PdfDocumentTests.Text(new PdfFixedDocument(new MemoryStream(plain.ToArray()))));
        }

        [Fact]
        public void FragmentOfASearchHitKeepsItsFont()
        {
            MemoryStream saved = new MemoryStream();
            NewDocument().Save(saved);
            PdfFixedDocument loaded = new PdfFixedDocument(new MemoryStream(saved.ToArray()));

            PdfTextSearchResultCollection hits = new PdfContentExtractor(loaded.Pages[0]).SearchText("report");

            Assert.Equal(1, hits.Count);
            // Helvetica is not embedded, so there is no font data to give.
            Assert.Null(hits[0].TextFragments[0].GetEmbeddedFontData());
        }

        [Fact]
        public void ReadingAStreamLeavesItsDecodeParmsArrayAsItWas()
        {
            PdfCosStream stream = new PdfCosStream();
            PdfCosArray filters = new PdfCosArray();
            filters.Add(new PdfCosName("/ASCIIHexDecode"));
            PdfCosArray parms = new PdfCosArray();
            parms.Add(new PdfCosNull());
            stream["/Filter"] = filters;
            stream["/DecodeParms"] = parms;
            stream.Stream = Encoding.ASCII.GetBytes("4761697420>");

            for (int i = 0; i < 2; i++)
            {
                PdfStream decoded = stream.DecodedStream;
                byte[] bytes = new byte[decoded.Length];
                decoded.Read(bytes, 0, bytes.Length);
                Assert.Equal("Gait ", Encoding.ASCII.GetString(bytes));
            }

            Assert.Equal(1, parms.Length);
        }
    }
}
