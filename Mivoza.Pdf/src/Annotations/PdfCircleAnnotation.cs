/*
 * Circle (ellipse) markup annotation whose interior color, border color, border width, rectangle
 * and opacity live in its COS dictionary. Each setter writes its entry and then rebuilds the
 * normal appearance, so the drawing follows the data. GenerateAppearance reads those values back
 * through the getters and builds a Flate-encoded form XObject. The form traces an ellipse
 * inscribed in the rectangle with four Bézier curves, and it is stored as the AP /N entry. An
 * annotation read from a file keeps its existing appearance until a redrawing setter is used.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents circle annotation.
    /// </summary>
    public class PdfCircleAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// Initialize a new instance of PdfCircleAnnotation class.
        /// </summary>
        public PdfCircleAnnotation()
            : base()
        {
            // A new annotation starts as a 1 by 1 box at the origin with a red (RGB 1 0 0) border,
            // and its appearance is built at once so AP exists from construction.
            CosDictionary[PdfNames.Subtype] = PdfNames.Circle;
            CosDictionary[PdfNames.Rect] = new PdfCosArray(new double[4] { 0, 0, 1, 1 });
            CosDictionary[PdfNames.C] = new PdfCosArray(new double[3] { 1, 0, 0 });
            annotationType = PdfAnnotationType.Circle;
            GenerateAppearance();
        }

        /// <summary>
        /// Wraps a dictionary read from a document; no appearance is generated here, so any
        /// existing AP entry stays as it was.
        /// </summary>
        internal PdfCircleAnnotation(PdfCosDictionary dictionary)
            : base(dictionary)
        {
            annotationType = PdfAnnotationType.Circle;
        }

        /// <summary>
        /// Gets or sets interior color of annotation.
        /// </summary>
        public PdfColor InteriorColor
        {
            // Maps the IC array by length: 1 number is gray, 3 are RGB and 4 are CMYK. Any other
            // length or a missing entry gives null, and a new color object is built on each read.
            get
            {
                PdfColor annotationColor = null;
                var color = CosDictionary[PdfNames.IC] as PdfCosArray;
                if (color != null)
                {
                    var cosArray = color.ToDoubleArray();
                    switch (cosArray.Length)
                    {
                        case 1:
                            {
                                annotationColor = new PdfGrayColor(cosArray[0]);
                            }
                            break;
                        case 3:
                            {
                                // RGB components in 0..1 become bytes with rounding, e.g. 0.5
                                // gives 0.5 × 255 + 0.5 = 128.
                                annotationColor = new PdfRgbColor((byte)(cosArray[0] * 255 + 0.5), (byte)(cosArray[1] * 255 + 0.5),
                                    (byte)(cosArray[2] * 255 + 0.5));
                            }
                            break;
                        case 4:
                            {
                                annotationColor = new PdfCmykColor(cosArray[0], cosArray[1], cosArray[2], cosArray[3]);
                            }
                            break;
                    }
                }
                return annotationColor;

            }
            set
            {
                // The getter returns a fresh object each time, so this reference test only skips
                // the write when both the stored and the new color are null.
                if ((object)InteriorColor != (object)value)
                {
                    if (value != null)
                    {
                        // Only gray, RGB and CMYK fit the 1-, 3- and 4-number forms the getter
                        // understands; other color spaces are rejected before anything is written.
                        if (value.ColorSpace.Type != PdfColorSpaceType.Gray &&
                            value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                        {
                            throw new System.ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
                        }
                        var vector = value.Components;
                        CosDictionary[PdfNames.IC] = new PdfCosArray(vector);
                    }
                    else
                    {
                        CosDictionary[PdfNames.IC] = null;
                    }
                    GenerateAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets border color of annotation.
        /// </summary>
        public PdfColor BorderColor
        {
            get
            {
                PdfColor annotationColor = null;
                var color = CosDictionary[PdfNames.C] as PdfCosArray;
                if (color != null)
                {
                    var cosArray = color.ToDoubleArray();
                    switch (cosArray.Length)
                    {
                        case 1:
                            {
                                annotationColor = new PdfGrayColor(cosArray[0]);
                            }
                            break;
                        case 3:
                            {
                                annotationColor = new PdfRgbColor((byte)(cosArray[0] * 255 + 0.5), (byte)(cosArray[1] * 255 + 0.5),
                                    (byte)(cosArray[2] * 255 + 0.5));
                            }
                            break;
                        case 4:
                            {
                                annotationColor = new PdfCmykColor(cosArray[0], cosArray[1], cosArray[2], cosArray[3]);
                            }
                            break;
                    }
                }
                return annotationColor;
            }
            set
            {
                // Unlike InteriorColor there is no equality check here, so every assignment, even
                // of null, rebuilds the appearance.
                if (value != null)
                {
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray &&
                        value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new System.ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
                    }
                    var vector = value.Components;
                    CosDictionary[PdfNames.C] = new PdfCosArray(vector);
                }
                else
                {
                    CosDictionary[PdfNames.C] = null;
                }
                GenerateAppearance();
            }
        }


        /// <summary>
        /// Gets or sets border width of annotation.
        /// </summary>
        /// <remarks>
        /// Border width cannot be negative.
        /// </remarks>
        public double BorderWidth
        {
            get
            {
                // Width defaults to 1 when there is no BS dictionary or it has no W entry.
                double borderWidth = 1;
                var borderStyle = CosDictionary[PdfNames.BS] as PdfCosDictionary;
                if (borderStyle != null)
                {
                    borderWidth = borderStyle.GetKeyValueAsNumber("/W", 1);
                }
                return borderWidth;
            }
            set
            {
                if (value < 0)
                {
                    throw new System.ArgumentOutOfRangeException("BorderWidth");
                }
                // Comparing with the current width avoids a rebuild when nothing changes. A width
                // of 0 is allowed and suppresses both the w operator and stroking.
                if (value != BorderWidth)
                {
                    var borderStyle = CosDictionary[PdfNames.BS] as PdfCosDictionary;
                    if (borderStyle == null)
                    {
                        borderStyle = new PdfCosDictionary();
                        CosDictionary[PdfNames.BS] = borderStyle;
                        // A newly made BS dictionary gets style /S, the solid border style in PDF.
                        borderStyle[PdfNames.S] = PdfNames.S;
                    }
                    borderStyle[PdfNames.W] = new PdfCosNumber(value);
                    GenerateAppearance();
                }
            }
        }

        internal override PdfStandardRectangle Rectangle
        {
            get
            {
                return base.Rectangle;
            }
            // Resizing must redraw because the ellipse is computed from the rectangle's width and
            // height.
            set
            {
                base.Rectangle = value;
                GenerateAppearance();
            }
        }

        internal override void GenerateAppearance()
        {
            var localStream = new PdfCosStream();
            localStream[PdfNames.Type] = PdfNames.XObject;
            localStream[PdfNames.Subtype] = PdfNames.Form;
            localStream[PdfNames.FormType] = new PdfCosNumber(1);
            var procSet = new PdfCosArray();
            procSet.Add(PdfNames.PDF);
            var resources = new PdfCosDictionary();
            resources[PdfNames.ProcSet] = procSet;
            // When opacity is below 1, an ExtGState named Opacity sets both stroking (CA) and
            // non-stroking (ca) alpha to it. The content then starts with "/Opacity gs" so the
            // whole ellipse is drawn translucent. At 1 the string stays empty and no ExtGState is
            // added.
            string ca = "";
            if (Opacity < 1 && Opacity >= 0)
            {
                var opacity = new PdfCosDictionaryContainer();
                opacity[PdfNames.Type] = PdfNames.ExtGState;
                opacity[PdfNames.CA] = new PdfCosNumber(Opacity);
                opacity[PdfNames.ca] = new PdfCosNumber(Opacity);
                var extGState = new PdfCosDictionary();
                extGState["/Opacity"] = opacity;
                resources[PdfNames.ExtGState] = extGState;
                ca = "/Opacity gs\r\n";
            }
            localStream[PdfNames.Resources] = resources;

            var rect = Rectangle;
            double resRectWidth = rect.Width;
            double resRectHeight = rect.Height;
            // For a quarter-turn rotation the rectangle's width and height swap, so the form is
            // laid out unrotated and the Matrix from GetRotationMatrix turns it into place; e.g. a
            // 100 by 50 rectangle rotated 90 gets BBox [0 0 50 100].
            int sign = Rotation;
            if (sign == 90 || sign == -90 || sign == 270 || sign == -270)
            {
                resRectWidth = rect.Height;
                resRectHeight = rect.Width;
            }
            var bbox = new double[4] { 0, 0, resRectWidth, resRectHeight };

            localStream[PdfNames.BBox] = new PdfCosArray(bbox);
            var matrix = PdfContentStreamWriter.GetRotationMatrix(bbox, sign);
            localStream[PdfNames.Matrix] = new PdfCosArray(matrix);
            localStream.InternalStream = new PdfBlockStream();
            ContentStreamWriter.WriteString(localStream.InternalStream, ca);
            double borderWidth = BorderWidth;
            string operatorSymbol;
            // The paint operator is picked by index: a drawn border adds 2 and a fill adds 1,
            // giving "" (no painting), f (fill), S (stroke) or B (fill and stroke). Border plus
            // interior gives 2 + 1 = 3, which is B.
            string[] op = new string[] { "", "f", "S", "B" };
            int opind = 0;

            if (BorderColor != null && borderWidth > 0)
            {
                int componentCount = BorderColor.GetComponents(doubleBuffer, 0);
                ContentStreamWriter.WriteColor(localStream.InternalStream, doubleBuffer, 0, componentCount, true);
                opind = 2;
            }

            if (InteriorColor != null)
            {
                int componentCount = InteriorColor.GetComponents(doubleBuffer, 0);
                ContentStreamWriter.WriteColor(localStream.InternalStream, doubleBuffer, 0, componentCount, false);
                opind++;
            }
            operatorSymbol = op[opind];

            if (borderWidth > 0)
            {
                ContentStreamWriter.WriteNumbers(localStream.InternalStream, new double[] { borderWidth });
                ContentStreamWriter.WriteString(localStream.InternalStream, "w\n");
            }

            // l is the usual factor, about 0.5523, for placing the control points of a cubic
            // Bézier that approximates a quarter of a circle or ellipse.
            const double l = 0.552299976348877;
            double w = resRectWidth / 2.0;
            double h = resRectHeight / 2.0;
            // Radii are shrunk by half the border width plus one unit so the stroke, centred on
            // the path, stays inside the BBox. For a 100 by 50 box with width 2, the centre is
            // (50, 25), hx = 48, hy = 23, and the path spans 2..98 by 2..48.
            double hx = ((resRectWidth - borderWidth) / 2.0) - 1.0;
            double hy = ((resRectHeight - borderWidth) / 2.0) - 1.0;

            // The path starts at the rightmost point, and the four curves run counter-clockwise
            // through top, left and bottom back to the start.
            ContentStreamWriter.WriteNumbers(localStream.InternalStream, new double[] { w + hx, h });
            ContentStreamWriter.WriteString(localStream.InternalStream, "m\n");

            ContentStreamWriter.WriteNumbers(localStream.InternalStream, new double[] { w + hx, h + (hy * l), w + (hx * l), h + hy, w, h + hy });
            ContentStreamWriter.WriteString(localStream.InternalStream, "c\n");

            ContentStreamWriter.WriteNumbers(localStream.InternalStream, new double[] { w - (hx * l), h + hy, w - hx, h + (hy * l), w - hx, h });
            ContentStreamWriter.WriteString(localStream.InternalStream, "c\n");

            ContentStreamWriter.WriteNumbers(localStream.InternalStream, new double[] { w - hx, h - (hy * l), w - (hx * l), h - hy, w, h - hy });
            ContentStreamWriter.WriteString(localStream.InternalStream, "c\n");

            ContentStreamWriter.WriteNumbers(localStream.InternalStream, new double[] { w + (hx * l), h - hy, w + hx, h - (hy * l), w + hx, h });
            ContentStreamWriter.WriteString(localStream.InternalStream, "c\n");

            // With neither a border nor an interior color the operator is empty, so the path is
            // built but not painted.
            ContentStreamWriter.WriteString(localStream.InternalStream, operatorSymbol + "\n");

            // The content is Flate-compressed and the Filter entry is set to match so readers
            // decode it.
            localStream.InternalStream = StreamFilters.EncodeFlate(localStream.InternalStream);
            localStream[PdfNames.Filter] = PdfNames.FlateDecode;

            // AP is replaced by a new dictionary holding only the normal appearance N, dropping
            // any rollover or down appearances it had.
            var appearanceStream = new PdfCosDictionary();
            appearanceStream[PdfNames.N] = localStream;
            CosDictionary[PdfNames.AP] = appearanceStream;
        }
    }
}
