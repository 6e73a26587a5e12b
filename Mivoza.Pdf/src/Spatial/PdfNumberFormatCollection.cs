using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Spatial
{
    /// <summary>
    /// Represents a collection of number formats.
    /// </summary>
	public class PdfNumberFormatCollection : Collection<PdfNumberFormat>
	{
        /// <summary>
        /// The COS array is kept in step with the base list so the saved document matches the
        /// collection.
        /// </summary>
        private PdfCosArray array;

        /// <summary>
        /// Initializes new instance of the <see cref="PdfNumberFormatCollection"/> class.
        /// </summary>
        public PdfNumberFormatCollection()
        {
            array = new PdfCosArray();
        }

        /// <summary>
        /// Elements that are not dictionaries are skipped, so list positions can be lower than
        /// positions in the array.
        /// </summary>
        internal PdfNumberFormatCollection(PdfCosArray array)
        {
            this.array = array;

            for (int i = 0; i < array.Length; i++)
            {
                PdfCosDictionary dictionary = array[i] as PdfCosDictionary;

                if (dictionary != null)
                {
                    PdfNumberFormat numberFormat = new PdfNumberFormat(dictionary);
                    // The base insert is called so the dictionary, already in the array, is not
                    // added again.
                    base.InsertItem(Count, numberFormat);
                }
            }
        }

        internal PdfCosArray CosArray
        {
            get { return array; }
        }

        /// <summary>
        /// Inserts a number format at the specific index.
        /// </summary>
        /// <param name="index">The index to insert number format at.</param>
        /// <param name="numberFormat">The PdfNumberFormat object.</param>
        protected override void InsertItem(int index, PdfNumberFormat numberFormat)
        {
            base.InsertItem(index, numberFormat);

            // The check stops an already present dictionary from being inserted a second time.
            if (array.IndexOf(numberFormat.CosDictionary) == -1)
            {
                // The list index is reused for the array, which matches only when no elements were
                // skipped at load.
                array.Insert(index, numberFormat.CosDictionary);
            }
        }

        /// <summary>
        /// Sets the number format at the specified index.
        /// </summary>
        /// <param name="index">The index to set number format at.</param>
        /// <param name="viewport">The PdfNumberFormat object.</param>
        protected override void SetItem(int index, PdfNumberFormat viewport)
        {
            // The old dictionary is replaced by the new one in the COS array as well.
            int arrayIndex = array.IndexOf(this[index].CosDictionary);
            base.SetItem(index, viewport);
            if (arrayIndex != -1)
            {
                array[arrayIndex] = viewport.CosDictionary;
            }
        }

        /// <summary>
        /// Removes an number format at the specified index.
        /// </summary>
        /// <param name="index">The index to remove number format at.</param>
        protected override void RemoveItem(int index)
        {
            PdfNumberFormat numberFormat = this[index];
            base.RemoveItem(index);
            // The dictionary is removed by value, not by index, because array and list positions
            // may differ.
            array.Remove(numberFormat.CosDictionary);
        }

        /// <summary>
        /// Removes all number formats from collection.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            array.Clear();
        }
	}
}
