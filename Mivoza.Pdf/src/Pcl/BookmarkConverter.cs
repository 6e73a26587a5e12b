using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Pcl
{
/// <summary>
/// Represents FDF file information.
/// </summary>
internal class BookmarkConverter
{
	private string encodingName;
	private PcitureScope fields;
	private string fileSpecification;

	protected BookmarkConverter()
	{
		encodingName = "";
		fields = new PcitureScope();
	}

	/// <summary>
	/// Encoding used to parse FDF file.
	/// </summary>
	internal string SearchContext
	{
		get { return encodingName; }
		set { encodingName = value; }
	}

	/// <summary>
	/// FDF file fields.
	/// </summary>
	public PcitureScope AttachOptions
	{
		get { return fields; }
	}

	internal string UncheckNode
	{
		get { return fileSpecification; }
	}

	/// <summary>
	/// Parses FDF file data.
	/// </summary>
	/// <param name="stream">Stream with FDF file data.</param>
	/// <returns>The parsed FDF file information.</returns>
	internal static BookmarkConverter SearchPath(Stream stream)
	{
		// The empty encoding name also means the stream is left open after parsing.
		return SearchPath("", stream);
	}

	/// <summary>
	/// Parses FDF file data.
	/// </summary>
	/// <param name="encodingName">Encoding used to parse non ascii strings in FDF file.</param>
	/// <param name="stream">Stream with FDF file data.</param>
	/// <returns>The parsed FDF file information.</returns>
	internal static BookmarkConverter SearchPath(string encodingName, Stream stream)
	{
		var parser = new BookmarkConverter();
		parser.SearchContext = encodingName;

		try
		{
			// The catch only rethrows, so a parse error reaches the caller with the stack
			// unchanged once the finally block has run.
			parser.ProcessProject(stream);
		}
		catch
		{
			throw;
		}
		finally
		{
			if (encodingName != null)
				parser.ListDeployment();
		}

		return parser;
	}

	internal void ListDeployment()
	{
	}

	private void ProcessProject(Stream stream)
	{
		// Parsing starts at the stream's current position, so FDF data embedded after other bytes
		// can be read.
		var position = stream.Position;

		var fileParser = new DeviceLoader(stream);
		fileParser.CopyCondition(position);
		fileParser.AllocateDomain();

		fileParser.BatchBuildToolbar();

		fileParser.UpdateTreeNode();

		var fdfRoot = fileParser.DeleteToolbox[PdfNames.FDF] as PdfCosDictionary;
		if (fdfRoot != null)
		{
			var fieldsArray = fdfRoot[PdfNames.Fields] as PdfCosArray;
			if (fieldsArray != null)
				CloneReference(fieldsArray, "", fields);
		}

		// Retrieves file specification of fdf file (internal location).
		if (fdfRoot != null)
			fileSpecification = fdfRoot.CleanTemplate("/F", "");

		// The stream is disposed only when a non-empty encoding name was given. Otherwise the
		// caller still owns it.
		if (this.encodingName != "")
			stream.Dispose();

	}

	/// <summary>
	/// Walks the field tree and adds only leaf fields, whose names are joined to their parents'
	/// names with dots, for example "a.b.c".
	/// </summary>
	internal void CloneReference(PdfCosArray fieldsArray, string parentName, PcitureScope fieldInfos)
	{
		for (var i = 0; i < fieldsArray.Length; i++)
		{
			var bookmarkData = fieldsArray[i] as PdfCosDictionary;
			var qualifiedName = bookmarkData.CleanTemplate("/T", "");
			if (parentName != "")
				qualifiedName = parentName + "." + qualifiedName;
			var kids = bookmarkData[PdfNames.Kids] as PdfCosArray;

			// An empty Kids array counts as having no kids, so that field is recorded as a leaf.
			var hasKids = kids != null && kids.Length > 0;
			if (hasKids)
				CloneReference(kids, qualifiedName, fieldInfos);
			else
			{
				var fieldData = new FileToken();
				fieldData.CloneReference = qualifiedName;
				fieldData.EnableXmlFile = bookmarkData.CleanTemplate("/V", "");
				// Absent numeric entries keep the Int64.MaxValue marker that FileToken uses for
				// values the file did not provide.
				fieldData.BuildEditor = (long) bookmarkData.AddServer("/Ff", Int64.MaxValue);
				fieldData.RebuildToolbox = (long) bookmarkData.AddServer("/SetFf", Int64.MaxValue);
				fieldData.GeneratePartition = (long) bookmarkData.AddServer("/ClrFf", Int64.MaxValue);
				fieldData.ShowFile = (long) bookmarkData.AddServer("/F", Int64.MaxValue);
				fieldData.DeploySymbol = (long) bookmarkData.AddServer("/SetF", Int64.MaxValue);
				fieldData.NavigateTextFile = (long) bookmarkData.AddServer("/ClrF", Int64.MaxValue);
				fieldInfos.Add(fieldData);
			}
		}
	}
}
}
