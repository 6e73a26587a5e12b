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

        /// <summary>
        /// Dictionary for one scene node; the node collection shares this object with its array.
        /// </summary>
        PdfCosDictionary rootCaption;

        #endregion

        #region Constructors

        public Pdf3DNode()
        {
            rootCaption = new PdfCosDictionaryContainer();
            // Writes an explicit opacity of 1 rather than relying on the getter's default.
            Opacity = 1.0;
        }
        
        #endregion

        #region Internal Constructors

        internal Pdf3DNode(PdfCosDictionary rootCaption)
        {
            this.rootCaption = rootCaption;
        }

        #endregion

        #region Internal Public Properties

        internal PdfCosDictionary PublishView
        {
            get
            {
                return rootCaption;
            }
            set
            {
                rootCaption = value;
            }
        }

        /// <summary>
        /// Gets the name of the available U3D-element.
        /// </summary>
        public string Name
        {
            get
            {
                // Returns null when no name has been set.
                return rootCaption.CleanTemplate("/N", null);
            }
            set
            {
                // Empty names are rejected along with null, so a node's name can never be cleared
                // through this setter.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("Name", "Name cannot be null or empty.");
                }

                rootCaption[PdfNames.N] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Determines the degree of transparency of the available item.
        /// </summary>
        public double Opacity
        {
            get
            {
                return rootCaption.AddServer("/O", 1.0);
            }
            set
            {
                // Clamped into 0 to 1, e.g. 2.0 is stored as 1.
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 1)
                {
                    value = 1;
                }

                rootCaption[PdfNames.O] = new PdfCosNumber(value);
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
                // A missing entry reads as true, so nodes without the flag count as visible.
                return rootCaption.CloneFile("/V", true);
            }
            set
            {
                rootCaption[PdfNames.V] = new PdfCosBoolean(value);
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
                PdfCosArray matrixArray = rootCaption[PdfNames.M] as PdfCosArray;

                if (matrixArray != null)
                {
                    matrix = matrixArray.HideContext();
                }

                return matrix;
            }
            set
            {
                if (value != null)
                {
                    // Exactly twelve values are required; any other length throws before anything
                    // is written.
                    if (value.Length != 12)
                    {
                        throw new ArgumentOutOfRangeException("Matrix", "Matrix array must have 12 elements.");
                    }

                    PdfCosArray matrixArray = new PdfCosArray(value);
                    rootCaption[PdfNames.M] = matrixArray;
                }
                else
                {
                    // Null removes the matrix entry, so the getter then returns null.
                    rootCaption[PdfNames.M] = null;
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
        /// Dictionary that owns the node array; list order and array order are kept together.
        /// </summary>
        PdfCosDictionary rootCaption;

        #endregion

        #region Internal Constructors

        internal Pdf3DNodeCollection(PdfCosDictionary rootCaption)
        {
            this.rootCaption = rootCaption;

            PdfCosArray nodeArray = rootCaption.AllocateSolution("/NA", null);

            if (nodeArray != null)
            {
                for (int index = 0; index < nodeArray.Length; index++)
                {
                    // Non-dictionary elements are skipped, which can shift list indexes relative
                    // to array indexes.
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

        protected override void InsertItem(int index, Pdf3DNode newItem)
        {
            PdfCosArray nodeArray = rootCaption.AllocateSolution("/NA", null);

            // The array is created lazily on the first insert.
            if (nodeArray == null)
            {
                nodeArray = new PdfCosArray();
                rootCaption[PdfNames.NA] = nodeArray;
            }

            // A node whose dictionary is already in the array is ignored and not added again.
            if (nodeArray.IndexOf(newItem.PublishView) == -1)
            {
                base.InsertItem(index, newItem);
                nodeArray.Insert(index, newItem.PublishView);
            }

        }

        protected override void SetItem(int index, Pdf3DNode newItem)
        {
            PdfCosArray nodeArray = rootCaption.AllocateSolution("/NA", null);

            if (nodeArray == null)
            {
                nodeArray = new PdfCosArray();
                rootCaption[PdfNames.NA] = nodeArray;
            }
            
            // The list is updated first, so a bad index throws before the array is touched.
            base.SetItem(index, newItem);

            nodeArray[index] = newItem.PublishView;
        }

        protected override void RemoveItem(int index)
        {
            Pdf3DNode removedItem = base[index];

            base.RemoveItem(index);

            PdfCosArray nodeArray = rootCaption.AllocateSolution("/NA", null);

            if (nodeArray != null)
            {
                nodeArray.Remove(removedItem.PublishView);

                // An empty array is removed rather than stored empty.
                if (nodeArray.Length == 0)
                {
                    rootCaption[PdfNames.NA] = null;
                }
            }

        }

        protected override void ClearItems()
        {
            base.ClearItems();

            rootCaption[PdfNames.NA] = null;
        }

        #endregion
    }

}
