namespace Mivoza.Pdf.Portfolios {
	/// <summary>
	/// Specifies attribute definition type.
	/// </summary>
	public enum PdfPortfolioAttributeDefinitionType {

		/// <summary>
		/// No definition.
		/// </summary>
		NoType = -1 - 1,

		/// <summary>
		/// Unknown definition.
		/// </summary>
		Unknown = -1 + 0,

		/// <summary>
		/// String definition.
		/// </summary>
		String = 0,

		/// <summary>
		/// Date definition.
		/// </summary>
		Date = 0 + 1,

		/// <summary>
		/// Number definition.
		/// </summary>
		Number = 1 + 1,

		/// <summary>
		/// FileName definition.
		/// </summary>
		FileName = 2 + 1,

		/// <summary>
		/// Description definition.
		/// </summary>
		Description = 3 + 1,

		/// <summary>
		/// Modification Date definition.
		/// </summary>
		ModDate = 4 + 1,

		/// <summary>
		/// Creation Date definition.
		/// </summary>
		CreationDate = 5 + 1,

		/// <summary>
		/// Size definition.
		/// </summary>
		Size = 6 + 1
	}

	/// <summary>
	/// Specifies display mode.
	/// </summary>
	public enum PdfPortfolioDisplayMode {

		/// <summary>
		/// Default display mode.
		/// </summary>
		Details,

		/// <summary>
		/// Tile display mode.
		/// </summary>
		Tile,

		/// <summary>
		/// Hidden display mode.
		/// </summary>
		Hidden
	}

}
