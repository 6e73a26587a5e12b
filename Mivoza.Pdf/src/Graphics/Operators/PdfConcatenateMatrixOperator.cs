/*
 * Stores the six entries of a transformation matrix and writes them as numbers ahead of the
 * operator output from base.Write.
 */
using System.IO;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfConcatenateMatrixOperator : PdfContentStreamOperator
    {
        public PdfConcatenateMatrixOperator()
            : base(PdfContentStreamOperatorType.ConcatenateMatrix)
        {
        }

        /// <summary>
        /// The entries are kept as given. For example, 1, 0, 0, 1, 0, 0 is the identity, and 1, 0,
        /// 0, 1, 50, 20 only shifts by 50 along x and 20 along y.
        /// </summary>
        public PdfConcatenateMatrixOperator(double m11, double m12, double m21, double m22, double dx, double dy)
            : base(PdfContentStreamOperatorType.ConcatenateMatrix)
        {
            m_m11 = m11;
            m_m12 = m12;
            m_m21 = m21;
            m_m22 = m22;
            m_dx = dx;
            m_dy = dy;
        }

        public double M11
        {
            get { return m_m11; }
            set { m_m11 = value; }
        }

        public double M12
        {
            get { return m_m12; }
            set { m_m12 = value; }
        }

        public double M21
        {
            get { return m_m21; }
            set { m_m21 = value; }
        }

        public double M22
        {
            get { return m_m22; }
            set { m_m22 = value; }
        }

        public double DX
        {
            get { return m_dx; }
            set { m_dx = value; }
        }

        public double DY
        {
            get { return m_dy; }
            set { m_dy = value; }
        }

        /// <summary>
        /// No entries are validated, so any double, including zero scale factors, is written as it
        /// stands.
        /// </summary>
        internal override void Write(Stream stream)
        {
            // Operand order m11 m12 m21 m22 dx dy must be kept: the translation pair comes last.
            ContentStreamWriter.WriteNumbers(stream, m_m11, m_m12, m_m21, m_m22, m_dx, m_dy);

            base.Write(stream);
        }

        double m_m11;

        double m_m12;

        double m_m21;

        double m_m22;

        double m_dx;

        double m_dy;
    }
}
