using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl;

/// <summary>
/// Represents embedded file stream.
/// </summary>
internal class EmbeddedFileStream
{
    private PdfCosStream stream;

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    internal EmbeddedFileStream()
    {
        stream = new PdfCosStream();
    }

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    /// <param name="stream">Specified PdfCosStream.</param>
    internal EmbeddedFileStream(PdfCosStream stream)
    {
        this.stream = stream;
    }

    /// <summary>
    /// Gets PdfCosStream object.
    /// </summary>
    internal PdfCosStream CosStream => stream;

    /// <summary>
    /// Gets or sets stream data.
    /// </summary>
    internal byte[] Data
    {
        get
        {
            // Returns the decoded bytes; throws if DecodedStream is not a PdfBlockStream.
            var bytes = (stream.DecodedStream as PdfBlockStream).ToArray();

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
            stream.InternalStream = StreamFilters.EncodeFlate(new MemoryStream(value));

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
            ModificationDate = DateTime.Now;
        }
    }

    /// <summary>
    /// Gets or sets the subtype which describes content of this stream.
    /// </summary>
    internal string Subtype
    {
        get
        {
            // /Subtype is read as a name with its leading slash, which Substring(1) strips before
            // decoding.
            string mimeType = stream.GetKeyValueAsString("/Subtype", "");

            if (mimeType.Length > 0)
            {
                mimeType = PdfUtils.UnescapeName(mimeType.Substring(1));
            }

            return mimeType;
        }

        set
        {
            // The value is passed through PdfUtils.EscapeName before being stored; the stored name gets
            // a "/" prefix so it reads back without one.
            PdfUtils.EscapeName(value);

            stream[PdfNames.Subtype] = new PdfCosName("/" + value);
        }
    }

    /// <summary>
    /// Gets or sets the date and time when the stream was created.
    /// </summary>
    internal DateTime CreationDate
    {
        get
        {
            var date = DateTime.MinValue;

            var parameters = stream[PdfNames.Params] as PdfCosDictionary;

            if (parameters != null)
            {
                // A missing /Params or an empty date gives DateTime.MinValue.
                var s = parameters.GetKeyValueAsString("/CreationDate", "");

                if (s != "")
                {
                    date = PdfStringConverter.ParsePdfDate(s);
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

            parameters[PdfNames.CreationDate] = new PdfCosString(PdfStringConverter.FormatPdfDate(value));
        }
    }

    /// <summary>
    /// Gets or sets the date and time when the stream was last modified.
    /// </summary>
    public DateTime ModificationDate
    {
        get
        {
            var date = DateTime.MinValue;

            var parameters = stream[PdfNames.Params] as PdfCosDictionary;

            if (parameters != null)
            {
                var s = parameters.GetKeyValueAsString("/ModDate", "");

                if (s != "")
                {
                    date = PdfStringConverter.ParsePdfDate(s);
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

            parameters[PdfNames.ModDate] = new PdfCosString(PdfStringConverter.FormatPdfDate(value));
        }
    }
}
