/*
 * Wraps a single string operand for a content stream: Write puts the operand's bytes before the
 * base Write output, and writes nothing when Text is null.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfShowTextOperator : PdfContentStreamOperator
    {
        private PdfCosString text;

        public PdfShowTextOperator()
            : base(PdfContentStreamOperatorType.ShowText)
        {

        }

        public PdfShowTextOperator(PdfCosString text)
            : base(PdfContentStreamOperatorType.ShowText)
        {
            this.text = text;
        }

        public PdfCosString Text
        {
            get { return this.text; }
            set { this.text = value; }
        }

        internal override void Write(Stream stream)
        {
            if (this.text != null)
            {
                // Uses the stored BinaryValue as is when there is one, and otherwise encodes Value
                // through PdfStringConverter.EncodeText.
                byte[] rawBytes = this.text.BinaryValue != null ? this.text.BinaryValue : PdfStringConverter.EncodeText(this.text.Value);
                this.text.WriteLiteral(stream, rawBytes);
                base.Write(stream);
            }
        }
    }
}
