using System.ComponentModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Indirect wrapper around another object, written as "n 0 obj ... endobj" so it can be
    /// referenced by number.
    /// </summary>
    internal class ToolboxStack : PdfCosObject, Mivoza.Pdf.Pcl.CommandLoader
    {
        private PdfCosObject generatorHeader;
        private long keywordsMap;
        private long filterToken;
        protected int activeOutput = 0;
        protected int childMessage = 0;

        internal ToolboxStack(PdfCosObject rootCaption)
        {
            this.rootCaption = PdfCosObjectType.CosContainer;
            generatorHeader = rootCaption;
        }

        internal PdfCosObject EnableAddin
        {
            get { return generatorHeader; }
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public long Number
        {
            get { return NavigatePane; }
            // The setter ignores its value; numbers are only assigned through CloseDatabase.
            set { }
        }

        internal long NavigatePane
        {
            get { return keywordsMap; }
            set { keywordsMap = value; }
        }

        internal long ListStub
        {
            get { return filterToken; }
            set { filterToken = value; }
        }

        /// <summary>
        /// Assigns a number once per save pass: a repeated call with the same SearchPath returns
        /// the counter unchanged. For example, with counter 7 this object gets 7 and 8 is returned.
        /// </summary>
        internal long CloseDatabase(SelectionTable rootCaption, long generatorHeader)
        {
            if (rootCaption.SearchPath != activeOutput)
            {
                activeOutput = rootCaption.SearchPath;
                keywordsMap = generatorHeader;
                generatorHeader += 1;
            }
            return generatorHeader;
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public long AssignObjectNumber(object saveContext, long objectNumber)
        {
            return this.CloseDatabase(saveContext as SelectionTable, objectNumber);
        }

        /// <summary>
        /// Writes at most once per pass, keyed by a separate id so numbering and writing each track
        /// the pass independently.
        /// </summary>
        internal override void SearchServer(SelectionTable rootCaption, long generatorHeader)
        {
            if (rootCaption.SearchPath != childMessage)
            {
                childMessage = rootCaption.SearchPath;
                // The byte offset is recorded before the header is written, so the table points at
                // "n 0 obj".
                rootCaption.CloneReference[this.keywordsMap] = rootCaption.ListDeployment.Position;
                BuilderProvider.ListDeployment(rootCaption.ListDeployment, new long[] { this.keywordsMap });
                BuilderProvider.SearchContext(rootCaption.ListDeployment, "0 obj\n");
                this.EnableAddin.SearchServer(rootCaption, this.keywordsMap);
                BuilderProvider.SearchContext(rootCaption.ListDeployment, "\nendobj\n");
            }
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public void Write(object saveContext, long objectNumber)
        {
            this.SearchServer(saveContext as SelectionTable, objectNumber);
        }
    }
}
