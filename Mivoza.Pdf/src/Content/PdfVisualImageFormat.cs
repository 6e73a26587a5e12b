namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents image format that is preserved by the library when image is extracted from the document.
	/// </summary>
	public enum PdfVisualImageFormat
	{
		/// <summary>
		/// Images are saved as raw.
		/// </summary>
		Raw, 

		/// <summary>
		/// Save images as jpeg when possible.
		/// </summary>
		Jpeg,

		/// <summary>
		/// Saves as JPEG 2000 when possible.
		/// </summary>
		Jpeg2000
	}
}
