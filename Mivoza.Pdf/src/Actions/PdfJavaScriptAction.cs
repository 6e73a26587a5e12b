using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Represents an action that executes JavaScript code.
    /// </summary>
    public class PdfJavaScriptAction : PdfAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfJavaScriptAction"/> class.
        /// </summary>
        public PdfJavaScriptAction()
        {
            this.CosAction[PdfNames.S] = PdfNames.JavaScript;
        }

        /// <summary>
        /// A /JS stored as a text string is converted to a stream and written back into the
        /// dictionary. Just reading an action therefore changes it. An empty script still gets an
        /// empty stream.
        /// </summary>
        internal PdfJavaScriptAction(PdfCosDictionary cosAction) : base(cosAction)
        {
            PdfCosStream stream = cosAction[PdfNames.JS] as PdfCosStream;

            if (stream == null)
            {
                stream = new PdfCosStream();
                string jscript = cosAction.GetKeyValueAsString("/JS", "");

                if (jscript != "")
                {
                    // Text is stored as UTF-16 big-endian with a U+FEFF byte order mark. Example:
                    // "ab" becomes 2 + 4 = 6 bytes.
                    byte[] streambytes = System.Text.Encoding.BigEndianUnicode.GetBytes('\uFEFF' + jscript);

                    // Content over 64 bytes is Flate-compressed and marked /FlateDecode. Smaller
                    // content is stored raw.
                    if (streambytes.Length > 64)
                    {
                        stream.InternalStream = StreamFilters.EncodeFlate(new MemoryStream(streambytes));
                        stream[PdfNames.Filter] = PdfNames.FlateDecode;
                    }
                    else
                    {
                        stream.Stream = streambytes;
                    }
                }

                cosAction[PdfNames.JS] = stream;
            }
        }

        /// <summary>
        /// Gets or sets the value of JavaScript code snippet.
        /// </summary>
        public string Script
        {
            get
            {
                // Returns empty when /JS is not a stream.
                PdfCosStream stream = this.CosAction[PdfNames.JS] as PdfCosStream;
                if (stream == null)
                    return "";

                byte[] scriptBytes = (stream.DecodedStream as PdfBlockStream).ToArray();
                return PdfStringConverter.DecodeText(scriptBytes, 0, scriptBytes.Length);
            }
            set
            {
                if (value == null)
                    value = "";

                PdfCosStream stream = this.CosAction[PdfNames.JS] as PdfCosStream;

                if (stream == null)
                {
                    stream = new PdfCosStream();
                    this.CosAction[PdfNames.JS] = stream;
                }

                byte[] streambytes = System.Text.Encoding.BigEndianUnicode.GetBytes('\uFEFF' + value);

                if (streambytes.Length > 64)
                {
                    stream.InternalStream = StreamFilters.EncodeFlate(new MemoryStream(streambytes));
                    stream[PdfNames.Filter] = PdfNames.FlateDecode;
                }
                else
                {
                    // The short path writes raw bytes, so a /Filter set on an earlier compressed
                    // stream is removed.
                    stream[PdfNames.Filter] = null;
                    stream.InternalStream = new PdfBlockStream();
                    stream.InternalStream.Write(streambytes, 0, streambytes.Length);
                }
            }

        }
    }
}
