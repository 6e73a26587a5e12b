namespace Mivoza.Pdf.Pcl
{
    using System;
    using System.Collections.Generic;
    using Mivoza.Pdf;
    using Mivoza.Pdf.Content;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Graphics;
    using Mivoza.Pdf.Graphics.Operators;
    using Mivoza.Pdf.Imaging;

    /// <summary>
    /// Turns one content stream into a flat list of visual items. Path segments collect in a
    /// pending list and become a single item when a paint, clip or end-path operator arrives. Text
    /// operators are handed to a StyledTextFragmentParser that shares the root graphics state.
    /// </summary>
    internal class VisualObjectParser : PdfContentParser
    {
        private StyledTextFragmentParser textParser;
        private List<PdfPathItem> pendingPathItems;
        private List<PdfVisualObject> visualObjects;
        private List<PdfCosStream> activeForms;

        internal VisualObjectParser() : this(new PdfGraphicsState())
        {
        }

        /// <summary>
        /// The state passed in becomes the bottom of the graphics state stack. A nested form
        /// interpreter is built this way, so it starts from the caller's CTM, colours and clip.
        /// </summary>
        internal VisualObjectParser(PdfGraphicsState initialGraphicsState) : base(initialGraphicsState)
        {
            visualObjects = new List<PdfVisualObject>();
            textParser = new StyledTextFragmentParser(initialGraphicsState);
            pendingPathItems = new List<PdfPathItem>();
            activeForms = new List<PdfCosStream>();
        }

        /// <summary>
        /// These are the items produced so far, in content-stream order. The list is returned
        /// directly, so callers see later additions.
        /// </summary>
        internal List<PdfVisualObject> VisualObjects
        {
            get
            {
                return visualObjects;
            }
        }

        /// <summary>
        /// Most branches act on the state at the top of the stack, taken once here. A branch that
        /// has to change the CTM only for a nested form swaps in a copy instead, so the caller's
        /// state is left as it was.
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            VisualObjectParserContext loader = context as VisualObjectParserContext;
            textParser.Context = loader;
            PdfGraphicsState cachedState = graphicsState.Peek();
            if (op == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                // The pushed state is a copy of the current one. Changes made after a save are
                // undone by the matching restore.
                graphicsState.Push(new PdfGraphicsState(cachedState));
                return;
            }

            if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                graphicsState.Pop();
                return;
            }

            // Only fill alpha, stroke alpha and blend mode are read from the ExtGState dictionary.
            // A key that is absent keeps the current value.
            if (op == PdfContentStreamOperatorType.SetGraphicsState)
            {
                PdfCosName extGState = (objectOperands[0] as PdfCosName);
                cachedState.ExtGStateName = extGState.Value;
                PdfCosDictionary gsDictionary = FindExtGStateInResources((context as VisualObjectParserContext).Resources, extGState);
                if (gsDictionary != null)
                {
                    cachedState.FillAlpha = gsDictionary.GetKeyValueAsNumber(PdfNames.ca, cachedState.FillAlpha);
                    cachedState.StrokeAlpha = gsDictionary.GetKeyValueAsNumber(PdfNames.CA, cachedState.StrokeAlpha);
                    try
                    {
                        // Substring(1) strips the leading slash from the name, so "/Multiply" is
                        // matched case-insensitively against the enum. An unknown name, or a
                        // non-name value, throws. The empty catch then leaves the previous blend
                        // mode in place.
                        string bmValueName = gsDictionary.GetKeyValueAsString(PdfNames.BM, "/Normal");
                        cachedState.BlendMode = (PdfBlendMode)Enum.Parse(typeof(PdfBlendMode), bmValueName.Substring(1), true);
                    }
                    catch
                    {
                    }
                }

                return;
            }

            if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
            {
                this.HandleConcatenateMatrix(cachedState, doubleOperands);
                return;
            }

            if (op == PdfContentStreamOperatorType.SetLineWidth)
            {
                this.HandleSetLineWidth(cachedState, doubleOperands);
                return;
            }

            if (op == PdfContentStreamOperatorType.SetLineCap)
            {
                this.HandleSetLineCap(cachedState, doubleOperands);
                return;
            }

            if (op == PdfContentStreamOperatorType.SetLineJoin)
            {
                this.HandleSetLineJoin(cachedState, doubleOperands);
                return;
            }

            if (op == PdfContentStreamOperatorType.SetLineDashPattern)
            {
                this.HandleSetLineDashPattern(cachedState, doubleOperands, objectOperands);
                return;
            }

            if (op == PdfContentStreamOperatorType.MoveTo || op == PdfContentStreamOperatorType.LineTo)
            {
                // Operand values are read starting at index 1, here and in every other path branch
                // below. Points are stored in user space. The CTM is applied only when the path is
                // painted or clipped.
                PdfPathItem pathItem = new PdfPathItem(op == PdfContentStreamOperatorType.MoveTo ? PdfPathItemType.MoveTo : PdfPathItemType.LineTo) { Points = new PdfPoint[1] { new PdfPoint(doubleOperands[1], doubleOperands[2]) } };
                pendingPathItems.Add(pathItem);
            }
            else if (op == PdfContentStreamOperatorType.CCurveTo)
            {
                PdfPathItem pathItem = new PdfPathItem(PdfPathItemType.CCurveTo) { Points = new PdfPoint[3] { new PdfPoint(doubleOperands[1], doubleOperands[2]), new PdfPoint(doubleOperands[3], doubleOperands[4]), new PdfPoint(doubleOperands[5], doubleOperands[6]) } };
                pendingPathItems.Add(pathItem);
            }
            else if (op == PdfContentStreamOperatorType.VCurveTo || op == PdfContentStreamOperatorType.YCurveTo)
            {
                PdfPathItem pathItem = new PdfPathItem(op == PdfContentStreamOperatorType.VCurveTo ? PdfPathItemType.VCurveTo : PdfPathItemType.YCurveTo) { Points = new PdfPoint[2] { new PdfPoint(doubleOperands[1], doubleOperands[2]), new PdfPoint(doubleOperands[3], doubleOperands[4]) } };
                pendingPathItems.Add(pathItem);
            }
            else if (op == PdfContentStreamOperatorType.Rectangle)
            {
                // The rectangle is stored as two opposite corners built from x, y, width and
                // height. For example, 10 20 30 40 gives (10,20) and (40,60). A negative width or
                // height gives a second corner below or left of the first.
                PdfPathItem pathItem = new PdfPathItem(PdfPathItemType.Rectangle) { Points = new PdfPoint[2] { new PdfPoint(doubleOperands[1], doubleOperands[2]), new PdfPoint(doubleOperands[1] + doubleOperands[3], doubleOperands[2] + doubleOperands[4]) } };
                pendingPathItems.Add(pathItem);
            }
            else if (op == PdfContentStreamOperatorType.CloseSubpath)
            {
                PdfPathItem pathItem = new PdfPathItem(PdfPathItemType.CloseSubpath);
                pendingPathItems.Add(pathItem);
            }
            else if (op == PdfContentStreamOperatorType.Stroke)
            {
                this.AddStrokedPath(cachedState);
            }
            else if (op == PdfContentStreamOperatorType.CloseStroke)
            {
                // The subpath is closed before stroking, so the closing segment is part of the
                // stroked item.
                PdfPathItem pathItem = new PdfPathItem(PdfPathItemType.CloseSubpath);
                pendingPathItems.Add(pathItem);
                this.AddStrokedPath(cachedState);
            }
            else if (op == PdfContentStreamOperatorType.FillNonZero || op == PdfContentStreamOperatorType.FillNonZero2
                || op == PdfContentStreamOperatorType.FillOddEven)
            {
                this.AddFilledPath(cachedState, op);
            }
            else if (op == PdfContentStreamOperatorType.FillNonZeroStroke || op == PdfContentStreamOperatorType.FillEvenOddStroke)
            {
                this.AddFilledAndStrokedPath(cachedState, op);
            }
            else if (op == PdfContentStreamOperatorType.CloseFillNonZeroStroke || op == PdfContentStreamOperatorType.CloseFillEvenOddStroke)
            {
                PdfPathItem pathItem = new PdfPathItem(PdfPathItemType.CloseSubpath);
                pendingPathItems.Add(pathItem);
                this.AddFilledAndStrokedPath(cachedState, op);
            }
            else if (op == PdfContentStreamOperatorType.EndPath)
            {
                // End-path either drops the pending segments or emits them unpainted. EndPath
                // decides which.
                this.EndPath(cachedState);
            }
            else if (op == PdfContentStreamOperatorType.SetClipNonZero || op == PdfContentStreamOperatorType.SetClipEvenOdd)
            {
                // The clip is recorded and becomes the current clip, but the pending path is not
                // cleared here. The end-path operator that follows is what discards it.
                this.AddClippingPath(cachedState, op);
            }
            else if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                PdfCosName xObjectName = (objectOperands[0] as PdfCosName);
                PdfCosStream xObjectStream = FindXObjectInResources(loader.Resources, xObjectName);
                if (xObjectStream != null)
                {
                    string xType = xObjectStream.GetKeyValueAsString("/Subtype", "");
                    if (xType == "/Image")
                    {
                        // Image pixels are decoded only when IncludeImageData is set. Otherwise
                        // an empty image object carries just the geometry and metadata.
                        PdfVisualImage imageObject = loader.IncludeImageData ? PdfImageDecoder.Decode(xObjectStream, false, true) : new PdfVisualImage();
                        imageObject.ImageID = xObjectName.Value;
                        // An image occupies the unit square in user space. Mapping its corners
                        // through the CTM gives its placement on the page.
                        PdfPoint[] imageCorners = new PdfPoint[4] { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
                        cachedState.CTM.TransformPoints(imageCorners);
                        imageObject.ImageCorners = imageCorners;
                        imageObject.Width = xObjectStream.GetKeyValueAsInteger(PdfNames.Width, 0);
                        imageObject.Height = xObjectStream.GetKeyValueAsInteger(PdfNames.Height, 0);
                        if (imageObject.DisplayWidth != 0)
                        {
                            // DPI compares the pixel count with the displayed size in points, at
                            // 72 points per inch. For example, 300 pixels shown across 144 points
                            // gives 150 dpi. A zero display size leaves the DPI unset and avoids
                            // dividing by zero.
                            imageObject.DpiX = imageObject.Width * 72 / imageObject.DisplayWidth;
                        }

                        if (imageObject.DisplayHeight != 0)
                        {
                            imageObject.DpiY = imageObject.Height * 72 / imageObject.DisplayHeight;
                        }

                        imageObject.BitsPerComponent = xObjectStream.GetKeyValueAsInteger(PdfNames.BitsPerComponent, 0);
                        if (xObjectStream[PdfNames.ColorSpace] != null)
                        {
                            imageObject.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(xObjectStream[PdfNames.ColorSpace]);
                        }

                        PdfVisualObject imageRendering = new PdfImageVisualObject(imageObject);
                        imageRendering.CTM = new PdfMatrix(cachedState.CTM);
                        imageRendering.GraphicsState = new PdfVisualObjectGraphicsState();
                        imageRendering.GraphicsState.ClippingPath = cachedState.ClippingPath;
                        imageRendering.GraphicsState.FillAlpha = cachedState.FillAlpha;
                        imageRendering.GraphicsState.StrokeAlpha = cachedState.StrokeAlpha;
                        imageRendering.GraphicsState.ExtGStateName = cachedState.ExtGStateName;
                        this.visualObjects.Add(imageRendering);
                        return;
                    }
                    else if (xType == "/Form")
                    {
                        // A form that is already being interpreted further up the chain is
                        // skipped. A form that draws itself, directly or through other forms,
                        // would otherwise recurse without end. The check compares references, so
                        // two separate stream objects with equal content are both drawn.
                        if (this.IsFormActive(xObjectStream))
                        {
                            return;
                        }

                        PdfCosArray matrixArray = xObjectStream[PdfNames.Matrix] as PdfCosArray;
                        if (matrixArray != null)
                        {
                            // The form's Matrix is applied to a copy of the state. The caller's
                            // CTM stays unchanged after the form finishes.
                            PdfMatrix patternMatrix = new PdfMatrix(matrixArray.ToDoubleArray());
                            cachedState = new PdfGraphicsState(cachedState);
                            cachedState.CTM.Multiply(patternMatrix);
                        }

                        VisualObjectParser interpreter = new VisualObjectParser(cachedState);
                        // All nested interpreters share one active-forms list, so the cycle check
                        // sees the whole chain of forms currently open.
                        interpreter.activeForms = this.activeForms;
                        // For the duration of the nested parse, the form becomes the resource
                        // dictionary. Its Parent points to the caller's resources, and both are
                        // put back once parsing ends.
                        xObjectStream[PdfNames.Parent] = loader.Resources;
                        PdfCosDictionary savedContext = loader.Resources;
                        loader.Resources = xObjectStream;
                        interpreter.Context = loader;
                        this.activeForms.Add(xObjectStream);
                        try
                        {
                            interpreter.ParseContent(xObjectStream.DecodedStream, true, true);
                        }
                        finally
                        {
                            // The form is removed even if parsing throws, so a failed form does
                            // not block later uses of the same form.
                            this.activeForms.RemoveAt(this.activeForms.Count - 1);
                        }
                        xObjectStream[PdfNames.Parent] = null;
                        loader.Resources = savedContext;
                        // With KeepGraphicContainers set, the form's items are wrapped in one group item.
                        // Otherwise they are appended flat, as if drawn directly by this stream.
                        if (loader.KeepGraphicContainers)
                        {
                            PdfPoint[] corners = null;
                            double x1 = 0;
                            double y1 = 0;
                            double x2 = 0;
                            double y2 = 0;
                            PdfCosArray bboxArray = xObjectStream[PdfNames.BBox] as PdfCosArray;
                            if (bboxArray != null)
                            {
                                double[] values = bboxArray.ToDoubleArray();
                                // The bounding box is normalised so that x1 and y1 are the
                                // minimums. A box given as [10 20 0 0] becomes corners from (0,0)
                                // to (10,20), with width 10 and height 20. Without a BBox, the
                                // corners stay null and the size is 0 by 0.
                                x1 = Math.Min(values[0], values[2]);
                                y1 = Math.Min(values[1], values[3]);
                                x2 = Math.Max(values[0], values[2]);
                                y2 = Math.Max(values[1], values[3]);
                                corners = new PdfPoint[4] { new PdfPoint(x1, y1), new PdfPoint(x2, y1), new PdfPoint(x2, y2), new PdfPoint(x1, y2) };
                                cachedState.CTM.TransformPoints(corners);
                            }

                            List<PdfVisualObject> formXObjectComponents = new List<PdfVisualObject>();
                            // The nested items are copied into a new list, so the group does not
                            // share the nested interpreter's list.
                            for (int i = 0; i < interpreter.VisualObjects.Count; i++)
                            {
                                formXObjectComponents.Add(interpreter.VisualObjects[i]);
                            }

                            PdfFormXObjectVisualObject formXObjectObject = new PdfFormXObjectVisualObject();
                            formXObjectObject.FormXObjectID = xObjectName.Value;
                            formXObjectObject.VisualObjects = new PdfVisualObjectCollection(formXObjectComponents);
                            formXObjectObject.CTM = new PdfMatrix(cachedState.CTM);
                            formXObjectObject.GraphicsState = new PdfVisualObjectGraphicsState();
                            formXObjectObject.GraphicsState.FillAlpha = cachedState.FillAlpha;
                            formXObjectObject.GraphicsState.StrokeAlpha = cachedState.StrokeAlpha;
                            formXObjectObject.GraphicsState.ClippingPath = cachedState.ClippingPath;
                            formXObjectObject.GraphicsState.ExtGStateName = cachedState.ExtGStateName;
                            formXObjectObject.FormXObjectCorners = corners;
                            formXObjectObject.Width = x2 - x1;
                            formXObjectObject.Height = y2 - y1;
                            PdfCosDictionary groupDictionary = xObjectStream[PdfNames.Group] as PdfCosDictionary;
                            if (groupDictionary != null)
                            {
                                formXObjectObject.TransparencyGroup = PdfGroupXObject.Create(groupDictionary);
                            }

                            this.visualObjects.Add(formXObjectObject);
                        }
                        else
                        {
                            for (int i = 0; i < interpreter.VisualObjects.Count; i++)
                            {
                                this.visualObjects.Add(interpreter.VisualObjects[i]);
                            }
                        }

                        return;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                // The inline image dictionary is read from the current parse buffer. It has no
                // resource name, so ImageID is null.
                PdfCosDictionary imageDictionary = this.lexer.ParseDictionary(this.workBuffer, 0, 0);
                PdfVisualImage imageObject = new PdfVisualImage();
                imageObject.ImageID = null;
                PdfPoint[] imageCorners = new PdfPoint[4] { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) };
                cachedState.CTM.TransformPoints(imageCorners);
                imageObject.ImageCorners = imageCorners;
                imageObject.Width = imageDictionary.GetKeyValueAsInteger("/Width", 0);
                // Inline images may use the abbreviated keys W and H. The full key is tried first,
                // and the short one is used only when the full key gives 0.
                if (imageObject.Width == 0)
                {
                    imageObject.Width = imageDictionary.GetKeyValueAsInteger("/W", 0);
                }

                imageObject.Height = imageDictionary.GetKeyValueAsInteger("/Height", 0);
                if (imageObject.Height == 0)
                {
                    imageObject.Height = imageDictionary.GetKeyValueAsInteger("/H", 0);
                }

                if (imageObject.DisplayWidth != 0)
                {
                    imageObject.DpiX = imageObject.Width * 72 / imageObject.DisplayWidth;
                }

                if (imageObject.DisplayHeight != 0)
                {
                    imageObject.DpiY = imageObject.Height * 72 / imageObject.DisplayHeight;
                }

                // Only the stream, colour space and bit depth come from the inline image decoder.
                // If it returns null, the image keeps only its geometry.
                PdfVisualImage tmpImageObject = HandleInlineImage(new PdfContentStreamContainer(loader.Resources as PdfCosDictionaryContainer), imageDictionary, loader.IncludeImageData);
                if (tmpImageObject != null)
                {
                    imageObject.ImageStream = tmpImageObject.ImageStream;
                    imageObject.ColorSpace = tmpImageObject.ColorSpace;
                    imageObject.BitsPerComponent = tmpImageObject.BitsPerComponent;
                }

                PdfVisualObject imageRendering = new PdfImageVisualObject(imageObject);
                imageRendering.CTM = new PdfMatrix(cachedState.CTM);
                imageRendering.GraphicsState = new PdfVisualObjectGraphicsState();
                imageRendering.GraphicsState.ClippingPath = cachedState.ClippingPath;
                imageRendering.GraphicsState.FillAlpha = cachedState.FillAlpha;
                imageRendering.GraphicsState.StrokeAlpha = cachedState.StrokeAlpha;
                imageRendering.GraphicsState.ExtGStateName = cachedState.ExtGStateName;
                this.visualObjects.Add(imageRendering);
                return;
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
            {
                this.HandleSetStrokeColorSpace(cachedState, loader.Resources, objectOperands[0] as PdfCosName);
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                this.HandleSetFillColorSpace(cachedState, loader.Resources, objectOperands[0] as PdfCosName);
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColor)
            {
                this.HandleSetStrokeColor(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                this.HandleSetStrokeColor(cachedState, doubleOperands);
                // With a pattern colour space, the name operand selects the pattern. The colour
                // space is replaced by a pattern space that holds just that name. Component values
                // set just before this are still stored in the state.
                if (objectOperands.Count > 0 && cachedState.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
                {
                    PdfCosName cosName = objectOperands[0] as PdfCosName;
                    cachedState.StrokePatternColorID = cosName.Value;
                    cachedState.StrokeColorSpace = new PdfPatternColorSpace(null);
                    cachedState.StrokeColorSpace.ResourceName = cosName.Value;
                }
            }
            else if (op == PdfContentStreamOperatorType.SetFillColor)
            {
                this.HandleSetFillColor(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorN)
            {
                this.HandleSetFillColor(cachedState, doubleOperands);
                if (objectOperands.Count > 0 && cachedState.FillColorSpace.Type == PdfColorSpaceType.Pattern)
                {
                    PdfCosName cosName = objectOperands[0] as PdfCosName;
                    cachedState.FillPatternColorID = cosName.Value;
                    cachedState.FillColorSpace = new PdfPatternColorSpace(null);
                    cachedState.FillColorSpace.ResourceName = cosName.Value;
                }
            }
            else if (op == PdfContentStreamOperatorType.SetRgbStroke)
            {
                this.HandleSetRgbStroke(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetRgbFill)
            {
                this.HandleSetRgbFill(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykStroke)
            {
                this.HandleSetCmykStroke(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykFill)
            {
                this.HandleSetCmykFill(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetGrayStroke)
            {
                this.HandleSetGrayStroke(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetGrayFill)
            {
                this.HandleSetGrayFill(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetShading)
            {
                // A missing or unresolved shading name emits nothing. Execution falls through to
                // the end of the method.
                if (objectOperands.Count > 0)
                {
                    PdfCosName shadingName = objectOperands[0] as PdfCosName;
                    PdfCosDictionaryContainer shadingDictionary = FindShadingInResources(loader.Resources, shadingName) as PdfCosDictionaryContainer;
                    if (shadingDictionary != null)
                    {
                        PdfShading shadingObject = PdfShading.Create(shadingDictionary);
                        PdfShadingVisualObject shadingRendering = new PdfShadingVisualObject();
                        shadingRendering.Shading = shadingObject;
                        shadingRendering.ShadingID = shadingName.Value;
                        shadingRendering.CTM = new PdfMatrix(cachedState.CTM);
                        shadingRendering.GraphicsState = new PdfVisualObjectGraphicsState();
                        shadingRendering.GraphicsState.ClippingPath = cachedState.ClippingPath;
                        shadingRendering.GraphicsState.FillAlpha = cachedState.FillAlpha;
                        shadingRendering.GraphicsState.StrokeAlpha = cachedState.StrokeAlpha;
                        shadingRendering.GraphicsState.ExtGStateName = cachedState.ExtGStateName;
                        this.visualObjects.Add(shadingRendering);
                        return;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginText)
            {
                this.HandleBeginText(cachedState);
            }
            else if (op == PdfContentStreamOperatorType.SetTextMatrix)
            {
                this.HandleSetTextMatrix(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPosition)
            {
                this.HandleMoveTextPosition(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
            {
                this.HandleMoveTextPositionSetLeading(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
            {
                this.HandleMoveStartNextTextLine(cachedState);
            }
            else if (op == PdfContentStreamOperatorType.SetCharacterSpacing)
            {
                this.HandleSetCharacterSpacing(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetWordSpacing)
            {
                this.HandleSetWordSpacing(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextHorizontalScaling)
            {
                this.HandleSetTextHorizontalScaling(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextLeading)
            {
                this.HandleSetTextLeading(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextRendering)
            {
                this.HandleSetTextRendering(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextRise)
            {
                this.HandleSetTextRise(cachedState, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
            {
                // The text handler is given the current state before each call, because a save or
                // restore may have replaced the top of the stack since the last text operator.
                this.textParser.ResetGraphicsState(cachedState);
                this.textParser.HandleOperator(op, doubleOperands, objectOperands);
            }
            else if (op == PdfContentStreamOperatorType.ShowText || op == PdfContentStreamOperatorType.ShowText2
                || op == PdfContentStreamOperatorType.ShowText3 || op == PdfContentStreamOperatorType.ShowText4)
            {
                this.textParser.ResetGraphicsState(cachedState);
                this.textParser.HandleOperator(op, doubleOperands, objectOperands);
                // Each text run that the handler produced becomes its own item. The current CTM
                // and text matrix are copied so that later changes do not alter items already
                // emitted.
                for (int i = 0; i < this.textParser.Fragments.Count; i++)
                {
                    PdfTextVisualObject textObject = new PdfTextVisualObject(this.textParser.Fragments[i]);
                    textObject.RenderingMode = cachedState.TextRenderingMode;
                    textObject.CTM = new PdfMatrix(cachedState.CTM);
                    textObject.TextMatrix = new PdfMatrix(cachedState.Tm);
                    textObject.GraphicsState = new PdfVisualObjectGraphicsState();
                    textObject.GraphicsState.ClippingPath = cachedState.ClippingPath;
                    textObject.GraphicsState.FillAlpha = cachedState.FillAlpha;
                    textObject.GraphicsState.StrokeAlpha = cachedState.StrokeAlpha;
                    textObject.GraphicsState.ExtGStateName = cachedState.ExtGStateName;
                    textObject.CharacterSpacing = cachedState.CharacterSpacing;
                    textObject.WordSpacing = cachedState.WordSpacing;
                    textObject.HorizontalScaling = cachedState.HorizontalScaling;
                    textObject.TextLeading = cachedState.TextLeading;
                    textObject.TextRise = cachedState.TextRise;
                    textObject.Parent = cachedState.FontDictionary;
                    textObject.Properties = cachedState.FontDictionaryID;
                    this.visualObjects.Add(textObject);
                }

                // The runs are cleared after copying, so the next show operator does not emit them
                // again.
                this.textParser.Fragments.Clear();
            }
        }

        private bool IsFormActive(PdfCosStream formStream)
        {
            for (int i = 0; i < this.activeForms.Count; i++)
            {
                if (object.ReferenceEquals(this.activeForms[i], formStream))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This builds the pen from the stroke colour and the line style. A pattern colour space
        /// gets a pattern pen, whose colour is null if the conversion does not yield a pattern
        /// colour.
        /// </summary>
        private void SetPen(PdfGraphicsState gs, PdfPathVisualObject pathObject)
        {
            if (gs.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
            {
                pathObject.Pen = new PdfPatternPen(gs.StrokeColorSpace.CreateColor(gs.StrokeColor) as PdfPatternColor, gs.LineWidth);
            }
            else
            {
                pathObject.Pen = new PdfPen(gs.StrokeColorSpace.CreateColor(gs.StrokeColor), gs.LineWidth);
            }

            pathObject.Pen.LineCap = gs.LineCap;
            pathObject.Pen.LineJoin = gs.LineJoin;
            pathObject.Pen.DashPattern = gs.DashPattern;
            pathObject.Pen.DashOffset = gs.DashPhase;
        }

        /// <summary>
        /// This returns copies of the pending segments with their points mapped to device space by
        /// the given CTM. The pending list itself stays in user space.
        /// </summary>
        private List<PdfPathItem> TransformPendingPath(PdfGraphicsState gs)
        {
            List<PdfPathItem> list = new List<PdfPathItem>();
            for (int i = 0; i < this.pendingPathItems.Count; i++)
            {
                PdfPathItem pathItem = new PdfPathItem(this.pendingPathItems[i]);
                if (pathItem.Points != null)
                {
                    for (int j = 0; j < pathItem.Points.Length; j++)
                    {
                        pathItem.Points[j] = gs.CTM.TransformPoint(pathItem.Points[j]);
                    }
                }

                list.Add(pathItem);
            }

            return list;
        }

        /// <summary>
        /// This emits a stroke-only item. It has a pen and no brush, and the pending path is
        /// cleared afterwards.
        /// </summary>
        private void AddStrokedPath(PdfGraphicsState gs)
        {
            List<PdfPathItem> pathItems = TransformPendingPath(gs);
            PdfPathVisualObject pathRendering = new PdfPathVisualObject();
            pathRendering.PathItems = new PdfPathItemCollection(pathItems);
            this.SetPen(gs, pathRendering);
            pathRendering.CTM = new PdfMatrix(gs.CTM);
            pathRendering.GraphicsState = new PdfVisualObjectGraphicsState();
            pathRendering.GraphicsState.ClippingPath = gs.ClippingPath;
            pathRendering.GraphicsState.FillAlpha = gs.FillAlpha;
            pathRendering.GraphicsState.StrokeAlpha = gs.StrokeAlpha;
            pathRendering.GraphicsState.ExtGStateName = gs.ExtGStateName;
            this.visualObjects.Add(pathRendering);
            this.pendingPathItems = new List<PdfPathItem>();
        }

        private void AddFilledPath(PdfGraphicsState gs, PdfContentStreamOperatorType operatorType)
        {
            List<PdfPathItem> pathItems = TransformPendingPath(gs);
            PdfPathVisualObject pathRendering = new PdfPathVisualObject();
            pathRendering.PathItems = new PdfPathItemCollection(pathItems);
            // Only the odd-even fill operator selects odd-even. Both non-zero forms map to
            // non-zero.
            pathRendering.FillMode = operatorType == PdfContentStreamOperatorType.FillOddEven ? PdfFillMode.EvenOdd : PdfFillMode.NonZeroWinding;
            if (gs.FillColorSpace.Type == PdfColorSpaceType.Pattern)
            {
                pathRendering.Brush = new PdfPatternBrush(gs.FillColorSpace.CreateColor(gs.FillColor) as PdfPatternColor);
            }
            else
            {
                pathRendering.Brush = new PdfBrush(gs.FillColorSpace.CreateColor(gs.FillColor));
            }

            pathRendering.CTM = new PdfMatrix(gs.CTM);
            pathRendering.GraphicsState = new PdfVisualObjectGraphicsState();
            pathRendering.GraphicsState.ClippingPath = gs.ClippingPath;
            pathRendering.GraphicsState.FillAlpha = gs.FillAlpha;
            pathRendering.GraphicsState.StrokeAlpha = gs.StrokeAlpha;
            pathRendering.GraphicsState.ExtGStateName = gs.ExtGStateName;
            this.visualObjects.Add(pathRendering);
            this.pendingPathItems = new List<PdfPathItem>();
        }

        /// <summary>
        /// This emits one item with both pen and brush, so a combined fill-and-stroke stays a
        /// single object.
        /// </summary>
        private void AddFilledAndStrokedPath(PdfGraphicsState gs, PdfContentStreamOperatorType operatorType)
        {
            List<PdfPathItem> pathItems = TransformPendingPath(gs);
            PdfPathVisualObject pathRendering = new PdfPathVisualObject();
            pathRendering.PathItems = new PdfPathItemCollection(pathItems);
            pathRendering.FillMode = operatorType == PdfContentStreamOperatorType.FillEvenOddStroke || operatorType == PdfContentStreamOperatorType.CloseFillEvenOddStroke ? PdfFillMode.EvenOdd : PdfFillMode.NonZeroWinding;
            this.SetPen(gs, pathRendering);
            if (gs.FillColorSpace.Type == PdfColorSpaceType.Pattern)
            {
                pathRendering.Brush = new PdfPatternBrush(gs.FillColorSpace.CreateColor(gs.FillColor) as PdfPatternColor);
            }
            else
            {
                pathRendering.Brush = new PdfBrush(gs.FillColorSpace.CreateColor(gs.FillColor));
            }

            pathRendering.CTM = new PdfMatrix(gs.CTM);
            pathRendering.GraphicsState = new PdfVisualObjectGraphicsState();
            pathRendering.GraphicsState.ClippingPath = gs.ClippingPath;
            pathRendering.GraphicsState.FillAlpha = gs.FillAlpha;
            pathRendering.GraphicsState.StrokeAlpha = gs.StrokeAlpha;
            pathRendering.GraphicsState.ExtGStateName = gs.ExtGStateName;
            this.visualObjects.Add(pathRendering);
            this.pendingPathItems = new List<PdfPathItem>();
        }

        /// <summary>
        /// A clip item is listed alongside drawn items. It is clipped by the previous clip, which
        /// chains nested clips. It then becomes the clip for everything drawn after it in this
        /// state.
        /// </summary>
        private void AddClippingPath(PdfGraphicsState gs, PdfContentStreamOperatorType operatorType)
        {
            List<PdfPathItem> pathItems = TransformPendingPath(gs);
            PdfPathVisualObject pathRendering = new PdfPathVisualObject();
            pathRendering.PathItems = new PdfPathItemCollection(pathItems);
            pathRendering.FillMode = operatorType == PdfContentStreamOperatorType.SetClipEvenOdd ? PdfFillMode.EvenOdd : PdfFillMode.NonZeroWinding;
            pathRendering.IsClippingPath = true;
            pathRendering.CTM = new PdfMatrix(gs.CTM);
            pathRendering.GraphicsState = new PdfVisualObjectGraphicsState();
            pathRendering.GraphicsState.ClippingPath = gs.ClippingPath;
            pathRendering.GraphicsState.FillAlpha = gs.FillAlpha;
            pathRendering.GraphicsState.StrokeAlpha = gs.StrokeAlpha;
            pathRendering.GraphicsState.ExtGStateName = gs.ExtGStateName;
            this.visualObjects.Add(pathRendering);
            gs.ClippingPath = pathRendering;
        }

        /// <summary>
        /// With no pending segments, nothing happens. If the last emitted item is a clip, the
        /// pending segments already went into that clip. They are dropped so the path does not
        /// appear twice.
        /// </summary>
        private void EndPath(PdfGraphicsState gs)
        {
            if (this.pendingPathItems.Count == 0)
            {
                return;
            }

            PdfPathVisualObject pathRendering = null;
            if (this.visualObjects.Count > 0)
            {
                pathRendering = this.visualObjects[this.visualObjects.Count - 1] as PdfPathVisualObject;
                if (pathRendering != null && pathRendering.IsClippingPath)
                {
                    this.pendingPathItems = new List<PdfPathItem>();
                    return;
                }
            }

            // Otherwise the path is emitted with no pen and no brush, so it records geometry only.
            List<PdfPathItem> pathItems = TransformPendingPath(gs);
            pathRendering = new PdfPathVisualObject();
            pathRendering.PathItems = new PdfPathItemCollection(pathItems);
            pathRendering.CTM = new PdfMatrix(gs.CTM);
            pathRendering.GraphicsState = new PdfVisualObjectGraphicsState();
            pathRendering.GraphicsState.ClippingPath = gs.ClippingPath;
            pathRendering.GraphicsState.FillAlpha = gs.FillAlpha;
            pathRendering.GraphicsState.StrokeAlpha = gs.StrokeAlpha;
            pathRendering.GraphicsState.ExtGStateName = gs.ExtGStateName;
            this.visualObjects.Add(pathRendering);
            this.pendingPathItems = new List<PdfPathItem>();
        }
    }
}
