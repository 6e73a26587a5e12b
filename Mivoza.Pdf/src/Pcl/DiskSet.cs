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
    /// Copies the content that belongs to the optional layer named by DisconnectBuilder into
    /// CopyCondition. The resources used are gathered in ExitGroup.
    /// </summary>
    internal class DiskSet : PdfContentParser
    {
        private string currentMessage;
        private int idCount;
        private bool sessionToken;
        private SelectionTable userDataLength;
        private PdfBlockStream nextFont;
        private PdfCosDictionary nextAddress;
        private PdfCosDictionary logToken = new PdfCosDictionary();
        private PdfCosDictionary rootMessage = new PdfCosDictionary();
        private PdfCosDictionary versionInstance = new PdfCosDictionary();
        private PdfCosDictionary timerDisposed = new PdfCosDictionary();
        private PdfCosDictionary rootNames = new PdfCosDictionary();
        private PdfCosDictionary wrapperID = new PdfCosDictionary();
        private PdfCosDictionary filterDisposed = new PdfCosDictionary();



        internal DiskSet()
            : this(new PdfGraphicsState())
        {

        }



        internal DiskSet(PdfGraphicsState rootCaption)
            : base(rootCaption)
        {
            nextFont = new PdfBlockStream();
            // Operand objects are serialised through this writer into the same output stream as
            // the content.
            userDataLength = new SelectionTable(0, nextFont, new DeploymentOptions(), false);
            idCount = 0;
            sessionToken = false;

            // The output resource dictionary holds the sub-dictionaries filled during parsing.
            // These are the live objects that the handlers below write into.
            nextAddress = new PdfCosDictionary();
            nextAddress[PdfNames.XObject] = logToken;
            nextAddress[PdfNames.Font] = rootMessage;
            nextAddress[PdfNames.ColorSpace] = versionInstance;
            nextAddress[PdfNames.ExtGState] = timerDisposed;
            nextAddress[PdfNames.Shading] = rootNames;
            nextAddress[PdfNames.Pattern] = wrapperID;
            nextAddress[PdfNames.Properties] = filterDisposed;
        }



        /// <summary>
        /// The /Name of the optional content group to extract. It must be set before parsing
        /// begins.
        /// </summary>
        internal string DisconnectBuilder
        {
            get { return currentMessage; }
            set { currentMessage = value; }
        }



        internal PdfBlockStream CopyCondition
        {
            get { return nextFont; }
            set
            {
                nextFont = value;
                userDataLength = new SelectionTable(0, nextFont, new DeploymentOptions(), false);
            }
        }



        internal PdfCosDictionary ExitGroup
        {
            get { return nextAddress; }
            set { nextAddress = value; }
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
                if (idCount > 0)
                {
                    PdfCosName xObjectName = objectOperands[0] as PdfCosName;
                    PdfCosStream xObject = FindXObjectInResources(context as PdfCosDictionary, xObjectName);
                    if (xObject != null)
                    {
                        logToken[xObjectName] = xObject;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginText)
            {
                sessionToken = true;
                // BT resets the text matrix to the identity, so the state replayed
                // at the layer's start carries the right text position.
                HandleBeginText(graphicsState);
            }
            else if (op == PdfContentStreamOperatorType.EndText)
            {
                sessionToken = false;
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
                    rootMessage[fontName] = dict;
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
                    timerDisposed[dictName] = dict;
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
                        versionInstance[colorSpaceName] = colorSpaceDef;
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
                        versionInstance[colorSpaceName] = colorSpaceDef;
                }
            }

            else if (op == PdfContentStreamOperatorType.SetShading)
            {
                if (idCount > 0)
                {
                    PdfCosName objectName = objectOperands[0] as PdfCosName;
                    PdfCosDictionary shd = FindShadingInResources(context as PdfCosDictionary, objectName);
                    if (shd != null)
                    {
                        rootNames[objectName] = shd;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                // The inline image dictionary is read straight from the source stream. Everything
                // from BI up to and including EI is consumed here, so the generic operator writer
                // at the end skips BeginImage.
                PdfCosDictionary imageInfoDict = rootCaption.ListDeployment(workBuffer, 0, 0);

                if (idCount > 0)
                {
                    // Inside the layer, the image is written back as BI, its dictionary, and ID.
                    // The raw bytes then follow through the same writes that consume them.
                    BuilderProvider.SearchContext(nextFont, "\nBI\n");
                    imageInfoDict.AddPackage(userDataLength, 0);
                    BuilderProvider.SearchContext(nextFont, "\nID");
                }

                int nextByte = rootCaption.SearchContext.ReadByte();
                if (idCount > 0)
                    nextFont.WriteByte((byte)nextByte);

                // A CR LF pair after ID is taken as a single separator, so the image data starts
                // after both bytes.
                if (nextByte == 0x0D && rootCaption.SearchContext.Peek() == 0x0A)
                {
                    nextByte = rootCaption.SearchContext.ReadByte();
                    if (idCount > 0)
                        nextFont.WriteByte((byte)nextByte);
                }

                long length = 0;

                int width = (int)imageInfoDict.PublishAssistant(PdfNames.W, 0);
                int height = (int)imageInfoDict.PublishAssistant(PdfNames.H, 0);
                int bitsPerComponent = (int)imageInfoDict.PublishAssistant("/BPC", 0);
                string filter = imageInfoDict.CleanTemplate("/CS", "/Mask");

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
                        int count = rootCaption.SearchContext.Read(buffer, 0, (int)Math.Min(remaining, (long)buffer.Length));
                        if (count <= 0)
                            break;

                        if (idCount > 0)
                            nextFont.Write(buffer, 0, count);

                        remaining -= count;
                    }
                }
                else
                {
                    nextByte = rootCaption.SearchContext.ReadByte();
                    if (idCount > 0)
                        nextFont.WriteByte((byte)nextByte);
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
                        nextByte = rootCaption.SearchContext.ReadByte();
                        if (idCount > 0)
                            nextFont.WriteByte((byte)nextByte);

                        if (nextByte == 0x49 && AddinAttribute.SelectResource(rootCaption.SearchContext.Peek()))
                        {
                            if (AddinAttribute.SelectResource(secondlastByte) || secondlastByte == 0x3E || secondlastByte == 0x7E)
                            {
                                // A newline is written after the copied EI, so the next operator
                                // starts on a fresh line.
                                if (idCount > 0)
                                    nextFont.WriteByte(0x0A);
                                break;
                            }
                        }
                    }

                    secondlastByte = nextByte;

                    nextByte = rootCaption.SearchContext.ReadByte();
                    if (idCount > 0)
                        nextFont.WriteByte((byte)nextByte);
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
                        wrapperID[patternName] = pattern;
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
                        wrapperID[patternName] = pattern;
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
                bool includeText = idCount > 0;

                PdfCosDictionary propDict = null;

                PdfCosName propertyListType = objectOperands[0] as PdfCosName;

                PdfCosName dictName = objectOperands[1] as PdfCosName;

                if (dictName != null)
                {
                    propDict = FindPropertyInResources(context as PdfCosDictionary, dictName);
                }

                if (propertyListType.Value == "/OC" && propDict != null)
                {
                    string ocgTitle = propDict.CleanTemplate("/Name", "");

                    // Matching is by the /Name entry of the /OC property dictionary. A dictionary
                    // without /Name gives the empty string, which is compared as it stands.
                    if (ocgTitle == currentMessage)
                    {
                        includeText = true;

                        // When the layer first opens, the output has no prior state. Each
                        // enclosing saved graphics state is written out followed by q, which
                        // rebuilds the q/Q nesting that was in effect. Then the current state is
                        // written.
                        if (idCount == 0)
                        {
                            BuilderProvider.SearchContext(nextFont, "\n");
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
                                    UpdateTreeNode(nextFont, tggs[cs]);
                                    BuilderProvider.SearchContext(nextFont, "q\n");
                                }
                            }
                            for (int cs = 0; cs < tggs.Count; cs++)
                            {
                                this.graphicsState.Push(tggs[cs]);
                            }

                            UpdateTreeNode(nextFont, graphicsState);

                            // If the layer starts inside a BT block, a new BT is opened and its
                            // font, rendering mode and text matrix are restored. The following
                            // text operators then have a valid text context.
                            if (sessionToken)
                            {
                                BuilderProvider.SearchContext(nextFont, "BT\n");

                                if (!String.IsNullOrEmpty(graphicsState.FontDictionaryID))
                                {
                                    BuilderProvider.SearchContext(nextFont, graphicsState.FontDictionaryID + " ");
                                    BuilderProvider.SearchPath(nextFont, graphicsState.FontSize);
                                    BuilderProvider.SearchContext(nextFont, "Tf\n");
                                }

                                BuilderProvider.ListDeployment(nextFont, (int)graphicsState.TextRenderingMode);
                                BuilderProvider.SearchContext(nextFont, "Tr\n");

                                BuilderProvider.SearchPath(nextFont, graphicsState.Tm.M11,
                                           graphicsState.Tm.M12,
                                           graphicsState.Tm.M21, graphicsState.Tm.M22,
                                           graphicsState.Tm.TX, graphicsState.Tm.TY);

                                BuilderProvider.SearchContext(nextFont, "Tm\n");
                            }
                        }
                    }
                }

                // idCount counts marked-content depth only while inside the layer. Zero means
                // outside the layer. The match opens depth 1. Any BDC or BMC nested inside raises
                // it, so the matching EMC can be recognised.
                if (includeText)
                {
                    idCount++;
                }

                if (idCount > 0 && propDict != null)
                {
                    filterDisposed[dictName] = propDict;
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContent)
            {
                if (idCount > 0)
                    idCount++;
            }
            else if (op == PdfContentStreamOperatorType.EndMarkedContent)
            {
                // Depth 1 means this EMC closes the layer itself. Any open text block is closed
                // first. Then one Q is written for each q emitted when the layer opened, that is,
                // stack depth minus one.
                if (idCount == 1)
                {
                    if (sessionToken)
                    {
                        BuilderProvider.SearchContext(nextFont, "ET\n");
                    }

                    BuilderProvider.SearchContext(nextFont, "\nEMC\n");

                    for (int cs = 0; cs < this.graphicsState.Count - 1; cs++)
                    {
                        BuilderProvider.SearchContext(nextFont, "Q\n");
                    }
                }

                if (idCount > 0)
                    idCount--;
            }
            // While inside the layer, every operator except an inline image is written back. Its
            // operands are serialised first, then the operator name. doubleOperands[0] holds the
            // count of numeric operands, and the numbers start at index 1.
            if (idCount > 0 && op != PdfContentStreamOperatorType.BeginImage)
            {
                // For SCN and scn, the numeric colour components go before the pattern name, as
                // the operator syntax requires. All other operators write their name operands
                // first.
                if ((op == PdfContentStreamOperatorType.SetStrokeColorN) || (op == PdfContentStreamOperatorType.SetFillColorN))
                {
                    if (doubleOperands[0] > 0)
                    {
                        BuilderProvider.SearchPath(nextFont, doubleOperands, 1, (int)doubleOperands[0]);
                    }

                    for (int i = 0; i < objectOperands.Count; i++)
                    {
                        objectOperands[i].SearchServer(userDataLength, 0);
                        nextFont.WriteByte(0x20);
                    }
                }
                else
                {
                    for (int i = 0; i < objectOperands.Count; i++)
                    {
                        objectOperands[i].SearchServer(userDataLength, 0);
                        nextFont.WriteByte(0x20);
                    }

                    if (doubleOperands[0] > 0)
                    {
                        BuilderProvider.SearchPath(nextFont, doubleOperands, 1, (int)doubleOperands[0]);
                    }
                }

                string opString = PdfContentStreamOperator.RegisterPage(op);

                BuilderProvider.SearchContext(nextFont, opString + "\n");
            }
        }



        /// <summary>
        /// Writes the full graphics state as operators: the matrix, line styles, colours and dash.
        /// It then writes a BT/ET pair that sets the font, rendering mode and text matrix.
        /// </summary>
        private void UpdateTreeNode(System.IO.Stream rootCaption, PdfGraphicsState generatorHeader)
        {
            SelectionQueue.CleanPath(rootCaption, generatorHeader.CTM.M11, generatorHeader.CTM.M12, generatorHeader.CTM.M21, generatorHeader.CTM.M22, generatorHeader.CTM.TX, generatorHeader.CTM.TY);
            SelectionQueue.NavigateTextFile(rootCaption, (int)generatorHeader.LineCap);
            SelectionQueue.ConnectVector(rootCaption, (int)generatorHeader.LineJoin);
            SelectionQueue.ShowFile(rootCaption, generatorHeader.LineWidth);
            SelectionQueue.DeploySymbol(rootCaption, generatorHeader.MiterLimit);

            SelectionQueue.RemovePciture(rootCaption, generatorHeader.StrokeColorSpaceID);

            // A pattern colour space is written with its pattern name, and any other colour space
            // with its components only.
            if ((generatorHeader.StrokeColorSpaceID == "/Pattern") || (generatorHeader.StrokeColorSpace != null && generatorHeader.StrokeColorSpace.Type == PdfColorSpaceType.Pattern))
            {
                SelectionQueue.SearchServer(rootCaption, generatorHeader.StrokeColorSpace, generatorHeader.StrokePatternColorID, generatorHeader.StrokeColor, 0, generatorHeader.StrokeColor.Length);
            }
            else
            {
                SelectionQueue.CheckPage(rootCaption, generatorHeader.StrokeColorSpace, generatorHeader.StrokeColor, 0, generatorHeader.StrokeColor.Length);
            }

            SelectionQueue.ShowRegistry(rootCaption, generatorHeader.FillColorSpaceID);


            if ((generatorHeader.FillColorSpaceID == "/Pattern") || (generatorHeader.FillColorSpace != null && generatorHeader.FillColorSpace.Type == PdfColorSpaceType.Pattern))
            {
                SelectionQueue.ConnectFunction(rootCaption, generatorHeader.FillColorSpace, generatorHeader.FillPatternColorID, generatorHeader.FillColor, 0, generatorHeader.FillColor.Length);
            }
            else
            {
                SelectionQueue.JoinQueue(rootCaption, generatorHeader.FillColorSpace, generatorHeader.FillColor, 0, generatorHeader.FillColor.Length);
            }


            SelectionQueue.TestActivity(rootCaption, generatorHeader.DashPattern, generatorHeader.DashPhase);
            BuilderProvider.SearchContext(rootCaption, "BT\n");

            if (!String.IsNullOrEmpty(generatorHeader.FontDictionaryID))
            {
                BuilderProvider.SearchContext(rootCaption, generatorHeader.FontDictionaryID + " ");
                BuilderProvider.SearchPath(rootCaption, generatorHeader.FontSize);
                BuilderProvider.SearchContext(rootCaption, "Tf\n");
            }

            BuilderProvider.ListDeployment(rootCaption, (int)generatorHeader.TextRenderingMode);
            BuilderProvider.SearchContext(rootCaption, "Tr\n");

            BuilderProvider.SearchPath(rootCaption, generatorHeader.Tm.M11,
                                       generatorHeader.Tm.M12,
                                       generatorHeader.Tm.M21, generatorHeader.Tm.M22,
                                       generatorHeader.Tm.TX, generatorHeader.Tm.TY);

            BuilderProvider.SearchContext(rootCaption, "Tm\n");

            BuilderProvider.SearchContext(rootCaption, "ET\n");
        }
    }
}
