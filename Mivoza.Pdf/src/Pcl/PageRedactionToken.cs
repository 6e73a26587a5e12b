using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Represents a page redaction token
    /// </summary>
    internal class PageRedactionToken : TextParserContext
    {
        private List<PdfStandardRectangle> redactionZones;

        /// <summary>
        /// Initializes a new instance of PdfPageRedactionToken class
        /// </summary>
        /// <param name="resources">a page resources</param>
        internal PageRedactionToken(PdfCosDictionary resources)
            : base(resources)
        {
            redactionZones = new List<PdfStandardRectangle>();

            Encodings = new PdfEncodingCollection();
        }

        /// <summary>
        /// Gets a zones
        /// </summary>
        internal List<PdfStandardRectangle> RedactionZones
        {
            get
            {
                return redactionZones;
            }
        }
    }
}
