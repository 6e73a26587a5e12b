namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents the path item type.
	/// </summary>
	public enum PdfPathItemType
	{
		/// <summary>
		/// Defines move to path item.
		/// </summary>
		MoveTo,

		/// <summary>
		/// Defines line to path item.
		/// </summary>
		LineTo,

		/// <summary>
		/// Defines rectangle path item.
		/// </summary>
		Rectangle,

		/// <summary>
		/// Defines 4th order bezier curve.
		/// </summary>
		CCurveTo,

		/// <summary>
		/// Defines 3rd order bezier curve.
		/// </summary>
		VCurveTo,

		/// <summary>
		/// Defines 3rd order bezier curve.
		/// </summary>
		YCurveTo,

		/// <summary>
		/// Defines closed subpath.
		/// </summary>
		CloseSubpath
	}
}
