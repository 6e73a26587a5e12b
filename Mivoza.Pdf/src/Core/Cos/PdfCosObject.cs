namespace Mivoza.Pdf.Core.Cos
{
    public abstract class PdfCosObject
    {
        internal PdfCosObjectType rootCaption;

        public PdfCosObject()
        {
        }

        public PdfCosObjectType Type
        {
            get { return rootCaption; }
        }

        internal virtual void SearchServer(Mivoza.Pdf.Pcl.SelectionTable rootCaption, long generatorHeader)
        {
        }

        internal virtual void JoinQueue()
        {
        }

        /// <summary>
        /// Base implementation returns the object itself; overrides may substitute another object.
        /// </summary>
        internal virtual PdfCosObject ConnectFunction()
        {
            return this;
        }

        /// <summary>
        /// By default no two objects are treated as a logical match.
        /// </summary>
        protected internal virtual bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            return false;
        }
    }
}
