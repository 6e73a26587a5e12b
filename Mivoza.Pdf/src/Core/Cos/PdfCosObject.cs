/*
 * Serves as the base of every COS value: it carries the objectType tag that Type returns and
 * supplies do-nothing defaults for writing, releasing and logical matching, while Clone returns
 * the same instance unless a subclass overrides it.
 */
namespace Mivoza.Pdf.Core.Cos
{
    public abstract class PdfCosObject
    {
        internal PdfCosObjectType objectType;

        public PdfCosObject()
        {
        }

        public PdfCosObjectType Type
        {
            get { return objectType; }
        }

        internal virtual void WriteTo(Mivoza.Pdf.Pcl.SaveContext saveContext, long objectNumber)
        {
        }

        internal virtual void Release()
        {
        }

        internal virtual PdfCosObject Clone()
        {
            return this;
        }

        protected internal virtual bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            return false;
        }
    }
}
