/*
 * Reads a PDF content stream token by token and hands each operator, with the operands gathered
 * before it, to an overridable HandleOperator, which subclasses fill in. ParseContent keeps two
 * operand stores: numbers go into numericOperands (count in slot 0), while names, strings, arrays
 * and dictionaries go into operands, and both are emptied after each operator. The protected
 * helpers apply operators to the top of a graphics-state stack or look up named resources by
 * walking from a container dictionary up its /Parent links. HandleInlineImage reads from the lexer
 * that ParseContent creates, so it must be called from inside HandleOperator. Stop sets a volatile
 * flag that ParseContent checks before each token.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Pcl;
using Mivoza.Pdf.Imaging;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Parser for PDF content streams. Optimized for text extraction.
    /// </summary>
    public class PdfContentParser
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfContentParser"/> class.
        /// </summary>
        public PdfContentParser()
        {
            // The stack starts with one state, so a current state exists before any operator runs;
            // ResetGraphicsState likewise leaves exactly one entry.
            graphicsState = new Stack<PdfGraphicsState>();
            graphicsState.Push(new PdfGraphicsState());
            operands = new List<PdfCosObject>();
            // numericOperands keeps the count of numeric operands in slot 0 and the values in slots 1
            // to count, so handlers read the first number at index 1.
            numericOperands = new double[OperandSlots];
            numericOperands[0] = 0;

            stopRequested = false;
            // NextToken writes each token's bytes here and returns their length; the same buffer
            // is also handed to ParseArray, ParseDictionary and the inline image dictionary parse,
            // so its contents last only until the next read.
            workBuffer = new byte[0x4000];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfContentParser"/> class.
        /// </summary>
        /// <param name="initialGraphicsState">The initial graphics state.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfContentParser(PdfGraphicsState initialGraphicsState)
        {
            graphicsState = new Stack<PdfGraphicsState>();
            // The given state is wrapped in a new PdfGraphicsState built from it rather than
            // pushed as is, unlike ResetGraphicsState, which pushes the caller's instance.
            graphicsState.Push(new PdfGraphicsState(initialGraphicsState));
            operands = new List<PdfCosObject>();
            numericOperands = new double[OperandSlots];
            numericOperands[0] = 0;

            // stopRequested is not assigned here; it starts false as a field default and
            // ParseContent resets it at the start of every call.
            workBuffer = new byte[0x4000];
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets a context this parser is working with.
        /// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public object Context
        {
            // The parser only stores and returns this value; nothing in the class reads it.
            get { return context; }
            set { context = value; }
        }
        #endregion

		#region Public function

		/// <summary>
		/// Parses the specified PDF page content stream.
		/// </summary>
		/// <param name="stream">The PDF content stream.</param>
		/// <param name="clearOperandsList">If set to true then the operands list will be cleaded before the parsing is started.</param>
		/// <param name="notifyEndParsing">If set to true then the EndParsing event is raised at the end of the parsing process.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public void ParseContent(PdfStream stream, bool clearOperandsList, bool notifyEndParsing)
        {
            // Receives the kind of the token just read, which selects the switch case below.
            TokenType upcaseToken;
            int tokenLength = 0;
            // duplicateInt is the loop's end flag; only an ENDSTREAM or EOF token sets it, so
            // other unsupported tokens never end parsing.
            bool duplicateInt = false;
            stopRequested = false;
			// Both indexes start at zero, so the first operator's span begins at the start of the
			// stream.
			operatorEndIndex = 0;
			operatorStartIndex = 0;

			// When false, operands left from an earlier call, for example one stopped between an
			// operand and its operator, are passed to the first operator of this call.
			if (clearOperandsList)
            {
                this.operands.Clear();
                this.numericOperands[0] = 0;
            }

            PdfCosObject cosObject = null;

            // The reader lives only for the length of this call and is set to null at the end, so
            // HandleInlineImage and anything else that uses lexer works only from inside
            // HandleOperator.
            this.lexer = new PdfObjectParser(stream);

            while (!duplicateInt)
            {
                // Checked before every read, so a Stop called from a handler takes effect once
                // that handler returns and the operand stores are cleared. HandleEndParsing is
                // then skipped.
                if (stopRequested)
                {
                    break;
                }

                tokenLength = this.lexer.Lexer.NextToken(this.workBuffer, out upcaseToken);

                // A negative length means the token could not be read; the exception leaves the
                // method before HandleEndParsing runs.
                if (tokenLength < 0)
                {
                    throw new PdfInvalidPageContentException(InvalidInstructionMessage);
                }

                switch (upcaseToken)
                {
                    case TokenType.ENDSTREAM:
                        duplicateInt = true;
                        break;

                    case TokenType.EOF:
                        duplicateInt = true;
                        break;

                    case TokenType.BEG_ARRAY:
                        // The whole array is parsed in one step from the current position, so
                        // numbers inside it never reach numericOperands; the array becomes one
                        // entry in operands.
                        cosObject = this.lexer.ParseArray(this.workBuffer, 0, 0);
                        this.operands.Add(cosObject);
                        break;

                    case TokenType.BEG_DICT:
                        cosObject = this.lexer.ParseDictionary(this.workBuffer, 0, 0);
                        this.operands.Add(cosObject);
                        break;

                    case TokenType.IDENT:
                        // The name bytes are decoded through WinAnsiEncoding and prefixed with "/"
                        // before PdfNames.GetMatchingName resolves them; for example, the bytes F1
                        // become the name /F1.
                        cosObject = PdfNames.GetMatchingName("/" + WinAnsiEncoding.Instance.Decode(this.workBuffer, 0, tokenLength));
                        operands.Add(cosObject);
                        break;

                    case TokenType.INDIR_NUMERIC:
                        // OperandSlots is 65, so at most 64 numbers fit in slots 1 to 64; the 65th
                        // number before an operator throws instead of running past the array.
                        if (numericOperands[0] >= OperandSlots - 1)
                        {
                            throw new PdfInvalidPageContentException(InvalidInstructionMessage);
                        }
                        numericOperands[0] += 1;
                        // Numbers go only into numericOperands and never into operands, so the two
                        // lists are indexed independently.
                        numericOperands[(int)numericOperands[0]] = PdfStringConverter.ParseNumber(this.workBuffer, 0, tokenLength);
                        break;

                    case TokenType.REALNUMBER:
                        // Same bound as for INDIR_NUMERIC: after 64 numbers slot 0 holds 64, which
                        // equals OperandSlots - 1, so a 65th number throws.
                        if (numericOperands[0] >= OperandSlots - 1)
                        {
                            throw new PdfInvalidPageContentException(InvalidInstructionMessage);
                        }
                        numericOperands[0] += 1;
                        numericOperands[(int)numericOperands[0]] = PdfStringConverter.ParseNumber(this.workBuffer, 0, tokenLength);
                        break;

                    case TokenType.STRING:
                        // Only tokenLength bytes are copied out, because workBuffer is overwritten
                        // by the next token.
                        byte[] binaryValue = new byte[tokenLength];
                        Array.Copy(workBuffer, binaryValue, tokenLength);
						cosObject = new PdfCosString();
						(cosObject as PdfCosString).BinaryValue = binaryValue;
                        this.operands.Add(cosObject);
                        break;

                    case TokenType.KEYWORD:
                        // The span moves forward one operator: the start takes the previous
                        // operator's end and the end takes the stream position just after this
                        // keyword. If the last operator ended at 120 and this keyword was read up
                        // to 135, the span is 120 to 135.
                        this.operatorStartIndex = this.operatorEndIndex;
                        this.operatorEndIndex = stream.Position;
                        PdfContentStreamOperatorType operator1 = PdfContentStreamOperator.GetOperatorType(this.workBuffer, tokenLength);
                        // The handler receives the parser's own array and list, not copies; both
                        // are emptied right after it returns, so a handler that needs operands
                        // later must copy them first.
                        this.HandleOperator(operator1, this.numericOperands, this.operands);
                        this.operands.Clear();
                        this.numericOperands[0] = 0;
                        break;

                    // These tokens are dropped without touching either operand store, so they
                    // neither end parsing nor reach the next operator.
                    case TokenType.STARTXREF:
                        //Not supported
                        break;

                    case TokenType.XREF:
                        //Not supported
                        break;

                    case TokenType.UNKNOWN:
                        //Not supported
                        break;

                    case TokenType.END_DICT:
                        //Not supported
                        break;

                    default:
                        break;
                }
            }

            // The end notification needs both the caller's request and a run that was not stopped.
            if (notifyEndParsing && !stopRequested)
            {
                HandleEndParsing();
            }

            this.lexer = null;
        }

        /// <summary>
        /// Handles the PDF operator during the parsing of the PDF content steram.
        /// Override if you whish to handle the operators encountered in the page content stream.
        /// </summary>
        /// <param name="op">The PDF operator.</param>
        /// <param name="doubleOperands">Operands (if any) represented as array of double numbers.</param>
        /// <param name="objectOperands">Operands (if any) represented as array of COS objects.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        { }

        /// <summary>
        /// Handles the parsing end.
        /// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void HandleEndParsing()
        { }

        /// <summary>
        /// Stops parsing the current page content stream.
        /// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public void Stop()
        {
            // The flag is volatile, so a call from another thread is seen on the next loop pass;
            // the token or operator in progress still finishes first.
            stopRequested = true;
        }

        internal void ResetGraphicsState(PdfGraphicsState state)
        {
            // Discards every saved state and leaves the given instance as the only and current
            // one.
            this.graphicsState.Clear();
            this.graphicsState.Push(state);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Finds the font resource.
        /// </summary>
        /// <param name="containerDictionary">The container dictionary.</param>
        /// <param name="fontID">The font ID.</param>
        /// <returns>Returns the font resource.</returns>
        protected PdfCosDictionary FindFontInResources(PdfCosDictionary containerDictionary, PdfCosName fontID)
        {
            // Each pass looks for Resources, then Font, then fontID in one dictionary and moves to
            // its /Parent on a miss. An entry that is not a dictionary counts as a miss, and null
            // is returned once a dictionary has no /Parent dictionary.
            PdfCosDictionary fontDictionary = null;

            while (containerDictionary != null)
            {
                PdfCosDictionary fontsDictionary = containerDictionary[PdfNames.Resources] as PdfCosDictionary;

                if (fontsDictionary != null)
                {
                    PdfCosDictionary fontsSubdictionary = fontsDictionary[PdfNames.Font] as PdfCosDictionary;

                    if (fontsSubdictionary != null)
                    {
                        fontDictionary = fontsSubdictionary[fontID] as PdfCosDictionary;
                    }
                }

                if (fontDictionary != null)
                {
                    break;
                }
                else
                {
                    containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
                }
            }

            return fontDictionary;
        }

        protected PdfCosObject FindColorSpaceInResources(PdfCosDictionary containerDictionary, PdfCosName colorSpaceID)
        {
            PdfCosObject colorSpaceObject = null;

            // The three device names bypass the lookup, and the name object itself is returned.
            // Any other name is searched up the /Parent chain like a font, but an entry of any
            // object type, such as an array or a name, is accepted.
            if (colorSpaceID.Value == "/DeviceRGB" || colorSpaceID.Value == "/DeviceCMYK" || colorSpaceID.Value == "/DeviceGray")
            {
                return colorSpaceID;
            }

            while (containerDictionary != null)
            {
                PdfCosDictionary resourcesDictionary = containerDictionary[PdfNames.Resources] as PdfCosDictionary;

                if (resourcesDictionary != null)
                {
                    PdfCosDictionary colorSpaceDictionary = resourcesDictionary[PdfNames.ColorSpace] as PdfCosDictionary;

                    if (colorSpaceDictionary != null)
                    {
                        colorSpaceObject = colorSpaceDictionary[colorSpaceID];
                    }
                }

                if (colorSpaceObject != null)
                {
                    break;
                }
                else
                {
                    containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
                }
            }

            return colorSpaceObject;
        }

        protected PdfCosStream FindXObjectInResources(PdfCosDictionary containerDictionary, PdfCosName xObjectID)
        {
            // Same /Parent walk as FindFontInResources, but only an entry that is a PdfCosStream
            // counts as found; any other entry type is skipped.
            PdfCosStream xObjectStream = null;

            while (containerDictionary != null)
            {
                PdfCosDictionary resourcesDictionary = containerDictionary[PdfNames.Resources] as PdfCosDictionary;

                if (resourcesDictionary != null)
                {
                    PdfCosDictionary xObjects = resourcesDictionary[PdfNames.XObject] as PdfCosDictionary;

                    if (xObjects != null)
                    {
                        xObjectStream = xObjects[xObjectID] as PdfCosStream;
                    }
                }

                if (xObjectStream != null)
                {
                    break;
                }
                else
                {
                    containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
                }
            }

            return xObjectStream;
        }

        protected PdfCosDictionary FindShadingInResources(PdfCosDictionary containerDictionary, PdfCosName shadingID)
        {
            // Same /Parent walk under Resources/Shading; only dictionary entries count as found.
            PdfCosDictionary shadingDictionary = null;

            while (containerDictionary != null)
            {
                PdfCosDictionary resourcesDictionary = containerDictionary[PdfNames.Resources] as PdfCosDictionary;

                if (resourcesDictionary != null)
                {
                    PdfCosDictionary shadingDictionaries = resourcesDictionary[PdfNames.Shading] as PdfCosDictionary;

                    if (shadingDictionaries != null)
                    {
                        shadingDictionary = shadingDictionaries[shadingID] as PdfCosDictionary;
                    }
                }

                if (shadingDictionary != null)
                {
                    break;
                }
                else
                {
                    containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
                }
            }

            return shadingDictionary;
        }

        protected PdfCosDictionary FindPatternInResources(PdfCosDictionary containerDictionary, PdfCosName patternID)
        {
            // Same /Parent walk under Resources/Pattern; only dictionary entries count as found.
            PdfCosDictionary patternDictionary = null;

            while (containerDictionary != null)
            {
                PdfCosDictionary resourcesDictionary = containerDictionary[PdfNames.Resources] as PdfCosDictionary;

                if (resourcesDictionary != null)
                {
                    PdfCosDictionary patternDictionaries = resourcesDictionary[PdfNames.Pattern] as PdfCosDictionary;

                    if (patternDictionaries != null)
                    {
                        patternDictionary = patternDictionaries[patternID] as PdfCosDictionary;
                    }
                }

                if (patternDictionary != null)
                {
                    break;
                }
                else
                {
                    containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
                }
            }

            return patternDictionary;
        }

        protected PdfCosDictionary FindExtGStateInResources(PdfCosDictionary containerDictionary, PdfCosName gsID)
        {
            // Same /Parent walk under Resources/ExtGState; only dictionary entries count as found.
            PdfCosDictionary extGStateDictionary = null;

            while (containerDictionary != null)
            {
                PdfCosDictionary resourcesDictionary = containerDictionary[PdfNames.Resources] as PdfCosDictionary;

                if (resourcesDictionary != null)
                {
                    PdfCosDictionary extGStateDictionaries = resourcesDictionary[PdfNames.ExtGState] as PdfCosDictionary;

                    if (extGStateDictionaries != null)
                    {
                        extGStateDictionary = extGStateDictionaries[gsID] as PdfCosDictionary;
                    }
                }

                if (extGStateDictionary != null)
                {
                    break;
                }
                else
                {
                    containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
                }
            }

            return extGStateDictionary;
        }

        protected PdfCosDictionary FindPropertyInResources(PdfCosDictionary containerDictionary, PdfCosName propertyID)
        {
            // Same /Parent walk under Resources/Properties; only dictionary entries count as
            // found.
            PdfCosDictionary propertyDictionary = null;

            while (containerDictionary != null)
            {
                PdfCosDictionary resourcesDictionary = containerDictionary[PdfNames.Resources] as PdfCosDictionary;

                if (resourcesDictionary != null)
                {
                    PdfCosDictionary propertyDictionaries = resourcesDictionary[PdfNames.Properties] as PdfCosDictionary;

                    if (propertyDictionaries != null)
                    {
                        propertyDictionary = propertyDictionaries[propertyID] as PdfCosDictionary;
                    }
                }

                if (propertyDictionary != null)
                {
                    break;
                }
                else
                {
                    containerDictionary = containerDictionary[PdfNames.Parent] as PdfCosDictionary;
                }
            }

            return propertyDictionary;
        }

        protected void HandleConcatenateMatrix(PdfGraphicsState gs, double[] doubleOperands)
        {
            // Takes the six matrix values in order from numeric slots 1 to 6; slot 0, the count,
            // is not read.
            PdfMatrix matrix = new PdfMatrix(
               doubleOperands[1],
               doubleOperands[2],
               doubleOperands[3],
               doubleOperands[4],
               doubleOperands[5],
               doubleOperands[6]);

            // The current matrix is changed in place instead of being replaced, so other
            // references to gs.CTM see the new value.
            gs.CTM.Multiply(matrix);
        }

        protected void HandleSetStrokeColorSpace(PdfGraphicsState gs, PdfCosDictionary container, PdfCosName colorSpaceID)
        {
            // The ID is stored before the lookup, so it holds the requested name even when the
            // lookup fails and StrokeColorSpace stays as it was.
            gs.StrokeColorSpaceID = colorSpaceID.Value;

            PdfCosObject colorSpaceObject = FindColorSpaceInResources(container, colorSpaceID);

            if (colorSpaceObject != null)
            {
                gs.StrokeColorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceObject);

                // CreateFromCosColorSpace can return null, which is stored as the space;
                // ResourceName is set only on a real object.
                if (gs.StrokeColorSpace != null)
                {
                    gs.StrokeColorSpace.ResourceName = colorSpaceID.Value;
                }
            }
            else if (colorSpaceID.Value == "/Pattern")
            {
                // Reached only when the resources hold no entry named /Pattern; the pattern marker
                // set here is cleared again by HandleSetStrokeColor.
                gs.StrokePatternColorID = "/Pattern";
                gs.StrokeColorSpace = new PdfPatternColorSpace(null);
                gs.StrokeColorSpace.ResourceName = colorSpaceID.Value;
            }
        }

        protected void HandleSetFillColorSpace(PdfGraphicsState gs, PdfCosDictionary container, PdfCosName colorSpaceID)
        {
            // As in the stroke version, the ID changes even when no color space is found for it.
            gs.FillColorSpaceID = colorSpaceID.Value;

            PdfCosObject colorSpaceObject = FindColorSpaceInResources(container, colorSpaceID);

            if (colorSpaceObject != null)
            {
                gs.FillColorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceObject);

                if (gs.FillColorSpace != null)
                {
                    gs.FillColorSpace.ResourceName = colorSpaceID.Value;
                }
            }
            else if (colorSpaceID.Value == "/Pattern")
            {
                // Reached only for /Pattern with no matching resource entry; HandleSetFillColor
                // clears this marker.
                gs.FillPatternColorID = "/Pattern";
                gs.FillColorSpace = new PdfPatternColorSpace(null);
                gs.FillColorSpace.ResourceName = colorSpaceID.Value;
            }
        }

        protected void HandleSetStrokeColor(PdfGraphicsState gs, double[] operands)
        {
            // An empty pattern ID marks the stroke color as plain numbers; the stroke color space
            // is left as it is.
            gs.StrokePatternColorID = "";
            // The length comes from the count in slot 0; for "0.2 0.4 0.6 SC" the count is 3 and
            // slots 1 to 3 are copied. A pattern name among the operands sits in the object list
            // and is not read here.
            gs.StrokeColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
        }

        protected void HandleSetFillColor(PdfGraphicsState gs, double[] operands)
        {
            // Clears the fill pattern marker and keeps the current fill color space.
            gs.FillPatternColorID = "";
            gs.FillColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
        }

        protected void HandleSetRgbStroke(PdfGraphicsState gs, double[] operands)
        {
            // Sets the space, its ID and the color in one step; the array length follows the
            // operand count, not the three RGB components.
            gs.StrokeColorSpaceID = "/DeviceRGB";
            gs.StrokeColorSpace = new PdfRgbColorSpace();
            gs.StrokeColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
        }

        protected void HandleSetRgbFill(PdfGraphicsState gs, double[] operands)
        {
            // As for stroking, the space, its ID and the color are replaced together from the
            // operand count.
            gs.FillColorSpaceID = "/DeviceRGB";
            gs.FillColorSpace = new PdfRgbColorSpace();
            gs.FillColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
        }

        protected void HandleSetCmykStroke(PdfGraphicsState gs, double[] operands)
        {
            // The array takes the operand count, so "0 0 0 1 K" gives a 4-element stroke color.
            gs.StrokeColorSpaceID = "/DeviceCMYK";
            gs.StrokeColorSpace = new PdfCmykColorSpace();
            gs.StrokeColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
        }

        protected void HandleSetCmykFill(PdfGraphicsState gs, double[] operands)
        {
            // The fill color array is sized from slot 0, so four operands give four components.
            gs.FillColorSpaceID = "/DeviceCMYK";
            gs.FillColorSpace = new PdfCmykColorSpace();
            gs.FillColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
        }

        protected void HandleSetGrayStroke(PdfGraphicsState gs, double[] operands)
        {
            // A single gray value gives a 1-element stroke color.
            gs.StrokeColorSpaceID = "/DeviceGray";
            gs.StrokeColorSpace = new PdfGrayColorSpace();
            gs.StrokeColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
        }

        protected void HandleSetGrayFill(PdfGraphicsState gs, double[] operands)
        {
            // A single gray value gives a 1-element fill color.
            gs.FillColorSpaceID = "/DeviceGray";
            gs.FillColorSpace = new PdfGrayColorSpace();
            gs.FillColor = new double[(int)operands[0]];
            Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
        }

        protected void HandleSetLineWidth(PdfGraphicsState gs, double[] operands)
        {
            // Only the first number is read; further numbers are ignored.
            gs.LineWidth = operands[1];
        }

        protected void HandleSetLineCap(PdfGraphicsState gs, double[] operands)
        {
            // The number is cut to an int and cast, with no check that the result is a defined
            // PdfLineCap member.
            gs.LineCap = (PdfLineCap)((int)operands[1]);
        }

        protected void HandleSetLineJoin(PdfGraphicsState gs, double[] operands)
        {
            // The number is cut to an int and cast, with no check that the result is a defined
            // PdfLineJoin member.
            gs.LineJoin = (PdfLineJoin)((int)operands[1]);
        }

        protected void HandleSetLineDashPattern(PdfGraphicsState gs, double[] operands, List<PdfCosObject> objectOperands)
        {
            // The phase is the only number, while the dash array arrives in the object list
            // because arrays are stored there. For "[3 2] 0 d" the phase becomes 0 and the pattern
            // {3, 2}.
            if (operands[0] > 0)
            {
                gs.DashPhase = operands[1];
            }

            // With no object operand, DashPattern keeps its previous value.
            if (objectOperands.Count > 0)
            {
                PdfCosArray patternArray = objectOperands[0] as PdfCosArray;
                double[] dashPattern = new double[patternArray.Length];

                for (int i = 0; i < dashPattern.Length; i++)
                {
                    dashPattern[i] = patternArray.GetElementAsNumber(i);
                }

                gs.DashPattern = dashPattern;
            }
        }

        protected void HandleBeginText(PdfGraphicsState gs)
        {
            // Starting a text block gives both the text matrix and the line matrix new PdfMatrix
            // objects.
            gs.Tm = new PdfMatrix();
            gs.Tlm = new PdfMatrix();
        }

        protected void HandleSetTextMatrix(PdfGraphicsState gs, double[] operands)
        {
            gs.Tm = new PdfMatrix(operands[1], operands[2], operands[3], operands[4], operands[5], operands[6]);
            // Tlm is built as its own PdfMatrix from Tm instead of sharing the instance, since
            // Translate later changes Tm in place.
            gs.Tlm = new PdfMatrix(gs.Tm);
        }

        protected void HandleMoveTextPosition(PdfGraphicsState gs, double[] operands)
        {
            // The move is applied to Tm, and Tlm is then rebuilt from the result so both name the
            // start of the new line.
            gs.Tm.Translate(operands[1], operands[2]);
            gs.Tlm = new PdfMatrix(gs.Tm);
        }

        protected void HandleMoveTextPositionSetLeading(PdfGraphicsState gs, double[] operands)
        {
            HandleMoveTextPosition(gs, operands);
            // The leading is the negated vertical offset; "0 -14 TD" moves down 14 and sets
            // TextLeading to 14.
            gs.TextLeading = -operands[2];
        }

        protected void HandleMoveStartNextTextLine(PdfGraphicsState gs)
        {
            // With TextLeading 14, Tm is translated by (0, -14), and Tlm follows it.
            gs.Tm.Translate(0, -gs.TextLeading);
            gs.Tlm = new PdfMatrix(gs.Tm);
        }

        protected void HandleSetCharacterSpacing(PdfGraphicsState gs, double[] operands)
        {
            gs.CharacterSpacing = operands[1];
        }

        protected void HandleSetWordSpacing(PdfGraphicsState gs, double[] operands)
        {
            gs.WordSpacing = operands[1];
        }

        protected void HandleSetTextHorizontalScaling(PdfGraphicsState gs, double[] operands)
        {
            // Stored as a fraction; "50 Tz" gives 0.5.
            gs.HorizontalScaling = operands[1] / 100;
        }

        protected void HandleSetTextLeading(PdfGraphicsState gs, double[] operands)
        {
            gs.TextLeading = operands[1];
        }

        protected void HandleSetTextRendering(PdfGraphicsState gs, double[] operands)
        {
            // The number is cut to an int and cast, with no check against the defined
            // PdfTextRenderingMode members.
            gs.TextRenderingMode = (PdfTextRenderingMode)((int)operands[1]);
        }

        protected void HandleSetTextRise(PdfGraphicsState gs, double[] operands)
        {
            // Only the first number is read and stored as is.
            gs.TextRise = operands[1];
        }

        protected PdfVisualImage HandleInlineImage(PdfContentStreamContainer container, PdfCosDictionary imageDictionary, bool decodeImageData)
        {
            long pos1, pos2;

            // With no dictionary supplied, the key-value pairs are parsed from the lexer's current
            // position, which is just after the operator keyword.
            if (imageDictionary == null)
            {
                imageDictionary = lexer.ParseDictionary(workBuffer, 0, 0);
            }

            int ch = lexer.Stream.Peek();

            // One whitespace byte after the dictionary is consumed, with CR LF counted as one, so
            // the image data begins at the next byte.
            if (ch == 0x0D || ch == 0x0A || ch == 0x20)
            {
                lexer.Stream.ReadByte();

                if (ch == 0x0D && lexer.Stream.Peek() == 0x0A)
                {
                    ch = lexer.Stream.ReadByte();
                }
            }

            // The dictionary is turned into a stream so that it can carry the image data and be
            // handed to the decoder.
            var imageStream = imageDictionary.ToStream();

            // Each short key is copied to its full name only when the full key is absent, so a
            // full key wins when both are present and later code reads only full names.
            if (imageStream[PdfNames.ColorSpace] == null)
            {
                imageStream[PdfNames.ColorSpace] = imageStream[PdfNames.CS];
            }

            PdfCosName colorSpaceName = imageStream[PdfNames.ColorSpace] as PdfCosName;

            if (colorSpaceName != null)
            {
                // A named color space is resolved through the container's resources; if none is
                // found, the name stays in place.
                PdfCosObject colorSpace = container.GetColorSpaceResource(colorSpaceName);

                if (colorSpace != null)
                {
                    imageStream[PdfNames.ColorSpace] = colorSpace;
                }
            }

            if (imageStream[PdfNames.Width] == null)
            {
                imageStream[PdfNames.Width] = imageStream[PdfNames.W];
            }

            if (imageStream[PdfNames.Height] == null)
            {
                imageStream[PdfNames.Height] = imageStream[PdfNames.H];
            }

            if (imageStream[PdfNames.BitsPerComponent] == null)
            {
                imageStream[PdfNames.BitsPerComponent] = imageStream["/BPC"];
            }

            if (imageStream[PdfNames.Decode] == null)
            {
                imageStream[PdfNames.Decode] = imageStream[PdfNames.D];
            }

            if (imageStream[PdfNames.ImageMask] == null)
            {
                imageStream[PdfNames.ImageMask] = imageStream["/IM"];
            }

            if (imageStream[PdfNames.DecodeParms] == null)
            {
                imageStream[PdfNames.DecodeParms] = imageStream[PdfNames.DP];
            }

            if (imageStream[PdfNames.Filter] == null)
            {
                imageStream[PdfNames.Filter] = imageStream[PdfNames.F];
            }

            int prev = 0;
            PdfVisualImage imageStreamObject = null;

            if (decodeImageData)
            {
                // The decoder reads straight from the content stream at the current position, not
                // from a separate buffer.
                imageStream.InternalStream = lexer.Stream;
                imageStream.DecodeFromCurrentPosition = true;
                pos1 = lexer.Stream.Position;

                imageStreamObject = PdfImageDecoder.Decode(imageStream, true, true);

                pos2 = lexer.Stream.Position;

                // If decoding did not move the content stream, the position is advanced by the
                // decoded stream's length to skip the data.
                if (pos1 == pos2)
                {
                    lexer.Stream.Position += imageStreamObject.ImageStream.Length;
                }

                ch = lexer.Stream.Peek();

                if (ch == LetterI)
                {
                    ch = LetterE;
                    prev = Space;
                }
                else if (ch == LetterE)
                {
                    prev = Space;
                    lexer.Stream.ReadByte();
                }
            }
            else
            {
                // Without decoding and without a filter, the data length is worked out and
                // skipped. For a width of 10, a height of 4 and 1 bit per component, rowSize is
                // (10+7)/8 = 2, so 8 bytes are skipped; for 8 bits and three components it is 30
                // bytes per row.
                if (imageStream[PdfNames.Filter] == null)
                {
                    // We need to find the last position in the stream (end of the image data).
                    int imageWidth = imageStream.GetKeyValueAsInteger(PdfNames.Width, 0);
                    int imageHeight = imageStream.GetKeyValueAsInteger(PdfNames.Height, 0);
                    int imageBitsPerComponent = imageStream.GetKeyValueAsInteger(PdfNames.BitsPerComponent, 0);
                    int nComponents = 1;

                    if (imageStream[PdfNames.ColorSpace] != null)
                    {
                        PdfColorSpace colorSpace = PdfColorSpace.CreateFromCosColorSpace(imageStream[PdfNames.ColorSpace]);
                        nComponents = colorSpace.ColorComponentCount;
                    }

                    int rowSize = 0;

                    switch (imageBitsPerComponent)
                    {
                        case 1:
                            rowSize = (imageWidth + 7) / 8;
                            break;
                        case 8:
                            rowSize = imageWidth * nComponents;
                            break;
                        case 16:
                            // For 16 bits and any depth not listed, rowSize stays 0, nothing is
                            // skipped, and the scan below starts at the first data byte.
                            break;
                    }

                    lexer.Stream.Position += imageHeight * rowSize;

                    // A space as the current byte means the scan starts by reading the next byte,
                    // and prev is then a space.
                    ch = Space;
                }
            }

            // Looks for 'E' then 'I', with the next byte accepted by PdfUtils.IsWhiteSpace
            // and the byte before 'E' accepted by it or equal to '>' or '~'; this stops image
            // bytes that happen to contain "EI" from ending the image. The end of the stream also
            // ends the loop.
            while (ch != -1)
            {
                if (ch == LetterE)
                {
                    ch = lexer.Stream.ReadByte();

                    if (ch == LetterI && PdfUtils.IsWhiteSpace(lexer.Stream.Peek()))
                    {
                        if (PdfUtils.IsWhiteSpace(prev) || prev == GreaterThan || prev == Tilde)
                        {
                            break;
                        }
                    }
                }

                // Every byte read becomes prev, so the delimiter check always looks at the byte
                // just before a candidate E.
                prev = ch;
                ch = lexer.Stream.ReadByte();
            }

            // Returns null when decodeImageData is false; the stream is then just past the I, and
            // the whitespace byte after it is still unread.
            return imageStreamObject;
        }
        #endregion

        #region Private consts

        private const int Tilde = 0x7E; // '~'.
        private const int LetterE = 0x45; // 'E'.
        private const int GreaterThan = 0x3E; // '>'.
        private const int LetterI = 0x49; // 'I'.
        private const int Space = 0x20; // ' '.
        private const string InvalidInstructionMessage = "Invalid token in page content stream.";

        #endregion

        #region Instance fields

        /// <summary>
        /// The top entry is the current state; subclasses push and pop entries as operators
        /// require.
        /// </summary>
        protected Stack<PdfGraphicsState> graphicsState;        // Graphics state.

        /// <summary>
        /// Set only while ParseContent is running; it is null before the first call and after each
        /// call returns normally.
        /// </summary>
        internal PdfObjectParser lexer;

        /// <summary>
        /// Volatile so that a Stop from another thread is seen by the parse loop.
        /// </summary>
        private volatile bool stopRequested;
        /// <summary>
        /// One count slot plus 64 number slots.
        /// </summary>
        private const int OperandSlots = 0x41;

        protected object context;
        /// <summary>
        /// Stream position where the previous operator ended, set just before each HandleOperator
        /// call.
        /// </summary>
        protected long operatorStartIndex;
        /// <summary>
        /// Stream position just after the current operator's keyword, read from the content stream
        /// when that keyword is handled.
        /// </summary>
        protected long operatorEndIndex;

        /// <summary>
        /// Non-numeric operands in stream order; cleared after every operator.
        /// </summary>
        private List<PdfCosObject> operands;
        /// <summary>
        /// Slot 0 holds the count and slots 1 to count hold the values; values past the count are
        /// not cleared and stay from earlier operators.
        /// </summary>
        private double[] numericOperands;

        /// <summary>
        /// Shared by the tokenizer and the nested parsers; subclasses that read it see only the
        /// bytes of the last token.
        /// </summary>
        protected byte[] workBuffer;

        #endregion
    }
}
