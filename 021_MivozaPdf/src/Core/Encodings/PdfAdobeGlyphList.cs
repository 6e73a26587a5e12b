using System.Collections.Generic;
using System.ComponentModel;

namespace Mivoza.Pdf.Core.Encodings
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    
    public partial class PdfAdobeGlyphList
    {
        /// <summary>
        /// Shared static, null until assigned; each value holds one UTF-16 code unit.
        /// </summary>
        static Dictionary<string, char> rootCaption;

    }
}
