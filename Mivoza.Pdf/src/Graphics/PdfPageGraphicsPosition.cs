namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Defines graphics position on the page.
    /// </summary>
    public enum PdfPageGraphicsPosition
    {
        /// <summary>
        /// Position graphics under existing page content.
        /// </summary>
        UnderExistingPageContent,

        /// <summary>
        /// Position graphics over existing page content.
        /// </summary>
        OverExistingPageContent
    }
}
