namespace Mivoza.Pdf.Graphics.FormattedContent
{
    /// <summary>
    /// Represents formatted text paragraph line spacing.
    /// </summary>
    public enum PdfFormattedParagraphLineSpacing
    {
        /// <summary>
        /// Single line spacing (default).
        /// </summary>
        Single,
        
        /// <summary>
        /// Line spacing will be explicitly set to the specified value.
        /// </summary>
        Exact,
        
        /// <summary>
        /// Line spacing will be multiplied by specified value.
        /// </summary>
        Multiple
    }
}
