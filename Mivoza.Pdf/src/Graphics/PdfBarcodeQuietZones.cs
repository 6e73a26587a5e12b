namespace Mivoza.Pdf.Graphics
{
    // Defines an area around the perimeter of a barcode that is free of any marks or other content.

	// Defines an area around the perimeter of a barcode that is free of any marks or other content. This area may be used by some barcode scanners to make bar measurements, so the quiet zone may be required in some circumstances.
    public class PdfBarcodeQuietZones
    {
        // Fields

        private double left;
        /// <summary>
        /// Right, Top and Bottom are protected while Left is private, so derived classes can only
        /// reach the left margin through its property.
        /// </summary>
        protected double right;
        protected double top;
        protected double bottom;

        // Constructors


        // Initializes a new instance of the PdfBarcodeQuietZones class that represents a quiet zone around the perimeter of a barcode.
        public PdfBarcodeQuietZones()
        {
        }

        // Left


        // Gets or sets the area in the left margin of a barcode that is intended to be free of any marks or other content.
        public double Left
        {
            // Values are stored as given, with no check for negative numbers, and the unit is
            // whatever the caller uses.
            get
            {
                return left;
            }
            set
            {
                // Pdf1DBarcode sets Left and Right to 2 in its constructor, so a 1D barcode starts
                // with side margins but no top or bottom margin.
                left = value;
            }
        }

        // Right


        // Gets or sets the area in the right margin of a barcode that is intended to be free of any marks or other content.
        public double Right
        {
            get
            {
                return right;
            }
            set
            {
                right = value;
            }
        }

        // Top


        // Gets or sets the area in the top margin of a barcode that is intended to be free of any marks or other content.
        public double Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
            }
        }

        // Bottom


        // Gets or sets the area in the bottom margin of a barcode that is intended to be free of any marks or other content.
        public double Bottom
        {
            get
            {
                return bottom;
            }
            set
            {
                bottom = value;
            }
        }
    }
}
