/*
 * Holds the single tag operand of a begin-marked-content operator. Write emits the tag name and a
 * space, then hands over to base.Write for the rest of the operator.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfBeginMarkedContentOperator : PdfContentStreamOperator
    {
        public PdfBeginMarkedContentOperator() : base(PdfContentStreamOperatorType.BeginMarkedContent)
        {
        }

        public PdfBeginMarkedContentOperator(PdfCosName tag) : base(PdfContentStreamOperatorType.BeginMarkedContent)
        {
            m_tag = tag;
        }

        public PdfCosName Tag
        {
            get { return m_tag; }

            // Null is refused here, yet both constructors can leave the tag null, so Write must
            // still cope with a missing tag.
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
            // With no tag, only the output of base.Write reaches the stream.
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
