namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Defines format to save the image to.
	/// </summary>
	public enum PdfVisualImageSaveFormat
	{
		/// <summary>
		/// Native file format.
		/// </summary>
		Native,

		/// <summary>
		/// Save all images as raw bitmaps.
		/// </summary>
		Raw,

		/// <summary>
		/// Save images as TIFF.
		/// </summary>
		Tiff,

		/// <summary>
		/// Save images as PNG.
		/// </summary>
		Png
	}
}
