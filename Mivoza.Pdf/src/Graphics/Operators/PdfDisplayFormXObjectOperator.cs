/*
 * Represents an operator that paints a form XObject by name. Write emits the name, a space and the
 * base.Write output. FormXObject resolves the name on demand by looking it up in the XObject
 * dictionary, which sits inside the Resources dictionary of the current Context's content stream
 * container, and wraps the stream it finds in a PdfFormXObject.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfDisplayFormXObjectOperator : PdfContentStreamOperator
    {
        public PdfDisplayFormXObjectOperator() : base(PdfContentStreamOperatorType.DisplayXObject)
        {
        }

        public PdfDisplayFormXObjectOperator(PdfCosName formXObjectID) : base(PdfContentStreamOperatorType.DisplayXObject)
        {
            m_formXObjectID = formXObjectID;
        }

        public PdfCosName FormXObjectID
        {
            get { return m_formXObjectID; }

            // Changing the name does not clear an already resolved FormXObject, so the two can
            // refer to different objects afterwards.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("FormXObjectID");
                }

                m_formXObjectID = value;
            }
        }

        public PdfFormXObject FormXObject
        {
            // This lookup needs Context to be set. The result is cached only when every step
            // succeeds. If Resources, XObject or the named entry is missing, or the entry is not a
            // stream, the getter returns null and tries again on the next call.
            get
            {
                if (m_pdfFormXObject == null)
                {
                    var resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

                    if (resources != null)
                    {
                        var xObjectDictionary = resources[PdfNames.XObject] as PdfCosDictionary;

                        if (xObjectDictionary != null)
                        {
                            // Only a PdfCosStream entry counts. A name that maps to any other COS
                            // type leaves the property null.
                            var formCosStreamObject = xObjectDictionary[m_formXObjectID] as PdfCosStream;

                            if (formCosStreamObject != null)
                            {
                                m_pdfFormXObject = new PdfFormXObject(formCosStreamObject);
                            }
                        }
                    }
                }

                return m_pdfFormXObject;
            }

            // Assigning an object only replaces the cache. The name that Write emits stays
            // unchanged, and nothing is added to the resources.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("FormXObject");
                }

                m_pdfFormXObject = value;
            }
        }

        internal override void Write(Stream stream)
        {
            // Without a name the whole operator is omitted, including the base.Write output.
            if (m_formXObjectID != null)
            {
                ContentStreamWriter.WriteString(stream, m_formXObjectID.Value);

                stream.WriteByte(PdfSpecialChars.Space);

                base.Write(stream);
            }
        }

        PdfCosName m_formXObjectID;

        PdfFormXObject m_pdfFormXObject;
    }
}
