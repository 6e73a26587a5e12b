/*
 * Exposes text fragments as a read-only list that only this assembly can create.
 */
using System.Collections.Generic;

namespace Mivoza.Pdf.Content
{
	public sealed class PdfTextFragmentCollection : System.Collections.ObjectModel.ReadOnlyCollection<PdfTextFragment>
	{
		/// <summary>
		/// The base class wraps the given list rather than copying it, so later changes to that
		/// list show through.
		/// </summary>
		internal PdfTextFragmentCollection(IList<PdfTextFragment> list)
			: base(list)
		{ }
	}
}
