using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf;

/// <summary>
/// Represents document information dictionary.
/// </summary>
public class PdfDocumentInformation
{
    private PdfCosDictionaryContainer information;

    /// <summary>
    /// Initializes a new instance of the PdfDocumentInformation classs.
    /// </summary>
    public PdfDocumentInformation()
        : this(new PdfCosDictionaryContainer())
    {
        // Only the public constructor fills in defaults; the internal one wraps an existing
        // dictionary as it is.
        Creator = "Mivoza.Pdf (http://www.pdftoolkit.example)";
        Producer = "Mivoza.Pdf (http://www.pdftoolkit.example)";
        CreationDate = DateTime.Now;
        ModifyDate = DateTime.Now;
    }

    /// <summary>
    /// Initializes a new instance of the PdfDocumentInformation classs.
    /// </summary>
    /// <param name="dic">Specified PdfCosDictionary object.</param>
    internal PdfDocumentInformation(PdfCosDictionaryContainer dic)
    {
        information = dic;
    }

    /// <summary>
    /// Gets PdfCosDictionary object for document information dictionary.
    /// </summary>
    internal PdfCosDictionaryContainer InformationDictionary
    {
        get { return information; }
	}

    /// <summary>
    /// Gets PdfCosDictionary object for document information dictionary.
    /// </summary>
	public PdfCosDictionary CosDictionary
	{
		get { return information; }
	}
	
    /// <summary>
    /// Gets or sets the title of the document.
    /// </summary>
    public string Title
    {
        // Returns an empty string, not null, when the key is missing.
        get { return information.GetKeyValueAsString("/Title", ""); }
        set
        {
            SetString(PdfNames.Title, value);
        }
    }

    /// <summary>
    /// Gets or sets the author of the document.
    /// </summary>
    public string Author
    {
        get { return information.GetKeyValueAsString("/Author", ""); }
        set
        {
            SetString(PdfNames.Author, value);
        }
    }

    /// <summary>
    /// Gets or sets the subject of the document.
    /// </summary>
    public string Subject
    {
        get { return information.GetKeyValueAsString("/Subject", ""); }
        set
        {
            SetString(PdfNames.Subject, value);
        }
    }

    /// <summary>
    /// Gets or sets the keywords associated with the document.
    /// </summary>
    public string Keywords
    {
        get { return information.GetKeyValueAsString("/Keywords", ""); }
        set
        {
            SetString(PdfNames.Keywords, value);
        }
    }

    /// <summary>
    /// Gets or sets the name of the application in which the document was originally created.
    /// </summary>
    public string Creator
    {
        get { return information.GetKeyValueAsString("/Creator", ""); }
        set
        {
            SetString(PdfNames.Creator, value);
        }
    }

    /// <summary>
    /// Gets or sets the name of the application that generates the document.
    /// </summary>
    public string Producer
    {
        get { return information.GetKeyValueAsString("/Producer", ""); }
        set
        {
            SetString(PdfNames.Producer, value);
        }
    }

    /// <summary>
    /// Gets or sets the creation date of the document.
    /// </summary>
    public DateTime CreationDate
    {
        get
        {
            var s = information.GetKeyValueAsString("/CreationDate", "");

            // A missing or empty date is reported as DateTime.MinValue.
            if (s.Length == 0)
            {
                return DateTime.MinValue;
            }

            else
            {
                return PdfStringConverter.ParsePdfDate(s);
            }
        }

        set
        {
            // MinValue is used as the "no date" marker: setting it removes the key, so get and set
            // round-trip.
            string s = value == DateTime.MinValue ? null : PdfStringConverter.FormatPdfDate(value);
            SetString(PdfNames.CreationDate, s);
        }
    }

    /// <summary>
    /// Gets or sets the last modification date of the document.
    /// </summary>
    public DateTime ModifyDate
    {
        get
        {
            var s = information.GetKeyValueAsString("/ModDate", "");

            if (s.Length == 0)
            {
                return DateTime.MinValue;
            }

            else
            {
                return PdfStringConverter.ParsePdfDate(s);
            }
        }

        set
        {
            string s = value == DateTime.MinValue ? null : PdfStringConverter.FormatPdfDate(value);
            SetString(PdfNames.ModDate, s);
        }
    }

    /// <summary>
    /// A null value removes the key; an empty string is still written as an empty PDF string.
    /// </summary>
    private void SetString(PdfCosName key, string value)
    {
        if (value == null)
        {
            information[key] = null;
            return;
        }

        information[key] = new PdfCosString(value);
    }
}
