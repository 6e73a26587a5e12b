using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf;

/// <summary>
/// Represents  collection of embedded document attachments.
/// </summary>
public class PdfDocumentFileAttachmentCollection : Collection<PdfDocumentFileAttachment>
{
    /// <summary>
    /// Shared with the catalog's /AF array, so entries added or removed here change that array
    /// directly.
    /// </summary>
    private PdfCosArray associatedFiles;
    /// <summary>
    /// Flat list of name/file-spec pairs: entry 2k is the name of item k and entry 2k+1 is its file
    /// specification dictionary.
    /// </summary>
    private PdfCosArray data;

    /// <summary>
    /// Initializes a new instance of the class from the embedded files name tree of the specified catalog.
    /// </summary>
    /// <param name="catalog">The document catalog.</param>
    internal PdfDocumentFileAttachmentCollection(PdfCosDictionary catalog)
    {
        PdfCosDictionary namesDictionary = catalog[PdfNames.Names] as PdfCosDictionary;

        if (namesDictionary != null)
        {
            PdfCosDictionary embeddedFilesTree = namesDictionary[PdfNames.EmbeddedFiles] as PdfCosDictionary;

            if (embeddedFilesTree != null)
            {
                // The name tree is flattened into one array, so the pairs are no longer grouped by
                // the tree's /Kids nodes.
                data = FlattenNameTree(embeddedFilesTree);
            }
        }

        // With no /Names or /EmbeddedFiles entry, the collection starts empty rather than null, so
        // later edits never need a null check.
        if (data == null)
        {
            data = new PdfCosArray();
        }

        associatedFiles = catalog["/AF"] as PdfCosArray;

        // Pairs map to items by halving the index: data[4] and data[5] become item 2.
        for (var i = 0; i < data.Length; i += 2)
        {
            var fileSpecification = data[i + 1] as PdfCosDictionary;

            var attachment = new PdfDocumentFileAttachment(fileSpecification);
            attachment.EmbeddedFileName = data[i] as PdfCosString;

            // Calls the base insert so the pairs already in data are not inserted a second time.
            base.InsertItem(i / 2, attachment);
        }
    }

    /// <summary>
    /// Gets a <seealso cref="PdfCosArray"/> object.
    /// </summary>
    internal PdfCosArray CosArray => data;

    private PdfCosArray FlattenNameTree(PdfCosDictionary tree)
    {
        var pcosArray = new PdfCosArray();

        AddNameTreeEntries(pcosArray, tree);

        return pcosArray;
    }

    private void AddNameTreeEntries(PdfCosArray pcosArray, PdfCosDictionary dictionary)
    {
        AddNameTreeEntries(pcosArray, dictionary, new List<PdfCosDictionary>());
    }

    /// <summary>
    /// Depth-first walk that appends leaf pairs in tree order; ancestors holds only the current
    /// path, so the same node reached through two branches is read twice, but a node that refers
    /// back to one of its own ancestors is skipped, which stops endless recursion.
    /// </summary>
    private void AddNameTreeEntries(PdfCosArray pcosArray, PdfCosDictionary dictionary, List<PdfCosDictionary> ancestors)
    {
        foreach (var ancestor in ancestors)
        {
            if (ReferenceEquals(ancestor, dictionary))
            {
                return;
            }
        }

        ancestors.Add(dictionary);

        var namesArray = dictionary[PdfNames.Names] as PdfCosArray;

        if (namesArray != null)
        {
            int length = namesArray.Length;

            for (int i = 0; i < length; i += 2)
            {
                var key = namesArray[i] as PdfCosString;
                var dic = namesArray[i + 1] as PdfCosDictionary;

                // A pair whose value is not a dictionary is dropped; its key is dropped with it,
                // so data stays strictly paired.
                if (dic != null)
                {
                    pcosArray.Add(key);
                    pcosArray.Add(dic);
                }
            }
        }

        var kidsArray = dictionary[PdfNames.Kids] as PdfCosArray;

        if (kidsArray != null)
        {
            int length = kidsArray.Length;

            for (int i = 0; i < length; i++)
            {
                var dic = kidsArray[i] as PdfCosDictionary;

                if (dic != null)
                {
                    AddNameTreeEntries(pcosArray, dic, ancestors);
                }
            }
        }

        // Pops this node so sibling subtrees are not treated as cycles.
        ancestors.RemoveAt(ancestors.Count - 1);
    }

    /// <summary>
    /// Inserts element into collection at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index at which item should be inserted.</param>
    /// <param name="newItem">The object to insert.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">The <paramref name="index"/> is less than zero
    ///     or greater than count of items in collection.</exception>
    protected override void InsertItem(int index, PdfDocumentFileAttachment newItem)
    {
        // Adding an item that is already present does nothing, so the same attachment cannot
        // appear twice and data cannot hold an extra pair.
        if (IndexOf(newItem) == -1)
        {
            base.InsertItem(index, newItem);

            // An unnamed item gets a name built from the current ticks plus the new count, for
            // example "638000000000000000" followed by "3".
            if (string.IsNullOrEmpty(newItem.EmbeddedFileName.Value))
            {
                newItem.EmbeddedFileName.Value = DateTime.Now.Ticks.ToString() + Count;
            }

            // Name first, then file spec, to keep the even/odd pairing; both inserts use index*2
            // after base insertion, which matches the item order.
            data.Insert(index * 2, newItem.EmbeddedFileName);
            data.Insert(index * 2 + 1, newItem.Specification.Dictionary);

            if (associatedFiles != null)
            {
                // /AF only receives specs it doesn't already hold, so the same spec is never
                // listed twice.
                if (associatedFiles.IndexOf(newItem.Specification.Dictionary) == -1)
                {
                    associatedFiles.Add(newItem.Specification.Dictionary);
                }
            }
        }
    }

    /// <summary>
    /// Sets new item at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of element to replace..</param>
    /// <param name="newItem">The new object to set.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">The <paramref name="index"/> is less than zero
    ///     or greater than or equal to count of items in collection.</exception>
    protected override void SetItem(int index, PdfDocumentFileAttachment newItem)
    {
        base.SetItem(index, newItem);

        // Overwrites the pair in place; the replaced spec is left in /AF.
        data[index * 2] = newItem.EmbeddedFileName;
        data[index * 2 + 1] = newItem.Specification.Dictionary;

        if (associatedFiles != null)
        {
            if (associatedFiles.IndexOf(newItem.Specification.Dictionary) == -1)
            {
                associatedFiles.Add(newItem.Specification.Dictionary);
            }
        }
    }

    /// <summary>
    /// Removes the item at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of element to remove..</param>
    /// <exception cref="System.ArgumentOutOfRangeException">The <paramref name="index"/> is less than zero
    ///     or greater than or equal to count of items in collection.</exception>
    protected override void RemoveItem(int index)
    {
        var removeItem = this[index];

        base.RemoveItem(index);

        // The value is removed before the key, because removing index*2 first would shift the
        // value down to index*2.
        data.RemoveAt(index * 2 + 1);
        data.RemoveAt(index * 2);

        if (associatedFiles != null)
        {
            if (associatedFiles.IndexOf(removeItem.Specification.Dictionary) != -1)
            {
                associatedFiles.Remove(removeItem.Specification.Dictionary);
            }
        }
    }

    /// <summary>
    /// Removes all items from the collection.
    /// </summary>
    protected override void ClearItems()
    {
        // Clears /AF entirely, including entries that may not have come from this collection.
        data.Clear();

        if (this.associatedFiles != null)
        {
            this.associatedFiles.Clear();
        }

        base.ClearItems();
    }

    /// <summary>
    /// Sorts all items in alphabetic order according to their Names.
    /// </summary>
    internal void SortByName()
    {
        // Names are first re-encoded through the system encoding, so the ordinal comparison runs
        // on the same normalized strings that will be written.
        var sorted = false;
        var system = WinAnsiEncoding.Instance;

        for (var i = 0; i < Count; i++)
        {
            this[i].EmbeddedFileName.Value = system.Decode(system.Encode(this[i].EmbeddedFileName.Value));
        }

        // Bubble sort swapping through the indexer, so every swap goes through SetItem and keeps
        // data's pairs in the same order as the items.
        while (!sorted)
        {
            sorted = true;

            for (int i = 0; i < Count - 1; i++)
            {
                // Ordinal, culture-independent comparison; equal names keep their relative order.
                if (string.CompareOrdinal(this[i].EmbeddedFileName.Value, this[i + 1].EmbeddedFileName.Value) > 0)
                {
                    var temp = this[i];
                    this[i] = this[i + 1];
                    this[i + 1] = temp;

                    sorted = false;
                }
            }
        }
    }

    /// <summary>
    /// Gets a  <seealso cref="PdfDocumentFileAttachment" /> with the specified name.
    /// </summary>
    /// <param name="name">The name of  <seealso cref="PdfDocumentFileAttachment" /> to get.</param>
    /// <returns>The first  <seealso cref="PdfDocumentFileAttachment" /> that has the specified name,
    ///     or nil if it is not found.</returns>
    public PdfDocumentFileAttachment this[string name]
    {
        get
        {
            PdfDocumentFileAttachment attachment = null;

            for (var i = 0; i < Count; i++)
            {
                // The comparison is exact and case-sensitive; a null name matches only an item
                // whose name value is null.
                if (this[i].EmbeddedFileName.Value == name)
                {
                    attachment = this[i];
                    break;
                }
            }

            return attachment;
        }
    }
}
