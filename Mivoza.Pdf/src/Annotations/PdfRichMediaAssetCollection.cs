namespace Mivoza.Pdf.Annotations
{
    using System.Collections.ObjectModel;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;

    /// <summary>
    /// Represents PDF RichMedia Asset name tree node collection.
    /// </summary>
    public class PdfRichMediaAssetCollection : Collection<PdfRichMediaAsset>
    {
        /// <summary>
        /// RichMedia asset names containter.
        /// </summary>
        private PdfCosDictionary namesDictionary;

        /// <summary>
        /// The empty Names array is created up front so the overridden insert, set, remove and
        /// clear methods always find an array to edit.
        /// </summary>
        internal PdfRichMediaAssetCollection()
        {
            namesDictionary = new PdfCosDictionaryContainer();
            namesDictionary[PdfNames.Names] = new PdfCosArray();
        }

        /// <summary>
        /// Wraps an existing names dictionary and keeps it live, so later edits to this collection
        /// change that dictionary in place.
        /// </summary>
        internal PdfRichMediaAssetCollection(PdfCosDictionary namesDictionary)
        {
            this.namesDictionary = namesDictionary;
            PdfCosArray targetModel = namesDictionary[PdfNames.Names] as PdfCosArray;
            if (targetModel == null)
            {
                targetModel = new PdfCosArray();
                namesDictionary[PdfNames.Names] = targetModel;
            }

            // Counts only the pairs actually loaded, so skipped pairs leave no holes in the
            // collection indices.
            int gapPosition = 0;
            // Names is a flat array of name/value pairs; a trailing odd entry is ignored by the
            // integer division.
            for (int i = 0; i < (targetModel.Length / 2); i++)
            {
                PdfCosString assetName = targetModel[2 * i] as PdfCosString;
                if (assetName != null)
                {
                    PdfCosDictionary assetResource = targetModel[(2 * i) + 1] as PdfCosDictionary;
                    if (assetResource != null)
                    {
                        PdfRichMediaAsset asset = new PdfRichMediaAsset(assetName.Value, assetResource);
                        // Calls the base method directly because the override would insert the
                        // pair into the Names array a second time.
                        base.InsertItem(gapPosition++, asset);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the dictionary which represents PDF RichMedia Asset names.
        /// </summary>
        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return this.namesDictionary;
            }
        }

        /// <summary>
        /// Inserts an asset into the collection and the names tree.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="newItem">The new item.</param>
        protected override void InsertItem(int index, PdfRichMediaAsset newItem)
        {
            PdfCosArray targetModel = this.namesDictionary[PdfNames.Names] as PdfCosArray;

            // An asset whose resource dictionary is already in the Names array is silently
            // ignored, so the same asset cannot be listed twice.
            if (targetModel.IndexOf(newItem.FileSpecification.Dictionary) == -1)
            {
                // Collection index n maps to array slots 2n and 2n+1; for example, index 2 writes
                // the name at 4 and the resource at 5.
                targetModel.Insert(2 * index, new PdfCosString(newItem.AssetName));
                targetModel.Insert((2 * index) + 1, newItem.FileSpecification.Dictionary);

                base.InsertItem(index, newItem);
            }
        }

        /// <summary>
        /// Replaces the asset at the specified index in the collection and the names tree.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="newItem">The new item.</param>
        protected override void SetItem(int index, PdfRichMediaAsset newItem)
        {
            PdfCosArray targetModel = this.namesDictionary[PdfNames.Names] as PdfCosArray;

            // As with insert, a resource already in the names tree leaves both the array and the
            // collection unchanged.
            if (targetModel.IndexOf(newItem.FileSpecification.Dictionary) == -1)
            {
                targetModel[2 * index] = new PdfCosString(newItem.AssetName);
                targetModel[(2 * index) + 1] = newItem.FileSpecification.Dictionary;

                base.SetItem(index, newItem);
            }
        }

        /// <summary>
        /// Removes the asset at the specified index from the collection and the names tree.
        /// </summary>
        /// <param name="index">The index.</param>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            PdfCosArray targetModel = this.namesDictionary[PdfNames.Names] as PdfCosArray;
            // The value slot is removed before the name slot so that 2 * index still points at the
            // name when it is removed.
            targetModel.RemoveAt((2 * index) + 1);
            targetModel.RemoveAt(2 * index);
        }

        /// <summary>
        /// Removes all assets from the collection and the names tree.
        /// </summary>
        protected override void ClearItems()
        {
            PdfCosArray targetModel = this.namesDictionary[PdfNames.Names] as PdfCosArray;

            targetModel.Clear();

            base.ClearItems();
        }
    }
}
