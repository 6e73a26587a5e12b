/*
 * Keeps a list field's items in step with the Opt array of its field dictionary. Each insert,
 * replace and remove writes or drops a matching entry in Opt at the same index, then updates the
 * in-memory list and keeps the field's SelectedIndex on the same item. While ReadOnly is set,
 * those three leave Opt alone and change only the list and selection. Opt must already be an array
 * in the field dictionary, because it is used without being created.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Forms
{
    public class PdfListItemCollection : Collection<PdfListItem>
    {
        private PdfListField field;
        private bool readOnly;

        #region internal PdfListItemCollection (PdfListField field)

        internal PdfListItemCollection (PdfListField field)
        {
            this.field = field;
        }

        #endregion internal PdfListItemCollection (PdfListField field)

        #region internal bool ReadOnly

        internal bool ReadOnly
        {
            get
            {
                return readOnly;
            }

            set
            {
                readOnly = value;
            }
        }

        #endregion internal bool ReadOnly

        #region protected override void InsertItem (int index, PdfListItem newItem)

        protected override void InsertItem (int index, PdfListItem newItem)
        {
            if (!readOnly)
            {
                var opt = field.FieldDictionary[PdfNames.Opt] as PdfCosArray;
                var optEntry = new PdfCosArray ();

                // Each Opt element is a two-element array, export value first and display name
                // second, built from Value and Name.
                optEntry.Add (new PdfCosString (newItem.Value));
                optEntry.Add (new PdfCosString (newItem.Name));

                opt.Insert (index, optEntry);
            }

            // With SelectedIndex -1 the test below never holds for an index of 0 or more, so an
            // insert keeps the field with no selection.
            base.InsertItem (index, newItem);

            // An item put in before the selected one moves the selection along with its item.
            if (index <= field.SelectedIndex)
            {
                field.SelectedIndex++;
            }
        }

        #endregion protected override void InsertItem (int index, PdfListItem newItem)

        #region protected override void SetItem (int index, PdfListItem newItem)

        protected override void SetItem (int index, PdfListItem newItem)
        {
            if (!readOnly)
            {
                var opt = field.FieldDictionary[PdfNames.Opt] as PdfCosArray;
                var optEntry = new PdfCosArray ();

                optEntry.Add (new PdfCosString (newItem.Value));
                optEntry.Add (new PdfCosString (newItem.Name));

                // SelectedIndex is not changed here, so a selection on this index now refers to
                // the replacing item.
                opt [index] = optEntry;
            }

            base.SetItem (index, newItem);
        }

        #endregion protected override void SetItem (int index, PdfListItem newItem)

        #region protected override void RemoveItem (int index)

        protected override void RemoveItem (int index)
        {
            if (!readOnly)
            {
                var opt = field.FieldDictionary[PdfNames.Opt] as PdfCosArray;
                opt.RemoveAt (index);
            }

            base.RemoveItem (index);

            // Removing the selected item clears the selection; removing one before it moves the
            // selection back with its item.
            if (index == field.SelectedIndex)
            {
                field.SelectedIndex = -1;
            }
            else if (index < field.SelectedIndex)
            {
                field.SelectedIndex--;
            }
        }

        #endregion protected override void RemoveItem (int index)

        #region protected override void ClearItems ()

        /// <summary>
        /// Clears Opt even when the read-only flag is set, unlike insert, set and remove, and
        /// clears the selection.
        /// </summary>
        protected override void ClearItems ()
        {
            // Opt and the list are both emptied, which leaves no item a selection could point at.
            var opt = field.FieldDictionary[PdfNames.Opt] as PdfCosArray;
            opt.Clear ();
            base.ClearItems ();

            if (field.SelectedIndex != -1)
            {
                field.SelectedIndex = -1;
            }
        }

        #endregion protected override void ClearItems ()
    }
}
