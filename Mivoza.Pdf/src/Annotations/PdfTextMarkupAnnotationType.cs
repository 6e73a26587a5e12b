namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Defines text markup annotation type.
	/// </summary>
	public enum PdfTextMarkupAnnotationType
	{
		/// <summary>
		/// Highlight text markup annotation.
		/// </summary>
		Highlight,

		/// <summary>
		/// Underline text markup annotation.
		/// </summary>
		Underline,

		/// <summary>
		/// Squiggly text markup annotation.
		/// </summary>
		Squiggly,

		/// <summary>
		/// Strike out text markup annotation.
		/// </summary>
		StrikeOut
	}
}
