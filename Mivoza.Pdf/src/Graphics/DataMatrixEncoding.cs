namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines DataMatrix barcode encoding.
	/// </summary>
	public enum DataMatrixEncoding
	{
		/// <summary>
		/// Optimal encoding is selected automatically.
		/// </summary>
		Auto,

		/// <summary>
		/// ASCII encoding.
		/// </summary>
		ASCII,

		/// <summary>
		/// Base 256 encoding.
		/// </summary>
		Base256,

		/// <summary>
		/// Numeric only encoding.
		/// </summary>
		Numeric
	}
}
