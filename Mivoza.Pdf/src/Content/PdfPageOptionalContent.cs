/*
 * A page content type for optional content that adds nothing to the page content constructor it
 * calls.
 */
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Content
{
    public class PdfPageOptionalContent : PdfPageContent
    {
        internal PdfPageOptionalContent(PdfCosDictionary pageDictionary) : base(pageDictionary)
        {
        }
    }
}
