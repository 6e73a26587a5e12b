namespace Mivoza.Pdf.Graphics.OptionalContent
{
    /// <summary>
    /// Defines optional content group visibility state.
    /// </summary>
    public enum PdfOptionalContentGroupVisibilityState
    {
        /// <summary>
        /// The group is visible only when it is ON and hidden when it is OFF.
        /// </summary>
        VisibleWhenOn,

        /// <summary>
        /// The group is always visible.
        /// </summary>
        AlwaysVisible,

        /// <summary>
        /// The group is never visible.
        /// </summary>
        NeverVisible
    }
}
