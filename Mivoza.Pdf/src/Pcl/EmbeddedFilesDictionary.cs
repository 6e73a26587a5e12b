using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl;

/// <summary>
/// Represents embedded files dictionary.
/// </summary>
internal class EmbeddedFilesDictionary
{
    /// <summary>
    /// Embedded-file (/EF) dictionary; only its /F entry is managed here.
    /// </summary>
    private PdfCosDictionary dictionary;
    private EmbeddedFileStream fileStream;

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    internal EmbeddedFilesDictionary()
    {
        dictionary = new PdfCosDictionary();
    }

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    /// <param name="dictionary">Specified PdfCosDictionary.</param>
    internal EmbeddedFilesDictionary(PdfCosDictionary dictionary)
    {
        this.dictionary = dictionary;

        // Only a stream-valued /F becomes a file stream; any other value leaves fileStream null.
        var stream = dictionary[PdfNames.F] as PdfCosStream;

        if (stream != null)
        {
            fileStream = new EmbeddedFileStream(stream);
        }
    }

    /// <summary>
    /// Gets PdfCosDictionary object.
    /// </summary>
    internal PdfCosDictionary Dictionary => dictionary;

    /// <summary>
    /// Get or set embedded file stream.
    /// </summary>
    internal EmbeddedFileStream FileStream
    {
        get { return fileStream; }

        set
        {
            fileStream = value;

            // Setting null removes /F, so the dictionary and fileStream never disagree.
            if (fileStream != null)
            {
                dictionary[PdfNames.F] = fileStream.CosStream;
            }

            else
            {
                dictionary[PdfNames.F] = null;
            }
        }
    }
}
