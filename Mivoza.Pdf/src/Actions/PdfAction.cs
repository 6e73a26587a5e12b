using System.Diagnostics.CodeAnalysis;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Base for every action type. Each instance wraps one action dictionary and reads and writes
    /// its entries in place, so changes show up in the document's object structure.
    /// </summary>
    public abstract class PdfAction
    {
        private PdfCosDictionary actionDictionary;
        private PdfActionCollection nextActions;

        protected PdfAction() : this(new PdfCosDictionary())
        {
        }

        /// <summary>
        /// The dictionary is kept by reference, not copied. A /Next entry that is a single
        /// dictionary rather than an array is not loaded here, so Actions stays null for it.
        /// </summary>
        protected PdfAction(PdfCosDictionary cosAction)
        {
            this.actionDictionary = cosAction;

            PdfCosArray arr = cosAction[PdfNames.Next] as PdfCosArray;
            if (arr != null)
                this.nextActions = new PdfActionCollection(arr);
        }

        public PdfCosDictionary CosAction
        {
            get { return this.actionDictionary; }
        }

        public PdfActionCollection Actions
        {
            get { return this.nextActions; }
            // Null removes /Next from the dictionary. Otherwise /Next is pointed at the
            // collection's own array, so later edits to the collection stay in step with the
            // document.
            set
            {
                this.nextActions = value;
                if (value != null)
                {
                    actionDictionary[PdfNames.Next] = value.CosArray;
                }
                else
                {
                    actionDictionary[PdfNames.Next] = null;
                }
            }
        }

        /// <summary>
        /// Picks the subclass from the /S name. Returns null for a null dictionary, a missing /S,
        /// or any /S not listed below, such as /Rendition. Callers must handle a null result.
        /// </summary>
        public static PdfAction CreateAction(PdfCosDictionary cosAction)
        {
            PdfAction action = null;
            if (cosAction != null)
            {
                string type = cosAction.GetKeyValueAsString("/S", "");
                switch (type)
                {
                    case "/GoTo":
                        action = new PdfGoToAction(cosAction);
                        break;
                    case "/GoToR":
                        action = new PdfRemoteGoToAction(cosAction);
                        break;
                    case "/Launch":
                        action = new PdfLaunchAction(cosAction);
                        break;
                    case "/URI":
                        action = new PdfUriAction(cosAction);
                        break;
                    case "/JavaScript":
                        action = new PdfJavaScriptAction(cosAction);
                        break;
                    case "/SubmitForm":
                        action = new PdfSubmitFormAction(cosAction);
                        break;
                    case "/ResetForm":
                        action = new PdfResetFormAction(cosAction);
                        break;
                    case "/Hide":
                        action = new PdfHideAction(cosAction);
                        break;
                    case "/Named":
                        action = new PdfNamedAction(cosAction);
                        break;
                    case "/GoTo3DView":
                        action = new PdfGoTo3DViewAction(cosAction);
                        break;
                }
            }

            return action;
        }
    }
}
