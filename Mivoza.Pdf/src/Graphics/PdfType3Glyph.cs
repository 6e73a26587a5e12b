using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents type 3 font glyph.
    /// </summary>
    public class PdfType3Glyph : PdfContentStreamContainer
    {

        #region Fields

        private byte code;

        private PdfGraphics graphics;

        private PdfSize size;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfType3Glyph"/> class.
        /// </summary>
        public PdfType3Glyph(byte code)
            : this(code, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfType3Glyph"/> class.
        /// </summary>
        public PdfType3Glyph(byte code, PdfSize size)
            : this(code, size, /* bbox */ null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfType3Glyph"/> class.<br />
        /// Glyph is a graphics object displayed to visualise character
        /// when type 3 font used in text showing operation in content stream.
        /// </summary>
        /// <param name="code">The character byte code.</param>
        /// <param name="size">The glyph size in glyph space.</param>
        /// <param name="bbox">Rectangle expressed in glyph space coordinate system that shall be large enough<br />
        /// to completely contain all marks that are painted by glyph.</param>
        public PdfType3Glyph(byte code, PdfSize size, PdfStandardRectangle bbox)
            : this(code, size, bbox, /* coloredGlyph */ false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfType3Glyph"/> class.<br />
        /// Glyph is a graphics object displayed to visualise character
        /// when type 3 font used in text showing operation in content stream.
        /// </summary>
        /// <param name="code">The character byte code.</param>
        /// <param name="size">The glyph size in glyph space.</param>
        /// <param name="bbox">Rectangle expressed in glyph space coordinate system that shall be large enough<br />
        /// to completely contain all marks that are painted by glyph.</param>
        /// <param name="coloredGlyph">True if glyph paints its own color, false if color needs to be specified in text.</param>
        public PdfType3Glyph(byte code, PdfSize size, PdfStandardRectangle bbox, bool coloredGlyph)
            : base(new PdfCosStream())
        {
            this.code = code;

            if (size == null)
            {
                size = new PdfSize(0, 0);
            }
            this.size = size;

            if (bbox == null)
            {
                bbox = new PdfStandardRectangle();
            }

            graphics = new PdfGraphics(this);
            graphics.ContentStream = contentStreamContainer as PdfCosStream;
            graphics.ContentStream.InternalStream = new PdfBlockStream();

            if (coloredGlyph)
            {
                ContentStreamWriter.WriteNumbers(graphics.ContentStream.InternalStream, new double[] { size.Width });
                ContentStreamWriter.WriteString(graphics.ContentStream.InternalStream, " 0 d0\n");
            }
            else
            {
                ContentStreamWriter.WriteNumbers(graphics.ContentStream.InternalStream, new double[] { size.Width, 0, bbox.LLX, bbox.LLY, bbox.URX, bbox.URY });
                ContentStreamWriter.WriteString(graphics.ContentStream.InternalStream, " d1\n");
            }

            PdfContentStreamWriter.WriteYDownTransform(graphics.ContentStream.InternalStream, 0, 0, size.Width, size.Height, 0);

        }

        #endregion

        internal byte Code
        {
            get
            {
                return code;
            }
        }

        #region Properties

        /// <summary>
        /// Gets graphics context of glyph.
        /// </summary>
        public PdfGraphics Graphics
        {
            get
            {
                return graphics;
            }
        }

        /// <summary>
        /// Gets width and height of glyph in glyph space.
        /// </summary>
        public PdfSize Size
        {
            get
            {
                return size;
            }
        }

        #endregion

    }
}
