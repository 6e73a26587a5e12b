using System.Collections.Generic;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents a word of text content.
	/// </summary>
	public class PdfTextWord
	{
		#region Internals

		private string text;
		private PdfTextFragmentCollection fragments;
		private PdfPoint[] wordCorners;

		internal PdfTextWord(string text)
		{
			this.text = text;
			// The four slots stay at their default until TextFragments is set.
			this.wordCorners = new PdfPoint[4];
		}

		#endregion

		/// <summary>
		/// Gets the string represented by this text word.
		/// </summary>
		public string Text
		{
			get
			{
				return this.text;
			}
		}

		/// <summary>
		/// Gets the collection of text fragments that represent this text word.
		/// </summary>
		public PdfTextFragmentCollection TextFragments
		{
			get
			{
				return this.fragments;
			}

			// The collection must hold at least one fragment, because indexing an empty one
			// throws.
			internal set
			{
				this.fragments = value;
				// Corners 0 and 3 come from the first fragment and corners 1 and 2 from the last,
				// so the fragments must be in word order for the box to span the whole word.
				this.wordCorners[0] = new PdfPoint(this.fragments[0].FragmentCorners[0]);
				this.wordCorners[3] = new PdfPoint(this.fragments[0].FragmentCorners[3]);
				this.wordCorners[1] = new PdfPoint(this.fragments[this.fragments.Count - 1].FragmentCorners[1]);
				this.wordCorners[2] = new PdfPoint(this.fragments[this.fragments.Count - 1].FragmentCorners[2]);
			}
		}

		/// <summary>
		/// Gets the bounding corner coordinates of a text word in the parent document.
		/// </summary>
		public PdfPoint[] WordCorners
		{
			get
			{
				return this.wordCorners;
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
	/// Represents an list of text words.
	/// </summary>
	public sealed class PdfTextWordCollection : System.Collections.ObjectModel.ReadOnlyCollection<PdfTextWord>
	{
		internal PdfTextWordCollection(IList<PdfTextWord> list)
			: base(list)
		{ }
	}
}
