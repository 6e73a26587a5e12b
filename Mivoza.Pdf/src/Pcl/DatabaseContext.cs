using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl;

/// <summary>
/// Represents embedded file stream.
/// </summary>
internal class DatabaseContext
{
    private PdfCosStream stream;

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    internal DatabaseContext()
    {
        stream = new PdfCosStream();
    }

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    /// <param name="stream">Specified PdfCosStream.</param>
    internal DatabaseContext(PdfCosStream stream)
    {
        this.stream = stream;
    }

    /// <summary>
    /// Gets PdfCosStream object.
    /// </summary>
    internal PdfCosStream PublishView => stream;

    /// <summary>
    /// Gets or sets stream data.
    /// </summary>
    internal byte[] SelectResource
    {
        get
        {
            // Returns the decoded bytes; throws if DecodedStream is not a PdfBlockStream.
            var bytes = (stream.DecodedStream as PdfBlockStream).DeploySymbol();

            return bytes;
        }

        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("fileData", "fileData cannot be null.");
            }

            // Data is always stored Flate-compressed, and /Filter is set to match, so readers
            // decode it.
            stream.InternalStream = AssistantDesigner.ListDeployment(new MemoryStream(value));

            stream[PdfNames.Filter] = PdfNames.FlateDecode;
            // /DL and /Params /Size both hold the uncompressed length; a 1000-byte input gives
            // 1000 for both, whatever the compressed size.
            stream[PdfNames.DL] = new PdfCosNumber(value.Length);

            var parameters = stream[PdfNames.Params] as PdfCosDictionary;

            if (parameters == null)
            {
                parameters = new PdfCosDictionary();
                stream[PdfNames.Params] = parameters;
            }

            parameters[PdfNames.Size] = new PdfCosNumber(value.Length);

            // Writing data stamps the modification date with the current local time; the creation
            // date is left unchanged.
            UncheckNode = DateTime.Now;
        }
    }

    /// <summary>
    /// Gets or sets the subtype which describes content of this stream.
    /// </summary>
    internal string SearchContext
    {
        get
        {
            // /Subtype is read as a name with its leading slash, which Substring(1) strips before
            // decoding.
            string mimeType = stream.CleanTemplate("/Subtype", "");

            if (mimeType.Length > 0)
            {
                mimeType = AddinAttribute.UncheckNode(mimeType.Substring(1));
            }

            return mimeType;
        }

        set
        {
            // The value is passed through AttachOptions before being stored; the stored name gets
            // a "/" prefix so it reads back without one.
            AddinAttribute.AttachOptions(value);

            stream[PdfNames.Subtype] = new PdfCosName("/" + value);
        }
    }

    /// <summary>
    /// Gets or sets the date and time when the stream was created.
    /// </summary>
    internal DateTime AttachOptions
    {
        get
        {
            var date = DateTime.MinValue;

            var parameters = stream[PdfNames.Params] as PdfCosDictionary;

            if (parameters != null)
            {
                // A missing /Params or an empty date gives DateTime.MinValue.
                var s = parameters.CleanTemplate("/CreationDate", "");

                if (s != "")
                {
                    date = WindowTable.SearchPath(s);
                }
            }

            return date;
        }

        set
        {
            var parameters = stream[PdfNames.Params] as PdfCosDictionary;

            if (parameters == null)
            {
                parameters = new PdfCosDictionary();
                stream[PdfNames.Params] = parameters;
            }

            parameters[PdfNames.CreationDate] = new PdfCosString(WindowTable.UncheckNode(value));
        }
    }

    /// <summary>
    /// Gets or sets the date and time when the stream was last modified.
    /// </summary>
    public DateTime UncheckNode
    {
        get
        {
            var date = DateTime.MinValue;

            var parameters = stream[PdfNames.Params] as PdfCosDictionary;

            if (parameters != null)
            {
                var s = parameters.CleanTemplate("/ModDate", "");

                if (s != "")
                {
                    date = WindowTable.SearchPath(s);
                }
            }

            return date;
        }

        set
        {
            var parameters = stream[PdfNames.Params] as PdfCosDictionary;

            if (parameters == null)
            {
                parameters = new PdfCosDictionary();
                stream[PdfNames.Params] = parameters;
            }

            parameters[PdfNames.ModDate] = new PdfCosString(WindowTable.UncheckNode(value));
        }
    }
}
