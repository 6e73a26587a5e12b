/*
 * Holds four CMYK fill components and writes them as numbers before the base.Write output. Every
 * component is clamped to the range 0 to 1.
 */
using System.IO;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfSetCmykFillOperator : PdfContentStreamOperator
    {
        public PdfSetCmykFillOperator() : base(PdfContentStreamOperatorType.SetCmykFill)
        {
        }

        /// <summary>
        /// The constructor assigns through the properties, so its arguments are clamped as well.
        /// The default constructor leaves all four components at 0.
        /// </summary>
        public PdfSetCmykFillOperator(double c, double m, double y, double k)
            : base(PdfContentStreamOperatorType.SetCmykFill)
        {
            C = c;
            M = m;
            Y = y;
            K = k;
        }

        public double C
        {
            get { return m_C; }

            // Out-of-range values are pinned to the nearest bound: 1.2 becomes 1 and -0.3 becomes
            // 0, while 0.4 is kept.
            set { m_C = value < 0 ? 0 : value > 1 ? 1 : value; }
        }

        public double M
        {
            get { return m_M; }

            set { m_M = value < 0 ? 0 : value > 1 ? 1 : value; }
        }

        public double Y
        {
            get { return m_Y; }

            set { m_Y = value < 0 ? 0 : value > 1 ? 1 : value; }
        }

        public double K
        {
            get { return m_K; }

            set { m_K = value < 0 ? 0 : value > 1 ? 1 : value; }
        }

        internal override void Write(Stream stream)
        {
            // Components are written in C M Y K order, the order in which the operands are
            // expected.
            ContentStreamWriter.WriteNumbers(stream, m_C, m_M, m_Y, m_K);

            base.Write(stream);
        }

        double m_C;

        double m_M;

        double m_Y;

        double m_K;
    }
}
