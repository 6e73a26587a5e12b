namespace Mivoza.Pdf.Graphics.OptionalContent
{
    /// <summary>
    /// Defines optional content group print state.
    /// </summary>
    public enum PdfOptionalContentGroupPrintState
    {
        /// <summary>
        /// The group will be printed if it is visible.
        /// </summary>
        PrintWhenVisible,

        /// <summary>
        /// The group will always be printed.
        /// </summary>
        AlwaysPrint,

        /// <summary>
        /// The group will never be printed.
        /// </summary>
        NeverPrint
    }
}
