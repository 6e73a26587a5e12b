/*
 * Holds the state for extracting content: one text parser context and one visual object parser
 * context. Both are created in the constructor and exposed to the library through internal
 * getters. The text extraction options are not stored here; the public property reads them from
 * and writes them to the text context.
 */
using Mivoza.Pdf.Pcl;
namespace Mivoza.Pdf.Content
{
    public class PdfContentExtractionContext
    {
        private TextParserContext textContext;
        private VisualObjectParserContext visualObjectContext;

        //
        // Summary:
        //     Creates a new instance of PdfContentExtractionContext.
        public PdfContentExtractionContext()
        {
            // Both contexts are built once here and never replaced, since no other code assigns
            // either private field.
            textContext = new TextParserContext(null);
            visualObjectContext = new VisualObjectParserContext(null);
        }

        internal TextParserContext TextContext
        {
            get
            {
                return textContext;
            }
        }

        //
        // Summary:
        //     Gets/sets the text extraction options.
        public PdfTextExtractionOptions TextExtractionOptions
        {
            get
            {
                return textContext.ExtractionOptions;
            }
            set
            {
                textContext.ExtractionOptions = value;
            }
        }

        internal VisualObjectParserContext VisualObjectContext
        {
            get
            {
                return visualObjectContext;
            }
        }
    }
}
