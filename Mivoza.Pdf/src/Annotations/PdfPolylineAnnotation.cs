/*
 * Models polyline and polygon markup annotations whose geometry is a flat list of vertex
 * coordinates stored in the annotation dictionary. Callers set vertices through Points in visual
 * page coordinates; these are converted to standard page space, and the annotation rectangle is
 * derived from them. The color, width and vertex setters all call GenerateAppearance, so the
 * appearance stream always reflects the latest dictionary values. GenerateAppearance reads the
 * rectangle, rotation, colors, width, opacity and vertices, then writes a compressed form XObject
 * as the normal appearance. Points can only be set once the annotation has a page, because the
 * coordinate conversion needs it.
 */
using System;
using System.Linq;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;
namespace Mivoza.Pdf.Annotations
{
/// <summary>
/// Shared base for polyline and polygon annotations; annotationType decides whether
/// GenerateAppearance closes the path.
/// </summary>
public class PdfPolylineAnnotation : PdfMarkupAnnotation
{
#region Constructors

        /// <summary>
        /// Starts with a 1x1 rectangle, red line color and no vertices, so the first generated
        /// appearance contains no path.
        /// </summary>
        public PdfPolylineAnnotation()
    {
        AnnotationDictionary[PdfNames.Subtype] = PdfNames.PolyLine;
               AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
               AnnotationDictionary[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 }); // default color red.
               annotationType = PdfAnnotationType.Polyline;
               GenerateAppearance();
    }
         

    /// <summary>
    /// Wraps an existing dictionary without regenerating its appearance, so any appearance already
    /// stored there is kept.
    /// </summary>
    internal PdfPolylineAnnotation(PdfCosDictionary dictionary)
           : base(dictionary)
    {
        annotationType = PdfAnnotationType.Polyline;
    }
        #endregion

        #region Public Properties

        /// <summary>
        /// Vertices are stored as x,y pairs, so 8 numbers give 4 points; with 7 numbers the integer
        /// division gives 3 points and the last value is ignored. A missing or empty array returns
        /// null rather than an empty array.
        /// </summary>
        public PdfPoint[] Points
    {
               get
               {
                   PdfPoint[] points = null;
                   // [0 0 0 0 0 0 706.217 126.172] - x,y coordinates of 4 vertices...
                   PdfCosArray pointsArray = AnnotationDictionary[PdfNames.Vertices] as PdfCosArray;
                   if (pointsArray != null && pointsArray.Length > 0)
                   {
                       points = new PdfPoint[pointsArray.Length / 2];
                       for (int i = 0; i < points.Length; i++)
                       {
                           double x = pointsArray.GetElementAsNumber(2 * i);
                           double y = pointsArray.GetElementAsNumber(2 * i + 1);
                           // Bound annotations are returned in visual coordinates, the inverse of
                           // the conversion the setter applies.
                           if (Page != null)
                           {
                               points[i] = PdfPageTransformTools.StandardToVisual(new PdfPoint(x, y), Page);
                           }
                           else   // unbound (not added to the page). 
                           {
                               points[i] = new PdfPoint(x, y);
                           }
                       }
                   }
                   return points;
               }
    // Null entries in the array are skipped. If every entry is null, Vertices becomes an empty
    // array and Rect keeps its previous value.
    set
    {
      
        if (Page == null)
        {
            throw new ArgumentException("You must add the annotation to a page before setting the Points property.");
        }

        if (value == null)
           {
               // Clearing the vertices leaves Rect unchanged; the regenerated appearance has no
               // path.
               AnnotationDictionary[PdfNames.Vertices] = null;
               GenerateAppearance();
               return;
           }
           else
           {
               // Sentinel extremes so the first accepted point replaces all four bounds.
               double llx = 999999;
               double lly = 999999;
               double urx = -999999;
               double ury = -999999;

               bool pointsOk = false;

               PdfCosArray pointsArray = new PdfCosArray();
               // The new array is stored under Vertices before it is filled.
               AnnotationDictionary[PdfNames.Vertices] = pointsArray;

               for (int i = 0; i < value.Length; i++)
               {
                   if (value[i] != null)
                   {
                       PdfPoint point = PdfPageTransformTools.VisualToStandard(value[i], Page);
                       pointsArray.Add(new PdfCosNumber(point.X));
                       pointsArray.Add(new PdfCosNumber(point.Y));
                       // set bounding rectangle coordinates.
                       if (point.X < llx) 
                       {
                           llx = point.X;
                       }
                       if (point.X > urx)
                       {
                           urx = point.X;
                       }
                       if (point.Y < lly)
                       {
                           lly = point.Y;
                       }
                       if (point.Y > ury)
                       {
                           ury = point.Y;
                       }
                       pointsOk = true;
                   }
               }

               if (pointsOk == true)
               {
                   // Example: standard points (100,200) and (300,50) give bounds 100..300 by
                   // 50..200, so Rect becomes [75 25 325 225].
                   AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { llx - 25, lly - 25, urx + 25, ury + 25 }); // increase bounding rectangle by 25 point in every direction.
               }
           }
           GenerateAppearance();
    }
    }

        /// <summary>
        /// The rectangle is derived from the vertices, so it can be read but not assigned directly.
        /// </summary>
        public override PdfVisualRectangle VisualRectangle
    {
               get
               {
                   return base.VisualRectangle;
               }
    set
    {
        throw new InvalidOperationException("VisualRectangle property cannot be set for polyline / polygon annotations, use the Points property instead.");
    }
    }

    /// <summary>
    /// Gets or sets the interior color.
    /// </summary>
    /// <value>The color of the interior.</value>
    public PdfColor InteriorColor
    {
        get
        {
            PdfColor color = null;

            PdfCosArray colorArray = AnnotationDictionary[PdfNames.IC] as PdfCosArray;
            if (colorArray != null)
            {
                double[] colors = colorArray.ToDoubleArray();

                // The color space is inferred from the component count alone; lengths 0, 2 or
                // above 4 return null.
                switch (colors.Length)
                {
                    case 1: // gray color.
                        color = new PdfGrayColor(colors[0]);
                        break;

                    case 3: // rgb color.
                        // Components in 0..1 are scaled to bytes with rounding; for example 0.5
                        // becomes (byte)(128.0) = 128.
                        color = new PdfRgbColor((byte)(255 * colors[0] + 0.5), (byte)(255 * colors[1] + 0.5), (byte)(255 * colors[2] + 0.5));
                        break;

                    case 4: // cmyk color.
                        color = new PdfCmykColor(colors[0], colors[1], colors[2], colors[3]);
                        break;

                    default:
                        // null, ICC based color used without alternate.
                        break;
                }
            }
            return color;
        }
        set
               {
               // Assigning a value equal to the current one skips both the dictionary write and
               // the appearance rebuild.
               if (InteriorColor != value)
               {
                   if (value != null)
                   {
                       // Only these three spaces are accepted, because the getter can read back
                       // only 1, 3 or 4 components.
                       if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                       {
                           throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
                       }

                       double[] colorValue = value.Components;
                       AnnotationDictionary[PdfNames.IC] = new PdfCosArray(colorValue);
                   }
                   else
                   {
                       AnnotationDictionary[PdfNames.IC] = null;
                   }
    
       GenerateAppearance();
               }
    }
    }
    /// <summary>
    /// Gets or sets the color of the line.
    /// </summary>
    /// <value>The color of the line.</value>
    public PdfColor LineColor
    {
        get
        {
            PdfColor color = null;
 
            PdfCosArray colorArray = AnnotationDictionary[PdfNames.C] as PdfCosArray;
            if (colorArray != null)
            {
                double[] colors = colorArray.ToDoubleArray();

                switch (colors.Length)
                {
                    case 1: // gray color.
                        color = new PdfGrayColor(colors[0]);
                        break;

                    case 3: // rgb color.
                        color = new PdfRgbColor((byte)(255 * colors[0] + 0.5), (byte)(255 * colors[1] + 0.5), (byte)(255 * colors[2] + 0.5));
                        break;

                    case 4: // cmyk color.
                        color = new PdfCmykColor(colors[0], colors[1], colors[2], colors[3]);
                        break;

                    default:
                        // null, ICC based color used without alternate.
                        break;
                }
            }
            return color;
        }
        set
               {
               // Unlike InteriorColor, this setter always rebuilds the appearance, even when the
               // color is unchanged.
               if (value != null)
               {
                   if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                   {
                       throw new ArgumentOutOfRangeException("LineColor", "LineColor must be Gray, RGB or CMYK.");
                   }

                   double[] colorValue = value.Components;
                   AnnotationDictionary[PdfNames.C] = new PdfCosArray(colorValue);
               }
               else
               {
                   // Without a line color, GenerateAppearance draws no stroke, whatever the line
                   // width.
                   AnnotationDictionary[PdfNames.C] = null;
               }

               GenerateAppearance();
    }
    }
    /// <summary>
    /// Gets or sets line thickness used for drawing line.
    /// </summary>
    /// <value>The width (in points) of the line.</value>
    public double LineWidth
    {
               get
               {
                   // Defaults to 1 when there is no border style dictionary, and
                   // GetKeyValueAsNumber falls back to 1 when it has no /W entry.
                   double lineWidth = 1;

                   PdfCosDictionary borderStyle = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
                   if (borderStyle != null)
                   {
                       lineWidth = borderStyle.GetKeyValueAsNumber("/W", 1);
                   }
                   return lineWidth;
               }
    set
    {
        // Zero is accepted; a zero width suppresses the stroke and the w operator in the
        // appearance.
        if (value < 0)
        {
            throw new ArgumentOutOfRangeException("LineWidth");
        }

        if (value != LineWidth)
        {
                   PdfCosDictionary borderStyle = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
                   if (borderStyle == null)
                   {
                       borderStyle = new PdfCosDictionary();
                       AnnotationDictionary[PdfNames.BS] = borderStyle;
                       borderStyle[PdfNames.S] = PdfNames.S; //setup style solid.
                   }

            borderStyle[PdfNames.W] = new PdfCosNumber(value);

                   GenerateAppearance();
        }
    }
    }
           #endregion

        /// <summary>
        /// Rebuilds the normal appearance from scratch on each call and replaces the whole AP
        /// dictionary. The path is drawn in the form's own space, whose origin is the rectangle's
        /// lower-left corner.
        /// </summary>
        internal override void GenerateAppearance()
    {
        PdfCosStream paneRoot = new PdfCosStream();

        paneRoot[PdfNames.Type] = PdfNames.XObject;
        paneRoot[PdfNames.Subtype] = PdfNames.Form;
        paneRoot[PdfNames.FormType] = new PdfCosNumber(1.0);

        PdfCosArray procSet = new PdfCosArray();
        procSet.Add(PdfNames.PDF);

        // create resource dictionary for pane form xobject.
        PdfCosDictionary resources = new PdfCosDictionary();
        resources[PdfNames.ProcSet] = procSet;

        // optional set opacity by using extended graphic state for form.
        string opacity = "";
        // The graphics state is added only for opacities from 0 up to, but not including, 1;
        // values of 1 or outside 0..1 write no gs operator.
        if (Opacity < 1.0 && Opacity >= 0.0)
        {
            // set up graphics state transparency (image opacity).
            PdfCosDictionaryContainer opacityState = new PdfCosDictionaryContainer();
            opacityState[PdfNames.Type] = PdfNames.ExtGState;
            opacityState[PdfNames.CA] = new PdfCosNumber(Opacity);
            opacityState[PdfNames.ca] = new PdfCosNumber(Opacity);

            PdfCosDictionary resourcePattern = new PdfCosDictionary();

            resourcePattern["/Opacity"] = opacityState; // define extended graphic state as pattern resource.
            resources[PdfNames.ExtGState] = resourcePattern;
            opacity = "/Opacity gs\r\n"; // activate extended grahic state.
        }
        paneRoot[PdfNames.Resources] = resources;

        //  move line path down-left inside of bounding box.
        paneRoot.InternalStream = new PdfBlockStream();

        ContentStreamWriter.WriteString(paneRoot.InternalStream, opacity);

                   PdfStandardRectangle stdBBox = this.Rectangle;
                   double width = stdBBox.Width;
                   double height = stdBBox.Height;

                   int rotation = this.Rotation;

                   // Quarter turns swap width and height. Example: a 100x50 rectangle at 90
                   // degrees gives width 50 and height 100, scaleX = 100/50 = 2 and scaleY =
                   // 50/100 = 0.5, so the matrix written is 0.5 0 0 2 0 0 cm.
                   if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
                   {
                       width = stdBBox.Height;
                       height = stdBBox.Width;

                       double scaleX = stdBBox.Width / width;
                       double scaleY = stdBBox.Height / height;
                       // The four numbers plus the "0 0" written next form the six operands of cm.
                       ContentStreamWriter.WriteNumbers(paneRoot.InternalStream, new double[] { scaleY, 0, 0, scaleX });
                       ContentStreamWriter.WriteString(paneRoot.InternalStream, "0 0 cm\n");
            }

            double[] bbox = new double[] { 0, 0, width, height };
            paneRoot[PdfNames.BBox] = new PdfCosArray(bbox);

        // Calculate the form matrix from the pane BBox and the rotation.
        double[] matrix = PdfContentStreamWriter.GetRotationMatrix(bbox, rotation);
        paneRoot[PdfNames.Matrix] = new PdfCosArray(matrix);


        // stroke and fill lines.
        double lineWidth = LineWidth;

        // Index 0 paints nothing, 1 fills (f), 2 strokes (S) and 3 fills and strokes (B). A
        // visible line sets 2, and an interior color adds 1, so both give 3 and only an interior
        // color gives 1.
        string[] drawModes = { "", "f", "S", "B" };
        int dreawModeIndex = 0;

        if (LineColor != null && lineWidth > 0)
        {
            // GetComponents fills the shared doubleBuffer, and its return value is passed to
            // WriteColor as the end of the component range.
            int idx = LineColor.GetComponents(doubleBuffer, 0);
            ContentStreamWriter.WriteColor(paneRoot.InternalStream, doubleBuffer, 0, idx, true); // activate line color.
            dreawModeIndex = 2;
        }

        if (InteriorColor != null)
        {
            int idx = InteriorColor.GetComponents(doubleBuffer, 0);
            ContentStreamWriter.WriteColor(paneRoot.InternalStream, doubleBuffer, 0, idx, false); // activate interior color.
            dreawModeIndex++;
        }

        // A width of 0 writes no w operator, so the content stream's default line width applies.
        if (lineWidth > 0)
        {
            ContentStreamWriter.WriteNumbers(paneRoot.InternalStream, new double[] { lineWidth });
            ContentStreamWriter.WriteString(paneRoot.InternalStream, "w\n"); // set line width.
        }

        PdfCosArray pointsArray = AnnotationDictionary[PdfNames.Vertices] as PdfCosArray;
        if (pointsArray != null && pointsArray.Length > 0)
        {
            double[] points = pointsArray.ToDoubleArray();
            if (points.Length > 1)
            {
                // Vertices are shifted by the rectangle's lower-left corner. Example: vertex
                // (100,200) with Rect starting at (75,25) is drawn at (25,175).
                double x = points[0] - stdBBox.LLX;
                double y = points[1] - stdBBox.LLY;
                ContentStreamWriter.WriteNumbers(paneRoot.InternalStream, new double[] { x, y });
                ContentStreamWriter.WriteString(paneRoot.InternalStream, "m\n");
            }

            for (int i = 2; i < points.Length; i += 2)
            {
                double x = points[i] - stdBBox.LLX;
                double y = points[i + 1] - stdBBox.LLY;
                ContentStreamWriter.WriteNumbers(paneRoot.InternalStream, new double[] { x, y });
                ContentStreamWriter.WriteString(paneRoot.InternalStream, "l\n");
            }

            // Painting needs at least two vertices (four numbers); a single vertex only writes a
            // moveto.
            if (points.Length > 3)
            {
                if (annotationType == PdfAnnotationType.Polygon)
                {
                    // The closepath operator is what makes a polygon differ from a polyline in the
                    // appearance.
                    ContentStreamWriter.WriteString(paneRoot.InternalStream, "h "); // close figure if it must be polygon
                }

                ContentStreamWriter.WriteString(paneRoot.InternalStream, drawModes[dreawModeIndex] + "\n"); // stroke and/or fill the vertices.
            }
        }

        // The Filter entry must name the encoding applied here, so that readers can decompress the
        // content.
        paneRoot.InternalStream = StreamFilters.EncodeFlate(paneRoot.InternalStream);
        paneRoot[PdfNames.Filter] = PdfNames.FlateDecode;

        // create annotation entry Ap -dictionary with N -stream inside.
        PdfCosDictionary aP = new PdfCosDictionary();
        // Only the normal (N) appearance is created, so any rollover or down appearances are
        // dropped.
        aP[PdfNames.N] = paneRoot;

        // set pane to annotation dictionary.
        this.AnnotationDictionary[PdfNames.AP] = aP;
    }
}
}
