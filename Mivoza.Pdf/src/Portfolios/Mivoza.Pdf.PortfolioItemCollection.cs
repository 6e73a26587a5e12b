using System;
using System.Collections.ObjectModel;
using System.Linq;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;
using Mivoza.Pdf.Portfolios;

namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// Represents a collection of portfolio items
    /// </summary>
    public class PdfPortfolioItemCollection : Collection<PdfPortfolioItem>
    {
        private PdfCosArray embeddedFiles;

        /// <summary>
        /// Initializes a new instance of PdfPortfolioItemCollection class
        /// </summary>
        /// <param name="catalog">a catalog dictionary</param>
        internal PdfPortfolioItemCollection(PdfCosDictionary catalog)
        {
            PdfCosDictionary namesDictionary = catalog[PdfNames.Names] as PdfCosDictionary;
            if (namesDictionary != null)
            {
                PdfCosDictionary embeddedFilesTree = namesDictionary[PdfNames.EmbeddedFiles] as PdfCosDictionary;
                if (embeddedFilesTree != null)
                {
                    this.embeddedFiles = LoadNameTree(embeddedFilesTree);
                }
            }

            if (this.embeddedFiles == null)
            {
                this.embeddedFiles = new PdfCosArray();
            }

            for (int i = 0; i < this.embeddedFiles.Length; i += 2)
            {
                PdfCosDictionary fileSpec = this.embeddedFiles[i + 1] as PdfCosDictionary;
                PdfPortfolioItem item = new PdfPortfolioItem(fileSpec);
                item.NameKey = this.embeddedFiles[i] as PdfCosString;
                base.InsertItem(i / 2, item);
            }
        }

        /// <summary>
        /// Gets the embedded files array for publishing
        /// </summary>
        internal PdfCosArray CosArray
        {
            get
            {
                return embeddedFiles;
            }
        }

        /// <summary>
        /// Loads a flat name array from a name tree
        /// </summary>
        /// <param name="treeRoot">a tree root</param>
        /// <returns>a loaded array</returns>
        private PdfCosArray LoadNameTree(PdfCosDictionary treeRoot)
        {
            PdfCosArray names = new PdfCosArray();
            CollectNames(names, treeRoot);
            return names;
        }

        /// <summary>
        /// Collects the names of a name tree node and its kids
        /// </summary>
        /// <param name="names">a target array</param>
        /// <param name="node">a name tree node</param>
        private void CollectNames(PdfCosArray names, PdfCosDictionary node)
        {
            PdfCosArray nodeNames = node[PdfNames.Names] as PdfCosArray;
            if (nodeNames != null)
            {
                for (int i = 0; i < nodeNames.Length; i += 2)
                {
                    PdfCosString keyName = nodeNames[i] as PdfCosString;
                    PdfCosDictionary item = nodeNames[i + 1] as PdfCosDictionary;
                    if (item != null)
                    {
                        names.Add(keyName);
                        names.Add(item);
                    }
                }
            }

            PdfCosArray children = node[PdfNames.Kids] as PdfCosArray;
            if (children != null)
            {
                for (int i = 0; i < children.Length; i++)
                {
                    PdfCosDictionary kid = children[i] as PdfCosDictionary;
                    if (kid != null)
                    {
                        CollectNames(names, kid);
                    }
                }
            }
        }

        /// <summary>
        /// Insert a child item 
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="newItem">an new item</param>
        protected override void InsertItem(int index, PdfPortfolioItem newItem)
        {
            if (base.IndexOf(newItem) == -1)
            {
                base.InsertItem(index, newItem);

                if (string.IsNullOrEmpty(newItem.NameKey.Value))
                {
                    newItem.NameKey.Value = DateTime.Now.Ticks.ToString() + base.Count.ToString();
                }

                embeddedFiles.Insert(index * 2, newItem.NameKey);
                embeddedFiles.Insert(index * 2 + 1, newItem.FileSpecification.Dictionary);
            }
        }

        /// <summary>
        /// Set a child item
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="newItem">an new item</param>
        protected override void SetItem(int index, PdfPortfolioItem newItem)
        {
            base.SetItem(index, newItem);

            embeddedFiles[index * 2] = newItem.NameKey;
            embeddedFiles[index * 2 + 1] = newItem.FileSpecification.Dictionary;
        }

        /// <summary>
        /// Removes the item at the specified index
        /// </summary>
        /// <param name="index">index</param>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);

            embeddedFiles.RemoveAt(index * 2 + 1);
            embeddedFiles.RemoveAt(index * 2);
        }

        /// <summary>
        /// Clears the items
        /// </summary>
        protected override void ClearItems()
        {
            embeddedFiles.Clear();
            base.ClearItems();
        }

        /// <summary>
        /// Converts the item names and sorts the items by name
        /// </summary>
        internal void SortByName()
        {
            WinAnsiEncoding converter = WinAnsiEncoding.Instance;
            int i; ;
            for (i = 0; i < base.Count; i++)
            {
                base[i].NameKey.Value = converter.Decode(converter.Encode(base[i].NameKey.Value));
            }

            bool sorted = false;
            while (!sorted)
            {
                sorted = true;
                for (int j = 0; j < base.Count - 1; j++)
                {
                    if (string.CompareOrdinal(base[j].NameKey.Value, base[j + 1].NameKey.Value) > 0)
                    {
                        PdfPortfolioItem temp = base[j];
                        base[j] = base[j + 1];
                        base[j + 1] = temp;
                        sorted = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets an item by file name
        /// </summary>
        /// <param name="name">a file name</param>
        /// <returns>a portfolio item</returns>
        public PdfPortfolioItem this[string name]
        {
            get
            {
                PdfPortfolioItem result = null;
                for (int i = 0; i < base.Count; i++)
                {
                    if (base[i].NameKey.Value == name)
                    {
                        result = base[i];
                        break;
                    }
                }

                return result;
            }
        }
    }
}
