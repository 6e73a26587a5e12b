namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Defines horizontal align of formatted text.
    /// </summary>
    public enum PdfStringHorizontalAlign
    {
        /// <summary>
        /// Align text to the left.
        /// </summary>
        Left, 

        /// <summary>
        /// Align text to the center.
        /// </summary>
        Center, 

        /// <summary>
        /// Align text to the right.
        /// </summary>
        Right, 

        /// <summary>
        /// Justify text.
        /// </summary>
        Justified
    }
}
