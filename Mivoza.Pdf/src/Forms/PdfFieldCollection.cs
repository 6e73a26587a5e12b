/*
 * Holds the form fields of either a whole document (page is null) or a single page, and keeps both
 * levels and the page annotations in step. Public adds work only on a page collection. Each widget
 * goes onto the page, and a field whose name already exists on the page or in the document has its
 * widgets merged into that field. A new name is registered with the document collection through
 * AddDocumentField. Removal cascades the other way, and the Internal methods change the list
 * without any of these side effects.
 */
using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Forms
{
    public class PdfFieldCollection : Collection<PdfField>
    {
        bool flag;
        PdfPage page;
        readonly PdfForm form;

        internal PdfFieldCollection(PdfForm form)
        {
            this.form = form;

            if (form != null)
            {
                // The constructor makes sure the form's /Fields array exists, creating an empty
                // one when it is absent.
                var fieldsArray = form.CosDictionary[PdfNames.Fields] as PdfCosArray;

                if (fieldsArray == null)
                {
                    fieldsArray = new PdfCosArray();
                    form.CosDictionary[PdfNames.Fields] = fieldsArray;
                }
            }
        }

        internal bool Flag
        {
            get { return flag; }
            set { flag = value; }
        }

        internal PdfPage Page
        {
            get { return page; }
            set { page = value; }
        }

        internal void AddDocumentField(PdfField value)
        {
            // Only the document collection accepts this call. It registers the field with the form
            // and appends it through the base list, which skips the page-only InsertItem override;
            // a name that is already present is registered but not added twice.
            if (page != null)
            {
                throw new InvalidOperationException("This method can be called only for document Fields.");
            }

            value.Form = form;
            form.RegisterField(value, value.Name);
            if (this[value.Name] == null)
            {
                base.InsertItem(Count, value);
            }
        }

        protected override void InsertItem(int index, PdfField newItem)
        {
            if (page == null)
            {
                throw new ArgumentException("A form field can be added only to the Fields collection of a PdfPage."); 
            }

            // Widgets with rotation 0 take the page's rotation, and every widget is added to the
            // page's annotations before any merge.
            for (var i = 0; i < newItem.Widgets.Count; i++)
            {
                if (newItem.Widgets[i].Rotation == 0)
                {
                    newItem.Widgets[i].Rotation = page.Rotation;
                }
                page.Annotations.Add(newItem.Widgets[i] as PdfAnnotation);
            }

            var added = false;

            // A field with the same name on this page absorbs the new widgets, and the new field
            // object is not stored. SeparateWidget runs on both fields first, and each widget's
            // Field is cleared because the widget collection rejects widgets that already belong
            // to a field.
            if (this[newItem.Name] != null)
            {
                newItem.SeparateWidget();
                this[newItem.Name].SeparateWidget();
                
                for (var k = 0; k < newItem.Widgets.Count; k++)
                {
                    newItem.Widgets[k].Field = null;
                    this[newItem.Name].Widgets.Add(newItem.Widgets[k]);
                }
                added = true;
            }

            // Otherwise a document field of that name receives the widgets, and that field, not
            // the new object, is what gets stored in this page collection. An unknown name is
            // added to the document collection.
            if (page.Document != null && !added)
            {
                var rootField = page.Document.Form.Fields[newItem.Name];

                if (rootField != null)
                {
                    newItem.SeparateWidget();
                    rootField.SeparateWidget();

                    for (var i = 0; i < newItem.Widgets.Count; i++)
                    {
                        newItem.Widgets[i].Field = null;
                        rootField.Widgets.Add(newItem.Widgets[i]);
                    }

                    newItem = rootField;
                }
                else
                {
                    page.Document.Form.Fields.AddDocumentField(newItem);
                }
            }

            // IndexOf keeps the same field object from being stored twice.
            if (!added && IndexOf(newItem) == -1)
            {
                base.InsertItem(index, newItem);
            }
        }

        protected override void RemoveItem(int index)
        {
            var field = this[index];

            if (page != null)
            {
                // The loop runs backwards because each removal shortens Widgets. Only widgets on
                // this page are removed, and once the field has none left it is removed from the
                // document's form collection.
                for (var i = field.Widgets.Count - 1; i >= 0; i--)
                {
                    if (field.Widgets[i].Page == page)
                    {
                        field.Widgets.Remove(field.Widgets[i]);
                    }
                }

                if (field.Widgets.Count == 0 && page.Document != null)
                {
                    page.Document.Form.Fields.Remove(field);
                }
            }
            else
            {
                // Removing from the document takes all widgets off their pages before
                // form.RemoveField gets the field.
                for (var f = field.Widgets.Count - 1; f >= 0; f--)
                {
                    // Every widget must have a Page here, or this throws.
                    field.Widgets[f].Page.Annotations.Remove(field.Widgets[f]);
                }

                form.RemoveField(field);
            }

            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            var count = Count;

            if (page != null)
            {
                // RemoveAt goes through the RemoveItem override, so each field is detached from
                // this page as described above.
                for (var i = count - 1; i >= 0; i--)
                {
                    RemoveAt(i);
                }
            }
            else
            {
                // A document clear empties every page collection, which removes fields from the
                // document's form collection as their widgets run out; base.ClearItems then drops
                // whatever remains.
                for (var i = 0; i < form.Document.Pages.Count; i++)
                {
                    if (form.Document.Pages[i].Fields != null)
                    {
                        form.Document.Pages[i].Fields.Clear();
                    }
                }
            }

            base.ClearItems();
        }

        internal void RemoveInternal(PdfField newItem)
        {
            // The Internal methods change only the list, with no page, widget or form side
            // effects, and they skip fields already present by reference.
            var index = IndexOf(newItem);

            if (index != -1)
            {
                base.RemoveItem(index);
            }
        }

        internal void AddInternal(PdfField value)
        {
            var index = IndexOf(value);

            if (index == -1)
            {
                base.InsertItem(Count, value);
            }
        }

        internal void InsertInternal(int index, PdfField newItem)
        {
            if (IndexOf(newItem) == -1)
            {
                base.InsertItem(index, newItem);
            }
        }

        internal PdfFieldWidget FindWidget(PdfCosDictionary dictionary)
        {
            // Matches the widget by dictionary reference and returns the first hit, or null.
            for (var i = 0; i < Count; i++)
            {
                var widgets = this[i].Widgets;

                for (var j = 0; j < widgets.Count; j++)
                {
                    if (widgets[j].AnnotationDictionary == dictionary)
                    {
                        return widgets[j];
                    }
                }
            }

            return null;
        }

        public PdfField this[string name]
        {
            get
            {
                // Linear search by exact, case-sensitive name that returns the first match, or
                // null.
                for (var i = 0; i < Count; i++)
                {
                    if (this[i].Name == name)
                    {
                        return this[i];
                    }
                }

                return null;
            }
        }

        public void Remove(string name)
        {
            var field = this[name];

            if (field != null)
            {
                Remove(field);
            }
        }
    }
}
