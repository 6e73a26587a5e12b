using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Rendition action. The parameterless constructor builds a fresh dictionary with /OP 0 and no
    /// /Next.
    /// </summary>
    internal class RenditionAction : PdfAction
    {
        protected MediaRendition rendition;
        internal RenditionAction()
            : this(new PdfCosDictionaryContainer())
        {
            CosAction[PdfNames.Type] = PdfNames.Action;
            CosAction[PdfNames.S] = PdfNames.Rendition;
            Rendition = new MediaRendition();
            Operation = 0;
            // Clears any /Next entry. The base Actions field is not reset here.
            CosAction[PdfNames.Next] = null;
        }

        internal RenditionAction(PdfCosDictionary cosAction)
            : base(cosAction)
        {
            // /R is used only when it is a PdfCosDictionaryContainer. A plain dictionary is
            // ignored.
            PdfCosDictionaryContainer dictC = cosAction[PdfNames.R] as PdfCosDictionaryContainer;
            if (dictC != null)
            {
                rendition = new MediaRendition(dictC);
            }
        }

        internal MediaRendition Rendition
        {
            get { return rendition; }
            set
            {
                rendition = value;
                if (rendition != null)
                {
                    CosAction[PdfNames.R] = rendition.DictionaryContainer;
                }
                else
                {
                    CosAction[PdfNames.R] = null;
                }
            }
        }

        internal PdfScreenAnnotation ScreenAnnotation
        {
            // A null value throws, because the setter reads value.AnnotationDictionary without a null
            // check.
            set
            {
                CosAction[PdfNames.AN] = value.AnnotationDictionary;
            }
        }

        internal int Operation
        {
            get
            {
                return CosAction.GetKeyValueAsInteger("/OP", 0);
            }
            set
            {
                CosAction[PdfNames.OP] = new PdfCosNumber(value);
            }
        }
    }
}
