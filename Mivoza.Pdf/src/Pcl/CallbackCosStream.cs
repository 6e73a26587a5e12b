using System.IO;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Stream whose data comes from a callback at write time; /Length is an indirect number filled
    /// in afterwards.
    /// </summary>
    internal class CallbackCosStream : PdfCosStream
    {
        protected Stream sourceStream;
        private bool disposeSource;
        internal StreamWriteCallback writeCallback;

        internal CallbackCosStream(Stream stream, bool disposeStream)
        {
            sourceStream = stream;
            disposeSource = disposeStream;
            // An indirect placeholder lets the dictionary refer to a length that is still unknown
            // when it is written.
            PdfCosObject pdfCosObject = new IndirectObject(new PdfCosNumber());
            this[PdfNames.Length] = pdfCosObject;
        }

        internal bool DisposeSource
        {
            get { return disposeSource; }
            set { disposeSource = value; }
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                        "{0} {1} obj\r\n{2}\r\nstream\r\n...\r\nendstream\r\nendobj",
                                        ObjectNumber,
                                        GenerationNumber,
                                        base.ToString());
        }

        internal override void WriteTo(SaveContext saveContext, long parentObjectNumber)
        {
            if (IsModified || !saveContext.IsIncremental)
            {
                if (saveContext.SaveId != saveContextID)
                {
                    saveContextID = saveContext.SaveId;
                    saveContext.ObjectOffsets[ObjectNumber] = saveContext.OutputStream.Position;
                    ContentStreamWriter.WriteIntegers(saveContext.OutputStream, new long[] { ObjectNumber });
                    ContentStreamWriter.WriteString(saveContext.OutputStream, "0 obj\n");
                    WriteDictionary(saveContext, ObjectNumber);
                    ContentStreamWriter.WriteString(saveContext.OutputStream, "\nstream\n");
                    // The length is measured from the output positions around the callback, so the
                    // callback must write directly to the output.
                    long pos = saveContext.OutputStream.Position;
                    if (writeCallback != null)
                    {
                        writeCallback(sourceStream, saveContext, ObjectNumber);
                    }
                    long endPos = saveContext.OutputStream.Position;
                    ContentStreamWriter.WriteString(saveContext.OutputStream, "\nendstream");
                    ContentStreamWriter.WriteString(saveContext.OutputStream, "\nendobj\n");
                    IndirectObject tmpLongObj = this[PdfNames.Length] as IndirectObject;
                    PdfCosNumber tmpNumber = tmpLongObj.Value as PdfCosNumber;
                    // This only updates the value; the number object has to be written after this
                    // stream for the file to contain it.
                    tmpNumber.Value = endPos - pos;
                    // The source stream is disposed only when this object was created with
                    // ownership of it.
                    if (disposeSource)
                    {
                        sourceStream.Dispose();
                    }
                }
            }
        }
    }
}
