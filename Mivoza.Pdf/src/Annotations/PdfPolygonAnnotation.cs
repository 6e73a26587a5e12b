/*
 * Builds polygon annotations on top of the polyline annotation, reusing its vertex, color and
 * appearance logic and changing only the subtype and annotation type, so the generated path is
 * closed.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
namespace Mivoza.Pdf.Annotations
{
public class PdfPolygonAnnotation : PdfPolylineAnnotation
{
        /// <summary>
        /// The implicit base constructor runs first and writes a polyline subtype and appearance;
        /// the lines below overwrite both with polygon values.
        /// </summary>
        public PdfPolygonAnnotation()
            {
                AnnotationDictionary[PdfNames.Subtype] = PdfNames.Polygon;
             
          AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
                 AnnotationDictionary[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });  // default color red.
                 annotationType = PdfAnnotationType.Polygon;
                 GenerateAppearance();
            }

    internal PdfPolygonAnnotation(PdfCosDictionary dictionary)
           : base(dictionary)
    {
        annotationType = PdfAnnotationType.Polygon;
    }
}
    
}
