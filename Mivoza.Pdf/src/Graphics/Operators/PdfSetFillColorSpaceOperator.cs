/*
 * Writes a fill colour space operator by resource name. Write emits the name, a space and the
 * base.Write output. When a different colour space object was assigned through the ColorSpace
 * setter and a Context is available, Write also registers that object under the name in the
 * ColorSpace dictionary of the container's Resources, creating either dictionary when missing.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System.IO;
using Mivoza.Pdf.Pcl;


namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfSetFillColorSpaceOperator : PdfContentStreamOperator
    {
        public PdfSetFillColorSpaceOperator() : base(PdfContentStreamOperatorType.SetFillColorSpace)
        {
        }

        public PdfSetFillColorSpaceOperator(PdfCosName colorSpaceID)
            : base(PdfContentStreamOperatorType.SetFillColorSpace)
        {
            m_colorSpaceID = colorSpaceID;
        }

        /// <summary>
        /// This constructor assigns the field directly, so the changed flag stays false and Write
        /// will not register this colour space in the resources.
        /// </summary>
        internal PdfSetFillColorSpaceOperator(PdfCosName colorSpaceID, PdfColorSpace colorSpace) : this(colorSpaceID)
        {
            m_colorSpace = colorSpace;
        }

        public PdfCosName ColorSpaceID
        {
            get { return m_colorSpaceID; }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ColorSpaceID");
                }

                m_colorSpaceID = value;
            }
        }

        public PdfColorSpace ColorSpace
        {
            get { return m_colorSpace; }
            // The flag reflects only the latest assignment. Setting B over A sets it to true, but
            // setting B again immediately afterwards resets it to false.
            set
            {
                m_colorSpaceChanged = value != m_colorSpace;
                m_colorSpace = value;
            }
        }

        internal override void Write(Stream stream)
        {
            // Without a name nothing is written, and no resources are touched.
            if (m_colorSpaceID != null)
            {
                ContentStreamWriter.WriteString(stream, m_colorSpaceID.Value);
                stream.WriteByte(PdfSpecialChars.Space);

                base.Write(stream);

                // Registration needs a changed, non-null colour space and a Context. The flag is
                // not cleared afterwards, so each later Write registers the entry again.
                if (m_colorSpaceChanged && m_colorSpace != null && Context != null)
                {
                    var resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

                    if (resources == null)
                    {
                        resources = new PdfCosDictionary();
                        Context.ContentStreamContainer[PdfNames.Resources] = resources;
                    }

                    var csDictionary = resources[PdfNames.ColorSpace] as PdfCosDictionary;

                    if (csDictionary == null)
                    {
                        csDictionary = new PdfCosDictionary();
                        resources[PdfNames.ColorSpace] = csDictionary;
                    }

                    // Any existing entry with the same name is overwritten by the new colour space
                    // object.
                    csDictionary[m_colorSpaceID] = m_colorSpace.ColorSpaceObject;
                }
            }
        }

        PdfCosName m_colorSpaceID;

        bool m_colorSpaceChanged;

        PdfColorSpace m_colorSpace;
    }
}
