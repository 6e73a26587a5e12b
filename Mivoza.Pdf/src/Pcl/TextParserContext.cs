/*
 * Holds the state shared by a text parser and every nested form parser: the resource dictionary
 * used for lookups, swapped while a form is parsed, and per-font caches of decoders and metrics,
 * filled when a font is selected.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;
using System.Collections.Generic;
using Mivoza.Pdf.Content;


namespace Mivoza.Pdf.Pcl
{
    class TextParserContext
    {
        #region Variables
        PdfCosDictionary resources;
        /// <summary>
        /// Entries stay for the whole parse, across forms.
        /// </summary>
        Dictionary<PdfCosDictionary, FontDecoder> fontDecoders;
        Dictionary<PdfCosDictionary, PdfFontMetrics> fontMetrics;
        /// <summary>
        /// Null until assigned; passed to each new FontDecoder.
        /// </summary>
        PdfEncodingCollection encodings;
        /// <summary>
        /// Null means LayoutGlyphs applies no bounds filter.
        /// </summary>
        PdfTextExtractionOptions extractionOptions = null;
        #endregion

        #region Constructors

        internal TextParserContext(PdfCosDictionary resources)
        {
            this.resources = resources;
            fontDecoders = new Dictionary<PdfCosDictionary, FontDecoder>();
            fontMetrics = new Dictionary<PdfCosDictionary, PdfFontMetrics>();
        }

        #endregion

        #region Properties

        internal PdfCosDictionary Resources
        {
            get { return resources; }
            set { resources = value; }
        }

        internal Dictionary<PdfCosDictionary, FontDecoder> FontDecoders
        {
            get { return fontDecoders; }
        }

        internal Dictionary<PdfCosDictionary, PdfFontMetrics> FontMetrics
        {
            get { return fontMetrics; }
        }

        internal PdfEncodingCollection Encodings
        {
            get { return encodings; }
            set { encodings = value; }
        }

        internal PdfTextExtractionOptions ExtractionOptions
        {
            get { return extractionOptions; }
            set { extractionOptions = value; }
        }
        #endregion
    }
}
