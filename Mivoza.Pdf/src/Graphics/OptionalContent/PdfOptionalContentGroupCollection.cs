/*
 * Exposes groups in a collection that callers cannot change. Insertion and replacement throw
 * NotSupportedException unless the internal AllowInsert flag is on, and removal or clearing always
 * throws regardless of the flag. Code that fills it has to turn AllowInsert on before adding,
 * since Add goes through InsertItem.
 */
using System;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Graphics.OptionalContent
{
    public class PdfOptionalContentGroupCollection : Collection<PdfOptionalContentGroup>
    {
        private bool allowInsert;

        internal PdfOptionalContentGroupCollection()
        {
            // Starts locked, so a new instance rejects every Add until AllowInsert is set.
            this.allowInsert = false;
        }

        internal bool AllowInsert
        {
            get { return this.allowInsert; }
            set { this.allowInsert = value; }
        }

        protected override void InsertItem(int index, PdfOptionalContentGroup item)
        {
            if (!this.allowInsert)
            {
                throw new NotSupportedException("Optional content groups cannot be inserted in the collection.");
            }

            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, PdfOptionalContentGroup item)
        {
            // Replacement through the indexer is gated by the same flag as insertion.
            if (!this.allowInsert)
            {
                throw new NotSupportedException("Optional content groups cannot be inserted in the collection.");
            }

            base.SetItem(index, item);
        }

        protected override void ClearItems()
        {
            throw new NotSupportedException("Optional content groups cannot be removed.");
        }

        protected override void RemoveItem(int index)
        {
            throw new NotSupportedException("Optional content groups cannot be removed.");
        }
    }
}
