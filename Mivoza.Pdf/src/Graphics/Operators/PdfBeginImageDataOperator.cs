/*
 * Serializes an inline image into the content stream as the BI keyword, one key and value line per
 * image dictionary entry, the ID keyword, the raw image bytes and finally EI. The dictionary and
 * bytes come from the constructor or the properties. Write does not call base.Write; it writes
 * every keyword itself. When no dictionary is set, Write emits nothing at all.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfBeginImageDataOperator : PdfContentStreamOperator
    {
        public PdfBeginImageDataOperator() : base(PdfContentStreamOperatorType.BeginImageData)
        {
        }

        public PdfBeginImageDataOperator(PdfCosDictionary imageDictionary, byte[] imageData)
            : base(PdfContentStreamOperatorType.BeginImageData)
        {
            m_imageDictionary = imageDictionary;
            m_imageData = imageData;
        }

        public PdfCosDictionary ImageDictionary
        {
            get { return m_imageDictionary; }

            // Null is rejected here, but the parameterless constructor leaves the dictionary null,
            // which makes Write produce no output.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ImageDictionary");
                }

                m_imageDictionary = value;
            }
        }

        public byte[] ImageData
        {
            get { return m_imageData; }

            set { m_imageData = value; }
        }

        internal override void Write(Stream stream)
        {
            // Without a dictionary not even BI is written, so the operator disappears from the
            // stream.
            if (m_imageDictionary != null)
            {
                ContentStreamWriter.WriteString(stream, "BI\n");

                // One SaveContext over the output stream is shared by every direct value written
                // in the loop below.
                var cosWriter = new SaveContext(0, stream, new NullSecurityHandler(), false);

                foreach (var entry in m_imageDictionary.Items)
                {
                    ContentStreamWriter.WriteString(stream, entry.Key.Value);

                    stream.WriteByte(PdfSpecialChars.Space);

                    // Values held as dictionary containers are written as an indirect reference,
                    // their object number followed by 0 R (object 12 gives 12 and 0 R). Any other
                    // value is serialized in place through WriteTo.
                    var container = entry.Value as PdfCosDictionaryContainer;

                    if (container != null)
                    {
                        ContentStreamWriter.WriteIntegers(stream, container.ObjectNumber);

                        ContentStreamWriter.WriteString(stream, "0 R");
                    }
                    else
                    {
                        entry.Value.WriteTo(cosWriter, 0);
                    }

                    // Each key and value pair ends with a line feed, so every dictionary entry
                    // sits on its own line.
                    stream.WriteByte(PdfSpecialChars.LineFeed);
                }

                ContentStreamWriter.WriteString(stream, "ID\n");

                // The image bytes are copied verbatim. The line feed that follows separates them
                // from the closing EI keyword.
                stream.Write(m_imageData, 0, m_imageData.Length);

                stream.WriteByte(PdfSpecialChars.LineFeed);

                ContentStreamWriter.WriteString(stream, "EI\n");
            }
        }

        private PdfCosDictionary m_imageDictionary;

        private byte[] m_imageData;
    }
}
