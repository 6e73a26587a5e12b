/*
 * Keeps a Collection<PdfPage> in step with the document's page tree. Each insert, replace, remove
 * or clear made through the collection also edits the /Kids arrays and /Count values of the root
 * /Pages node and its ancestors. Inserts also merge the page's form fields and optional content
 * groups into the document-wide sets. Removals unlink outline destinations that point at the page.
 * Every method shares _kidsCont, the root /Pages dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics.OptionalContent;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Represents a collection of PDF pages.
	/// </summary>
	public class PdfPageCollection : Collection<PdfPage>
	{
		private PdfFixedDocument _document;
		/// <summary>
		/// Root /Pages dictionary; flat inserts and ClearItems act directly on its /Kids.
		/// </summary>
		private PdfCosDictionaryContainer _kidsCont;

		/// <summary>
		/// Builds one PdfPage per entry of Loader.PageList, using that count over the root
		/// /Count whenever Loader is set.
		/// </summary>
		internal PdfPageCollection(PdfFixedDocument document, bool firstOption, bool secondOption, bool thirdOption)
		{
			_document = document;
			_kidsCont = document.File.Catalog[PdfNames.Pages] as PdfCosDictionaryContainer;
			int pageCount = _kidsCont.GetKeyValueAsInteger("/Count", 0);
			PdfCosArray kids = _kidsCont[PdfNames.Kids] as PdfCosArray;
			// A root without /Kids gets an empty array and /Count 0, so InsertItem and ClearItems
			// always find an array there.
			if (kids == null)
			{
				kids = new PdfCosArray();
				_kidsCont[PdfNames.Kids] = kids;
				_kidsCont[PdfNames.Count] = new PdfCosNumber(0);
			}
			if (document.File.Loader != null)
			{
				pageCount = document.File.Loader.PageList.Count;
			}
			for (int i = 0; i < pageCount; i++)
			{
				PdfPage page = new PdfPage(document.File.Loader.PageList[i] as PdfCosDictionaryContainer, firstOption, secondOption, thirdOption);
				page.Document = document;
                page.ContentStreamContainer.IsModified = false;
				// base.InsertItem bypasses the override below, so loaded pages are not inserted a
				// second time into the tree they already belong to.
				base.InsertItem(i, page);
			}
		}

		protected override void InsertItem(int index, PdfPage newItem)
		{
			PdfCosArray kids = _kidsCont[PdfNames.Kids] as PdfCosArray;
			// A page whose dictionary is already in the root /Kids is ignored: it is not added to
			// the list and its fields and groups are not merged.
			if (kids.IndexOf(newItem.ContentStreamContainer) == -1)
			{
				base.InsertItem(index, newItem);
				// When the root /Kids is empty, the page goes straight under the root. Otherwise
				// InsertIntoPageTree places it beside a neighbouring page, which may sit in a
				// nested /Pages node.
				if (kids.Length == 0)
				{
					kids.Insert(index, newItem.ContentStreamContainer);
					newItem.ContentStreamContainer[PdfNames.Parent] = _kidsCont;
					_kidsCont[PdfNames.Count] = new PdfCosNumber(kids.Length);
				}
				else
				{
					InsertIntoPageTree(index, newItem.CosDictionary);
				}
				newItem.Document = _document;

				// When the document already has a field with the same name, that field replaces
				// the page's own entry at position i, so pages sharing a name end up with one
				// field object.
				for (int i = 0; i < newItem.Fields.Count; i++)
				{
					PdfField field = _document.Form.Fields[newItem.Fields[i].Name];
                    _document.Form.Fields.AddDocumentField(newItem.Fields[i]);

					if (field != null)
					{
						newItem.Fields.RemoveInternal(newItem.Fields[i]);
						newItem.Fields.InsertInternal(i, field);
					}
				}

				if (newItem.OptionalContentGroups.Count > 0)
				{
					if (_document.OptionalContentProperties == null)
					{
						_document.OptionalContentProperties = new PdfOptionalContentProperties();
					}

					for (int i = 0; i < newItem.OptionalContentGroups.Count; i++)
					{
						// Groups the document already knows by their dictionary replace the page's
						// copy; unknown groups are added to the document's list.
						PdfOptionalContentGroup group = _document.OptionalContentProperties.CosOCGs.GetOptionalContentGroupForCosObject(newItem.OptionalContentGroups[i].CosDictionary);
						if (group == null)
						{
							_document.OptionalContentProperties.CosOCGs.Add(newItem.OptionalContentGroups[i]);
						}
						else
						{
                            // AllowInsert is raised only around the replacement and lowered again
                            // straight after it.
                            newItem.OptionalContentGroups.AllowInsert = true;
							newItem.OptionalContentGroups[i] = group;
                            newItem.OptionalContentGroups.AllowInsert = false;
						}
					}
				}
			}
		}

		protected override void SetItem(int index, PdfPage newItem)
		{
			PdfPage oldPage = this[index];
			base.SetItem(index, newItem);
			// The new page takes the old page's slot in the /Kids of the old page's /Parent, or of
			// the root when /Parent is missing. /Count stays the same because one entry replaces
			// another.
			PdfCosDictionary parentCont = oldPage.ContentStreamContainer[PdfNames.Parent] as PdfCosDictionary;
			PdfCosArray kids = _kidsCont[PdfNames.Kids] as PdfCosArray;
			if (parentCont != null)
			{
				kids = parentCont[PdfNames.Kids] as PdfCosArray;
			}
			int itemPos = kids.IndexOf(oldPage.ContentStreamContainer);
			kids[itemPos] = newItem.ContentStreamContainer;
			if (parentCont != null)
			{
				newItem.ContentStreamContainer[PdfNames.Parent] = parentCont;
			}
			else
			{
				newItem.ContentStreamContainer[PdfNames.Parent] = _kidsCont;
			}
			newItem.Document = _document;
		}

		protected override void RemoveItem(int index)
		{
            this[index].Fields.Clear();
            this[index].Document = null;
			// The page is read before base.RemoveItem because its list position is gone
			// afterwards.
			PdfPage page = this[index];
			base.RemoveItem(index);
			RemoveFromPageTree(page);
			ClearOutlineDestinations(_document.Outline, page);
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			PdfCosArray kids = _kidsCont[PdfNames.Kids] as PdfCosArray;
			kids.Clear();
			_kidsCont[PdfNames.Count] = new PdfCosNumber(0);
		}

		/// <summary>
		/// Matches by reference and returns -1 when no page uses this dictionary.
		/// </summary>
		internal int IndexOfPageDictionary(PdfCosDictionary pageDictionary)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].ContentStreamContainer == pageDictionary)
				{
					return i;
				}
			}
			return -1;
		}

		public PdfPage Add()
		{
			PdfPage page = new PdfPage();
			Add(page);
			return page;
		}

		private void InsertIntoPageTree(int index, PdfCosDictionary pageDictionary)
		{
			// Runs after base.InsertItem, so this[index] is the new page. The neighbour is the
			// page before it (add 1 inserts after it) or, at index 0, the page after it (add -1
			// inserts before it). Example: if that next page is at /Kids position 0, add becomes 0
			// and the insert happens at 0 instead of -1.
			PdfPage adjacentPage = null;
			int add = 1;
			if (index > 0)
			{
				adjacentPage = this[index - 1];
				add = 1;
			}
			else
			{
				adjacentPage = this[index + 1];
				add = -1;
			}
			PdfCosDictionary parentCont = adjacentPage.CosDictionary[PdfNames.Parent] as PdfCosDictionary;
			if (parentCont != null)
			{
				PdfCosArray kids = parentCont[PdfNames.Kids] as PdfCosArray;
				if (kids != null)
				{
					int itemPos = kids.IndexOf(adjacentPage.CosDictionary);
					if (itemPos == 0 && add == -1)
					{
						add = 0;
					}
					kids.Insert(itemPos + add, pageDictionary);
					pageDictionary[PdfNames.Parent] = parentCont;
				}
				// Each /Count from the neighbour's parent up to the root goes up by one.
				while (parentCont != null)
				{
					PdfCosNumber count = parentCont[PdfNames.Count] as PdfCosNumber;
					if (count != null)
					{
						parentCont[PdfNames.Count] = new PdfCosNumber(count.Value + 1);
					}
					parentCont = parentCont[PdfNames.Parent] as PdfCosDictionary;
				}
			}
		}

		private void RemoveFromPageTree(PdfPage page)
		{
			// Walks from the page's parent up to the root and decrements each /Count. A node is
			// removed from its own parent's /Kids on the next step only when its count reaches 0;
			// otherwise attribute becomes null and higher /Kids arrays stay unchanged. Example:
			// page in node A (count 1) under a root with count 5 gives A count 0, the page is
			// dropped from A's /Kids, then the root count becomes 4 and A is dropped from the
			// root's /Kids.
			PdfCosDictionary parentCont = null;
			PdfCosDictionary attribute = page.CosDictionary;
			PdfCosDictionary item = attribute[PdfNames.Parent] as PdfCosDictionary;
			while (item != null)
			{
				parentCont = null;
				PdfCosNumber count = item[PdfNames.Count] as PdfCosNumber;
				double newCount;
				if (count != null)
				{
					newCount = count.Value - 1;
					item[PdfNames.Count] = new PdfCosNumber(newCount);
					parentCont = newCount == 0 ? item : null;
				}
				PdfCosArray kids = item[PdfNames.Kids] as PdfCosArray;
				if (kids != null && attribute != null)
				{
					kids.Remove(attribute);
					attribute[PdfNames.Parent] = null;
				}
				attribute = parentCont;
				item = item[PdfNames.Parent] as PdfCosDictionary;
			}
		}

		private void ClearOutlineDestinations(PdfOutlineItemCollection outline, PdfPage page)
		{
			// Only the items of the given outline collection are scanned. A destination found
			// through a GoTo action, or else the item's own destination, has Page set to null when
			// it targets this page.
			for (int i = 0; i < outline.Count; i++)
			{
				PdfPageDirectDestination destination = null;
				PdfGoToAction goToAction = outline[i].Action as PdfGoToAction;
				if (goToAction != null)
				{
					destination = goToAction.Destination as PdfPageDirectDestination;
				}
				else
				{
					destination = outline[i].Destination as PdfPageDirectDestination;
				}
				if (destination != null && destination.Page == page)
				{
					destination.Page = null;
				}
			}
		}
	}
}
