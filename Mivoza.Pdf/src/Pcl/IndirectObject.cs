using System.ComponentModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Indirect wrapper around another object, written as "n 0 obj ... endobj" so it can be
    /// referenced by number.
    /// </summary>
    internal class IndirectObject : PdfCosObject, Mivoza.Pdf.Pcl.IIndirectObject
    {
        private PdfCosObject value;
        private long objectNumber;
        private long generationNumber;
        protected int numberedSaveId = 0;
        protected int writtenSaveId = 0;

        internal IndirectObject(PdfCosObject rootCaption)
        {
            this.objectType = PdfCosObjectType.CosContainer;
            value = rootCaption;
        }

        internal PdfCosObject Value
        {
            get { return value; }
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public long Number
        {
            get { return ObjectNumber; }
            // The setter ignores its value; numbers are only assigned through AssignObjectNumber.
            set { }
        }

        internal long ObjectNumber
        {
            get { return objectNumber; }
            set { objectNumber = value; }
        }

        internal long GenerationNumber
        {
            get { return generationNumber; }
            set { generationNumber = value; }
        }

        /// <summary>
        /// Assigns a number once per save pass: a repeated call with the same SaveId returns
        /// the counter unchanged. For example, with counter 7 this object gets 7 and 8 is returned.
        /// </summary>
        internal long AssignObjectNumber(SaveContext rootCaption, long generatorHeader)
        {
            if (rootCaption.SaveId != numberedSaveId)
            {
                numberedSaveId = rootCaption.SaveId;
                objectNumber = generatorHeader;
                generatorHeader += 1;
            }
            return generatorHeader;
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public long AssignObjectNumber(object saveContext, long objectNumber)
        {
            return this.AssignObjectNumber(saveContext as SaveContext, objectNumber);
        }

        /// <summary>
        /// Writes at most once per pass, keyed by a separate id so numbering and writing each track
        /// the pass independently.
        /// </summary>
        internal override void WriteTo(SaveContext rootCaption, long generatorHeader)
        {
            if (rootCaption.SaveId != writtenSaveId)
            {
                writtenSaveId = rootCaption.SaveId;
                // The byte offset is recorded before the header is written, so the table points at
                // "n 0 obj".
                rootCaption.ObjectOffsets[this.objectNumber] = rootCaption.OutputStream.Position;
                ContentStreamWriter.WriteIntegers(rootCaption.OutputStream, new long[] { this.objectNumber });
                ContentStreamWriter.WriteString(rootCaption.OutputStream, "0 obj\n");
                this.Value.WriteTo(rootCaption, this.objectNumber);
                ContentStreamWriter.WriteString(rootCaption.OutputStream, "\nendobj\n");
            }
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public void Write(object saveContext, long objectNumber)
        {
            this.WriteTo(saveContext as SaveContext, objectNumber);
        }
    }
}
