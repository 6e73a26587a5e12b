namespace Mivoza.Pdf.Actions
{
	/// <summary>
	/// Represents submit data format.
	/// </summary>
	public enum PdfSubmitDataFormat
	{
		/// <summary>
		/// HTML Form format.
		/// </summary>
		HTML,
		
		/// <summary>
		/// Forms data format (FDF).
		/// </summary>
		FDF,

		/// <summary>
		/// XML data format (XFDF).
		/// </summary>
		XFDF,

		/// <summary>
		/// PDF is used.
		/// </summary>
		Pdf
	}

	/// <summary>
	/// Represents pre-defined well known PDF action names.
	/// </summary>
	public enum PdfActionName
	{
		/// <summary>
		/// Advances to the next page of the document.
		/// </summary>
		NextPage,

		/// <summary>
		/// Goes back to the previous page of the document.
		/// </summary>
		PrevPage,

		/// <summary>
		/// Advances to the first page of the document.
		/// </summary>
		FirstPage,

		/// <summary>
		/// Advances to the last page of the document.
		/// </summary>
		LastPage,

		/// <summary>
		/// Prints the document.
		/// </summary>
		Print
	}

}
