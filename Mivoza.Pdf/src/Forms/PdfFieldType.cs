namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Defines form field type.
	/// </summary>
	public enum PdfFieldType
	{
		/// <summary>
		/// Specifies text box field type.
		/// </summary>
		TextBox = 0,

		/// <summary>
		/// Specifies push button field type.
		/// </summary>
		PushButton = 1,

		/// <summary>
		/// Specifies check box field type.
		/// </summary>
		CheckBox = 2,

		/// <summary>
		/// Specifies radio button field type.
		/// </summary>
		RadioButton = 3,

		/// <summary>
		/// Specifies combo box field type.
		/// </summary>
		ComboBox = 4,

		/// <summary>
		/// Specifies list box field type.
		/// </summary>
		ListBox = 5,

		/// <summary>
		/// Specifies signature field type.
		/// </summary>
		Signature = 6,

		/// <summary>
		/// Specifies unknown field type.
		/// </summary>
		Unknown = 7
	}
}
