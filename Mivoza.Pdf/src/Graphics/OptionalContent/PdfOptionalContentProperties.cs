/*
 * Wraps a PDF optional content properties dictionary and keeps its OCGs array, and the ON, OFF and
 * Locked arrays of its D dictionary, linked to group list objects. The public constructor builds a
 * new dictionary with empty arrays and a named D entry. The internal constructor adopts an
 * existing dictionary and adds any missing D, ON, OFF, Locked or Order entry in place. While
 * loading, each group in OCGs takes its default state and lock flag from the arrays it appears in
 * and joins the matching lists. The Order array backs the tree exposed as DisplayTree.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics.OptionalContent
{
	/// <summary>
	/// Represents a set of optional content properties. 
	/// </summary>
	public class PdfOptionalContentProperties
	{
		/// <summary>
		/// The dictionary that every list here writes into; the internal constructor changes it in
		/// place by adding missing entries.
		/// </summary>
		PdfCosDictionary cosContainer;

		PdfOptionalContentGroupList cosOCGs;

		PdfOptionalContentGroupList onGroupList;

		PdfOptionalContentGroupList offGroupList;

		/// <summary>
		/// Mirrors the Locked array of D, not an array named In.
		/// </summary>
		PdfOptionalContentGroupList inGroupList;

		PdfOptionalContentDisplayTree cosOrder;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfOptionalContentProperties">PdfOptionalContentProperties</see> class.
		/// </summary>
		public PdfOptionalContentProperties()
		{
			cosContainer = new PdfCosDictionaryContainer();
			this.cosOCGs = new PdfOptionalContentGroupList();

			cosContainer[PdfNames.OCGs] = this.cosOCGs.CosOCGArray;

			var cosD = new PdfCosDictionary();
			cosD[PdfNames.Name] = new PdfCosString("MIVOZA.PDF:OptionalContent");

			this.onGroupList = new PdfOptionalContentGroupList();
			cosD[PdfNames.ON] = this.onGroupList.CosOCGArray;

			this.offGroupList = new PdfOptionalContentGroupList();
			cosD[PdfNames.OFF] = this.offGroupList.CosOCGArray;

			this.inGroupList = new PdfOptionalContentGroupList();
			cosD[PdfNames.Locked] = this.inGroupList.CosOCGArray;

			cosContainer[PdfNames.D] = cosD;

			this.cosOrder = new PdfOptionalContentDisplayTree();
		}

		internal PdfOptionalContentProperties(PdfCosDictionary cosContainer)
		{
			this.cosContainer = cosContainer;

			this.cosOCGs = new PdfOptionalContentGroupList(cosContainer);

			var cosD = cosContainer[PdfNames.D] as PdfCosDictionary;

			if (cosD == null)
			{
				cosD = new PdfCosDictionary();
				cosContainer[PdfNames.D] = cosD;
			}

			// Set only when D has no ON array; every group is then loaded as On, because the
			// document names no ON groups.
			bool onAopList = false;

			var onCosArray = cosD[PdfNames.ON] as PdfCosArray;

			if (onCosArray == null)
			{
				onCosArray = new PdfCosArray();
				cosD[PdfNames.ON] = onCosArray;
				onAopList = true;
			}

			this.onGroupList = new PdfOptionalContentGroupList();
			this.onGroupList.CosOCGArray = onCosArray;

			var offCosArray = cosD[PdfNames.OFF] as PdfCosArray;

			if (offCosArray == null)
			{
				offCosArray = new PdfCosArray();
				cosD[PdfNames.OFF] = offCosArray;
			}

			this.offGroupList = new PdfOptionalContentGroupList();
			this.offGroupList.CosOCGArray = offCosArray;

			var inCosArray = cosD[PdfNames.Locked] as PdfCosArray;

			if (inCosArray == null)
			{
				inCosArray = new PdfCosArray();
				cosD[PdfNames.Locked] = inCosArray;
			}

			this.inGroupList = new PdfOptionalContentGroupList();
			this.inGroupList.CosOCGArray = inCosArray;

			// The checks run ON, then OFF, then Locked, so a group listed in both ON and OFF ends
			// with DefaultState Off but is added to both lists. For example, a group found in ON
			// and Locked gets state On and Locked true, and joins both onGroupList and
			// inGroupList.
			for (int i = 0; i < this.cosOCGs.Count; i++)
			{
				// Groups are matched by their CosDictionary object within the arrays, not by name.
				if ((onCosArray.IndexOf(this.cosOCGs[i].CosDictionary) != -1) || onAopList)
				{
					this.cosOCGs[i].DefaultState = PdfOptionalContentGroupDefaultState.On;
					this.onGroupList.Add(this.cosOCGs[i]);
				}

				if (offCosArray.IndexOf(this.cosOCGs[i].CosDictionary) != -1)
				{
					this.cosOCGs[i].DefaultState = PdfOptionalContentGroupDefaultState.Off;
					this.offGroupList.Add(this.cosOCGs[i]);
				}

				if (inCosArray.IndexOf(this.cosOCGs[i].CosDictionary) != -1)
				{
					this.cosOCGs[i].Locked = true;
					this.inGroupList.Add(this.cosOCGs[i]);
				}
			}

			// A missing Order array is created and stored in D, so the display tree works on an
			// array held by the dictionary rather than a detached one.
			var cosOrderArray = cosD[PdfNames.Order] as PdfCosArray;

			if (cosOrderArray == null)
			{
				cosOrderArray = new PdfCosArray();
				cosD[PdfNames.Order] = cosOrderArray;
			}

			// Built after the group lists are filled, and given the Order array and the full group
			// list.
			this.cosOrder = new PdfOptionalContentDisplayTree(cosOrderArray, this.cosOCGs);
		}

		internal PdfCosDictionary CosOptionalContentProperties
		{
			get
			{
				return cosContainer;
			}

			set
			{
				cosContainer = value;
			}
		}

		internal PdfOptionalContentGroupList CosOCGs
		{
			get
			{
				return cosOCGs;
			}
		}

		internal PdfOptionalContentGroupList OnGroupList
		{
			get
			{
				return onGroupList;
			}
		}

		internal PdfOptionalContentGroupList OffGroupList
		{
			get
			{
				return offGroupList;
			}
		}

		internal PdfOptionalContentGroupList InGroupList
		{
			get
			{
				return inGroupList;
			}
		}

		/// <summary>
		/// Gets the structure of the PDF document's optional content.
		/// </summary>
		public PdfOptionalContentDisplayTree DisplayTree
		{
			get
			{
				return cosOrder;
			}
		}
	}
}
