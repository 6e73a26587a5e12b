namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represent visual object type.
	/// </summary>
	public enum PdfVisualObjectType
	{
		/// <summary>
		/// Path object.
		/// </summary>
		Path,

		/// <summary>
		/// Text object.
		/// </summary>
		Text,

		/// <summary>
		/// Image object.
		/// </summary>
		Image,

		/// <summary>
		/// Form XObject object.
		/// </summary>
		FormXObject,

		/// <summary>
		/// Shading object.
		/// </summary>
		Shading
	}
}
