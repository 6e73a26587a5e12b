using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
    /// <summary>
    /// Represents container for formatted blocks to be added in flow.
    /// </summary>
    public class PdfFormattedBlockCollection : Collection<PdfFormattedBlock>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFormattedBlockCollection"/> class.
        /// </summary>
        internal PdfFormattedBlockCollection()
        {
        }

        #endregion
    }
}
