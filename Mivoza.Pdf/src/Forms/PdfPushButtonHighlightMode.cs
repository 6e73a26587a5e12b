namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Defines push button highlight mode.
	/// </summary>
	public enum PdfPushButtonHighlightMode
	{
		/// <summary>
		/// No highlight.
		/// </summary>
		None, 

		/// <summary>
		/// Invert pushbutton colors on button press.
		/// </summary>
		Invert, 

		/// <summary>
		/// Invert button border colors when pressed.
		/// </summary>
		Outline,

		/// <summary>
		/// Depress the button when pressed.
		/// </summary>
		Push
	}
}
