namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Defines path fill mode.
    /// </summary>
    public enum PdfFillMode
    {
        /// <summary>
        /// Specifies non-zero winding number rule.
        /// </summary>
        NonZeroWinding = 2,

        /// <summary>
        /// Specifies even-odd rule.
        /// </summary>
        EvenOdd = 1
    }
} 
