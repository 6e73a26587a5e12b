namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// The style of path line joints.
	/// </summary>
	public enum PdfLineJoin
	{
		/// <summary>
		/// Acute, sharp line joint style.
		/// </summary>
		Miter, 

		/// <summary>
		/// Round line joint style.
		/// </summary>
		Round, 

		/// <summary>
		/// Blunt line joint style.
		/// </summary>
		Bevel
	}
}
