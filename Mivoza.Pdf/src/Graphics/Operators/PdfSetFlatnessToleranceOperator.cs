/*
 * Stores a flatness tolerance and writes it as one number before the base.Write output.
 */
using System.IO;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfSetFlatnessToleranceOperator : PdfContentStreamOperator
    {
        public PdfSetFlatnessToleranceOperator() : base(PdfContentStreamOperatorType.SetFlatnessTolerance)
        {
        }

        /// <summary>
        /// The constructor stores the value directly, bypassing the 0 to 100 clamp in the setter.
        /// </summary>
        public PdfSetFlatnessToleranceOperator(double i)
            : base(PdfContentStreamOperatorType.SetFlatnessTolerance)
        {
            m_i = i;
        }

        public double I
        {
            get { return m_i; }

            // Values are pinned to the range 0 to 100. For example, 150 is stored as 100, -5 as 0,
            // and 42 unchanged.
            set { m_i = value < 0 ? 0 : value > 100 ? 100 : value; }
        }

        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, m_i);

            base.Write(stream);
        }

        private double m_i;
    }
}
