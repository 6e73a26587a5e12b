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

        internal virtual double EnableXmlFile
        {
            get
            {
                return 0;
            }
        }

        internal virtual double BuildEditor
        {
            get
            {
                return EnableXmlFile;
            }
        }

        internal virtual double RebuildToolbox
        {
            get
            {
                return 0;
            }
        }

        internal virtual double GeneratePartition
        {
            get
            {
                return RebuildToolbox;
            }
            set
            {
            }
        }

        internal virtual bool ShowFile
        {
            get
            {
                return false;
            }
        }

        #endregion

        internal virtual bool DeploySymbol(PdfFormattedBlock block)
        {
            return false;
        }

        internal virtual void NavigateTextFile(PdfFormattedBlock block)
        {
        }
    }
}
