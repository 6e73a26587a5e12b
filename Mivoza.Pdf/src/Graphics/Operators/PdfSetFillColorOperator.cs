/*
 * Holds an array of colour components for a fill colour operator and writes them as numbers before
 * the base.Write output.
 */
using System;
using System.IO;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfSetFillColorOperator : PdfContentStreamOperator
    {
        public PdfSetFillColorOperator() : base(PdfContentStreamOperatorType.SetFillColor)
        {
        }

        /// <summary>
        /// The constructor, unlike the setter, does not reject a null array. The default
        /// constructor also leaves it null.
        /// </summary>
        public PdfSetFillColorOperator(double[] colorComponents)
            : base(PdfContentStreamOperatorType.SetFillColor)
        {
            m_colorComponents = colorComponents;
        }

        public double[] ColorComponents
        {
            get { return m_colorComponents; }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ColorComponents");
                }

                m_colorComponents = value;
            }
        }

        internal override void Write(Stream stream)
        {
            // The array is passed through unchecked, and its length alone decides how many numbers
            // are written.
            ContentStreamWriter.WriteNumbers(stream, m_colorComponents);

            base.Write(stream);
        }

        double[] m_colorComponents;
    }
}
