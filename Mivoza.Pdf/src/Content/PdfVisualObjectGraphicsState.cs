/*
 * Holds the graphics state recorded for a visual object: fill and stroke alpha, a clipping path
 * and an ExtGState resource name. Code outside the assembly can only read these values, because
 * the constructor and every setter are internal.
 */
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Content
{
    public class PdfVisualObjectGraphicsState
    {
        private double fillAlpha;
        private double strokeAlpha;
        private PdfPathVisualObject clippingPath;
        private string extGStateName;

        internal PdfVisualObjectGraphicsState()
        {
        }

        public double FillAlpha
        {
            get { return fillAlpha; }
            internal set { fillAlpha = value; }
        }

        public double StrokeAlpha
        {
            get { return strokeAlpha; }
            internal set { strokeAlpha = value; }
        }

        public PdfPathVisualObject ClippingPath
        {
            get { return clippingPath; }
            internal set { clippingPath = value; }
        }

        /// <summary>
        /// Both accessors of this property are internal, unlike the other three properties, so code
        /// outside the assembly cannot see the name at all.
        /// </summary>
        internal string ExtGStateName
        {
            get { return extGStateName; }
            set { extGStateName = value; }
        }
    }
}
