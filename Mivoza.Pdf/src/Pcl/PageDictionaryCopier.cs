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
        internal static PdfCosDictionary CopyPage(PdfCosDictionary page)
        {
            page = CopyDictionary(page);
            CopyAnnotations(page);
            CopyContents(page);
            return page;
        }

        internal static PdfCosDictionary CopyDictionary(PdfCosDictionary dictionary)
        {
            // Keeps the container subtype so the copy behaves like the source.
            PdfCosDictionary newDic = (dictionary is PdfCosDictionaryContainer) ?
                                        new PdfCosDictionaryContainer() : new PdfCosDictionary();

            // copy
            foreach (KeyValuePair<PdfCosName, PdfCosObject> de in dictionary.Items)
            {
                newDic[de.Key] = de.Value;
            }

            return newDic;
        }

        internal static void CopyAnnotations(PdfCosDictionary page)
        {
            PdfCosArray annots = page[PdfNames.Annots] as PdfCosArray;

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
                        PdfCosReference otherAnnot = annots[i] as PdfCosReference;

                        if (otherAnnot != null)
                        {
                            newAnnots.Add(otherAnnot);
                        }
                    }
                }

                page[PdfNames.Annots] = newAnnots;
            }
        }

        internal static void CopyContents(PdfCosDictionary page)
        {
            PdfCosArray contents = page[PdfNames.Contents] as PdfCosArray;

            if (contents != null)
            {
                // A new array holding the same stream objects, so inserting or removing entries
                // does not change the source page's array.
                PdfCosArray newArray = new PdfCosArray();

                for (int i = 0; i < contents.Length; i++)
                {
                    newArray.Add(contents[i]);
                }

                page[PdfNames.Contents] = newArray;
            }
        }
    }
}
