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
    internal class TextFileStream : PdfAction
    {
        protected TemplateTable valuesID;
        internal TextFileStream()
            : this(new PdfCosDictionaryContainer())
        {
            CosAction[PdfNames.Type] = PdfNames.Action;
            CosAction[PdfNames.S] = PdfNames.Rendition;
            ProcessProject = new TemplateTable();
            EnableXmlFile = 0;
            // Clears any /Next entry. The base Actions field is not reset here.
            CosAction[PdfNames.Next] = null;
        }

        internal TextFileStream(PdfCosDictionary cosAction)
            : base(cosAction)
        {
            // /R is used only when it is a PdfCosDictionaryContainer. A plain dictionary is
            // ignored.
            PdfCosDictionaryContainer dictC = cosAction[PdfNames.R] as PdfCosDictionaryContainer;
            if (dictC != null)
            {
                valuesID = new TemplateTable(dictC);
            }
        }

        internal TemplateTable ProcessProject
        {
            get { return valuesID; }
            set
            {
                valuesID = value;
                if (valuesID != null)
                {
                    CosAction[PdfNames.R] = valuesID.SelectResource;
                }
                else
                {
                    CosAction[PdfNames.R] = null;
                }
            }
        }

        internal PdfScreenAnnotation CloneReference
        {
            // A null value throws, because the setter reads value.UpdateTreeNode without a null
            // check.
            set
            {
                CosAction[PdfNames.AN] = value.UpdateTreeNode;
            }
        }

        internal int EnableXmlFile
        {
            get
            {
                return CosAction.PublishAssistant("/OP", 0);
            }
            set
            {
                CosAction[PdfNames.OP] = new PdfCosNumber(value);
            }
        }
    }
}
