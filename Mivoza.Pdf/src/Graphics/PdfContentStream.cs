using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Provides methods and properties to build PDF content stream.
    /// </summary>
    public class PdfContentStream
    {
        #region Private Fields

        private readonly PdfGraphics graphics;

        #endregion // Private Fields

        /// <summary>
        /// Initializes new instance of PdfContentStream class.
        /// </summary>
        public PdfContentStream(PdfGraphics graphics)
        {
            // Every method writes through this graphics object's stream, so a null value is
            // rejected once here rather than in each call.
            if (graphics == null)
                throw new ArgumentNullException("graphics");

            this.graphics = graphics;
        }

        #region Public Methods

        /// <summary>
        /// Writes the raw byte into the content stream.
        /// </summary>
        /// <param name="b">The byte to write.</param>
        public void WriteByte(byte b)
        {
            // Bytes go straight into the underlying stream with no token separation. Callers must
            // supply their own whitespace between a raw write and the next operator.
            this.graphics.ContentStream.InternalStream.WriteByte(b);
        }

        /// <summary>
        /// Writes the raw bytes into the content stream.
        /// </summary>
        /// <param name="buffer">The bytes to write.</param>
        public void WriteBytes(byte[] buffer)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            // This writes the whole buffer. An empty array writes nothing, and null is rejected
            // before any write.
            this.WriteBytes(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Adds new content stream operator to content stream.
        /// </summary>
        /// <param name="op">The content stream operator to add to content stream.</param>
        public void AddOperator(PdfContentStreamOperator op)
        {
            // The operator writes itself into the same stream that all other methods use. Its
            // output is therefore interleaved in call order with the operators written here.
            op.Write(this.graphics.ContentStream.InternalStream);
        }

        /// <summary>
        /// Clears the graphics state stack except for the initial state, sets current transformation matrix, clipping, color space, color and text state to intial values.
        /// </summary>
        public void Clear()
        {
            // This resets the graphics object's state. As the summary says, it restores the
            // initial graphics state, transformation, clipping, color space, color and text state.
            this.graphics.Reset();
        }

        /// <summary>
        /// Resets the current transformation matrix to translate origin of content stream space to the left bottom corner of the page.
        /// </summary>
        public void ResetPdfCoordinateSystem()
        {
            // The coordinate reset is delegated to the resource node, so no matrix operator is
            // written directly here.
            this.graphics.Container.ResetPdfCoordinateSystem();
        }

        /// <summary>
        /// Resets the current transformation matrix to translate origin of content stream space to the left top corner of the page.
        /// </summary>
        public void RestoreVisualCoordinateSystem()
        {
            // This is the counterpart of ResetPdfCoordinateSystem. It moves the origin to the
            // top-left corner of the page instead.
            this.graphics.Container.RestoreVisualCoordinateSystem();
        }

        /// <summary>
        /// Writes the raw bytes into the content stream.
        /// </summary>
        /// <param name="buffer">The byte array that contains the bytes to write.</param>
        /// <param name="offset">The zero-based byte offset in buffer at which to begin copying bytes.</param>
        /// <param name="count">The number of bytes to write.</param>
        public void WriteBytes(byte[] buffer, int offset, int count)
        {
            // offset and count are passed unchecked to Stream.Write. An out-of-range value throws
            // from the stream, and nothing is written.
            this.graphics.ContentStream.InternalStream.Write(buffer, offset, count);
        }

        /// <summary>
        /// Closes, fills with specified fill mode using nonzero winding number rule as tracing algorithm and then strokes with current stroke color, line width and line join in the specified content stream for the current path object.
        /// </summary>
        public void CloseFillNonZeroStroke(PdfFillMode fillMode)
        {
            // The non-zero winding rule emits "b", and any other fill mode emits the even-odd form
            // "b*". Both close the path, then fill and stroke it.
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, fillMode == PdfFillMode.NonZeroWinding ? "b " : "b* ");
        }

        /// <summary>
        /// Fills with specified fill mode using nonzero winding number rule as tracing algorithm and then strokes with current stroke color, line width and line join in the specified content stream for the current path object.
        /// </summary>
        public void FillNonZeroStroke(PdfFillMode fillMode)
        {
            // This is the same choice between "B" and "B*" as above, but the path is not closed
            // first.
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, fillMode == PdfFillMode.NonZeroWinding ? "B " : "B* ");
        }

        /// <summary>
        /// Begins a marked-content sequence with an associated property list.
        /// </summary>
        /// <param name="tag">A name object indicating the role or significance of the point in the document.</param>        
        /// <param name="properties">A dictionary of properties or a name object that references an property list resource dictionary or a marked content information dictionary.</param>
        /// <exception cref="ArgumentNullException"><paramref name="tag"/> or <paramref name="properties"/> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="properties"/> is not of type <see cref="Mivoza.Pdf.Core.Cos.PdfCosObjectType"/>.Name or Dictionary.</exception>
        public void BeginMarkedContentWithPropertyList(PdfCosName tag, PdfCosObject properties)
        {
            if (tag == null)
                throw new ArgumentNullException("tag");
            if (properties == null)
                throw new ArgumentNullException("properties");
            if (properties.Type != PdfCosObjectType.Name && properties.Type != PdfCosObjectType.Dictionary)
                throw new ArgumentOutOfRangeException("properties", "properties must be either a dictionary or a name object.");

            // A fresh serializer is built on each call and writes straight into the page's stream,
            // so the tag and property list land before the operator. The order matters because
            // content-stream operands always precede their operator.
            var saveContext = new SaveContext(0, this.graphics.ContentStream.InternalStream, new NullSecurityHandler(), false);
            // The tag is written first and the properties second. That gives the "/Tag properties
            // BDC" form, where the first operand is the tag.
            tag.WriteTo(saveContext, 0);
            // Properties may be either an inline dictionary or a name that refers to a property
            // list resource. Other object types are rejected above, before anything has been
            // written, so a rejected call leaves the stream untouched.
            properties.WriteTo(saveContext, 0);

            // The leading space separates the operator from the last byte of the serialized
            // properties. The trailing space separates it from whatever is written next.
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, " BDC ");
        }

        /// <summary>
        /// Begins an inline image object.
        /// </summary>
        public void BeginInlineImage()
        {
            // "BI", "ID" and "EI" must be written in that order, with image dictionary entries and
            // data in between. No check of that order is made here.
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "BI ");
        }

        /// <summary>
        /// Begins a marked-content sequence.
        /// </summary>
        /// <param name="tag">A name object indicating the role or significance of the point in the document.</param> 
        /// <exception cref="ArgumentNullException"><paramref name="tag"/> is null.</exception>
        public void BeginMarkedContent(PdfCosName tag)
        {
            if (tag == null)
                throw new ArgumentNullException("tag");

            var tagValue = tag.Value;
            // The tag's raw value is passed through PdfUtils.EscapeName before it is
            // written. The result is emitted directly before "BMC", so it must already be a
            // complete name token.
            tagValue = PdfUtils.EscapeName(tagValue, true);

            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, tagValue + " BMC ");
        }

        /// <summary>
        /// Begins a text object.
        /// </summary>
        /// <remarks>
        /// The matrices for text space and text line are set to the identity matrix. Text space is then equal to current user space. Text-showing and text-positioning operators can now be used.
        /// </remarks>
        public void BeginText()
        {
            // "BT" and "ET" must pair up, and text objects cannot nest. Pairing is left entirely
            // to callers.
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "BT ");
        }

        /// <summary>
        /// Begins a compatibility section.
        /// </summary>
        /// <remarks>
        /// Unknown operators throughout the compatibility section shall be ignored without error.
        /// </remarks>
        public void BeginCompatibilitySection()
        {
            // "BX" and "EX" sections may nest, but each "BX" needs a matching "EX".
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "BX ");
        }

        /// <summary>
        /// Appends a cubic Bézier curve to the current path. The curve extends from the current point to the point (x3, y3), using the current point and (x1, y1), (x2, y2) as the Bézier control points.
        /// </summary>
        /// <param name="x1">First (x) coordinate of non-first Bézier control point.</param>
        /// <param name="y1">First (y) coordinate of non-first Bézier control point.</param>
        /// <param name="x2">First (x) coordinate of last Bézier control point.</param>
        /// <param name="y2">First (y) coordinate of last Bézier control point.</param>
        /// <param name="x3">First (x) coordinate of final point of curve.</param>
        /// <param name="y3">First (y) coordinate of final point of curve.</param>
        public void CCurveTo(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            // All six coordinates are written as operands before "c", in the order x1 y1 x2 y2 x3
            // y3 that the operator expects.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { x1, y1, x2, y2, x3, y3 });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "c ");
        }

        /// <summary>
        /// Concatenates matrix defined by six numbers to the current transformation matrix.
        /// </summary>
        /// <param name="a">First number of the three by three matrix.</param>
        /// <param name="b">Second number of the three by three matrix.</param>
        /// <param name="c">Third number of the three by three matrix.</param>
        /// <param name="d">Fourth number of the three by three matrix.</param>
        /// <param name="e">Fifth number of the three by three matrix.</param>
        /// <param name="f">Sixth number of the three by three matrix.</param>
        public void ConcatenateMatrix(double a, double b, double c, double d, double e, double f)
        {
            // The six numbers form the matrix [a b c d e f]. For example, "1 0 0 1 10 20 cm"
            // translates the origin by (10, 20).
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { a, b, c, d, e, f });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "cm ");
        }

        /// <summary>
        /// Sets the current color space to use for filling paths.
        /// </summary>
        /// <param name="colorSpace">The PdfColorSpace instance to set as current fill color space.</param>
        /// <exception cref="ArgumentNullException">colorspace is null</exception>
        public void SetFillColorSpace(PdfColorSpace colorSpace)
        {
            if (colorSpace == null)
                throw new ArgumentNullException("colorSpace");

            // The color space is resolved to a resource name through the graphics object's
            // resource node. That name is the only operand of cs, so it must be registered where
            // the page resources can find it.
            var name = this.graphics.Container.AddColorSpaceResource(colorSpace);
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, name + " cs ");
        }


        /// <summary>
        /// Sets the current color space to use for stroking paths.
        /// </summary>
        /// <param name="colorSpace">The PdfColorSpace instance to set as current fill color space.</param>
        /// <exception cref="ArgumentNullException">colorspace is null</exception>
        public void SetStrokeColorSpace(PdfColorSpace colorSpace)
        {
            if (colorSpace == null)
                throw new ArgumentNullException("colorSpace");

            // This resolves to a resource name the same way as SetFillColorSpace, but emits the
            // stroking operator CS.
            var name = this.graphics.Container.AddColorSpaceResource(colorSpace);
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, name + " CS ");
        }

        /// <summary>
        /// Sets the current line dash pattern in the graphics state.
        /// </summary>
        /// <param name="dashPhase">The line dash phase.</param>
        /// <param name="dashPattern">The array of dash pattern lengths.</param>        
        public void SetLineDashPattern(double dashPhase, double[] dashPattern)
        {
            // The dash array is always bracketed. A null or empty pattern produces "[]", which
            // means a solid line, as in "[] 0 d".
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "[");
            if (dashPattern != null && dashPattern.Length > 0)
            {
                ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, dashPattern);
            }
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "]");

            // The phase is written after the closing bracket. For example, a pattern of {3, 2}
            // with phase 1 produces "[3 2] 1 d".
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { dashPhase });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "d ");
        }

        /// <summary>
        /// Paints the specified image XObject.
        /// </summary>
        /// <param name="image">The image to paint.</param>
        /// <remarks>
        /// Referenced resources must be added to resources dictionary.
        /// </remarks>
        public void ShowImage(PdfImage image)
        {
            // The image's dictionary is registered as an XObject resource, and the returned name
            // is the Do operand. The image must not be null, because its CosDictionary is read
            // without a check.
            var name = this.graphics.Container.AddXObjectResource(image.CosDictionary);
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, name + " Do ");
        }

        /// <summary>
        /// Paints the specified form XObject.
        /// </summary>
        /// <param name="xObject">The form XObject to paint.</param>
        /// <remarks>
        /// Referenced resources must be added to resources dictionary.
        /// </remarks>
        public void ShowFormXObject(PdfFormXObject xObject)
        {
            // The form XObject goes through the same registration path as images and is painted
            // with the same Do operator. A null xObject fails when CosDictionary is accessed.
            var name = this.graphics.Container.AddXObjectResource(xObject.CosDictionary);
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, name + " Do ");
        }

        /// <summary>
        /// Designate a marked-content point with an associated property list.
        /// </summary>
        /// <param name="tag">A name object indicating the role or significance of the point in the document.</param>        
        /// <param name="properties">A dictionary of properties or a name object that references an property list resource dictionary or a marked content information dictionary.</param>
        /// <exception cref="ArgumentNullException"><paramref name="tag"/> or <paramref name="properties"/> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="properties"/> is not of type <see cref="Mivoza.Pdf.Core.Cos.PdfCosObjectType"/>.Name or Dictionary.</exception>
        public void DefineMarkedContentPointWithPropertyList(PdfCosName tag, PdfCosObject properties)
        {
            if (tag == null)
                throw new ArgumentNullException("tag");
            if (properties == null)
                throw new ArgumentNullException("properties");
            if (properties.Type != PdfCosObjectType.Name && properties.Type != PdfCosObjectType.Dictionary)
                throw new ArgumentOutOfRangeException("properties", "properties must be either a dictionary or a name object.");

            // This is the same serialization sequence as BeginMarkedContentWithPropertyList. It
            // must stay tag first, then properties, then the operator, or readers will misparse
            // the DP operands.
            var saveContext = new SaveContext(0, this.graphics.ContentStream.InternalStream, new NullSecurityHandler(), false);
            tag.WriteTo(saveContext, 0);
            properties.WriteTo(saveContext, 0);

            // The leading space keeps "DP" from running into a dictionary or name that was just
            // serialized.
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, " DP ");
        }

        /// <summary>
        /// Ends an inline image object.
        /// </summary>
        public void EndInlineImage()
        {
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "EI ");
        }

        /// <summary>
        /// Ends a marked-content sequence.
        /// </summary>
        public void EndMarkedContent()
        {
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "EMC ");
        }

        /// <summary>
        /// Ends a text object.
        /// </summary>
        public void EndText()
        {
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "ET ");
        }

        /// <summary>
        /// Ends a compatibility section.
        /// </summary>
        public void EndCompatibilitySection()
        {
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "EX ");
        }

        /// <summary>
        /// Fills path with specified fill mode, using the current fill color.
        /// </summary>
        public void FillPath(PdfFillMode fillMode)
        {
            // Fill mode NonZeroWinding emits "f". Every other value falls back to the even-odd
            // form "f*".
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, fillMode == PdfFillMode.NonZeroWinding ? "f " : "f* ");
        }

        /// <summary>
        /// Sets gray fill color using DeviceGray color space.
        /// </summary>
        /// <param name="g">The gray fill color in range of 0.0 - 1.0.</param>
        public void SetGrayFillColor(double g)
        {
            // Gray is clamped into the range 0 to 1. For example, -0.5 is written as 0 and 1.7 is
            // written as 1.
            g = g < 0.0 ? 0.0 : (g > 1.0 ? 1.0 : g);
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { g });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "g ");
        }

        /// <summary>
        /// Sets gray stroke color using DeviceGray color space.
        /// </summary>
        /// <param name="g">The gray stroke color in range of 0.0 - 1.0.</param>
        public void SetGrayStrokeColor(double g)
        {
            // This applies the same clamping as the fill gray, so out-of-range input never reaches
            // the "G" operand.
            g = g < 0.0 ? 0.0 : (g > 1.0 ? 1.0 : g);
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { g });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "G ");
        }


        /// <summary>
        /// Sets graphics state parameters from specified graphics state.
        /// </summary>
        /// <param name="gs">The graphics state to use.</param>
        /// <remarks>
        /// Referenced resources must be added to resources dictionary.
        /// </remarks>
        public void SetExtendedGraphicsState(PdfExtendedGraphicState gs)
        {
            // The extended graphics state is registered as a resource, and the returned name is
            // the only operand of gs. No null check is made here before registration.
            var name = this.graphics.Container.AddGraphicsStateResource(gs);
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, name + " gs ");
        }

        /// <summary>
        /// Closes current subpath by drawing a straight line back to its start point, continuing the path in current line join style.
        /// </summary>
        public void CloseSubpath()
        {
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "h ");
        }

        /// <summary>
        /// Sets the flatness parameter of the graphics state.
        /// </summary>
        /// <param name="flatness">A number in the range 0 to 100.</param>
        public void SetFlatnessTolerance(double flatness)
        {
            // Flatness is clamped into the range 0 to 100. For example, 150 is written as 100.
            flatness = flatness < 0.0 ? 0.0 : (flatness > 100.0 ? 100.0 : flatness);
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { flatness });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "i ");
        }

        /// <summary>
        /// Begins inline image data stream in content stream.
        /// </summary>
        /// <remarks>
        /// If the image filter is a filter that supports end-of-data closing, such as AHx or RL, the EI marker is provided by the filter. In other cases, the PDF creator must precede the EI marker with whitespace.
        /// </remarks>
        public void BeginInlineImageData()
        {
            // The image data that follows is raw bytes, so it should be written with WriteBytes
            // after this call.
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "ID ");
        }

        /// <summary>
        /// Sets the line join parameter in the graphics state.
        /// </summary>
        /// <param name="lineJoin">The line join parameter value.</param>
        public void SetLineJoin(PdfLineJoin lineJoin)
        {
            // The enum's integer value is written as the operand. For "j", the value maps directly
            // to the PDF line join number.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { (int)lineJoin });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "j ");
        }

        /// <summary>
        /// Sets the line cap style in the graphics state.
        /// </summary>
        /// <remarks>
        /// Value of line cap determines how the end of a line is drawn.
        /// </remarks>
        /// <param name="lineCap">The line cap parameter value.</param>
        public void SetLineCap(PdfLineCap lineCap)
        {
            // The enum's integer value is the "J" operand. Its numeric values must match the PDF
            // line cap codes.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { (int)lineCap });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "J ");
        }


        /// <summary>
        /// Sets CMYK fill color using DeviceCMYK color space.
        /// </summary>
        /// <param name="c">The cyan stroke color in range of 0.0 - 1.0.</param>
        /// <param name="m">The magenta stroke color in range of 0.0 - 1.0.</param>
        /// <param name="y">The yellow stroke color in range of 0.0 - 1.0.</param>
        /// <param name="k">The black stroke color in range of 0.0 - 1.0.</param>
        public void SetCmykFillColor(double c, double m, double y, double k)
        {
            // The CMYK components are written as given, without the clamping used for gray.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { c, m, y, k });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "k ");
        }

        /// <summary>
        /// Sets CMYK stroke color using DeviceCMYK color space.
        /// </summary>
        /// <param name="c">The cyan stroke color in range of 0.0 - 1.0.</param>
        /// <param name="m">The magenta stroke color in range of 0.0 - 1.0.</param>
        /// <param name="y">The yellow stroke color in range of 0.0 - 1.0.</param>
        /// <param name="k">The black stroke color in range of 0.0 - 1.0.</param>
        public void SetCmykStrokeColor(double c, double m, double y, double k)
        {
            // The components are written unclamped, in the same way as SetCmykFillColor.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { c, m, y, k });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "K ");
        }

        /// <summary>
        /// Appends a straight line to a path. The operation appends a straight line segment from the current point to the point (x,y).
        /// </summary>
        /// <param name="x">The x coordinate of the line end.</param>
        /// <param name="y">The y coordinate of the line end.</param>
        public void LineTo(double x, double y)
        {
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { x, y });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "l ");
        }

        /// <summary>
        /// Begins a new subpath by moving the current point to coordinates (x, y), omitting any connecting line segment.
        /// </summary>
        /// <param name="x">The x coordinate to move to to.</param>
        /// <param name="y">The y coordinate to move to to.</param>
        public void MoveTo(double x, double y)
        {
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { x, y });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "m ");
        }

        /// <summary>
        /// Sets the miter limit in the graphics state.
        /// </summary>
        /// <remarks>
        /// When two line segments meet at a sharp angle and mitered joins have been specified as the line join style, it is possible for the miter to extend far beyond the thickness of the line stroking the path.
        /// </remarks>
        /// <param name="miterLimit">he miter limit. The value of miter limit must be greater than or equal to 1.</param>
        public void SetMiterLimit(double miterLimit)
        {
            // The miter limit is not checked against the minimum of 1 mentioned in the parameter
            // documentation. It is written exactly as passed.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { miterLimit });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "M ");
        }

        /// <summary>
        /// Designate a marked-content point.
        /// </summary>
        /// <param name="tag">A name object indicating the role or significance of the point in the document.</param> 
        /// <exception cref="ArgumentNullException"><paramref name="tag"/> is null.</exception>
        public void DefineMarkedContentPoint(PdfCosName tag)
        {
            if (tag == null)
                throw new ArgumentNullException("tag");

            var tagValue = tag.Value;
            // This uses the same tag conversion as BeginMarkedContent. The converted value is
            // written immediately before "MP".
            tagValue = PdfUtils.EscapeName(tagValue, true);

            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, tagValue + " MP ");
        }

        /// <summary>
        /// Ends path without filling or stroking.
        /// </summary>
        /// <remarks>
        /// This operator shall be a path-painting no-op used primarily for the side effect of changing the current clipping path.
        /// </remarks>
        public void EndPath()
        {
            // "n" ends the path without painting it. It is typically written right after "W" or
            // "W*" so that the clip is applied without drawing anything.
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "n ");
        }

        /// <summary>
        /// Saves the current graphics state.
        /// </summary>
        public void SaveGraphicsState()
        {
            // Every "q" written here must be matched by a "Q" later in the same stream. No count
            // of open saves is kept here.
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "q ");
        }

        /// <summary>
        /// Restores the current graphics state.
        /// </summary>
        /// <remarks>
        /// Changes that were made to the graphics state since last time when graphics state was saved are erased and stored settings are restored back.
        /// </remarks>
        public void RestoreGraphicsState()
        {
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "Q ");
        }

        /// <summary>
        /// Appends rectangle to current path.
        /// </summary>
        /// <param name="x">X coordinate of the lower-left corner of the rectangle.</param>
        /// <param name="y">Y coordinate of the lower-left corner of the rectangle.</param>
        /// <param name="width">The width of the rectangle.</param>
        /// <param name="height">The heigth of the rectangle.</param>
        public void Rectangle(double x, double y, double width, double height)
        {
            // The operands are the corner, then the width and height, not a second corner. For
            // example, (10, 20, 100, 50) spans from x = 10 to 110 and from y = 20 to 70.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { x, y, width, height });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "re ");
        }

        /// <summary>
        /// Sets RGB fill color using DeviceRGB color space.
        /// </summary>
        /// <param name="r">The red fill color in range of 0.0 - 1.0.</param>
        /// <param name="g">The green fill color in range of 0.0 - 1.0.</param>
        /// <param name="b">The blue fill color in range of 0.0 - 1.0.</param>
        public void SetRgbFillColor(double r, double g, double b)
        {
            // The RGB components are written unclamped. Values outside the range 0 to 1 reach the
            // output unchanged.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { r, g, b });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "rg ");
        }

        /// <summary>
        /// Sets RGB stroke color using DeviceRGB color space.
        /// </summary>
        /// <param name="r">The red fill color in range of 0.0 - 1.0.</param>
        /// <param name="g">The green fill color in range of 0.0 - 1.0.</param>
        /// <param name="b">The blue fill color in range of 0.0 - 1.0.</param>
        public void SetRgbStrokeColor(double r, double g, double b)
        {
            // The RGB stroke components are written as given, without clamping.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { r, g, b });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "RG ");
        }

        /// <summary>
        /// Closes, then strokes with current stroke color, line width and line join in the specified content stream for the current path object.
        /// </summary>
        public void CloseAndStrokePath()
        {
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "s ");
        }

        /// <summary>
        /// Strokes with current stroke color, line width and line join in the specified content stream for the current path object.
        /// </summary>
        public void StrokePath()
        {
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "S ");
        }

        /// <summary>
        /// Sets fill color using the current fill color space. The number of operands depends on the color space.
        /// </summary>
        /// <param name="color">The array of color operands.</param>
        public void SetFillColor(double[] color)
        {
            // A null or empty array is passed straight to the number writer. The operand count
            // must match the current fill color space.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, color);
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "sc ");
        }

        /// <summary>
        /// Sets stroke color using the current stroke color space. The number of operands depends on the color space.
        /// </summary>
        /// <param name="color">The array of color operands.</param>
        public void SetStrokeColor(double[] color)
        {
            // The operand count must match the current stroke color space, and no check is made
            // here.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, color);
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "SC ");
        }

        #region Patterns

        /// <summary>
        /// Sets fill color using the current fill color space.
        /// </summary>
        /// <param name="color">The array of color operands.</param>
        public void SetFillColorN(double[] color)
        {
            // The cast on null picks the (double[], PdfPattern) overload. Without the cast, the
            // call would be ambiguous between overloads.
            this.SetFillColorN(color, (PdfPattern)null);
        }

        /// <summary>
        /// Sets the fill pattern using the current fill color space.
        /// </summary>
        /// <param name="pattern">The pattern to set as new fill pattern.</param>
        public void SetFillColorN(PdfPattern pattern)
        {
            // The cast on null selects the two-argument overload with no color components.
            this.SetFillColorN((double[])null, pattern);
        }

        /// <summary>
        /// Sets stroke color using the current stroke color space.
        /// </summary>
        /// <param name="color">The array of color operands.</param>
        public void SetStrokeColorN(double[] color)
        {
            // This forwards to the two-argument overload with no pattern, so only the color
            // operands are written before SCN.
            SetStrokeColorN(color, (PdfPattern)null);
        }

        /// <summary>
        /// Sets the stroke pattern using the current stroke color space.
        /// </summary>
        /// <param name="pattern">The pattern to set as new stroke pattern.</param>
        public void SetStrokeColorN(PdfPattern pattern)
        {
            // This forwards with no color components, so only the pattern name precedes SCN.
            SetStrokeColorN((double[])null, pattern);
        }

        /// <summary>
        /// Sets fill color or pattern using the current fill color space.
        /// </summary>
        /// <remarks>
        /// The number of operands depends on the color space.
        /// </remarks>
        /// <param name="color">The array of color operands or null.</param>
        /// <param name="pattern">The pattern to set as new fill pattern or null.</param>
        public void SetFillColorN(double[] color, PdfPattern pattern)
        {
            // A null color writes no numeric operands, which is the form used for an
            // uncolored-free pattern call. A non-null color comes before the pattern name, so a
            // tiling pattern with components writes "c1 c2 c3 /P1 scn".
            if (color != null)
                ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, color);
            // The pattern name must be the last operand before scn. For this reason it is written
            // after any color components and never before them.
            if (pattern != null)
            {
                var patternName = this.graphics.Container.AddPatternResource(pattern);
                ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, patternName + " ");
            }
            // scn is always emitted, even when both color and pattern are null. In that case the
            // operator has no operands.
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "scn ");
        }

        /// <summary>
        /// Sets stroke color or pattern using the current stroke color space.
        /// </summary>
        /// <remarks>
        /// The number of operands depends on the color space.
        /// </remarks>
        /// <param name="color">The array of color operands or null.></param>
        /// <param name="pattern">The pattern to set as new stroke pattern or null.</param>
        public void SetStrokeColorN(double[] color, PdfPattern pattern)
        {
            // Color components are written before the pattern name, mirroring SetFillColorN, but
            // they apply to stroking.
            if (color != null)
                ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, color);
            if (pattern != null)
            {
                // The pattern is registered as a resource. Its name followed by a space must
                // directly precede SCN.
                var patternName = this.graphics.Container.AddPatternResource(pattern);
                ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, patternName + " ");
            }
            // SCN is emitted unconditionally, just as scn is in the fill variant.
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "SCN ");
        }
        #endregion Patterns

        #region Shading Patterns

        /// <summary>
        /// Fills the clipping area with shading pattern.
        /// </summary>
        /// <param name="sh">The PdfShading instance that represents shading pattern to use in current content stream.</param>
        /// <exception cref="ArgumentNullException"><paramref name="sh"/> is null</exception>
        public void ShowShading(PdfShading sh)
        {
            if (sh == null)
                throw new ArgumentNullException("sh");

            // The shading is registered as a resource, and its name is emitted before sh. sh
            // paints the shading over the current clipping area, so it needs no path operators
            // before it.
            var name = this.graphics.Container.AddShadingResource(sh);
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, name + " sh ");
        }

        #endregion

        #region Text
        /// <summary>
        /// Moves to the start of next text line.
        /// </summary>
        public void MoveToStartOfNextTextLine()
        {
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "T* ");
        }

        /// <summary>
        /// Sets the character spacing parameter in the graphics state.
        /// </summary>
        /// <param name="characterSpacing">The character spacing parameter value.</param>
        public void SetCharacterSpacing(double characterSpacing)
        {
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { characterSpacing });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "Tc ");
        }

        /// <summary>
        /// Moves current position to start the next line, offset from current position by (tx, ty).
        /// </summary>
        /// <param name="tx">The x value that defines the start of the next line relative to the start of the current line.</param>
        /// <param name="ty">The y value that defines the start of the next line relative to the start of the current line.</param>
        public void MoveTextPosition(double tx, double ty)
        {
            // The offset is relative to the start of the current line, not to the current glyph
            // position.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { tx, ty });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "Td ");
        }

        /// <summary>
        /// Moves current position to start the next line, offset from current position by (tx, ty). Sets the leading parameter in the text state.
        /// </summary>
        /// <param name="tx">The x value that defines the start of the next line relative to the start of the current line.</param>
        /// <param name="ty">The y value that defines the start of the next line relative to the start of the current line and equals the negative TextLeading.</param>
        public void MoveTextPositionAndSetLeading(double tx, double ty)
        {
            // "TD" also sets the leading to -ty. For example, "0 -14 TD" moves down 14 and sets
            // the leading to 14.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { tx, ty });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "TD ");
        }

        /// <summary>
        /// Sets the text font and font size parameters in the graphics state.
        /// </summary>
        /// <param name="font">The text font parameter.</param>
        /// <param name="size">The font size parameter.</param>
        /// <remarks>
        /// The Tf operator must be used in content stream whenever the text font or the font size parameters of the text state are to be changed.
        /// </remarks>
        public void SetTextFontAndSize(PdfFont font, double size)
        {
            if (font == null)
                throw new ArgumentNullException("font");

            // The font is mapped to a resource name, which is written before the size. The Tf
            // operand order is name first, then size, as in "/F1 12 Tf".
            var fontResource = this.graphics.Container.AddFontResource(font);
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, fontResource + " ");
            // The size is written as a plain number operand. Zero or negative values are passed
            // through unchanged.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { size });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "Tf ");
        }

        /// <summary>
        /// Writes text to the content stream.
        /// </summary>
        /// <param name="text">The text to show.</param>
        /// <exception cref="ArgumentNullException"><paramref name="text"/> is null.</exception>
        public void ShowText(PdfCosBinaryString text)
        {
            if (text == null)
                throw new ArgumentNullException("text");

            // The string is serialized through the object writer rather than written as raw text,
            // so the output is a proper string operand ahead of Tj.
            var saveContext = new SaveContext(0, this.graphics.ContentStream.InternalStream, new NullSecurityHandler(), false);
            text.WriteTo(saveContext, 0);
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "Tj ");
        }

        /// <summary>
        /// Shows text, allowing individual glyph positioning.
        /// </summary>
        /// <param name="textArray">The array consisting of strings and numbers.</param>
        public void ShowTextArray(PdfCosArray textArray)
        {
            if (textArray == null)
                throw new ArgumentNullException("textArray");

            // The array is serialized as one operand, with strings and numbers mixed. Numbers
            // inside it adjust glyph positions for TJ.
            var saveContext = new SaveContext(0, this.graphics.ContentStream.InternalStream, new NullSecurityHandler(), false);
            textArray.WriteTo(saveContext, 0);
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "TJ ");
        }

        /// <summary>
        /// Sets the text leading parameter in the text state.
        /// </summary>
        /// <param name="textLeading">the text leading parameter value.</param>
        public void SetTextLeading(double textLeading)
        {
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { textLeading });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "TL ");
        }

        /// <summary>
        /// Sets the text matrix and the text line matrix.
        /// </summary>
        /// <param name="a">First operand of transformation matrix.</param>
        /// <param name="b">Second operand of transformation matrix.</param>
        /// <param name="c">Third operand of transformation matrix.</param>
        /// <param name="d">Fourth operand of transformation matrix.</param>
        /// <param name="e">Fifth operand of transformation matrix.</param>
        /// <param name="f">Sixth operand of transformation matrix.</param>
        public void SetTextMatrix(double a, double b, double c, double d, double e, double f)
        {
            // "Tm" replaces both the text matrix and the text line matrix. The values are not
            // concatenated with the previous ones.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { a, b, c, d, e, f });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "Tm ");
        }

        /// <summary>
        /// Sets the text rendering mode parameter in the graphics state.
        /// </summary>
        /// <param name="textRenderingMode">The text rendering mode parameter value.</param>
        public void SetTextRendering(PdfTextRenderingMode textRenderingMode)
        {
            // The rendering mode is written through the integer writer, so the output is a whole
            // number such as "2 Tr" rather than a decimal.
            ContentStreamWriter.WriteIntegers(this.graphics.ContentStream.InternalStream, new long[] { (int)textRenderingMode });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "Tr ");
        }

        /// <summary>
        /// Sets the text rise parameter in the graphics state in the graphics state.
        /// </summary>
        /// <param name="textRise">The text rise parameter value.</param>
        public void SetTextRise(double textRise)
        {
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { textRise });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "Ts ");
        }

        /// <summary>
        /// Sets the word spacing parameter in the graphics state.
        /// </summary>
        /// <param name="wordSpacing">The word spacing parameter.</param>
        public void SetWordSpacing(double wordSpacing)
        {
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { wordSpacing });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "Tw ");
        }

        /// <summary>
        /// Sets the horizontal scaling parameter in the graphics state.
        /// </summary>
        /// <param name="horizontalScaling">The horizontal scaling parameter value.</param>
        public void SetTextHorizontalScaling(double horizontalScaling)
        {
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { horizontalScaling });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "Tz ");
        }

        #endregion // Text

        /// <summary>
        /// Appends a cubic Bézier curve to the current path. The curve extends from the current point to the point (x3, y3), using the current point and (x2,y2) as the Bézier control points.
        /// </summary>
        /// <param name="x2">First (x) coordinate of non-first Bézier control point</param>
        /// <param name="y2">First (y) coordinate of non-first Bézier control point</param>
        /// <param name="x3">First (x) coordinate of final point of curve</param>
        /// <param name="y3">First (y) coordinate of final point of curve</param>
        public void VCurveTo(double x2, double y2, double x3, double y3)
        {
            // In "v", the current point serves as the first control point, so only x2, y2, x3 and
            // y3 are written.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { x2, y2, x3, y3 });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "v ");
        }

        /// <summary>
        /// Sets the line width.
        /// </summary>
        /// <param name="lineWidth">The line width value.</param>
        /// <remarks>
        /// It's a good practice to set the intial line width at the start of each PDF page to maintain consistency in visual appearence.
        /// </remarks>
        public void SetLineWidth(double lineWidth)
        {
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { lineWidth });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "w ");
        }

        /// <summary>
        /// Modifies the current clipping path by intersecting it with the current path.
        /// </summary>
        /// <param name="fillMode">Determines the algorithm to use to determine the points within the clipping path.</param>
        /// <remarks>
        /// This operator reads only until this point and establishes the new clipping path as a side effect.
        /// </remarks>
        public void SetClipPath(PdfFillMode fillMode)
        {
            // This chooses between the "W" and "W*" clip rules in the same way. The clip takes
            // effect only after the next path-painting operator, such as "n".
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, fillMode == PdfFillMode.NonZeroWinding ? "W " : "W* ");
        }

        /// <summary>
        /// Appends a cubic Bézier curve to the current path.
        /// </summary>
        /// <param name="x1">First (x) coordinate of non-first Bézier control point</param>
        /// <param name="y1">First (y) coordinate of non-first Bézier control point</param>
        /// <param name="x3">First (x) coordinate of final point of curve</param>
        /// <param name="y3">First (y) coordinate of final point of curve</param>
        /// <remarks>
        /// The curve extends from the current point to the point (x3, y3), with (x1, y1) used as the Bézier control point. 
        /// </remarks>
        public void YCurveTo(double x1, double y1, double x3, double y3)
        {
            // In "y", the end point (x3, y3) serves as the second control point.
            ContentStreamWriter.WriteNumbers((Stream)this.graphics.ContentStream.InternalStream, new double[] { x1, y1, x3, y3 });
            ContentStreamWriter.WriteString(this.graphics.ContentStream.InternalStream, "y ");
        }

        #endregion Public Methods  
    }
}
