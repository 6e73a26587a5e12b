/*
 * Models a PDF rubber stamp annotation and rebuilds its normal appearance stream when the stamp
 * name, opacity, color or rectangle changes. GenerateAppearance renders the upper-cased stamp name
 * in 10-point Helvetica Bold into an inner text form. It then wraps that form in an outer form
 * whose BBox follows the annotation rectangle and rotation, and draws a chamfered border and the
 * scaled text in the /C color. Color maps the /C array to gray, RGB or CMYK by its length.
 * StampName and Opacity redraw only for the standard names in PdfRubberStampAnnotationName, while
 * Color and Rectangle always redraw.
 */
namespace Mivoza.Pdf.Annotations
{
    using System;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Graphics;

    /// <summary>
    /// Properties read and write the /Name and /C entries of the annotation dictionary directly and
    /// replace /AP after changes.
    /// </summary>
    public class PdfRubberStampAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// New stamps start as a Draft stamp on a 1-by-1 rectangle at the origin with /C [1 0 0],
        /// which the Color getter reads back as RGB (255, 0, 0).
        /// </summary>
        public PdfRubberStampAnnotation()
        {
            AnnotationDictionary[PdfNames.Subtype] = PdfNames.Stamp;
            AnnotationDictionary[PdfNames.Name] = PdfNames.Draft;
            AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[4] { 0, 0, 1, 1 });
            AnnotationDictionary[PdfNames.C] = new PdfCosArray(new double[3] { 1, 0, 0 });

            annotationType = PdfAnnotationType.RubberStamp;
        }

        /// <summary>
        /// Wraps a dictionary read from an existing file; besides the annotation type, this
        /// constructor writes nothing, so entries such as /Name, /C and /AP keep their loaded
        /// values.
        /// </summary>
        internal PdfRubberStampAnnotation(PdfCosDictionary dictionary)
            : base(dictionary)
        {
            annotationType = PdfAnnotationType.RubberStamp;
        }

        internal override void GenerateAppearance()
        {
            // A null name falls back to a single space, and names are drawn upper-cased, so Draft
            // renders as DRAFT.
            string fontText = (StampName ?? " ").ToUpper();
            PdfStandardFont rootFont = new PdfStandardFont(PdfStandardFontFace.HelveticaBold, 10);
            // The inner form is sized tightly to the text: its width comes from the font metrics
            // and its height equals the 10-point font size.
            PdfFormXObject platformTitle = new PdfFormXObject(
                        rootFont.GetTextWidth(fontText),
                        rootFont.Size);
            PdfStringAppearanceOptions indirectLayout = new PdfStringAppearanceOptions();
            indirectLayout.Font = rootFont;
            indirectLayout.Brush = new PdfBrush(Color);

            PdfStringLayoutOptions contentCount = new PdfStringLayoutOptions();
            // Centering on the form's midpoint with Center and Middle alignment places the text in
            // the middle of its own tight box.
            contentCount.X = platformTitle.Width / 2;
            contentCount.Y = platformTitle.Height / 2;
            contentCount.HorizontalAlign = PdfStringHorizontalAlign.Center;
            contentCount.VerticalAlign = PdfStringVerticalAlign.Middle;
            platformTitle.Graphics.DrawString(fontText, indirectLayout, contentCount);
            platformTitle.Graphics.CompressAndClose();

            // Outer form that becomes the /N appearance; it references the text form instead of
            // drawing the glyphs itself.
            PdfCosStream betweenLink = new PdfCosStream();
            betweenLink[PdfNames.Type] = PdfNames.XObject;
            betweenLink[PdfNames.Subtype] = PdfNames.Form;
            betweenLink[PdfNames.FormType] = new PdfCosNumber(1);

            PdfCosDictionary xObjects = new PdfCosDictionary();
            // The key /StampText is the name passed to DrawXObject further down, so the two must
            // stay identical.
            xObjects["/StampText"] = platformTitle.ContentStreamContainer;
            PdfCosArray procSet = new PdfCosArray();
            procSet.Add(PdfNames.PDF);
            PdfCosDictionary resources = new PdfCosDictionary();
            resources[PdfNames.ProcSet] = procSet;
            resources[PdfNames.XObject] = xObjects;
            string opacityOperator = "";
            // An extended graphics state is added only for opacities in [0, 1); a value of 1 or
            // any out-of-range value leaves the stream without a gs operator.
            if (Opacity < 1 && Opacity >= 0)
            {
                PdfCosDictionaryContainer opacityState = new PdfCosDictionaryContainer();
                opacityState[PdfNames.Type] = PdfNames.ExtGState;
                // Both stroking (CA) and non-stroking (ca) alpha are set, so the border and the
                // filled text fade equally.
                opacityState[PdfNames.CA] = new PdfCosNumber(Opacity);
                opacityState[PdfNames.ca] = new PdfCosNumber(Opacity);
                PdfCosDictionary extGStates = new PdfCosDictionary();
                extGStates["/Opacity"] = opacityState;
                resources[PdfNames.ExtGState] = extGStates;
                opacityOperator = "/Opacity gs\r\n";
            }

            betweenLink[PdfNames.Resources] = resources;

            betweenLink.InternalStream = new PdfBlockStream();
            // The gs operator is written first so it applies to every operator after it; with no
            // opacity state the empty string adds nothing.
            Pcl.ContentStreamWriter.WriteString(betweenLink.InternalStream, opacityOperator);

            // The BBox starts at the origin and takes the rectangle's size, with Math.Abs
            // tolerating reversed corners; for example, a Rect of [100 200 300 250] gives [0 0 200
            // 50].
            double[] textPosition = Rectangle.ToArray();
            double[] workingBitmap = new double[4] {
                0, 0,
                Math.Abs(textPosition[2] - textPosition[0]), Math.Abs(textPosition[3] - textPosition[1])};
            // For quarter-turn rotations the width and height swap, so the example above becomes
            // [0 0 50 200], and GetRotationMatrix receives the swapped box.
            if (Rotation == 90 || Rotation == -90 || Rotation == 270 || Rotation == -270)
            {
                double maskSet = workingBitmap[2];
                workingBitmap[2] = workingBitmap[3];
                workingBitmap[3] = maskSet;
            }

            betweenLink[PdfNames.BBox] = new PdfCosArray(workingBitmap);

            double[] matrix = Pcl.PdfContentStreamWriter.GetRotationMatrix(workingBitmap, Rotation);
            betweenLink[PdfNames.Matrix] = new PdfCosArray(matrix);

            // Border and text are written only when a color is set; with /C removed, the stream
            // holds at most the opacity operator and stays uncompressed with no /Filter entry.
            if (Color != null)
            {
                // doubleBuffer receives the color's components, and componentCount tells the color
                // operators how many of them to use (1, 3 or 4 for the accepted spaces).
                int componentCount = Color.GetComponents(doubleBuffer, 0);

                Pcl.PdfContentStreamWriter.SetStrokeColorSpace(betweenLink.InternalStream, Color.ColorSpace.DeviceName);
                Pcl.PdfContentStreamWriter.SetStrokeColor(betweenLink.InternalStream, Color.ColorSpace, doubleBuffer, 0, componentCount);
                Pcl.PdfContentStreamWriter.SetFillColorSpace(betweenLink.InternalStream, Color.ColorSpace.DeviceName);
                Pcl.PdfContentStreamWriter.SetFillColor(betweenLink.InternalStream, Color.ColorSpace, doubleBuffer, 0, componentCount);

                Pcl.PdfContentStreamWriter.SetLineWidth(betweenLink.InternalStream, 1);
                // The border is inset by 1 on every side so the 1-wide stroke stays inside the
                // BBox; for a 200 by 50 box it spans 198 by 48 starting at (1, 1).
                Pcl.PdfContentStreamWriter.ChamferedRectangle(betweenLink.InternalStream, 1, 1,
                    workingBitmap[2] - 2, workingBitmap[3] - 2, 5, 5, 0);
                Pcl.PdfContentStreamWriter.Stroke(betweenLink.InternalStream);
                // This matrix mirrors the y axis and offsets it by 10 before the text form is
                // drawn.
                Pcl.PdfContentStreamWriter.ConcatenateMatrix(betweenLink.InternalStream, 1, 0, 0, -1, 0, 10);
                // The text form is stretched to the box: the x offset of 4 and the width less 8
                // set the horizontal scale to (width − 8) / text width, and the vertical scale is
                // height / text height; a 200-wide box with 40-wide text gives a horizontal factor
                // of 4.8.
                Pcl.PdfContentStreamWriter.DrawXObject(betweenLink.InternalStream, "/StampText", 4, 0,
                    platformTitle.Width, platformTitle.Height, 0, (workingBitmap[2] - 8) / platformTitle.Width, workingBitmap[3] / platformTitle.Height, 1, 1);

                // Compression runs after every operator has been written, and /Filter is set to
                // match so readers inflate the stream.
                betweenLink.InternalStream = Pcl.StreamFilters.EncodeFlate(betweenLink.InternalStream);
                betweenLink[PdfNames.Filter] = PdfNames.FlateDecode;
            }


            // A fresh /AP holding only /N replaces any earlier appearance dictionary, along with
            // any rollover or down appearances it held.
            PdfCosDictionary appearanceDictionary = new PdfCosDictionary();
            appearanceDictionary[PdfNames.N] = betweenLink;
            AnnotationDictionary[PdfNames.AP] = appearanceDictionary;
        }

        public string StampName
        {
            get
            {
                // A missing /Name yields the default "/", so the getter returns an empty string
                // rather than null; the leading slash is stripped before the name is unescaped.
                string stampName = AnnotationDictionary.GetKeyValueAsString("/Name", "/").Substring(1);
                return Pcl.PdfUtils.UnescapeName(stampName);
            }
            set
            {
                // Null and empty names both throw.
                if (value == null || value == "")
                {
                    throw new ArgumentNullException("StampName cannot be null or empty.");
                }

                // Reassigning the current name returns early without touching the dictionary or
                // the appearance.
                if (value != StampName)
                {
                    // Standard names are stored unescaped and trigger a redraw; custom names are
                    // escaped and keep whatever appearance the annotation already has.
                    if (PdfRubberStampAnnotationName.IsStandardName(value))
                    {
                        AnnotationDictionary[PdfNames.Name] = PdfNames.GetMatchingName("/" + value);
                        GenerateAppearance();
                    }
                    else
                    {
                        AnnotationDictionary[PdfNames.Name] = PdfNames.GetMatchingName("/" + Pcl.PdfUtils.EscapeName(value));
                    }
                }
            }
        }

        public override double Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                // Opacity changes redraw only for standard names, so a custom stamp's existing
                // appearance keeps its earlier opacity.
                if (Opacity != value)
                {
                    base.Opacity = value;
                    if (PdfRubberStampAnnotationName.IsStandardName(StampName))
                    {
                        GenerateAppearance();
                    }
                }
            }
        }

        // Color property defines stamp text color, and stamp rectangle border color

        public PdfColor Color
        {
            get
            {
                PdfColor stampColor = null;
                // The color space is inferred from the /C length: one value is gray, three are
                // RGB, four are CMYK; any other length, or a missing /C, gives null.
                PdfCosArray cArray = AnnotationDictionary[PdfNames.C] as PdfCosArray;
                if (cArray != null)
                {
                    double[] paramSet = cArray.ToDoubleArray();
                    switch (paramSet.Length)
                    {
                        case 1:
                            stampColor = new PdfGrayColor(paramSet[0]);
                            break;

                        case 3:
                            // RGB components are scaled to bytes with rounding: 0.5 becomes
                            // (byte)128.0 = 128, and 1 becomes 255.
                            stampColor = new PdfRgbColor(
                                (byte)(255 * paramSet[0] + .5),
                                (byte)(255 * paramSet[1] + .5),
                                (byte)(255 * paramSet[2] + .5));
                            break;

                        case 4:
                            stampColor = new PdfCmykColor(paramSet[0], paramSet[1], paramSet[2], paramSet[3]);
                            break;
                    }
                }

                return stampColor;
            }
            set
            {
                if (value != null)
                {
                    // Only gray, RGB and CMYK are accepted, which are the three /C lengths the
                    // getter can map back.
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray
                        && value.ColorSpace.Type != PdfColorSpaceType.Rgb
                        && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("Color", "Color must be Gray, RGB or CMYK.");
                    }

                    double[] iPtr = value.Components;
                    AnnotationDictionary[PdfNames.C] = new PdfCosArray(iPtr);
                }
                else
                {
                    // Null clears /C, which also makes GenerateAppearance skip the border and
                    // text.
                    AnnotationDictionary[PdfNames.C] = null;
                }

                // Unlike StampName and Opacity, a color change redraws whether or not the name is
                // standard.
                GenerateAppearance();
            }
        }

        internal override PdfStandardRectangle Rectangle
        {
            get
            {
                return base.Rectangle;
            }
            set
            {
                // Every rectangle change redraws, because the BBox, border size and text scale all
                // derive from it.
                base.Rectangle = value;
                GenerateAppearance();
            }
        }
    }
}
