using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
    /**
    <summary>
    Represents a predefined action.
    </summary>
    <seealso cref="PdfActionName"/>
    */
    public class PdfNamedAction : PdfAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfNamedAction"/> class.
        /// </summary>
        public PdfNamedAction()
        {
            this.CosAction[PdfNames.S] = PdfNames.Named;
            // A new action defaults to NextPage, so /N is never missing.
            this.NamedAction = PdfActionName.NextPage;
        }

        internal PdfNamedAction(PdfCosDictionary cosAction)
            : base(cosAction)
        {

        }

        /// <summary>
        /// Gets or sets the value of the action.
        /// </summary>
        /// <seealso cref="PdfActionName"/>
        public PdfActionName NamedAction
        {
            get
            {
                // A missing or unrecognised /N reads as FirstPage, so it cannot be told apart from
                // a real /FirstPage.
                PdfActionName action = PdfActionName.FirstPage;
                string type = this.CosAction.GetKeyValueAsString("/N", "");
                switch (type)
                {
                    case "/FirstPage":
                        action = PdfActionName.FirstPage;
                        break;
                    case "/LastPage":
                        action = PdfActionName.LastPage;
                        break;
                    case "/NextPage":
                        action = PdfActionName.NextPage;
                        break;
                    case "/PrevPage":
                        action = PdfActionName.PrevPage;
                        break;
                    case "/Print":
                        action = PdfActionName.Print;
                        break;
                }

                return action;
            }
            set
            {
                // The enum member name becomes the PDF name. Example: PrevPage gives "/PrevPage".
                // Renaming an enum member changes what is written.
                this.CosAction[PdfNames.N] = PdfNames.GetMatchingName("/" + value.ToString());
            }
        }
    }
}
