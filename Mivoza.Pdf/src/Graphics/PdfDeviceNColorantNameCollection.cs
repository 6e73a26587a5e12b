/*
 * Keeps a string list of colorant names in step with a COS array of names. The constructor loads
 * names unescaped and without their leading slash. Each insert, replace, remove or clear is
 * applied to the array at the same index, in escaped, slash-prefixed form.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a collection of DeviceN color space colorant names.
	/// </summary>
	public class PdfDeviceNColorantNameCollection : Collection<string>
	{
		PdfCosArray CosArray;

		internal PdfDeviceNColorantNameCollection(PdfCosArray CosArray)
		{
			this.CosArray = CosArray;

			int k = 0;
			for (int i = 0; i < CosArray.Length; i++)
			{
				// Elements that are not names are skipped.
				PdfCosName cosName = CosArray.GetElement(i) as PdfCosName;
				if (cosName != null)
				{
					string name = PdfUtils.UnescapeName(cosName.Value.Substring(1));
					// Calls the base insert so that loading does not write the names back into the
					// array being read.
					base.InsertItem(k, name);
					k++;
				}
			}
		}

		protected override void InsertItem(int index, string newItem)
		{
			base.InsertItem(index, newItem);
			CosArray.Insert(index, new PdfCosName("/" + PdfUtils.EscapeName(newItem)));
		}

		protected override void SetItem(int index, string newItem)
		{
			base.SetItem(index, newItem);
			CosArray[index] = new PdfCosName("/" + PdfUtils.EscapeName(newItem));
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			CosArray.RemoveAt(index);
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			CosArray.Clear();
		}
	}
}
