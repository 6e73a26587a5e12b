/*
 * Stores a single character spacing value and writes it as one number before the base.Write
 * output.
 */
using System.IO;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfSetCharacterSpacingOperator : PdfContentStreamOperator
    {
        public PdfSetCharacterSpacingOperator() : base(PdfContentStreamOperatorType.SetCharacterSpacing)
        {
        }

        /// <summary>
        /// The spacing is stored as given. Negative values are accepted, and the default
        /// constructor leaves it at 0.
        /// </summary>
        public PdfSetCharacterSpacingOperator(double characterSpacing)
            : base(PdfContentStreamOperatorType.SetCharacterSpacing)
        {
            m_characterSpacing = characterSpacing;
        }

        public double CharacterSpacing
        {
            get { return m_characterSpacing; }
            set { m_characterSpacing = value; }
        }

        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, m_characterSpacing);

            base.Write(stream);
        }

        double m_characterSpacing;
    }
}
