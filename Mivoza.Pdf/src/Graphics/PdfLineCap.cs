namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// The style of path line caps.
	/// </summary>
	public enum PdfLineCap
	{
		/// <summary>
		/// Flat path line cap.
		/// </summary>
		Flat, 

		/// <summary>
		/// Round path line cap.
		/// </summary>
		Round, 

		/// <summary>
		/// Square path line cap.
		/// </summary>
		Square
	}
}
