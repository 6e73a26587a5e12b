namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Defines push button icon layout.
	/// </summary>
	public enum PdfPushButtonIconLayout
	{
		/// <summary>
		/// No icon specified.
		/// </summary>
		NoIcon, 

		/// <summary>
		/// The icon occupies the entire button area, and the caption is not displayed.
		/// </summary>
		IconOnly, 

		/// <summary>
		/// The icon is above the caption.
		/// </summary>
		IconTop, 

		/// <summary>
		/// The icon is below the caption.
		/// </summary>
		IconBottom, 

		/// <summary>
		/// The icon is left of the caption.
		/// </summary>
		IconLeft, 

		/// <summary>
		/// The icon is right of the caption.
		/// </summary>
		IconRight, 

		/// <summary>
		/// The icon overlays the caption, sharing the same area of display.
		/// </summary>
		IconOverlay
	}
}
