using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
    /// <summary>
    /// Represents direct destination in PDF document.
    /// </summary>
    public class PdfPageDirectDestination : PdfPageDestination
    {
        private PdfPage page;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageDirectDestination"/> class with zoom mode set to <see cref="PdfDestinationZoomMode.XYZ"/>.
        /// </summary>
        public PdfPageDirectDestination()
            : base()
        {
            type = PdfDestinationType.PageDestination;
        }

        internal PdfPageDirectDestination(PdfCosArray namesArray)
            : base()
        {
            // The given array becomes the destination's backing array, so edits write straight
            // into it.
            CosArray = namesArray;
            type = PdfDestinationType.PageDestination;
        }

        /// <summary>
        /// Gets or sets destination page.
        /// </summary>
        public PdfPage Page
        {
            get
            {
                return page;
            }

            set
            {
                if (page != value)
                {
                    page = value;

                    // With a null page, the array's first slot is set to a PDF null object so the
                    // entry still exists.
                    if (page == null)
                    {
                        // Null page.
                        CosArray[0] = new PdfCosNull();
                    }
                    else
                    {
                        CosArray[0] = page.ContentStreamContainer;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets value that represents the destination target page top(y) coordinate of the display window,
        /// Measurement units are dependent on <see cref="PdfPageDestination.ZoomMode"/>:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Value</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="PdfDestinationZoomMode.XYZ"/></term>
        ///         <description>Value represents the display window paper absolute top(y) measured in logical space points from bottom(y) of the page, LS size.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="PdfDestinationZoomMode.FitH"/>,<see cref="PdfDestinationZoomMode.FitBH"/></term>
        ///         <description>Value represents the display window top(y) measured in logical space points from bottom(y) of the page, LS size.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="PdfDestinationZoomMode.FitR"/></term>
        ///         <description>Value represents the display window top(y) measured in logical space points from bottom(y) of the page, LS size.</description>
        ///     </item>
        /// </list>
        /// </summary>
        public override double Top
        {
            get
            {
                // Default value is in destination page logical space as is.
                double result = base.Top;

                // Converts the stored bottom-based y to a top-based distance. For example, height
                // 792 and stored 692 give 100. Rotation is handled as in the setter.
                if (Page != null)
                {   
                    switch (Page.Rotation)
                    {
                        case 90:
                            result = this.Left;
                            break;
                        case 180:
                            break;
                        case 270:
                            result = Page.Height - this.Left;
                            break;
                        default:
                            result = Page.Height - result;
                            break;
                    }
                }

                return result;
            }

            set
            {
                // Without a page, the value is stored as is. With a rotation other than 0, 90, 180
                // or 270, top stays 0.
                double destPageTop = 0.0;
                double destPageLeft = this.Left;

                if (Page != null)
                {
                    switch (Page.Rotation)
                    {
                        case 0:
                            {
                                destPageTop = Page.Height - value;
                                break;
                            }
                        case 90:
                            {
                                // At 90 degrees the value goes into Left and Top is set to 0.
                                destPageLeft = value;
                                destPageTop = 0;
                                break;
                            }
                        case 180:
                            {
                                destPageLeft = Page.Width;
                                destPageTop = value;
                                break;
                            }
                        case 270:
                            {
                                // At 270 degrees Top takes the page width and Left takes height
                                // minus value. For example, height 792 and value 100 give Left
                                // 692.
                                destPageTop = Page.Width;
                                destPageLeft = Page.Height - value;
                                break;
                            }
                    }
                }
                else
                {
                    destPageTop = value;
                }

                // Top is written before Left. Both setters only write when the zoom mode takes
                // that parameter.
                base.Top = destPageTop;
                this.Left = destPageLeft;
            }
        }
    }
}
