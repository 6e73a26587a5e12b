using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf;

/// <summary>
/// Collection of JavaScript code blocks.
/// </summary>
public class PdfJavaScriptBlockCollection : Collection<PdfJavaScriptBlock>
{
    /// <summary>
    /// Pairs of name string and action dictionary: entry 2k is the name of block k, entry 2k+1 its
    /// dictionary.
    /// </summary>
    private PdfCosArray nameArray;

    /// <summary>
    /// Initializes a new instance of the PdfJavaScriptBlockCollection class.
    /// </summary>
    internal PdfJavaScriptBlockCollection(PdfCosDictionary catalog)
    {
        var namesDictionary = catalog[PdfNames.Names] as PdfCosDictionary;

        if (namesDictionary != null)
        {
            var javascriptTree = namesDictionary[PdfNames.JavaScript] as PdfCosDictionary;
            if (javascriptTree != null)
            {
                this.nameArray = FlattenNameTree(javascriptTree);
            }
        }

        if (this.nameArray == null)
        {
            this.nameArray = new PdfCosArray();
        }

        int length = this.nameArray.Length;

        // Each pair becomes one block at index i/2, which keeps the item order and the array order
        // the same.
        for (var i = 0; i < length; i += 2)
        {
            var scriptDictionary = this.nameArray[i + 1] as PdfCosDictionary;
            var block = new PdfJavaScriptBlock(scriptDictionary);
            block.NameString = this.nameArray[i] as PdfCosString;

            // Base insert, because nameArray already holds these pairs.
            base.InsertItem(i / 2, block);
        }
    }

    /// <summary>
    /// Gets a PdfCosArray object.
    /// </summary>
    internal PdfCosArray CosArray => nameArray;

    /// <summary>
    /// Gets all JavaScript entries from a name tree.
    /// </summary>
    /// <param name="tree">Specified name tree.</param>
    /// <returns>Array of name and dictionary pairs.</returns>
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
            // Whole pairs only; an odd trailing key is ignored.
            int length = namesArray.Length / 2;

            for (var i = 0; i < length; i++)
            {
                var key = namesArray[2 * i] as PdfCosString;
                var dic = namesArray[2 * i + 1] as PdfCosDictionary;

                // Unlike the attachment walk, a pair is kept only when both the key and the value
                // have the right type.
                if (key != null)
                {
                    if (dic != null)
                    {
                        pcosArray.Add(key);
                        pcosArray.Add(dic);
                    }
                }
            }
        }

        var kidsArray = dictionary[PdfNames.Kids] as PdfCosArray;

        if (kidsArray != null)
        {
            int length = kidsArray.Length;

            for (var i = 0; i < length; i++)
            {
                var dic = kidsArray[i] as PdfCosDictionary;

                // Recursion ends at any node already on the current path.
                if (dic != null)
                {
                    AddNameTreeEntries(pcosArray, dic, ancestors);
                }
            }
        }

        ancestors.RemoveAt(ancestors.Count - 1);
    }

    /// <summary>
    /// Inserts element into collection at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index at which item should be inserted.</param>
    /// <param name="newItem">The object to insert.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">The <paramref name="index"/> is less than zero
    ///     or greater than count of items in collection.</exception>
    protected override void InsertItem(int index, PdfJavaScriptBlock newItem)
    {
        // A block that is already in the collection is ignored, so nameArray never gets an extra
        // pair.
        if (IndexOf(newItem) == -1)
        {
            base.InsertItem(index, newItem);

            if (string.IsNullOrEmpty(newItem.Name))
            {
                // An unnamed block gets a generated name that is stored only in nameArray and not
                // in the block; Name stays empty.
                nameArray.Insert(index * 2, new PdfCosString(DateTime.Now.Ticks.ToString() + Count));
            }

            else
            {
                nameArray.Insert(index * 2, newItem.NameString);
            }

            // The action dictionary always goes at the odd slot right after its name.
            nameArray.Insert(index * 2 + 1, newItem.CosDictionary);
        }
    }

    /// <summary>
    /// Sets new item at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of element to replace..</param>
    /// <param name="newItem">The new object to set.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">The <paramref name="index"/> is less than zero
    ///     or greater than or equal to count of items in collection.</exception>
    protected override void SetItem(int index, PdfJavaScriptBlock newItem)
    {
        base.SetItem(index, newItem);

        // SetItem writes the block's own name object; an unnamed block gets a generated name.
        nameArray[index * 2] = string.IsNullOrEmpty(newItem.Name)
            ? new PdfCosString(Guid.NewGuid().ToString("N"))
            : newItem.NameString;
        nameArray[index * 2 + 1] = newItem.CosDictionary;
    }

    /// <summary>
    /// Removes the item at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of element to remove..</param>
    /// <exception cref="System.ArgumentOutOfRangeException">The <paramref name="index"/> is less than zero
    ///     or greater than or equal to count of items in collection.</exception>
    protected override void RemoveItem(int index)
    {
        base.RemoveItem(index);

        // The dictionary is removed first so the name's index stays valid.
        nameArray.RemoveAt(index * 2 + 1);
        nameArray.RemoveAt(index * 2);
    }

    /// <summary>
    /// Removes all items from the collection.
    /// </summary>
    protected override void ClearItems()
    {
        nameArray.Clear();
        base.ClearItems();
    }

    /// <summary>
    /// Sorts all items in alphabetic order according to their Names.
    /// </summary>
    internal void SortByName()
    {
        // Bubble sort through the indexer, so SetItem moves the pairs along with the blocks.
        var sorted = false;

        while (!sorted)
        {
            sorted = true;

            for (int i = 0; i < Count - 1; i++)
            {
                // Culture-sensitive comparison; throws if a block's name is null.
                if (this[i].Name.CompareTo(this[i + 1].Name) > 0)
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
    /// Adds a JavaScript code block to the end of the collection.
    /// </summary>
    /// <param name="javaScript">The JavaScript code block.</param>
    public void Add(string javaScript)
    {
        // The block is added with no name, so InsertItem generates one for the name tree.
        var npj = new PdfJavaScriptBlock();
        npj.SourceCode = javaScript;
        base.Add(npj);
    }

    /// <summary>
    /// Gets a JavaScript code block with the specified name.
    /// </summary>
    /// <param name="name">The name of JavaScript code block to get.</param>
    /// <returns>The first JavaScript code block that has the specified name,
    ///     or null if it is not found.</returns>
    public PdfJavaScriptBlock this[string name]
    {
        get
        {
            PdfJavaScriptBlock block = null;

            for (var i = 0; i < Count; i++)
            {
                // The first exact match wins when two blocks share a name.
                if (this[i].Name == name)
                {
                    block = this[i];
                    break;
                }
            }

            return block;
        }
    }
}
