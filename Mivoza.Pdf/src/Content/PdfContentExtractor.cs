/*
 * Pulls content out of one PDF page: visual objects, images, a single optional content layer, text
 * fragments, plain text, words, text search hits and the raw operator list. Most public methods
 * read the page's Contents array and feed each decoded content stream to a parser class, either
 * one stream at a time or joined into one buffer. Coordinates come out of the parsers in standard
 * page space and are then moved into visual space with the page's crop box and rotation. Text,
 * words and search results are all built on SearchPath, and search maps character offsets in the
 * joined page text back to fragments and glyphs. One encodings collection per extractor is handed
 * to the text and visual parsers on every call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Pcl;
using Mivoza.Pdf.Transforms;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Provides functionality for extracting content from pdf page.
    /// </summary>
    public class PdfContentExtractor
    {
        private PdfPage _page;
        /// <summary>
        /// Created once in the constructor and given to the visual and text parser contexts on
        /// every extraction, so whatever they store in it is kept across calls on the same
        /// extractor.
        /// </summary>
        private PdfEncodingCollection _pageEncodings;
        /// <summary>
        /// Fraction of a fragment's font size that a vertical jump between fragments must exceed to
        /// count as a new line; at size 10 the limit is 3 units.
        /// </summary>
        private double _newLineFactor = 0.3;
        /// <summary>
        /// Fraction of the font size that the horizontal gap between fragments must exceed to count
        /// as a space; at size 10 the limit is 1.4 units.
        /// </summary>
        private double _spaceFactor = 0.14;

        public PdfContentExtractor(PdfPage page)
        {
            _page = page;
            _pageEncodings = new PdfEncodingCollection();
        }

        public PdfEncodingCollection Encodings
        {
            get
            {
                return _pageEncodings;
            }
        }

        /// <summary>
        /// Gives each content stream in turn to one shared parser, so its state carries from one
        /// stream to the next, and then signals the end of input; nothing is read back from the
        /// parser here.
        /// </summary>
        internal void ParsePageContent()
        {
            // When the Contents entry isn't an array, nothing is parsed.
            PdfCosArray contents = _page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

            if (contents != null)
            {
                PdfContentParser contentParser = new PdfContentParser();
                for (int i = 0; i < contents.Length; i++)
                {
                    PdfCosStream contentStream = contents[i] as PdfCosStream;

                    if (contentStream != null)
                    {
                        contentParser.ParseContent(contentStream.DecodedStream, false, false);
                    }
                }
                contentParser.HandleEndParsing();
            }
        }

        /// <summary>
        /// Extracts visual objects from page.
        /// </summary>
        /// <param name="includeImageData">True to decode and include raster image objects.</param>
        /// <returns>Extracted visual objects.</returns>
        public PdfVisualObjectCollection ExtractVisualObjects(bool includeImageData)
        {
            // Keeps graphics containers off by default.
            return ExtractVisualObjects(includeImageData, false);
        }

        /// <summary>
        /// Extracts visual objects from page.
        /// </summary>
        /// <param name="includeImageData">True to decode and include raster image objects.</param>
        /// <param name="keepGraphicContainers">True to keep graphics container objects.</param>
        /// <returns>Extracted visual objects.</returns>
        public PdfVisualObjectCollection ExtractVisualObjects(bool includeImageData, bool keepGraphicContainers)
        {
            // Uses a fresh context, so nothing set on it is visible to the caller.
            return ExtractVisualObjects(includeImageData, keepGraphicContainers, new PdfContentExtractionContext());
        }

        /// <summary>
        /// Extracts visual objects from page.
        /// </summary>
        /// <param name="includeImageData">True to decode and include raster image objects.</param>
        /// <param name="keepGraphicContainers">True to keep graphics container objects.</param>
        /// <param name="context">Search context.</param>
        /// <returns>Extracted visual objects.</returns>
        public PdfVisualObjectCollection ExtractVisualObjects(bool includeImageData, bool keepGraphicContainers, PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Empty collection returned when the page has no Contents array.
            PdfVisualObjectCollection visualObjectCollection = new PdfVisualObjectCollection(new List<PdfVisualObject>());

            PdfCosArray contents = _page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

            if (contents != null)
            {
                VisualObjectParser graphicsHelper = new VisualObjectParser();

                // The caller's context is filled in here, so after the call it holds this page's
                // resources, encodings and flags.
                context.VisualObjectContext.Resources = _page.ContentStreamContainer;
                context.VisualObjectContext.Encodings = _pageEncodings;
                context.VisualObjectContext.IncludeImageData = includeImageData;
                context.VisualObjectContext.KeepGraphicContainers = keepGraphicContainers;

                graphicsHelper.Context = context.VisualObjectContext;

                // All content streams are joined into one buffer so the parser sees the page as a
                // single stream.
                PdfBlockStream buffer = new PdfBlockStream();

                for (int i = 0; i < contents.Length; i++)
                {
                    PdfCosStream contentStream = contents[i] as PdfCosStream;

                    if (contentStream != null)
                    {
                        // The raw stream's position is saved and put back around the decoded copy,
                        // leaving the stream object's position as it was found.
                        long internalStreamPosition = contentStream.InternalStream.Position;
                        contentStream.DecodedStream.WriteTo(buffer);
                        contentStream.InternalStream.Position = internalStreamPosition;

                        // A newline after each stream keeps the last token of one stream from
                        // running into the first token of the next.
                        buffer.WriteByte((byte)'\n');
                    }
                }

                // Rewound so the parser reads the joined content from the start.
                buffer.Position = 0;

                graphicsHelper.ParseContent(buffer, true, true);

                // Corners are converted in place on the parser's own list before it is wrapped in
                // the result.
                TransformToVisual(graphicsHelper.VisualObjects);

                visualObjectCollection = new PdfVisualObjectCollection(graphicsHelper.VisualObjects);
            }

            return visualObjectCollection;
        }

        /// <summary>
        /// Walks the object tree and moves every stored point from standard to visual page space,
        /// recursing into form XObjects for their nested objects.
        /// </summary>
        private void TransformToVisual(IList<PdfVisualObject> dataSource)
        {
            for (int i = 0; i < dataSource.Count; i++)
            {
                if (dataSource[i].Type == PdfVisualObjectType.Image)
                {
                    PdfImageVisualObject imageVisualObject = dataSource[i] as PdfImageVisualObject;

                    for (int j = 0; j < imageVisualObject.Image.ImageCorners.Length; j++)
                    {
                        imageVisualObject.Image.ImageCorners[j] = PdfPageTransformTools.StandardToVisual(imageVisualObject.Image.ImageCorners[j], _page);
                    }
                }
                else if (dataSource[i].Type == PdfVisualObjectType.FormXObject)
                {
                    PdfFormXObjectVisualObject formXObjectVisualObject = dataSource[i] as PdfFormXObjectVisualObject;

                    for (int j = 0; j < formXObjectVisualObject.FormXObjectCorners.Length; j++)
                    {
                        formXObjectVisualObject.FormXObjectCorners[j] = PdfPageTransformTools.StandardToVisual(formXObjectVisualObject.FormXObjectCorners[j], _page);
                    }

                    TransformToVisual(formXObjectVisualObject.VisualObjects);
                }
                else if (dataSource[i].Type == PdfVisualObjectType.Text)
                {
                    PdfTextVisualObject textVisualObject = dataSource[i] as PdfTextVisualObject;
                    PdfTextFragment textFragment = textVisualObject.TextFragment;

                    for (int j = 0; j < textFragment.Glyphs.Count; j++)
                    {
                        PdfTextGlyph textGlyph = textFragment.Glyphs[j];

                        for (int k = 0; k < textGlyph.GlyphCorners.Length; k++)
                        {
                            textGlyph.GlyphCorners[k] = PdfPageTransformTools.StandardToVisual(textGlyph.GlyphCorners[k], _page);
                        }
                    }

                    // A fragment with no glyphs keeps its old corners, as there is nothing to
                    // rebuild them from.
                    if (textFragment.Glyphs.Count > 0)
                    {
                        // The fragment box is rebuilt from its glyphs: corners 0 and 3 come from
                        // the first glyph and corners 1 and 2 from the last.
                        textFragment.FragmentCorners[0] = textFragment.Glyphs[0].GlyphCorners[0];
                        textFragment.FragmentCorners[1] = textFragment.Glyphs[textFragment.Glyphs.Count - 1].GlyphCorners[1];
                        textFragment.FragmentCorners[2] = textFragment.Glyphs[textFragment.Glyphs.Count - 1].GlyphCorners[2];
                        textFragment.FragmentCorners[3] = textFragment.Glyphs[0].GlyphCorners[3];
                    }
                }
                else if (dataSource[i].Type == PdfVisualObjectType.Path)
                {
                    PdfPathVisualObject pathVisualObject = dataSource[i] as PdfPathVisualObject;

                    for (int j = 0; j < pathVisualObject.PathItems.Count; j++)
                    {
                        if (pathVisualObject.PathItems[j].Points != null)
                        {
                            for (int k = 0; k < pathVisualObject.PathItems[j].Points.Length; k++)
                            {
                                pathVisualObject.PathItems[j].Points[k] = PdfPageTransformTools.StandardToVisual(pathVisualObject.PathItems[j].Points[k], _page);
                            }
                        }

                        // After rotation the two rectangle points may no longer be lower-left and
                        // upper-right, so they are put back in order; (100,50) and (20,80) become
                        // (20,50) and (100,80).
                        if (pathVisualObject.PathItems[j].Type == PdfPathItemType.Rectangle)
                        {
                            // Assumes a rectangle item has at least two points.
                            PdfPoint point0 = new PdfPoint(Math.Min(pathVisualObject.PathItems[j].Points[0].X, pathVisualObject.PathItems[j].Points[1].X), Math.Min(pathVisualObject.PathItems[j].Points[0].Y, pathVisualObject.PathItems[j].Points[1].Y));
                            PdfPoint point1 = new PdfPoint(Math.Max(pathVisualObject.PathItems[j].Points[0].X, pathVisualObject.PathItems[j].Points[1].X), Math.Max(pathVisualObject.PathItems[j].Points[0].Y, pathVisualObject.PathItems[j].Points[1].Y));

                            pathVisualObject.PathItems[j].Points[0] = point0;
                            pathVisualObject.PathItems[j].Points[1] = point1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extracts images from page.
        /// </summary>
        /// <param name="includeImageData">True to decode image data in the output data structure.</param>
        /// <returns>A list with the images extracted from the page.</returns>
        public PdfVisualImageCollection ExtractImages(bool includeImageData)
        {
            // Empty collection returned when the page has no Contents array.
            PdfVisualImageCollection imageCollection = new PdfVisualImageCollection(new List<PdfVisualImage>());

            PdfCosArray contents = _page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

            if (contents != null)
            {
                // Unlike the visual and text paths, images are parsed stream by stream with one
                // parser, and HandleEndParsing is called once after the last stream.
                VisualImageParser graphicsHelper = new VisualImageParser();

                graphicsHelper.IncludeImageData = includeImageData;
                graphicsHelper.Context = _page.ContentStreamContainer;

                for (int i = 0; i < contents.Length; i++)
                {
                    PdfCosStream contentStream = contents[i] as PdfCosStream;

                    if (contentStream != null)
                    {
                        long internalStreamPosition = contentStream.InternalStream.Position;
                        graphicsHelper.ParseContent(contentStream.DecodedStream, false, false);
                        contentStream.InternalStream.Position = internalStreamPosition;
                    }
                }

                graphicsHelper.HandleEndParsing();

                // Image corners are converted to visual space in the parser's list before it is
                // wrapped.
                for(int i = 0; i < graphicsHelper.Images.Count; i++)
                {
                    for (int j = 0; j < graphicsHelper.Images[i].ImageCorners.Length; j++)
                    {
                        graphicsHelper.Images[i].ImageCorners[j] = PdfPageTransformTools.StandardToVisual(graphicsHelper.Images[i].ImageCorners[j], _page);
                    }
                }

                imageCollection = new PdfVisualImageCollection(graphicsHelper.Images);
            }

            return imageCollection;
        }

        /// <summary>
        /// Extracts optional content group (layer) page content.
        /// </summary>
        /// <param name="ocgName">Optional content group name.</param>
        public PdfPageOptionalContent ExtractOptionalContentGroup(string ocgName)
        {
            // Stays null when the page has no Contents array or the layer produced no output.
            PdfPageOptionalContent pageOptionalContent = null;

            PdfCosArray contents = _page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

            if (contents != null)
            {
                LayerContentExtractor graphicsHelper = new LayerContentExtractor();

                graphicsHelper.LayerName = ocgName;
                // The page dictionary serves as the resource context the extractor reads from.
                graphicsHelper.Context = _page.ContentStreamContainer;

                for (int i = 0; i < contents.Length; i++)
                {
                    PdfCosStream contentStream = contents[i] as PdfCosStream;

                    if (contentStream != null)
                    {
                        long internalStreamPosition = contentStream.InternalStream.Position;
                        graphicsHelper.ParseContent(contentStream.DecodedStream, false, false);
                        contentStream.InternalStream.Position = internalStreamPosition;
                    }
                }

                graphicsHelper.HandleEndParsing();

                // Empty output means no content was collected for the named layer, and null is
                // returned.
                if (graphicsHelper.Output.Length > 0)
                {
                    // Rewound so the flate encoder reads the output from its start.
                    graphicsHelper.Output.Position = 0;

                    PdfCosStream groupContents = new PdfCosStream();
                    // The collected operators are stored flate-compressed, with a matching Filter
                    // entry so readers decode them.
                    groupContents.InternalStream = StreamFilters.EncodeFlate(graphicsHelper.Output);
                    groupContents[PdfNames.Filter] = PdfNames.FlateDecode;

                    PdfCosDictionary groupDictionary = new PdfCosDictionary();
                    groupDictionary[PdfNames.Contents] = groupContents;
                    // Resources are those the extractor gathered while parsing, not the page's
                    // full set.
                    groupDictionary[PdfNames.Resources] = graphicsHelper.Resources;
                    // Page geometry is copied so the layer content is placed with the same boxes
                    // and rotation as the source page.
                    groupDictionary[PdfNames.MediaBox] = _page.ContentStreamContainer[PdfNames.MediaBox];
                    groupDictionary[PdfNames.CropBox] = _page.ContentStreamContainer[PdfNames.CropBox];
                    groupDictionary[PdfNames.Rotate] = _page.ContentStreamContainer[PdfNames.Rotate];

                    pageOptionalContent = new PdfPageOptionalContent(groupDictionary);
                }
            }

            return pageOptionalContent;
        }

        /// <summary>
        /// Extracts text fragments.
        /// 
        /// Important! Before extracting text use the GetTransformedXXX properties of the PdfTextFragment or PdfTextGlyph objects to obtain the transformed corner points of
        /// the text fragments and glyphs.
        /// 
        /// Do not use the PdfTextFragment.FragmentCorners or PdfTextGlyphs.GlyphCorners properties. These properties are used internally.
        /// </summary>
        /// <returns>A list with the text fragments extracted from the page.</returns>
        public PdfTextFragmentCollection ExtractTextFragments()
        {
            // Fresh context, so default extraction options apply.
            return ExtractTextFragments(new PdfContentExtractionContext());
        }

        /// <summary>
        /// Extracts text fragments.
        /// 
        /// Important! Before extracting text use the GetTransformedXXX properties of the PdfTextFragment or PdfTextGlyph objects to obtain the transformed corner points of
        /// the text fragments and glyphs.
        /// 
        /// Do not use the PdfTextFragment.FragmentCorners or PdfTextGlyphs.GlyphCorners properties. These properties are used internally.
        /// </summary>
        /// <param name="context">Search context.</param>
        /// <returns>A list with the text fragments extracted from the page.</returns>
        public PdfTextFragmentCollection ExtractTextFragments(PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // The styled parser is used for public fragment extraction; plain text extraction uses
            // the base parser type instead.
            return SearchPath<StyledTextFragmentParser>(context);
        }

        /// <summary>
        /// Shared text pipeline: converts any visual bounds to standard space, parses the joined
        /// content streams with a parser of type T, drops empty fragments when bounds are given,
        /// and moves glyph corners to visual space.
        /// </summary>
        private PdfTextFragmentCollection SearchPath<T>(PdfContentExtractionContext context) where T : TextFragmentParser, new()
        {
            PdfTextFragmentCollection textFragments = new PdfTextFragmentCollection(new List<PdfTextFragment>());

            PdfCosArray contents = _page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

            if (contents != null)
            {
                // Visual bounds are converted once to standard space and stored on the options,
                // where the parser can read them alongside its own standard coordinates.
                if (context.TextContext.ExtractionOptions != null && context.TextContext.ExtractionOptions.VisualExtractionBounds != null)
                {
                    context.TextContext.ExtractionOptions.StandardBounds = PdfPageTransformTools.VisualToStandardRectangle(context.TextContext.ExtractionOptions.VisualExtractionBounds, _page);
                }

                // The new() constraint lets each call build its own parser of the chosen type.
                T graphicsHelper = new T();

                context.TextContext.Resources = _page.ContentStreamContainer;
                // The caller's context is filled in with this page's resources and the extractor's
                // encodings.
                context.TextContext.Encodings = _pageEncodings;

                graphicsHelper.Context = context.TextContext;

                PdfBlockStream buffer = new PdfBlockStream();

                for (int i = 0; i < contents.Length; i++)
                {
                    PdfCosStream contentStream = contents[i] as PdfCosStream;

                    if (contentStream != null)
                    {
                        // The raw stream position is saved and restored around the decoded copy,
                        // as in ExtractVisualObjects.
                        long internalStreamPosition = contentStream.InternalStream.Position;
                        contentStream.DecodedStream.WriteTo(buffer);
                        contentStream.InternalStream.Position = internalStreamPosition;

                        // A newline separator keeps tokens from adjacent streams apart.
                        buffer.WriteByte((byte)'\n');
                    }
                }

                buffer.Position = 0;

                graphicsHelper.ParseContent(buffer, true, true);

                // With bounds set, fragments left with no glyphs are removed, walking backward so
                // RemoveAt doesn't shift indices not yet visited.
                if (context.TextContext.ExtractionOptions != null && context.TextContext.ExtractionOptions.VisualExtractionBounds != null)
                {
                    for (int i = graphicsHelper.Fragments.Count - 1; i >= 0; i--)
                    {
                        if (graphicsHelper.Fragments[i].Glyphs.Count == 0)
                        {
                            graphicsHelper.Fragments.RemoveAt(i);
                        }
                    }
                }

                textFragments = new PdfTextFragmentCollection(graphicsHelper.Fragments);

                // Falls back to the media box when the page has no crop box.
                PdfStandardRectangle cropBox = _page.CropBox;

                if (cropBox == null)
                {
                    cropBox = _page.MediaBox;
                }

                // Box edges and rotation are read once here instead of once per glyph corner.
                int rotation = _page.Rotation;

                double llx = cropBox.LLX;
                double lly = cropBox.LLY;
                double urx = cropBox.URX;
                double ury = cropBox.URY;

                for (int i = 0; i < textFragments.Count; i++)
                {
                    PdfTextFragment textFragment = textFragments[i];

                    for (int j = 0; j < textFragment.Glyphs.Count; j++)
                    {
                        PdfTextGlyph textGlyph = textFragment.Glyphs[j];

                        for (int k = 0; k < textGlyph.GlyphCorners.Length; k++)
                        {
                            PdfPageTransformTools.StandardToVisual(textGlyph.GlyphCorners[k], llx, lly, urx, ury, rotation);
                        }
                    }

                    // Fragment corners are recomputed from the glyph corners after the glyph loop.
                    textFragment.UpdateFragmentCorners();
                }
            }

            return textFragments;
        }

        /// <summary>
        /// Extracts text from page.
        /// </summary>
        /// <returns>The extracted text.</returns>
        public string ExtractText()
        {
            // Fresh context, so default extraction options apply.
            return ExtractText(new PdfContentExtractionContext());
        }

        /// <summary>
        /// Extracts text from page.
        /// </summary>
        /// <param name="context">Search context.</param>
        /// <returns>The extracted text.</returns>
        public string ExtractText(PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            StringBuilder text = new StringBuilder();

            // Plain text uses the base parser, not the styled one used by ExtractTextFragments.
            PdfTextFragmentCollection textFragments = SearchPath<TextFragmentParser>(context);

            for (int i = 0; i < textFragments.Count; i++)
            {
                if (i > 0)
                {
                    // A vertical jump between fragment corner 0 points larger than FontSize times
                    // 0.3 starts a new line; at size 10 a jump of 12 gives CRLF.
                    if (Math.Abs(textFragments[i - 1].FragmentCorners[0].Y - textFragments[i].FragmentCorners[0].Y) > textFragments[i].FontSize * _newLineFactor)
                    {
                        text.Append("\r\n");
                    }
                    else if (textFragments[i].FragmentCorners[0].X - textFragments[i - 1].FragmentCorners[2].X > textFragments[i].TransformedFontSize * _spaceFactor)
                    {
                        // A horizontal gap larger than TransformedFontSize times 0.14 adds one
                        // space, unless the next fragment already starts with one; at size 10 a
                        // gap of 2 exceeds 1.4.
                        if (textFragments[i].Text.Length == 0 || textFragments[i].Text[0] != ' ')
                        {
                            text.Append(" ");
                        }
                    }
                }
                text.Append(textFragments[i].Text);
            }

            return text.ToString();
        }

        /// <summary>
        /// Extracts words from page.
        /// </summary>
        /// <returns>The extracted words.</returns>
        public PdfTextWordCollection ExtractWords()
        {
            // Fresh context, so no bounds filter applies.
            return ExtractWords(new PdfContentExtractionContext());
        }

        /// <summary>
        /// Extracts words from page.
        /// </summary>
        /// <param name="context">Search context.</param>
        /// <returns>The extracted words.</returns>
        public PdfTextWordCollection ExtractWords(PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // The options are cleared for the search so the whole page is matched, then restored
            // so the bounds filter below can use them.
            PdfTextExtractionOptions bufferOptions = context.TextExtractionOptions;
            context.TextExtractionOptions = null;
            // A word is a run of non-whitespace characters that starts and ends at a regex word
            // boundary.
            PdfTextSearchResultCollection searchWords = SearchText("(\\b[^\\s]+\\b)", PdfTextSearchOptions.RegExSearch, context);
            context.TextExtractionOptions = bufferOptions;

            List<PdfTextWord> words = new List<PdfTextWord>();

            for(int i = 0;i < searchWords.Count;i++)
            {
                PdfTextWord word = new PdfTextWord(searchWords[i].Text);
                word.TextFragments = searchWords[i].TextFragments;
                words.Add(word);
            }

            // Words are filtered by their corner points in visual space, walking backward so
            // removal is index-safe.
            if (context.TextExtractionOptions != null && context.TextExtractionOptions.VisualExtractionBounds != null)
            {
                PdfVisualRectangle visualExtractionBounds = context.TextExtractionOptions.VisualExtractionBounds;

                int count;
                int j;

                for (int i = words.Count - 1; i >= 0; i--)
                {
                    count = 0;

                    for (j = 0; j < words[i].WordCorners.Length; j++)
                    {
                        if (visualExtractionBounds.IsPointInRectangle(words[i].WordCorners[j]) == true)
                        {
                            count++;

                            // With partial matches allowed, the first corner inside is enough, so
                            // the scan stops at a count of 1.
                            if (context.TextExtractionOptions.IncludePartialMatches == true) break;
                        }
                    }

                    // Partial mode removes a word only when no corner is inside; otherwise all
                    // four corners must be inside, so three of four removes it.
                    if (count <= 0 || context.TextExtractionOptions.IncludePartialMatches == false)
                    {
                        if (count != 4)
                        {
                            words.RemoveAt(i);
                        }
                    }
                }
            }

            return new PdfTextWordCollection(words);
        }

        /// <summary>
        /// Extracts page content as list of parsed pdf content stream operators.
        /// </summary>
        /// <returns>Page content represented as list of parsed pdf content stream operators.</returns>
        public PdfContentStreamOperatorCollection ExtractContentStreamOperators()
        {
            // The page transformer drives the collector, which records each operator it passes
            // through.
            OperatorCollector commandList = new OperatorCollector();

            PdfPageTransformer pageTransformer = new PdfPageTransformer(_page);
            pageTransformer.ApplyTransform(commandList);

            return commandList.Operators;
        }

        /// <summary>
        /// Searches for specified text.
        /// </summary>
        /// <param name="text">Search text phrase.</param>
        /// <returns>A list with the occurrences of the searched text.</returns>
        public PdfTextSearchResultCollection SearchText(string text)
        {
            // Defaults to a case-insensitive search.
            return SearchText(text, PdfTextSearchOptions.CaseInsensitiveSearch);
        }

        /// <summary>
        /// Searches for specified text.
        /// </summary>
        /// <param name="text">Search text phrase.</param>
        /// <param name="searchOptions">Search options.</param>
        /// <returns>A list with the occurrences of the searched text.</returns>
        public PdfTextSearchResultCollection SearchText(string text, PdfTextSearchOptions searchOptions)
        {
            // Fresh context, so default extraction options apply.
            return SearchText(text, searchOptions, new PdfContentExtractionContext());
        }

        /// <summary>
        /// Searches for specified text.
        /// </summary>
        /// <param name="text">Search text phrase.</param>
        /// <param name="searchOptions">Search options.</param>
        /// <param name="context">Search context.</param>
        /// <returns>A list with the occurrences of the searched text.</returns>
        public PdfTextSearchResultCollection SearchText(string text, PdfTextSearchOptions searchOptions, PdfContentExtractionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Rebuilds the page text from fragments with the same line and gap rules as
            // ExtractText, but joins lines with a space, records where each fragment starts, and
            // maps each match back to glyph subsets.
            List<PdfTextSearchResult> searchResults = new List<PdfTextSearchResult>();

            StringBuilder pageText = new StringBuilder();
            PdfTextFragmentCollection textFragments = ExtractTextFragments(context);
            // One extra slot holds a sentinel after the last fragment start.
            int[] textFragmentPositions = new int[textFragments.Count + 1];

            int i = 0;
            for (i = 0; i < textFragments.Count; i++)
            {
                if (i > 0)
                {
                    if (Math.Abs(textFragments[i - 1].FragmentCorners[0].Y - textFragments[i].FragmentCorners[0].Y) > textFragments[i].FontSize * _newLineFactor)
                    {
                        // With IgnoreNewLineSpace set, a line break adds nothing, so a phrase can
                        // match across lines with no gap.
                        if ((searchOptions & PdfTextSearchOptions.IgnoreNewLineSpace) == 0)
                        {
                            pageText.Append(" ");
                        }
                    }
                    else if (textFragments[i].FragmentCorners[0].X - textFragments[i - 1].FragmentCorners[2].X > textFragments[i].FontSize * _spaceFactor)
                    {
                        // Here the gap limit uses FontSize, whereas ExtractText uses
                        // TransformedFontSize.
                        if (textFragments[i].Text.Length == 0 || textFragments[i].Text[0] != ' ')
                        {
                            pageText.Append(" ");
                        }
                    }
                }
                // Start offset of fragment i in the joined text, taken after any separator space
                // is added.
                textFragmentPositions[i] = pageText.Length;
                pageText.Append(textFragments[i].Text);
            }
            // The large value ends the scan below for any match in the last fragment.
            textFragmentPositions[i] = 999999999;

            string finalText = pageText.ToString();
            List<string> foundStrings = new List<string>();
            List<int> foundPositions = new List<int>();

            // Fills both lists in step, with one found string and its start offset for each match.
            SearchText(finalText, text, searchOptions, foundStrings, foundPositions);

            int index = 0;
            string searchText = "";
            for (int j = 0; j < foundStrings.Count; j++)
            {
                index = foundPositions[j];
                // The parameter is reused to hold the matched text, which becomes the result's
                // text.
                text = foundStrings[j];
                // Both match and glyph text are lowercased so glyphs are located in the match
                // whatever the search case.
                searchText = text.ToLower();

                // Finds the first fragment whose start is past the match; with starts 0, 6 and 12,
                // a match at 8 stops at i = 2, giving fragment 1.
                i = 0;
                while(index >= textFragmentPositions[i]) i++;
        
                int startTextFragmentIndex = i - 1;
                // The character offset within the fragment's text is used directly as the glyph
                // index; offset 8 minus start 6 gives glyph 2.
                int startGlyphIndex = index - textFragmentPositions[startTextFragmentIndex];

                int endTextFragmentIndex = startTextFragmentIndex;
                int endGlyphIndex = startGlyphIndex;

                int matchingTextLength = 0;
                List<PdfTextFragment> resultTextFragments = new List<PdfTextFragment>();

                // Glyphs are consumed until the characters matched so far cover the whole match.
                while (matchingTextLength < text.Length)
                {
                    string glyphText = textFragments[startTextFragmentIndex].Glyphs[endGlyphIndex].Text.ToLower();

                    // Each glyph's text is located in the match from the current length on, and
                    // the length moves past it.
                    matchingTextLength = searchText.IndexOf(glyphText, matchingTextLength) + glyphText.Length;

                    endGlyphIndex++;

                    // At the end of a fragment, the glyphs taken so far become one subset and
                    // matching continues at glyph 0 of the next fragment.
                    if (endGlyphIndex >= textFragments[startTextFragmentIndex].Glyphs.Count)
                    {
                        PdfTextFragment resultTextFragment = textFragments[startTextFragmentIndex].CreateSubset(startGlyphIndex, endGlyphIndex - startGlyphIndex);
                        resultTextFragments.Add(resultTextFragment);

                        startTextFragmentIndex++;

                        startGlyphIndex = 0;
                        endGlyphIndex = 0;
                    }
                }

                // Adds the partly used last fragment; when the match ended exactly at a fragment
                // end, both indexes are 0 and nothing more is added.
                if (startGlyphIndex != endGlyphIndex)
                {
                    PdfTextFragment resultTextFragment = textFragments[startTextFragmentIndex].CreateSubset(startGlyphIndex, endGlyphIndex - startGlyphIndex);
                    resultTextFragments.Add(resultTextFragment);
                }

                PdfTextSearchResult searchResult = new PdfTextSearchResult(text);
                searchResult.TextFragments = new PdfTextFragmentCollection(resultTextFragments);

                searchResults.Add(searchResult);
            }

            return new PdfTextSearchResultCollection(searchResults);
        }

        /// <summary>
        /// Finds all matches of the pattern in the joined text, adding each match string and start
        /// offset to the two lists.
        /// </summary>
        private void SearchText(string source, string pattern, PdfTextSearchOptions searchOptions, List<string> foundStrings, List<int> foundPositions)
        {
            // In regex mode the pattern is compiled as given, and the case and whole-word flags
            // are not applied.
            if ((searchOptions & PdfTextSearchOptions.RegExSearch) == PdfTextSearchOptions.RegExSearch)
            {
                Regex regex = new Regex(pattern);

                MatchCollection matches = regex.Matches(source);

                for (int j = 0; j < matches.Count; j++)
                {
                    foundStrings.Add(matches[j].Value);
                    foundPositions.Add(matches[j].Index);
                }
            }
            else
            {
                // Case is ignored unless CaseSensitiveSearch is set, by lowercasing both strings.
                if ((searchOptions & PdfTextSearchOptions.CaseSensitiveSearch) == 0)
                {
                    source = source.ToLower();
                    pattern = pattern.ToLower();
                }

                // An empty pattern is not searched, so it yields no matches.
                int position = pattern == string.Empty ? -1 : source.IndexOf(pattern);

                bool wholeWord = true;

                while (position != -1)
                {
                    wholeWord = true;

                    // A whole-word hit needs the characters on either side to be neither letters
                    // nor digits, or the string edge; for "cat" in "concat cat", offset 3 is
                    // rejected after 'n' and offset 7 is kept.
                    if ((searchOptions & PdfTextSearchOptions.WholeWordSearch) == PdfTextSearchOptions.WholeWordSearch)
                    {
                        if (position > 0) wholeWord = wholeWord && (!char.IsLetterOrDigit(source[position - 1]));
                        if (position + pattern.Length < source.Length) wholeWord = wholeWord && (!char.IsLetterOrDigit(source[position + pattern.Length]));
                    }

                    if (wholeWord == true)
                    {
                        // The stored match text is the pattern, lowercased when case is ignored.
                        foundStrings.Add(pattern);
                        foundPositions.Add(position);
                    }

                    // The next search starts after the current hit, so overlapping occurrences are
                    // not reported. An empty pattern is not searched, as IndexOf would return the
                    // same position each time and never advance.
                    position = source.IndexOf(pattern, position + pattern.Length);
                }
            }
        }
    }
}
