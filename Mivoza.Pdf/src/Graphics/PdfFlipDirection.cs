using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Defines the flip direction.
    /// </summary>
    [Flags]
    public enum PdfFlipDirection
    {
        /// <summary>
        /// Do not flip the object.
        /// </summary>
        NoFlip = 0,

        /// <summary>
        /// Flip the object vertically.
        /// </summary>
        VerticalFlip = 1,

        /// <summary>
        /// Flip the object horizontally.
        /// </summary>
        HorizontalFlip = 2
    }
}
