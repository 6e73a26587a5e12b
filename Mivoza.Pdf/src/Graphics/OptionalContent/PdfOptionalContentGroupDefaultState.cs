namespace Mivoza.Pdf.Graphics.OptionalContent
{
	/// <summary>
	/// Defines optional content group default visibility state.
	/// </summary>
	public enum PdfOptionalContentGroupDefaultState
	{
		/// <summary>
		/// Specifies that content is visible by default.
		/// </summary>
		On,
		 
		/// <summary>
		/// Specifies that content is not visible by default.
		/// </summary>
		Off,

		/// <summary>
		/// None state - optional content group won't be visible nor hidden.
		/// </summary>
		None
	}
}
