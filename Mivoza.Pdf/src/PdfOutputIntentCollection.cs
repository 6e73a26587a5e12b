/*
 * Mirrors a list of output intents into a COS array, so each add, replace, remove and clear
 * applies the same change at the same index to both.
 */
using System;
using System.Collections.ObjectModel;
 
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
    /// <summary>
	/// Represents output intent (output intent collection) in the <see cref="PdfFixedDocument"/>.
    /// </summary>
	public class PdfOutputIntentCollection : Collection<PdfOutputIntent>
    {
        /// <summary>
        /// The array written to the document; each list entry's CosDictionary is expected at the
        /// same index here.
        /// </summary>
        private PdfCosArray cosarr;

        /// <summary>
		/// Represents output intent (output intent collection) in the <see cref="PdfFixedDocument"/>.
        /// </summary>
		public PdfOutputIntentCollection()
            : base()
        {
            cosarr = new PdfCosArray();
        }

        internal PdfOutputIntentCollection(PdfCosArray array)
        {
            this.cosarr = array;
            // Entries that are not dictionaries are skipped.
            for (int i = 0; i < array.Length; i++)
            {
                PdfCosDictionary dict = array[i] as PdfCosDictionary;

                if (dict != null)
                {
					PdfOutputIntent op = new PdfOutputIntent(dict);
					// Calls base.InsertItem directly so that loading does not insert the
					// dictionaries into the array a second time.
					base.InsertItem(base.Count, op);
                }
            }
        }

        internal PdfCosArray CosArray
        {
            get
            {
                return cosarr;
            }
            set
            {
                cosarr = value;
            }
        }

        protected override void InsertItem(int index, PdfOutputIntent newItem)
        {
            // An intent already in the list is ignored rather than added twice.
            if (base.IndexOf(newItem) == -1)
            {
                base.InsertItem(index, newItem);
                this.cosarr.Insert(index, newItem.CosDictionary);
            }
        }

        protected override void SetItem(int index, PdfOutputIntent newItem)
        {
            base.SetItem(index, newItem);
            this.cosarr[index] = newItem.CosDictionary;
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            this.cosarr.RemoveAt(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            this.cosarr.Clear();
        }
    }
}
