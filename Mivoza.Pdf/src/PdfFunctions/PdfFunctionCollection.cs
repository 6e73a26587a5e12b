/*
 * Keeps a list of PdfFunction wrappers in step with the PDF array of function dictionaries it was
 * built from. The constructor wraps each dictionary entry through the function factory. The
 * overrides then mirror every insert, replacement, removal and clear into the same array.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

//<exclude>
namespace Mivoza.Pdf.PdfFunctions
//</exclude>
{
	public class PdfFunctionCollection : System.Collections.ObjectModel.Collection<PdfFunction>
	{
		private PdfCosArray functionsArray = null;
		
		internal PdfFunctionCollection(PdfCosArray functionsArray)
		{
			this.functionsArray = functionsArray;
			
			// Entries that neither are a dictionary container nor resolve through GetElement to a
			// dictionary are skipped. In that case, positions in the list and in the array no
			// longer match.
			for (int i = 0; i < functionsArray.Length; i++)
			{
				PdfCosDictionaryContainer cosFunc = functionsArray[i] as PdfCosDictionaryContainer;
				
				if (cosFunc == null)
				{
					PdfCosDictionary funcDictionary = functionsArray.GetElement(i) as PdfCosDictionary;
					
					if (funcDictionary != null)
					{
						cosFunc = funcDictionary.ToContainer();
					}
				}
				
				if (cosFunc != null)
				{
					PdfFunction func = PdfFunction.CreateFromCosFunction(cosFunc);
					// The base insert is called directly so that loading does not write back into
					// the array it is reading.
					base.InsertItem(Count, func);
				}
			}
		}

		protected override void InsertItem(int index, PdfFunction newItem)
		{
			base.InsertItem(index, newItem);
			
			// The dictionary is inserted only when the array does not already contain it. This
			// stops loaded or re-added functions from being duplicated in the array.
			if (this.functionsArray.IndexOf(newItem.CosDictionary) == -1)
			{
				this.functionsArray.Insert(index, newItem.CosDictionary);
			}
		}

		protected override void SetItem(int index, PdfFunction newItem)
		{
			base.SetItem(index, newItem);
			// Replacement writes at the same index in the array, which assumes list and array
			// positions still line up.
			this.functionsArray[index] = newItem.CosDictionary;
		}

		protected override void RemoveItem(int index)
		{
			PdfFunction removedItem = this[index];
			base.RemoveItem(index);
			// Removal from the array is by the dictionary, not by index, so it still finds the
			// entry when positions differ.
			this.functionsArray.Remove(removedItem.CosDictionary);
		}
		protected override void ClearItems()
		{
			base.ClearItems();
			// Clearing empties the underlying PDF array as well, including entries that were
			// skipped during loading.
			this.functionsArray.Clear();
		}
	}
}
