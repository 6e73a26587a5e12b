using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Standards
{
    /// <summary>
    /// Represents read-only collection of PdfAException instances.
    /// </summary>
    public class PdfAExceptionCollection : ReadOnlyCollection<PdfAException>
    {
        /// <summary>
        /// Backed by the given list, not a copy of it. The read-only wrapper blocks changes through
        /// this collection only.
        /// </summary>
        internal PdfAExceptionCollection(List<PdfAException> exceptions) : base(exceptions)
        { }
    }
}
