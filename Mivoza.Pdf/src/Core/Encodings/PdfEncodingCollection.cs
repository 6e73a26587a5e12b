using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Core.Encodings
{
    /// <summary>
    /// Represents a collection of PdfEncoding
    /// </summary>
    /// <remarks>
    /// This type supports the Mivoza.Pdf.Pcl infrastructure and is not intended to be used directly
    /// </remarks>
    public class PdfEncodingCollection : Collection<PdfEncoding>
    {
        /// <summary>
        /// The internal constructor means only the library creates these collections.
        /// </summary>
        internal PdfEncodingCollection()
        {
        }
    }
}
