using System;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Defines text search options.
	/// </summary>
	[Flags]
	public enum PdfTextSearchOptions
	{
		/// <summary>
		/// All search options turned off.
		/// </summary>
		CaseInsensitiveSearch = 0,

		/// <summary>
		/// Specifies that search is case sensitive.
		/// </summary>
		CaseSensitiveSearch = 1,

		/// <summary>
		/// Specifies whole word search.
		/// </summary>
		WholeWordSearch = 2,

		/// <summary>
		/// Specifies that search term is regular expression.
		/// </summary>
		RegExSearch = 4,

		/// <summary>
		/// Specifies that multiple whitespaces in text should be ignored
		/// during the search, for example, "Hello World" and "Hello  World"
		/// will be interpreted by the search engine as the same phrase.
		/// </summary>
		IgnoreNewLineSpace = 8
	}
}
