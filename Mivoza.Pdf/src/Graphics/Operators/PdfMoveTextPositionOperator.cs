/*
 * Stores the tx and ty offsets of a text-position operator and writes them as two numbers before
 * the base.Write output.
 */
using System.IO;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfMoveTextPositionOperator : PdfContentStreamOperator
    {
        public PdfMoveTextPositionOperator() : base(PdfContentStreamOperatorType.MoveTextPosition)
        {
        }

        /// <summary>
        /// Both offsets are kept as given. The default constructor leaves them at 0, 0.
        /// </summary>
        public PdfMoveTextPositionOperator(double tx, double ty)
            : base(PdfContentStreamOperatorType.MoveTextPosition)
        {
            m_tx = tx;
            m_ty = ty;
        }

        public double TX
        {
            get { return m_tx; }
            set { m_tx = value; }
        }

        public double TY
        {
            get { return m_ty; }
            set { m_ty = value; }
        }

        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, m_tx, m_ty);

            base.Write(stream);
        }

        double m_tx;

        double m_ty;
    }
}
