using System.Collections.Generic;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Specifies parameters for parsing PDF text content.
	/// </summary>
	public class PdfTextExtractionOptions
	{
		#region Internals

		private Graphics.PdfVisualRectangle visualExtractionBounds;
		private Graphics.PdfStandardRectangle standardBounds;
		private bool includePartialMatches;

		/// <summary>
		/// Initializes a new instance of text extraction options.
		/// </summary>
		public PdfTextExtractionOptions()
		{
			this.includePartialMatches = true;
		}

		/// <summary>
		/// Initializes a new instance of text extraction options.
		/// </summary>
		/// <param name="visualExtractionBounds">Specifies the visual page bounds for text extraction.</param>
		public PdfTextExtractionOptions(Graphics.PdfVisualRectangle visualExtractionBounds)
			: this()
		{
			this.visualExtractionBounds = visualExtractionBounds;
		}

		#endregion

		/// <summary>
		/// Gets or sets the visual page bounds for text extraction.
		/// </summary>
		public Graphics.PdfVisualRectangle VisualExtractionBounds
		{
			get
			{
				return this.visualExtractionBounds;
			}

			set
			{
				this.visualExtractionBounds = value;
			}
		}

		internal Graphics.PdfStandardRectangle StandardBounds
		{
			get
			{
				return this.standardBounds;
			}

			set
			{
				this.standardBounds = value;
			}
		}

		/// <summary>
		/// Gets or sets the value indicating whether the partial text matches should be included in the text search results.
		/// </summary>
		public bool IncludePartialMatches
		{
			get
			{
				return this.includePartialMatches;
			}

			set
			{
				this.includePartialMatches = value;
			}
		}
	}

	/// <summary>
	/// Represents an outcome of a PDF text search.
	/// </summary>
	public class PdfTextSearchResult
	{
		#region Internals

		private string text;
		private PdfTextFragmentCollection fragments;

		internal PdfTextSearchResult(string text)
		{
			this.text = text;
		}

		#endregion

		/// <summary>
		/// Gets the string represented by this PDF text search result.
		/// </summary>
		public string Text
		{
			get
			{
				return this.text;
			}
		}

		/// <summary>
		/// Gets the collection of text fragments that represent this PDF text search result.
		/// </summary>
		public PdfTextFragmentCollection TextFragments
		{
			get
			{
				return this.fragments;
			}

			internal set
			{
				this.fragments = value;
			}
		}

		/// <summary>
		/// Returns the text string.
		/// </summary>
		public override string ToString()
		{
			return this.text;
		}
	}

	/// <summary>
	/// Represents an list of PDF text search results.
	/// </summary>
	public sealed class PdfTextSearchResultCollection : System.Collections.ObjectModel.ReadOnlyCollection<PdfTextSearchResult>
	{
		internal PdfTextSearchResultCollection(IList<PdfTextSearchResult> list)
			: base(list)
		{ }
	}
}
