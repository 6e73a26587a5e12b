namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Defines form data format.
    /// </summary>
    public enum PdfFormDataFormat
    {
        /// <summary>
        /// Form data format - FDF.
        /// </summary>
        FDF,

        /// <summary>
        /// Form data format - XFDF.
        /// </summary>
        XFDF,

        /// <summary>
        /// Form data format - XML.
        /// </summary>
        XML
    }
}
