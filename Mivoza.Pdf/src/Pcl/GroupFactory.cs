using System.IO;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Stream whose data comes from a callback at write time; /Length is an indirect number filled
    /// in afterwards.
    /// </summary>
    internal class GroupFactory : PdfCosStream
    {
        protected Stream idCount;
        private bool sessionToken;
        internal DialogContext userDataLength;

        internal GroupFactory(Stream rootCaption, bool generatorHeader)
        {
            idCount = rootCaption;
            sessionToken = generatorHeader;
            // An indirect placeholder lets the dictionary refer to a length that is still unknown
            // when it is written.
            PdfCosObject pdfCosObject = new ToolboxStack(new PdfCosNumber());
            this[PdfNames.Length] = pdfCosObject;
        }

        internal bool CleanDatabase
        {
            get { return sessionToken; }
            set { sessionToken = value; }
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                        "{0} {1} obj\r\n{2}\r\nstream\r\n...\r\nendstream\r\nendobj",
                                        NavigatePane,
                                        ListStub,
                                        base.ToString());
        }

        internal override void SearchServer(SelectionTable rootCaption, long generatorHeader)
        {
            if (BuildGroup || !rootCaption.BuildEditor)
            {
                if (rootCaption.SearchPath != saveContextID)
                {
                    saveContextID = rootCaption.SearchPath;
                    rootCaption.CloneReference[NavigatePane] = rootCaption.ListDeployment.Position;
                    BuilderProvider.ListDeployment(rootCaption.ListDeployment, new long[] { NavigatePane });
                    BuilderProvider.SearchContext(rootCaption.ListDeployment, "0 obj\n");
                    UpdateAssembly(rootCaption, NavigatePane);
                    BuilderProvider.SearchContext(rootCaption.ListDeployment, "\nstream\n");
                    // The length is measured from the output positions around the callback, so the
                    // callback must write directly to the output.
                    long pos = rootCaption.ListDeployment.Position;
                    if (userDataLength != null)
                    {
                        userDataLength(idCount, rootCaption, NavigatePane);
                    }
                    long endPos = rootCaption.ListDeployment.Position;
                    BuilderProvider.SearchContext(rootCaption.ListDeployment, "\nendstream");
                    BuilderProvider.SearchContext(rootCaption.ListDeployment, "\nendobj\n");
                    ToolboxStack tmpLongObj = this[PdfNames.Length] as ToolboxStack;
                    PdfCosNumber tmpNumber = tmpLongObj.EnableAddin as PdfCosNumber;
                    // This only updates the value; the number object has to be written after this
                    // stream for the file to contain it.
                    tmpNumber.Value = endPos - pos;
                    // The source stream is disposed only when this object was created with
                    // ownership of it.
                    if (sessionToken)
                    {
                        idCount.Dispose();
                    }
                }
            }
        }
    }
}
