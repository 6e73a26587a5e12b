/*
 * Keeps a list of groups in step with the OCGs COS array, so every add, replace, remove or clear
 * on the list is mirrored into that array. It also maps an array entry back to its group object
 * for the display tree parsers.
 */
using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics.OptionalContent
{
    internal class PdfOptionalContentGroupList : Collection<PdfOptionalContentGroup>
    {
        private PdfCosArray cosOCGArray;

        internal PdfOptionalContentGroupList()
        {
            this.cosOCGArray = new PdfCosArray();
        }

        internal PdfOptionalContentGroupList(PdfCosDictionary cosOCPropertiesDictionary)
        {
            // When the properties dictionary has no OCGs array, a new empty one is stored in it,
            // so later adds show up in that dictionary.
            this.cosOCGArray = cosOCPropertiesDictionary[PdfNames.OCGs] as PdfCosArray;
            if (this.cosOCGArray == null)
            {
                this.cosOCGArray = new PdfCosArray();
                cosOCPropertiesDictionary[PdfNames.OCGs] = this.cosOCGArray;
            }
            int itemCount = this.cosOCGArray.Length;
            for (int i = 0; i < itemCount; i++)
            {
                PdfCosDictionary ocgDictionary = this.cosOCGArray[i] as PdfCosDictionary;
                // Non-dictionary entries are skipped, so list positions can differ from array
                // positions after such an entry.
                if (ocgDictionary != null)
                {
                    PdfOptionalContentGroup ocg = new PdfOptionalContentGroup(ocgDictionary);
                    // Calling base.InsertItem adds to the list only, since the dictionary is
                    // already in the array.
                    base.InsertItem(base.Count, ocg);
                }
            }
        }

        internal PdfCosArray CosOCGArray
        {
            get { return this.cosOCGArray; }
            set { this.cosOCGArray = value; }
        }

        protected override void InsertItem(int index, PdfOptionalContentGroup newItem)
        {
            // A group already in the list is not added twice, but its dictionary is still added to
            // the array if missing.
            if (base.IndexOf(newItem) == -1)
            {
                base.InsertItem(index, newItem);
            }

            if (this.cosOCGArray.IndexOf(newItem.CosDictionary) == -1)
            {
                // An index beyond the array's length appends instead of inserting at that
                // position.
                if (index > this.cosOCGArray.Length)
                {
                    this.cosOCGArray.Add(newItem.CosDictionary);
                }
                else
                {
                    this.cosOCGArray.Insert(index, newItem.CosDictionary);
                }
            }
        }

        protected override void SetItem(int index, PdfOptionalContentGroup newItem)
        {
            base.SetItem(index, newItem);
            this.cosOCGArray[index] = newItem.CosDictionary;
        }

        protected override void RemoveItem(int index)
        {
            // The array position is found before removal because base[index] is gone afterwards;
            // the array entry is then removed by its own position, not by the list index.
            int arrayIndex = this.cosOCGArray.IndexOf(base[index].CosDictionary);
            base.RemoveItem(index);
            if (arrayIndex != -1)
            {
                this.cosOCGArray.RemoveAt(arrayIndex);
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            this.cosOCGArray.Clear();
        }

        internal PdfOptionalContentGroup GetOptionalContentGroupForCosObject(PdfCosObject cosOCG)
        {
            PdfOptionalContentGroup group = null;
            // Lookup matches the array entry against each group's dictionary; an unknown
            // object returns null.
            int ocgIndex = this.cosOCGArray.IndexOf(cosOCG);
            if (ocgIndex != -1)
            {
                foreach (PdfOptionalContentGroup item in this)
                {
                    if (object.ReferenceEquals(item.CosDictionary, this.cosOCGArray[ocgIndex]))
                    {
                        group = item;
                        break;
                    }
                }
            }

            return group;
        }
    }
}
