namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines barcode text position.
	/// </summary>
	public enum PdfBarcodeTextPosition
	{
		/// <summary>
		/// No text near the barcode.
		/// </summary>
		None,

		/// <summary>
		/// Barcode text above the barcode.
		/// </summary>
		Top,

		/// <summary>
		/// Barcode text above and embedded into the barcode.
		/// </summary>
		TopEmbedded,

		/// <summary>
		/// Barcode text is below the barcode.
		/// </summary>
		Bottom,

		/// <summary>
		/// Barcode text is below and embedded into the barcode.
		/// </summary>
		BottomEmbedded
	}
}
