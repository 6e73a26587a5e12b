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

        internal CallbackCosStream(Stream rootCaption, bool generatorHeader)
        {
            sourceStream = rootCaption;
            disposeSource = generatorHeader;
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

        internal override void WriteTo(SaveContext rootCaption, long generatorHeader)
        {
            if (IsModified || !rootCaption.IsIncremental)
            {
                if (rootCaption.SaveId != saveContextID)
                {
                    saveContextID = rootCaption.SaveId;
                    rootCaption.ObjectOffsets[ObjectNumber] = rootCaption.OutputStream.Position;
                    ContentStreamWriter.WriteIntegers(rootCaption.OutputStream, new long[] { ObjectNumber });
                    ContentStreamWriter.WriteString(rootCaption.OutputStream, "0 obj\n");
                    WriteDictionary(rootCaption, ObjectNumber);
                    ContentStreamWriter.WriteString(rootCaption.OutputStream, "\nstream\n");
                    // The length is measured from the output positions around the callback, so the
                    // callback must write directly to the output.
                    long pos = rootCaption.OutputStream.Position;
                    if (writeCallback != null)
                    {
                        writeCallback(sourceStream, rootCaption, ObjectNumber);
                    }
                    long endPos = rootCaption.OutputStream.Position;
                    ContentStreamWriter.WriteString(rootCaption.OutputStream, "\nendstream");
                    ContentStreamWriter.WriteString(rootCaption.OutputStream, "\nendobj\n");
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
