namespace Mivoza.Pdf.Graphics.OptionalContent
{
	/// <summary>
	/// Defines optional content group export state.
	/// </summary>
	public enum PdfOptionalContentGroupExportState
	{
		/// <summary>
		/// The group will be exported if it is visible.
		/// </summary>
		ExportWhenVisible,

		/// <summary>
		/// The group will always be exported.
		/// </summary>
		AlwaysExport,

		/// <summary>
		/// The group will never be exported.
		/// </summary>
		NeverExport
	}
}
