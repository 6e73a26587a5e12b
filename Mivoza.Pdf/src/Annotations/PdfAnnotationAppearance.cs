/*
 * Appearance stream for an annotation, built as a form XObject either from a width and height or
 * around an existing COS stream; CurrentRotation rewrites the form's Matrix so its BBox shows
 * turned by a multiple of 90 degrees.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Appearance of annotation. 
    /// </summary>
    public class PdfAnnotationAppearance : PdfFormXObject
    {

        /// <summary>
        /// Initialize a new instance of PdfAnnotationAppearance class.
        /// </summary>
        /// <param name="width">The width of the appearance.</param>
        /// <param name="height">The height of the appearance.</param>
        public PdfAnnotationAppearance(double width, double height) :
            base(width, height)
        {
        }

        internal PdfAnnotationAppearance(PdfCosStream rootStream)
            : base(rootStream)
        {
        }

        /// <summary>
        /// The getter reports 0 whatever was set. The setter reads BBox as [llx lly urx ury] and
        /// writes a Matrix that turns the box and shifts it back to the origin.
        /// </summary>
        internal virtual int CurrentRotation
        {
            get
            {
                return 0;
            }
            set
            {
                double[] bboxArray = (ContentStreamContainer[PdfNames.BBox] as PdfCosArray).ToDoubleArray();
                double[] matrixArray = null;
                switch (value)
                {
                    case 0:
                        matrixArray = new double[] { 1, 0, 0, 1, -bboxArray[0], -bboxArray[1] };
                        break;
                    case 90:
                    case -270:
                        // For 90 with BBox [0 0 100 50], (x, y) maps to (50 − y, x), so the corner
                        // (100, 50) lands at (0, 100) and the box fills 50 by 100 from the origin.
                        matrixArray = new double[] { 0, 1, -1, 0, bboxArray[3], -bboxArray[0] };
                        break;
                    case 180:
                    case -180:
                        matrixArray = new double[] {-1, 0, 0, -1, bboxArray[2], bboxArray[3] };
                        break;
                    case 270:
                    case -90:
                        matrixArray = new double[] { 0, -1, 1, 0, -bboxArray[1], bboxArray[2] };
                        break;
                    default:
                        break;
                }
                ContentStreamContainer[PdfNames.Matrix] = new PdfCosArray(matrixArray);
            }
        }
    }
}
