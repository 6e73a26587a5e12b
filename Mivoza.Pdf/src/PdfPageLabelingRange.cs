using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
    /// <summary>
    /// Represents a range of pages using a particular numbering scheme.
    /// </summary>
    public class PdfPageLabelingRange
    {
        private PdfCosDictionary dictionary;
        /// <summary>
        /// Kept in a field and not in the dictionary. A range built from a dictionary starts at 0
        /// unless it is set.
        /// </summary>
        private int pageNumber;

        /// <summary>
        /// Represents a range of pages using a particular numbering scheme.
        /// </summary>
        public PdfPageLabelingRange()
        {
            dictionary = new PdfCosDictionary();
            // Defaults give a range starting at the first page with labels 1, 2, 3 and no prefix.
            DocumentPageNumber = 0;
            LabelPageNumber = 1;
            Prefix = "";
            PageLabelNumberStyle = PdfPageLabelNumberStyle.Arabic;
        }

        internal PdfPageLabelingRange(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return dictionary;
            }
            set
            {
                dictionary = value;
            }
        }

        /// <summary>
        /// Represents the zero-based page index of the page on which the new page labeling begins.
        /// </summary>
        public int DocumentPageNumber
        {
            get
            {
                return pageNumber;
            }
            set
            {
                pageNumber = value;
            }
        }

        /// <summary>
        /// Represents a page number(numeric portion of the page label) the page specified by <see cref="DocumentPageNumber"/> property.
        /// </summary>
        public int LabelPageNumber
        {
            get
            {
                // Numbering starts at 1 when /St is absent.
                return dictionary.GetKeyValueAsInteger("/St", 1);
            }
            set
            {
                dictionary[PdfNames.St] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Represents the label prefix for page labels in this range.
        /// </summary>
        public string Prefix
        {
            get
            {
                // An absent /P reads as an empty prefix.
                return dictionary.GetKeyValueAsString("/P", "");
            }
            set
            {
                dictionary[PdfNames.P] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Represents the numbering style that shuld be used for the numeric portion of each page label.
        /// </summary>
        public PdfPageLabelNumberStyle PageLabelNumberStyle
        {
            get
            {
                // A missing or unrecognised /S reads as None, which means no numeric part.
                var style = PdfPageLabelNumberStyle.None;
                var numberStyle = dictionary.GetKeyValueAsString("/S", "");
                switch (numberStyle)
                {
                    case "/D":
                        style = PdfPageLabelNumberStyle.Arabic;
                        break;
                    case "/R":
                        style = PdfPageLabelNumberStyle.UppercaseRoman;
                        break;
                    case "/r":
                        style = PdfPageLabelNumberStyle.LowercaseRoman;
                        break;
                    case "/A":
                        style = PdfPageLabelNumberStyle.UppercaseLetter;
                        break;
                    case "/a":
                        style = PdfPageLabelNumberStyle.LowercaseLetter;
                        break;
                }

                return style;
            }

            set
            {
                // None, and any value not listed, is written as an empty name.
                var numberStyle = "";
                switch (value)
                {
                    case PdfPageLabelNumberStyle.Arabic:
                        numberStyle = "/D";
                        break;
                    case PdfPageLabelNumberStyle.UppercaseRoman:
                        numberStyle = "/R";
                        break;
                    case PdfPageLabelNumberStyle.LowercaseRoman:
                        numberStyle = "/r";
                        break;
                    case PdfPageLabelNumberStyle.UppercaseLetter:
                        numberStyle = "/A";
                        break;
                    case PdfPageLabelNumberStyle.LowercaseLetter:
                        numberStyle = "/a";
                        break;
                }

               dictionary[PdfNames.S] = new PdfCosName(numberStyle);
            }
        }
    }
}
