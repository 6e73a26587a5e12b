using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <summary>
    /// Represents a collection of content stream operators.
    /// </summary>
    public class PdfContentStreamOperatorCollection : Collection<PdfContentStreamOperator>
    {
    }
}
