using System;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents a heading content which will be display in a PDF flow document.
    /// </summary>
    public class PdfFlowHeadingContent : PdfFlowTextContent
    {
        private int level;
        private bool autoNumberIsSet;
        private int[] numberLevelsCount;
        private string numberingForContent;        
        private PdfFlowHeadingContent parentHeading;
        private PdfPage contentsPageNumber;

        /// <summary>
        /// Initializes a new instance of the PdfFlowHeadingContent class.
        /// </summary>
        /// <param name="content">Formatte content that was created using the PdfFormattedContent class.</param>
        public PdfFlowHeadingContent(PdfFormattedContent content)
            : base(content)
        {
            // New headings start at level 1 with no numbering counters.
            this.level = 1;
            this.autoNumberIsSet = false;
            this.numberLevelsCount = new int[0];
        }

        internal PdfFlowHeadingContent(PdfFlowHeadingContent source)
            : base(new PdfFormattedContent(source.FormattedContent))
        {
            this.level = source.level;
            this.autoNumberIsSet = source.autoNumberIsSet;
            // The counters array is shared with the source heading rather than copied.
            this.numberLevelsCount = source.numberLevelsCount;
            this.numberingForContent = source.numberingForContent;
            this.parentHeading = source.parentHeading;
            this.contentsPageNumber = source.contentsPageNumber;
        }

        /// <summary>
        /// Gets or sets heading level. Valid values are from 1 to 8.
        /// </summary>
        public int Level
        {
            get
            {
                return this.level;
            }
            set
            {
                // Levels are limited to 1 through 8.
                if (value < 1 || value > 8)
                {
                    throw new System.ArgumentOutOfRangeException("Level");
                }

                this.level = value;
            }
        }

        /// <summary>
        /// Gets or sets whether heading content is numbered automatically.
        /// </summary>
        public bool AutoNumber
        {
            get
            {
                return this.autoNumberIsSet;
            }
            set
            {
                this.autoNumberIsSet = value;
            }
        }

        /// <summary>
        /// Gets automatically generated numbering for the heading content.
        /// </summary>
        internal int[] NumberingLevels
        {
            get
            {
                return this.numberLevelsCount;
            }
            set
            {
                this.numberLevelsCount = value;
            }
        }

        /// <summary>
        /// Gets automatically generated numbering prefix for the heading content.
        /// </summary>
        internal string NumberingPrefix
        {
            get
            {
                string result = "";
                if (this.autoNumberIsSet)
                {
                    // One counter is read per level, so the array needs at least Level entries.
                    // For example, counters {2,3} at level 2 give "2.3.".
                    for (int i = 0; i < this.level; ++i)
                    {
                        result += this.numberLevelsCount[i].ToString() + '.';
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets nuumbering of this content level.
        /// </summary>
        internal string HeadingDestinationName
        {
            get
            {
                return this.numberingForContent;
            }
            set
            {
                this.numberingForContent = value;
            }
        }

        /// <summary>
        /// Gets parent heading of this heading.
        /// </summary>
        internal PdfFlowHeadingContent ParentHeading
        {
            get
            {
                return this.parentHeading;
            }
            set
            {
                this.parentHeading = value;
            }
        }

        /// <summary>
        /// Gets page number of the content in the contents page.
        /// </summary>
        internal PdfPage HeadingPage
        {
            get
            {
                return this.contentsPageNumber;
            }
            set
            {
                this.contentsPageNumber = value;
            }
        }
    }
}
