using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.FlowDocument;
using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Provides page defaults for a flow document.
    /// </summary>
    public class PdfFlowPageDefaults
    {
        private double width;
        private double height;
        private int rotation;
        private PdfFlowContentMargins margins;

        /// <summary>
        /// Initializes a new instance of the PdfFlowPageDefaults class.
        /// </summary>
        public PdfFlowPageDefaults()
            : this(612, 792)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfFlowPageDefaults class.
        /// </summary>
        /// <param name="width">Width of the default page size.</param>
        /// <param name="height">Height of the default page size.</param>
        public PdfFlowPageDefaults(double width, double height)
        {
            // The width and height are stored without any check, so zero or negative values are
            // accepted.
            this.width = width;
            this.height = height;
            this.rotation = 0;
            // Every margin defaults to 36 points, which is half an inch.
            this.margins = new PdfFlowContentMargins(36);
        }

        /// <summary>
        /// Initializes a new instance of the PdfFlowPageDefaults class.
        /// </summary>
        /// <param name="source">A source PdfFlowPageDefaults instance.</param>
        public PdfFlowPageDefaults(PdfFlowPageDefaults source)
        {
            this.width = source.width;
            this.height = source.height;
            this.rotation = source.rotation;
            // The margins are copied so that changing this instance's margins does not change
            // those of the source.
            this.margins = new PdfFlowContentMargins(source.margins);
        }

        /// <summary>
        /// Gets or sets page width.
        /// </summary>
        public double Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

        /// <summary>
        /// Gets or sets page height.
        /// </summary>
        public double Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }

        /// <summary>
        /// Gets or sets page rotation value.
        /// </summary>
        public int Rotation
        {
            get
            {
                return this.rotation;
            }
            set
            {
                // Only quarter turns are accepted; any other value throws and leaves the rotation
                // unchanged.
                switch (value)
                {
                    case 0:
                    case 90:
                    case 180:
                    case 270:
                        this.rotation = value;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("Rotation");
                }
            }
        }

        /// <summary>
        /// Gets page margins.
        /// </summary>
        public PdfFlowContentMargins Margins
        {
            get
            {
                return this.margins;
            }
        }
    }
}
