/*
 * Models the cross-section planes of a 3D view and keeps a list of them in sync with an array
 * stored in a view dictionary. Each Pdf3DCrossSection reads and writes its centre, orientation,
 * opacity, plane colour, intersection flag and intersection colour directly on its own COS
 * dictionary, converting between PDF objects and .NET types on every access.
 * Pdf3DCrossSectionCollection wraps the existing /SA array at construction. It then mirrors every
 * insert, replace, remove and clear into that array, creating it on first insert and clearing the
 * entry once it becomes empty.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Annotations
{
    #region Pdf3DCrossSection
    /// <summary>
    /// Represent 3D cross section plane in PDF 3D cartoon.
    /// </summary>
    public class Pdf3DCrossSection
    {
        #region Private Fields

        PdfCosDictionary cosDictionary;

        #endregion

        #region Constructors

        public Pdf3DCrossSection()
        {
            // New planes start at half opacity with the intersection flag off. Centre, orientation
            // and colours are left unset, so their getters return null until they are assigned.
            cosDictionary = new PdfCosDictionaryContainer();
            cosDictionary[PdfNames.PO] = new PdfCosNumber(0.5);
            cosDictionary[PdfNames.IV] = new PdfCosBoolean(false);
        }
        
        #endregion

        #region Internal Constructors

        internal Pdf3DCrossSection(PdfCosDictionary dictionary)
        {
            this.cosDictionary = dictionary;
        }

        #endregion

        #region Public Properties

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
        /// Gets or sets the center of the section plane.
        /// </summary>
        public double[] CenterOfRotation
        {
            get
            {
                double[] center = null;
                PdfCosArray centerArray = cosDictionary[PdfNames.C] as PdfCosArray;

                if (centerArray != null)
                {
                    // The stored array's length is checked only on write, not here on read.
                    center = centerArray.ToDoubleArray();
                }

                return center;
            }
            set
            {
                if (value != null)
                {
                    // Exactly three coordinates are required; null is accepted and clears the
                    // entry instead.
                    if (value.Length != 3)
                    {
                        throw new ArgumentOutOfRangeException("Center", "Center array must have 3 elements.");
                    }

                    PdfCosArray centerArray = new PdfCosArray(value);
                    cosDictionary[PdfNames.C] = centerArray;
                }
                else
                {
                    cosDictionary[PdfNames.C] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the orientation of the cross section plane.
        /// </summary>
        /// <remarks>Array consist of angle in degree of rotation. First element is angle.
        /// Null - is mark about hide of direction</remarks>
        public object[] Orientation
        {
            get
            {
                object[] orientationArray = null;
                PdfCosArray cosOrientationArray = cosDictionary[PdfNames.O] as PdfCosArray;

                if (cosOrientationArray != null)
                {
                    // The result has the same length as the stored array. PDF null elements map to
                    // null, and all others are read as numbers and boxed.
                    orientationArray = new object[cosOrientationArray.Length];

                    for (int colorIndex = 0; colorIndex < orientationArray.Length; colorIndex++)
                    {
                        PdfCosNull nullObject = cosOrientationArray.GetElement(colorIndex) as PdfCosNull;

                        if (nullObject != null)
                        {
                            orientationArray[colorIndex] = null;
                        }
                        else
                        {
                            orientationArray[colorIndex] = cosOrientationArray.GetElementAsNumber(colorIndex);
                        }
                    }
                }

                return orientationArray;
            }
            set
            {
                if (value != null)
                {
                    // Only three-element arrays are accepted; null clears the entry instead.
                    if (value.Length != 3)
                    {
                        throw new ArgumentOutOfRangeException("Orientation", "Orientation array must have 3 elements.");
                    }

                    PdfCosArray orientationArray = new PdfCosArray();

                    for (int arrayElement = 0; arrayElement < value.Length; arrayElement++)
                    {
                        // Null elements are written as PDF null objects, so the getter returns
                        // null at the same position.
                        if (value[arrayElement] == null)
                        {
                            orientationArray.Add(new PdfCosNull());
                        }
                        else
                        {
                            // The unboxing cast requires each non-null element to be a boxed
                            // double; a boxed int or float throws InvalidCastException.
                            orientationArray.Add(new PdfCosNumber((double)value[arrayElement]));
                        }
                    }

                    cosDictionary[PdfNames.O] = orientationArray;
                }
                else
                {
                    cosDictionary[PdfNames.O] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the cross section plane color.
        /// </summary>
        public double Opacity
        {
            get
            {
                // A missing entry reads as 0.5, the same value the public constructor writes.
                return cosDictionary.GetKeyValueAsNumber("/PO", 0.5);
            }
            set
            {
                // Out-of-range input is clamped rather than rejected: -0.2 is stored as 0 and 1.7
                // as 1.
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 1)
                {
                    value = 1;
                }

                cosDictionary[PdfNames.PO] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the color of the cross section plane.
        /// </summary>
        public PdfRgbColor Color
        {
            get
            {
                PdfRgbColor color = null;
                PdfCosArray colorArray = cosDictionary[PdfNames.PC] as PdfCosArray;

                // Plane colour arrays carry a colour-space name first, so four entries are
                // required and components are read from positions 1 to 3; the name at position 0
                // is not inspected. Each component is rounded by adding 0.5 before the truncating
                // byte cast: 0.25 gives 63.75 + 0.5 = 64.25, stored as 64.
                if (colorArray != null && colorArray.Length == 4)
                {
                    byte red = (byte)(colorArray.GetElementAsNumber(1) * 255 + 0.5);
                    byte green = (byte)(colorArray.GetElementAsNumber(2) * 255 + 0.5);
                    byte blue = (byte)(colorArray.GetElementAsNumber(3) * 255 + 0.5);

                    color = new PdfRgbColor(red, green, blue);
                }

                return color;
            }
            set
            {
                if (value != null)
                {
                    PdfCosArray colorArray = new PdfCosArray();


                    // The DeviceRGB name goes first, so the array has the four-entry layout the
                    // getter checks for.
                    colorArray.Add(new PdfCosName("/DeviceRGB"));
                    colorArray.Add(new PdfCosNumber(((double)value.R) / 255));
                    colorArray.Add(new PdfCosNumber(((double)value.G) / 255));
                    colorArray.Add(new PdfCosNumber(((double)value.B) / 255));
                    cosDictionary[PdfNames.PC] = colorArray;
                }
                else
                {
                    cosDictionary[PdfNames.PC] = null;
                }
            }
        }

        /// <summary>
        /// Search for the existence of intersection with the cross section plane solid model.
        /// </summary>
        public bool VisibleIntersection
        {
            get
            {
                // Defaults to false when the entry is absent.
                return cosDictionary.GetKeyValueAsBool("/IV", false);
            }
            set
            {
                cosDictionary[PdfNames.IV] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// Gets or sets the color of the cross subsection.
        /// </summary>
        public PdfRgbColor IntersectionColor
        {
            get
            {
                PdfRgbColor color = null;
                PdfCosArray colorArray = cosDictionary[PdfNames.IC] as PdfCosArray;

                // Same four-entry layout as Color: components come from positions 1 to 3, and any
                // other length gives null.
                if (colorArray != null && colorArray.Length == 4)
                {
                    byte red = (byte)(colorArray.GetElementAsNumber(1) * 255 + 0.5);
                    byte green = (byte)(colorArray.GetElementAsNumber(2) * 255 + 0.5);
                    byte blue = (byte)(colorArray.GetElementAsNumber(3) * 255 + 0.5);

                    color = new PdfRgbColor(red, green, blue);
                }

                return color;
            }
            set
            {
                if (value != null)
                {
                    PdfCosArray colorArray = new PdfCosArray();

                    // Writing the colour-space name first keeps positions 1 to 3 for the
                    // components the getter reads.
                    colorArray.Add(new PdfCosName("/DeviceRGB"));
                    colorArray.Add(new PdfCosNumber(((double)value.R) / 255));
                    colorArray.Add(new PdfCosNumber(((double)value.G) / 255));
                    colorArray.Add(new PdfCosNumber(((double)value.B) / 255));
                    cosDictionary[PdfNames.IC] = colorArray;
                }
                else
                {
                    cosDictionary[PdfNames.IC] = null;
                }
            }
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// A collection that stores 3D cross sections.
    /// </summary>
    public class Pdf3DCrossSectionCollection : System.Collections.ObjectModel.Collection<Pdf3DCrossSection>
    {
        #region Private fields

        /// <summary>
        /// View dictionary that owns the /SA array; every change to the collection is written back
        /// to it.
        /// </summary>
        PdfCosDictionary viewDictionary;

        #endregion

        #region Internal Constructors

        internal Pdf3DCrossSectionCollection(PdfCosDictionary viewDictionary)
        {
            this.viewDictionary = viewDictionary;

            // Items are added through base.Items, which bypasses the InsertItem override, so
            // loading writes nothing back. Array entries that are not dictionaries are skipped and
            // get no wrapper.
            PdfCosArray crossSectionArray = viewDictionary.GetKeyValueAsArray("/SA", null);

            if (crossSectionArray != null)
            {
                for (int index = 0; index < crossSectionArray.Length; index++)
                {
                    PdfCosDictionary crossSectionDictionary = crossSectionArray[index] as PdfCosDictionary;

                    if (crossSectionDictionary != null)
                    {
                        Pdf3DCrossSection crossSection = new Pdf3DCrossSection(crossSectionDictionary);
                        base.Items.Add(crossSection);
                    }
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Creates the /SA array on first use, then inserts the wrapper and its dictionary at the
        /// same index in both lists. If that dictionary is already in the array, the call does
        /// nothing, so adding the same section twice leaves one copy and raises no error.
        /// </summary>
        protected override void InsertItem(int index, Pdf3DCrossSection newItem)
        {
            PdfCosArray crossSectionArray = viewDictionary.GetKeyValueAsArray("/SA", null);

            if (crossSectionArray == null)
            {
                crossSectionArray = new PdfCosArray();
                viewDictionary[PdfNames.SA] = crossSectionArray;
            }

            if (crossSectionArray.IndexOf(newItem.CosDictionary) == -1)
            {
                base.InsertItem(index, newItem);
                // This runs after the base insert, so if the base call throws for an out-of-range
                // index, the array is left untouched.
                crossSectionArray.Insert(index, newItem.CosDictionary);
            }

        }

        /// <summary>
        /// Replaces the wrapper and the array element at the same index. Unlike insertion, there is
        /// no duplicate check here.
        /// </summary>
        protected override void SetItem(int index, Pdf3DCrossSection newItem)
        {
            PdfCosArray crossSectionArray = viewDictionary.GetKeyValueAsArray("/SA", null);

            if (crossSectionArray == null)
            {
                crossSectionArray = new PdfCosArray();
                viewDictionary[PdfNames.SA] = crossSectionArray;
            }

            // The base call validates the index before the array is touched.
            base.SetItem(index, newItem);

            crossSectionArray[index] = newItem.CosDictionary;
        }

        protected override void RemoveItem(int index)
        {
            // The item is fetched before removal because its dictionary is needed afterwards to
            // find the array element.
            Pdf3DCrossSection removedItem = base[index];

            base.RemoveItem(index);

            PdfCosArray crossSectionArray = viewDictionary[PdfNames.SA] as PdfCosArray;

            if (crossSectionArray != null)
            {
                // The element is found by its dictionary, not by index.
                crossSectionArray.Remove(removedItem.CosDictionary);

                // Once the last element is gone, the entry itself is cleared rather than left as
                // an empty array.
                if (crossSectionArray.Length == 0)
                {
                    viewDictionary[PdfNames.SA] = null;
                }
            }

        }

        protected override void ClearItems()
        {
            base.ClearItems();

            // The whole entry is cleared in one step rather than emptied element by element.
            viewDictionary[PdfNames.SA] = null;
        }

        #endregion
    }

}
