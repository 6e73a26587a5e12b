/*
 * Keeps an ordered list of page labeling ranges in step with the PageLabels entry of a COS
 * dictionary, where each range is stored as a page-number/label-dictionary pair in a Nums array.
 * The constructor loads every pair it finds, walking any Kids tree depth first. Each later insert,
 * replace, remove or clear first updates the list. If PageLabels is a tree, it is then rebuilt
 * from the whole list as one flat Nums array; otherwise the existing Nums array is edited at twice
 * the item index.
 */
using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
    /// <summary>
    /// Represents collection of <see cref="Mivoza.Pdf.PdfPageLabelingRange"/> entries which are used to generate page labels in document view and to print pages.
    /// </summary>
    public class PdfPageLabelingRangeCollection : Collection<PdfPageLabelingRange>
    {
        /// <summary>
        /// Owning dictionary that holds the PageLabels entry; each change reads it again instead of
        /// caching the Nums array.
        /// </summary>
        PdfCosDictionary dictionary;

        internal PdfPageLabelingRangeCollection(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
            // A missing or non-dictionary PageLabels entry leaves the collection empty.
            PdfCosDictionary pageLabels = dictionary[PdfNames.PageLabels] as PdfCosDictionary;
            if (pageLabels != null)
            {
                LoadPageLabels(pageLabels);
            }
        }

        /// <summary>
        /// Kids are visited before this node's own Nums, so ranges from descendants come earlier in
        /// the list than the node's own entries.
        /// </summary>
        private void LoadPageLabels(PdfCosDictionary node)
        {
            PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;
            int i1;

            if (kids != null)
            {
                for (i1 = 0; i1 < kids.Length; i1++)
                {
                    PdfCosDictionary child = kids[i1] as PdfCosDictionary;
                    if (child != null)
                    {
                        LoadPageLabels(child);
                    }
                }
            }

            PdfCosArray nums = node[PdfNames.Nums] as PdfCosArray;
            if (nums != null)
            {
                // Stepping by two with a bound of Length - 1 reads whole pairs only; for a
                // 5-element array, i takes 0 and 2 and the trailing element is ignored.
                for (int i = 0; i < nums.Length - 1; i += 2)
                {
                    int pageNumber = nums.GetElementAsInteger(i);
                    PdfCosDictionary item = nums[i + 1] as PdfCosDictionary;

                    PdfPageLabelingRange pageLabel = new PdfPageLabelingRange(item);
                    pageLabel.DocumentPageNumber = pageNumber;
                    // Calling the base insert skips the override, which would otherwise flatten a
                    // tree that is only partly loaded or add the pair to Nums a second time.
                    base.InsertItem(Count, pageLabel);
                }
            }
        }

        /// <summary>
        /// Returns the root Nums array; with create false it returns null when PageLabels or Nums
        /// is absent, and with create true it adds whichever is missing.
        /// </summary>
        private PdfCosArray GetNumsArray(bool create)
        {
            PdfCosArray resource = null;
            PdfCosDictionary pageLabels = this.dictionary[PdfNames.PageLabels] as PdfCosDictionary;
            if (pageLabels == null)
            {
                if (create)
                {
                    pageLabels = new PdfCosDictionaryContainer();
                    this.dictionary[PdfNames.PageLabels] = pageLabels;
                }
            }

            if (pageLabels != null)
            {
                resource = pageLabels[PdfNames.Nums] as PdfCosArray;
                if (resource == null)
                {
                    if (create)
                    {
                        resource = new PdfCosArray();
                        pageLabels[PdfNames.Nums] = resource;
                    }
                }
            }

            return resource;
        }

        /// <summary>
        /// When PageLabels is a tree with Kids, replaces it with a single root Nums array built
        /// from the current items, and returns true; otherwise leaves it and returns false.
        /// </summary>
        private bool FlattenPageLabelTree()
        {
            PdfCosDictionary pageLabels = this.dictionary[PdfNames.PageLabels] as PdfCosDictionary;
            if (pageLabels == null || !(pageLabels[PdfNames.Kids] is PdfCosArray))
            {
                return false;
            }

            PdfCosArray nums = new PdfCosArray();
            foreach (PdfPageLabelingRange item in Items)
            {
                nums.Insert(nums.Length, new PdfCosNumber(item.DocumentPageNumber));
                nums.Insert(nums.Length, item.CosDictionary);
            }

            PdfCosDictionary flat = new PdfCosDictionaryContainer();
            flat[PdfNames.Nums] = nums;
            this.dictionary[PdfNames.PageLabels] = flat;
            return true;
        }

        protected override void InsertItem(int index, PdfPageLabelingRange newItem)
        {
            if (newItem == null)
            {
                throw new ArgumentNullException("PageLabelingRange");
            }

            // The base insert runs first, so a flattened tree already contains the new item.
            base.InsertItem(index, newItem);
            if (FlattenPageLabelTree())
            {
                return;
            }
            PdfCosArray createResource = GetNumsArray(true);
            // Keeps pair k of Nums matching item k: inserting at index 1 puts the number in slot 2
            // and the dictionary in slot 3, shifting later pairs up by two.
            createResource.Insert(2 * index, new PdfCosNumber(newItem.DocumentPageNumber));
            createResource.Insert(2 * index + 1, newItem.CosDictionary);
        }

        protected override void SetItem(int index, PdfPageLabelingRange newItem)
        {
            if (newItem == null)
            {
                throw new ArgumentNullException("PageLabelingRange");
            }

            base.SetItem(index, newItem);
            if (FlattenPageLabelTree())
            {
                return;
            }

            PdfCosArray createResource = GetNumsArray(true);
            // Both slots of the pair are replaced in place, so the array length does not change.
            createResource[2 * index] = new PdfCosNumber(newItem.DocumentPageNumber);
            createResource[2 * index + 1] = newItem.CosDictionary;
        }

        protected override void RemoveItem(int index)
        {
            // After the base removal succeeds, a tree is rebuilt as a flat Nums array; otherwise
            // both pair slots are removed at 2 * index; the
            // second RemoveAt uses the same position because the first shifts the value down into
            // it.
            base.RemoveItem(index);
            if (FlattenPageLabelTree())
            {
                return;
            }

            // Passing false means a removal never creates an empty PageLabels or Nums entry.
            PdfCosArray createResource = GetNumsArray(false);

            if (createResource != null)
            {
                createResource.RemoveAt(2 * index);
                createResource.RemoveAt(2 * index);
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            // Because the list is already cleared, a tree is replaced by a PageLabels dictionary
            // whose Nums array is empty.
            if (FlattenPageLabelTree())
            {
                return;
            }
            PdfCosArray createResource = GetNumsArray(false);
            if (createResource != null)
                createResource.Clear();
        }
    }
}
