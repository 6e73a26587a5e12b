using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Represents a page redaction function 
    /// </summary>
    internal class PageRedactionFunction : StyledTextFragmentParser
    {
        private byte[] copyBuffer;
        private PdfBlockStream redactionStream;
        /// <summary>
        /// Forms currently being redacted, outermost first. Nested instances share this list so a
        /// form that draws itself cannot recurse forever.
        /// </summary>
        private List<PdfCosStream> activeForms = new List<PdfCosStream>();
        /// <summary>
        /// Kept so ProcessText can rebuild the effects of the ' and " operators when it writes a TJ
        /// instead.
        /// </summary>
        private PdfContentStreamOperatorType currentTextOperator;
        private double[] currentTextOperands;

        /// <summary>
        /// Initializes a new instance of PageRedactionFunction class
        /// </summary>
        internal PageRedactionFunction()
        {
            redactionStream = new PdfBlockStream();
            copyBuffer = new byte[16384];
        }

        /// <summary>
        /// Initializes a new instance of PageRedactionFunction class
        /// </summary>
        /// <param name="state">a graphics state</param>
        internal PageRedactionFunction(PdfGraphicsState state)
            : base(state)
        {
            redactionStream = new PdfBlockStream();
            copyBuffer = new byte[16384];
        }

        /// <summary>
        /// Gets or sets a redaction stream
        /// </summary>
        internal PdfBlockStream RedactionStream
        {
            get
            {
                return redactionStream;
            }
            set
            {
                redactionStream = value;
            }
        }

        /// <summary>
        /// Handle an operator
        /// </summary>
        /// <param name="op">operator type</param>
        /// <param name="doubleOperands">double operands</param>
        /// <param name="objectOperands">object operands</param>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            // Byte span of this operator in the source content, copied verbatim when the operator
            // is not rewritten.
            long opLength = operatorEndIndex - operatorStartIndex;
            // Nothing is copied here; ProcessText writes either the redacted TJ or the original
            // bytes for these operators.
            if (op == PdfContentStreamOperatorType.ShowText || op == PdfContentStreamOperatorType.ShowText3 || op == PdfContentStreamOperatorType.ShowText4)
            {
                currentTextOperator = op;
                currentTextOperands = doubleOperands;
                base.HandleOperator(op, doubleOperands, objectOperands);
                return;
            }
            else if (op == PdfContentStreamOperatorType.ShowText2)
            {
                // TJ is handled wholly here and never reaches the base class, so RedactTextArray
                // must also move the text matrix.
                RedactTextArray(graphicsState.Peek(), context as TextParserContext, objectOperands[0] as PdfCosArray);
                return;
            }
            else if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                TextParserContext token = context as TextParserContext;
                PdfCosDictionary resources = token.Resources;
                PdfCosName xObjectName = objectOperands[0] as PdfCosName;
                PdfCosStream xObject = FindXObjectInResources(resources, xObjectName);
                if (xObject != null)
                {
                    string subtype = xObject.GetKeyValueAsString("/Subtype", "");
                    if (subtype == "/Image")
                    {
                        RedactImage(graphicsState.Peek(), context as PageRedactionToken, xObject);
                        // The Do operator is written after the image stream has been rewritten in
                        // place.
                        ContentStreamWriter.WriteString(redactionStream, xObjectName.Value + " Do\n");
                        return;
                    }
                    else if (subtype == "/Form")
                    {
                        RedactForm(graphicsState.Peek(), context as PageRedactionToken, xObject);
                        ContentStreamWriter.WriteString(redactionStream, xObjectName.Value + " Do\n");
                        return;
                    }
                }
            }
            else
            {
                // Base first, so the graphics state follows the operator. Then the original bytes
                // are copied, leaving the stream at operatorEndIndex.
                base.HandleOperator(op, doubleOperands, objectOperands);
                lexer.Stream.Position = operatorStartIndex;
                while (opLength > 0)
                {
                    int bytesRead = (int)Math.Min(opLength, copyBuffer.Length);
                    bytesRead = lexer.Stream.Read(copyBuffer, 0, bytesRead);
                    redactionStream.Write(copyBuffer, 0, bytesRead);
                    opLength -= bytesRead;
                }
            }
        }

        /// <summary>
        /// Redact a context
        /// </summary>
        /// <param name="state">a graphics state</param>
        /// <param name="token">a page redaction token</param>
        /// <param name="text">a string value</param>
        protected internal override void ProcessText(PdfGraphicsState state, TextParserContext token, PdfCosString text)
        {
            // Null means the font has no decoder or metrics, or no glyph hits a zone. The operator
            // is then copied unchanged.
            PdfCosArray result = RedactText(state, token, text, 0);
            if (result != null)
            {
                // ' is T* followed by the string, so a TJ replacement needs its own T*.
                if (currentTextOperator == PdfContentStreamOperatorType.ShowText3)
                {
                    ContentStreamWriter.WriteString(redactionStream, "\nT*\n");
                }
                else if (currentTextOperator == PdfContentStreamOperatorType.ShowText4)
                {
                    ContentStreamWriter.WriteString(redactionStream, "\n");
                    ContentStreamWriter.WriteNumbers(redactionStream, currentTextOperands[1]);
                    ContentStreamWriter.WriteString(redactionStream, "Tw ");
                    ContentStreamWriter.WriteNumbers(redactionStream, currentTextOperands[2]);
                    ContentStreamWriter.WriteString(redactionStream, "Tc T*\n");
                }
                // No encryption is applied here, so the string bytes go into the content stream as
                // they are.
                SaveContext writer = new SaveContext(0, redactionStream, new NullSecurityHandler(), false);
                result.WriteTo(writer, 0);
                ContentStreamWriter.WriteString(redactionStream, "TJ\n");
            }
            else
            {
                this.lexer.Stream.Position = operatorStartIndex;
                long remaining = operatorEndIndex - operatorStartIndex;
                while (remaining > 0)
                {
                    int size = (int)Math.Min(remaining, copyBuffer.Length);
                    size = this.lexer.Stream.Read(copyBuffer, 0, size);
                    redactionStream.Write(copyBuffer, 0, size);
                    remaining -= size;
                }
            }
        }

        /// <summary>
        /// Redact a show text 2 operator
        /// </summary>
        /// <param name="state">a graphics state</param>
        /// <param name="token">a token</param>
        /// <param name="textArray">arguments</param>
        private void RedactTextArray(PdfGraphicsState state, TextParserContext token, PdfCosArray textArray)
        {
            // Keeps the TJ array apart from bytes written before it.
            ContentStreamWriter.WriteString(redactionStream, "\n");
            PdfCosArray result = new PdfCosArray();
            // Running sum of the array's numbers, in thousandths of text space. It is passed to
            // RedactText as each string's starting offset.
            double adjustment = 0;
            for (int i = 0; i < textArray.Length; i++)
            {
                PdfCosString text = textArray[i] as PdfCosString;
                if (text != null)
                {
                    PdfCosArray redacted = RedactText(state, token, text, adjustment);
                    if (redacted != null)
                    {
                        for (int j = 0; j < redacted.Length; j++)
                        {
                            result.Add(redacted[j]);
                        }
                    }
                    else
                    {
                        // Strings with nothing to redact are kept as they are.
                        result.Add(text);
                    }
                }
                else
                {
                    result.Add(textArray[i]);
                    PdfCosNumber number = textArray[i] as PdfCosNumber;
                    if (number != null)
                    {
                        adjustment += number.Value;
                    }
                }
            }
            // TJ numbers move the text position against their sign, and the base never sees this
            // TJ, so the shift is applied here. A sum of 250 at font size 12 and scaling 1 moves
            // the matrix by -3.
            state.Tlm.Translate(-adjustment * state.FontSize / 1000d * state.HorizontalScaling, 0d);
            SaveContext writer = new SaveContext(0, redactionStream, new NullSecurityHandler(), false);
            result.WriteTo(writer, 0);
            ContentStreamWriter.WriteString(redactionStream, "TJ\n");
        }

        /// <summary>
        /// Redact a text
        /// </summary>
        /// <param name="state">a graphics state</param>
        /// <param name="token">a page redaction token</param>
        /// <param name="text">a string value</param>
        /// <param name="offset">an offset</param>
        /// <returns>an output</returns>
        private PdfCosArray RedactText(PdfGraphicsState state, TextParserContext token, PdfCosString text, double offset)
        {
            PdfCosArray output = null;
            byte[] bytes = text.BinaryValue;
            PageRedactionToken redactionToken = token as PageRedactionToken;
            // Without a decoder or metrics for the current font, null is returned and the text
            // stays as it is.
            if (token.FontDecoders.ContainsKey(state.FontDictionary))
            {
                FontDecoder decoder = token.FontDecoders[state.FontDictionary];
                List<Content.PdfTextGlyph> glyphs = decoder.DecodeGlyphs(bytes);
                for (int i = 0; i < glyphs.Count; i++)
                {
                    // Every glyph gets the TJ offset as its first corner X before layout.
                    glyphs[i].GlyphCorners[0].X = offset;
                }

                Content.PdfTextFragment fragment = new Content.PdfTextFragment();
                fragment.FontSize = state.FontSize;
                fragment.Glyphs = new Content.PdfTextGlyphCollection(glyphs);

                if (token.FontMetrics.ContainsKey(state.FontDictionary))
                {
                    PdfFontMetrics fontMetrics = token.FontMetrics[state.FontDictionary];
                    LayoutGlyphs(fragment, state, fontMetrics, null);
                    for (int i = fragment.Glyphs.Count - 1; i >= 0; i--)
                    {
                        if (fragment.Glyphs[i].CharCode == 0 && fragment.Glyphs[i].Text == " ")
                        {
                            fragment.Glyphs.RemoveAt(i);
                        }
                    }

                    // Search for glyphs within redaction region
                    List<int> intervals = new List<int>();
                    for (int i = 0; i < glyphs.Count; i++)
                    {
                        for (int j = 0; j < redactionToken.RedactionZones.Count; j++)
                        {
                            if (PdfContentStreamWriter.IntersectsPolygon(redactionToken.RedactionZones[j], glyphs[i].GlyphCorners) == true)
                            {
                                // Each branch leaves the zone loop, so a glyph counts once however
                                // many zones it touches.
                                if (intervals.Count == 0)
                                {
                                    intervals.Add(i);
                                    intervals.Add(1);
                                    break;
                                }

                                // A hit right after the last pair extends that pair; otherwise a
                                // new pair starts.
                                int lastIndex = intervals.Count;
                                if (intervals[lastIndex - 2] + intervals[lastIndex - 1] == i)
                                {
                                    intervals[lastIndex - 1] = intervals[lastIndex - 1] + 1;
                                    break;
                                }

                                intervals.Add(i);
                                intervals.Add(1);
                                break;
                            }
                        }
                    }

                    // redaction string 
                    if (intervals.Count > 0)
                    {
                        // Output alternates kept strings with negative numbers that stand in for
                        // removed glyphs, so text after a removed run keeps its place.
                        output = new PdfCosArray();
                        PdfCosString chunk = null;
                        List<byte> codeBytes = new List<byte>();
                        double width;
                        int prevEndGlyphIndex = 0;

                        for (int i = 0; i < intervals.Count; i += 2)
                        {
                            int startGlyphIndex = intervals[i];
                            int glyphCount = intervals[i + 1];

                            codeBytes.Clear();
                            for (int j = prevEndGlyphIndex; j < startGlyphIndex; j++)
                            {
                                // Char codes go out big-endian, CodeLength bytes each: 0x0102 with
                                // length 2 gives 01 02.
                                int shift = (glyphs[j].CodeLength - 1) * 8;
                                for (int k = 0; k < glyphs[j].CodeLength; k++)
                                {
                                    codeBytes.Add((byte)((glyphs[j].CharCode >> shift) & 0xff));
                                    shift -= 8;
                                }
                            }
                            if (codeBytes.Count > 0)
                            {
                                chunk = new PdfCosString();
                                chunk.BinaryValue = codeBytes.ToArray();
                                output.Add(chunk);
                            }

                            width = 0;
                            for (int j = startGlyphIndex; j < startGlyphIndex + glyphCount; j++)
                            {
                                width += glyphs[j].Width;
                            }

                            // Zero-width runs add no number.
                            if (width > 0)
                            {
                                // TJ numbers are thousandths of font size: a width of 6 at size 12
                                // gives -500, which moves the next glyph right by 6.
                                PdfCosNumber advance = new PdfCosNumber((-width * 1000) / state.FontSize);
                                output.Add(advance);
                            }

                            prevEndGlyphIndex = startGlyphIndex + glyphCount;
                        }

                        width = 0;
                        codeBytes.Clear();

                        // Glyphs after the last removed run.
                        for (int j = prevEndGlyphIndex; j < glyphs.Count; j++)
                        {
                            int shift = (glyphs[j].CodeLength - 1) * 8;
                            for (int k = 0; k < glyphs[j].CodeLength; k++)
                            {
                                codeBytes.Add((byte)((glyphs[j].CharCode >> shift) & 0xff));
                                shift -= 8;
                            }
                        }

                        if (codeBytes.Count > 0)
                        {
                            chunk = new PdfCosString();
                            chunk.BinaryValue = codeBytes.ToArray();
                            output.Add(chunk);
                        }
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Redact an image
        /// </summary>
        /// <param name="state">a graphics state</param>
        /// <param name="token">a page redaction object</param>
        /// <param name="xObject">an image to redact</param>
        private void RedactImage(PdfGraphicsState state, PageRedactionToken token, PdfCosStream xObject)
        {
            // compute region corners coordinates
            PdfPoint[] corners = new PdfPoint[4] { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
            // Image space is the unit square; the CTM maps it to the image's outline on the page.
            state.CTM.TransformPoints(corners);

            // check whether the image is within region and redact it if so
            Content.PdfVisualImage image = null;
            for (int i = 0; i < token.RedactionZones.Count; i++)
            {
                // The part of the image outline inside this zone, in page space.
                PdfPoint[] intersectionPoints = token.RedactionZones[i].ClipPolygon(corners);
                if (intersectionPoints != null && intersectionPoints.Length > 0)
                {
                    // Back to the unit square so the points can be scaled to pixels.
                    state.CTM.InverseTransformPoints(intersectionPoints);

                    if (image == null)
                    {
                        // Decoded once, and only when some zone touches the image.
                        image = Imaging.PdfImageDecoder.Decode(xObject, true);
                        if (image.ImageFormat == Content.PdfVisualImageFormat.Jpeg2000)
                        {
                            // A JPEG 2000 image leaves the method before any change to the
                            // XObject.
                            return;
                        }
                    }

                    // Bounds start inverted so the first point sets each of them.
                    int top = image.Height - 1;
                    int bottom = 0;
                    int left = image.Width - 1;
                    int right = 0;

                    for (int j = 0; j < intersectionPoints.Length; j++)
                    {
                        // Unit X to pixel column, rounded and clamped to 0..Width-1.
                        intersectionPoints[j].X = (int)(intersectionPoints[j].X * (image.Width - 1) + 0.5);
                        intersectionPoints[j].X = intersectionPoints[j].X < 0 ? 0 : intersectionPoints[j].X > image.Width - 1 ? image.Width - 1 : intersectionPoints[j].X;
                        // Y is flipped because row 0 is the image's top: with Height 100, y 0.25
                        // becomes row (int)(0.75 × 99 + 0.5) = 74.
                        intersectionPoints[j].Y = (int)((1 - intersectionPoints[j].Y) * (image.Height - 1) + 0.5);
                        intersectionPoints[j].Y = intersectionPoints[j].Y < 0 ? 0 : intersectionPoints[j].Y > image.Height - 1 ? image.Height - 1 : intersectionPoints[j].Y;

                        if (intersectionPoints[j].X < left)
                        {
                            left = (int)intersectionPoints[j].X;
                        }
                        if (intersectionPoints[j].X > right)
                        {
                            right = (int)intersectionPoints[j].X;
                        }
                        if (intersectionPoints[j].Y < top)
                        {
                            top = (int)intersectionPoints[j].Y;
                        }
                        if (intersectionPoints[j].Y > bottom)
                        {
                            bottom = (int)intersectionPoints[j].Y;
                        }
                    }

                    // Four points whose diagonals span equal X and Y distances count as a
                    // rectangle and are cleared by their bounding box.
                    if (intersectionPoints.Length == 4 &&
                        Math.Abs(intersectionPoints[0].X - intersectionPoints[2].X) == Math.Abs(intersectionPoints[1].X - intersectionPoints[3].X) &&
                        Math.Abs(intersectionPoints[0].Y - intersectionPoints[2].Y) == Math.Abs(intersectionPoints[1].Y - intersectionPoints[3].Y))
                    {
                        // redaction region is within image bounds and has rectangle shape
                        if (left == 0 && right == image.Width - 1 && top == 0 && bottom == image.Height - 1)
                        {
                            // The rectangle covers every pixel.
                            image.ClearImage();
                        }
                        else
                        {
                            image.ClearRectangle(left, top, right, bottom);
                        }
                    }
                    else
                    {
                        // redaction region doesn't have rectangle shape
                        int[][] intersections = new int[bottom - top + 1][];

                        for (int j = 0; j < intersectionPoints.Length - 1; j++)
                        {
                            TraceLine((int)intersectionPoints[j].X, (int)intersectionPoints[j].Y, (int)intersectionPoints[j + 1].X, (int)intersectionPoints[j + 1].Y,
                                intersections, top);
                        }

                        // Closing edge from the last point back to the first.
                        TraceLine((int)intersectionPoints[intersectionPoints.Length - 1].X, (int)intersectionPoints[intersectionPoints.Length - 1].Y,
                            (int)intersectionPoints[0].X, (int)intersectionPoints[0].Y, intersections, top);

                        for (int j = 0; j < intersections.Length; j++)
                        {
                            if (intersections[j] != null)
                            {
                                // Slot j is pixel row j + top.
                                image.ClearRow(intersections[j][0], intersections[j][1], j + top);
                            }
                        }
                    }
                }
            }

            if (image != null)
            {
                // 1-bit images under a CCITT filter are re-encoded with CCITT and keep
                // DecodeParms. All others become Flate with DecodeParms removed, since those
                // belonged to the replaced filter.
                if (image.BitsPerComponent * image.ColorSpace.ColorComponentCount == 1)
                {
                    string filter = xObject.GetKeyValueAsString("/Filter", "");
                    // "CCF" is the abbreviated filter name.
                    if (filter.IndexOf("CCITT") != -1 || filter.IndexOf("CCF") != -1)
                    {
                        CcittEncoder encoder = new CcittEncoder(image.Width, image.Height, image.ImageStream);
                        xObject.InternalStream = encoder.Encode();
                        xObject[PdfNames.Filter] = PdfNames.CCITTFaxDecode;
                    }
                    else
                    {
                        xObject.InternalStream = StreamFilters.EncodeFlate(image.ImageStream);
                        xObject[PdfNames.Filter] = PdfNames.FlateDecode;
                        xObject[PdfNames.DecodeParms] = null;
                    }
                }
                else
                {
                    xObject.InternalStream = StreamFilters.EncodeFlate(image.ImageStream);
                    xObject[PdfNames.Filter] = PdfNames.FlateDecode;
                    xObject[PdfNames.DecodeParms] = null;
                }
            }
        }

        /// <summary>
        /// Compute the intersection of Bresenham's line algorithm
        /// </summary>
        /// <param name="x0">Point 0 X coordinate</param>
        /// <param name="y0">Point 0 Y coordinate</param>
        /// <param name="x1">Point 1 X coordinate</param>
        /// <param name="y1">Point 1 Y coordinate</param>
        /// <param name="intersections">Intersection points array</param>
        /// <param name="offset">Y axis offset</param>
        private void TraceLine(int x0, int y0, int x1, int y1, int[][] intersections, int offset)
        {
            // Every y must lie in offset..offset + intersections.Length - 1. The caller clamps the
            // points and takes top and bottom from them.
            int dx;
            int dy;
            int i;
            int sx;
            int adv;
            int err
                ;

            // Edges always run downward in y, so the loops below walk rows y0 to y1 - 1.
            if (y0 > y1)
            {
                int temp = y0;
                y0 = y1;
                y1 = temp;

                temp = x0;
                x0 = x1;
                x1 = temp;
            }


            sx = ((dx = x1 - x0) > 0) ? 1 : -1;

            // After the swap dy is never negative, so this is a horizontal edge; it records x0 at
            // its one row.
            if ((dy = y1 - y0) <= 0)
            {
                // The first X seen in a row goes to slot 0 with -1 as a placeholder; any later X
                // overwrites slot 1.
                if (intersections[y1 - offset] == null)
                {
                    intersections[y1 - offset] = new int[2];
                    intersections[y1 - offset][0] = x0;
                    intersections[y1 - offset][1] = -1;
                }
                else
                {
                    intersections[y1 - offset][1] = x0;
                }

                return;
            }

            int absDx;
            if ((absDx = Math.Abs(dx)) == 0)
            {
                // The end row y1 is not written by this edge.
                for (i = dy; i > 0; i--)
                {
                    if (intersections[y0 - offset + dy - i] == null)
                    {
                        intersections[y0 - offset + dy - i] = new int[2];
                        intersections[y0 - offset + dy - i][0] = x0;
                        intersections[y0 - offset + dy - i][1] = -1;
                    }
                    else
                    {
                        intersections[y0 - offset + dy - i][1] = x0;
                    }
                }

                return;
            }

            // Exact diagonal: X steps by one each row.
            if (absDx == dy)
            {
                for (i = dy; i > 0; i--)
                {
                    if (intersections[y0 - offset + dy - i] == null)
                    {
                        intersections[y0 - offset + dy - i] = new int[2];
                        intersections[y0 - offset + dy - i][0] = x0;
                        intersections[y0 - offset + dy - i][1] = -1;
                    }
                    else
                    {
                        intersections[y0 - offset + dy - i][1] = x0;
                    }

                    x0 += sx;
                }

                return;
            }


            // Steep edge: X moves at most one per row, driven by the error term.
            if (dy > absDx)
            {
                if (dx >= 0)
                {
                    err = 0;
                }
                else
                {
                    // For leftward edges the error starts at -dy + 1 rather than 0, which changes
                    // the row that takes the first step.
                    err = -dy + 1;
                }

                for (i = dy; i > 0; i--)
                {
                    if (intersections[y0 - offset + dy - i] == null)
                    {
                        intersections[y0 - offset + dy - i] = new int[2];
                        intersections[y0 - offset + dy - i][0] = x0;
                        intersections[y0 - offset + dy - i][1] = -1;
                    }
                    else
                    {
                        intersections[y0 - offset + dy - i][1] = x0;
                    }

                    if ((err = err + absDx) > 0)
                    {
                        x0 += sx;
                        err -= dy;
                    }
                }

                return;
            }

            // Shallow edge: X jumps by absDx / dy per row, plus one more when the remainder builds
            // up. dx 7 and dy 2 give steps of 3 with rem 1.
            adv = (absDx / dy) * sx;

            var rem = absDx % dy;
            if (dx >= 0)
            {
                err = 0;
            }
            else
            {
                err = -dy + 1;
            }

            for (i = dy; i > 0; i--)
            {
                if (intersections[y0 - offset + dy - i] == null)
                {
                    intersections[y0 - offset + dy - i] = new int[2];
                    intersections[y0 - offset + dy - i][0] = x0;
                    intersections[y0 - offset + dy - i][1] = -1;
                }
                else
                {
                    intersections[y0 - offset + dy - i][1] = x0;
                }

                x0 += adv;

                if ((err = err + rem) > 0)
                {
                    x0 += sx;
                    err -= dy;
                }
            }
        }

        /// <summary>
        /// Redact a form
        /// </summary>
        /// <param name="state">a graphics state</param>
        /// <param name="token">a page redaction object</param>
        /// <param name="form">a form</param>
        private void RedactForm(PdfGraphicsState state, PageRedactionToken token, PdfCosStream form)
        {
            // a form that is already being redacted further up is rewritten there
            if (activeForms.Any(f => object.ReferenceEquals(f, form)))
            {
                return;
            }

            // update current context with form transformation
            PdfCosArray matrixArray = form[PdfNames.Matrix] as PdfCosArray;
            if (matrixArray != null)
            {
                PdfMatrix transformMtx = new PdfMatrix(matrixArray.ToDoubleArray());
                // A copy, so the caller's CTM is not changed by the form matrix.
                state = new PdfGraphicsState(state);
                state.CTM.Multiply(transformMtx);
            }

            // recursively redact form
            PageRedactionFunction redactionFunction = new PageRedactionFunction(state);
            // The nested instance uses the same zones and writes into its own stream.
            PageRedactionToken formToken = new PageRedactionToken(form);
            formToken.RedactionZones.AddRange(token.RedactionZones);
            redactionFunction.Context = formToken;
            redactionFunction.RedactionStream = new PdfBlockStream();
            // Shared, not copied, so forms nested deeper see the whole chain.
            redactionFunction.activeForms = activeForms;

            // Pushed before parsing and popped in finally, so an exception leaves the list
            // balanced.
            activeForms.Add(form);
            try
            {
                redactionFunction.ParseContent(form.DecodedStream, true, true);
            }
            finally
            {
                activeForms.RemoveAt(activeForms.Count - 1);
            }
            // Rewound so the whole rewritten content is compressed.
            redactionFunction.RedactionStream.Position = 0;
            // The form stream is replaced in place, so every use of this form now shows the
            // redacted content.
            form[PdfNames.Filter] = PdfNames.FlateDecode;
            form.InternalStream = StreamFilters.EncodeFlate(redactionFunction.RedactionStream);
        }
    }
}
