/*
 * Keeps a field's widgets and the field's /Kids array in step. Inserting checks that the widget
 * belongs to no field and matches the field's type. It then links the widget's dictionary into
 * /Kids with a /Parent back reference, attaches it and forces its appearance. Removing undoes
 * these links and takes the widget off its page. SetItem and ClearItems are built on those two, so
 * every change passes through them.
 */
using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Forms
{
    public class PdfFieldWidgetCollection : Collection<PdfFieldWidget>
    {
        private readonly PdfField field;

        internal PdfFieldWidgetCollection(PdfField field)
        {
            this.field = field;
        }

        protected override void InsertItem(int index, PdfFieldWidget newItem)
        {
            // A widget must be free before it is added, so callers moving a widget set its Field
            // to null first.
            if (newItem.Field != null)
            {
                if (newItem.Field == field)
                {
                    throw new ArgumentException("The field widget cannot be added twice to the same field");
                }

                throw new ArgumentException("The field widget already belongs to another field. First remove the widget from the first field and then add it to this field.");
            }

            // Each specific widget type is accepted only by the matching field type; a plain
            // PdfFieldWidget passes these checks for any field.
            if (field.Type != PdfFieldType.Signature && newItem is PdfSignatureWidget)
            {
                throw new ArgumentException("A PdfSignatureWidget can be added only to a PdfSignatureField.");
            }

            if (field.Type != PdfFieldType.TextBox && newItem is PdfTextBoxWidget)
            {
                throw new ArgumentException("A PdfTextBoxWidget can be added only to a PdfTextBoxField.");
            }

            if (field.Type != PdfFieldType.PushButton && newItem is PdfPushButtonWidget)
            {
                throw new ArgumentException("A PdfPushButtonWidget can be added only to a PdfPushButtonField.");
            }

            if (field.Type != PdfFieldType.ComboBox && newItem is PdfComboBoxWidget)
            {
                throw new ArgumentException("A PdfDropDownListWidget can be added only to a PdfDropDownListField.");
            }

            if (field.Type != PdfFieldType.CheckBox && newItem is PdfCheckBoxWidget)
            {
                throw new ArgumentException("A PdfCheckBoxWidget can be added only to a PdfCheckBoxField.");
            }

            if (newItem is PdfRadioButtonWidget)
            {
                if (field.Type != PdfFieldType.RadioButton)
                {
                    throw new ArgumentException("A PdfRadioButtonItem can be added only to a PdfRadioButtonListField.");
                }

                // Radio widgets join /Kids here when the field already has that array, before the
                // general step below.
                var kids = field.FieldDictionary[PdfNames.Kids] as PdfCosArray;

                if (kids != null && kids.IndexOf(newItem.AnnotationDictionary) == -1)
                {
                    kids.Add(newItem.AnnotationDictionary);
                    newItem.AnnotationDictionary[PdfNames.Parent] = field.FieldDictionary;
                }
            }

            if (IndexOf(newItem) == -1)
            {
                // A widget sharing the field's own dictionary is not added to /Kids;
                // SeparateWidget must first supply /Kids, since it is used without a null
                // check.
                if (newItem.AnnotationDictionary != field.FieldDictionary)
                {
                     field.SeparateWidget();
                     var kids = field.FieldDictionary[PdfNames.Kids] as PdfCosArray;

                     if (kids.IndexOf(newItem.AnnotationDictionary) == -1)
                     {
                         kids.Add(newItem.AnnotationDictionary);
                         newItem.AnnotationDictionary[PdfNames.Parent] = field.FieldDictionary;
                     }
                }

                // Field is set only after the base insert, so the ownership check above sees null
                // until the widget is stored.
                base.InsertItem(index, newItem);
                newItem.Field = field;

                // forcing generation of appearance
                var appearance = newItem.NormalAppearance;
            }
        }

        protected override void SetItem(int index, PdfFieldWidget newItem)
        {
            // The new widget is inserted before the old one is removed, so a widget that fails the
            // checks throws with the old one still in place. After the insert, the old widget sits
            // at index + 1.
            var oldItem = Items[index];
            if (oldItem == newItem)
            {
                return;
            }

            InsertItem(index, newItem);
            RemoveItem(index + 1);
        }

        protected override void RemoveItem(int index)
        {
            var oldItem = Items[index];
            // SeparateWidget runs first so that /Kids exists for the unguarded Remove below. The
            // widget's /Parent is then cleared, and it leaves its page's annotations.
            oldItem.Field.SeparateWidget();
            oldItem.Field = null;
            var kids = field.FieldDictionary[PdfNames.Kids] as PdfCosArray;
            kids.Remove(oldItem.AnnotationDictionary);
            oldItem.AnnotationDictionary[PdfNames.Parent] = null;

            if (oldItem.Page != null)
            {
                oldItem.Page.Annotations.Remove(oldItem);
            }

            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // Removing from the end one at a time sends each widget through RemoveItem, so every
            // link is undone before the list is cleared.
            while (Count > 0)
            {
                RemoveItem(Count - 1);
            }

            base.ClearItems();
        }
    }
}
