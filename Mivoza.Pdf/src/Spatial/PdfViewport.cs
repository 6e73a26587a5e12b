using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Spatial
{
    /// <summary>
    /// Represents an viewport defines an area/region (representing page content rectangle). 
    /// The same viewport can be specified in multiple ways to return different location coordinates as needed for different purposes.
    /// </summary>
    public class PdfViewport
    {
        #region fields
        readonly PdfCosDictionary viewportDictionary;
        PdfStandardRectangle bounds;
        PdfMeasure measure;
        PdfPointData pointData;
        #endregion

        /// <summary>
        /// Create new viewport.
        /// </summary>
        public PdfViewport()
        {
            // A new viewport owns a fresh dictionary whose Type is Viewport.
            this.viewportDictionary = new PdfCosDictionaryContainer();
            this.viewportDictionary[PdfNames.Type] = PdfNames.Viewport;
            // BBox is required, so a zero-sized rectangle is written at once. Bounds is therefore
            // never null on a viewport built this way.
            this.Bounds = new PdfStandardRectangle(0, 0, 0, 0);
        }

        /// <summary>
        /// Wraps an existing dictionary without copying it, so changes made through the setters
        /// edit that dictionary directly.
        /// </summary>
        internal PdfViewport(PdfCosDictionary viewportDictionary)
        {
            this.viewportDictionary = viewportDictionary;
            PdfCosArray bounds = viewportDictionary[PdfNames.BBox] as PdfCosArray;
            // If BBox is missing or is not an array, Bounds stays null for a wrapped viewport.
            if (bounds != null)
            {
                this.bounds = new PdfStandardRectangle();
                this.bounds.CosArray = bounds;
            }

            PdfCosDictionary measure = viewportDictionary[PdfNames.Measure] as PdfCosDictionary;
            if (measure != null)
            {
                // The measure object is created from the dictionary by the factory, so its
                // concrete type follows the dictionary's contents.
                this.measure = PdfMeasure.FromCosDictionary(measure);
            }

            PdfCosDictionary pointDataDictionary = viewportDictionary[PdfNames.PtData] as PdfCosDictionary;
            if (pointDataDictionary != null)
            {
                this.pointData = new PdfPointData(pointDataDictionary);
            }
        }

        /// <summary>
        /// Exposes the backing dictionary. The collection uses it to keep its array in step with
        /// its items.
        /// </summary>
        internal PdfCosDictionary CosDictionary
        {
            get { return this.viewportDictionary; }
        }

        /// <summary>
        /// Gets or sets the rectangle that includes the geospatial feature. Required.
        /// </summary>
        public PdfStandardRectangle Bounds
        {
            get { return this.bounds; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Bounds");
                }

                this.bounds = value;
                this.viewportDictionary[PdfNames.BBox] = value.CosArray;
            }
        }

        /// <summary>
        /// Gets or sets a name that can be used to refer to the viewport.
        /// </summary>
        public string Name
        {
            get { return this.viewportDictionary.GetKeyValueAsString("/Name", null); }
            set
            {
                // Assigning null removes the Name key rather than storing an empty string.
                if (value != null)
                {
                    this.viewportDictionary[PdfNames.Name] = new PdfCosString(value);
                }
                else
                {
                    this.viewportDictionary[PdfNames.Name] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the measure dictionary that specifies the scale and units that apply to the location coordinates of the cartographic extensions.
        /// </summary>
        public PdfMeasure Measure
        {
            get { return this.measure; }
            set
            {
                this.measure = value;
                if (this.measure != null)
                {
                    this.viewportDictionary[PdfNames.Measure] = this.measure.CosDictionary;
                }
                else
                {
                    this.viewportDictionary[PdfNames.Measure] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets an extension dictionary containing supplemental data that may be needed when making measurements within the geospatial feature.
        /// </summary>
        public PdfPointData PointData
        {
            get { return this.pointData; }
            set
            {
                this.pointData = value;
                if (this.pointData != null)
                {
                    this.viewportDictionary[PdfNames.PtData] = this.pointData.CosDictionary;
                }
                else
                {
                    this.viewportDictionary[PdfNames.PtData] = null;
                }
            }
        }
    }

    /// <summary>
    /// Represents collection of <see cref="PdfViewport"/> instances.
    /// </summary>
    public class PdfViewportCollection : Collection<PdfViewport>
    {
        #region fields
        PdfCosArray viewportArray;
        #endregion

        /// <summary>
        /// Create new empty viewport collection.
        /// </summary>
        public PdfViewportCollection() : base()
        {
            this.viewportArray = new PdfCosArray();
        }

        /// <summary>
        /// Wraps an existing array. Entries that are not dictionaries are skipped, so item indices
        /// can fall behind array indices when such entries exist. For example, with [dict, 5, dict]
        /// the second item is at index 1 but its dictionary is at array index 2.
        /// </summary>
        internal PdfViewportCollection(PdfCosArray viewportArray)
        {
            this.viewportArray = viewportArray;

            for (int i = 0; i < viewportArray.Length; i++)
            {
                PdfCosDictionary item = viewportArray[i] as PdfCosDictionary;
                if (item != null)
                {
                    PdfViewport viewport = new PdfViewport(item);
                    // This calls the base insert directly, so the array, which already holds these
                    // entries, is not written to again.
                    base.InsertItem(Count, viewport);
                }
            }
        }

        internal PdfCosArray CosArray
        {
            get { return this.viewportArray; }
        }

        /// <inheritdoc />
        protected override void InsertItem(int index, PdfViewport newViewport)
        {
            base.InsertItem(index, newViewport);

            // The same dictionary is never added twice. Adding a viewport that is already present
            // adds a second item to the list but does not change the array.
            if (this.viewportArray.IndexOf(newViewport.CosDictionary) == -1)
            {
                this.viewportArray.Insert(index, newViewport.CosDictionary);
            }
        }

        /// <inheritdoc />
        protected override void SetItem(int index, PdfViewport viewport)
        {
            // The replaced viewport's dictionary is swapped for the new one in the array as well.
            int arrayIndex = this.viewportArray.IndexOf(this[index].CosDictionary);
            base.SetItem(index, viewport);
            if (arrayIndex != -1)
            {
                this.viewportArray[arrayIndex] = viewport.CosDictionary;
            }
        }

        /// <inheritdoc />
        protected override void RemoveItem(int index)
        {
            // The item is read before the base removal so that its dictionary can then be found in
            // the array and removed.
            PdfViewport removedViewport = this[index];
            base.RemoveItem(index);

            // Removal is by identity of the dictionary, not by index, because indices may differ
            // between the list and the array.
            this.viewportArray.Remove(removedViewport.CosDictionary);
        }

        /// <inheritdoc />
        protected override void ClearItems()
        {
            base.ClearItems();

            this.viewportArray.Clear();
        }
    }
}
