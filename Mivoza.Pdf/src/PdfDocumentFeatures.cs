/*
 * Holds on/off switches that pick which document-level and page-level parts are enabled. The
 * public constructor turns on pages only, while the internal constructor sets every switch to one
 * value.
 */
namespace Mivoza.Pdf;

public class PdfDocumentFeatures
{
    /// <summary>
    /// Explicitly sets only EnablePages to true, so graphics, annotations, outline, form fields and
    /// the other switches stay false until set one by one.
    /// </summary>
    public PdfDocumentFeatures()
    {
        EnableDocumentThreads = false;
        EnableDocumentStructureTree = false;
        EnablePages = true;
    }

    /// <summary>
    /// Sets all ten switches to the same value, including the two internal ones.
    /// </summary>
    internal PdfDocumentFeatures(bool enable)
    {
        EnableDocumentFormFields = enable;
        EnableDocumentJavaScriptFragments = enable;
        EnableDocumentFileAttachments = enable;
        EnableDocumentOutline = enable;
        EnableDocumentNamedDestinations = enable;
        EnableDocumentThreads = enable;
        EnableDocumentStructureTree = enable;
        EnablePages = enable;
        EnablePageGraphics = enable;
        EnablePageAnnotations = enable;
    }


    public bool EnablePages { get; set; }


    public bool EnablePageGraphics { get; set; }


    public bool EnablePageAnnotations { get; set; }


    public bool EnableDocumentOutline { get; set; }


    public bool EnableDocumentFormFields { get; set; }


    public bool EnableDocumentJavaScriptFragments { get; set; }


    public bool EnableDocumentFileAttachments { get; set; }


    public bool EnableDocumentNamedDestinations { get; set; }


    /// <summary>
    /// Internal, so only code in this assembly can turn on threads or the structure tree.
    /// </summary>
    internal bool EnableDocumentThreads { get; set; }


    internal bool EnableDocumentStructureTree { get; set; }
}
