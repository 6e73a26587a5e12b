/*
 * Wraps any COS value so that it can be written as a numbered indirect object. AssignObjectNumber
 * takes the next number from a running counter. WriteTo then records the output offset and writes
 * the wrapped value between an obj header and endobj. Separate fields track the SaveId for each
 * step, so each step runs once per pass. Unlike the dictionary container, this class has no
 * incremental-save path: it always takes a new number and is written whenever its SaveId guard
 * allows.
 */
using System.ComponentModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    internal class IndirectObject : PdfCosObject, Mivoza.Pdf.Pcl.IIndirectObject
    {
        /// <summary>
        /// Set only by the constructor; no setter replaces it.
        /// </summary>
        private PdfCosObject value;
        private long objectNumber;
        private long generationNumber;
        /// <summary>
        /// These hold the last SaveId for which numbering and writing ran; numbering and writing
        /// are tracked independently.
        /// </summary>
        protected int numberedSaveId = 0;
        protected int writtenSaveId = 0;

        internal IndirectObject(PdfCosObject cosObject)
        {
            this.objectType = PdfCosObjectType.CosContainer;
            value = cosObject;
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
        internal long AssignObjectNumber(SaveContext saveContext, long nextNumber)
        {
            if (saveContext.SaveId != numberedSaveId)
            {
                numberedSaveId = saveContext.SaveId;
                objectNumber = nextNumber;
                nextNumber += 1;
            }
            return nextNumber;
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public long AssignObjectNumber(object saveContext, long objectNumber)
        {
            return this.AssignObjectNumber(saveContext as SaveContext, objectNumber);
        }

        /// <summary>
        /// parentObjectNumber is not used; the wrapped value is written with this object's own
        /// number.
        /// </summary>
        internal override void WriteTo(SaveContext saveContext, long parentObjectNumber)
        {
            if (saveContext.SaveId != writtenSaveId)
            {
                writtenSaveId = saveContext.SaveId;
                // The position is recorded before the header, so ObjectOffsets points at the start
                // of "N 0 obj".
                saveContext.ObjectOffsets[this.objectNumber] = saveContext.OutputStream.Position;
                ContentStreamWriter.WriteIntegers(saveContext.OutputStream, new long[] { this.objectNumber });
                ContentStreamWriter.WriteString(saveContext.OutputStream, "0 obj\n");
                this.Value.WriteTo(saveContext, this.objectNumber);
                ContentStreamWriter.WriteString(saveContext.OutputStream, "\nendobj\n");
            }
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public void Write(object saveContext, long objectNumber)
        {
            // Casts with as, so an argument that is not a SaveContext arrives as null.
            this.WriteTo(saveContext as SaveContext, objectNumber);
        }
    }
}
