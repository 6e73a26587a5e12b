/*
 * Holds an optional array of colour components and an optional pattern name for a fill colour
 * operator. Write emits the components, then the pattern name and a space, then the base.Write
 * output, skipping either part when it is null.
 */
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfSetFillColorNOperator : PdfContentStreamOperator
    {
        public PdfSetFillColorNOperator() : base(PdfContentStreamOperatorType.SetFillColorN)
        {
        }

        /// <summary>
        /// Both arguments may be null. The array is stored without checking its length, and the
        /// properties likewise accept null.
        /// </summary>
        public PdfSetFillColorNOperator(double[] colorComponents, PdfCosName patternID)
            : base(PdfContentStreamOperatorType.SetFillColorN)
        {
            m_colorComponents = colorComponents;
            m_patternID = patternID;
        }

        public double[] ColorComponents
        {
            get { return m_colorComponents; }

            set { m_colorComponents = value; }
        }

        public PdfCosName PatternID
        {
            get { return m_patternID; }

            set { m_patternID = value; }
        }

        internal override void Write(Stream stream)
        {
            // The components come before the pattern name, matching operand order. With only a
            // pattern set, just the name is written.
            if (m_colorComponents != null)
            {
                ContentStreamWriter.WriteNumbers(stream, m_colorComponents);
            }

            if (m_patternID != null)
            {
                ContentStreamWriter.WriteString(stream, m_patternID.Value);
                stream.WriteByte(PdfSpecialChars.Space);
            }

            base.Write(stream);
        }

        double[] m_colorComponents;

        PdfCosName m_patternID;
    }
}
