namespace Mivoza.Pdf.Content
{
    using System;
    using Mivoza.Pdf.Graphics;

    /// <summary>
    /// Represents the appearance settings for writing Bates number on PDF document page content.
    /// </summary>
    public class PdfBatesNumberAppearance
    {
        /// <summary>
        /// The font to use when drawing Bates number text.
        /// </summary>
        private PdfFont fontValue;

        /// <summary>
        /// The color to use when drawing Bates number text.
        /// </summary>
        private PdfBrush brushValue;

        /// <summary>
        /// The point that specifies the location of the origin point to use when drawing Bates number text.
        /// </summary>
        private PdfPoint locationValue;

        /// <summary>
        /// The horizontal alignment of the Bates number text.
        /// </summary>
        private PdfStringHorizontalAlign horizontalAlignValue;

        /// <summary>
        /// The vertical alignment of the Bates number text.
        /// </summary>
        private PdfStringVerticalAlign verticalAlignValue;

        /// <summary>
        /// Initializes a new instance of PdfBatesNumberAppearance class.
        /// </summary>
        public PdfBatesNumberAppearance()
        {
            // The defaults are 8-point Helvetica, the default RGB colour and the origin point; the
            // alignments keep their enum defaults.
            this.fontValue = new PdfStandardFont(PdfStandardFontFace.Helvetica, 8);
            this.brushValue = new PdfBrush(new PdfRgbColor());
            this.locationValue = new PdfPoint(0, 0);
        }

        /// <summary>
        /// Gets or sets the font to use when drawing Bates number text.
        /// </summary>
        public PdfFont Font
        {
            get
            {
                return this.fontValue;
            }

            set
            {
                // Font, Brush and Location reject null, so WriteBatesNumber can use them without
                // checking.
                if (value == null)
                {
                    throw new ArgumentNullException("Font");
                }

                this.fontValue = value;
            }
        }

        /// <summary>
        /// Gets or set the brush to use when drawing Bates number text.
        /// </summary>
        public PdfBrush Brush
        {
            get
            {
                return this.brushValue;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Brush");
                }

                this.brushValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the point that specifies the location of the origin point to use when drawing Bates number text.
        /// </summary>
        public PdfPoint Location
        {
            get
            {
                return this.locationValue;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Location");
                }

                this.locationValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of the Bates number text.
        /// </summary>
        public PdfStringHorizontalAlign HorizontalAlign
        {
            get
            {
                return this.horizontalAlignValue;
            }

            set
            {
                this.horizontalAlignValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of the Bates number text.
        /// </summary>
        public PdfStringVerticalAlign VerticalAlign
        {
            get
            {
                return this.verticalAlignValue;
            }

            set
            {
                this.verticalAlignValue = value;
            }
        }
    }
}
