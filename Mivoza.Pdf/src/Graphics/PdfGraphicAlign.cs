namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents vertical and horizontal graphic align.
    /// </summary>
    public enum PdfGraphicAlign
    {
        /// <summary>
        /// Near align.
        /// </summary>
        Near,

        /// <summary>
        /// Centered align.
        /// </summary>
        Center,

        /// <summary>
        /// Far align.
        /// </summary>
        Far
    }
}
