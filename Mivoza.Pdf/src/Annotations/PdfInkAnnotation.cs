/*
 * Stores an ink annotation as entries in its annotation dictionary: InkList holds one array of
 * flat x,y numbers per stroke, C holds the color, BS/W holds the width and Rect holds the bounds.
 * Points converts between the caller's visual coordinates and the stored standard coordinates
 * through the owning page, and its setter also recomputes Rect from the points. Every setter in
 * the file ends by calling GenerateAppearance, which rebuilds a compressed form XObject from the
 * current entries and stores it as the normal appearance. The annotation must be on a page before
 * Points is set, and VisualRectangle can only be read.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents a PDF ink annotation (PDF 1.3).
    /// </summary>
    public class PdfInkAnnotation : PdfMarkupAnnotation
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfInkAnnotation" /> class.
        /// </summary>
        public PdfInkAnnotation()
        {
            // A new annotation starts with an empty stroke list, a unit Rect and a C array of
            // 1,0,0, which InkColor reads back as RGB 255,0,0.
            AnnotationDictionary[PdfNames.Subtype] = PdfNames.Ink;
            AnnotationDictionary[PdfNames.InkList] = new PdfCosArray();
            AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            AnnotationDictionary[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });
            annotationType = PdfAnnotationType.Ink;
        }

        /// <summary>
        /// Wraps an existing dictionary and keeps its entries as they are; only the type tag is set
        /// here.
        /// </summary>
        internal PdfInkAnnotation(PdfCosDictionary dictionary)
            : base(dictionary)
        {
            annotationType = PdfAnnotationType.Ink;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the ink points location.
        /// Note: When this property is set, the VisualRectangle property is also set to the bounshing rectangle of the specifed point set.
        /// For this reason locking and setting the VisualRectangle property is invalid operation for the ink annotation.
        /// Returns null if points location are not specified, otherwise array of the not empty point arrays.
        /// </summary>
        public PdfPoint[][] Points
        {
            get
            {
                // Stays null when InkList is missing, is not an array or is empty.
                PdfPoint[][] pts = null;

                PdfCosArray annotlist = AnnotationDictionary[PdfNames.InkList] as PdfCosArray;

                if (annotlist != null && annotlist.Length > 0)
                {
                    // There is one row per InkList entry; an entry that is not an array leaves
                    // that row null, so callers should check each row.
                    pts = new PdfPoint[annotlist.Length][];

                    for (int i = 0; i < pts.Length; i++)
                    {
                        PdfCosArray arr = annotlist[i] as PdfCosArray;

                        if (arr != null)
                        {
                            // Integer division drops a trailing unpaired number, so five numbers
                            // give two points, and an entry with fewer than two numbers gives an
                            // empty row.
                            pts[i] = new PdfPoint[arr.Length / 2];

                            for (int j = 0; j < pts[i].Length; j++)
                            {
                                double x = arr.GetElementAsNumber(2 * j);
                                double y = arr.GetElementAsNumber(2 * j + 1);

                                // Without a page, the stored coordinates are returned unchanged.
                                if (Page != null)
                                {
                                    pts[i][j] = PdfPageTransformTools.StandardToVisual(new PdfPoint(x, y), Page);
                                }
                                else
                                {
                                    pts[i][j] = new PdfPoint(x, y);
                                }
                            }
                        }
                    }
                }

                return pts;
            }
            set
            {
                // The page is needed to convert visual points into the standard coordinates that
                // InkList stores.
                if (Page == null)
                {
                    throw new ArgumentException("You must add the annotation to a page before setting the Points property.");
                }

                if (value == null)
                {
                    // A null value removes the InkList and redraws the appearance without
                    // strokes; the Rect is left unchanged.
                    AnnotationDictionary[PdfNames.InkList] = null;
                    GenerateAppearance();
                    return;
                }

                // The running minimum starts high and the running maximum starts low, so the first
                // point replaces both.
                double xLLFetch = 999999, yLLFetch = 999999;
                double xRUFetch = -999999, yRUFetch = -999999;

                bool containsPoints = false;

                PdfCosArray transferList = new PdfCosArray();

                // The new list replaces InkList before it is filled, so the old strokes are
                // discarded even if value holds no usable points.
                AnnotationDictionary[PdfNames.InkList] = transferList;

                for (int i = 0; i < value.Length; i++)
                {
                    // Null or empty strokes are not stored at all; null points inside a stroke are
                    // skipped, so a stroke made only of null points is stored as an empty array.
                    if (value[i] != null && value[i].Length > 0)
                    {
                        PdfCosArray points = new PdfCosArray();

                        for (int j = 0; j < value[i].Length; j++)
                        {
                            if (value[i][j] != null)
                            {
                                PdfPoint pnt = PdfPageTransformTools.VisualToStandard(value[i][j], Page);

                                points.Add(new PdfCosNumber(pnt.X));
                                points.Add(new PdfCosNumber(pnt.Y));

                                if (pnt.X < xLLFetch) xLLFetch = pnt.X;
                                if (pnt.X > xRUFetch) xRUFetch = pnt.X;

                                if (pnt.Y < yLLFetch) yLLFetch = pnt.Y;
                                if (pnt.Y > yRUFetch) yRUFetch = pnt.Y;

                                containsPoints = true;
                            }
                        }

                        transferList.Add(points);
                    }
                }

                // Rect changes only when at least one point was stored, and it gets a 25-unit
                // margin on each side: points spanning (100,200) to (150,260) give Rect
                // 75,175,175,285.
                if (containsPoints)
                {
                    AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { xLLFetch - 25, yLLFetch - 25, xRUFetch + 25, yRUFetch + 25 });
                }

                GenerateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets the color of the Ink annotation.
        /// </summary>
        /// <value>The color.</value>
        public PdfColor InkColor
        {
            get
            {
                PdfColor c = null;

                PdfCosArray arr = AnnotationDictionary[PdfNames.C] as PdfCosArray;

                if (arr != null)
                {
                    double[] data = arr.ToDoubleArray();

                    // The number of components picks the color space: 1 is gray, 3 is RGB and 4 is
                    // CMYK; any other count returns null.
                    switch (data.Length)
                    {
                        case 1:
                            {
                                c = new PdfGrayColor(data[0]);
                                break;
                            }
                        case 3:
                            {
                                // Components from 0 to 1 are scaled to bytes and rounded, so 0.5
                                // becomes 128.
                                c = new PdfRgbColor((byte)(255 * data[0] + .5), (byte)(255 * data[1] + .5), (byte)(255 * data[2] + .5));
                                break;
                            }
                        case 4:
                            {
                                c = new PdfCmykColor(data[0], data[1], data[2], data[3]);
                                break;
                            }
                    }
                }

                return c;
            }
            set
            {
                if (value != null)
                {
                    // Only gray, RGB and CMYK colors can be stored, because the getter can only
                    // rebuild those three from a C array.
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("InkColor", "InkColor must be Gray, RGB or CMYK.");
                    }

                    double[] data = value.Components;

                    AnnotationDictionary[PdfNames.C] = new PdfCosArray(data);
                }
                else
                {
                    // With C removed, InkColor reads back as null and GenerateAppearance draws no
                    // strokes.
                    AnnotationDictionary[PdfNames.C] = null;
                }

                GenerateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets the width of the Ink annotation.
        /// Returns 1.0 if BorderWidth is not set, otherwise returns the specified line Width.
        /// </summary>
        public double InkWidth
        {
            get
            {
                double width = 1;

                PdfCosDictionary bs = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;

                if (bs != null)
                {
                    // When BS has no /W entry, the width is 1.
                    width = bs.GetKeyValueAsNumber("/W", 1);
                }

                return width;
            }
            set
            {
                // A width of zero is accepted, and GenerateAppearance then skips drawing.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("BorderWidth");
                }

                // The entry is written and the appearance rebuilt only when the width changes, so
                // setting 1 on an annotation without BS creates no BS dictionary.
                if (value != InkWidth)
                {
                    PdfCosDictionary bs = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;

                    if (bs == null)
                    {
                        bs = new PdfCosDictionary();
                        AnnotationDictionary[PdfNames.BS] = bs;
                        // A new BS dictionary gets its S entry set to the name S, the solid border
                        // style in PDF.
                        bs[PdfNames.S] = PdfNames.S;
                    }

                    bs[PdfNames.W] = new PdfCosNumber(value);

                    GenerateAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the visual bounding rectangle for the annotation.
        /// </summary>
        /// <value>The visual rectangle.</value>
        public override PdfVisualRectangle VisualRectangle
        {
            get
            {
                return base.VisualRectangle;
            }
            set
            {
                // Rect is derived from the points, so the bounds can change only through the
                // Points setter.
                throw new InvalidOperationException("VisualRectangle property cannot be set for ink annotations, use the Points property instead.");
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Builds a form XObject that strokes each InkList entry as a polyline, with coordinates
        /// measured from Rect's lower-left corner, and stores it as the only entry of AP.
        /// </summary>
        internal override void GenerateAppearance()
        {
            PdfCosStream pane = new PdfCosStream();
            pane[PdfNames.Type] = PdfNames.XObject;
            pane[PdfNames.Subtype] = PdfNames.Form;
            pane[PdfNames.FormType] = new PdfCosNumber(1);

            PdfCosArray arrProc = new PdfCosArray();
            arrProc.Add(PdfNames.PDF);

            PdfCosDictionary res = new PdfCosDictionary();
            res[PdfNames.ProcSet] = arrProc;

            // The content stays empty when opacity is 1 or out of range, so no graphics-state
            // operator is written in that case.
            string path = "";

            // An opacity in [0,1) adds an ExtGState resource named Opacity that sets the stroke
            // (CA) and fill (ca) alpha, and the content then begins by selecting it with gs.
            if (Opacity < 1d && Opacity >= 0d)
            {
                PdfCosDictionaryContainer resExtend = new PdfCosDictionaryContainer();
                resExtend[PdfNames.Type] = PdfNames.ExtGState;
                resExtend[PdfNames.CA] = new PdfCosNumber(Opacity);
                resExtend[PdfNames.ca] = new PdfCosNumber(Opacity);

                PdfCosDictionary extgstate = new PdfCosDictionary();
                extgstate["/Opacity"] = resExtend;

                res[PdfNames.ExtGState] = extgstate;

                path = "/Opacity gs\n";
            }

            pane[PdfNames.Resources] = res;
            pane.InternalStream = new PdfBlockStream();

            ContentStreamWriter.WriteString(pane.InternalStream, path);

            PdfStandardRectangle stdRect = Rectangle;

            double width = stdRect.Width;
            double height = stdRect.Height;

            int rotation = Rotation;

            // rotated rectangle area
            if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
            {
                width = stdRect.Height;
                height = stdRect.Width;

                // The ratios are taken after the swap: for a Rect 200 wide and 100 high, width
                // becomes 100 and height 200, ff is 2 and kk is 0.5, and the content starts with
                // 0.5 0 0 2 0 0 cm.
                double ff = stdRect.Width / width;
                double kk = stdRect.Height / height;

                ContentStreamWriter.WriteNumbers(pane.InternalStream, kk, 0, 0, ff);
                ContentStreamWriter.WriteString(pane.InternalStream, "0 0 cm\n");
            }

            double[] rRectVir = new double[] { 0, 0, width, height };
            // Apply the BBox rectangle
            pane[PdfNames.BBox] = new PdfCosArray(rRectVir);

            // The form Matrix comes from the BBox and the rotation, so the viewer applies the
            // rotation when it places the appearance.
            double[] writeStream = PdfContentStreamWriter.GetRotationMatrix(rRectVir, rotation);

            pane[PdfNames.Matrix] = new PdfCosArray(writeStream);

            double width2 = InkWidth;

            // With no color or a zero width, the content holds at most the opacity operator and no
            // strokes are drawn.
            if (InkColor != null && width2 > 0)
            {
                // The color's components are written into doubleBuffer, and the returned count
                // tells WriteColor how many of them to use.
                int arrLen = InkColor.GetComponents(doubleBuffer, 0);

                ContentStreamWriter.WriteColor(pane.InternalStream, doubleBuffer, 0, arrLen, true);
                ContentStreamWriter.WriteNumbers(pane.InternalStream, width2);
                ContentStreamWriter.WriteString(pane.InternalStream, "w\n");

                PdfCosArray annotlist = AnnotationDictionary[PdfNames.InkList] as PdfCosArray;

                if (annotlist != null)
                {
                    // for each ink list draw line
                    for (int i = 0; i < annotlist.Length; i++)
                    {
                        PdfCosArray arr = annotlist[i] as PdfCosArray;

                        if (arr != null && arr.Length > 0)
                        {
                            double[] poits = arr.ToDoubleArray();

                            if (poits.Length > 1)
                            {
                                // The first pair becomes a moveto, offset so that Rect's corner
                                // maps to the BBox origin: with Rect starting at 75,175, the point
                                // (100,200) is written as 25 25 m.
                                double x = poits[0] - stdRect.LLX;
                                double y = poits[1] - stdRect.LLY;

                                ContentStreamWriter.WriteNumbers(pane.InternalStream, x, y);
                                ContentStreamWriter.WriteString(pane.InternalStream, "m\n");
                            }

                            // Each further pair becomes a lineto from the previous point.
                            for (int j = 2; j < poits.Length; j += 2)
                            {
                                double x = poits[j] - stdRect.LLX;
                                double y = poits[j + 1] - stdRect.LLY;

                                ContentStreamWriter.WriteNumbers(pane.InternalStream, x, y);
                                ContentStreamWriter.WriteString(pane.InternalStream, "l\n");
                            }

                            // A stroke is painted only when it has at least two points; a single
                            // point gets a moveto and no S.
                            if (poits.Length > 3)
                            {
                                ContentStreamWriter.WriteString(pane.InternalStream, "S\n");
                            }
                        }
                    }
                }
            }

            // The content is Flate-compressed and the Filter entry is set to match, so readers
            // decode the stream.
            pane.InternalStream = StreamFilters.EncodeFlate(pane.InternalStream);
            pane[PdfNames.Filter] = PdfNames.FlateDecode;

            PdfCosDictionary ap = new PdfCosDictionary();
            ap[PdfNames.N] = pane;

            // AP is replaced as a whole with only the N entry, so any other appearance entries it
            // held are dropped.
            AnnotationDictionary[PdfNames.AP] = ap;
        }

        #endregion
    }
}
