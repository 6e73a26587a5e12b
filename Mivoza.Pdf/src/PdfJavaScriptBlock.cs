using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf;

/// <summary>
/// Represents  a JavaScript code block.
/// </summary>
public class PdfJavaScriptBlock
{
    /// <summary>
    /// Action dictionary with /S /JavaScript; the script source always sits in /JS as a stream.
    /// </summary>
    private PdfCosDictionary actionDictionary;
    private PdfCosString nameString;

    /// <summary>
    /// Initializes a new instance of the PdfJavaScriptBlock class.
    /// </summary>
    public PdfJavaScriptBlock()
    {
        var script = new PdfCosStream();

        actionDictionary = new PdfCosDictionaryContainer();
        actionDictionary[PdfNames.S] = PdfNames.JavaScript;
        actionDictionary[PdfNames.JS] = script;
        // Starts with an empty name; the collection fills one in when the block is added unnamed.
        nameString = new PdfCosString();
    }

    /// <summary>
    /// Initializes a new instance of the PdfJavaScriptBlock class wtth specified JavaScript source code.
    /// </summary>
    /// <param name="javaScript">Specified JavaScript source code.</param>
    public PdfJavaScriptBlock(string javaScript)
        : this()
    {
        this.SourceCode = javaScript;
    }

    /// <summary>
    /// Initializes a new instance of the PdfJavaScriptBlock class wtth specified PdfCosDictionary.
    /// </summary>
    /// <param name="dictionary">Specified PdfCosDictionary.</param>
    internal PdfJavaScriptBlock(PdfCosDictionary dictionary)
        : this()
    {
        // A string-valued /JS is converted into a stream so that SourceCode can always read /JS as
        // a stream; an existing stream is reused as it is.
        var js = dictionary[PdfNames.JS];

        if (js == null)
        {
            js = new PdfCosStream();
            // Only /JS is copied into a fresh action dictionary; the source dictionary's other
            // keys are not carried over.
            this.actionDictionary[PdfNames.JS] = js;
        }

        else
        {
            var s = js as PdfCosString;

            if (s != null)
            {
                js = new PdfCosStream();
                this.actionDictionary[PdfNames.JS] = js;
                SourceCode = s.Value;
            }

            else
            {
                this.actionDictionary[PdfNames.JS] = js;
            }
        }
    }

    /// <summary>
    /// Gets PdfCosDictionary object.
    /// </summary>
    internal PdfCosDictionary CosDictionary => actionDictionary;

    /// <summary>
    /// Gets or sets the name string of the code block.
    /// </summary>
    internal PdfCosString NameString
    {
        get { return nameString; }

        set { nameString = value; }
    }

    /// <summary>
    /// Gets or sets the name of a JavaScript code block.
    /// </summary>
    public string Name
    {
        // The name is also the key stored in the JavaScript name tree.
        get { return nameString.Value; }

        set
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("Name");
            }

            nameString.Value = value;
        }
    }

    /// <summary>
    /// Gets or sets the source code of a JavaScript code block.
    /// </summary>
    public string SourceCode
    {
        get
        {
            var result = "";
            var script = actionDictionary[PdfNames.JS] as PdfCosStream;
            // Reads the decoded bytes, so a Flate-compressed script comes back as plain text.
            var bytes = (script.DecodedStream as PdfBlockStream).ToArray();

            result = PdfStringConverter.DecodeText(bytes, 0, bytes.Length);

            return result;
        }

        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("Script", "script cannot be null.");
            }

            var system = WinAnsiEncoding.Instance;
            var sourceCodeBytes = system.Encode(value);
            var source = new PdfBlockStream();

            source.Write(sourceCodeBytes, 0, sourceCodeBytes.Length);

            sourceCodeBytes = null;

            var script = actionDictionary[PdfNames.JS] as PdfCosStream;

            // Only scripts longer than 32 encoded bytes are compressed; shorter ones are stored
            // raw.
            if (source.Length > 32)
            {
                source = StreamFilters.EncodeFlate(source);
                // A short script later gets a fresh stream, so this /Filter does not linger.
                script[PdfNames.Filter] = PdfNames.FlateDecode;
            }

            else
            {
                script = new PdfCosStream();
                actionDictionary[PdfNames.JS] = script;
            }

            script.InternalStream = source;
        }
    }
}
