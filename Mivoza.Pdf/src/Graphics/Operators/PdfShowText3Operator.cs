/*
 * Holds one string operand and writes it to a content stream: the operand's bytes go out first,
 * then the base Write runs. With no text set, Write emits nothing at all.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfShowText3Operator : PdfContentStreamOperator
    {
        private PdfCosString text;

        public PdfShowText3Operator()
            : base(PdfContentStreamOperatorType.ShowText3)
        {

        }

        public PdfShowText3Operator(PdfCosString text)
            : base(PdfContentStreamOperatorType.ShowText3)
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
                // When BinaryValue is set it is written as is; only otherwise is Value passed
                // through PdfStringConverter.EncodeText.
                byte[] rawBytes = this.text.BinaryValue != null ? this.text.BinaryValue : PdfStringConverter.EncodeText(this.text.Value);
                this.text.WriteLiteral(stream, rawBytes);
                base.Write(stream);
            }
        }
    }
}
