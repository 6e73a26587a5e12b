using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl;

/// <summary>
/// Represents PDF file specification.
/// </summary>
internal class PdfFileSpecification
{
    private PdfCosDictionary dictionary;
    private EmbeddedFilesDictionary embeddedFileSet;

    /// <summary>
    /// Initializes a new instance of the PdfFileSpecification class.
    /// </summary>
    internal PdfFileSpecification()
        : this(new PdfCosDictionaryContainer())
    {
        // Only new specs get /Type /Filespec; wrapped ones are left as they are.
        dictionary[PdfNames.Type] = PdfNames.Filespec;
    }

    /// <summary>
    /// Initializes a new instance of the PdfFileSpecification class.
    /// </summary>
    /// <param name="dictionary">Specified PdfCosDictionary.</param>
    internal PdfFileSpecification(PdfCosDictionary dictionary)
    {
        this.dictionary = dictionary;

        var embeddedFiles = dictionary[PdfNames.EF] as PdfCosDictionary;

        if (embeddedFiles != null)
        {
            // The /EF dictionary is wrapped only if present; otherwise EmbeddedFiles stays null.
            embeddedFileSet = new EmbeddedFilesDictionary(embeddedFiles);
        }
    }

    /// <summary>
    /// Gets File PdfCosDictionary object.
    /// </summary>
    internal PdfCosDictionary Dictionary => dictionary;

    /// <summary>
    /// Gets or sets the name of File.
    /// </summary>
    internal string FileName
    {
        get
        {
            // /UF is preferred; /F is the fallback, and "" when neither exists.
            var fileName = dictionary.GetKeyValueAsString("/UF", null);

            if (fileName == null)
            {
                fileName = dictionary.GetKeyValueAsString("/F", "");
            }

            return fileName;
        }

        set
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("FileName");
            }

            // /F and /UF are written with the same value so either lookup returns it.
            dictionary[PdfNames.F] = new PdfCosString(value);
            dictionary[PdfNames.UF] = new PdfCosString(value);
        }
    }

    /// <summary>
    /// Gets or sets the file description.
    /// </summary>
    internal string Description
    {
        get
        {
            return dictionary.GetKeyValueAsString("/Desc", "");
        }

        set
        {
            // A null value removes /Desc; an empty string is kept.
            if (value != null)
            {
                dictionary[PdfNames.Desc] = new PdfCosString(value);
            }

            else
            {
                dictionary[PdfNames.Desc] = null;
            }
        }
    }

    /// <summary>
    /// Gets or sets the File stream.
    /// </summary>
    internal EmbeddedFilesDictionary EmbeddedFiles
    {
        get { return embeddedFileSet; }

        set
        {
            embeddedFileSet = value;

            if (embeddedFileSet != null)
            {
                // Keeps /EF pointing at the wrapper's dictionary; setting null removes it.
                dictionary[PdfNames.EF] = embeddedFileSet.Dictionary;
            }

            else
            {
                dictionary[PdfNames.EF] = null;
            }
        }
    }
}
