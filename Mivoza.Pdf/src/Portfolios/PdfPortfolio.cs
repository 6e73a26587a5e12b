using System;
using System.Globalization;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Portfolios
{
	/// <summary>
	/// Represents an extendable container that supports embedding files of various formats.
	/// </summary>
	public class PdfPortfolio : PdfDocument
	{
		/// <summary>
		/// Holds the /Collection dictionary. It is set by LoadCollection, which InitDocument runs,
		/// so the members below rely on it not being null.
		/// </summary>
		private PdfCollection _view;
		private PdfVersionExtension _extension;
		private PdfPortfolioItemCollection _items;

		/// <summary>
		/// Creates new instance of the PdfPortfolio class.
		/// </summary>
		public PdfPortfolio() : base()
		{
			pdfFile = new PdfFile();
			InitDocument(pdfFile);
		}

		/// <summary>
		/// Creates new instance of the PdfPortfolio class.
		/// </summary>
		/// <param name="stream">Stream from which to read pdf file.</param>
		public PdfPortfolio(Stream stream) : this(stream, null) { }

		/// <summary>
		/// Creates new instance of the PdfPortfolio class.
		/// </summary>
		/// <param name="stream">Stream from which to read pdf file.</param>
		/// <param name="password">Password to decrypt pdf.</param>
		public PdfPortfolio(Stream stream, string password)
		{
			pdfFile = new PdfFile(stream, password, null);
			InitDocument(pdfFile);
		}

		/// <summary>
		/// Gets or sets the version of the PDF file.
		/// </summary>
		public PdfVersion PdfVersion
		{
			get
			{
				PdfVersion version = PdfVersion.Unknown;
				// Version names are compared with their leading slash. Any missing or unlisted
				// value gives PdfVersion.Unknown.
				string name = pdfFile.Catalog.GetKeyValueAsString("/Version", "");
				switch (name)
				{
					case "/1.0":
						version = PdfVersion.Version10;
						break;
					case "/1.1":
						version = PdfVersion.Version11;
						break;
					case "/1.2":
						version = PdfVersion.Version12;
						break;
					case "/1.3":
						version = PdfVersion.Version13;
						break;
					case "/1.4":
						version = PdfVersion.Version14;
						break;
					case "/1.5":
						version = PdfVersion.Version15;
						break;
					case "/1.6":
						version = PdfVersion.Version16;
						break;
					case "/1.7":
						version = PdfVersion.Version17;
						break;
				}
				return version;
			}
			set
			{
				if (value == PdfVersion.Unknown)
				{
					throw new ArgumentOutOfRangeException("PdfVersion", "PdfVersion cannot be set to unknown.");
				}
				// "/1.4" is the fallback for any defined enum value that is not listed below.
				string name = "/1.4";
				switch (value)
				{
					case PdfVersion.Version10:
						name = "/1.0";
						break;
					case PdfVersion.Version11:
						name = "/1.1";
						break;
					case PdfVersion.Version12:
						name = "/1.2";
						break;
					case PdfVersion.Version13:
						name = "/1.3";
						break;
					case PdfVersion.Version14:
						name = "/1.4";
						break;
					case PdfVersion.Version15:
						name = "/1.5";
						break;
					case PdfVersion.Version16:
						name = "/1.6";
						break;
					case PdfVersion.Version17:
						name = "/1.7";
						break;
				}
				pdfFile.Catalog[PdfNames.Version] = new PdfCosName(name);
			}
		}

		/// <summary>
		/// Gets or sets the version extension.
		/// </summary>
		public PdfVersionExtension VersionExtension
		{
			get
			{
				return _extension;
			}
			set
			{
				// Setting the same instance again does nothing. Clearing it empties
				// /ExtensionLevel and /BaseVersion but leaves the /ADBE dictionary in place.
				if (_extension != value)
				{
					_extension = value;
					if (_extension != null)
					{
						PdfCosDictionary extensionsDict = pdfFile.Catalog[PdfNames.Extensions] as PdfCosDictionary;
						if (extensionsDict == null)
						{
							extensionsDict = new PdfCosDictionary();
							pdfFile.Catalog[PdfNames.Extensions] = extensionsDict;
						}
						PdfCosDictionary adbeDict = extensionsDict[PdfNames.ADBE] as PdfCosDictionary;
						if (adbeDict == null)
						{
							// The extension's own dictionary is attached as is, while an existing
							// /ADBE entry only gets its two values copied in.
							extensionsDict[PdfNames.ADBE] = _extension.CosDictionary;
						}
						else
						{
							adbeDict[PdfNames.ExtensionLevel] = _extension.CosDictionary[PdfNames.ExtensionLevel];
							adbeDict[PdfNames.BaseVersion] = _extension.CosDictionary[PdfNames.BaseVersion];
						}
					}
					else
					{
						PdfCosDictionary extensionsDict = pdfFile.Catalog[PdfNames.Extensions] as PdfCosDictionary;
						if (extensionsDict != null)
						{
							PdfCosDictionary adbeDict = extensionsDict[PdfNames.ADBE] as PdfCosDictionary;
							if (adbeDict != null)
							{
								adbeDict[PdfNames.ExtensionLevel] = null;
								adbeDict[PdfNames.BaseVersion] = null;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the underlying collection containing portfolio items.
		/// </summary>
		public PdfPortfolioItemCollection Items
		{
			get
			{
				return _items;
			}
		}

		/// <summary>
		/// Gets or sets portfolio display mode.
		/// </summary>
		public PdfPortfolioDisplayMode DisplayMode
		{
			get
			{
				return _view.DisplayMode;
			}

			set
			{
				_view.DisplayMode = value;
			}
		}

		/// <summary>
		/// Gets or sets the startup document.
		/// </summary>
		public PdfPortfolioItem StartupDocument
		{
			get
			{
				return _view.InitialItem;
			}

			set
			{
				_view.InitialItem = value;
			}
		}

		/// <summary>
		/// Gets or sets portfolio sort information.
		/// </summary>
		public PdfPortfolioSortInformation SortInformation
		{
			get
			{
				return _view.SortInformation;
			}
			set
			{
				_view.SortInformation = value;
			}
		}

		/// <summary>
		/// Gets or sets portfolio attribute definitions.
		/// </summary>
		public PdfPortfolioAttributeDefinitions AttributeDefinitions
		{
			get
			{
				return _view.AttributeDefinitions;
			}
			set
			{
				_view.AttributeDefinitions = value;
			}
		}

		/// <summary>
		/// Gets corresponding Folders collection.
		/// </summary>
		public PdfPortfolioFolderCollection Folders
		{
			get
			{
				return _view.RootFolder.Folders;
			}
		}

		/// <summary>
		/// Rebuilds the /EmbeddedFiles name array before saving. CosArray holds key/value pairs,
		/// so item i/2 belongs to key slot i and its value at i+1. Each key is the file name,
		/// prefixed with "&lt;id&gt;" when the item is in a folder, so folder 5 and "a.pdf" give
		/// "&lt;5&gt;a.pdf". When the startup document's value matches, /D in the collection is set
		/// to that new key.
		/// </summary>
		protected override void UpdateFileAttachments()
		{
			if (_view.RootFolder != null)
			{
				int last = 0;
				_view.RootFolder.AssignIds(ref last);
			}
			PdfCosDictionary nameTree = pdfFile.Catalog[PdfNames.Names] as PdfCosDictionary;
			if (_items != null && (_items.Count > 0 || (nameTree != null && nameTree[PdfNames.EmbeddedFiles] != null)))
			{
				if (nameTree == null)
				{
					nameTree = new PdfCosDictionary();
					pdfFile.Catalog[PdfNames.Names] = nameTree;
				}
				PdfCosDictionary embeddedFilesTree = nameTree[PdfNames.EmbeddedFiles] as PdfCosDictionary;
				if (embeddedFilesTree == null)
				{
					embeddedFilesTree = new PdfCosDictionaryContainer();
					nameTree[PdfNames.EmbeddedFiles] = embeddedFilesTree;
				}

				for (int i = 0; i < _items.CosArray.Length; i += 2)
				{
					string folderPrefix = "";
					if (_items[i / 2].Folder != null)
					{
						folderPrefix = "<" + _items[i / 2].Folder.Id + ">";
					}
					PdfCosString cosString = new PdfCosString(folderPrefix + _items[i / 2].FileName);
					_items[i / 2].NameKey = cosString;
					_items.CosArray[i] = cosString;
					if (_view != null && _view.InitialItem != null && _items.CosArray[i + 1] == _view.InitialItem.FileSpecification.Dictionary)
					{
						_view.Dictionary[PdfNames.D] = cosString;
					}
				}
				_items.SortByName();
				embeddedFilesTree[PdfNames.Kids] = null;
				embeddedFilesTree[PdfNames.Names] = _items.CosArray;
			}
		}

		public override void Save(Stream stream, PdfSecurityHandler securityHandler)
		{
			// Names are refreshed before writing so the saved file holds the current keys.
			UpdateFileAttachments();
			pdfFile.Save(stream, id, securityHandler);
		}

		protected override void InitDocument(PdfFile file)
		{
			base.InitDocument(file);
			// Builds a 16-byte file ID from System.Random, which gives a different value on each
			// run.
			var random = new System.Random();
			id = new byte[16];
			for (int i = 0; i < id.Length; i++)
			{
				id[i] = (byte)random.Next(256);
			}

			PdfVersionExtension extension = new PdfVersionExtension();
			extension.Level = 3;
			extension.PdfVersion = PdfVersion.Version17;
			// Declares extension level 3 on base version 1.7 and makes the viewer open with the
			// attachments panel.
			VersionExtension = extension;
			file.Catalog[PdfNames.PageMode] = PdfNames.UseAttachments;
			file.Catalog[PdfNames.Perms] = null;
			EnsurePageTree();
			LoadCollection();

            // Loader is cleared at the end, so the portfolio does not keep the loaded page list.
            pdfFile.Loader = null;
		}

		/// <summary>
		/// Makes sure the file has a page tree. An empty tree gets a single page with a 612 x 792
		/// media box and /Count 1.
		/// </summary>
		private void EnsurePageTree()
		{
			PdfCosDictionary pagesCont = pdfFile.Catalog[PdfNames.Pages] as PdfCosDictionary;
			if (pagesCont == null)
			{
				pagesCont = new PdfCosDictionaryContainer();
				pagesCont[PdfNames.Type] = PdfNames.Pages;
				pdfFile.Catalog[PdfNames.Pages] = pagesCont;
			}

			var count = pagesCont.GetKeyValueAsInteger("/Count", 0);
			if (count == 0)
			{
				pagesCont[PdfNames.Count] = new PdfCosNumber(1);
				PdfCosArray kids = new PdfCosArray();
				pagesCont[PdfNames.Kids] = kids;

				PdfCosDictionary pageCosDictionary = new PdfCosDictionaryContainer();
				pageCosDictionary[PdfNames.Type] = PdfNames.Page;
				pageCosDictionary[PdfNames.MediaBox] = new PdfCosArray(new double[] { 0, 0, 612, 792 });
				pageCosDictionary[PdfNames.Resources] = new PdfCosDictionary();
				pageCosDictionary[PdfNames.Parent] = pagesCont;
				kids.Add(pageCosDictionary);
			}
		}

		private void LoadCollection()
		{
			_items = new PdfPortfolioItemCollection(pdfFile.Catalog);

			PdfCosDictionary collectionDict = pdfFile.Catalog[PdfNames.Collection] as PdfCosDictionary;
			if (collectionDict != null)
			{
				_view = new PdfCollection(collectionDict);
				// /D holds the name-tree key of the startup document, and the last matching key
				// wins.
				string documentId = _view.Dictionary.GetKeyValueAsString("/D", "");
				if (documentId != "")
				{
					for (int i = 0; i < _items.CosArray.Length; i += 2)
					{
						PdfCosString fileSpecCosId = _items.CosArray[i] as PdfCosString;
						if (fileSpecCosId != null && fileSpecCosId.Value == documentId)
						{
							_view.InitialItem = _items[i / 2];
						}
					}
				}
				if (_view.RootFolder != null)
				{
					for (int i = 0; i < _items.CosArray.Length; i += 2)
					{
						PdfCosString filenameCos = _items.CosArray[i] as PdfCosString;
						if (filenameCos != null)
						{
							string filename = filenameCos.Value;
							var ltIndex = filename.IndexOf("<");
							var gtIndex = filename.IndexOf(">");
							// Requires a non-empty id between '<' and '>'. An id that does not
							// parse as an invariant integer leaves the item without a folder.
							if (ltIndex != -1 && gtIndex != -1 && ltIndex < gtIndex - 1)
							{
								var folderId = filename.Substring(ltIndex + 1, gtIndex - ltIndex - 1);
								int tInt = -1;
                                if (int.TryParse(folderId, NumberStyles.Integer, CultureInfo.InvariantCulture, out tInt))
                                {
                                    _items[i / 2].Folder = _view.RootFolder.FindFolder(tInt);
                                }
							}
						}
					}
				}
			}
			else
			{
				// A file without /Collection gets a new one shown in Details mode and stored in
				// the catalog.
				_view = new PdfCollection();
				_view.DisplayMode = PdfPortfolioDisplayMode.Details;
				pdfFile.Catalog[PdfNames.Collection] = _view.Dictionary;
			}
		}
	}
}
