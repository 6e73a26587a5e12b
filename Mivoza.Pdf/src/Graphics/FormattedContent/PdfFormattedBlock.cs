/*
 * Abstract base for formatted blocks whose virtual members supply neutral defaults. The
 * measurements are zero, Height follows Length, and LayoutWidth follows Width. Blocks report no
 * word delimiter, never match in format, and Combine does nothing, so subclasses must override
 * these to size or merge blocks.
 */
namespace Mivoza.Pdf.Graphics.FormattedContent
{
    /// <summary>
    /// Represents formatted block.
    /// </summary>
    public abstract class PdfFormattedBlock
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFormattedBlock"/> class.
        /// </summary>
        public PdfFormattedBlock()
        {
        }

        #endregion

        #region Properties

        internal virtual double Length
        {
            get
            {
                return 0;
            }
        }

        internal virtual double Height
        {
            get
            {
                // Height defaults to Length, so a subclass that overrides only Length also changes
                // Height.
                return Length;
            }
        }

        internal virtual double Width
        {
            get
            {
                return 0;
            }
        }

        internal virtual double LayoutWidth
        {
            get
            {
                return Width;
            }
            // The setter discards the value, so LayoutWidth keeps returning Width unless a
            // subclass overrides both.
            set
            {
            }
        }

        internal virtual bool HasWordsDelimeter
        {
            get
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// False by default, so Combine is never reached for blocks that keep these defaults.
        /// </summary>
        internal virtual bool IsSameFormat(PdfFormattedBlock block)
        {
            return false;
        }

        internal virtual void Combine(PdfFormattedBlock block)
        {
        }
    }
}
