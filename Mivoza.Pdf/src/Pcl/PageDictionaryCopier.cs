using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    internal class PageDictionaryCopier
    {
        /// <summary>
        /// Order matters: the page dictionary is copied first, and the annotation and content
        /// arrays are then replaced on the copy only, leaving the source dictionary's arrays
        /// untouched.
        /// </summary>
        internal static PdfCosDictionary CopyPage(PdfCosDictionary rootCaption)
        {
            rootCaption = CopyDictionary(rootCaption);
            CopyAnnotations(rootCaption);
            CopyContents(rootCaption);
            return rootCaption;
        }

        internal static PdfCosDictionary CopyDictionary(PdfCosDictionary rootCaption)
        {
            // Keeps the container subtype so the copy behaves like the source.
            PdfCosDictionary newDic = (rootCaption is PdfCosDictionaryContainer) ?
                                        new PdfCosDictionaryContainer() : new PdfCosDictionary();

            // copy
            foreach (KeyValuePair<PdfCosName, PdfCosObject> de in rootCaption.Items)
            {
                newDic[de.Key] = de.Value;
            }

            return newDic;
        }

        internal static void CopyAnnotations(PdfCosDictionary rootCaption)
        {
            PdfCosArray annots = rootCaption[PdfNames.Annots] as PdfCosArray;

            if (annots != null)
            {
                PdfCosArray newAnnots = new PdfCosArray();

                for (int i = 0; i < annots.Length; i++)
                {
                    PdfCosDictionary annot = annots[i] as PdfCosDictionary;

                    if (annot != null)
                    {
                        // Each direct annotation dictionary is copied too; other entries that are
                        // neither a dictionary nor a PdfCosReference are dropped from the new
                        // array.
                        annot = CopyDictionary(annot);
                        newAnnots.Add(annot);
                    }
                    else
                    {
                        PartitionResolver otherAnnot = annots[i] as PartitionResolver;

                        if (otherAnnot != null)
                        {
                            newAnnots.Add(otherAnnot);
                        }
                    }
                }

                rootCaption[PdfNames.Annots] = newAnnots;
            }
        }

        internal static void CopyContents(PdfCosDictionary rootCaption)
        {
            PdfCosArray contents = rootCaption[PdfNames.Contents] as PdfCosArray;

            if (contents != null)
            {
                // A new array holding the same stream objects, so inserting or removing entries
                // does not change the source page's array.
                PdfCosArray newArray = new PdfCosArray();

                for (int i = 0; i < contents.Length; i++)
                {
                    newArray.Add(contents[i]);
                }

                rootCaption[PdfNames.Contents] = newArray;
            }
        }
    }
}
