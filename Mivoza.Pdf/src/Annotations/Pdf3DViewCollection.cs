namespace Mivoza.Pdf.Annotations
{
	using System.Collections.ObjectModel;
	using Core.Cos;

	/// <summary>
	/// Represents a collection of 3D standard views.
	/// </summary>
	public class Pdf3DViewCollection : Collection<Pdf3DView>
	{
		/// <summary>
		/// Keeps the list and the view array in the same order; list indexes are mapped to
		/// array indexes through the view dictionaries.
		/// </summary>
		private PdfCosArray cosArray;

		internal Pdf3DViewCollection(PdfCosArray cosArray)
		{
			this.cosArray = cosArray;
			// Array entries that are not dictionaries are skipped, so after a skip a list index no
			// longer matches the array index.
			for (int i = 0; i < cosArray.Length; i++)
			{
				PdfCosDictionary cosDictionaryView = cosArray[i] as PdfCosDictionary;
				if (cosDictionaryView != null)
				{
					Pdf3DView pdf3DView = new Pdf3DView(cosDictionaryView);
					base.Items.Add(pdf3DView);
				}
			}
		}

		protected override void InsertItem(int index, Pdf3DView newItem)
		{
			// A view whose dictionary is already in the array is silently ignored, so the same
			// view cannot be added twice.
			if (cosArray.IndexOf(newItem.CosDictionary) == -1)
			{
				int arrayIndex = index < Count ? cosArray.IndexOf(base[index].CosDictionary) : cosArray.Length;
				base.InsertItem(index, newItem);
				cosArray.Insert(arrayIndex, newItem.CosDictionary);
			}
		}

		protected override void SetItem(int index, Pdf3DView newItem)
		{
			int arrayIndex = cosArray.IndexOf(base[index].CosDictionary);
			base.SetItem(index, newItem);
			// Unlike InsertItem, this does not check for duplicates, so one dictionary can end up
			// in the array twice.
			cosArray[arrayIndex] = newItem.CosDictionary;
		}

		protected override void RemoveItem(int index)
		{
			PdfCosDictionary cosDictionaryView = base[index].CosDictionary;
			base.RemoveItem(index);
			// The view's dictionary is taken before the list entry is removed, then removed from
			// the array by value.
			cosArray.Remove(cosDictionaryView);
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			cosArray.Clear();
		}
	}

}
