/*
 * Rewrites the content of a page or other content container: it parses each content stream, passes
 * every operator through an overridable transform hook, and writes the resulting operators into a
 * new stream that replaces the old content. PageTransformParser drives the parsing and calls back
 * into ProcessOperator for each operator. When an operator paints a form XObject or selects a
 * tiling pattern for stroking or filling, the referenced container is transformed recursively by
 * the same instance, with the context field swapped for the duration. A stack of output buffers
 * and a list of containers in progress are shared across that recursion, and the list stops a
 * container from being entered while it is already being rewritten. Context must be set before
 * TransformPage is called.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Transforms
{
    /// <summary>
    /// Subclasses override TransformOperator to replace, drop or add operators. Setup and CleanUp
    /// run at the start and end of every TransformPage call, including nested ones.
    /// </summary>
    public class PdfPageTransform
    {
        /// <summary>
        /// Holds the output that TransformOperator produced for one input operator. It is cleared
        /// before each nested transform and at the end of ProcessOperator.
        /// </summary>
        protected List<PdfContentStreamOperator> outputOperators;

        protected PdfContentStreamContainer context;

        /// <summary>
        /// Holds one buffer per TransformPage call in progress. The top buffer belongs to the
        /// container currently being parsed, so nested transforms write to their own stream.
        /// </summary>
        protected Stack<PdfBlockStream> transformedStreams;

        protected byte[] workBuffer;

        /// <summary>
        /// Holds the COS containers being transformed, compared by identity. Entries are added and
        /// removed in step with transformedStreams.
        /// </summary>
        private List<object> activeContainers;

        public PdfPageTransform()
        {
            transformedStreams = new Stack<PdfBlockStream>();

            workBuffer = new byte[4096];

            activeContainers = new List<object>();
        }

        /// <summary>
        /// Compares by reference against the underlying COS object. A form or pattern that reaches
        /// itself, directly or through a chain, therefore stops the recursion instead of looping. A
        /// null container returns false.
        /// </summary>
        private bool IsBeingTransformed(PdfContentStreamContainer container)
        {
            if (container == null)
            {
                return false;
            }

            object cosContainer = container.ContentStreamContainer;

            for (int i = 0; i < activeContainers.Count; i++)
            {
                if (ReferenceEquals(activeContainers[i], cosContainer))
                {
                    return true;
                }
            }

            return false;
        }

        public PdfContentStreamContainer Context
        {
            get { return context; }
            internal set { context = value; }
        }

        internal virtual void TransformPage()
        {
            transformedStreams.Push(new PdfBlockStream());

            activeContainers.Add(context.ContentStreamContainer);

            outputOperators = new List<PdfContentStreamOperator>();

            Setup();

            //Process content

            PdfCosArray contentArray = context.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

            // Contents may be an array, a single stream or absent. The last two cases are wrapped
            // in a one-element array, so the loop below handles all three the same way.
            if (contentArray == null)
            {
                contentArray = new PdfCosArray();

                PdfCosStream singleContent = context.ContentStreamContainer[PdfNames.Contents] as PdfCosStream;

                if (singleContent != null)
                {
                    contentArray.Add(singleContent);
                }
                else
                {
                    // With no Contents entry, the container itself is treated as the stream. This
                    // case covers form XObjects and tiling patterns.
                    contentArray.Add(Context.ContentStreamContainer);
                }
            }

            PageTransformParser contentParser;

            int i, length;

            PdfCosStream contentStream;

            if (contentArray != null)
            {
                contentParser = new PageTransformParser(this);

                contentParser.Context = context;

                for (i = 0, length = contentArray.Length; i < length; i++)
                {
                    contentStream = contentArray[i] as PdfCosStream;

                    if (contentStream != null)
                    {
                        // One parser reads every stream in order, and HandleEndParsing runs once
                        // after the last stream.
                        contentParser.ParseContent(contentStream.DecodedStream, false, false);
                    }
                }

                contentParser.HandleEndParsing();
            }

            // Pops the buffer pushed on entry. Nested calls made during parsing push and pop their
            // own buffers, so this is this container's buffer.
            PdfBlockStream transformedStream = transformedStreams.Pop();

            PdfCosName transformedFilter = null;

            // Output is Flate-compressed only when it is longer than 16 bytes. At 16 bytes or
            // fewer it is stored raw, and Filter is set to null.
            if (transformedStream.Length > 16)
            {
                transformedStream = StreamFilters.EncodeFlate(transformedStream);

                transformedFilter = PdfNames.FlateDecode;
            }

            // Pages get a fresh stream in Contents. Containers that hold their content in their
            // own stream get the new bytes and filter written in place.
            if (context.ContentStreamContainer[PdfNames.Contents] != null)
            {
                PdfCosStream transformedContent = new PdfCosStream();

                transformedContent[PdfNames.Filter] = transformedFilter;

                transformedContent.InternalStream = transformedStream;

                context.ContentStreamContainer[PdfNames.Contents] = transformedContent;

                (context as PdfPage).DisableGraphics();
            }
            else
            {
                (context.ContentStreamContainer as PdfCosStream).InternalStream = transformedStream;

                context.ContentStreamContainer[PdfNames.Filter] = transformedFilter;
            }

            // Removes the entry added on entry, so a later operator in an outer stream can
            // transform this container again.
            activeContainers.RemoveAt(activeContainers.Count - 1);

            CleanUp();
        }

        /// <summary>
        /// Writes each resulting operator followed by a line feed (byte 10) to the current buffer.
        /// Afterwards it checks whether the original operator survived the transform, which decides
        /// whether to recurse.
        /// </summary>
        internal void ProcessOperator(PdfContentStreamOperator contentOperator)
        {
            contentOperator.Context = context;

            TransformOperator(contentOperator, outputOperators);

            PdfBlockStream transformedStream = transformedStreams.Peek();

            int i;

            for (i = 0; i < outputOperators.Count; i++)
            {
                outputOperators[i].Write(transformedStream);

                transformedStream.WriteByte(10);
            }

            PdfDisplayFormXObjectOperator displayXObjectCaption = contentOperator as PdfDisplayFormXObjectOperator;

            // Recursion happens only if the transform kept at least one operator. The caller's
            // context is restored afterwards so that later operators resolve resources against it.
            if (displayXObjectCaption != null && outputOperators.Count > 0 && !IsBeingTransformed(displayXObjectCaption.FormXObject))
            {
                outputOperators.Clear();

                PdfContentStreamContainer oldContext = context;

                context = displayXObjectCaption.FormXObject;

                TransformPage();

                context = oldContext;
            }

            PdfSetStrokeColorNOperator setStrokeColorNOperator = contentOperator as PdfSetStrokeColorNOperator;

            PdfCosDictionary pattern;

            PdfTilingPattern tilingPattern;

            PdfContentStreamContainer oldContext2;

            // Recurses only if this exact operator instance was kept; a replacement operator does
            // not trigger it. Patterns that do not parse as a tiling pattern are skipped.
            if (setStrokeColorNOperator != null && outputOperators.IndexOf(setStrokeColorNOperator) != -1)
            {
                if (setStrokeColorNOperator.PatternID != null)
                {
                    pattern = context.GetPatternResource(setStrokeColorNOperator.PatternID);

                    tilingPattern = PdfPattern.Parse(pattern) as PdfTilingPattern;

                    if (tilingPattern != null && !IsBeingTransformed(tilingPattern.PatternContainer))
                    {
                        outputOperators.Clear();

                        oldContext2 = context;

                        context = tilingPattern.PatternContainer;

                        TransformPage();

                        context = oldContext2;
                    }
                }
            }

            PdfSetFillColorNOperator setFillColorNOperator = contentOperator as PdfSetFillColorNOperator;

            // Applies the same pattern recursion for the fill colour.
            if (setFillColorNOperator != null && outputOperators.IndexOf(setFillColorNOperator) != -1)
            {
                if (setFillColorNOperator.PatternID != null)
                {
                    PdfCosDictionary pattern2 = context.GetPatternResource(setFillColorNOperator.PatternID);

                    PdfTilingPattern tilingPattern2 = PdfPattern.Parse(pattern2) as PdfTilingPattern;

                    if (tilingPattern2 != null && !IsBeingTransformed(tilingPattern2.PatternContainer))
                    {
                        outputOperators.Clear();

                        PdfContentStreamContainer oldContext = context;

                        context = tilingPattern2.PatternContainer;

                        TransformPage();

                        context = oldContext;
                    }
                }
            }

            outputOperators.Clear();
        }

        /// <summary>
        /// By default, every operator is kept unchanged.
        /// </summary>
        protected virtual void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
        {
            output.Add(input);
        }

        protected virtual void Setup() 
        {
        }

        protected virtual void CleanUp() 
        {
        }
    }
}
