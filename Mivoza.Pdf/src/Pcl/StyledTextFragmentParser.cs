/*
 * Extracts styled text. It records the colour spaces, colours, line width, cap and join that
 * content-stream operators set on the top graphics state. When a text fragment is built, it turns
 * that state into a brush, a pen or both, according to the text rendering mode. Every other
 * operator goes to TextFragmentParser.HandleOperator, so text positioning, fonts and glyph layout
 * stay there and only the visual style is added here. The styled and plain parsers both parse form
 * XObjects with a nested instance of this class.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics.Text;

namespace Mivoza.Pdf.Pcl
{
    class StyledTextFragmentParser : TextFragmentParser
    {
        public StyledTextFragmentParser()
        {

        }

        /// <summary>
        /// TextFragmentParser uses this to parse a form XObject with the caller's state, whose CTM
        /// already includes the form matrix.
        /// </summary>
        internal StyledTextFragmentParser(PdfGraphicsState graphicsState)
            : base(graphicsState)
        {
        }

        /// <summary>
        /// Each style operator changes only the state on top of the stack, so a later restore-state
        /// operator discards the change. Colour-space operators read resources from the context,
        /// which must therefore be a TextParserContext, and take the colour-space name from the
        /// first object operand.
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            TextParserContext parserContext = context as TextParserContext;
            PdfGraphicsState state = graphicsState.Peek();
            if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
            {
                HandleSetStrokeColorSpace(state, parserContext.Resources, objectOperands[0] as PdfCosName);
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                HandleSetFillColorSpace(state, parserContext.Resources, objectOperands[0] as PdfCosName);
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColor || op == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                HandleSetStrokeColor(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetFillColor || op == PdfContentStreamOperatorType.SetFillColorN)
            {
                HandleSetFillColor(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetRgbStroke)
            {
                HandleSetRgbStroke(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetRgbFill)
            {
                HandleSetRgbFill(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykStroke)
            {
                HandleSetCmykStroke(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykFill)
            {
                HandleSetCmykFill(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetGrayStroke)
            {
                HandleSetGrayStroke(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetGrayFill)
            {
                HandleSetGrayFill(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
            {
                HandleConcatenateMatrix(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineWidth)
            {
                HandleSetLineWidth(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineCap)
            {
                HandleSetLineCap(state, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineJoin)
            {
                HandleSetLineJoin(state, doubleOperands);
            }
            else
            {
                // Save and restore, text, font, image and XObject operators are all handled by the
                // plain text parser.
                base.HandleOperator(op, doubleOperands, objectOperands);
                return;
            }
        }

        /// <summary>
        /// Rendering mode 0 and the fill-and-clip, fill-stroke and fill-stroke-and-clip modes give
        /// a brush. The stroke, stroke-and-clip and both fill-stroke modes give a pen. Any other
        /// mode leaves both unset, and nothing is set while the matching colour space or colour is
        /// still null.
        /// </summary>
        protected override void ApplyTextStyle(PdfTextFragment fragment, PdfGraphicsState state)
        {
            if ((int)state.TextRenderingMode == 0 || state.TextRenderingMode == PdfTextRenderingMode.FillAndClipText || state.TextRenderingMode == PdfTextRenderingMode.FillStrokeText || state.TextRenderingMode == PdfTextRenderingMode.FillStrokeAndClipText)
            {
                if (state.FillColorSpace != null && state.FillColor != null)
                {
                    // A pattern colour space yields a pattern colour, which needs the pattern
                    // brush rather than the plain one.
                    if (state.FillColorSpace.Type == PdfColorSpaceType.Pattern)
                    {
                        fragment.Brush = new PdfPatternBrush(state.FillColorSpace.CreateColor(state.FillColor) as PdfPatternColor);
                    }
                    else
                    {
                        fragment.Brush = new PdfBrush(state.FillColorSpace.CreateColor(state.FillColor));
                    }
                }
            }
            if (state.TextRenderingMode == PdfTextRenderingMode.StrokeText || state.TextRenderingMode == PdfTextRenderingMode.StrokeAndClipText || state.TextRenderingMode == PdfTextRenderingMode.FillStrokeText || state.TextRenderingMode == PdfTextRenderingMode.FillStrokeAndClipText)
            {
                if (state.StrokeColorSpace != null && state.StrokeColor != null)
                {
                    if (state.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
                    {
                        fragment.Pen = new PdfPatternPen(state.StrokeColorSpace.CreateColor(state.StrokeColor) as PdfPatternColor, state.LineWidth);
                    }
                    else
                    {
                        fragment.Pen = new PdfPen(state.StrokeColorSpace.CreateColor(state.StrokeColor), state.LineWidth);
                    }
                    // Cap and join are copied from the same state after either kind of pen is
                    // made, so both pen kinds carry them.
                    fragment.Pen.LineCap = state.LineCap;
                    fragment.Pen.LineJoin = state.LineJoin;
                }
            }
        }
    }
}
