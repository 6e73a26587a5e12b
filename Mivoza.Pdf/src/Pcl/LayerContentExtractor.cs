using System;
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Copies the content that belongs to the optional layer named by LayerName into
    /// Output. The resources used are gathered in Resources.
    /// </summary>
    internal class LayerContentExtractor : PdfContentParser
    {
        private string layerName;
        private int markedContentDepth;
        private bool insideText;
        private SaveContext writer;
        private PdfBlockStream output;
        private PdfCosDictionary resources;
        private PdfCosDictionary xObjects = new PdfCosDictionary();
        private PdfCosDictionary fonts = new PdfCosDictionary();
        private PdfCosDictionary colorSpaces = new PdfCosDictionary();
        private PdfCosDictionary extGStates = new PdfCosDictionary();
        private PdfCosDictionary shadings = new PdfCosDictionary();
        private PdfCosDictionary patterns = new PdfCosDictionary();
        private PdfCosDictionary properties = new PdfCosDictionary();



        internal LayerContentExtractor()
            : this(new PdfGraphicsState())
        {

        }



        internal LayerContentExtractor(PdfGraphicsState initialGraphicsState)
            : base(initialGraphicsState)
        {
            output = new PdfBlockStream();
            // Operand objects are serialised through this writer into the same output stream as
            // the content.
            writer = new SaveContext(0, output, new NullSecurityHandler(), false);
            markedContentDepth = 0;
            insideText = false;

            // The output resource dictionary holds the sub-dictionaries filled during parsing.
            // These are the live objects that the handlers below write into.
            resources = new PdfCosDictionary();
            resources[PdfNames.XObject] = xObjects;
            resources[PdfNames.Font] = fonts;
            resources[PdfNames.ColorSpace] = colorSpaces;
            resources[PdfNames.ExtGState] = extGStates;
            resources[PdfNames.Shading] = shadings;
            resources[PdfNames.Pattern] = patterns;
            resources[PdfNames.Properties] = properties;
        }



        /// <summary>
        /// The /Name of the optional content group to extract. It must be set before parsing
        /// begins.
        /// </summary>
        internal string LayerName
        {
            get { return layerName; }
            set { layerName = value; }
        }



        internal PdfBlockStream Output
        {
            get { return output; }
            set
            {
                output = value;
                writer = new SaveContext(0, output, new NullSecurityHandler(), false);
            }
        }



        internal PdfCosDictionary Resources
        {
            get { return resources; }
            set { resources = value; }
        }



        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            // Operators change the state on top of the stack. q pushes a copy so that Q can
            // restore it.
            PdfGraphicsState graphicsState = this.graphicsState.Peek();

            if (op == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                this.graphicsState.Push(new PdfGraphicsState(graphicsState));
            }
            else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                this.graphicsState.Pop();
            }
            else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
            {
                HandleConcatenateMatrix(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineWidth)
            {
                HandleSetLineWidth(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineCap)
            {
                HandleSetLineCap(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineJoin)
            {
                HandleSetLineJoin(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                // XObjects and shadings are collected only while inside the layer. This keeps the
                // gathered resources limited to what the copied part uses.
                if (markedContentDepth > 0)
                {
                    PdfCosName xObjectName = objectOperands[0] as PdfCosName;
                    PdfCosStream xObject = FindXObjectInResources(context as PdfCosDictionary, xObjectName);
                    if (xObject != null)
                    {
                        xObjects[xObjectName] = xObject;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginText)
            {
                insideText = true;
                // BT resets the text matrix to the identity, so the state replayed
                // at the layer's start carries the right text position.
                HandleBeginText(graphicsState);
            }
            else if (op == PdfContentStreamOperatorType.EndText)
            {
                insideText = false;
            }
            else if (op == PdfContentStreamOperatorType.SetTextRendering)
            {
                HandleSetTextRendering(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextMatrix)
            {
                HandleSetTextMatrix(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
            {
                HandleMoveStartNextTextLine(graphicsState);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPosition)
            {
                HandleMoveTextPosition(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
            {
                HandleMoveTextPositionSetLeading(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
            {
                PdfCosName fontName = objectOperands[0] as PdfCosName;
                PdfCosDictionary dict = FindFontInResources(context as PdfCosDictionary, fontName);
                if (dict != null)
                {
                    // Fonts, ExtGStates, colour spaces and patterns are collected even outside the
                    // layer. State set before the layer starts can be replayed when the layer
                    // opens, and it needs these resources.
                    fonts[fontName] = dict;
                }

                graphicsState.FontSize = doubleOperands[1];
                graphicsState.FontDictionaryID = fontName.Value;
            }
            else if (op == PdfContentStreamOperatorType.SetGraphicsState)
            {
                PdfCosName dictName = objectOperands[0] as PdfCosName;
                PdfCosDictionary dict = FindExtGStateInResources(context as PdfCosDictionary, dictName);
                if (dict != null)
                {
                    extGStates[dictName] = dict;
                }
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
            {
                HandleSetStrokeColorSpace(graphicsState, context as PdfCosDictionary, objectOperands[0] as PdfCosName);

                PdfCosName colorSpaceName = objectOperands[0] as PdfCosName;
                graphicsState.StrokeColorSpaceID = colorSpaceName.Value;

                // Device colour spaces are built in and have no resource entry, so only named
                // colour spaces are looked up.
                if (colorSpaceName.Value != "/DeviceRGB" && colorSpaceName.Value != "/DeviceCMYK" && colorSpaceName.Value != "/DeviceGray")
                {
                    PdfCosObject colorSpaceDef = FindColorSpaceInResources(context as PdfCosDictionary, colorSpaceName);
                    if (colorSpaceDef != null)
                        colorSpaces[colorSpaceName] = colorSpaceDef;
                }
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                HandleSetFillColorSpace(graphicsState, context as PdfCosDictionary, objectOperands[0] as PdfCosName);

                PdfCosName colorSpaceName = objectOperands[0] as PdfCosName;
                graphicsState.FillColorSpaceID = colorSpaceName.Value;

                if (colorSpaceName.Value != "/DeviceRGB" && colorSpaceName.Value != "/DeviceCMYK" && colorSpaceName.Value != "/DeviceGray")
                {
                    PdfCosObject colorSpaceDef = FindColorSpaceInResources(context as PdfCosDictionary, colorSpaceName);
                    if (colorSpaceDef != null)
                        colorSpaces[colorSpaceName] = colorSpaceDef;
                }
            }

            else if (op == PdfContentStreamOperatorType.SetShading)
            {
                if (markedContentDepth > 0)
                {
                    PdfCosName objectName = objectOperands[0] as PdfCosName;
                    PdfCosDictionary shd = FindShadingInResources(context as PdfCosDictionary, objectName);
                    if (shd != null)
                    {
                        shadings[objectName] = shd;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                // The inline image dictionary is read straight from the source stream. Everything
                // from BI up to and including EI is consumed here, so the generic operator writer
                // at the end skips BeginImage.
                PdfCosDictionary imageInfoDict = lexer.ParseDictionary(workBuffer, 0, 0);

                if (markedContentDepth > 0)
                {
                    // Inside the layer, the image is written back as BI, its dictionary, and ID.
                    // The raw bytes then follow through the same writes that consume them.
                    ContentStreamWriter.WriteString(output, "\nBI\n");
                    imageInfoDict.WriteEntries(writer, 0);
                    ContentStreamWriter.WriteString(output, "\nID");
                }

                int nextByte = lexer.Stream.ReadByte();
                if (markedContentDepth > 0)
                    output.WriteByte((byte)nextByte);

                // A CR LF pair after ID is taken as a single separator, so the image data starts
                // after both bytes.
                if (nextByte == 0x0D && lexer.Stream.Peek() == 0x0A)
                {
                    nextByte = lexer.Stream.ReadByte();
                    if (markedContentDepth > 0)
                        output.WriteByte((byte)nextByte);
                }

                long length = 0;

                int width = (int)imageInfoDict.GetKeyValueAsInteger(PdfNames.W, 0);
                int height = (int)imageInfoDict.GetKeyValueAsInteger(PdfNames.H, 0);
                int bitsPerComponent = (int)imageInfoDict.GetKeyValueAsInteger("/BPC", 0);
                string filter = imageInfoDict.GetKeyValueAsString("/CS", "/Mask");

                // The uncompressed sample count is worked out only for 8-bit RGB, CMYK and Gray,
                // and for 1-bit Gray or Mask. Any other combination leaves length at 0, and the
                // marker scan below finds the end of the image.
                if (width != 0 && height != 0 && bitsPerComponent != 0)
                {
                    if (bitsPerComponent == 8)
                    {
                        switch (filter)
                        {
                            case "/RGB":
                                // For example, a 4 x 2 RGB image at 8 bits gives 4 * 2 * 3 = 24
                                // bytes. The long cast keeps large images from overflowing int.
                                length = (long)width * height * 3;
                                break;

                            case "/CMYK":
                                length = (long)width * height * 4;
                                break;

                            case "/Gray":
                                length = (long)width * height;
                                break;
                        }
                    }

                    if (bitsPerComponent == 1)
                    {
                        if (filter == "/Gray" || filter == "/Mask")
                        {
                            // 1-bit rows are padded to whole bytes. For example, width 10 and
                            // height 5 give ((10 + 7) / 8) * 5 = 2 * 5 = 10 bytes.
                            length = (((long)width + 7) / 8) * height;
                        }
                    }
                }

                if (length > 0)
                {
                    // The data is copied in blocks of at most 4096 bytes. A short or zero read
                    // ends the copy early, and the marker scan then continues from wherever the
                    // stream stopped.
                    byte[] buffer = new byte[(int)Math.Min(length, 4096L)];
                    long remaining = length;

                    while (remaining > 0)
                    {
                        int count = lexer.Stream.Read(buffer, 0, (int)Math.Min(remaining, (long)buffer.Length));
                        if (count <= 0)
                            break;

                        if (markedContentDepth > 0)
                            output.Write(buffer, 0, count);

                        remaining -= count;
                    }
                }
                else
                {
                    nextByte = lexer.Stream.ReadByte();
                    if (markedContentDepth > 0)
                        output.WriteByte((byte)nextByte);
                }

                int secondlastByte = 0;

                // A byte 0x45 ('E') followed by 0x49 ('I') counts as the end-of-image marker only
                // when whitespace follows it and the byte before the 'E' is whitespace, '>' or
                // '~'. This stops image data that happens to contain "EI" from ending the image
                // early. The check uses the byte two places back, held in secondlastByte.
                while (nextByte != -1)
                {
                    if (nextByte == 0x45)
                    {
                        nextByte = lexer.Stream.ReadByte();
                        if (markedContentDepth > 0)
                            output.WriteByte((byte)nextByte);

                        if (nextByte == 0x49 && PdfUtils.IsWhiteSpace(lexer.Stream.Peek()))
                        {
                            if (PdfUtils.IsWhiteSpace(secondlastByte) || secondlastByte == 0x3E || secondlastByte == 0x7E)
                            {
                                // A newline is written after the copied EI, so the next operator
                                // starts on a fresh line.
                                if (markedContentDepth > 0)
                                    output.WriteByte(0x0A);
                                break;
                            }
                        }
                    }

                    secondlastByte = nextByte;

                    nextByte = lexer.Stream.ReadByte();
                    if (markedContentDepth > 0)
                        output.WriteByte((byte)nextByte);
                }
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColor)
            {
                HandleSetStrokeColor(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                HandleSetStrokeColor(graphicsState, doubleOperands);

                if (objectOperands.Count > 0)
                {
                    PdfCosName patternName = objectOperands[0] as PdfCosName;
                    PdfCosDictionary pattern = FindPatternInResources(context as PdfCosDictionary, patternName);

                    if (pattern != null)
                    {
                        patterns[patternName] = pattern;
                    }

                    graphicsState.StrokePatternColorID = patternName.Value;
                }
            }
            else if (op == PdfContentStreamOperatorType.SetFillColor)
            {
                HandleSetFillColor(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorN)
            {
                HandleSetFillColor(graphicsState, doubleOperands);

                if (objectOperands.Count > 0)
                {
                    PdfCosName patternName = objectOperands[0] as PdfCosName;
                    PdfCosDictionary pattern = FindPatternInResources(context as PdfCosDictionary, patternName);

                    if (pattern != null)
                    {
                        patterns[patternName] = pattern;
                    }

                    graphicsState.FillPatternColorID = patternName.Value;
                }
            }
            else if (op == PdfContentStreamOperatorType.SetRgbStroke)
            {
                HandleSetRgbStroke(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetRgbFill)
            {
                HandleSetRgbFill(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykStroke)
            {
                HandleSetCmykStroke(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykFill)
            {
                HandleSetCmykFill(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetGrayStroke)
            {
                HandleSetGrayStroke(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetGrayFill)
            {
                HandleSetGrayFill(graphicsState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
            {
                bool includeText = markedContentDepth > 0;

                PdfCosDictionary propDict = null;

                PdfCosName propertyListType = objectOperands[0] as PdfCosName;

                PdfCosName dictName = objectOperands[1] as PdfCosName;

                if (dictName != null)
                {
                    propDict = FindPropertyInResources(context as PdfCosDictionary, dictName);
                }

                if (propertyListType.Value == "/OC" && propDict != null)
                {
                    string ocgTitle = propDict.GetKeyValueAsString("/Name", "");

                    // Matching is by the /Name entry of the /OC property dictionary. A dictionary
                    // without /Name gives the empty string, which is compared as it stands.
                    if (ocgTitle == layerName)
                    {
                        includeText = true;

                        // When the layer first opens, the output has no prior state. Each
                        // enclosing saved graphics state is written out followed by q, which
                        // rebuilds the q/Q nesting that was in effect. Then the current state is
                        // written.
                        if (markedContentDepth == 0)
                        {
                            ContentStreamWriter.WriteString(output, "\n");
                            int cgsC = this.graphicsState.Count;
                            List<PdfGraphicsState> tggs = new List<PdfGraphicsState>();
                            // The stack is drained into a list with the bottom state first. It is
                            // then pushed back in the same order, so the stack ends up unchanged.
                            // Only the first cgsC - 1 entries get a q, because the top entry is
                            // the current state.
                            while (this.graphicsState.Count > 0)
                            {
                                tggs.Insert(0, this.graphicsState.Pop());
                            }

                            for (int cs = 0; cs < cgsC; cs++)
                            {
                                if (cs < (cgsC - 1))
                                {
                                    WriteGraphicsState(output, tggs[cs]);
                                    ContentStreamWriter.WriteString(output, "q\n");
                                }
                            }
                            for (int cs = 0; cs < tggs.Count; cs++)
                            {
                                this.graphicsState.Push(tggs[cs]);
                            }

                            WriteGraphicsState(output, graphicsState);

                            // If the layer starts inside a BT block, a new BT is opened and its
                            // font, rendering mode and text matrix are restored. The following
                            // text operators then have a valid text context.
                            if (insideText)
                            {
                                ContentStreamWriter.WriteString(output, "BT\n");

                                if (!String.IsNullOrEmpty(graphicsState.FontDictionaryID))
                                {
                                    ContentStreamWriter.WriteString(output, graphicsState.FontDictionaryID + " ");
                                    ContentStreamWriter.WriteNumbers(output, graphicsState.FontSize);
                                    ContentStreamWriter.WriteString(output, "Tf\n");
                                }

                                ContentStreamWriter.WriteIntegers(output, (int)graphicsState.TextRenderingMode);
                                ContentStreamWriter.WriteString(output, "Tr\n");

                                ContentStreamWriter.WriteNumbers(output, graphicsState.Tm.M11,
                                           graphicsState.Tm.M12,
                                           graphicsState.Tm.M21, graphicsState.Tm.M22,
                                           graphicsState.Tm.TX, graphicsState.Tm.TY);

                                ContentStreamWriter.WriteString(output, "Tm\n");
                            }
                        }
                    }
                }

                // markedContentDepth counts marked-content depth only while inside the layer. Zero means
                // outside the layer. The match opens depth 1. Any BDC or BMC nested inside raises
                // it, so the matching EMC can be recognised.
                if (includeText)
                {
                    markedContentDepth++;
                }

                if (markedContentDepth > 0 && propDict != null)
                {
                    properties[dictName] = propDict;
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContent)
            {
                if (markedContentDepth > 0)
                    markedContentDepth++;
            }
            else if (op == PdfContentStreamOperatorType.EndMarkedContent)
            {
                // Depth 1 means this EMC closes the layer itself. Any open text block is closed
                // first. Then one Q is written for each q emitted when the layer opened, that is,
                // stack depth minus one.
                if (markedContentDepth == 1)
                {
                    if (insideText)
                    {
                        ContentStreamWriter.WriteString(output, "ET\n");
                    }

                    ContentStreamWriter.WriteString(output, "\nEMC\n");

                    for (int cs = 0; cs < this.graphicsState.Count - 1; cs++)
                    {
                        ContentStreamWriter.WriteString(output, "Q\n");
                    }
                }

                if (markedContentDepth > 0)
                    markedContentDepth--;
            }
            // While inside the layer, every operator except an inline image is written back. Its
            // operands are serialised first, then the operator name. doubleOperands[0] holds the
            // count of numeric operands, and the numbers start at index 1.
            if (markedContentDepth > 0 && op != PdfContentStreamOperatorType.BeginImage)
            {
                // For SCN and scn, the numeric colour components go before the pattern name, as
                // the operator syntax requires. All other operators write their name operands
                // first.
                if ((op == PdfContentStreamOperatorType.SetStrokeColorN) || (op == PdfContentStreamOperatorType.SetFillColorN))
                {
                    if (doubleOperands[0] > 0)
                    {
                        ContentStreamWriter.WriteNumbers(output, doubleOperands, 1, (int)doubleOperands[0]);
                    }

                    for (int i = 0; i < objectOperands.Count; i++)
                    {
                        objectOperands[i].WriteTo(writer, 0);
                        output.WriteByte(0x20);
                    }
                }
                else
                {
                    for (int i = 0; i < objectOperands.Count; i++)
                    {
                        objectOperands[i].WriteTo(writer, 0);
                        output.WriteByte(0x20);
                    }

                    if (doubleOperands[0] > 0)
                    {
                        ContentStreamWriter.WriteNumbers(output, doubleOperands, 1, (int)doubleOperands[0]);
                    }
                }

                string opString = PdfContentStreamOperator.GetOpCode(op);

                ContentStreamWriter.WriteString(output, opString + "\n");
            }
        }



        /// <summary>
        /// Writes the full graphics state as operators: the matrix, line styles, colours and dash.
        /// It then writes a BT/ET pair that sets the font, rendering mode and text matrix.
        /// </summary>
        private void WriteGraphicsState(System.IO.Stream stream, PdfGraphicsState gs)
        {
            PdfContentStreamWriter.ConcatenateMatrix(stream, gs.CTM.M11, gs.CTM.M12, gs.CTM.M21, gs.CTM.M22, gs.CTM.TX, gs.CTM.TY);
            PdfContentStreamWriter.SetLineCap(stream, (int)gs.LineCap);
            PdfContentStreamWriter.SetLineJoin(stream, (int)gs.LineJoin);
            PdfContentStreamWriter.SetLineWidth(stream, gs.LineWidth);
            PdfContentStreamWriter.SetMiterLimit(stream, gs.MiterLimit);

            PdfContentStreamWriter.SetStrokeColorSpace(stream, gs.StrokeColorSpaceID);

            // A pattern colour space is written with its pattern name, and any other colour space
            // with its components only.
            if ((gs.StrokeColorSpaceID == "/Pattern") || (gs.StrokeColorSpace != null && gs.StrokeColorSpace.Type == PdfColorSpaceType.Pattern))
            {
                PdfContentStreamWriter.SetStrokeColorN(stream, gs.StrokeColorSpace, gs.StrokePatternColorID, gs.StrokeColor, 0, gs.StrokeColor.Length);
            }
            else
            {
                PdfContentStreamWriter.SetStrokeColor(stream, gs.StrokeColorSpace, gs.StrokeColor, 0, gs.StrokeColor.Length);
            }

            PdfContentStreamWriter.SetFillColorSpace(stream, gs.FillColorSpaceID);


            if ((gs.FillColorSpaceID == "/Pattern") || (gs.FillColorSpace != null && gs.FillColorSpace.Type == PdfColorSpaceType.Pattern))
            {
                PdfContentStreamWriter.SetFillColorN(stream, gs.FillColorSpace, gs.FillPatternColorID, gs.FillColor, 0, gs.FillColor.Length);
            }
            else
            {
                PdfContentStreamWriter.SetFillColor(stream, gs.FillColorSpace, gs.FillColor, 0, gs.FillColor.Length);
            }


            PdfContentStreamWriter.SetDashPattern(stream, gs.DashPattern, gs.DashPhase);
            ContentStreamWriter.WriteString(stream, "BT\n");

            if (!String.IsNullOrEmpty(gs.FontDictionaryID))
            {
                ContentStreamWriter.WriteString(stream, gs.FontDictionaryID + " ");
                ContentStreamWriter.WriteNumbers(stream, gs.FontSize);
                ContentStreamWriter.WriteString(stream, "Tf\n");
            }

            ContentStreamWriter.WriteIntegers(stream, (int)gs.TextRenderingMode);
            ContentStreamWriter.WriteString(stream, "Tr\n");

            ContentStreamWriter.WriteNumbers(stream, gs.Tm.M11,
                                       gs.Tm.M12,
                                       gs.Tm.M21, gs.Tm.M22,
                                       gs.Tm.TX, gs.Tm.TY);

            ContentStreamWriter.WriteString(stream, "Tm\n");

            ContentStreamWriter.WriteString(stream, "ET\n");
        }
    }
}
