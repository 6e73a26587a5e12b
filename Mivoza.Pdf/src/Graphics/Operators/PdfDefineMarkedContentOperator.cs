/*
 * Holds the single tag operand of a marked-content point operator. Write emits the tag name and a
 * space, then defers to base.Write.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfDefineMarkedContentOperator : PdfContentStreamOperator
    {
        public PdfDefineMarkedContentOperator() : base(PdfContentStreamOperatorType.DefineMarkedContent)
        {
        }

        public PdfDefineMarkedContentOperator(PdfCosName tag) : base(PdfContentStreamOperatorType.DefineMarkedContent)
        {
            m_tag = tag;
        }

        public PdfCosName Tag
        {
            get { return m_tag; }

            // Null is refused here, though either constructor can still leave the tag null.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Tag");
                }

                m_tag = value;
            }
        }

        internal override void Write(Stream stream)
        {
            // A missing tag is simply skipped, so only the output of base.Write reaches the
            // stream.
            if (m_tag != null)
            {
                ContentStreamWriter.WriteString(stream, m_tag.Value);
                stream.WriteByte(PdfSpecialChars.Space);
            }

            base.Write(stream);
        }

        private PdfCosName m_tag;
    }
}
