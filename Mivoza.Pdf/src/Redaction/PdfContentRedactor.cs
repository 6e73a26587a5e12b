using System;
using System.Collections.Generic;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Redaction
{
    /// <summary>
    /// Represents processor for redacting page content and annotations.
    /// </summary>
    public class PdfContentRedactor
    {
        /// <summary>
        /// Initializes new instance of PdfContentRedactor class.
        /// </summary>
        /// <param name="page">Page to redact.</param>
        public PdfContentRedactor(PdfPage page)
        {
            _currentPage = page;
            _isBegin = false;
            _redactInfos = new List<PdfStandardRectangle>();
            _colors = new List<PdfColor>();
        }

        private PdfPage _currentPage;
        private List<PdfStandardRectangle> _redactInfos;
        private List<PdfColor> _colors;
        private bool _isBegin;

        /// <summary>
        /// Allow to redact remaining data in page content streams and appearance streams of page annotations.
        /// </summary>
        public void BeginRedaction()
        {
            _isBegin = true;
        }

        /// <summary>
        /// Apply redaction to page content streams and appearance streams of page annotations.
        /// </summary>
        public void ApplyRedaction()
        {
            // Applying with no areas queued is an error rather than a silent no-op, so a batch
            // must contain at least one RedactArea call.
            if (!_isBegin || _redactInfos.Count == 0)
            {
                throw new InvalidOperationException("Redaction has not been initialized or no redaction areas have been created.");
            }

            RedactPage(_redactInfos, _colors);
            // Ending the batch means the next RedactArea call clears the lists again. The lists
            // are not cleared here, so their contents stay until then.
            _isBegin = false;
        }

        /// <summary>
        /// Redact specified area on the page.
        /// </summary>
        /// <param name="redactionArea">Area to redact.</param>
        public void RedactArea(PdfVisualRectangle redactionArea)
        {
            RedactArea(redactionArea, null);
        }

        /// <summary>
        /// Redact specified area on the page.
        /// </summary>
        /// <param name="redactionArea">Area to redact.</param>
        /// <param name="redactionColor">Specified color to use for indicator of redaction area.</param>
        public void RedactArea(PdfVisualRectangle redactionArea, PdfColor redactionColor)
        {
            // Outside a Begin/Apply batch each call stands alone: earlier areas and colours are
            // dropped so only this area is redacted now. Inside a batch, areas accumulate until
            // ApplyRedaction.
            if (!_isBegin)
            {
                _redactInfos.Clear();
                _colors.Clear();
            }

            // Converts the visual rectangle into page space for this page; the same index in both
            // lists pairs each area with its colour.
            PdfStandardRectangle standardRect = PdfPageTransformTools.VisualToStandardRectangle(redactionArea, _currentPage);
            _redactInfos.Add(standardRect);
            // A null colour is kept so indexes stay aligned; it means the area is cleared but no
            // fill is drawn.
            _colors.Add(redactionColor);

            if (!_isBegin)
            {
                RedactPage(_redactInfos, _colors);
            }
        }

        /// <summary>
        /// Redact areas covered by redaction annotations.
        /// </summary>
        public void RedactAnnotations()
        {
            List<PdfStandardRectangle> redactInfos = new List<PdfStandardRectangle>();
            List<PdfColor> colors = new List<PdfColor>();
            List<PdfRedactionAnnotation> redactAnnotations = new List<PdfRedactionAnnotation>();

            // Only annotations of the redaction type are collected; all areas are redacted in one
            // pass over the content streams before any appearance is stamped.
            for (int i = 0; i < _currentPage.Annotations.Count; i++)
            {
                PdfRedactionAnnotation redactionAnnotation = _currentPage.Annotations[i] as PdfRedactionAnnotation;
                if (redactionAnnotation != null)
                {
                    redactInfos.Add(redactionAnnotation.Rectangle);
                    // Annotation redaction never fills with a colour; the annotation's own
                    // appearance is drawn instead.
                    colors.Add(null);
                    redactAnnotations.Add(redactionAnnotation);
                }
            }

            RedactPage(redactInfos, colors);

            // Appearances are drawn after content is rewritten so the stamped drawings are not
            // themselves removed by the redaction.
            for (int i = 0; i < redactAnnotations.Count; i++)
            {
                PdfCosStream stream = redactAnnotations[i].CreateOverlayStream();
                PdfFormXObject formXObject = new PdfFormXObject(stream);
                PdfVisualRectangle rect = redactAnnotations[i].VisualRectangle;
                _currentPage.Graphics.DrawFormXObject(formXObject, rect.Left, rect.Top, rect.Width, rect.Height);
            }
        }

        /// <summary>
        /// Redact area covered by redaction annotation.
        /// </summary>
        /// <param name="redactionAnnotation">Redaction annotation to use for redaction.</param>
        public void RedactAnnotation(PdfRedactionAnnotation redactionAnnotation)
        {
            if (redactionAnnotation == null)
            {
                throw new ArgumentNullException("redactionAnnotation");
            }

            // The annotation's rectangle is only meaningful against its own page's content, so
            // another page's annotation is refused.
            if (!object.ReferenceEquals(redactionAnnotation.Page, _currentPage))
            {
                throw new ArgumentException("The redaction annotation does not belong to current page.");
            }

            List<PdfStandardRectangle> redactInfos = new List<PdfStandardRectangle>();
            redactInfos.Add(redactionAnnotation.Rectangle);
            List<PdfColor> colors = new List<PdfColor>();
            colors.Add(null);

            RedactPage(redactInfos, colors);

            PdfCosStream stream = redactionAnnotation.CreateOverlayStream();
            PdfFormXObject formXObject = new PdfFormXObject(stream);
            PdfVisualRectangle rect = redactionAnnotation.VisualRectangle;
            _currentPage.Graphics.DrawFormXObject(formXObject, rect.Left, rect.Top, rect.Width, rect.Height);
        }

        /// <summary>
        /// Parses one content stream through the layout and gives it the redacted content.
        /// </summary>
        private static void RewriteStream(PageRedactionFunction redactionFunction, PdfCosStream stream)
        {
            redactionFunction.RedactionStream = new PdfBlockStream();
            redactionFunction.ParseContent(stream.DecodedStream, true, true);
            redactionFunction.RedactionStream.Position = 0;

            // Keeps an unfiltered stream uncompressed, so its Filter entry still
            // matches its data.
            if (stream[PdfNames.Filter] != null)
            {
                stream.InternalStream = StreamFilters.EncodeFlate(redactionFunction.RedactionStream);
            }
            else
            {
                stream.InternalStream = redactionFunction.RedactionStream;
            }
        }

        /// <summary>
        /// Parses a run of joined streams through the layout and replaces the run's streams, from
        /// startIndex on, with one compressed stream holding the result.
        /// </summary>
        private static void ReplaceRun(PageRedactionFunction redactionFunction, PdfBlockStream rootStream, PdfCosArray contents, int startIndex, int startIndexOffset)
        {
            rootStream.Position = 0;
            redactionFunction.RedactionStream = new PdfBlockStream();
            redactionFunction.ParseContent(rootStream, true, true);
            redactionFunction.RedactionStream.Position = 0;

            PdfCosStream stream = new PdfCosStream();
            stream[PdfNames.Filter] = PdfNames.FlateDecode;
            stream.InternalStream = StreamFilters.EncodeFlate(redactionFunction.RedactionStream);

            // Removing at the same index shifts the following items down. For
            // example, a run starting at 2 with 3 streams removes indexes 2, 3, 4.
            while (startIndexOffset > 0)
            {
                contents.RemoveAt(startIndex);
                startIndexOffset--;
            }

            contents.Insert(startIndex, stream);
            rootStream.SetLength(0);
        }

        private void RedactPage(List<PdfStandardRectangle> redactInfos, List<PdfColor> colors)
        {
            // A Contents array or a single content stream is rewritten; a missing entry is
            // skipped, and only the colour fills below are drawn.
            PdfCosArray contents = _currentPage.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            PdfCosStream singleContent = _currentPage.ContentStreamContainer[PdfNames.Contents] as PdfCosStream;
            PageRedactionFunction redactionFunction = new PageRedactionFunction();
            PageRedactionToken redactionToken = new PageRedactionToken(_currentPage.ContentStreamContainer);
            redactionToken.RedactionZones.AddRange(redactInfos);
            redactionFunction.Context = redactionToken;
            if (singleContent != null)
            {
                RewriteStream(redactionFunction, singleContent);
            }
            if (contents != null)
            {
                PdfBlockStream rootStream = new PdfBlockStream();
                int i = 0;
                int startIndex = -1;
                int startIndexOffset = 0;

                // Assumes the Contents array has at least one entry, since contents[0] is read
                // before the length is checked.
                do
                {
                    PdfCosStream stream = contents[i] as PdfCosStream;
                    if (stream != null)
                    {
                        if (!stream.CreatedByGraphics)
                        {
                            // Consecutive streams without CreatedByGraphics are joined into one buffer. A
                            // drawing operator may be split across stream boundaries, so they are
                            // parsed as a whole.
                            if (startIndex == -1)
                            {
                                startIndex = i;
                            }

                            stream.DecodedStream.WriteTo(rootStream);
                            startIndexOffset++;
                        }
                        else if (rootStream.Position > 0)
                        {
                            // Flushes a pending run. The run is replaced by one compressed stream
                            // at the position of its first element; the CreatedByGraphics stream itself is
                            // then parsed on the next index shift.
                            ReplaceRun(redactionFunction, rootStream, contents, startIndex, startIndexOffset);

                            // After the removal and insert the array is shorter by the run length
                            // minus one, so i is moved back to the inserted stream and the next
                            // index is the CreatedByGraphics stream.
                            i = startIndex;
                            startIndex = -1;
                            startIndexOffset = 0;
                        }
                        else
                        {
                            RewriteStream(redactionFunction, stream);
                        }
                    }

                    i++;
                }
                while (i < contents.Length);

                if (rootStream.Position > 0)
                {
                    ReplaceRun(redactionFunction, rootStream, contents, startIndex, startIndexOffset);
                }
            }

            // One brush is reused; only its colour changes per area. Fills go on after the content
            // rewrite, so they are not redacted.
            PdfBrush brush = new PdfBrush();
            for (int i = 0; i < redactInfos.Count; i++)
            {
                if (colors[i] != null)
                {
                    PdfVisualRectangle rect = PdfPageTransformTools.StandardToVisualRectangle(redactInfos[i], _currentPage);
                    brush.Color = colors[i];
                    _currentPage.Graphics.DrawRectangle(brush, rect.Left, rect.Top, rect.Width, rect.Height);
                }
            }
        }
    }
}
