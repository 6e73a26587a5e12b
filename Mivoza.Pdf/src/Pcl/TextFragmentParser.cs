/*
 * Turns a PDF content stream into a list of text fragments, each holding the glyphs that one
 * text-showing operator painted, their page-space boxes and the extracted string. HandleOperator
 * keeps a stack of graphics states for save and restore, and lets inherited handlers update
 * matrices and text parameters. It caches a font decoder and metrics when a font is selected, then
 * builds a fragment per text-showing operator. LayoutGlyphs gives each glyph a box, advances the
 * text line matrix and rebuilds the string, optionally after FilterGlyphs drops glyphs outside a
 * rectangle and inserting space glyphs at wide gaps. A nested parser handles form XObjects, and
 * its fragments are appended here.
 */
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Content;


namespace Mivoza.Pdf.Pcl
{
    class TextFragmentParser : PdfContentParser
    {
        /// <summary>
        /// Fragments are kept in the order their operators were met, with a form's fragments
        /// appended at its Do operator. Fragments returns this same list.
        /// </summary>
        protected List<PdfTextFragment> fragments;

        public TextFragmentParser()
        {
            fragments = new List<PdfTextFragment>();
        }

        internal TextFragmentParser(PdfGraphicsState graphicsState)
            : base(graphicsState)
        {
            fragments = new List<PdfTextFragment>();
        }

        internal List<PdfTextFragment> Fragments
        {
            get { return fragments; }
        }

        /// <summary>
        /// The top state is fetched once, and every handler below changes it in place. That is why
        /// save pushes a copy: restore then pops back to the earlier, untouched state.
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            TextParserContext parserContext = this.context as TextParserContext;
            PdfGraphicsState state = this.graphicsState.Peek();
            if (op == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                this.graphicsState.Push(new PdfGraphicsState(state));
                return;
            }
            if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                this.graphicsState.Pop();
                return;
            }
            if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
            {
                base.HandleConcatenateMatrix(state, doubleOperands);
                return;
            }
            if (op == PdfContentStreamOperatorType.BeginText)
            {
                base.HandleBeginText(state);
                return;
            }
            if (op == PdfContentStreamOperatorType.SetTextMatrix)
            {
                base.HandleSetTextMatrix(state, doubleOperands);
                return;
            }
            if (op == PdfContentStreamOperatorType.MoveTextPosition)
            {
                base.HandleMoveTextPosition(state, doubleOperands);
                return;
            }
            if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
            {
                base.HandleMoveTextPositionSetLeading(state, doubleOperands);
                return;
            }
            if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
            {
                base.HandleMoveStartNextTextLine(state);
                return;
            }
            if (op == PdfContentStreamOperatorType.SetCharacterSpacing)
            {
                base.HandleSetCharacterSpacing(state, doubleOperands);
                return;
            }
            if (op == PdfContentStreamOperatorType.SetWordSpacing)
            {
                base.HandleSetWordSpacing(state, doubleOperands);
                return;
            }
            if (op == PdfContentStreamOperatorType.SetTextHorizontalScaling)
            {
                base.HandleSetTextHorizontalScaling(state, doubleOperands);
                return;
            }
            if (op == PdfContentStreamOperatorType.SetTextLeading)
            {
                base.HandleSetTextLeading(state, doubleOperands);
                return;
            }
            if (op == PdfContentStreamOperatorType.SetTextRendering)
            {
                base.HandleSetTextRendering(state, doubleOperands);
                return;
            }
            if (op == PdfContentStreamOperatorType.SetTextRise)
            {
                base.HandleSetTextRise(state, doubleOperands);
                return;
            }
            if (op == PdfContentStreamOperatorType.BeginImage)
            {
                base.HandleInlineImage(new PdfContentStreamContainer(parserContext.Resources as PdfCosDictionaryContainer), null, false);
                return;
            }
            // Only form XObjects are parsed. Other XObjects, and names not found in the resources,
            // fall through and add nothing.
            if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                parserContext = this.context as TextParserContext;
                PdfCosDictionary resources = parserContext.Resources;
                PdfCosName xobjectName = objectOperands[0] as PdfCosName;
                PdfCosStream xobject = FindXObjectInResources(resources, xobjectName);
                if (xobject != null)
                {
                    string subtype = xobject.GetKeyValueAsString("/Subtype", "");
                    // While a form is being parsed its Parent entry is set. A form that is invoked
                    // again inside itself, directly or through another form, therefore fails this
                    // check and is skipped instead of recursing.
                    if (subtype == "/Form" && xobject[PdfNames.Parent] == null)
                    {
                        PdfCosArray matrixArray = xobject[PdfNames.Matrix] as PdfCosArray;
                        if (matrixArray != null)
                        {
                            PdfMatrix matrix = new PdfMatrix(matrixArray.ToDoubleArray());
                            // The state is copied before the form matrix is applied, so the
                            // caller's CTM is unchanged after the form. Without a Matrix entry,
                            // the nested parser gets the current state object itself.
                            state = new PdfGraphicsState(state);
                            state.CTM.Multiply(matrix);
                        }
                        // The nested parser is always the styled kind, so form text gets brushes
                        // and pens even when this parser is the plain one.
                        StyledTextFragmentParser formParser = new StyledTextFragmentParser(state);
                        // During the nested parse, the form's dictionary serves as the context's
                        // resources and links back to the enclosing resources through Parent. Both
                        // are put back afterwards so later lookups use the enclosing resources
                        // again. The context object itself is shared, so fonts cached inside the
                        // form stay cached.
                        xobject[PdfNames.Parent] = resources;
                        parserContext.Resources = xobject;
                        formParser.Context = parserContext;
                        formParser.ParseContent(xobject.DecodedStream, true, true);
                        xobject[PdfNames.Parent] = null;
                        parserContext.Resources = resources;
                        for (int j = 0; j < formParser.Fragments.Count; j++)
                        {
                            this.fragments.Add(formParser.Fragments[j]);
                        }
                        return;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
            {
                parserContext = this.context as TextParserContext;
                // The size is the second numeric operand and the resource name the first object
                // operand. A missing name leaves FontDictionaryID empty.
                state.FontSize = doubleOperands[1];
                PdfCosName fontName = objectOperands[0] as PdfCosName;
                state.FontDictionaryID = fontName != null ? fontName.Value : "";
                state.FontDictionary = FindFontInResources(parserContext.Resources, fontName);
                if (state.FontDictionary != null)
                {
                    // Decoder and metrics are built once per font dictionary. Text in a font that
                    // was not found has no decoder and produces no fragment.
                    if (!parserContext.FontDecoders.ContainsKey(state.FontDictionary))
                    {
                        parserContext.FontDecoders[state.FontDictionary] = new FontDecoder(state.FontDictionary, parserContext.Encodings);
                    }
                    if (!parserContext.FontMetrics.ContainsKey(state.FontDictionary))
                    {
                        PdfFontMetrics metrics = PdfFontMetrics.GetFontMetrics(state.FontDictionary);
                        // Null metrics are not cached, so they are requested again at each later
                        // selection of that font. Fragments in that font get no layout or text.
                        if (metrics != null)
                        {
                            parserContext.FontMetrics[state.FontDictionary] = metrics;
                            return;
                        }
                    }
                }
            }
            else
            {
                if (op == PdfContentStreamOperatorType.ShowText)
                {
                    PdfCosString text = objectOperands[0] as PdfCosString;
                    ProcessText(state, this.context as TextParserContext, text);
                    return;
                }
                if (op == PdfContentStreamOperatorType.ShowText3)
                {
                    base.HandleMoveStartNextTextLine(state);
                    PdfCosString text = objectOperands[0] as PdfCosString;
                    ProcessText(state, this.context as TextParserContext, text);
                    return;
                }
                // Word and character spacing are set before moving to the next line, so the new
                // spacing already applies to this string.
                if (op == PdfContentStreamOperatorType.ShowText4)
                {
                    state.WordSpacing = doubleOperands[1];
                    state.CharacterSpacing = doubleOperands[2];
                    base.HandleMoveStartNextTextLine(state);
                    PdfCosString text = objectOperands[0] as PdfCosString;
                    ProcessText(state, this.context as TextParserContext, text);
                    return;
                }
                // All strings of the array become one fragment. Each number adds to a running
                // offset, in thousandths of text space, stored in the first corner X of every
                // later glyph; LayoutGlyphs subtracts it from the glyph's start. For [(AB) -200
                // (C)], A and B carry 0 and C carries -200, so C starts 200 units further along.
                if (op == PdfContentStreamOperatorType.ShowText2)
                {
                    PdfCosArray textArray = objectOperands[0] as PdfCosArray;
                    parserContext = this.context as TextParserContext;
                    if (state.FontDictionary != null && parserContext.FontDecoders.ContainsKey(state.FontDictionary))
                    {
                        List<PdfTextGlyph> glyphs = new List<PdfTextGlyph>();
                        FontDecoder decoder = parserContext.FontDecoders[state.FontDictionary];
                        double offset = 0d;
                        int i;
                        PdfCosString str;
                        List<PdfTextGlyph> stringGlyphs;
                        int j;
                        PdfCosNumber number;
                        for (i = 0; i < textArray.Length; i++)
                        {
                            str = textArray[i] as PdfCosString;
                            if (str != null)
                            {
                                stringGlyphs = decoder.DecodeGlyphs(str.BinaryValue);
                                for (j = 0; j < stringGlyphs.Count; j++)
                                {
                                    stringGlyphs[j].GlyphCorners[0].X = offset;
                                }
                                glyphs.AddRange(stringGlyphs);
                            }
                            else
                            {
                                number = textArray[i] as PdfCosNumber;
                                if (number != null)
                                {
                                    offset += number.Value;
                                }
                            }
                        }
                        PdfPoint scale = state.Tm.GetAxisScaleFactors();
                        PdfTextFragment fragment = new PdfTextFragment();
                        fragment.FontSize = state.FontSize;
                        fragment.TransformedFontSize = state.FontSize * scale.Y;
                        fragment.PostScriptFontName = state.GetFontName();
                        fragment.FontDictionary = state.FontDictionary;
                        fragment.Glyphs = new PdfTextGlyphCollection(glyphs);
                        // The fragment is added and styled before layout, so it is kept, without
                        // text or boxes, even when its font has no metrics.
                        this.fragments.Add(fragment);
                        ApplyTextStyle(fragment, state);
                        if (parserContext.FontMetrics.ContainsKey(state.FontDictionary))
                        {
                            PdfFontMetrics fontMetrics = parserContext.FontMetrics[state.FontDictionary];
                            LayoutGlyphs(fragment, state, fontMetrics, parserContext.ExtractionOptions);
                            // The TJ numbers move the text line matrix too, a trailing one included.
                            state.Tlm.Translate(-offset * state.FontSize / 1000d * state.HorizontalScaling, 0d);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does the same steps as the array branch for a single string, with no position
        /// adjustments.
        /// </summary>
        protected internal virtual void ProcessText(PdfGraphicsState state, TextParserContext parserContext, PdfCosString text)
        {
            byte[] bytes = text.BinaryValue;
            if (state.FontDictionary != null && parserContext.FontDecoders.ContainsKey(state.FontDictionary))
            {
                FontDecoder decoder = parserContext.FontDecoders[state.FontDictionary];
                List<PdfTextGlyph> glyphs = decoder.DecodeGlyphs(bytes);
                PdfPoint scale = state.Tm.GetAxisScaleFactors();
                PdfTextFragment fragment = new PdfTextFragment();
                fragment.FontSize = state.FontSize;
                fragment.TransformedFontSize = state.FontSize * scale.Y;
                fragment.PostScriptFontName = state.GetFontName();
                fragment.FontDictionary = state.FontDictionary;
                fragment.Glyphs = new PdfTextGlyphCollection(glyphs);
                this.fragments.Add(fragment);
                ApplyTextStyle(fragment, state);
                if (parserContext.FontMetrics.ContainsKey(state.FontDictionary))
                {
                    PdfFontMetrics metrics = parserContext.FontMetrics[state.FontDictionary];
                    LayoutGlyphs(fragment, state, metrics, parserContext.ExtractionOptions);
                }
            }
        }

        /// <summary>
        /// Hook called for each new fragment before layout; this version sets nothing.
        /// </summary>
        protected virtual void ApplyTextStyle(PdfTextFragment fragment, PdfGraphicsState state)
        {

        }

        /// <summary>
        /// Metric widths are in thousandths of the font size, so scale converts them to text space.
        /// Each glyph gets a box from the baseline up to the ascent, spanning its advance, mapped
        /// to page space through the CTM, the text line matrix and the text rise. Spacing records
        /// each glyph's unscaled start and advance in pairs for space detection.
        /// </summary>
        protected void LayoutGlyphs(PdfTextFragment fragment, PdfGraphicsState state, PdfFontMetrics metrics, PdfTextExtractionOptions options)
        {
            PdfTextGlyphCollection glyphs = fragment.Glyphs;
            double position = 0d;
            double advance = 0d;
            // An ascent of 1 or less counts as missing and is replaced by 750 thousandths, so
            // boxes still have height.
            double ascent = metrics.Ascent > 1d ? metrics.Ascent : 750d;
            double scale = state.FontSize / 1000d;
            double[] spacing = new double[glyphs.Count * 2];
            PdfMatrix matrix = new PdfMatrix(state.CTM);
            matrix.Multiply(state.Tlm);
            matrix.Translate(0d, state.TextRise);
            PdfPoint[] corners = null;
            int i;
            for (i = 0; i < glyphs.Count; i++)
            {
                corners = glyphs[i].GlyphCorners;
                // Character spacing is in text space, so it is turned into thousandths to add to
                // the width. Spacing 0.5 at size 10 adds 50.
                advance = metrics.GetCharWidth(glyphs[i].CharCode) + state.CharacterSpacing * 1000d / state.FontSize;
                // Word spacing is added only where the code is 32 and decodes to a space.
                if (glyphs[i].CharCode == 32 && glyphs[i].Text == " ")
                {
                    advance += state.WordSpacing * 1000d / state.FontSize;
                }
                spacing[2 * i] = position - corners[0].x;
                spacing[2 * i + 1] = advance;
                // Corners are set in text space and then transformed in place. Their order is
                // baseline start, baseline end, top end, top start, which InsertSpaceGlyph relies
                // on.
                corners[0].x = (position - corners[0].x) * scale * state.HorizontalScaling;
                corners[0].y = 0d;
                corners[1].x = corners[0].x + advance * scale * state.HorizontalScaling;
                corners[1].y = 0d;
                corners[2].x = corners[1].x;
                corners[2].y = ascent * scale;
                corners[3].x = corners[0].x;
                corners[3].y = ascent * scale;
                position += advance;
                matrix.TransformPoints(corners);
            }
            // The line matrix moves by the total advance, so the next string starts where this one
            // ended.
            state.Tlm.Translate(position * scale * state.HorizontalScaling, 0d);
            // Filtering runs after the matrix has moved, so dropped glyphs still advance the text
            // position.
            if (options != null && options.StandardBounds != null)
            {
                spacing = FilterGlyphs(glyphs, options.StandardBounds, options.IncludePartialMatches, spacing);
            }
            StringBuilder sb = new StringBuilder();
            List<int> spaceIndices = new List<int>();
            // A space goes where a glyph starts more than 170 thousandths after the previous one
            // ends, provided neither glyph is already a space. A glyph at 0 with advance 500,
            // followed by one at 700, leaves a gap of 200, so a space is added. The first glyph
            // gets a leading space when its own start exceeds 170, as in [-300 (A)].
            for (int index = 0; index < spacing.Length; index += 2)
            {
                if (index == 0)
                {
                    if (spacing[index] > 170d)
                    {
                        sb.Append(" ");
                        spaceIndices.Add(index / 2);
                    }
                }
                else if (spacing[index] - (spacing[index - 2] + spacing[index - 1]) > 170d && glyphs[index / 2].Text != " " && glyphs[(index - 2) / 2].Text != " ")
                {
                    sb.Append(" ");
                    spaceIndices.Add(index / 2);
                }

                sb.Append(glyphs[index / 2].Text);
            }
            // Each insertion shifts later glyphs by one, so every index is raised by the count
            // inserted so far: indices 2 and 5 become insertions at 2 and 6.
            int inserted = 0;
            foreach (int spaceIndex in spaceIndices)
            {
                InsertSpaceGlyph(glyphs, spaceIndex + inserted++);
            }
            fragment.Text = sb.ToString();
        }

        /// <summary>
        /// The space glyph's box fills the gap from the previous glyph's end edge to the next
        /// glyph's start edge. At the front, it runs from x 0 to the first glyph. index must name
        /// an existing glyph.
        /// </summary>
        private void InsertSpaceGlyph(PdfTextGlyphCollection glyphs, int index)
        {
            PdfTextGlyph space = new PdfTextGlyph()
            {
                Text = " ",
                CharCode = 0,
                CodeLength = 1,
                GlyphCorners = new PdfPoint[] {
					new PdfPoint(),
					new PdfPoint(),
					new PdfPoint(),
					new PdfPoint()
				}
            };
            if (index == 0)
            {
                space.GlyphCorners[0].X = 0;
                space.GlyphCorners[0].Y = glyphs[0].GlyphCorners[0].Y;
                space.GlyphCorners[1].X = glyphs[0].GlyphCorners[0].X;
                space.GlyphCorners[1].Y = glyphs[0].GlyphCorners[0].Y;
                space.GlyphCorners[2].X = glyphs[0].GlyphCorners[3].X;
                space.GlyphCorners[2].Y = glyphs[0].GlyphCorners[3].Y;
                space.GlyphCorners[3].X = 0;
                space.GlyphCorners[3].Y = glyphs[0].GlyphCorners[3].Y;
            }
            else
            {
                space.GlyphCorners[0].X = glyphs[index - 1].GlyphCorners[1].X;
                space.GlyphCorners[0].Y = glyphs[index - 1].GlyphCorners[1].Y;
                space.GlyphCorners[1].X = glyphs[index].GlyphCorners[0].X;
                space.GlyphCorners[1].Y = glyphs[index].GlyphCorners[0].Y;
                space.GlyphCorners[2].X = glyphs[index].GlyphCorners[3].X;
                space.GlyphCorners[2].Y = glyphs[index].GlyphCorners[3].Y;
                space.GlyphCorners[3].X = glyphs[index - 1].GlyphCorners[2].X;
                space.GlyphCorners[3].Y = glyphs[index - 1].GlyphCorners[2].Y;
            }
            glyphs.Insert(index, space);
        }

        /// <summary>
        /// Removes glyphs outside area and returns the matching spacing pairs. Without partial
        /// matches all four corners must be inside; with them, one corner is enough and the scan
        /// stops there. Walking backwards lets RemoveAt skip no unvisited glyph, and inserting kept
        /// pairs at the front keeps glyph order.
        /// </summary>
        private double[] FilterGlyphs(PdfTextGlyphCollection glyphs, PdfStandardRectangle area, bool includePartialMatches, double[] spacing)
        {
            int i, j;
            int insideCount = 0;
            List<double> kept = new List<double>(spacing.Length);
            for (i = glyphs.Count - 1; i >= 0; i--)
            {
                insideCount = 0;
                for (j = 0; j < glyphs[i].GlyphCorners.Length; j++)
                {
                    if (area.IsPointInRectangle(glyphs[i].GlyphCorners[j]))
                    {
                        insideCount++;
                        if (includePartialMatches)
                        {
                            break;
                        }
                    }
                }
                if (insideCount == 4 || (insideCount > 0 && includePartialMatches != false))
                {
                    kept.Insert(0, spacing[2 * i]);
                    kept.Insert(1, spacing[2 * i + 1]);
                }
                else
                {
                    glyphs.RemoveAt(i);
                }
            }
            spacing = kept.ToArray();
            if (spacing.Length > 0)
            {
                // Starts are rebased so the first kept glyph starts at 0, with advances unchanged,
                // so filtered text never gets a leading space. An empty result is returned as is.
                double origin = spacing[0];
                for (i = 0; i < spacing.Length; i += 2)
                {
                    spacing[i] = spacing[i] - origin;
                }
            }
            return spacing;
        }

        
    }

}
