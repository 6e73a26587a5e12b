/*
 * Keeps a list of form fields in step with the CO array in the form's dictionary, which sets the
 * order in which the fields are calculated. Each insert, replace and remove applies the same index
 * to both the list and the array, so list position i and array entry i hold the same field
 * dictionary. Clearing sets the entry to null, and the next insert or replace creates a new array.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents collection of fields in calculation order array of document form. 
	/// </summary>
	public class PdfCalculatedFieldCollection : Collection<PdfField>
	{
		private readonly PdfForm form;

		internal PdfCalculatedFieldCollection(PdfForm form)
		{
			this.form = form;
			
			// The constructor creates the array up front when the form has none, so later
			// operations find it.
			if(form != null)
			{
				var cos = form.CosDictionary[PdfNames.CO] as PdfCosArray;
				if (cos == null)
				{
					cos = new PdfCosArray();
					form.CosDictionary[PdfNames.CO] = cos;
				}
			}
		}

		protected override void InsertItem(int index, PdfField newItem)
		{
			// A field that is already in the list is ignored without error, so inserts add no
			// repeats.
			if (IndexOf(newItem) == -1)
			{
				var pdfForm = form;
				var cos = pdfForm.CosDictionary[PdfNames.CO] as PdfCosArray;
				if (cos == null)
				{
					cos = new PdfCosArray();
					pdfForm.CosDictionary[PdfNames.CO] = cos;
				}

				// The list is updated first, then the field's dictionary is placed at the same
				// index in the array.
				base.InsertItem(index, newItem);
				cos.Insert(index, newItem.FieldDictionary);
			}
		}

		protected override void SetItem(int index, PdfField newItem)
		{
			base.SetItem(index, newItem);

			var pdfForm = form;
			var cos = pdfForm.CosDictionary[PdfNames.CO] as PdfCosArray;
			if (cos == null)
			{
				cos = new PdfCosArray();
				pdfForm.CosDictionary[PdfNames.CO] = cos;
			}

			cos[index] = newItem.FieldDictionary;
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);

			var pdfForm = form;
			var cos = pdfForm.CosDictionary[PdfNames.CO] as PdfCosArray;
			cos.RemoveAt(index);
		}

		protected override void ClearItems()
		{
			// The CO entry is set to null rather than emptied. InsertItem and SetItem create a
			// fresh array when the lookup finds none.
			form.CosDictionary[PdfNames.CO] = null;

			base.ClearItems();
		}
	}
}
