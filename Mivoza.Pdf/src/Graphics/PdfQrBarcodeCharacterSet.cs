namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines QrBarcodeCharacterSet.
	/// </summary>
	public enum PdfQrBarcodeCharacterSet
	{
		/// <summary>
		/// Character set is code page 437 (ANSI).
		/// </summary>
		Cp437, 

		/// <summary>
		/// Character set is Shift JIS.
		/// </summary>
		ShiftJIS, 

		/// <summary>
		/// Character set is ISO 8859-1.
		/// </summary>
		ISO88591,
		 
		/// <summary>
		/// Character set is UTF-8.
		/// </summary>
		UTF8
	}
}
