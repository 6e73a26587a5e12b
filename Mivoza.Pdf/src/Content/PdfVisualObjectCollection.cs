/*
 * Read-only wrapper, created only inside the library, over a list of visual objects of any kind.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content
{
	public class PdfVisualObjectCollection : ReadOnlyCollection<PdfVisualObject>
	{
		internal PdfVisualObjectCollection(IList<PdfVisualObject> list) : base(list)
		{
		}
	} 
}
