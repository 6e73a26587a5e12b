/*
 * Round-trip tests for the PDF library. Most tests build a document, save it to memory and load it
 * back. Several first edit the saved bytes as Latin-1 text (code page 28591), which maps each byte
 * to one char. Equal-length string edits therefore leave every cross-reference offset valid. Pdf
 * and the hybrid-file test instead write a file by hand, recording each object's offset as they
 * append it. NewDocument, SaveAndLoad, NormalAppearance and Tree are shared helpers whose results
 * the tests compare.
 */
using System.IO;
using System.Linq;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.OptionalContent;
using Xunit;

namespace Enterprise.Tests
{
    public class PdfReadAndSaveTests
    {
        /// <summary>
        /// Builds a one-page document whose only content is the text Gait report, drawn at (50, 50)
        /// in standard Helvetica 20. The encryption tests look for this text after a reload, and
        /// the search test relies on the font being a standard one.
        /// </summary>
        private static PdfFixedDocument NewDocument()
        {
            PdfFixedDocument document = new PdfFixedDocument();
            PdfPage page = document.Pages.Add();
            page.Graphics.DrawString("Gait report", new PdfStandardFont(PdfStandardFontFace.Helvetica, 20), new PdfBrush(new PdfRgbColor(0, 0, 0)), 50, 50);
            return document;
        }

        [Fact]
        public void CloseFillEvenOddStrokeIsReadWithTheEvenOddRule()
        {
            PdfFixedDocument document = new PdfFixedDocument();
            PdfPath path = new PdfPath();
            path.AddRectangle(50, 50, 100, 100);
            document.Pages.Add().Graphics.DrawPath(new PdfPen(new PdfRgbColor(0, 0, 0), 1), new PdfBrush(new PdfRgbColor(255, 0, 0)), path, PdfFillMode.EvenOdd);
            MemoryStream saved = new MemoryStream();
            document.Save(saved);
            // B* (fill even-odd and stroke) becomes b* (close, fill even-odd and stroke) in place.
            string raw = Encoding.GetEncoding(28591).GetString(saved.ToArray()).Replace("\nB*\n", "\nb*\n");
            // Guards the edit. If the operator were not written as plain text between newlines,
            // Replace would change nothing and the file would still hold B*, which also gives
            // even-odd. The test would then pass without ever reading b*.
            Assert.Contains("\nb*\n", raw);
            // Re-encoded with the same code page, so the file keeps its length and its xref
            // offsets.
            PdfFixedDocument loaded = new PdfFixedDocument(new MemoryStream(Encoding.GetEncoding(28591).GetBytes(raw)));

            // The rectangle is the only thing drawn on the page, so it is visual object 0.
            PdfPathVisualObject drawn = (PdfPathVisualObject)new PdfContentExtractor(loaded.Pages[0]).ExtractVisualObjects(false)[0];

            // A non-null brush shows b* was read as a fill and not only as a stroke. FillMode then
            // shows that the even-odd rule survived the close.
            Assert.NotNull(drawn.Brush);
            Assert.Equal(PdfFillMode.EvenOdd, drawn.FillMode);
        }

        [Fact]
        public void PlainCopySavedAfterAnEncryptedOneOpensWithoutPassword()
        {
            PdfFixedDocument document = NewDocument();
            PdfAesSecurityHandler security = new PdfAesSecurityHandler();
            security.UserPassword = "s3cret";
            security.OwnerPassword = "s3cret";
            // This encrypted save goes to a discarded stream. It exists only so that the next save
            // follows one made with a security handler.
            document.Save(new MemoryStream(), security);

            MemoryStream plain = new MemoryStream();
            // Saved with no handler. The asserts check that the earlier handler leaves no /Encrypt
            // entry behind and that the page text still extracts without a password.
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

            // The search runs on a reloaded page, so the hit's fragments come from the parsed
            // content stream and its font resource, not from the in-memory PdfStandardFont.
            PdfTextSearchResultCollection hits = new PdfContentExtractor(loaded.Pages[0]).SearchText("report");

            Assert.Equal(1, hits.Count);
            // Helvetica is not embedded, so there is no font data to give.
            Assert.Null(hits[0].TextFragments[0].GetEmbeddedFontData());
        }

        [Fact]
        public void PageWithoutContentsIsTakenAsAnEmptyForm()
        {
            PdfFixedDocument blank = new PdfFixedDocument();
            blank.Pages.Add();
            MemoryStream saved = new MemoryStream();
            blank.Save(saved);
            // The Contents entry is blanked out in place, so the offsets stay right.
            string raw = Encoding.GetEncoding(28591).GetString(saved.ToArray());
            // Assumes the saved page writes Contents as an array. Everything from the key up to
            // the first ] after it is overwritten with as many spaces, so the byte count is
            // unchanged.
            int start = raw.IndexOf("/Contents");
            raw = raw.Substring(0, start) + new string(' ', raw.IndexOf(']', start) + 1 - start) + raw.Substring(raw.IndexOf(']', start) + 1);

            // PdfFile reads the low-level structure. ExtractPageContent(0) must still produce a
            // content container for page 0 even though the page now has no Contents.
            PdfPageContent content = new PdfFile(new MemoryStream(Encoding.GetEncoding(28591).GetBytes(raw))).ExtractPageContent(0);

            // The form keeps the page's width while its content stream decodes to zero bytes.
            Assert.Equal(612, content.Width);
            Assert.Equal(0, ((PdfCosStream)content.ContentStreamContainer).DecodedStream.Length);
        }

        [Fact]
        public void LoadedAttachmentKeepsItsDates()
        {
            PdfFixedDocument document = NewDocument();
            PdfDocumentFileAttachment attachment = new PdfDocumentFileAttachment(new byte[] { 1, 2, 3 });
            // A whole-second value, because the asserts compare DateTime values exactly after the
            // dates have been written to the file and parsed back.
            System.DateTime created = new System.DateTime(2020, 1, 2, 3, 4, 5);
            attachment.CreationDate = created;
            attachment.ModifyDate = created;
            document.FileAttachments.Add(attachment);
            MemoryStream saved = new MemoryStream();
            document.Save(saved);

            PdfFixedDocument loaded = new PdfFixedDocument(new MemoryStream(saved.ToArray()));

            Assert.Equal(created, loaded.FileAttachments[0].CreationDate);
            Assert.Equal(created, loaded.FileAttachments[0].ModifyDate);
        }

        [Fact]
        public void ReadingAStreamLeavesItsDecodeParmsArrayAsItWas()
        {
            // The stream is built on its own, with no document. DecodedStream is computed from
            // /Filter, /DecodeParms and the raw Stream bytes.
            PdfCosStream stream = new PdfCosStream();
            PdfCosArray filters = new PdfCosArray();
            // Filter and DecodeParms are parallel arrays. The one-filter array pairs with a
            // one-element parms array holding null, meaning that filter takes no parameters.
            filters.Add(new PdfCosName("/ASCIIHexDecode"));
            PdfCosArray parms = new PdfCosArray();
            parms.Add(new PdfCosNull());
            stream["/Filter"] = filters;
            stream["/DecodeParms"] = parms;
            // ASCIIHex data, closed by the > end-of-data marker.
            stream.Stream = Encoding.ASCII.GetBytes("4761697420>");

            // Decoding twice catches a first read that alters the dictionary and so breaks the
            // second read; both passes must give the same text.
            for (int i = 0; i < 2; i++)
            {
                PdfStream decoded = stream.DecodedStream;
                byte[] bytes = new byte[decoded.Length];
                decoded.Read(bytes, 0, bytes.Length);
                Assert.Equal("Gait ", Encoding.ASCII.GetString(bytes));
            }

            // The null entry is still there: decoding neither removed nor replaced the parameter
            // paired with the filter.
            Assert.Equal(1, parms.Length);
        }

        [Fact]
        public void PngPredictedStreamDecodesToItsRowsOnly()
        {
            // Two rows of three bytes, "none" then "up"; zlib-wrapped as FlateDecode wants it.
            byte[] rows = { 0, 1, 2, 3, 2, 1, 1, 1 };
            // A zlib stream is built by hand: the two-byte header, raw deflate data from
            // DeflateStream, then a big-endian Adler-32 checksum of the uncompressed bytes.
            MemoryStream zlib = new MemoryStream();
            zlib.WriteByte(0x78);
            zlib.WriteByte(0x9C);
            // leaveOpen is true, so disposing the DeflateStream flushes the last block without
            // closing zlib, which still needs the checksum appended.
            using (System.IO.Compression.DeflateStream deflate = new System.IO.Compression.DeflateStream(zlib, System.IO.Compression.CompressionMode.Compress, true))
            {
                deflate.Write(rows, 0, rows.Length);
            }
            // Adler-32: a starts at 1 and sums the bytes, and b sums the running values of a, both
            // modulo 65521. For these eight bytes a ends at 12 and b at 56, so the trailer written
            // below is 0, 56, 0, 12.
            uint a = 1, b = 0;
            foreach (byte x in rows)
            {
                a = (a + x) % 65521;
                b = (b + a) % 65521;
            }
            zlib.Write(new[] { (byte)(b >> 8), (byte)b, (byte)(a >> 8), (byte)a }, 0, 4);

            PdfCosStream stream = new PdfCosStream();
            PdfCosDictionary parms = new PdfCosDictionary();
            // A predictor of 10 or more means PNG rows, each prefixed by its own filter-type byte;
            // with Columns 3 a row is 1 + 3 bytes. Row one, type 0, passes 1, 2, 3 through. Row
            // two, type 2, adds the row above: 1+1, 1+2, 1+3 gives 2, 3, 4.
            parms["/Predictor"] = new PdfCosNumber(12);
            parms["/Columns"] = new PdfCosNumber(3);
            stream["/Filter"] = new PdfCosName("/FlateDecode");
            stream["/DecodeParms"] = parms;
            stream.Stream = zlib.ToArray();

            PdfStream decoded = stream.DecodedStream;
            byte[] bytes = new byte[decoded.Length];
            decoded.Read(bytes, 0, bytes.Length);
            // The two filter-type bytes are dropped, so six bytes come back, not eight.
            Assert.Equal(new byte[] { 1, 2, 3, 2, 3, 4 }, bytes);
        }

        [Fact]
        public void HybridFileKeepsTheObjectsOfItsPreviousTable()
        {
            // The update's table names an xref stream (XrefStm) and the first table (Prev); the
            // stream has no Prev of its own.
            StringBuilder pdf = new StringBuilder("%PDF-1.5\n");
            // at[1] to at[3] hold the offsets of objects 1 to 3, and at[4] that of the xref
            // stream, object 4. at[0] stays unused because object 0 is the free-list head.
            long[] at = new long[5];
            string[] objects = { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>", "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] >>" };
            for (int i = 0; i < 3; i++)
            {
                // Taken before appending, so it is where the object header begins. With one char
                // per byte it equals the byte offset.
                at[i + 1] = pdf.Length;
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            long table = pdf.Length;
            // Classic table for objects 0 to 3. Each entry is 20 bytes: a ten-digit offset, a
            // five-digit generation, n or f, and a two-char line end.
            pdf.Append("xref\n0 4\n0000000000 65535 f \n");
            for (int i = 1; i < 4; i++)
            {
                pdf.Append(at[i].ToString("0000000000")).Append(" 00000 n \n");
            }
            pdf.Append("trailer\n<< /Size 4 /Root 1 0 R >>\nstartxref\n").Append(table).Append("\n%%EOF\n");
            at[4] = pdf.Length;
            // W [1 2 1] gives each entry a 1-byte type, a 2-byte offset and a 1-byte generation.
            // Index [4 1] limits the stream to object 4, so it says nothing about objects 1 to 3.
            pdf.Append("4 0 obj\n<< /Type /XRef /Size 5 /W [1 2 1] /Index [4 1] /Length 4 >>\nstream\n");
            // The single entry: type 1, offset at[4] as a high and a low byte, generation 0. Each
            // char becomes one byte, which holds only while at[4] fits in 16 bits, as it does in
            // this short file.
            pdf.Append((char)1).Append((char)(at[4] >> 8)).Append((char)(at[4] & 0xFF)).Append((char)0).Append("\nendstream\nendobj\n");
            long update = pdf.Length;
            // The update's own table lists only object 0. Objects 1 to 3 can be found only through
            // Prev, and object 4 only through XrefStm.
            pdf.Append("xref\n0 1\n0000000000 65535 f \ntrailer\n<< /Size 5 /Root 1 0 R /Prev ").Append(table);
            pdf.Append(" /XrefStm ").Append(at[4]).Append(" >>\nstartxref\n").Append(update).Append("\n%%EOF\n");

            PdfFixedDocument loaded = new PdfFixedDocument(new MemoryStream(Encoding.GetEncoding(28591).GetBytes(pdf.ToString())));

            // One page means the catalog and the page tree were reached through the first table,
            // even though the xref stream carries no Prev.
            Assert.Equal(1, loaded.Pages.Count);
        }

        /// <summary>
        /// A full round trip through a byte array, so the loaded document shares no state with the
        /// one that was saved.
        /// </summary>
        private static PdfFixedDocument SaveAndLoad(PdfFixedDocument document)
        {
            MemoryStream saved = new MemoryStream();
            document.Save(saved);
            return new PdfFixedDocument(new MemoryStream(saved.ToArray()));
        }

        [Fact]
        public void Loaded3DActivationWithoutPanelAndDeactivationEntriesReadsTheFormatDefaults()
        {
            PdfFixedDocument document = NewDocument();
            Pdf3DAnnotation annotation = new Pdf3DAnnotation();
            annotation.Activation = new Pdf3DActivation();
            document.Pages[0].Annotations.Add(annotation);
            MemoryStream saved = new MemoryStream();
            document.Save(saved);
            // /NP and /D are blanked out in place, so the offsets stay right.
            string raw = Encoding.GetEncoding(28591).GetString(saved.ToArray()).Replace("/NP false", "         ").Replace("/D /PI", "      ");

            // With both keys gone, the reader must supply these values itself.
            PdfFixedDocument loaded = new PdfFixedDocument(new MemoryStream(Encoding.GetEncoding(28591).GetBytes(raw)));
            Pdf3DActivation activation = ((Pdf3DAnnotation)loaded.Pages[0].Annotations[0]).Activation;

            Assert.False(activation.ShowUserInterface);
            Assert.Equal(Pdf3DDeactivationMode.PageInvisible, activation.DeactivationMode);
        }

        [Fact]
        public void LoadedRichMediaActivationKeepsItsConfiguration()
        {
            PdfFixedDocument document = NewDocument();
            PdfRichMediaAnnotation annotation = new PdfRichMediaAnnotation();
            annotation.FlashPayload = new byte[] { 1, 2, 3 };
            // Points the activation at the content's first configuration, so the saved settings
            // must refer to it. The reload must resolve that reference back to a configuration
            // object.
            annotation.Settings.MediaActivation.Configuration = annotation.RichMediaContent.Configurations[0];
            document.Pages[0].Annotations.Add(annotation);

            PdfRichMediaConfiguration configuration = ((PdfRichMediaAnnotation)SaveAndLoad(document).Pages[0].Annotations[0]).Settings.MediaActivation.Configuration;

            Assert.NotNull(configuration);
            Assert.Equal(PdfRichMediaType.Flash, configuration.MediaType);
            Assert.Equal(1, configuration.Instances.Count);
        }

        [Fact]
        public void NewSoundAnnotationHasTheSpeakerIcon()
        {
            PdfFixedDocument document = NewDocument();
            // No icon is set, so the name read back is the one written for a new annotation.
            document.Pages[0].Annotations.Add(new PdfSoundAnnotation());

            Assert.Equal(PdfSoundAnnotationName.Speaker, ((PdfSoundAnnotation)SaveAndLoad(document).Pages[0].Annotations[0]).IconName);
        }

        /// <summary>
        /// Reads an annotation's normal appearance stream as ASCII text. The casts throw if /AP or
        /// its /N entry is absent or of another type, which fails the calling test.
        /// </summary>
        private static string NormalAppearance(PdfAnnotation annotation)
        {
            PdfStream data = ((PdfCosStream)((PdfCosDictionary)annotation.CosDictionary["/AP"])["/N"]).DecodedStream;
            byte[] bytes = new byte[data.Length];
            data.Read(bytes, 0, bytes.Length);
            return Encoding.ASCII.GetString(bytes);
        }

        [Fact]
        public void InkAndPolylinePointsSetToNullAreNoLongerDrawn()
        {
            PdfFixedDocument document = NewDocument();
            PdfInkAnnotation ink = new PdfInkAnnotation();
            PdfPolylineAnnotation polyline = new PdfPolylineAnnotation();
            document.Pages[0].Annotations.Add(ink);
            document.Pages[0].Annotations.Add(polyline);
            ink.Points = new[] { new[] { new PdfPoint(100, 200), new PdfPoint(150, 260) } };
            polyline.Points = new[] { new PdfPoint(100, 200), new PdfPoint(150, 260) };
            // The appearance is read straight after each Points assignment, with no save in
            // between, so it must follow the property. " l\n" is the line-to operator.
            Assert.Contains(" l\n", NormalAppearance(ink));
            Assert.Contains(" l\n", NormalAppearance(polyline));

            // Null rather than an empty array; the regenerated appearance must lose its lines.
            ink.Points = null;
            polyline.Points = null;
            Assert.DoesNotContain(" l\n", NormalAppearance(ink));
            Assert.DoesNotContain(" l\n", NormalAppearance(polyline));
        }

        // A file of the given objects, numbered from 1 (the first is the catalog), with its table.
        private static byte[] Pdf(params string[] objects)
        {
            // The table is built alongside the body. Each entry records pdf.Length just before its
            // object is appended, which is that object's byte offset under Latin-1.
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            StringBuilder table = new StringBuilder("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            for (int i = 0; i < objects.Length; i++)
            {
                table.Append(pdf.Length.ToString("0000000000")).Append(" 00000 n \n");
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            // startxref must point at the table, which begins right after the last object.
            long start = pdf.Length;
            // Size counts object 0 as well, hence Length + 1.
            pdf.Append(table).Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(start).Append("\n%%EOF\n");
            return Encoding.GetEncoding(28591).GetBytes(pdf.ToString());
        }

        private static string Tree(PdfOptionalContentDisplayTreeNodeCollection nodes)
        {
            // Each node prints its label, or for a group node the group's name, followed by its
            // children in brackets, recursively. So A with children B and Inner (holding C) prints
            // as A [B, Inner [C]].
            return string.Join(", ", nodes.Select(n => (n.Label ?? n.Group.Name) + (n.Nodes.Count > 0 ? " [" + Tree(n.Nodes) + "]" : "")));
        }

        [Fact]
        public void LabelledLayerListAfterAGroupIsReadBackBesideIt()
        {
            // Four groups, A to D, in a flat Order. They are read back as four top-level nodes in
            // that order.
            PdfFixedDocument document = new PdfFixedDocument(new MemoryStream(Pdf(
                "<< /Type /Catalog /Pages 2 0 R /OCProperties << /OCGs [4 0 R 5 0 R 6 0 R 7 0 R] /D << /Order [4 0 R 5 0 R 6 0 R 7 0 R] >> >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] >>",
                "<< /Type /OCG /Name (A) >>", "<< /Type /OCG /Name (B) >>", "<< /Type /OCG /Name (C) >>", "<< /Type /OCG /Name (D) >>")));
            PdfOptionalContentDisplayTreeNodeCollection nodes = document.OptionalContentProperties.DisplayTree.Nodes;
            PdfOptionalContentDisplayTreeNode a = nodes[0], b = nodes[1], c = nodes[2], d = nodes[3];
            PdfOptionalContentDisplayTreeNode inner = new PdfOptionalContentDisplayTreeNode("Inner"), outer = new PdfOptionalContentDisplayTreeNode("Outer");
            // Rebuilds the tree from the same node objects: A takes B and the labelled node Inner
            // (holding C) as children, and the labelled Outer (holding D) sits beside A.
            nodes.Clear();
            nodes.Add(a);
            nodes.Add(outer);
            a.Nodes.Add(b);
            a.Nodes.Add(inner);
            inner.Nodes.Add(c);
            outer.Nodes.Add(d);

            // The reload must keep Outer beside A rather than under it, and keep Inner under A,
            // after B.
            Assert.Equal("A [B, Inner [C]], Outer [D]", Tree(SaveAndLoad(document).OptionalContentProperties.DisplayTree.Nodes));
        }

        [Fact]
        public void PdfAChecksThePagesBelowAnIntermediatePagesNode()
        {
            // The page, object 4, hangs below an intermediate Pages node, object 3, and carries a
            // square annotation with no flags.
            PdfFixedDocument loaded = new PdfFixedDocument(new MemoryStream(Pdf(
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Pages /Parent 2 0 R /Kids [4 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 3 0 R /MediaBox [0 0 200 200] /Annots [<< /Type /Annot /Subtype /Square /Rect [10 10 50 50] >>] >>")));

            // Save reports the violations as one aggregate exception; its InnerExceptions are
            // searched below.
            Mivoza.Pdf.Standards.PdfAAggregateException error = Assert.Throws<Mivoza.Pdf.Standards.PdfAAggregateException>(() => Mivoza.Pdf.Standards.PdfAFormatter.Save(loaded, new MemoryStream(), Mivoza.Pdf.Standards.PdfAFormat.PdfA2b));

            // The annotation has no /F (flags) entry.
            Assert.Contains(error.InnerExceptions, e => e.ErrorCode == Mivoza.Pdf.Standards.PdfAError.AnnotationFKeyIsMissing && e.Message.StartsWith("Page 0 "));
        }

        [Fact]
        public void EncryptedStringObjectThatDoesNotDecryptReadsAsEmpty()
        {
            PdfFixedDocument document = NewDocument();
            // Only a user password is set here.
            PdfAesSecurityHandler security = new PdfAesSecurityHandler();
            security.UserPassword = "s3cret";
            MemoryStream saved = new MemoryStream();
            document.Save(saved, security);
            // In place, so the offsets stay right: the AcroForm dictionary (3) becomes the Info
            // dictionary, whose Title is an empty string object, left unencrypted, in place of a
            // content stream (6).
            string raw = Encoding.GetEncoding(28591).GetString(saved.ToArray());
            // Adding 8 skips the header "6 0 obj\n" itself, so start is the first byte of the
            // object's body and end lies just before its endobj.
            int start = raw.IndexOf("6 0 obj\n") + 8, end = raw.IndexOf("\nendobj", start);
            // The whole body, dictionary and stream alike, becomes the empty literal string ()
            // padded with spaces to the old length.
            raw = raw.Substring(0, start) + "()" + new string(' ', end - start - 2) + raw.Substring(end);
            // The first three replacements keep their length. "6 0 R ]" drops object 6 from the
            // array that held it, and the AcroForm dictionary's text becomes one whose Title
            // points at object 6.
            raw = raw.Replace("/AcroForm 3 0 R", "               ").Replace("<</Fields []/CO []>>", "<</Title 6 0 R>>    ").Replace("6 0 R ]", "      ]").Replace("/Root 2 0 R", "/Root 2 0 R/Info 3 0 R");

            // Opened with the user password, so the handler tries to decrypt object 6's string,
            // which was never encrypted.
            PdfFixedDocument loaded = new PdfFixedDocument(new MemoryStream(Encoding.GetEncoding(28591).GetBytes(raw)), "s3cret");

            // The string that does not decrypt gives an empty Title instead of an error.
            Assert.Equal("", loaded.DocumentInformation.Title);
        }
    }
}
