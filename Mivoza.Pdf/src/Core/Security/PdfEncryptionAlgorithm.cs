namespace Mivoza.Pdf.Core.Security
{
	/// <summary>
	/// Defines PDF document encrytion algoritms.
	/// </summary>
	public enum PdfEncryptionAlgorithm
	{
		/// <summary>
		/// None.
		/// </summary>
		None,

		/// <summary>
		/// RC4 encoding method.
		/// </summary>
		RC4,

		/// <summary>
		/// AES encoding method.
		/// </summary>
		AES,

		/// <summary>
		/// Unknown algorithm.
		/// </summary>
		Unknown
	}
}
