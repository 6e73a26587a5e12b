/*
 * Holds the tag and property operand of a marked-content point operator that carries a property
 * list. Write emits the tag, then the properties serialized as a COS object, each followed by a
 * space, and finally calls base.Write. The setter limits Properties to a name or a dictionary,
 * while the constructor stores any object it is given.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfDefineMarkedContentPropertyListOperator : PdfContentStreamOperator
    {
        public PdfDefineMarkedContentPropertyListOperator()
            : base(PdfContentStreamOperatorType.DefineMarkedContentPropertyList)
        {
        }

        /// <summary>
        /// The arguments bypass the setter checks, so null values or a properties object of another
        /// COS type can be stored this way.
        /// </summary>
        public PdfDefineMarkedContentPropertyListOperator(PdfCosName tag, PdfCosObject properties) :
            base(PdfContentStreamOperatorType.DefineMarkedContentPropertyList)
        {
            m_tag = tag;
            m_properties = properties;
        }

        public PdfCosName Tag
        {
            get { return m_tag; }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Tag");
                }

                m_tag = value;
            }
        }

        public PdfCosObject Properties
        {
            get { return m_properties; }

            // Only a COS name or a COS dictionary is accepted. Anything else throws
            // ArgumentOutOfRangeException, and null throws ArgumentNullException.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Properties");
                }

                if (value.Type != PdfCosObjectType.Name && value.Type != PdfCosObjectType.Dictionary)
                {
                    throw new ArgumentOutOfRangeException("Properties", "Properties must be either a COS name or a COS dictionary.");
                }

                m_properties = value;
            }
        }

        internal override void Write(Stream stream)
        {
            // The tag is written before the properties to keep operand order. Each one is skipped
            // when null.
            if (m_tag != null)
            {
                ContentStreamWriter.WriteString(stream, m_tag.Value);
                stream.WriteByte(PdfSpecialChars.Space);
            }

            if (m_properties != null)
            {
                // A new SaveContext over the output stream lets WriteTo serialize the name or
                // dictionary directly into the content.
                var cosWriter = new SaveContext(0, stream, new NullSecurityHandler(), false);

                m_properties.WriteTo(cosWriter, 0);

                stream.WriteByte(PdfSpecialChars.Space);
            }

            base.Write(stream);
        }

        PdfCosName m_tag;

        PdfCosObject m_properties;
    }
}
