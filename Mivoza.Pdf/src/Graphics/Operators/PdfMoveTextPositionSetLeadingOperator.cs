/*
 * Stores two offsets, with no range check, and writes them as number operands ahead of the keyword
 * that the base class writes.
 */
using System.IO;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <summary>
    /// Moves the text position by (TX, TY) and also sets the text leading to the negative of TY.
    /// </summary>
    public class PdfMoveTextPositionSetLeadingOperator : PdfContentStreamOperator
    {
        /// <summary>
        /// Both offsets stay at 0 until they are set.
        /// </summary>
        public PdfMoveTextPositionSetLeadingOperator()
            : base(PdfContentStreamOperatorType.MoveTextPositionSetLeading)
        {
        }

        public PdfMoveTextPositionSetLeadingOperator(double tx, double ty)
            : base(PdfContentStreamOperatorType.MoveTextPositionSetLeading)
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
            // TX comes before TY, and base.Write appends the keyword after them, so this call must
            // run first.
            ContentStreamWriter.WriteNumbers(stream, m_tx, m_ty);

            base.Write(stream);
        }

        double m_tx;

        double m_ty;
    }
}
