using System.Collections.ObjectModel;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents collection of annotations.
    /// </summary>
    public class PdfAnnotationCollection : Collection<PdfAnnotation>
    {
        private PdfPage _page;

        internal PdfAnnotationCollection(PdfPage page)
        {
            _page = page;
        }

        /// <summary>
        /// Inserts an item to the collection at the specified index. 
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="newItem">The annotation to insert.</param>
        protected override void InsertItem(int index, PdfAnnotation newItem)
        {
            // An annotation already in the collection is ignored, so each one appears at most
            // once.
            if (IndexOf(newItem) == -1)
            {
                // The /Annots array is created lazily on first insert, so a page with no
                // annotations carries no empty array.
                var annots = _page.ContentStreamContainer[PdfNames.Annots] as PdfCosArray;
                if (annots == null)
                {
                    annots = new PdfCosArray();
                    _page.ContentStreamContainer[PdfNames.Annots] = annots;
                }
                base.InsertItem(index, newItem);
                newItem.Page = _page;
                // The page array may already hold this dictionary when the collection is built
                // from a loaded page; it is only inserted once, keeping both lists aligned by
                // index.
                if (annots.IndexOf(newItem.CosDictionary) == -1)
                {
                    annots.Insert(index, newItem.CosDictionary);
                    newItem.CosDictionary[PdfNames.P] = _page.ContentStreamContainer;
                }
            }
        }

        /// <summary>
        /// Replaces the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to replace.</param>
        /// <param name="newItem">The new value for the element at the specified index.</param>
        protected override void SetItem(int index, PdfAnnotation newItem)
        {
            var item = Items[index];
            item.Page = null;
            base.SetItem(index, newItem);
            newItem.Page = _page;
            var annots = _page.ContentStreamContainer[PdfNames.Annots] as PdfCosArray;
            if (annots == null)
            {
                annots = new PdfCosArray();
                _page.ContentStreamContainer[PdfNames.Annots] = annots;
            }
            // Indices of the collection and of /Annots are assumed to match one to one.
            annots[index] = newItem.CosDictionary;
            newItem.CosDictionary[PdfNames.P] = _page.ContentStreamContainer;
        }

        /// <summary>
        /// Removes the element at the specified index of the collection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveItem(int index)
        {
            var item = Items[index];
            item.Page = null;
            base.RemoveItem(index);
            var annots = _page.ContentStreamContainer[PdfNames.Annots] as PdfCosArray;
            // Assumes /Annots exists; removing from an unsaved page with no array would throw
            // here.
            annots.RemoveAt(index);
        }

        /// <summary>
        /// Removes all elements from collection.
        /// </summary>
        protected override void ClearItems()
        {
            // Only the /P back-references are cleared; the Page property of each item is left as
            // is.
            for (int i = Count - 1; i >= 0; i--)
            {
                this[i].CosDictionary[PdfNames.P] = null;
            }
            _page.ContentStreamContainer[PdfNames.Annots] = null;
            base.ClearItems();
        }

        /// <summary>
        /// Changes z-position of annotation in collection at specified step.
        /// </summary>
        /// <param name="annotation">Annotation to change z-position.</param>
        /// <param name="step">Step to move annotation.</param>
        /// <returns>True if annotation is moved.</returns>
        public bool MoveAnnotation(PdfAnnotation annotation, int step)
        {
            var index = IndexOf(annotation);
            // Rejects unknown annotations, a zero step and moves that would land outside
            // 0..Count-1.
            if (index == -1 || step == 0 || (index + step < 0 && step < 0) || (index + step >= Count && step > 0))
            {
                return false;
            }

            // Base methods are called so the overrides do not touch /Annots; the array is then
            // reordered by hand with the same index arithmetic.
            base.RemoveItem(index);
            base.InsertItem(index + step, annotation);
            var annots = _page.ContentStreamContainer[PdfNames.Annots] as PdfCosArray;
            PdfCosObject item = annots[index];
            annots.RemoveAt(index);
            annots.Insert(index + step, item);

            return true;
        }
    }
}
