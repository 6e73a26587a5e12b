using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;

namespace Mivoza.Pdf.Actions
{
    /**
    <summary>
    Represents a list of <see cref="PdfAction"/> elements.
    </summary>
    <seealso cref="PdfAction"/>
    */
    public class PdfActionCollection : Collection<PdfAction>
    {
        /**
        <summary>
        Initializes a new instance of the <see cref="PdfActionCollection"/> class.
        </summary>
        */
        public PdfActionCollection()
        {
            this.cosArray = new PdfCosArray();
        }

        /// <summary>
        /// Wraps an existing array without copying it. Entries that are not dictionaries are
        /// skipped, so the list can hold fewer items than cosArray. List positions can then drift
        /// from array positions.
        /// </summary>
        internal PdfActionCollection(PdfCosArray cosArray)
        {
            this.cosArray = cosArray;

            for (int e = 0; e < cosArray.Length; e++)
            {
                PdfCosDictionary dict = cosArray[e] as PdfCosDictionary;
                if (dict != null)
                {
                    PdfAction action = PdfAction.CreateAction(dict);
                    // Calls the base InsertItem directly so that loading does not try to insert
                    // the same dictionaries into cosArray a second time.
                    base.InsertItem(Count, action);
                }
            }
        }

        internal PdfCosArray CosArray
        {
            get { return this.cosArray; }
        }

        /// <summary>
        /// A dictionary already present in cosArray is not added again, so inserting an action
        /// twice leaves only one array entry.
        /// </summary>
        protected override void InsertItem(int index, PdfAction newAction)
        {
            base.InsertItem(index, newAction);
            if (cosArray.IndexOf(newAction.CosAction) == -1)
                cosArray.Insert(index, newAction.CosAction);
        }

        /// <summary>
        /// The replaced action's dictionary is swapped in cosArray at its own position, because
        /// list and array positions may differ.
        /// </summary>
        protected override void SetItem(int index, PdfAction action)
        {
            PdfAction oldAction = base[index];
            base.SetItem(index, action);
            int cosIndex = cosArray.IndexOf(oldAction.CosAction);
            if (cosIndex != -1)
            {
                cosArray[cosIndex] = action.CosAction;
            }
        }

        protected override void RemoveItem(int index)
        {
            PdfAction removedAction = base[index];
            base.RemoveItem(index);
            // Removes by identity rather than by index, because list and array positions may
            // differ after non-dictionary entries were skipped.
            cosArray.Remove(removedAction.CosAction);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            cosArray.Clear();
        }

        private PdfCosArray cosArray;
    }
}
