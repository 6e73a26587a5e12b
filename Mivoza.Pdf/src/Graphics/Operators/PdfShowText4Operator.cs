/*
 * Holds a string operand plus word and character spacing numbers, and writes them to a content
 * stream ahead of the base Write. The parameterless constructor leaves both spacing values at
 * zero, and nothing is written while Text is null.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfShowText4Operator : PdfContentStreamOperator
    {
        private PdfCosString text;

        private double wordSpacing;

        private double characterSpacing;

        public PdfShowText4Operator()
            : base(PdfContentStreamOperatorType.ShowText4)
        {

        }

        public PdfShowText4Operator(PdfCosString text, double wordSpacing, double characterSpacing)
            : base(PdfContentStreamOperatorType.ShowText4)
        {
            this.text = text;
            this.wordSpacing = wordSpacing;
            this.characterSpacing = characterSpacing;
        }

        public PdfCosString Text
        {
            get { return this.text; }
            set { this.text = value; }
        }

        public double WordSpacing
        {
            get { return this.wordSpacing; }
            set { this.wordSpacing = value; }
        }

        public double CharacterSpacing
        {
            get { return this.characterSpacing; }
            set { this.characterSpacing = value; }
        }

        internal override void Write(Stream stream)
        {
            if (this.text != null)
            {
                // The order is word spacing, then character spacing, then the string. A null Text
                // skips the numbers too, so no operands are written without their string.
                ContentStreamWriter.WriteNumbers(stream, this.wordSpacing, this.characterSpacing);
                // BinaryValue, when present, is written unchanged; otherwise Value is encoded.
                byte[] rawBytes = this.text.BinaryValue != null ? this.text.BinaryValue : PdfStringConverter.EncodeText(this.text.Value);
                this.text.WriteLiteral(stream, rawBytes);
                base.Write(stream);
            }
        }
    }
}
