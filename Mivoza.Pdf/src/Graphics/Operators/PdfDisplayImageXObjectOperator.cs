/*
 * Represents an operator that paints an image XObject by name. Write emits the name, a space and
 * the base.Write output. Image decodes the stored image stream on first access with
 * PdfImageDecoder and caches the result.
 */
using System;
using System.IO;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfDisplayImageXObjectOperator : PdfContentStreamOperator
    {
        public PdfDisplayImageXObjectOperator() : base(PdfContentStreamOperatorType.DisplayXObject)
        {
        }

        /// <summary>
        /// The public path passes a null stream, so only the internal constructor supplies data for
        /// Image to decode.
        /// </summary>
        public PdfDisplayImageXObjectOperator(PdfCosName imageID)
            : this(imageID, null)
        {
        }

        internal PdfDisplayImageXObjectOperator(PdfCosName imageID, PdfCosStream imageObjectStream)
            : base(PdfContentStreamOperatorType.DisplayXObject)
        {
            m_imageID = imageID;
            m_imageObjectStream = imageObjectStream;
        }

        public PdfCosName ImageID
        {
            get { return m_imageID; }

            // Changing the name leaves any decoded Image and the stored stream in place.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ImageID");
                }

                m_imageID = value;
            }
        }

        public PdfVisualImage Image
        {
            // Decoding happens once. Later calls return the cached image, unless the decoder
            // returned null, in which case decoding runs again.
            get
            {
                if (m_image == null)
                {
                    m_image = PdfImageDecoder.Decode(m_imageObjectStream, false);
                }

                return m_image;
            }
        }

        internal override void Write(Stream stream)
        {
            // A null name suppresses the operator entirely, including the base.Write output.
            if (m_imageID != null)
            {
                ContentStreamWriter.WriteString(stream, m_imageID.Value);
                stream.WriteByte(PdfSpecialChars.Space);

                base.Write(stream);
            }
        }

        PdfCosName m_imageID;

        PdfVisualImage m_image;

        PdfCosStream m_imageObjectStream;
    }
}
