namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines QrBarcodeErrorCorrectionLevel.
	/// </summary>
	public enum PdfQrBarcodeErrorCorrectionLevel
	{
		/// <summary>
		/// Low error correction level with 7% of codewords that could be restored.
		/// </summary>
		L,
		 
		/// <summary>
		/// Medium error correction level with 15% of codewords that could be restored.
		/// </summary>
		M,

		/// <summary>
		/// Quartile error correction level with 25% of codewords that could be restored.
		/// </summary>
		Q,

		/// <summary>
		/// High error correction level with up to 30% of codewords that could be restored.
		/// </summary>
		H
	}
}
