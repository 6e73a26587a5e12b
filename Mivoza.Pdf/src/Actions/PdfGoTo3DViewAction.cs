using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Represents an action that sets the current view of a 3D annotation.
    /// </summary>
    public class PdfGoTo3DViewAction : PdfAction
    {
        /// <summary>
        /// Holds the object last assigned to View. It is not rebuilt from /V on load, so View reads
        /// null for parsed actions.
        /// </summary>
        private Pdf3DView v;
        private Pdf3DAnnotation ta;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfGoTo3DViewAction"/> class.
        /// </summary>
        public PdfGoTo3DViewAction()
        {
            this.CosAction[PdfNames.S] = PdfNames.GoTo3DView;
        }

        internal PdfGoTo3DViewAction(PdfCosDictionary cosAction)
            : base(cosAction)
        {
        }

        /// <summary>
        /// Gets or sets the view to be set.
        /// </summary>
        /// <seealso cref="Pdf3DView"/>
        public Pdf3DView View
        {
            get { return this.v; }
            set
            {
                this.v = value;
                if (value != null)
                {
                    this.CosAction[PdfNames.V] = value.CosDictionary;
                }
                else
                {
                    this.CosAction[PdfNames.V] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the view to be set as the zero-based index of view in the views array of the <see cref="Pdf3DDefinition"/> dictionary.
        /// </summary>
        /// <seealso cref="Pdf3DDefinition"/>
        public int ViewIndex
        {
            // Returns -1 when /V is missing or is not a number.
            get { return this.CosAction.GetKeyValueAsInteger("/V", -1); }
            set
            {
                // A negative index removes /V instead of storing it.
                if (value >= 0)
                {
                    this.CosAction[PdfNames.V] = new PdfCosNumber(value);
                }
                else
                {
                    this.CosAction[PdfNames.V] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the view to be set as one of the names of standard views.
        /// </summary>
        public string ViewName
        {
            get { return this.CosAction.GetKeyValueAsString("/V", ""); }
            set
            {
                if (value != null)
                {
                    // Only these five single-letter names are written as PDF names, which selects
                    // a standard view. Any other text is written as a string, which names a view.
                    if (value == "/F" || value == "/L" || value == "/N" || value == "/P" || value == "/D")
                    {
                        this.CosAction[PdfNames.V] = new PdfCosName(value);
                    }
                    else
                    {
                        this.CosAction[PdfNames.V] = new PdfCosString(value);
                    }
                }
                else
                {
                    this.CosAction[PdfNames.V] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the 3D annotation containing the target view. Default value: current annotation.
        /// </summary>
        /// <seealso cref="Pdf3DAnnotation"/>
        public Pdf3DAnnotation TargetAnnotation
        {
            // Holds the object last assigned. It is not read back from /TA on load.
            get { return this.ta; }
            set
            {
                this.ta = value;

                if (this.ta != null)
                {
                    this.CosAction[PdfNames.TA] = this.ta.AnnotationDictionary;
                }
                else
                {
                    this.CosAction[PdfNames.TA] = null;
                }
            }
        }
    }
}
