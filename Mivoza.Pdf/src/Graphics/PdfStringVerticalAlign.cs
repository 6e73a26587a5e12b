namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Defines vertical align of formatted text.
    /// </summary>
    public enum PdfStringVerticalAlign
    {
        /// <summary>
        /// Align text in the following order: descent, x-height, cap-height, ascent.
        /// </summary>
        Top,

        /// <summary>
        /// Align using cal height.
        /// </summary>
        Middle,

        /// <summary>
        /// Align text bottom using descent.
        /// </summary>
        Bottom
    }
}
