using System.Collections.ObjectModel;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents collection of flow content items.
    /// </summary>
    public class PdfFlowContentCollection : Collection<PdfFlowContent>
    {
        /// <summary>
        /// Only code inside the library can create the collection.
        /// </summary>
        internal PdfFlowContentCollection()
        {
        }

        /// <summary>
        /// Inserts an element into the System.Collections.ObjectModel.Collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="newItem">The object to insert.</param>
        protected override void InsertItem(int index, PdfFlowContent newItem)
        {
            base.InsertItem(index, newItem);
        }

        /// <summary>
        /// Replaces the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to replace.</param>
        /// <param name="newItem">The new value for the element at the specified index.</param>
        protected override void SetItem(int index, PdfFlowContent newItem)
        {
            base.SetItem(index, newItem);
        }

        /// <summary>
        /// Removes the element at the specified index of the System.Collections.ObjectModel.Collection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
        }

        /// <summary>
        /// Removes all elements from the System.Collections.ObjectModel.Collection.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
        }
    }
}
