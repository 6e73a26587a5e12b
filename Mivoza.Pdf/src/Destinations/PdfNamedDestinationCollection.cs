/*
 * Reads a catalog's named destinations into a list and keeps a flat array of alternating name and
 * destination entries in step with it. Entries come from the catalog's /Dests dictionary or,
 * failing that, from the /Names /Dests name tree walked depth first. After loading, each insert,
 * replace, remove and clear made through the collection edits both the list item and its two array
 * slots. Lookup by name uses a dictionary built once in the constructor, or a linear scan when
 * there is none.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
    /// <summary>
    /// Represents the collection of named destinations in the Portable Document Format.
    /// </summary>
    public class PdfNamedDestinationCollection : Collection<PdfNamedDestination>
    {
        // Used for searching named destinations by name. If dictionary is null then search by list.
        private Dictionary<string, PdfNamedDestination> searchIndex;
        /// <summary>
        /// Flat array exposed live through NamesArray: a name string at each even index and its
        /// destination at the next odd index; it is never null once the constructor ends.
        /// </summary>
        private PdfCosArray namesArray;

        internal PdfNamedDestinationCollection(PdfCosDictionary catalog, bool preserveAllInformation)
        {
            // The /Dests dictionary takes precedence; the name tree under /Names is read only when
            // /Dests is missing or is not a dictionary.
            PdfCosDictionary dests = catalog[PdfNames.Dests] as PdfCosDictionary;

            if (dests != null)
            {
                namesArray = new PdfCosArray();

                foreach (KeyValuePair<PdfCosName, PdfCosObject> kv in dests.Items)
                {
                    if (kv.Value is PdfCosDictionary || kv.Value is PdfCosArray)
                    {
                        // The name key becomes a string entry so both sources give the same
                        // string-then-value layout; entries whose value is neither a dictionary
                        // nor an array are dropped.
                        namesArray.Add(new PdfCosString(kv.Key.Value));
                        namesArray.Add(kv.Value);
                    }
                }
            }
            else
            {
                PdfCosDictionary names = catalog[PdfNames.Names] as PdfCosDictionary;

                if (names != null)
                {
                    dests = names[PdfNames.Dests] as PdfCosDictionary;

                    if (dests != null)
                    {
                        namesArray = LoadNameTree(dests);
                    }
                }
            }

            if (namesArray == null)
            {
                namesArray = new PdfCosArray();
            }

            int itemsAdded = 0;

            for (int i = 0; i < namesArray.Length; i += 2)
            {
                // An array value is wrapped in a new dictionary under /D so every item is built
                // from a dictionary; the wrapper is not written back into namesArray.
                PdfCosDictionary obj = namesArray[i + 1] as PdfCosDictionary;

                if (obj == null)
                {
                    PdfCosArray arr = namesArray[i + 1] as PdfCosArray;

                    if (arr != null)
                    {
                        obj = new PdfCosDictionary();
                        obj[PdfNames.D] = arr;
                    }
                }

                // Both sources keep only dictionary and array values, so every pair gives an
                // item and item i stays at entries 2*i and 2*i+1.
                if (obj != null) 
                {
                    var nd = new PdfNamedDestination(obj);

                    nd.NameObj = namesArray[i] as PdfCosString;
                    // The base insert is used so the override does not add a second pair to
                    // namesArray for entries it already holds.
                    base.InsertItem(itemsAdded, nd);
                    itemsAdded++;
                }
            }

            if (preserveAllInformation)
            {
                // A later duplicate name overwrites an earlier one, so the index keeps the last
                // loaded destination for each name.
                searchIndex = new Dictionary<string, PdfNamedDestination>();
                
                for (int i = 0; i < Count; i++)
                {
                    searchIndex[this[i].Name] = this[i];
                }
            }
        }


        internal PdfCosArray NamesArray
        {
            get
            {
                return namesArray;
            }
        }

        private PdfCosArray LoadNameTree(PdfCosDictionary rootNode)
        {
            PdfCosArray arr = new PdfCosArray();

            CollectNameTreeEntries(arr, rootNode);

            return arr;
        }

        private void CollectNameTreeEntries(PdfCosArray entries, PdfCosDictionary node)
        {
            CollectNameTreeEntries(entries, node, new HashSet<PdfCosDictionary>());
        }

        private void CollectNameTreeEntries(PdfCosArray entries, PdfCosDictionary node, HashSet<PdfCosDictionary> visited)
        {
            // Each node of the tree is read only once.
            if (node == null || !visited.Add(node))
            {
                return;
            }

            // Retrieve /Names
            PdfCosArray names = node[PdfNames.Names] as PdfCosArray;

            if (names != null)
            {
                // Integer division drops a trailing unpaired element; for example a /Names array
                // of 5 entries gives 2 pairs.
                int nameCount = names.Length / 2;

                for (int i = 0; i < nameCount; i++)
                {
                    PdfCosString key = names[2 * i] as PdfCosString;
                    PdfCosObject value = names[2 * i + 1] as PdfCosDictionary;

                    if (value == null)
                    {
                        value = names[2 * i + 1] as PdfCosArray;
                    }

                    //only key and value type can be validated
                    if (key != null && value != null)
                    {
                        // Pairs are appended in traversal order: the node's own /Names first, then
                        // each kid's subtree in /Kids order.
                        entries.Add(key);
                        entries.Add(value);
                    }
                }
            }

            // Retrieve /Kids
            PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;

            if (kids != null)
            {
                for (int i = 0; i < kids.Length; i++)
                {
                    PdfCosDictionary kid = kids[i] as PdfCosDictionary;

                    CollectNameTreeEntries(entries, kid, visited);
                }
            }
        }


        protected override void InsertItem(int index, PdfNamedDestination newItem)
        {
            // An item already in the collection is ignored without error, so it never appears
            // twice in the list or the array.
            if(IndexOf(newItem) == -1)
            {
                base.InsertItem(index, newItem);

                if (string.IsNullOrEmpty(newItem.Name))
                {
                    // A nameless item gets a key made from the current ticks followed by the new
                    // Count; for example ticks 1000 with Count 3 give "10003".
                    namesArray.Insert(index * 2, new PdfCosString(DateTime.Now.Ticks.ToString() + Count.ToString()));
                }
                else
                {
                    namesArray.Insert(index * 2, newItem.NameObj);
                }

                // Key before value puts the pair at 2*index and 2*index+1 and shifts every later
                // pair by two.
                namesArray.Insert(index * 2 + 1, newItem.Dic);
            }
        }

        protected override void SetItem(int index, PdfNamedDestination newItem)
        {
            base.SetItem(index, newItem);

            namesArray[index * 2] = newItem.NameObj;
            namesArray[index * 2 + 1] = newItem.Dic;
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);

            // The value slot goes first; removing the key first would shift the value down to
            // index*2 and the second call would delete the next pair's key.
            namesArray.RemoveAt(index * 2 + 1);
            namesArray.RemoveAt(index * 2);
        }

        protected override void ClearItems()
        {
            namesArray.Clear();
            base.ClearItems();
        }

        internal void Sort()
        {
            // Bubble sort on Name with culture-sensitive comparison, repeating passes until one
            // makes no swap; names c, a, b become a, b, c in one pass and a second pass ends the
            // loop. Swaps go through SetItem, so namesArray is reordered too.
            bool isSorted = false;

            while (!isSorted)
            {
                isSorted = true;

                for (int i = 0; i < Count - 1; i++)
                {
                    if (this[i].Name.CompareTo(this[i + 1].Name) > 0)
                    {
                        var dest = this[i];

                        this[i] = this[i + 1];
                        this[i + 1] = dest;
                        isSorted = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="PdfNamedDestination"/> with the specified name.
        /// </summary>
        public PdfNamedDestination this[string name]
        {
            get
            {
                PdfNamedDestination namedDestination = null;

                if (searchIndex != null)
                {
                    // The Contains check makes an indexed destination that has since been removed
                    // or replaced return null.
                    if (searchIndex.ContainsKey(name) && Contains(searchIndex[name]))
                    {
                        namedDestination = searchIndex[name];
                    }
                }
                else
                {
                    // Without an index the first item whose Name equals the argument is returned,
                    // or null when none does.
                    for (int i = 0; i < Count; i++)
                    {
                        if (this[i].Name == name)
                        {
                            namedDestination = this[i];
                            break;
                        }
                    }
                }

                return namedDestination;
            }
        }

    }
}
