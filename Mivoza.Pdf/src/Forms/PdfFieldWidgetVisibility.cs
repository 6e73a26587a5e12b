namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represent form field widget visibility.
	/// </summary>
	public enum PdfFieldWidgetVisibility
	{
		/// <summary>
		/// Specifies that widget is visible.
		/// </summary>
		Visible = 4,

		/// <summary>
		/// Specifies that widget is hidden.
		/// </summary>
		Hidden = 6,

		/// <summary>
		/// Specifies that widget is visible, but it cannot be printed.
		/// </summary>
		VisibleNonPrintable = 0,

		/// <summary>
		/// Specifies that widget is hidden, but it can be printed.
		/// </summary>
		HiddenPrintable = 36
	}
}
