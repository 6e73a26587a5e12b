using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl;

/// <summary>
/// Represents PDF file specification.
/// </summary>
internal class Network
{
    private PdfCosDictionary dictionary;
    private PcitureStack embeddedFileSet;

    /// <summary>
    /// Initializes a new instance of the PdfFileSpecification class.
    /// </summary>
    internal Network()
        : this(new PdfCosDictionaryContainer())
    {
        // Only new specs get /Type /Filespec; wrapped ones are left as they are.
        dictionary[PdfNames.Type] = PdfNames.Filespec;
    }

    /// <summary>
    /// Initializes a new instance of the PdfFileSpecification class.
    /// </summary>
    /// <param name="dictionary">Specified PdfCosDictionary.</param>
    internal Network(PdfCosDictionary dictionary)
    {
        this.dictionary = dictionary;

        var embeddedFiles = dictionary[PdfNames.EF] as PdfCosDictionary;

        if (embeddedFiles != null)
        {
            // The /EF dictionary is wrapped only if present; otherwise UncheckNode stays null.
            embeddedFileSet = new PcitureStack(embeddedFiles);
        }
    }

    /// <summary>
    /// Gets File PdfCosDictionary object.
    /// </summary>
    internal PdfCosDictionary SelectResource => dictionary;

    /// <summary>
    /// Gets or sets the name of File.
    /// </summary>
    internal string SearchContext
    {
        get
        {
            // /UF is preferred; /F is the fallback, and "" when neither exists.
            var fileName = dictionary.CleanTemplate("/UF", null);

            if (fileName == null)
            {
                fileName = dictionary.CleanTemplate("/F", "");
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
    internal string AttachOptions
    {
        get
        {
            return dictionary.CleanTemplate("/Desc", "");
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
    internal PcitureStack UncheckNode
    {
        get { return embeddedFileSet; }

        set
        {
            embeddedFileSet = value;

            if (embeddedFileSet != null)
            {
                // Keeps /EF pointing at the wrapper's dictionary; setting null removes it.
                dictionary[PdfNames.EF] = embeddedFileSet.SelectResource;
            }

            else
            {
                dictionary[PdfNames.EF] = null;
            }
        }
    }
}
