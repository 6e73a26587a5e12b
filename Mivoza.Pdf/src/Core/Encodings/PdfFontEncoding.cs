namespace Mivoza.Pdf.Core.Encodings
{
	/// <summary>
	/// Defines supported PDF font encodings.
	/// </summary>
	public enum PdfFontEncoding
	{
		/// <summary>
		/// PDF none font encoding.
		/// </summary>
		None,

		/// <summary>
		/// Microsoft symbol font encoding.
		/// </summary>
		MicrosoftSymbol,

		/// <summary>
		/// Unicode font encoding.
		/// </summary>
		Unicode,

		/// <summary>
		/// Shift JIS encoding.
		/// </summary>
		ShiftJis,

		/// <summary>
		/// Simplified Chinese encoding.
		/// </summary>
		GB2312,

		/// <summary>
		/// Traditional Chinese encoding.
		/// </summary>
		Big5,

		/// <summary>
		/// Korean (Wansung) encoding.
		/// </summary>
		Wansung,

		/// <summary>
		/// Korean (Johab) encoding.
		/// </summary>
		Johab,

		/// <summary>
		/// Adobe standard encoding.
		/// </summary>
		AdobeStandard,

		/// <summary>
		/// Adobe expert encoding.
		/// </summary>
		AdobeExpert,

		/// <summary>
		/// Adobe custom encoding.
		/// </summary>
		AdobeCustom,

		/// <summary>
		/// Adobe Latin 1 encoding.
		/// </summary>
		AdobeLatin1,

		/// <summary>
		/// Adobe Latin 2 encoding.
		/// </summary>
		AdobeLatin2,

		/// <summary>
		/// Macintosh Roman encoding.
		/// </summary>
		MacRoman
	}
}
