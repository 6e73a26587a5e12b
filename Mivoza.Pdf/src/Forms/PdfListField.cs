/*
 * Base class for choice fields, holding the item list and the current selection. The selection is
 * an index into items, or -1. Changes go through CurrentIndex, which writes /V from the selected
 * item's export value and regenerates every widget appearance. Text values select the first item
 * with that export value; when the field is editable, an unmatched value is kept as an unlisted
 * value with no selection. PopulateField fills items from /Opt and the initial index from /V, and
 * the flag properties read and write bits of FieldFlags.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Forms
{
    public abstract class PdfListField : PdfField
    {
        /// <summary>
        /// True when the value is typed text that matches no item; TextValue then returns the raw
        /// value instead of an item value.
        /// </summary>
        protected bool isUnlistedValue;
        /// <summary>
        /// Cached copy of the Edit flag, set by PopulateField; the TextValue setter reads it to
        /// decide whether unlisted text is kept.
        /// </summary>
        protected bool edit;
        internal PdfListItemCollection items;
        /// <summary>
        /// -1 means nothing is selected; any other value is an index into items.
        /// </summary>
        protected int selectedIndex = -1;

        internal PdfListField(string name) : base(name)
        {
            edit = false;
            isUnlistedValue = false;
            items = new PdfListItemCollection(this);
        }

        public PdfListItemCollection Items
        {
            get { return items; }
        }

        public bool Sort
        {
            get
            {
                var flags = FieldFlags;
                // Bit 0x00080000 is the PDF Sort flag.
                return (flags & 0x00080000) == 0x00080000;
            }
            set
            {
                var flags = FieldFlags;
                if (value)
                {
                    flags |= 0x00080000;
                }
                else
                {
                    flags &= ~0x00080000;
                }
                FieldFlags = flags;
            }
        }

        public bool CommitOnSelectionChange
        {
            get
            {
                var flags = FieldFlags;
                // Bit 0x04000000 is the PDF CommitOnSelChange flag.
                return (flags & 0x04000000) == 0x04000000;
            }
            set
            {
                var flags = FieldFlags;
                if (value)
                {
                    flags |= 0x04000000;
                }
                else
                {
                    flags &= ~0x04000000;
                }
                FieldFlags = flags;
            }
        }

        int CurrentIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                // Only a changed index writes /V and regenerates appearances; setting the same
                // index again does nothing.
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                    // SelectedItem is read after selectedIndex is updated, so /V gets the new
                    // item's export value; -1 writes null.
                    base.SetFieldValue((selectedIndex != -1) ? SelectedItem.Value : null);

                    for (var i = 0; i < Widgets.Count; i++)
                    {
                        Widgets[i].GenerateAppearance();
                    }
                }
            }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                // Valid values run from -1 to Items.Count - 1: with 3 items, 3 throws and -1
                // clears the selection.
                if (value < -1 || value >= items.Count)
                {
                    throw new ArgumentOutOfRangeException("SelectedIndex", "SelectedIndex can not be lower than -1 or greater than or equal to Items.Count");
                }

                isUnlistedValue = false;
                CurrentIndex = value;

                // /I gets a one-element array holding the index, or null when nothing is selected,
                // even when CurrentIndex saw no change.
                PdfCosArray selectedItemIndex = null;

                if (selectedIndex >= 0)
                {
                    selectedItemIndex = new PdfCosArray(new double[] { selectedIndex });
                }

                FieldDictionary[PdfNames.I] = selectedItemIndex;
            }
        }


        public PdfListItem SelectedItem
        {
            get { return (selectedIndex != -1) ? items[selectedIndex] : null; }
            set
            {
                // Items are matched with IndexOf, so null gives -1 and clears the selection, while
                // an item not in the list throws.
                var index = items.IndexOf(value);

                if (index == -1 && value != null)
                {
                    throw new ArgumentOutOfRangeException("SelectedItem", "The item does not exist in the field.");
                }

                isUnlistedValue = false;
                SelectedIndex = index;
            }
        }

        internal string TextValue
        {
            get
            {
                // An unlisted value returns the stored field value as a string, or an empty string
                // when it is null. Otherwise the getter returns the selected item's export value,
                // or null.
                if (isUnlistedValue)
                {
                    return (value != null) ? value.ToString() : "";
                }

                return (selectedIndex != -1) ? items[selectedIndex].Value : null;
            }
            set
            {
                // Writes to a read-only field are silently ignored, so importers lift ReadOnly
                // around the write.
                if (ReadOnly)
                {
                    return;
                }

                if (value == null)
                {
                    isUnlistedValue = false;
                    CurrentIndex = -1;
                    return;
                }

                var itemFound = false;

                // Export values are compared exactly and the first match wins, so duplicate values
                // select the earlier item.
                for (var i = 0; i < items.Count; i++)
                {
                    if (items[i].Value == value)
                    {
                        SelectedIndex = i;
                        itemFound = true;
                        break;
                    }
                }

                if (!itemFound)
                {
                    // Runs for editable fields too, so an unlisted value always leaves the index
                    // at -1; it runs first, as clearing a selection writes an empty /V.
                    CurrentIndex = -1;

                    if (edit)
                    {
                        isUnlistedValue = true;
                        base.SetFieldValue(value);
                    }
                }
            }
        }



        protected internal void PopulateField()
        {
            // /V is compared with each item's export value below, and the last matching item
            // becomes selectedIndex.
            var value = FieldDictionary.GetKeyValueAsString("/V", null);

            edit = (FieldFlags & 0x00040000) == 0x00040000;

            items.ReadOnly = true;

            var optArray = FieldDictionary[PdfNames.Opt] as PdfCosArray;

            if (optArray != null)
            {
                for (var i = 0; i < optArray.Length; i++)
                {
                    PdfListItem listItem = null;

                    var item = optArray.GetElement(i) as PdfCosArray;

                    // An /Opt entry is either an [export, display] pair or a plain string used for
                    // both. In a pair, a missing string falls back to the other one, and an entry
                    // with neither is skipped.
                    if (item != null)
                    {
                        string itemValue = null, itemName = null;

                        var valueString = item.GetElement(0) as PdfCosString;
                        if (valueString != null)
                        {
                            itemValue = valueString.Value;
                        }

                        var pdfCosString = item.GetElement(1) as PdfCosString;
                        if (pdfCosString != null)
                        {
                            itemName = pdfCosString.Value;
                        }

                        if (itemValue == null)
                        {
                            itemValue = itemName;
                        }

                        if (itemName == null)
                        {
                            itemName = itemValue;
                        }

                        if (itemValue != null && itemName != null)
                        {
                            listItem = new PdfListItem(itemName, itemValue);
                        }
                    }
                    else
                    {
                        var pdfCosObject = optArray.GetElement(i) as PdfCosString;
                        if (pdfCosObject != null)
                        {
                            listItem = new PdfListItem(pdfCosObject.Value, pdfCosObject.Value);

                            // A plain string entry is rewritten in place as a pair, so each string
                            // entry in /Opt ends up as a pair.
                            item = new PdfCosArray();
                            item.Add(new PdfCosString(pdfCosObject.Value));
                            item.Add(new PdfCosString(pdfCosObject.Value));

                            optArray[i] = item;
                        }
                    }

                    // Skipped entries shift indexes, so an item's index in Items can be lower than
                    // its position in /Opt. selectedIndex is set directly, leaving /V, /I and the
                    // appearances as they are.
                    if (listItem != null)
                    {
                        items.Add(listItem);

                        if (listItem.Value == value)
                        {
                            selectedIndex = items.Count - 1;
                        }
                    }
                }
            }

            items.ReadOnly = false;
        }

        protected override void SetFieldValue(object value)
        {
            // An int is taken as an index and goes straight to CurrentIndex, without the range
            // check or /I update that SelectedIndex performs; any other value is matched as text.
            if (value == null)
            {
                CurrentIndex = -1;
            }
            else if (value is int)
            {
                CurrentIndex = (int) value;
            }
            else
            {
                TextValue = value.ToString();
            }
        }

        internal override void ImportXfdfData(Pcl.XFdfField source)
        {
            // ReadOnly is lifted the same way as in the FDF import, so the TextValue write is not
            // ignored.
            var readOnly = ReadOnly;
            ReadOnly = false;
            TextValue = source.Value;
            ReadOnly = readOnly;
        }
    }
}
