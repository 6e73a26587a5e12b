/*
 * Turns an SVG document read from a stream into PDF drawing operators inside this form XObject,
 * which callers then place with PdfGraphics.DrawFormXObject. The constructor only parses the XML
 * and checks the root element. RenderSvgDrawing walks the tree once: BeginNode sizes the form from
 * the root's width, height and viewBox, and BeginElement recurses through the children. Groups,
 * nested svg elements, shapes and text follow a fixed order of state push, drawing, children, then
 * state pop, so graphics-state saves and restores must stay paired. Path data is tokenized by hand
 * in ParsePathData and turned into PdfPath calls by CommandAnalysis. Text uses four shared default
 * fonts whose size is changed for each span and then set back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Xml;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Svg
{
    /// <summary>
    /// Represents Scalable Vector Graphics (SVG) drawing instructions.
    /// </summary>
    public class PdfSvgDrawing : PdfFormXObject
    {
        #region Fields

        /// <summary>
        /// DrawTspan picks among these fonts by font-weight and font-style. They start as Helvetica
        /// at size 10 and every text span shares them, so DrawTspan changes their Size for one span
        /// and puts it back afterwards.
        /// </summary>
        PdfFont m_defaultRegularFont;
        PdfFont m_defaultBoldFont;
        PdfFont m_defaultItalicFont;
        PdfFont m_defaultBoldItalicFont;

        #endregion

        #region Properties 

        /// <summary>
        /// Set before the tree walk in RenderSvgDrawing, so a second call draws nothing more into
        /// the same form, even if the first walk threw part-way.
        /// </summary>
        bool m_renderingComplete = false;
        internal bool RenderingComplete
        {
            get { return m_renderingComplete; }
        }

        #endregion

        #region Objects

        /// <summary>
        /// Parsed SVG tree. LoadSvg fills it and rejects any root that is not svg, and BeginNode
        /// starts from that root.
        /// </summary>
        XmlDocument xmlDocument;
        /// <summary>
        /// Supplies the attribute-name keys used for every lookup in node.Attributes and in the
        /// SvgHelpers readers.
        /// </summary>
        XmlNameCache xmlNames;
        /// <summary>
        /// Holds the nodes for which PushShapeState saved the graphics state. PopShapeState
        /// restores only for nodes found here, which keeps pushes and pops paired. Only key
        /// presence matters, since the stored value is always true.
        /// </summary>
        Dictionary<XmlNode, bool> animationGroupList;
        /// <summary>
        /// Nodes on the current recursion path of BeginElement. A use element that points back to
        /// one of them is dropped, which stops a reference cycle from recursing without end.
        /// </summary>
        HashSet<XmlNode> activeNodes = new HashSet<XmlNode>();

        #endregion

        /// <summary>
        /// Initializes new instance of PdfSvgDrawing class.
        /// </summary>
        /// <param name="stream">The stream object contains SVG drawing data.</param>
        public PdfSvgDrawing(Stream stream)
            :
        base(1, 1)
        {
            // The form starts at 1 by 1, and BeginNode replaces its BBox only when it finds a
            // positive width and height. Construction therefore only parses the document, and all
            // drawing waits for RenderSvgDrawing.
            LoadSvg(stream);
        }

        /// <summary>
        /// Creates the default fonts and clears the render flag, parses the stream into
        /// xmlDocument, and throws ArgumentException when there is no root or the root's local name
        /// is not svg. Nothing is drawn here.
        /// </summary>
        void LoadSvg(Stream stream)
        {
            m_defaultRegularFont = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            m_defaultBoldFont = new PdfStandardFont(PdfStandardFontFace.HelveticaBold, 10);
            m_defaultItalicFont = new PdfStandardFont(PdfStandardFontFace.HelveticaItalic, 10);
            m_defaultBoldItalicFont = new PdfStandardFont(PdfStandardFontFace.HelveticaBoldItalic, 10);

            m_renderingComplete = false;

            xmlDocument = new XmlDocument();
            xmlDocument.Load(stream);
            xmlNames = new XmlNameCache();
            animationGroupList = new Dictionary<XmlNode, bool>();

            if (xmlDocument.Root == null || xmlDocument.Root.Name.LocalName != "svg")
            {
                throw new ArgumentException("<svg> root node is missing.");
            }
        }

        /// <summary>
        /// Gets or sets the default regular font used by the layout algorithm to dislay text.
        /// </summary>
        public PdfFont DefaultRegularFont
        {
            get { return m_defaultRegularFont; }
            // A font assigned through any of these setters is the same object DrawTspan resizes
            // while drawing. After each span its size is restored and its Underline and
            // Strikethrough flags are set to false.
            set { m_defaultRegularFont = value; }
        }

        /// <summary>
        /// Gets or sets the default bold font used by the layout algorithm to dislay text.
        /// </summary>
        public PdfFont DefaultBoldFont
        {
            get { return m_defaultBoldFont; }
            set { m_defaultBoldFont = value; }
        }

        /// <summary>
        /// Gets or sets the default italic font used by the layout algorithm to dislay text.
        /// </summary>
        public PdfFont DefaultItalicFont
        {
            get { return m_defaultItalicFont; }
            set { m_defaultItalicFont = value; }
        }

        /// <summary>
        /// Gets or sets the default bold italic font used by the layout algorithm to dislay text.
        /// </summary>
        public PdfFont DefaultBoldItalicFont
        {
            get { return m_defaultBoldItalicFont; }
            set { m_defaultBoldItalicFont = value; }
        }

        /// <summary>
        /// Renders SVG drawing.
        /// Use PdfGraphics.DrawFormXObject to draw rendered PdfSvgDrawing object.
        /// </summary>
        public void RenderSvgDrawing()
        {
            // The flag is set before the walk, so repeated calls leave the content drawn exactly
            // once. No call re-renders after the first one.
            if (!m_renderingComplete)
            {
                m_renderingComplete = true;
                BeginNode(xmlDocument.Root);
            }
        }

        /// <summary>
        /// Sizes the form from the root element and then visits each child. The output size comes
        /// from width and height; the viewBox fills in missing values and turns percentages into
        /// user units. With a usable viewBox, the content is drawn into a nested form scaled
        /// uniformly by the smaller of the two axis ratios.
        /// </summary>
        void BeginNode(XmlNode node)
        {
            double x = 0;
            double y = 0;
            double right = 0;
            double bottom = 0;

            bool ok, ok2;
            // The code below reads a value as a percentage of the viewBox size when its out flag
            // (ok or ok2) is set, and as an absolute length otherwise.
            double width = SvgHelpers.GetLength(node, xmlNames.GetName("width"), 0, out ok);
            double height = SvgHelpers.GetLength(node, xmlNames.GetName("height"), 0, out ok2);

            string viewBox = "";
            // When no viewBox is found, the null test below skips parsing and leaves x, y, right
            // and bottom at 0.
            node.Attributes.TryGetValue(xmlNames.GetName("viewBox"), out viewBox);
            if (viewBox != null)
            {
                // Values are split on spaces and commas and read by position, and ParseBoxValue
                // gives 0 for a missing or unparsable entry. For viewBox 10 20 200 100, x is 10, y
                // is 20, right is 210 and bottom is 120.
                string[] box = viewBox.Split(new char[] { ' ', ',' });
                x = ParseBoxValue(box, 0);
                y = ParseBoxValue(box, 1);
                right = x + ParseBoxValue(box, 2);
                bottom = y + ParseBoxValue(box, 3);
            }

            // A missing or non-positive width falls back to the viewBox width, for example 200 for
            // the viewBox above. Without a viewBox it stays 0 and nothing is drawn.
            if (width <= 0)
            {
                width = right - x;
            }
            else if (ok)
            {
                // Percentage case: width 50 with a viewBox 200 wide gives 50 * 200 / 100 = 100.
                width = (width * (right - x)) / 100.0;
            }

            if (height <= 0)
            {
                height = bottom - y;
            }
            else if (ok2)
            {
                height = (height * (bottom - y)) / 100.0;
            }

            // Without a positive width and height the form keeps its initial 1 by 1 size and gets
            // no content.
            if (width > 0 && height > 0)
            {
                // BBox is set to the output size and the content stream is replaced with a fresh
                // one. The WriteYDownTransform output is therefore the first thing in the stream,
                // ahead of everything the children draw.
                contentStreamContainer[PdfNames.BBox] = new PdfCosArray(new double[] { 0, 0, width, height });
                Graphics.ContentStream.InternalStream = new PdfBlockStream();
                PdfContentStreamWriter.WriteYDownTransform(Graphics.ContentStream.InternalStream, 0, 0, width, height, 0);

                // Children draw into this graphics object, or into the nested form's graphics when
                // the viewBox has a positive size.
                PdfGraphics graphics = Graphics;

                if (right - x > 0 && bottom - y > 0)
                {
                    // The uniform scale keeps the aspect ratio. Width 100, height 100 and a
                    // viewBox 200 wide by 100 high give min(0.5, 1) = 0.5, so the content fills
                    // the width and leaves the lower half empty.
                    double scale = Math.Min(width / (right - x), height / (bottom - y));
                    Graphics.ScaleTransform(scale, scale);
                    // The nested form is sized to the viewBox, so under PDF form rules its bounds
                    // clip anything outside it. Translating by -x and -y then puts the viewBox's
                    // top-left corner at the form's origin.
                    PdfFormXObject form = new PdfFormXObject(right - x, bottom - y);
                    Graphics.DrawFormXObject(form, 0, 0, form.Width, form.Height);
                    graphics = form.Graphics;
                    graphics.TranslateTransform(-x, -y);
                }

                for (int c = 0; c < node.ChildNodes.Count; c++) BeginElement(graphics, node.ChildNodes[c]);
            }
        }

        /// <summary>
        /// Draws one element and recurses into its children. Text nodes, defs and clipPath are
        /// skipped, because clip paths are read by the element that references them, and a use
        /// element is replaced by the node its xlink:href resolves to. Three switches run in order:
        /// state push with drawing, then the children, then the matching restore. Transforms and
        /// clips set by an element therefore also apply to its children and are undone after them.
        /// </summary>
        void BeginElement(PdfGraphics graphics, XmlNode node)
        {
            if (node.Type == XmlNodeType.Text)
            {
                return;
            }

            if (node.Name.Value == "defs" ||
                node.Name.Value == "clipPath" /*clip path is resolved by a parent node*/)
            {
                return;
            }

            if (node.Name.Value == "use")
            {
                // The definition is drawn in place of the use element, using the definition's own
                // attributes. A definition already on the active path is set to null, so a
                // self-referencing use draws nothing instead of recursing forever.
                node = SvgHelpers.FindDefinition(node, xmlNames.GetName("xlink:href"));
                if (node != null && activeNodes.Contains(node))
                {
                    node = null;
                }
            }

            if (node != null)
            {
                // Added before drawing and removed after the children, so any use inside this
                // subtree that points back here is refused.
                activeNodes.Add(node);
                // First phase. An svg element saves state and applies its clip-path, and a g
                // element saves state with its transform and clip-path. Shapes and text push state
                // only when they have a transform or a clip-path. Other element names match no
                // case in any of the three switches and only have their children visited.
                switch (node.Name.LocalName)
                {
                    case "svg":
                        {
                            PushClip(graphics, node);
                        }
                        break;
                    case "g":
                        GraphicsContainerSave(graphics, node);
                        break;
                    case "rect":
                        DrawRect(graphics, node);
                        break;
                    case "circle":
                        DrawCircle(graphics, node);
                        break;
                    case "ellipse":
                        DrawEllipse(graphics, node);
                        break;
                    case "line":
                        DrawLine(graphics, node);
                        break;
                    case "polyline":
                    case "polygon":
                        DrawPolygon(graphics, node);
                        break;
                    case "path":
                        DrawPath(graphics, node);
                        break;
                    case "text":
                        PushShapeState(graphics, node);
                        break;
                }

                // Second phase. An svg element clips to its own width and height and sets the
                // viewBox mapping. Shapes read their geometry and draw under the state just
                // pushed, and text draws its spans.
                switch (node.Name.LocalName)
                {
                    case "svg":
                        popClip(graphics, node);
                        break;
                    case "rect":
                        DrawRectEnd(graphics, node);
                        break;
                    case "circle":
                        DrawCircleEnd(graphics, node);
                        break;
                    case "ellipse":
                        DrawEllipseEnd(graphics, node);
                        break;
                    case "line":
                        DrawLineEnd(graphics, node);
                        break;
                    case "polyline":
                        DrawPolylineEnd(graphics, node, false);
                        break;
                    case "polygon":
                        DrawPolylineEnd(graphics, node, true);
                        break;
                    case "path":
                        DrawPathEnd(graphics, node);
                        break;
                    case "text":
                        DrawText(graphics, node);
                        break;
                }

                // Children are visited after the parent is drawn, so a nested element paints over
                // its parent and draws under the parent's pushed transform and clip.
                for (int c = 0; c < node.ChildNodes.Count; c++) BeginElement(graphics, node.ChildNodes[c]);

                // Third phase. svg and g always restore the state they saved, while shapes and
                // text restore only if PushShapeState saved one.
                switch (node.Name.LocalName)
                {
                    case "svg":
                    case "g":
                        GraphicsContainerRestore(graphics, node);
                        break;
                    case "rect":
                    case "circle":
                    case "ellipse":
                    case "line":
                    case "polyline":
                    case "polygon":
                    case "path":
                    case "text":
                        PopShapeState(graphics, node);
                        break;
                }

                activeNodes.Remove(node);
            }
        }

        /// <summary>
        /// Opens a group. The state is always saved first, then the group's transform is multiplied
        /// onto the current matrix and its clip-path applied. GraphicsContainerRestore undoes both
        /// after the children.
        /// </summary>
        void GraphicsContainerSave(PdfGraphics graphics, XmlNode node)
        {
            graphics.SaveGraphicsState();
            PdfMatrix transform = SvgHelpers.ParseTransform(node, xmlNames.GetName("transform"));
            if (transform != null)
            {
                graphics.MultiplyTransform(transform.M11, transform.M12, transform.M21, transform.M22, transform.TX, transform.TY);
            }

            XmlNode clipPath = SvgHelpers.FindClipPath(node, xmlNames.GetName("clip-path"));
            if (clipPath != null)
            {
                SetPathClip(graphics, node, clipPath);
            }
        }

        /// <summary>
        /// Restores exactly once, matching the single save made by GraphicsContainerSave or
        /// PushClip.
        /// </summary>
        void GraphicsContainerRestore(PdfGraphics graphics, XmlNode node)
        {
            graphics.RestoreGraphicsState();
        }

        /// <summary>
        /// Saves state for a nested svg element and applies its clip-path. popClip then adds the
        /// viewport clip and the viewBox mapping, and GraphicsContainerRestore restores after the
        /// children.
        /// </summary>
        void PushClip(PdfGraphics graphics, XmlNode node)
        {
            graphics.SaveGraphicsState();

            XmlNode clipPath = SvgHelpers.FindClipPath(node, xmlNames.GetName("clip-path"));
            if (clipPath != null)
            {
                SetPathClip(graphics, node, clipPath);
            }
        }

        /// <summary>
        /// Adds to the state PushClip saved rather than removing anything. It clips to the
        /// element's width-by-height box at the current origin and, when the viewBox has a positive
        /// size, maps the viewBox onto that box as preserveAspectRatio asks.
        /// </summary>
        void popClip(PdfGraphics graphics, XmlNode node)
        {
            double width = SvgHelpers.GetLength(node, xmlNames.GetName("width"), 0);
            double height = SvgHelpers.GetLength(node, xmlNames.GetName("height"), 0);
            PdfPath path = new PdfPath();
            path.AddRectangle(0, 0, width, height);
            // The clip is set before the viewBox transforms, so it is measured in viewport units,
            // not viewBox units.
            graphics.SetClip(path);

            string viewBox = "";
            node.Attributes.TryGetValue(xmlNames.GetName("viewBox"), out viewBox);
            if (viewBox != null)
            {
                ////handle view box
                string[] box = viewBox.Split(new char[] { ' ', ',' });

                double x = 0;
                x = ParseBoxValue(box, 0);

                double y = 0;
                y = ParseBoxValue(box, 1);

                double right = 0;
                right = x + ParseBoxValue(box, 2);

                double bottom = 0;
                bottom = y + ParseBoxValue(box, 3);

                // A viewBox with zero or negative size is ignored, and the content is drawn
                // without viewBox scaling.
                if (right - x > 0 && bottom - y > 0)
                {
                    double xOffset = right - x;
                    double yOffset = bottom - y;

                    // Stays true when no alignment is given or the alignment is none, which
                    // selects the non-uniform stretch below. Any other alignment computes a
                    // uniform scale and clears the flag.
                    bool hasTransSetCached = true;
                    string preserveAspectRatio = "";
                    node.Attributes.TryGetValue(xmlNames.GetName("preserveAspectRatio"), out preserveAspectRatio);
                    if (preserveAspectRatio != null)
                    {
                        // The value is split on single spaces. Three or more tokens are read as a
                        // leading word, the alignment, and meet or slice. Two tokens are read as
                        // defer plus alignment, or as alignment plus meet or slice. One token is
                        // the alignment alone. For xMidYMid slice, alignRatio is xMidYMid and
                        // meetOrSlice is slice.
                        string[] ratio = preserveAspectRatio.Split(new char[] { ' ' });
                        string alignRatio = "none";
                        string meetOrSlice = "meet";
                        if (ratio.Length >= 3)
                        {
                            alignRatio = ratio[1].Trim();
                            meetOrSlice = ratio[2].Trim();
                        }
                        else if (ratio.Length == 2)
                        {
                            if (ratio[0].Trim() == "defer")
                            {
                                alignRatio = ratio[1].Trim();
                            }
                            else
                            {
                                alignRatio = ratio[0].Trim();
                                meetOrSlice = ratio[1].Trim();
                            }
                        }
                        else if (ratio.Length == 1)
                        {
                            alignRatio = ratio[0].Trim();
                        }

                        if (alignRatio != "none" && alignRatio != "")
                        {
                            hasTransSetCached = false;

                            // widthScale and heightScale map viewBox units to viewport units on
                            // each axis. meet uses the smaller so everything fits. Any other value
                            // of meetOrSlice takes the larger, so the box is covered and the
                            // overflow is cut by the clip set above.
                            double imageAspect = width / height;
                            double viewBoxAspect = xOffset / yOffset;
                            double widthScale = width / xOffset;
                            double heightScale = height / yOffset;

                            // Here the viewBox is wider in proportion than the viewport. With meet
                            // the spare space is vertical, so only the Y part of the alignment
                            // matters. With slice the overflow is horizontal, so only the X part
                            // does.
                            if (viewBoxAspect > imageAspect)
                            {
                                if (meetOrSlice == "meet")
                                {
                                    double min = Math.Min(widthScale, heightScale);
                                    if (alignRatio == "xMinYMin" ||
                                        alignRatio == "xMidYMin" ||
                                        alignRatio == "xMaxYMin")
                                    {
                                        ////do nothing
                                    }
                                    else if (alignRatio == "xMinYMid" ||
                                        alignRatio == "xMidYMid" ||
                                        alignRatio == "xMaxYMid")
                                    {//middle
                                        // Width 100, height 100 and viewBox 200 by 100: min is
                                        // 0.5, the content is 50 high, and YMid shifts it down by
                                        // (100 - 50) / 2 = 25.
                                        graphics.TranslateTransform(0, (height - min * yOffset) / 2);
                                    }
                                    else if (alignRatio == "xMinYMax" ||
                                        alignRatio == "xMidYMax" ||
                                        alignRatio == "xMaxYMax")
                                    {//bottom
                                        graphics.TranslateTransform(0, height - min * yOffset);
                                    }

                                    // The translation is applied before the scale, so offsets are
                                    // in viewport units and the content is then drawn in viewBox
                                    // units.
                                    graphics.ScaleTransform(min, min);
                                }
                                else
                                {
                                    double max = Math.Max(widthScale, heightScale);
                                    if (alignRatio == "xMinYMin" ||
                                        alignRatio == "xMinYMid" ||
                                        alignRatio == "xMinYMax")
                                    {//Left
                                        ////do nothing
                                    }
                                    else if (alignRatio == "xMidYMin" ||
                                        alignRatio == "xMidYMid" ||
                                        alignRatio == "xMidYMax")
                                    {//middle
                                        // Same 100 by 100 viewport and 200 by 100 viewBox with
                                        // slice: max is 1, the content is 200 wide, and xMid
                                        // shifts it by (100 - 200) / 2 = -50, keeping the middle
                                        // visible.
                                        graphics.TranslateTransform((width - max * xOffset) / 2, 0);
                                    }
                                    else if (alignRatio == "xMaxYMin" ||
                                        alignRatio == "xMaxYMid" ||
                                        alignRatio == "xMaxYMax")
                                    {//Right
                                        graphics.TranslateTransform(width - max * xOffset, 0);
                                    }

                                    graphics.ScaleTransform(max, max);
                                }
                            }
                            else
                            {
                                // Here the viewBox is proportionally taller than the viewport, or
                                // equal. meet leaves spare horizontal space, so the X part of the
                                // alignment picks the shift. slice overflows vertically, so the Y
                                // part picks it.
                                if (meetOrSlice == "meet")
                                {
                                    double min = Math.Min(widthScale, heightScale);

                                    if (alignRatio == "xMinYMin" ||
                                        alignRatio == "xMinYMid" ||
                                        alignRatio == "xMinYMax")
                                    {//Left
                                        ////do nothing
                                    }
                                    else if (alignRatio == "xMidYMin" ||
                                        alignRatio == "xMidYMid" ||
                                        alignRatio == "xMidYMax")
                                    {//middle
                                        // Width 100, height 100 and viewBox 100 by 200: min is
                                        // 0.5, the content is 50 wide, and xMid shifts it right by
                                        // (100 - 50) / 2 = 25.
                                        graphics.TranslateTransform((width - min * xOffset) / 2, 0);
                                    }
                                    else if (alignRatio == "xMaxYMin" ||
                                        alignRatio == "xMaxYMid" ||
                                        alignRatio == "xMaxYMax")
                                    {//Right
                                        graphics.TranslateTransform(width - min * xOffset, 0);
                                    }

                                    graphics.ScaleTransform(min, min);
                                }
                                else
                                {
                                    double max = Math.Max(widthScale, heightScale);
                                    if (alignRatio == "xMinYMin" ||
                                        alignRatio == "xMidYMin" ||
                                        alignRatio == "xMaxYMin")
                                    {
                                        ////do nothing
                                    }
                                    else if (alignRatio == "xMinYMid" ||
                                        alignRatio == "xMidYMid" ||
                                        alignRatio == "xMaxYMid")
                                    {//middle
                                        // Same viewport and a 100 by 200 viewBox with slice: max
                                        // is 1, the content is 200 high, and YMid shifts it by
                                        // (100 - 200) / 2 = -50.
                                        graphics.TranslateTransform(0, (height - max * yOffset) / 2);
                                    }
                                    else if (alignRatio == "xMinYMax" ||
                                        alignRatio == "xMidYMax" ||
                                        alignRatio == "xMaxYMax")
                                    {//bottom
                                        graphics.TranslateTransform(0, height - max * yOffset);
                                    }

                                    graphics.ScaleTransform(max, max);
                                }
                            }
                        }
                    }

                    if (hasTransSetCached)
                    {
                        // Stretch case, where each axis gets its own factor: viewport 100 by 100
                        // and viewBox 200 by 100 give 0.5 horizontally and 1 vertically.
                        graphics.ScaleTransform(width / (right - x), height / (bottom - y));
                    }

                    // Applied last, after the scale, so the offset is in viewBox units and the
                    // viewBox's top-left corner lands on the viewport origin.
                    graphics.TranslateTransform(-x, -y);
                }
            }
        }

        /// <summary>
        /// Pushes the rect's transform and clip-path. BeginElement then calls DrawRectEnd to draw
        /// and PopShapeState after the children; the other shape methods follow the same pattern.
        /// </summary>
        void DrawRect(PdfGraphics graphics, XmlNode node)
        {
            PushShapeState(graphics, node);
        }

        void DrawRectEnd(PdfGraphics graphics, XmlNode node)
        {
            double x = SvgHelpers.GetLength(node, xmlNames.GetName("x"), 0);
            double y = SvgHelpers.GetLength(node, xmlNames.GetName("y"), 0);

            double width = SvgHelpers.GetLength(node, xmlNames.GetName("width"), 0);
            double height = SvgHelpers.GetLength(node, xmlNames.GetName("height"), 0);

            double rx = SvgHelpers.GetLength(node, xmlNames.GetName("rx"), 0);
            double ry = SvgHelpers.GetLength(node, xmlNames.GetName("ry"), 0);

            PdfPen pen;
            PdfBrush brush;
            // The pen and brush come from the stroke and fill properties, and the rectangle's box
            // is passed to GetPenAndBrush as the shape's bounds.
            SvgHelpers.GetPenAndBrush(node, xmlNames.GetName("stroke"), xmlNames.GetName("fill"), new PdfVisualRectangle(x, y, width, height), out pen, out brush);

            // A zero or negative width or height draws nothing, although the pen and brush are
            // still resolved above.
            if (width > 0 && height > 0)
            {
                if (rx > 0 || ry > 0)
                {
                    // When only one radius is given, the other copies it, so rx 10 alone gives
                    // corners 10 by 10.
                    if (rx <= 0)
                    {
                        rx = ry;
                    }
                    if (ry <= 0)
                    {
                        ry = rx;
                    }

                    // Radii are capped at half the side: rx 30 on a rect 40 wide becomes 20, which
                    // makes that side fully round.
                    if (rx > width / 2)
                    {
                        rx = width / 2;
                    }
                    if (ry > height / 2)
                    {
                        ry = height / 2;
                    }

                    // DrawRoundRectangle receives each corner size as twice the radius.
                    graphics.DrawRoundRectangle(pen, brush, x, y, width, height, rx * 2, ry * 2);
                }
                else
                {
                    graphics.DrawRectangle(pen, brush, x, y, width, height);
                }
            }
        }

        void DrawCircle(PdfGraphics graphics, XmlNode node)
        {
            PushShapeState(graphics, node);
        }

        /// <summary>
        /// Draws the circle as an ellipse in its bounding square: cx 50, cy 50 and r 10 give a box
        /// at 40, 40 that is 20 by 20. A radius of 0 or less draws nothing.
        /// </summary>
        void DrawCircleEnd(PdfGraphics graphics, XmlNode node)
        {
            double cx = SvgHelpers.GetLength(node, xmlNames.GetName("cx"), 0);
            double cy = SvgHelpers.GetLength(node, xmlNames.GetName("cy"), 0);
            double r = SvgHelpers.GetLength(node, xmlNames.GetName("r"), 0);

            PdfPen pen;
            PdfBrush brush;
            SvgHelpers.GetPenAndBrush(node, xmlNames.GetName("stroke"), xmlNames.GetName("fill"), new PdfVisualRectangle(cx - r, cy - r, 2 * r, 2 * r), out pen, out brush);

            if (r > 0)
            {
                graphics.DrawEllipse(pen, brush, cx - r, cy - r, 2 * r, 2 * r);
            }
        }

        void DrawEllipse(PdfGraphics graphics, XmlNode node)
        {
            PushShapeState(graphics, node);
        }

        /// <summary>
        /// Uses the same box rule as the circle, with separate horizontal and vertical radii. Only
        /// rx is tested before drawing.
        /// </summary>
        void DrawEllipseEnd(PdfGraphics graphics, XmlNode node)
        {
            double cx = SvgHelpers.GetLength(node, xmlNames.GetName("cx"), 0);
            double cy = SvgHelpers.GetLength(node, xmlNames.GetName("cy"), 0);
            double rx = SvgHelpers.GetLength(node, xmlNames.GetName("rx"), 0);
            double ry = SvgHelpers.GetLength(node, xmlNames.GetName("ry"), 0);

            PdfPen pen;
            PdfBrush brush;
            SvgHelpers.GetPenAndBrush(node, xmlNames.GetName("stroke"), xmlNames.GetName("fill"), new PdfVisualRectangle(cx - rx, cy - ry, 2 * rx, 2 * ry), out pen, out brush);

            if (rx > 0)
            {
                graphics.DrawEllipse(pen, brush, cx - rx, cy - ry, 2 * rx, 2 * ry);
            }
        }

        void DrawLine(PdfGraphics graphics, XmlNode node)
        {
            PushShapeState(graphics, node);
        }

        void DrawLineEnd(PdfGraphics graphics, XmlNode node)
        {
            double x1 = SvgHelpers.GetLength(node, xmlNames.GetName("x1"), 0);
            double y1 = SvgHelpers.GetLength(node, xmlNames.GetName("y1"), 0);
            double x2 = SvgHelpers.GetLength(node, xmlNames.GetName("x2"), 0);
            double y2 = SvgHelpers.GetLength(node, xmlNames.GetName("y2"), 0);

            // x and y hold the smaller and larger of x1 and x2, and width and height hold the
            // smaller and larger of y1 and y2. The rectangle below is therefore the line's
            // bounding box: a line from 10,40 to 30,20 gives a box at 10,20 that is 20 by 20.
            double x = Math.Min(x1, x2);
            double y = Math.Max(x1, x2);
            double width = Math.Min(y1, y2);
            double height = Math.Max(y1, y2);

            PdfPen pen;
            PdfBrush brush;
            SvgHelpers.GetPenAndBrush(node, xmlNames.GetName("stroke"), xmlNames.GetName("fill"), new PdfVisualRectangle(x, width, y - x, height - width), out pen, out brush);

            // Only the pen is passed, so the line is stroked and never filled.
            graphics.DrawLine(pen, x1, y1, x2, y2);
        }

        void DrawPolygon(PdfGraphics graphics, XmlNode node)
        {
            PushShapeState(graphics, node);
        }

        /// <summary>
        /// Builds one subpath from the points attribute. The first pair starts it, each later pair
        /// adds a line, and polygon closes it back to the start. A missing attribute gives no
        /// points and an empty path.
        /// </summary>
        void DrawPolylineEnd(PdfGraphics graphics, XmlNode node, bool close)
        {
            PdfPath path = new PdfPath();

            string points = "";
            if (node.Attributes.ContainsKey(xmlNames.GetName("points")))
            {
                points = node.Attributes[xmlNames.GetName("points")];
            }

            // Points are split on whitespace and commas and read in pairs, so "10,20 30,40" and
            // "10 20 30 40" give the same points.
            string[] pointsList = points.Split(new char[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            bool moveTo = true;
            // Stepping by two with a bound of Length - 1 drops an odd trailing number, so 10 20 30
            // yields only the point 10,20. A value that does not parse becomes 0, because
            // double.TryParse sets its output to 0 on failure.
            for (int c = 0; c < pointsList.Length - 1; c += 2)
            {
                string[] pointCoordinate = new string[] { pointsList[c], pointsList[c + 1] };
                double x = 0.0;
                double.TryParse(pointCoordinate[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
                double y = 0.0;
                if (pointCoordinate.Length > 1)
                {
                    double.TryParse(pointCoordinate[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
                }

                if (moveTo)
                {
                    path.StartSubpath(x, y);
                    moveTo = false;
                }
                else
                {
                    path.AddLineTo(x, y);
                }
            }

            if (close)
            {
                path.CloseSubpath();
            }

            PdfPen pen = null;
            PdfBrush brush = null;
            // Bounds are taken after the path is built, so the pen and brush get the shape's full
            // extent.
            SvgHelpers.GetPenAndBrush(node, xmlNames.GetName("stroke"), xmlNames.GetName("fill"), path.Bounds, out pen, out brush);
            graphics.DrawPath(pen, brush, path);
        }

        void DrawPath(PdfGraphics graphics, XmlNode node)
        {
            PushShapeState(graphics, node);
        }

        /// <summary>
        /// Reads the d attribute and returns early when it is missing or empty. Otherwise it fills
        /// a new path through ParsePathData and draws it with the element's stroke and fill.
        /// </summary>
        void DrawPathEnd(PdfGraphics graphics, XmlNode node)
        {
            string d = "";
            if (node.Attributes.ContainsKey(xmlNames.GetName("d")))
            {
                d = node.Attributes[xmlNames.GetName("d")];
            }

            if (d.Length == 0)
            {
                return;
            }
            PdfPath drawingPath = new PdfPath();
            ParsePathData(drawingPath, d);

            PdfPen pen = null;
            PdfBrush brush = null;
            SvgHelpers.GetPenAndBrush(node, xmlNames.GetName("stroke"), xmlNames.GetName("fill"), drawingPath.Bounds, out pen, out brush);
            graphics.DrawPath(pen, brush, drawingPath);
        }

        /// <summary>
        /// Tokenizes path data one character at a time. Digits build currentNumber as an integer, a
        /// dot starts counting decimal places in digitDevided, and a minus sets the sign. A number
        /// ends at a separator, a minus, a second dot or a command letter, and minus *
        /// currentNumber / digitDevided is then appended to commandpath. A command letter first
        /// runs the previous command on the numbers gathered so far, so each command executes only
        /// when the next one begins or the data ends. Characters that match no test are ignored.
        /// </summary>
        void ParsePathData(PdfPath path, string d)
        {
            // Holds the command whose numbers are being collected. The null character matches no
            // case in CommandAnalysis, so numbers before the first letter, or after Z until the
            // next letter, are discarded.
            char cachedPath = '\0';

            // Starts with room for 1024 numbers. EnsureCapacity grows the array before each write,
            // so a long run of numbers never writes past its end.
            double[] commandpath = new double[1024];
            int commandindex = 0;
            bool meetNumber = false;
            double currentNumber = 0;
            int minus = 1;
            double digitDevided = 1;
            bool meetDot = false;
            for (int c = 0; c < d.Length; c++)
            {
                if (d[c] == 'M' || d[c] == 'm' ||
                    d[c] == 'L' || d[c] == 'l' ||
                    d[c] == 'H' || d[c] == 'h' ||
                    d[c] == 'V' || d[c] == 'v' ||
                    d[c] == 'C' || d[c] == 'c' ||
                    d[c] == 'S' || d[c] == 's' ||
                    d[c] == 'Q' || d[c] == 'q' ||
                    d[c] == 'T' || d[c] == 't' ||
                    d[c] == 'A' || d[c] == 'a')
                {
                    if (meetNumber == true)
                    {
                        commandpath = EnsureCapacity(commandpath, commandindex);
                        // Worked example for 12.5: the digits give 125 and the dot made
                        // digitDevided 10, so 1 * 125 / 10 = 12.5 is stored.
                        commandpath[commandindex] = minus * currentNumber / digitDevided;
                        ++commandindex;
                        currentNumber = 0;
                        minus = 1;
                        digitDevided = 1;
                        meetDot = false;
                    }
                    meetNumber = false;

                    // Runs the command collected so far before switching to the new letter. For
                    // M10 20L30 40, reaching L runs M with 10 and 20.
                    CommandAnalysis(path, cachedPath, commandpath, commandindex);

                    cachedPath = d[c];
                    // Resetting the count starts the new command's number list, and the array
                    // itself is reused.
                    commandindex = 0;
                }

                // Z runs any pending command and then closes the current subpath.
                if (d[c] == 'Z' || d[c] == 'z')
                {
                    if (meetNumber == true)
                    {
                        commandpath = EnsureCapacity(commandpath, commandindex);
                        commandpath[commandindex] = minus * currentNumber / digitDevided;
                        ++commandindex;
                        currentNumber = 0;
                        minus = 1;
                        digitDevided = 1;
                        meetDot = false;
                    }
                    meetNumber = false;

                    CommandAnalysis(path, cachedPath, commandpath, commandindex);

                    commandindex = 0;
                    cachedPath = '\0';

                    path.CloseSubpath();
                }

                // Whitespace and commas only end the current number. A run of separators adds
                // nothing, because meetNumber is already false after the first one.
                if (d[c] == ' ' || d[c] == ',' || d[c] == '\t' || d[c] == '\r' || d[c] == '\n')
                {
                    if (meetNumber == true)
                    {
                        commandpath = EnsureCapacity(commandpath, commandindex);
                        commandpath[commandindex] = minus * currentNumber / digitDevided;
                        ++commandindex;
                        currentNumber = 0;
                        minus = 1;
                        digitDevided = 1;
                        meetDot = false;
                    }
                    meetNumber = false;
                }

                // The continue skips the tests below, which only concern non-digit characters.
                if (d[c] >= '0' && d[c] <= '9')
                {
                    meetNumber = true;
                    currentNumber = currentNumber * 10 + (d[c] - '0');

                    if (meetDot)
                    {
                        digitDevided = digitDevided * 10;
                    }
                    continue;
                }
                // A minus both ends the previous number and starts a negative one, so 10-5 reads
                // as 10 and -5. The sign stays set through a following dot and digits, so -.5
                // reads as -0.5.
                if (d[c] == '-')
                {
                    if (meetNumber == true)
                    {
                        commandpath = EnsureCapacity(commandpath, commandindex);
                        commandpath[commandindex] = minus * currentNumber / digitDevided;
                        ++commandindex;
                        currentNumber = 0;
                        minus = 1;
                        digitDevided = 1;
                        meetDot = false;
                    }
                    meetNumber = false;
                    minus = -1;
                }

                // A dot starts counting decimals; a second dot in the same number ("1.2.3")
                // ends it and starts a new number, giving 1.2 and 0.3.
                if (d[c] == '.')
                {
                    if (meetDot == true && meetNumber == true)
                    {
                        commandpath = EnsureCapacity(commandpath, commandindex);
                        commandpath[commandindex] = minus * currentNumber / digitDevided;
                        ++commandindex;
                        currentNumber = 0;
                        minus = 1;
                        digitDevided = 1;
                        meetDot = false;
                        meetNumber = false;
                    }
                    meetDot = true;
                }
            }

            // Flushes a number that runs to the end of the data, then runs the last command. A
            // trailing command with no numbers is not run.
            if (meetNumber == true)
            {
                commandpath = EnsureCapacity(commandpath, commandindex);
                commandpath[commandindex] = minus * currentNumber / digitDevided;
                ++commandindex;
                currentNumber = 0;
                minus = 1;
                digitDevided = 1;
                meetDot = false;
            }

            if (commandindex > 0)
            {
                CommandAnalysis(path, cachedPath, commandpath, commandindex);
            }
        }

        /// <summary>
        /// Grows the array when index is past its end, to twice its length or index + 1, whichever
        /// is larger: writing index 1024 into 1024 slots resizes it to 2048. Array.Resize makes a
        /// new array, so callers must keep the returned one.
        /// </summary>
        private static double[] EnsureCapacity(double[] array, int index)
        {
            if (index >= array.Length)
            {
                Array.Resize(ref array, Math.Max(array.Length * 2, index + 1));
            }
            return array;
        }

        /// <summary>
        /// Returns 0 when index is past the split entries or the entry is not a number, so a short
        /// viewBox such as 0 0 100 reads its height as 0.
        /// </summary>
        private static double ParseBoxValue(string[] box, int index)
        {
            double value = 0;
            if (index < box.Length)
            {
                double.TryParse(box[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            }
            return value;
        }

        /// <summary>
        /// Turns one command letter and its collected numbers into PdfPath calls. Numbers are used
        /// in groups of the command's size: two for moves, lines and T, one for H and V, four for S
        /// and Q, six for C and seven for arcs. A trailing incomplete group is ignored, extra full
        /// groups repeat the command, and lower-case letters call the relative variants.
        /// </summary>
        private void CommandAnalysis(PdfPath path, char cachedPath, double[] commandpath, int commandindex)
        {
            int c;
            switch (cachedPath)
            {
                case 'M': // absolute move
                    // After the first pair of a move, each further pair is drawn as a line, so M 0
                    // 0 10 10 starts at 0,0 and adds a line to 10,10.
                    for (c = 0; c < commandindex - 1; c += 2)
                    {
                        if (c == 0)
                        {
                            path.StartSubpath(commandpath[c], commandpath[c + 1]);
                        }
                        else
                        {
                            path.AddLineTo(commandpath[c], commandpath[c + 1]);
                        }
                    }
                    break;
                case 'm':// relative move
                    for (c = 0; c < commandindex - 1; c += 2)
                    {
                        if (c == 0)
                        {
                            path.StartSubpathRelative(commandpath[c], commandpath[c + 1]);
                        }
                        else
                        {
                            path.AddLineToRelative(commandpath[c], commandpath[c + 1]);
                        }
                    }
                    break;
                case 'L'://Absolute LineTo
                    for (c = 0; c < commandindex - 1; c += 2)
                    {
                        path.AddLineTo(commandpath[c], commandpath[c + 1]);
                    }
                    break;
                case 'l'://Relative LineTo
                    for (c = 0; c < commandindex - 1; c += 2)
                    {
                        path.AddLineToRelative(commandpath[c], commandpath[c + 1]);
                    }
                    break;
                case 'H'://Horizontal Absolute LineTo
                    for (c = 0; c < commandindex; c++)
                    {
                        // H keeps the current y, and V keeps the current x, read from
                        // path.CurrentPoint at each step. H 10 20 therefore adds two lines on the
                        // same horizontal.
                        path.AddLineTo(commandpath[c], path.CurrentPoint.Y);
                    }
                    break;
                case 'h'://Horizontal Relative LineTo
                    for (c = 0; c < commandindex; c++)
                    {
                        path.AddLineToRelative(commandpath[c], 0);
                    }
                    break;
                case 'V'://Vertical Absolute LineTo
                    for (c = 0; c < commandindex; c++)
                    {
                        path.AddLineTo(path.CurrentPoint.X, commandpath[c]);
                    }
                    break;
                case 'v'://Vertical Relative LineTo
                    for (c = 0; c < commandindex; c++)
                    {
                        path.AddLineToRelative(0, commandpath[c]);
                    }
                    break;
                case 'C'://Absolute Curve
                    // The bound commandindex - 5 lets only full six-number groups run, so eight
                    // numbers give one curve and the last two are dropped.
                    for (c = 0; c < commandindex - 5; c += 6)
                    {
                        path.AddBezierTo(commandpath[c], commandpath[(c + 1)], commandpath[(c + 2)], commandpath[(c + 3)], commandpath[(c + 4)], commandpath[(c + 5)]);
                    }
                    break;
                case 'c': //Relative Curve
                    for (c = 0; c < commandindex - 5; c += 6)
                    {
                        path.AddBezierToRelative(commandpath[c], commandpath[(c + 1)], commandpath[(c + 2)], commandpath[(c + 3)], commandpath[(c + 4)], commandpath[(c + 5)]);
                    }
                    break;
                case 'S'://Absolute Smooth Curve
                    for (c = 0; c < commandindex - 3; c += 4)
                    {
                        path.AddSmoothBezierTo(commandpath[(c)], commandpath[(c + 1)], commandpath[(c + 2)], commandpath[(c + 3)]);
                    }
                    break;
                case 's'://Relative Smooth Curve
                    for (c = 0; c < commandindex - 3; c += 4)
                    {
                        path.AddSmoothBezierToRelative(commandpath[(c)], commandpath[(c + 1)], commandpath[(c + 2)], commandpath[(c + 3)]);
                    }
                    break;
                case 'Q'://Absolute QuadraticBezier Curve
                    for (c = 0; c < commandindex - 3; c += 4)
                    {
                        path.AddQuadraticBezierTo(commandpath[(c)], commandpath[(c + 1)], commandpath[(c + 2)], commandpath[(c + 3)]);
                    }
                    break;
                case 'q'://Relative QuadraticBezier Curve
                    for (c = 0; c < commandindex - 3; c += 4)
                    {
                        path.AddQuadraticBezierToRelative(commandpath[(c)], commandpath[(c + 1)], commandpath[(c + 2)], commandpath[(c + 3)]);
                    }
                    break;
                case 'T'://Absolute SmoothQuadraticBezier Curve
                    for (c = 0; c < commandindex - 1; c += 2)
                    {
                        path.AddSmoothQuadraticBezierTo(commandpath[c], commandpath[c + 1]);
                    }
                    break;
                case 't'://Relative SmoothQuadraticBezier Curve
                    for (c = 0; c < commandindex - 1; c += 2)
                    {
                        path.AddSmoothQuadraticBezierToRelative(commandpath[c], commandpath[c + 1]);
                    }
                    break;
                case 'A'://Absolute Elliptical Arc Curve
                case 'a'://Relative Elliptical Arc Curve
                    double[] middlepath = null;
                    double[] middleresult = null;
                    PdfMatrix matrix = null;
                    PdfPoint acturalpoint = null;
                    // Integer division drops a partial group, so 10 numbers give one arc.
                    for (int i = 0; i < commandindex / 7; i++)
                    {
                        double rx = commandpath[7 * i];
                        double ry = commandpath[7 * i + 1];
                        double rotation = commandpath[7 * i + 2];
                        // Any non-zero number counts as a set flag, so 1 maps to true and 0 to
                        // false.
                        bool largeArc = commandpath[7 * i + 3] != 0;
                        bool sweep = commandpath[7 * i + 4] != 0;
                        double x = commandpath[7 * i + 5];
                        double y = commandpath[7 * i + 6];

                        // When either radius is zero, the segment is drawn with AddLineTo instead
                        // of as an arc.
                        if (rx == 0 || ry == 0)
                        {
                            path.AddLineTo(x, y);
                        }
                        else
                        {
                            acturalpoint = new PdfPoint(x, y);
                            // For a relative arc, the endpoint is made absolute by adding the
                            // current point before it is passed to ConvertArcToCenter.
                            if (cachedPath == 'a')
                            {
                                acturalpoint.X = path.CurrentPoint.X + acturalpoint.X;
                                acturalpoint.Y = path.CurrentPoint.Y + acturalpoint.Y;
                            }
                            // From the result, entries 0 and 1 are doubled into the ellipse's
                            // width and height. Entries 2 and 3 give the point the rotation turns
                            // about, and subtracting entries 0 and 1 from them gives the box's
                            // corner. Entries 4 and 5 are negated and passed to GetArcBeziers.
                            middlepath = SvgHelpers.ConvertArcToCenter(path.CurrentPoint, acturalpoint, rx, ry, rotation, largeArc, sweep);
                            x = middlepath[2] - middlepath[0];
                            y = middlepath[3] - middlepath[1];
                            double width = middlepath[0] * 2;
                            double height = middlepath[1] * 2;
                            double offsetX = -middlepath[4];
                            double offsetY = -middlepath[5];
                            middleresult = PdfContentStreamWriter.GetArcBeziers(x, y, width, height, offsetX, offsetY);

                            // The three matrices translate to the origin, rotate by the arc's
                            // rotation and translate back, so the Bezier points turn about that
                            // point rather than about 0,0.
                            matrix = new PdfMatrix();
                            matrix.Translate(-middlepath[2], -middlepath[3]);
                            matrix.TransformPoints(middleresult);

                            matrix = new PdfMatrix();
                            matrix.Rotate(rotation);
                            matrix.TransformPoints(middleresult);

                            matrix = new PdfMatrix();
                            matrix.Translate(middlepath[2], middlepath[3]);
                            matrix.TransformPoints(middleresult);
                            // The result is read in groups of eight numbers: a line to the first
                            // point, then a cubic Bezier through the other three.
                            for (int j = 0; j < middleresult.Length; j += 8)
                            {
                                path.AddLineTo(middleresult[j], middleresult[j + 1]);
                                path.AddBezierTo(middleresult[j + 2], middleresult[j + 3], middleresult[j + 4], middleresult[j + 5], middleresult[j + 6], middleresult[j + 7]);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws each child of a text element in turn through DrawTspan and carries a pen position
        /// along. The next child starts at the previous child's x (or the carried x when it has
        /// none) plus its dx and its text width, and at its y plus dy. For x 10, a child with dx 5
        /// and text 30 wide is drawn at 15, and the next child starts at 45.
        /// </summary>
        void DrawText(PdfGraphics graphics, XmlNode node)
        {
            double x = SvgHelpers.GetLength(node, xmlNames.GetName("x"), 0);
            double y = SvgHelpers.GetLength(node, xmlNames.GetName("y"), 0);


            PdfSize size = new PdfSize(0, 0);
            for (int c = 0; c < node.ChildNodes.Count; c++)
            {
                size = DrawTspan(graphics, node.ChildNodes[c], x, y);

                x = SvgHelpers.GetLength(node.ChildNodes[c], xmlNames.GetName("x"), x) + size.Width;
                y = SvgHelpers.GetLength(node.ChildNodes[c], xmlNames.GetName("y"), y) + size.Height;
            }
        }

        /// <summary>
        /// Draws one span and returns how far the cursor should move: the width is dx plus the
        /// measured text with its trailing space, and the height is dy. A span whose font-size does
        /// not come out positive draws nothing and returns a zero size.
        /// </summary>
        PdfSize DrawTspan(PdfGraphics graphics, XmlNode node, double x, double y)
        {
            PdfMatrix transform = SvgHelpers.ParseTransform(node, xmlNames.GetName("transform"));
            if (transform != null)
            {
                // The state is saved only when a transform parses, and restored under the same
                // test, so the state stack stays in balance.
                graphics.SaveGraphicsState();
                graphics.MultiplyTransform(transform.M11, transform.M12, transform.M21, transform.M22, transform.TX, transform.TY);
            }

            PdfSize size = new PdfSize(0, 0);
            // The span's own x and y replace the carried position, and dx and dy then shift it.
            x = SvgHelpers.GetLength(node, xmlNames.GetName("x"), x);
            y = SvgHelpers.GetLength(node, xmlNames.GetName("y"), y);

            double dx = SvgHelpers.GetLength(node, xmlNames.GetName("dx"), 0);
            double dy = SvgHelpers.GetLength(node, xmlNames.GetName("dy"), 0);

            x = x + dx;
            y = y + dy;

            string val = SvgHelpers.GetProperty(node, xmlNames.GetName("font-size"));
            double fontSize = 0;
            if (val.Length > 0)
            {
                fontSize = SvgHelpers.ParseLength(val, fontSize);
            }

            if (fontSize > 0)
            {
                PdfStringHorizontalAlign horizontalAlign = PdfStringHorizontalAlign.Left;
                // The text is laid out against x and y with bottom vertical alignment, and only
                // the horizontal alignment depends on the element.
                PdfStringVerticalAlign verticalAlign = PdfStringVerticalAlign.Bottom;

                string val3 = SvgHelpers.GetProperty(node, xmlNames.GetName("text-anchor"));
                // Values other than start, middle and end keep left alignment.
                switch (val3)
                {
                    case "start":
                        horizontalAlign = PdfStringHorizontalAlign.Left;
                        break;
                    case "middle":
                        horizontalAlign = PdfStringHorizontalAlign.Center;
                        break;
                    case "end":
                        horizontalAlign = PdfStringHorizontalAlign.Right;
                        break;
                }

                PdfFont font = m_defaultRegularFont;

                string val5 = SvgHelpers.GetProperty(node, xmlNames.GetName("font-style"));
                bool italic = val5 == "italic" || val5 == "oblique";

                string val4 = SvgHelpers.GetProperty(node, xmlNames.GetName("font-weight"));
                // Weights 600 to 900 and the words bold and bolder count as bold. Every other
                // value, 500 included, selects a non-bold font.
                bool bold = val4 == "bold" || val4 == "bolder" || val4 == "600" || val4 == "700" || val4 == "800" || val4 == "900";

                if (bold && italic)
                {
                    font = m_defaultBoldItalicFont;
                }
                else if (bold)
                {
                    font = m_defaultBoldFont;
                }
                else if (italic)
                {
                    font = m_defaultItalicFont;
                }

                // Every span shares this font object, so its size is set for this span and
                // restored at the end, and its decoration flags are cleared, before the next span
                // uses it.
                double oldSize = font.Size;
                font.Size = fontSize;

                string val2 = SvgHelpers.GetProperty(node, xmlNames.GetName("text-decoration"));
                switch (val2)
                {
                    case "underline":
                        font.Underline = true;
                        break;
                    case "line-through":
                        font.Strikethrough = true;
                        break;
                }

                PdfPen pen = null;
                PdfBrush brush = null;
                // The bounds given to the pen and brush use the text width without the trailing
                // space, and the font size as the height.
                SvgHelpers.GetPenAndBrush(node, xmlNames.GetName("stroke"), xmlNames.GetName("fill"), new PdfVisualRectangle(x, y, font.GetTextWidth(node.Content), fontSize), out pen, out brush);

                PdfStringLayoutOptions layoutOptions = new PdfStringLayoutOptions();
                layoutOptions.X = x;
                layoutOptions.Y = y;
                layoutOptions.HorizontalAlign = horizontalAlign;
                layoutOptions.VerticalAlign = verticalAlign;

                PdfStringAppearanceOptions appearanceOptions = new PdfStringAppearanceOptions();
                appearanceOptions.Font = font;
                appearanceOptions.Brush = brush;
                appearanceOptions.Pen = pen;
                // A space is appended both to the drawn text and to the measured width, so
                // consecutive spans are separated by a space.
                graphics.DrawString(node.Content + " ", appearanceOptions, layoutOptions);

                double cx = font.GetTextWidth(node.Content + " ");

                size.Width = dx + cx;
                size.Height = dy;

                font.Size = oldSize;
                font.Underline = false;
                font.Strikethrough = false;
            }

            if (transform != null)
            {
                graphics.RestoreGraphicsState();
            }

            return size;
        }

        /// <summary>
        /// Saves state only when the element has a transform or a clip-path, and records the node
        /// so PopShapeState knows to restore. An element with neither changes no state and needs no
        /// restore.
        /// </summary>
        void PushShapeState(PdfGraphics graphics, XmlNode node)
        {
            PdfMatrix transform = SvgHelpers.ParseTransform(node, xmlNames.GetName("transform"));
            XmlNode clipPath = SvgHelpers.FindClipPath(node, xmlNames.GetName("clip-path"));
            if (transform != null || clipPath != null)
            {
                graphics.SaveGraphicsState();
                animationGroupList[node] = true;
            }

            if (transform != null)
            {
                // The transform is applied before the clip, so the clip path is interpreted in the
                // element's transformed coordinates.
                graphics.MultiplyTransform(transform.M11, transform.M12, transform.M21, transform.M22, transform.TX, transform.TY);
            }

            if (clipPath != null)
            {
                SetPathClip(graphics, node, clipPath);
            }
        }

        /// <summary>
        /// Restores only for nodes recorded by PushShapeState and then forgets them, which keeps
        /// saves and restores equal in number.
        /// </summary>
        void PopShapeState(PdfGraphics graphics, XmlNode node)
        {
            if (animationGroupList.ContainsKey(node))
            {
                graphics.RestoreGraphicsState();
                animationGroupList.Remove(node);
            }
        }

        /// <summary>
        /// Builds one clip path from the path and rect children of the clipPath element, ignores
        /// other kinds of child, and sets the result as the clip. Rounded-corner rules match
        /// DrawRectEnd, and the fill rule comes from clip-rule.
        /// </summary>
        private void SetPathClip(PdfGraphics graphics, XmlNode node, XmlNode clipPathNode)
        {
            XmlNode child = null;

            PdfPath path = new PdfPath();

            for (int c = 0; c < clipPathNode.ChildNodes.Count; c++)
            {
                child = clipPathNode.ChildNodes[c];

                // Path children append their subpaths to the shared path, so several children add
                // up to one clip region.
                if (child.Name.Value == "path")
                {
                    string d = null;
                    child.Attributes.TryGetValue(xmlNames.GetName("d"), out d);
                    if (d != null)
                    {
                        ParsePathData(path, d);
                    }
                }

                if (child.Name.Value == "rect")
                {
                    double x = SvgHelpers.GetLength(child, xmlNames.GetName("x"), 0);
                    double y = SvgHelpers.GetLength(child, xmlNames.GetName("y"), 0);
                    double width = SvgHelpers.GetLength(child, xmlNames.GetName("width"), 0);
                    double height = SvgHelpers.GetLength(child, xmlNames.GetName("height"), 0);
                    double rx = SvgHelpers.GetLength(child, xmlNames.GetName("rx"), 0);
                    double ry = SvgHelpers.GetLength(child, xmlNames.GetName("ry"), 0);

                    if (width > 0 && height > 0)
                    {
                        if (rx > 0 || ry > 0)
                        {
                            if (rx <= 0)
                            {
                                rx = ry;
                            }
                            if (ry <= 0)
                            {
                                ry = rx;
                            }

                            if (rx > width / 2)
                            {
                                rx = width / 2;
                            }
                            if (ry > height / 2)
                            {
                                ry = height / 2;
                            }

                            path.AddRoundRectangle(x, y, width, height, rx * 2, ry * 2);
                        }
                        else
                        {
                            path.AddRectangle(x, y, width, height);
                        }
                    }
                }
            }
            // clip-rule on the clipPath element takes precedence; otherwise the clipped node's
            // property is used. Any value other than evenodd selects nonzero winding.
            string clipRule = null;
            clipPathNode.Attributes.TryGetValue(xmlNames.GetName("clip-rule"), out clipRule);
            if (clipRule == null)
            {
                clipRule = SvgHelpers.GetProperty(node, xmlNames.GetName("clip-rule"));
            }

            graphics.SetClip(path, clipRule == "evenodd" ? PdfFillMode.EvenOdd : PdfFillMode.NonZeroWinding);
        }
    }
}
