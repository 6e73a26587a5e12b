/*
 * Describes individual elements of a 3D scene, each with a name, opacity, visibility flag and
 * transformation matrix stored in its own COS dictionary. A collection keeps the node wrappers
 * aligned with the /NA array of a view dictionary. Property accessors convert on every call and
 * apply defaults when entries are missing. The collection loads existing entries at construction,
 * mirrors inserts, replacements and removals into the array, creates the array on first insert and
 * clears the entry when it empties.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents available element of the three-dimensional structure
    /// </summary>
    public class Pdf3DNode
    {
        #region Private Fields

        PdfCosDictionary cosDictionary;

        #endregion

        #region Constructors

        public Pdf3DNode()
        {
            cosDictionary = new PdfCosDictionaryContainer();
            // Going through the property writes an explicit opacity of 1 into the new dictionary.
            Opacity = 1.0;
        }
        
        #endregion

        #region Internal Constructors

        internal Pdf3DNode(PdfCosDictionary dictionary)
        {
            this.cosDictionary = dictionary;
        }

        #endregion

        #region Internal Public Properties

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return cosDictionary;
            }
            set
            {
                cosDictionary = value;
            }
        }

        /// <summary>
        /// Gets the name of the available U3D-element.
        /// </summary>
        public string Name
        {
            get
            {
                // Returns null when the node has no name entry.
                return cosDictionary.GetKeyValueAsString("/N", null);
            }
            set
            {
                // Both null and the empty string throw ArgumentNullException, so a name, once set,
                // cannot be cleared through this property.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("Name", "Name cannot be null or empty.");
                }

                cosDictionary[PdfNames.N] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Determines the degree of transparency of the available item.
        /// </summary>
        public double Opacity
        {
            get
            {
                // A missing entry reads as fully opaque.
                return cosDictionary.GetKeyValueAsNumber("/O", 1.0);
            }
            set
            {
                // Values are clamped to 0..1: -3 is stored as 0 and 2.5 as 1.
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 1)
                {
                    value = 1;
                }

                cosDictionary[PdfNames.O] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        ///  Flag means that the available item will be displayed to the user.
        /// If the flag is false, the available item is hidden.
        /// </summary>
        public bool Visible
        {
            get
            {
                // A missing entry means visible, so only an explicit false hides the node.
                return cosDictionary.GetKeyValueAsBool("/V", true);
            }
            set
            {
                cosDictionary[PdfNames.V] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// Gets or sets the transformation matrix of the available element.
        /// </summary>
        public double[] Matrix
        {
            get
            {
                double[] matrix = null;
                PdfCosArray matrixArray = cosDictionary[PdfNames.M] as PdfCosArray;

                if (matrixArray != null)
                {
                    matrix = matrixArray.ToDoubleArray();
                }

                return matrix;
            }
            set
            {
                if (value != null)
                {
                    // Exactly twelve numbers are required. Null removes the entry, after which the
                    // getter returns null.
                    if (value.Length != 12)
                    {
                        throw new ArgumentOutOfRangeException("Matrix", "Matrix array must have 12 elements.");
                    }

                    PdfCosArray matrixArray = new PdfCosArray(value);
                    cosDictionary[PdfNames.M] = matrixArray;
                }
                else
                {
                    cosDictionary[PdfNames.M] = null;
                }
            }
        }

        #endregion
    }


    /// <summary>
    /// A collection that stores 3D nodes.
    /// </summary>
    public class Pdf3DNodeCollection : System.Collections.ObjectModel.Collection<Pdf3DNode>
    {
        #region Private fields

        /// <summary>
        /// View dictionary whose /NA array this collection mirrors.
        /// </summary>
        PdfCosDictionary viewDictionary;

        #endregion

        #region Internal Constructors

        internal Pdf3DNodeCollection(PdfCosDictionary viewDictionary)
        {
            this.viewDictionary = viewDictionary;

            // Loading uses base.Items, so the InsertItem override and its write-back are not
            // triggered. Entries that are not dictionaries are skipped.
            PdfCosArray nodeArray = viewDictionary.GetKeyValueAsArray("/NA", null);

            if (nodeArray != null)
            {
                for (int index = 0; index < nodeArray.Length; index++)
                {
                    PdfCosDictionary nodeDictionary = nodeArray[index] as PdfCosDictionary;

                    if (nodeDictionary != null)
                    {
                        Pdf3DNode node = new Pdf3DNode(nodeDictionary);
                        base.Items.Add(node);
                    }
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Creates the /NA array on first use, then inserts into both lists at the same index. If
        /// the node's dictionary is already in the array, the call silently does nothing.
        /// </summary>
        protected override void InsertItem(int index, Pdf3DNode newItem)
        {
            PdfCosArray nodeArray = viewDictionary.GetKeyValueAsArray("/NA", null);

            if (nodeArray == null)
            {
                nodeArray = new PdfCosArray();
                viewDictionary[PdfNames.NA] = nodeArray;
            }

            if (nodeArray.IndexOf(newItem.CosDictionary) == -1)
            {
                base.InsertItem(index, newItem);
                nodeArray.Insert(index, newItem.CosDictionary);
            }

        }

        /// <summary>
        /// Replaces the element at the same index in both lists, with no duplicate check. The base
        /// call validates the index before the array changes.
        /// </summary>
        protected override void SetItem(int index, Pdf3DNode newItem)
        {
            PdfCosArray nodeArray = viewDictionary.GetKeyValueAsArray("/NA", null);

            if (nodeArray == null)
            {
                nodeArray = new PdfCosArray();
                viewDictionary[PdfNames.NA] = nodeArray;
            }
            
            base.SetItem(index, newItem);

            nodeArray[index] = newItem.CosDictionary;
        }

        protected override void RemoveItem(int index)
        {
            // Captured before removal so its dictionary can still be located in the array.
            Pdf3DNode removedItem = base[index];

            base.RemoveItem(index);

            PdfCosArray nodeArray = viewDictionary.GetKeyValueAsArray("/NA", null);

            if (nodeArray != null)
            {
                nodeArray.Remove(removedItem.CosDictionary);

                // The entry is cleared when the last node is removed.
                if (nodeArray.Length == 0)
                {
                    viewDictionary[PdfNames.NA] = null;
                }
            }

        }

        protected override void ClearItems()
        {
            base.ClearItems();

            // Clears the entry outright instead of removing its elements one by one.
            viewDictionary[PdfNames.NA] = null;
        }

        #endregion
    }

}
