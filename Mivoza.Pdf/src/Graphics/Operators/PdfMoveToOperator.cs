/*
 * Stores the x and y operands of a move operator and writes them as two numbers before the
 * base.Write output.
 */
using System.IO;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfMoveToOperator : PdfContentStreamOperator
    {
        public PdfMoveToOperator() : base(PdfContentStreamOperatorType.MoveTo)
        {
        }

        public PdfMoveToOperator(double x, double y) : base(PdfContentStreamOperatorType.MoveTo)
        {
            m_x = x;
            m_y = y;
        }

        public double X
        {
            get { return m_x; }
            set { m_x = value; }
        }

        public double Y
        {
            get { return m_y; }
            set { m_y = value; }
        }

        internal override void Write(Stream stream)
        {
            // The order is x then y, and any double is accepted.
            ContentStreamWriter.WriteNumbers(stream, m_x, m_y);

            base.Write(stream);
        }

        double m_x;

        double m_y;
    }
}
