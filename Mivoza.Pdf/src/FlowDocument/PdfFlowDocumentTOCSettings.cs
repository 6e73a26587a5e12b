using System.Collections.Generic;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents table of contents settings for a flow document.
    /// </summary>
    public class PdfFlowDocumentTOCSettings
    {
        /// <summary>
        /// Outline generation is on by default, while a contents page must be enabled explicitly
        /// through GenerateContentsPage.
        /// </summary>
        private bool generateDocumentOutline;
        private uint maxHeadingLevelForDocumentOutline;
        private bool generateContentsPage;
        private uint maxHeadingLevelForContentsPage;
        /// <summary>
        /// The position defaults to zero and is stored without any range check.
        /// </summary>
        private int contentsPagePosition;
        /// <summary>
        /// This map is never created here and stays null until a caller assigns one.
        /// </summary>
        private Dictionary<PdfPage, string> contentsPageNumbers;
        private PdfFont contentsTextFont;
        private PdfBrush contentsTextColor;
        private double contentsHeadingIndent;
        private char contentsEntryFiller;
        /// <summary>
        /// The title stays null until it is assigned.
        /// </summary>
        private PdfFlowContent contentsTitle;

        /// <summary>
        /// Creates new instance of the PdfFlowDocumentTOCSettings class.
        /// </summary>
        public PdfFlowDocumentTOCSettings()
        {
            this.generateDocumentOutline = true;
            // A level of zero is stored as given; this class gives it no special meaning and
            // leaves the interpretation to the code that reads the setting.
            this.maxHeadingLevelForDocumentOutline = 0;
            this.generateContentsPage = false;
            this.maxHeadingLevelForContentsPage = 0;
            // Contents entries default to 10 point Helvetica in black with no heading indent.
            this.contentsTextFont = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            this.contentsTextColor = new PdfBrush(PdfRgbColor.Black);
            this.contentsHeadingIndent = 0;
            // The null character is the default filler; this class attaches no meaning to it, so
            // callers decide how a '\0' filler is treated.
            this.contentsEntryFiller = '\0';
        }

        /// <summary>
        /// gets or sets if automatic document outline is to be generated.
        /// </summary>
        public bool GenerateDocumentOutline
        {
            get
            {
                return this.generateDocumentOutline;
            }
            set
            {
                this.generateDocumentOutline = value;
            }
        }

        /// <summary>
        /// Gets or sets maximum heading level up to which headings are included in document outline.
        /// </summary>
        public uint MaxHeadingLevelForDocumentOutline
        {
            get
            {
                return this.maxHeadingLevelForDocumentOutline;
            }
            set
            {
                this.maxHeadingLevelForDocumentOutline = value;
            }
        }

        /// <summary>
        /// Gets or sets if contents page is to be generated.
        /// </summary>
        public bool GenerateContentsPage
        {
            get
            {
                return this.generateContentsPage;
            }
            set
            {
                this.generateContentsPage = value;
            }
        }

        /// <summary>
        /// Gets or sets maximum heading level up to which headings are included in the Contents page.
        /// </summary>
        public uint MaxHeadingLevelForContentsPage
        {
            get
            {
                return this.maxHeadingLevelForContentsPage;
            }
            set
            {
                this.maxHeadingLevelForContentsPage = value;
            }
        }

        /// <summary>
        /// Gets or sets Contents page position in the flow document.
        /// </summary>
        public int ContentsPagePosition
        {
            get
            {
                return this.contentsPagePosition;
            }
            set
            {
                this.contentsPagePosition = value;
            }
        }

        /// <summary>
        /// Gets contents page numbering of the heading contents.
        /// </summary>
        public Dictionary<PdfPage, string> ContentsPageNumbers
        {
            get
            {
                return this.contentsPageNumbers;
            }
            set
            {
                this.contentsPageNumbers = value;
            }
        }

        /// <summary>
        /// Gets or sets text font of the Contents page entries.
        /// </summary>
        public PdfFont ContentsTextFont
        {
            get
            {
                return this.contentsTextFont;
            }
            set
            {
                this.contentsTextFont = value;
            }
        }

        /// <summary>
        /// Gets text color of the Contents page entries.
        /// </summary>
        public PdfBrush ContentsTextColor
        {
            get
            {
                return this.contentsTextColor;
            }
            set
            {
                this.contentsTextColor = value;
            }
        }

        /// <summary>
        /// Gets or set heading indent level.
        /// </summary>
        public double ContentsHeadingIndent
        {
            get
            {
                return this.contentsHeadingIndent;
            }
            set
            {
                // Negative indents are rejected, while zero is accepted and is the default.
                if (value < 0)
                {
                    throw new System.ArgumentOutOfRangeException("HeadingIndent");
                }

                this.contentsHeadingIndent = value;
            }
        }

        /// <summary>
        /// Gets or sets the character used to dot fill between heading entry text and page number in contents.
        /// </summary>
        public char ContentsEntryFiller
        {
            get
            {
                return this.contentsEntryFiller;
            }
            set
            {
                this.contentsEntryFiller = value;
            }
        }

        /// <summary>
        /// Gets the text at the top of the contents page.
        /// </summary>
        public PdfFlowContent ContentsTitle
        {
            get
            {
                return this.contentsTitle;
            }
            set
            {
                this.contentsTitle = value;
            }
        }
    }
}
