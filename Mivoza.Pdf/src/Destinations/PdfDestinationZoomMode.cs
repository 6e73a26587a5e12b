namespace Mivoza.Pdf.Destinations
{
    /// <summary>
    /// Defines destination zoom type.
    /// </summary>
    public enum PdfDestinationZoomMode
    {
        /// <summary>
        /// Zoom with X, Y arguments.
        /// </summary>
        XYZ,

        /// <summary>
        /// Zoom with entire page filling the window.
        /// </summary>
        Fit,

        /// <summary>
        /// Zoom the page to fit its width filling the window horizontally.
        /// </summary>
        FitH,

        /// <summary>
        /// Zoom the page to fit its height filling the window vertically.
        /// </summary>
        FitV,

        /// <summary>
        /// Zoom to the specified rectangle filling the window as specified.
        /// </summary>
        FitR,

        /// <summary>
        /// Zoom the page to fit its BBox filling the window entirely.
        /// </summary>
        FitB,

        /// <summary>
        /// Zoom the page to fit its BBox horizontally filling the window filly.
        /// </summary>
        FitBH,

        /// <summary>
        /// Zoom the page to fit its BBox vertically filling the window filly.
        /// </summary>
        FitBV
    }
}
