using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Spatial
{
    /// <summary>
	/// Represents a projected coordinate system.
	/// </summary>
	public class PdfProjectedCoordinateSystem : PdfCoordinateSystem
	{
        /// <summary>
        /// Initializes new instance of the PdfProjectedCoordinateSystem class.
        /// </summary>
        public PdfProjectedCoordinateSystem()
        {
            // Type PROJCS marks a new dictionary as a projected coordinate system.
            cosCoodinateSystem[PdfNames.Type] = PdfNames.PROJCS;
        }

        internal PdfProjectedCoordinateSystem(PdfCosDictionary dictionary)
        {
            // Wraps a dictionary read from a document without checking its Type.
            cosCoodinateSystem = dictionary;
        }
	}
}
