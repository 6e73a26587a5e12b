/*
 * Read-only wrapper, built only inside the library, over a list of path items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content
{
	public class PdfPathItemCollection : ReadOnlyCollection<PdfPathItem>
	{
		internal PdfPathItemCollection(IList<PdfPathItem> list) : base(list)
		{
		}
	} 
}
