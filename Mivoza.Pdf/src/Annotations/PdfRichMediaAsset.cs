using System;

using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents rich media asset PDF dictionary.
	/// </summary>
	public class PdfRichMediaAsset
	{
		#region Fields

		private PdfFileSpecification fileSpec;

		#endregion

		#region Constructors	

		/// <summary>
		/// Initializes new rich media asset instance.
		/// </summary>
		public PdfRichMediaAsset()
		{
			// Builds an empty holder chain so that the AssetData and MimeType setters can write
			// through it without null checks.
			this.fileSpec = new PdfFileSpecification();
			this.fileSpec.EmbeddedFiles = new EmbeddedFilesDictionary();
			this.fileSpec.EmbeddedFiles.FileStream = new EmbeddedFileStream();
		}

		/// <summary>
		/// Initializes new rich media asset instance.
		/// </summary>
		/// <param name="assetName">The name of rich media asset.</param>
		/// <param name="assetData">Rich media asset data.</param>
		public PdfRichMediaAsset(string assetName, byte[] assetData)
			: this()
		{
			this.AssetName = assetName;
			this.AssetData = assetData;
		}

		internal PdfRichMediaAsset(string name, PdfCosDictionary dictionary)
		{
			// Wraps a dictionary that already exists. The name given here is written into it
			// through the AssetName setter, so a null or empty name throws.
			this.fileSpec = new PdfFileSpecification(dictionary);
			this.AssetName = name;
		}

		#endregion

		#region Internal properties

		internal PdfFileSpecification FileSpecification
		{
			get
			{
				return this.fileSpec;
			}
			set
			{
				this.fileSpec = value;
			}
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets rich media asset name.
		/// </summary>
		public string AssetName
		{
			get
			{
				return this.fileSpec.FileName;
			}
			set
			{
				// A null or empty name throws. This passes the message as the parameter-name
				// argument.
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("AssetName cannot be empty.");
				}
				this.fileSpec.FileName = value;
			}
		}

		/// <summary>
		/// Gets or sets rich media asset binary data.
		/// </summary>
		public byte[] AssetData
		{
			get
			{
				return this.fileSpec.EmbeddedFiles.FileStream.Data;
			}
			set
			{
				// Null data is rejected. An empty array is accepted.
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.fileSpec.EmbeddedFiles.FileStream.Data = value;
			}
		}

		/// <summary>
		/// Gets or sets mime type of rich media asset.
		/// Default value is "application/octet-stream".
		/// </summary>
		public string MimeType
		{
			get
			{
				return this.fileSpec.EmbeddedFiles.FileStream.Subtype;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("MimeType", "MimeType cannot be null or empty.");
				}
				this.fileSpec.EmbeddedFiles.FileStream.Subtype = value;
			}
		}

		#endregion
	}
}
