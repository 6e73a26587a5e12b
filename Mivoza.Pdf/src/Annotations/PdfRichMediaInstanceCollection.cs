namespace Mivoza.Pdf.Annotations
{
	using System.Collections.ObjectModel;

	using Core;
	using Core.Cos;

	/// <summary>
	/// Collection of rich media instances
	/// </summary>
	public class PdfRichMediaInstanceCollection : Collection<PdfRichMediaInstance>
	{
		#region Fields

		private PdfRichMediaConfiguration configuration;

		#endregion

        #region Init
        /// <summary>
	/// Creates rich media instance collection.
        /// </summary>
        /// <param name="configuration">Parent rich media configuration</param>
        /// <param name="assets">Collection of rich media asset</param>
		internal PdfRichMediaInstanceCollection(PdfRichMediaConfiguration configuration, PdfRichMediaAssetCollection assets)
		{
			this.configuration = configuration;
			// Creates an empty /Instances array if there is none, so the overrides always have an
			// array to write to.
			PdfCosArray instances = configuration.CosDictionary[PdfNames.Instances] as PdfCosArray;
			if (instances == null)
			{
				instances = new PdfCosArray();
				configuration.CosDictionary[PdfNames.Instances] = instances;
			}
			
			int insrtIndex = 0;

			// Entries that are not dictionaries are skipped. After this, list positions can differ
			// from array positions, and index-based changes would then hit the wrong array slot.
			for (int i = 0; i < instances.Length; i++)
			{
				PdfCosDictionary instance = instances[i] as PdfCosDictionary;
				if (instance != null)
				{
					PdfRichMediaInstance asset = new PdfRichMediaInstance(instance, assets);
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
		protected override void InsertItem(int index, PdfRichMediaInstance newItem)
		{
			// An instance already in the list is silently ignored. The PDF array gets the item
			// at the same index it takes in the list.
			if (this.IndexOf(newItem) == -1)
			{
				PdfCosArray instances = this.configuration.CosDictionary[PdfNames.Instances] as PdfCosArray;
				if (instances == null)
				{
					instances = new PdfCosArray();
					this.configuration.CosDictionary[PdfNames.Instances] = instances;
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
		protected override void SetItem(int index, PdfRichMediaInstance newItem)
		{
#pragma warning disable 168
                        PdfRichMediaInstance oldItem = this.Items[index];
#pragma warning restore 168
                        base.SetItem(index, newItem);

			PdfCosArray instances = this.configuration.CosDictionary[PdfNames.Instances] as PdfCosArray;
			if (instances == null)
			{
				instances = new PdfCosArray();
				this.configuration.CosDictionary[PdfNames.Instances] = instances;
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
                         PdfCosArray instances = this.configuration.CosDictionary[PdfNames.Instances] as PdfCosArray;
			
			// Assumes the array exists and matches the list position for position.
			instances.RemoveAt(index);
		}

		/// <summary>
		/// Overrides ClearItems method.
		/// </summary>
		protected override void ClearItems()
		{
			// Clearing removes the whole /Instances entry instead of leaving an empty array.
			this.configuration.CosDictionary[PdfNames.Instances] = null;
			base.ClearItems();
		}

		#endregion
	}
}
