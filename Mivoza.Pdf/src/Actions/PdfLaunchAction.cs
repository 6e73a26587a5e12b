using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Represents an action to launch an application or open a document.
    /// </summary>
    public class PdfLaunchAction : PdfAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfLaunchAction"/> class.
        /// </summary>
        public PdfLaunchAction()
        {
            this.CosAction[PdfNames.S] = PdfNames.Launch;
        }

        internal PdfLaunchAction(PdfCosDictionary cosAction)
            : base(cosAction)
        {
        }

        /// <summary>
        /// Gets or sets the name of the file to be launched.
        /// </summary>
        public string FileName
        {
            // The Windows-specific /Win /F takes priority. Otherwise /F is read as a file
            // specification dictionary or as a plain string.
            get
            {
                string dosfile = "";

                PdfCosDictionary dosDict = this.CosAction[PdfNames.Win] as PdfCosDictionary;

                if (dosDict != null)
                {
                    dosfile = dosDict.GetKeyValueAsString("/F", "");
                }

                if (dosfile == "")
                {
                    PdfCosDictionary dict = this.CosAction[PdfNames.F] as PdfCosDictionary;

                    if (dict != null)
                    {
                        dosfile = dict.GetKeyValueAsString("/F", "");
                    }
                    else
                    {
                        dosfile = this.CosAction.GetKeyValueAsString("/F", "");
                    }
                }

                return dosfile;
            }
            // Writes the same name both to the /F file specification and to /Win /F, so either
            // read path finds it. A plain string already stored under /F is replaced with a
            // dictionary.
            set
            {
                PdfCosDictionary dict = this.CosAction[PdfNames.F] as PdfCosDictionary;

                if (dict == null)
                {
                    dict = new PdfCosDictionary();
                    dict[PdfNames.Type] = PdfNames.Filespec;
                    this.CosAction[PdfNames.F] = dict;
                }

                dict[PdfNames.F] = new PdfCosString(value);

                PdfCosDictionary dosDict = this.CosAction[PdfNames.Win] as PdfCosDictionary;

                if (dosDict == null)
                {
                    dosDict = new PdfCosDictionary();
                    this.CosAction[PdfNames.Win] = dosDict;
                }

                dosDict[PdfNames.F] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets the parameters of the file to be launched.
        /// </summary>
        public string Parameters
        {
            // Parameters are only read from and written to /Win /P.
            get
            {
                string param = "";

                PdfCosDictionary dosDict = this.CosAction[PdfNames.Win] as PdfCosDictionary;

                if (dosDict != null)
                {
                    param = dosDict.GetKeyValueAsString("/P", "");
                }

                return param;
            }
            set
            {
                PdfCosDictionary dosDict = this.CosAction[PdfNames.Win] as PdfCosDictionary;

                if (dosDict == null)
                {
                    dosDict = new PdfCosDictionary();
                    this.CosAction[PdfNames.Win] = dosDict;
                }

                dosDict[PdfNames.P] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to open the document in a new window.
        /// </summary>
        public bool NewWindow
        {
            // Defaults to false when /NewWindow is missing.
            get { return this.CosAction.GetKeyValueAsBool("/NewWindow", false); }
            set
            {
                this.CosAction[PdfNames.NewWindow] = new PdfCosBoolean(value);
            }
        }
    }
}
