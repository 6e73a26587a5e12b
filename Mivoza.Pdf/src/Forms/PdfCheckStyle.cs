namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents check style for the PDF checkbox field.
	/// </summary>
	public enum PdfCheckStyle
	{
		/// <summary>
		/// Check style is undefined.
		/// </summary>
		Unknown,

		/// <summary>
		/// Check form char is '✔'.
		/// </summary>
		Check,

		/// <summary>
		/// Check form char is '●'.
		/// </summary>
		Circle,

		/// <summary>
		/// Check form char is '✗'.
		/// </summary>
		Cross,

		/// <summary>
		/// Check form char is '♦'.
		/// </summary>
		Diamond,

		/// <summary>
		/// Check form char is '■'.
		/// </summary>
		Square,

		/// <summary>
		/// Check form char is '★'.
		/// </summary>
		Star
	}
}
