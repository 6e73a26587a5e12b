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
internal class FdfFileReader
{
	private string encodingName;
	private FdfFieldInfoCollection fields;
	private string fileSpecification;

	protected FdfFileReader()
	{
		encodingName = "";
		fields = new FdfFieldInfoCollection();
	}

	/// <summary>
	/// Encoding used to parse FDF file.
	/// </summary>
	internal string EncodingName
	{
		get { return encodingName; }
		set { encodingName = value; }
	}

	/// <summary>
	/// FDF file fields.
	/// </summary>
	public FdfFieldInfoCollection Fields
	{
		get { return fields; }
	}

	internal string FileSpecification
	{
		get { return fileSpecification; }
	}

	/// <summary>
	/// Parses FDF file data.
	/// </summary>
	/// <param name="stream">Stream with FDF file data.</param>
	/// <returns>The parsed FDF file information.</returns>
	internal static FdfFileReader Parse(Stream stream)
	{
		// The empty encoding name also means the stream is left open after parsing.
		return Parse("", stream);
	}

	/// <summary>
	/// Parses FDF file data.
	/// </summary>
	/// <param name="encodingName">Encoding used to parse non ascii strings in FDF file.</param>
	/// <param name="stream">Stream with FDF file data.</param>
	/// <returns>The parsed FDF file information.</returns>
	internal static FdfFileReader Parse(string encodingName, Stream stream)
	{
		var parser = new FdfFileReader();
		parser.EncodingName = encodingName;

		try
		{
			// The catch only rethrows, so a parse error reaches the caller with the stack
			// unchanged once the finally block has run.
			parser.Load(stream);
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

	private void Load(Stream stream)
	{
		// Parsing starts at the stream's current position, so FDF data embedded after other bytes
		// can be read.
		var position = stream.Position;

		var fileParser = new PdfFileLoader(stream);
		fileParser.RebuildCrossReferences(position);
		fileParser.LoadAllObjects();

		fileParser.ResolveAllReferences();

		fileParser.UpdateTreeNode();

		var fdfRoot = fileParser.Catalog[PdfNames.FDF] as PdfCosDictionary;
		if (fdfRoot != null)
		{
			var fieldsArray = fdfRoot[PdfNames.Fields] as PdfCosArray;
			if (fieldsArray != null)
				CollectFields(fieldsArray, "", fields);
		}

		// Retrieves file specification of fdf file (internal location).
		if (fdfRoot != null)
			fileSpecification = fdfRoot.GetKeyValueAsString("/F", "");

		// The stream is disposed only when a non-empty encoding name was given. Otherwise the
		// caller still owns it.
		if (this.encodingName != "")
			stream.Dispose();

	}

	/// <summary>
	/// Walks the field tree and adds only leaf fields, whose names are joined to their parents'
	/// names with dots, for example "a.b.c".
	/// </summary>
	internal void CollectFields(PdfCosArray fieldsArray, string parentName, FdfFieldInfoCollection fieldInfos)
	{
		for (var i = 0; i < fieldsArray.Length; i++)
		{
			var bookmarkData = fieldsArray[i] as PdfCosDictionary;
			var qualifiedName = bookmarkData.GetKeyValueAsString("/T", "");
			if (parentName != "")
				qualifiedName = parentName + "." + qualifiedName;
			var kids = bookmarkData[PdfNames.Kids] as PdfCosArray;

			// An empty Kids array counts as having no kids, so that field is recorded as a leaf.
			var hasKids = kids != null && kids.Length > 0;
			if (hasKids)
				CollectFields(kids, qualifiedName, fieldInfos);
			else
			{
				var fieldData = new FdfField();
				fieldData.FullName = qualifiedName;
				fieldData.Value = bookmarkData.GetKeyValueAsString("/V", "");
				// Absent numeric entries keep the Int64.MaxValue marker that FdfField uses for
				// values the file did not provide.
				fieldData.FieldFlags = (long) bookmarkData.GetKeyValueAsNumber("/Ff", Int64.MaxValue);
				fieldData.SetFieldFlags = (long) bookmarkData.GetKeyValueAsNumber("/SetFf", Int64.MaxValue);
				fieldData.ClearFieldFlags = (long) bookmarkData.GetKeyValueAsNumber("/ClrFf", Int64.MaxValue);
				fieldData.AnnotationFlags = (long) bookmarkData.GetKeyValueAsNumber("/F", Int64.MaxValue);
				fieldData.SetAnnotationFlags = (long) bookmarkData.GetKeyValueAsNumber("/SetF", Int64.MaxValue);
				fieldData.ClearAnnotationFlags = (long) bookmarkData.GetKeyValueAsNumber("/ClrF", Int64.MaxValue);
				fieldInfos.Add(fieldData);
			}
		}
	}
}
}
