using System.Collections.ObjectModel;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Collection of rich media configurations.
	/// </summary>
	public class PdfRichMediaConfigurationCollection : Collection<PdfRichMediaConfiguration>
	{
		#region Fields

		private PdfRichMediaContent content;

		#endregion

		#region Constructors

		internal PdfRichMediaConfigurationCollection(PdfRichMediaContent content, PdfRichMediaAssetCollection assets)
		{
			this.content = content;
			// Creates an empty /Configurations array if there is none, so the overrides below
			// always find an array to write to.
			PdfCosArray instances = content.CosDictionary[PdfNames.Configurations] as PdfCosArray;
			if (instances == null)
			{
				instances = new PdfCosArray();
				content.CosDictionary[PdfNames.Configurations] = instances;
			}
			
			int insrtIndex = 0;

			// Entries that are not dictionaries are skipped. After this, list positions can differ
			// from array positions, and index-based changes would then hit the wrong array slot.
			for (int i = 0; i < instances.Length; i++)
			{
				PdfCosDictionary instance = instances[i] as PdfCosDictionary;
				if (instance != null)
				{
					PdfRichMediaConfiguration asset = new PdfRichMediaConfiguration(instance, assets);
					// Calls base.InsertItem directly, so loading the existing entries does not
					// append them to the array a second time.
					base.InsertItem(insrtIndex, asset);
					insrtIndex++;
				}
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Overrides InsertItem method.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="newItem"></param>
		protected override void InsertItem(int index, PdfRichMediaConfiguration newItem)
		{
			// A configuration already in the list is silently ignored. The item is placed in the
			// PDF array at the same index it takes in the list.
			if (this.IndexOf(newItem) == -1)
			{
				PdfCosArray instances = this.content.CosDictionary[PdfNames.Configurations] as PdfCosArray;
				if (instances == null)
				{
					instances = new PdfCosArray();
					this.content.CosDictionary[PdfNames.Configurations] = instances;
				}
				base.InsertItem(index, newItem);
				instances.Insert(index, newItem.CosDictionary);
			}
		}

		/// <summary>
		/// Overrides SetItem method.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="newItem"></param>
		protected override void SetItem(int index, PdfRichMediaConfiguration newItem)
		{
#pragma warning disable 168
                        PdfRichMediaConfiguration oldItem = this.Items[index];
#pragma warning restore 168
                        base.SetItem(index, newItem);

			PdfCosArray instances = this.content.CosDictionary[PdfNames.Configurations] as PdfCosArray;
			if (instances == null)
			{
				instances = new PdfCosArray();
				this.content.CosDictionary[PdfNames.Configurations] = instances;
			}
			instances[index] = newItem.CosDictionary;
		}

		/// <summary>
		/// Overrides RemoveItem method.
		/// </summary>
		/// <param name="index"></param>
		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
            PdfCosArray instances = this.content.CosDictionary[PdfNames.Configurations] as PdfCosArray;
			// Assumes the array exists and matches the list position for position. If
			// /Configurations was removed elsewhere, this call fails.
			instances.RemoveAt(index);
		}

		/// <summary>
		/// Overrides ClearItems method.
		/// </summary>
		protected override void ClearItems()
		{
			// Clearing removes the whole /Configurations entry instead of leaving an empty array.
			this.content.CosDictionary[PdfNames.Configurations] = null;
			base.ClearItems();
		}

	    #endregion
	}
}
