namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Defines the set of form fields to be locked by the signature.
    /// </summary>
    public enum PdfSignatureLockType
    {
        /// <summary>
        /// Locks all form fields in the document.
        /// </summary>
        All,

        /// <summary>
        /// Locks specified form fields.
        /// </summary>
        Include,
        
        /// <summary>
        /// Locks all form fields except specified
        /// </summary>
        Exclude
    }
}
