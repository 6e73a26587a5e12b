using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content 
{
    /// <summary>
    /// Represents image collection of image instances.
    /// </summary>
    public class PdfVisualImageCollection : ReadOnlyCollection<PdfVisualImage> 
    {
        /// <summary>
        /// Creates new instance of the class.
        /// </summary>
        /// <param name="images">Images held by the collection.</param>
        internal PdfVisualImageCollection(IList<PdfVisualImage> images)
            : base(images)
        {
        }
    }
}
