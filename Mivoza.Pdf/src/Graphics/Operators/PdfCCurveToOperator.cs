/*
 * Stores the six coordinates of a curve operator and writes them as numbers, ahead of whatever
 * base.Write emits for the operator itself.
 */
using System.IO;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfCCurveToOperator : PdfContentStreamOperator
    {
        public PdfCCurveToOperator()
            : base(PdfContentStreamOperatorType.CCurveTo)
        {
        }

        /// <summary>
        /// The values are stored as given, with no range checks. The default constructor leaves all
        /// six at 0.
        /// </summary>
        public PdfCCurveToOperator(double x1, double y1, double x2, double y2, double x3, double y3)
            : base(PdfContentStreamOperatorType.CCurveTo)
        {
            m_x1 = x1;
            m_y1 = y1;
            m_x2 = x2;
            m_y2 = y2;
            m_x3 = x3;
            m_y3 = y3;
        }

        public double X1
        {
            get { return m_x1; }
            set { m_x1 = value; }
        }

        public double Y1
        {
            get { return m_y1; }
            set { m_y1 = value; }
        }

        public double X2
        {
            get { return m_x2; }
            set { m_x2 = value; }
        }

        public double Y2
        {
            get { return m_y2; }
            set { m_y2 = value; }
        }

        public double X3
        {
            get { return m_x3; }
            set { m_x3 = value; }
        }

        public double Y3
        {
            get { return m_y3; }
            set { m_y3 = value; }
        }

        /// <summary>
        /// All six coordinates are written in one call so that they appear in this fixed order.
        /// </summary>
        internal override void Write(Stream stream)
        {
            // The order x1 y1 x2 y2 x3 y3 is the operand order, so swapping arguments here would
            // move points of the curve.
            ContentStreamWriter.WriteNumbers(stream, m_x1, m_y1, m_x2, m_y2, m_x3, m_y3);

            base.Write(stream);
        }

        double m_x1;

        double m_y1;

        double m_x2;

        double m_y2;

        double m_x3;

        double m_y3;
    }
}
