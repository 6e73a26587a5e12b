/*
 * Keeps a folder's list of child folders in step with the chain stored in the PDF dictionaries,
 * where the parent's Child entry points at the first child and each child's Next entry points at
 * the one after it. The constructor reads that chain into the list. The overridden insert,
 * replace, remove and clear operations update the Child and Next entries and each folder's Parent
 * as the list changes. FindPreviousSibling walks the dictionary chain rather than the list, so
 * callers run it while the affected folder is still linked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Portfolios
{
    public class PdfPortfolioFolderCollection : Collection<PdfPortfolioFolder>
    {
        PdfPortfolioFolder parent;
        PdfPortfolio portfolio;

        /// <summary>
        /// Each loaded child folder builds its own collection inside this constructor, so the
        /// nested constructors on one thread share this set of dictionaries already visited.
        /// </summary>
        [ThreadStatic]
        private static HashSet<PdfCosDictionary> loadingDictionaries;

        internal PdfPortfolioFolderCollection(PdfPortfolioFolder parent)
        {
            this.parent = parent;

            // Only the outermost constructor on the thread creates the set, and its finally block
            // discards it even when loading throws, so the next independent load starts empty.
            bool ownsLoading = loadingDictionaries == null;
            if (ownsLoading)
            {
                loadingDictionaries = new HashSet<PdfCosDictionary>();
            }

            try
            {
                if (parent.Dictionary != null)
                {
                    loadingDictionaries.Add(parent.Dictionary);
                }

                int cursor = 0;
                // Follows Child, then Next from child to child. HashSet.Add returns false for a
                // dictionary already seen, which ends the walk, so a cycle cannot loop forever and
                // a dictionary reachable twice is loaded only at its first place.
                for (PdfCosDictionary childDictionary = parent.Dictionary[PdfNames.Child] as PdfCosDictionary; childDictionary != null && loadingDictionaries.Add(childDictionary); childDictionary = childDictionary[PdfNames.Next] as PdfCosDictionary)
                {
                    PdfPortfolioFolder folder = new PdfPortfolioFolder(childDictionary);

                    // Calling base.InsertItem bypasses the override, so the Next links are kept as
                    // read and the loaded folder's Parent is not set.
                    base.InsertItem(cursor, folder);

                    cursor++;
                }
            }
            finally
            {
                if (ownsLoading)
                {
                    loadingDictionaries = null;
                }
            }
        }

        public PdfPortfolioFolder Parent
        {
            get { return parent; }
        }

        internal PdfPortfolio Portfolio
        {
            get { return portfolio; }
            set { portfolio = value; }
        }

        protected override void InsertItem(int index, PdfPortfolioFolder newItem)
        {
            if (newItem == null)
            {
                throw new ArgumentNullException("folder");
            }

            base.InsertItem(index, newItem);

            // Parent and links are set only after the base insert, because LinkFolder reads the
            // neighbours from their new positions in Items.
            newItem.Parent = this.parent;

            LinkFolder(index, newItem);
        }

        protected override void SetItem(int index, PdfPortfolioFolder newItem)
        {
            if (newItem == null)
            {
                throw new ArgumentNullException("folder");
            }

            PdfPortfolioFolder oldItem = this.Items[index];

            // The previous sibling is found before base.SetItem, while the old folder is still in
            // the chain; its cleared Next is then pointed at the new folder by LinkFolder.
            PdfCosDictionary previousDictionary = this.FindPreviousSibling(oldItem.Dictionary);

            if (previousDictionary != null)
            {
                previousDictionary[PdfNames.Next] = null;
            }

            oldItem.Dictionary[PdfNames.Next] = null;
            oldItem.Parent = null;

            base.SetItem(index, newItem);

            newItem.Parent = this.parent;

            LinkFolder(index, newItem);
        }

        protected override void RemoveItem(int index)
        {
            PdfPortfolioFolder oldItem = this.Items[index];

            base.RemoveItem(index);

            // The base removal only changed the list; the dictionaries still chain through the old
            // folder, so its predecessor can still be found. Removing B from A, B, C sets A's Next
            // to C.
            PdfCosDictionary previousDictionary = this.FindPreviousSibling(oldItem.Dictionary);

            if (previousDictionary != null)
            {
                previousDictionary[PdfNames.Next] = null;
            }

            PdfCosDictionary nextDictionary = oldItem.Dictionary[PdfNames.Next] as PdfCosDictionary;

            if ((previousDictionary != null) && (nextDictionary != null))
            {
                previousDictionary[PdfNames.Next] = nextDictionary;
            }

            oldItem.Dictionary[PdfNames.Next] = null;

            // Removing the first folder moves the parent's Child to the new first folder, or
            // clears it when the list is now empty.
            if (index == 0)
            {
                parent.Dictionary[PdfNames.Child] = null;
                if (this.Count > 0)
                {
                    parent.Dictionary[PdfNames.Child] = this.Items[0].Dictionary;
                }
            }

            oldItem.Parent = null;
        }

        protected override void ClearItems()
        {
            parent.Dictionary[PdfNames.Child] = null;

            foreach (PdfPortfolioFolder folder in this.Items)
            {
                // Each child's own collection is cleared first, so Child entries are cleared
                // throughout the subtree, depth-first.
                folder.Folders.Clear();
            }

            base.ClearItems();
        }

        /// <summary>
        /// Expects the folder to be in Items at index already. Inserting X into A, B at index 1
        /// gives A.Next = X and X.Next = B; at index 2, B.Next = X and X.Next = null; at index 0,
        /// X.Next = A and the parent's Child = X.
        /// </summary>
        private void LinkFolder(int index, PdfPortfolioFolder folder)
        {
            if (index == 0)
            {
                if (this.Count > 1)
                {
                    folder.Dictionary[PdfNames.Next] = this.Items[1].Dictionary;
                }
                else
                {
                    folder.Dictionary[PdfNames.Next] = null;
                }
                this.parent.Dictionary[PdfNames.Child] = folder.Dictionary;
            }
            else if (index == this.Count - 1)
            {
                folder.Dictionary[PdfNames.Next] = null;

                if (this.Count > 1)
                {
                    this.Items[index - 1].Dictionary[PdfNames.Next] = folder.Dictionary;
                }
            }
            else
            {
                this.Items[index - 1].Dictionary[PdfNames.Next] = folder.Dictionary;
                folder.Dictionary[PdfNames.Next] = this.Items[index + 1].Dictionary;
            }
        }

        /// <summary>
        /// Walks the chain from the parent's Child entry and returns the entry before dictionary,
        /// or null when dictionary is first or is not in the chain.
        /// </summary>
        private PdfCosDictionary FindPreviousSibling(PdfCosDictionary dictionary)
        {
            PdfCosDictionary previous = null;
            PdfCosDictionary current = this.parent.Dictionary[PdfNames.Child] as PdfCosDictionary;
            while (current != null && current != dictionary)
            {
                previous = current;
                current = current[PdfNames.Next] as PdfCosDictionary;
            }

            return previous;
        }
    }
}
