/*
 * Keeps a list of outline items in step with the PDF outline's linked-list form: each insert,
 * replace, remove or clear updates the container dictionary's /First, /Last and /Count and the
 * items' /Prev, /Next and /Parent keys. The container is the parent item's dictionary. For the
 * top-level collection, where the parent is null, it is the /Outlines dictionary read from the
 * document catalog, so Document must be set before that collection is changed. Each override runs
 * the base list operation before or after relinking, depending on whether it needs the old or the
 * updated positions. LinkInsertedItem does the shared sibling wiring for inserts and replacements.
 */
using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;


namespace Mivoza.Pdf
{
    /// <summary>
	/// Represents outline(outline child collection) in <see cref="PdfFixedDocument"/>, <see cref="PdfForm"/> or <see cref="PdfOutlineItem"/>.
    /// </summary>
    public class PdfOutlineItemCollection : Collection<PdfOutlineItem>
    {
        /// <summary>
        /// Owning item whose dictionary acts as the container; null marks the document's top-level
        /// outline.
        /// </summary>
        private PdfOutlineItem parent;
        /// <summary>
        /// Read only when parent is null, to reach the catalog's /Outlines dictionary.
        /// </summary>
        private PdfFixedDocument document;

        internal PdfOutlineItemCollection(PdfOutlineItem item)
        {
            this.parent = item;
        }

        internal PdfOutlineItem Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }

        internal PdfFixedDocument Document
        {
            get
            {
                return document;
            }
            set
            {
                document = value;
            }
        }

        /// <summary>
        /// Inserts an element into the <see cref="PdfOutlineItemCollection"/> at the specified index. 
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="newItem">The outline to insert.</param>
		protected override void InsertItem(int index, PdfOutlineItem newItem)
		{
            if (newItem == null)
                throw new ArgumentNullException("outline");

			// The base insert must run first, because LinkInsertedItem reads neighbours and Count
			// from the updated list.
			base.InsertItem(index, newItem);

			// For a top-level collection this assigns null, which the Parent setter treats as no
			// change, so /Parent is set to /Outlines explicitly below.
			newItem.Parent = this.parent;

            if (this.parent == null)
            {
                PdfCosDictionary outlines = this.document.File.Catalog[PdfNames.Outlines] as PdfCosDictionary;
                if (outlines != null)
                {
                    newItem.OutlineDictionary[PdfNames.Parent] = outlines;
                }
            }

            LinkInsertedItem(index, newItem);

            PdfCosDictionary dictionary = null;

            if (this.parent != null)
            {
                dictionary = this.parent.OutlineDictionary;
            }
            else
            {
                dictionary = this.document.File.Catalog[PdfNames.Outlines] as PdfCosDictionary;
            }

            // The magnitude of /Count grows by one and its sign is kept, with 0 taken as negative:
            // 2 becomes 3, -2 becomes -3 and 0 becomes -1, which makes the container read as
            // collapsed. Only this container's /Count changes; ancestors are not updated.
            int count = dictionary.GetKeyValueAsInteger("/Count", PdfConstants.IntegerZero);

            if (count > PdfConstants.IntegerZero)
            {
                count++;
            }
            else
            {
                count--;
            }
             
            dictionary[PdfNames.Count] = new PdfCosNumber(count);
		}

        /// <summary>
        /// Replaces the element at the specified index. 
        /// </summary>
        /// <param name="index">The zero-based index of the element to replace.</param>
        /// <param name="newItem">The new outline element for the specified index.</param>
        protected override void SetItem(int index, PdfOutlineItem newItem)
        {
            if (newItem == null)
                throw new ArgumentNullException("outline");

            // Unlinks the replaced item before it leaves the list. Its neighbours are relinked to
            // the new item by LinkInsertedItem.
            PdfOutlineItem item = this.Items[index];

            item.OutlineDictionary[PdfNames.Prev] = null;
            item.OutlineDictionary[PdfNames.Next] = null;
            // For a child collection this clears /Parent through the setter; a top-level item's
            // parent is already null, so the setter does nothing and its /Parent is cleared
            // separately below.
            item.Parent = null;

            base.SetItem(index, newItem);

            newItem.Parent = this.parent;

            // Top-level items point /Parent at the /Outlines dictionary, so the link moves from the
            // replaced item to the new one.
            if (this.parent == null)
            {
                item.OutlineDictionary[PdfNames.Parent] = null;

                PdfCosDictionary outlines = this.document.File.Catalog[PdfNames.Outlines] as PdfCosDictionary;
                if (outlines != null)
                {
                    newItem.OutlineDictionary[PdfNames.Parent] = outlines;
                }
            }

            // /Count is left alone because a replacement keeps the number of items the same.
            LinkInsertedItem(index, newItem);
        }

        /// <summary>
        /// Removes the element at the specified index. 
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveItem(int index)
        {
            // Captured before removal, since the index no longer refers to it afterwards; its
            // /Prev and /Next still point to its neighbours.
            PdfOutlineItem item = this.Items[index];

            base.RemoveItem(index);

            // Each neighbour's link to the removed item is cleared first, so an item taken from
            // either end leaves the new end without a link to it; when both neighbours exist they
            // are joined to each other below.
            PdfCosDictionary previousDictionary = item.OutlineDictionary[PdfNames.Prev] as PdfCosDictionary;
            if (previousDictionary != null)
            {
                previousDictionary[PdfNames.Next] = null;
            }
             
            PdfCosDictionary nextDictionary = item.OutlineDictionary[PdfNames.Next] as PdfCosDictionary;

				if (nextDictionary != null)
				{
            nextDictionary[PdfNames.Prev] = null;
				}
 
            // Example: removing B from A-B-C sets A's /Next to C and C's /Prev to A.
            if ((previousDictionary != null) && (nextDictionary != null))
            {
                previousDictionary[PdfNames.Next] = item.OutlineDictionary[PdfNames.Next];
                nextDictionary[PdfNames.Prev] = item.OutlineDictionary[PdfNames.Prev];
            }

            item.OutlineDictionary[PdfNames.Prev] = null;
            item.OutlineDictionary[PdfNames.Next] = null;

            PdfCosDictionary dictionary = null;

            if (this.parent != null)
            {
                dictionary = this.parent.OutlineDictionary;
            }
            else
            {
                dictionary = this.document.File.Catalog[PdfNames.Outlines] as PdfCosDictionary;
            }

            // Count is now the new length; index 0 means the head was removed, so /First moves to
            // the new head or is cleared when the list is empty.
            if (index == PdfConstants.IntegerZero)
            {
                dictionary[PdfNames.First] = null;
                if (this.Count > PdfConstants.IntegerZero)
                {
                    dictionary[PdfNames.First] = this.Items[PdfConstants.IntegerZero].OutlineDictionary;
                }
            }

            // An index equal to the new Count means the removed item was last, so /Last moves to
            // the new tail; removing the only item runs both branches and clears both keys.
            if (index == this.Count)
            {
                dictionary[PdfNames.Last] = null;
                if (this.Count > PdfConstants.IntegerZero)
                {
                    dictionary[PdfNames.Last] = this.Items[this.Count - PdfConstants.IntegerOne].OutlineDictionary;
                }
            }

            // Mirrors InsertItem by shrinking the magnitude by one and keeping the sign, e.g. 3
            // becomes 2 and -1 becomes 0.
            int count = dictionary.GetKeyValueAsInteger("/Count", PdfConstants.IntegerZero);

            if (count > PdfConstants.IntegerZero)
            {
                count--;
            }
            else
            {
                count++;
            }
             
            dictionary[PdfNames.Count] = new PdfCosNumber(count);

            item.Parent = null;
        }

        /// <summary>
        /// Removes all elements from the <see cref="PdfOutlineItemCollection"/>. 
        /// </summary>
        protected override void ClearItems()
        {
            PdfCosDictionary dictionary = null;

            if (this.parent != null)
            {
                dictionary = this.parent.OutlineDictionary;
            }
            else
            {
                dictionary = this.document.File.Catalog[PdfNames.Outlines] as PdfCosDictionary;
            }

            // The container is reset before the items are removed, so /Count ends at 0 whatever
            // its earlier sign.
            dictionary[PdfNames.First] = null;
            dictionary[PdfNames.Last] = null;
            dictionary[PdfNames.Count] = new PdfCosNumber(PdfConstants.IntegerZero);

            // Each child's own collection is cleared first, recursing through the whole subtree;
            // those collections use their item as the container, so they do not need Document.
            foreach (PdfOutlineItem item in this.Items)
            {
                item.Items.Clear();
            }

            base.ClearItems();
        }

        /// <summary>
        /// Wires newItem to its neighbours after it has already been placed in the list. The index
        /// cases overlap: with a single item, index 0 is also Count - 1, so both end branches run
        /// and /First and /Last both point to it. The middle branch runs only when there are
        /// neighbours on both sides.
        /// </summary>
        private void LinkInsertedItem(int index, PdfOutlineItem newItem)
        {
            if (index == 0)
            {
                newItem.OutlineDictionary[PdfNames.Prev] = null;

                // After an insert at 0, the former head sits at index 1 and takes newItem as its
                // /Prev.
                if (this.Count > PdfConstants.IntegerOne)
                {
                    newItem.OutlineDictionary[PdfNames.Next] = this.Items[PdfConstants.IntegerOne].OutlineDictionary;
                    this.Items[PdfConstants.IntegerOne].OutlineDictionary[PdfNames.Prev] = newItem.OutlineDictionary;
                    // Each neighbour whose links change has IsModified set to false.
                    this.Items[PdfConstants.IntegerOne].OutlineDictionary.IsModified = false;
                }
                else
                {
                    newItem.OutlineDictionary[PdfNames.Next] = null;
                }

					PdfCosDictionary outlines = null;

					if (this.parent != null)
					{
						outlines = this.parent.OutlineDictionary;
					}
					else
					{
						outlines = this.document.File.Catalog[PdfNames.Outlines] as PdfCosDictionary;
					}

					outlines[PdfNames.First] = newItem.OutlineDictionary;
            }

            // At the tail, the former last item is at index - 1 and takes newItem as its /Next;
            // e.g. appending at index 3 to a list now four long links items 2 and 3.
            if (index == this.Count - 1)
            {
                newItem.OutlineDictionary[PdfNames.Next] = null;

                if (this.Count > PdfConstants.IntegerOne)
                {
                    newItem.OutlineDictionary[PdfNames.Prev] = this.Items[index - 1].OutlineDictionary;
                    this.Items[index - 1].OutlineDictionary[PdfNames.Next] = newItem.OutlineDictionary;
                    this.Items[index - 1].OutlineDictionary.IsModified = false;
                }
                else
                {
                    newItem.OutlineDictionary[PdfNames.Prev] = null;
                }

					PdfCosDictionary outlines = null;

					if (this.parent != null)
					{
						outlines = this.parent.OutlineDictionary;
					}
					else
					{
						outlines = this.document.File.Catalog[PdfNames.Outlines] as PdfCosDictionary;
					}

					outlines[PdfNames.Last] = newItem.OutlineDictionary;
            }

            // Example: inserting B at index 1 into A-C gives A-B-C, and A and C, now at 0 and 2,
            // are both relinked to B.
            if (index > 0 && index < this.Count - 1)
            {
                newItem.OutlineDictionary[PdfNames.Prev] = this.Items[index - 1].OutlineDictionary;
                this.Items[index - 1].OutlineDictionary[PdfNames.Next] = newItem.OutlineDictionary;
                this.Items[index - 1].OutlineDictionary.IsModified = false;

                newItem.OutlineDictionary[PdfNames.Next] = this.Items[index + 1].OutlineDictionary;
                this.Items[index + 1].OutlineDictionary[PdfNames.Prev] = newItem.OutlineDictionary;
                this.Items[index + 1].OutlineDictionary.IsModified = false;
            }
        }
    }
}
