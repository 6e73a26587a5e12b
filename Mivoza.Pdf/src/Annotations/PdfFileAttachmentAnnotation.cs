using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// File attachment annotation (/FileAttachment): an icon placed at a location.
    /// </summary>
    public class PdfFileAttachmentAnnotation : PdfMarkupAnnotation
    {
        internal PdfFileAttachmentAnnotation(PdfCosDictionary annotationDictionary) :
            base(annotationDictionary)
        {
            annotationType = PdfAnnotationType.FileAttachment;
        }

        /// <summary>
        /// Left-top corner of the annotation; the icon is 20 by 20 points.
        /// </summary>
        public PdfPoint Location
        {
            get
            {
                PdfVisualRectangle rect = VisualRectangle;
                return rect != null ? new PdfPoint(rect.Left, rect.Top) : null;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Location");
                }
                VisualRectangle = new PdfVisualRectangle(value.X, value.Y, 20, 20);
            }
        }
    }
}
