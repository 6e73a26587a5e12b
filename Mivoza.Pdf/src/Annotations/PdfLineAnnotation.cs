/*
 * Models a line markup annotation whose state lives in the annotation dictionary: the endpoints in
 * /L, the bounding box in /Rect, the stroke color in /C, the interior color in /IC, the width in
 * /BS /W and the end symbols in /LE. Each property setter writes its entry and then calls
 * GenerateAppearance. That method reads everything back through the getters and replaces /AP with
 * a newly built, Flate-compressed form XObject. The point setters convert from visual to standard
 * page coordinates, so the annotation must be on a page before they are used. After changing /L,
 * the point setters rebuild /Rect as the segment's bounding box, padded by five line widths.
 */
using System;
using System.Linq;

using System.IO;

using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Annotations
{
  /// <summary>
  /// The drawing helpers emit path segments without painting them. GenerateAppearance paints the
  /// symbols and the line together with one final operator.
  /// </summary>
  public class PdfLineAnnotation: PdfMarkupAnnotation
  {
    /// <summary>
    /// Creates a line annotation.
    /// </summary>
    public PdfLineAnnotation()
    {
      // Defaults for a new annotation: an RGB stroke color of (1, 0, 0), and a line from (0,0) to
      // (1,1) whose /Rect is the same box, without padding.
      AnnotationDictionary[PdfNames.Subtype] = PdfNames.Line;
      AnnotationDictionary[PdfNames.C] = new PdfCosArray(1, 0, 0);
      AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(0, 0, 1, 1);
      AnnotationDictionary[PdfNames.L] = new PdfCosArray(0, 0, 1, 1);
      annotationType = PdfAnnotationType.Line;

      // Builds /AP at once, so a freshly created annotation already has an appearance stream
      // before any property is set.
      GenerateAppearance();
    }

    /// <summary>
    /// Wraps an existing dictionary without calling GenerateAppearance, so any /AP already in it
    /// stays unchanged until a property setter runs.
    /// </summary>
    internal PdfLineAnnotation(PdfCosDictionary dictionary)
      : base(dictionary)
    {
      annotationType = PdfAnnotationType.Line;
    }

    #region " Public methods and properties "

    /// <summary>
    /// Gets or sets the color used to fill the interior of a line annotation.
    /// </summary>
    /// <exception cref="System.ArgumentOutOfRangeException">Exception is thrown when value is not a valid color for annotations (valid is Gray, RGB, or CMYK).</exception>
    public PdfColor InteriorColor
    {
      get
      {
        PdfColor interiorColor = null;
        // /IC is read as an array whose length picks the color space. Any length other than 1, 3
        // or 4, or an absent entry, yields null.
        PdfCosArray cosThreeColor = AnnotationDictionary[PdfNames.IC] as PdfCosArray;

        if (cosThreeColor != null)
        {
          double[] elements = cosThreeColor.ToDoubleArray();

          switch (elements.Length)
          {
            case 1: interiorColor = new PdfGrayColor(elements[0]); break;
            // RGB components are scaled from 0..1 to bytes with rounding. For example, 0.5 gives
            // 255 * 0.5 + 0.5 = 128.
            case 3: interiorColor = new PdfRgbColor((byte)(255 * elements[0] + 0.5), (byte)(255 * elements[1] + 0.5), (byte)(255 * elements[2] + 0.5)); break;
            case 4: interiorColor = new PdfCmykColor(elements[0], elements[1], elements[2], elements[3]); break;
          }
        }

        return interiorColor;
      }
      set
      {
        // The setter does nothing, and skips the costly appearance rebuild, when the new value
        // compares equal to the one read back from /IC.
        if (InteriorColor != value)
        {
          if (value != null)
          {
            PdfColorSpaceType type = value.ColorSpace.Type;

            // Only device Gray, RGB and CMYK can be stored, because /IC holds bare components and
            // the getter infers the space from the count alone.
            if ((type != PdfColorSpaceType.Gray) && (type != PdfColorSpaceType.Rgb) && (type != PdfColorSpaceType.Cmyk))
            {
              throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
            }

            double[] values = value.Components;
            AnnotationDictionary[PdfNames.IC] = new PdfCosArray(values);
          }
          else
          {
            // With /IC set to null the getter finds no array and returns null, and
            // GenerateAppearance then adds no fill to the painting operator.
            AnnotationDictionary[PdfNames.IC] = null;
          }

          GenerateAppearance();
        }
      }
    }

    /// <summary>
    /// Gets or sets the color used to stroke (draw) the line annotation.
    /// </summary>
    /// <exception cref="System.ArgumentOutOfRangeException">Exception is thrown when value is not a valid color for annotations (valid is Gray, RGB, or CMYK).</exception>
    public PdfColor LineColor
    {
      get
      {
        PdfColor lineColor = null;
        // Decoded the same way as /IC. A missing or odd-length /C gives null, which makes
        // GenerateAppearance skip stroking.
        PdfCosArray cosThreeColor = AnnotationDictionary[PdfNames.C] as PdfCosArray;

        if (cosThreeColor != null)
        {
          double[] elements = cosThreeColor.ToDoubleArray();

          switch (elements.Length)
          {
            case 1: lineColor = new PdfGrayColor(elements[0]); break;
            case 3: lineColor = new PdfRgbColor((byte)(255 * elements[0] + 0.5), (byte)(255 * elements[1] + 0.5), (byte)(255 * elements[2] + 0.5)); break;
            case 4: lineColor = new PdfCmykColor(elements[0], elements[1], elements[2], elements[3]); break;
          }
        }

        return lineColor;
      }
      set
      {
        // Unlike InteriorColor, there is no equality check here. Every assignment, even of the
        // same color, rebuilds the appearance.
        if (value != null)
        {
          PdfColorSpaceType type = value.ColorSpace.Type;

          if ((type != PdfColorSpaceType.Gray) && (type != PdfColorSpaceType.Rgb) && (type != PdfColorSpaceType.Cmyk))
          {
            throw new ArgumentOutOfRangeException("LineColor", "LineColor must be Gray, RGB or CMYK.");
          }

          double[] values = value.Components;
          AnnotationDictionary[PdfNames.C] = new PdfCosArray(values);
        }
        else
        {
          AnnotationDictionary[PdfNames.C] = null;
        }

        GenerateAppearance();
      }
    }

    /// <summary>
    /// Gets or sets the border width of the line annotation.
    /// </summary>
    /// <exception cref="System.ArgumentOutOfRangeException">Exception is thrown when value is less than zero.</exception>
    public double LineWidth
    {
      get
      {
        // Falls back to 1 both when /BS is absent and when /BS has no /W entry.
        double borderWidth = 1;
        PdfCosDictionary cosBorderStyleDictionary = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;

        if (cosBorderStyleDictionary != null)
        {
          borderWidth = cosBorderStyleDictionary.GetKeyValueAsNumber("/W", 1);
        }

        return borderWidth;
      }
      set
      {
        // Zero is allowed. It yields an appearance with no stroke and no width operator, and a
        // /Rect with no padding.
        if (value < 0)
        {
          throw new ArgumentOutOfRangeException("BorderWidth");
        }

        if (value != LineWidth)
        {
          PdfCosDictionary cosBorderStyleDictionary = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;

          // Creates /BS on first use and gives its /S entry the value PdfNames.S before /W is
          // written.
          if (cosBorderStyleDictionary == null)
          {
            cosBorderStyleDictionary = new PdfCosDictionary();
            AnnotationDictionary[PdfNames.BS] = cosBorderStyleDictionary;
            cosBorderStyleDictionary[PdfNames.S] = PdfNames.S;
          }

          cosBorderStyleDictionary[PdfNames.W] = new PdfCosNumber(value);

          PdfCosArray cosLineArray = AnnotationDictionary[PdfNames.L] as PdfCosArray;

          if ((cosLineArray != null) && (cosLineArray.Length == 4))
          {
            double x1 = cosLineArray.GetElementAsNumber(0);
            double y1 = cosLineArray.GetElementAsNumber(1);
            double x2 = cosLineArray.GetElementAsNumber(2);
            double y2 = cosLineArray.GetElementAsNumber(3);

            
            // Reads back the width just stored, so the padding uses the new value.
            double lineWidth = LineWidth;

            // Example: with /L = (10, 20, 110, 60) and width 2, the padding is 10, so /Rect
            // becomes (0, 10, 120, 70).
            AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(System.Math.Min(x1, x2) - 5 * lineWidth, System.Math.Min(y1, y2) - 5 * lineWidth, System.Math.Max(x1, x2) + 5 * lineWidth, System.Math.Max(y1, y2) + 5 * lineWidth);
          }

          GenerateAppearance();
        }
      }
    }

    /// <summary>
    /// Gets or sets the start line symbol.
    /// </summary>
    public PdfLineEndSymbol StartLineSymbol
    {
      get
      {
        PdfLineEndSymbol result = PdfLineEndSymbol.None;
        // The first /LE element is the start symbol. A name that is not one of the four listed
        // falls through and reports None.
        PdfCosArray cosLineSymbolArray = AnnotationDictionary.GetKeyValueAsArray("/LE", null);

        if (cosLineSymbolArray != null)
        {
          PdfCosName startEndSymbolType = cosLineSymbolArray[0] as PdfCosName;
          string value = startEndSymbolType.Value;

          if (value == "/None")
          {
            result = PdfLineEndSymbol.None;
          }
          else if (value == "/Circle")
          {
            result = PdfLineEndSymbol.Circle;
          }
          else if (value == "/ClosedArrow")
          {
            result = PdfLineEndSymbol.ClosedArrow;
          }
          else if (value == "/OpenArrow")
          {
            result = PdfLineEndSymbol.OpenArrow;
          }
        }

        return result;
      }
      set
      {
        if (value != StartLineSymbol)
        {
          PdfCosArray cosLineSymbolArray = AnnotationDictionary[PdfNames.LE] as PdfCosArray;

          if (cosLineSymbolArray == null)
          {
            // When /LE is missing, a two-slot array of /None is created, so setting one end leaves
            // the other end without a symbol.
            cosLineSymbolArray = new PdfCosArray();
            cosLineSymbolArray.Add(new PdfCosName("/None"));
            cosLineSymbolArray.Add(new PdfCosName("/None"));

            AnnotationDictionary[PdfNames.LE] = cosLineSymbolArray;
          }

          // The stored name is "/" plus the enum member name, for example ClosedArrow becomes
          // /ClosedArrow. The getter only recognizes it because the enum names match these
          // strings.
          cosLineSymbolArray[0] = new PdfCosName("/" + value.ToString());
          GenerateAppearance();
        }
      }
    }

    /// <summary>
    /// Gets or sets the end line symbol.
    /// </summary>
    public PdfLineEndSymbol EndLineSymbol
    {
      get
      {
        PdfLineEndSymbol result = PdfLineEndSymbol.None;
        PdfCosArray cosLineSymbolArray = AnnotationDictionary.GetKeyValueAsArray("/LE", null);

        if (cosLineSymbolArray != null)
        {
          // The second /LE element is the end symbol, decoded with the same name table as
          // StartLineSymbol.
          PdfCosName startEndSymbolType = cosLineSymbolArray[1] as PdfCosName;
          string value = startEndSymbolType.Value;

          if (value == "/None")
          {
            result = PdfLineEndSymbol.None;
          }
          else if (value == "/Circle")
          {
            result = PdfLineEndSymbol.Circle;
          }
          else if (value == "/ClosedArrow")
          {
            result = PdfLineEndSymbol.ClosedArrow;
          }
          else if (value == "/OpenArrow")
          {
            result = PdfLineEndSymbol.OpenArrow;
          }
        }

        return result;
      }
      set
      {
        if (value != EndLineSymbol)
        {
          PdfCosArray cosLineSymbolArray = AnnotationDictionary[PdfNames.LE] as PdfCosArray;

          if (cosLineSymbolArray == null)
          {
            cosLineSymbolArray = new PdfCosArray();
            cosLineSymbolArray.Add(new PdfCosName("/None"));
            cosLineSymbolArray.Add(new PdfCosName("/None"));

            AnnotationDictionary[PdfNames.LE] = cosLineSymbolArray;
          }

          // Writes only slot 1, so the start symbol in slot 0 keeps its value.
          cosLineSymbolArray[1] = new PdfCosName("/" + value.ToString());
          GenerateAppearance();
        }
      }
    }

    /// <summary>
    /// Gets or sets the bounding rectangle of visual elements such as border, line.
    /// </summary>
    public override PdfVisualRectangle VisualRectangle
    {
      get
      {
        return base.VisualRectangle;
      }

      set
      {
        // /Rect is derived from /L and the line width, so it cannot be set on its own. Only the
        // point setters and LineWidth change it.
        throw new System.InvalidOperationException("VisualRectangle property cannot be set for line annotations, use the StartPoint / EndPoint properties instead.");
      }
    }

    /// <summary>
    /// Gets or sets the starting coordinates of a line.
    /// </summary>
    public PdfPoint StartPoint
    {
      get
      {
        PdfPoint result = null;
        PdfCosArray cosLineArray = AnnotationDictionary[PdfNames.L] as PdfCosArray;

        // Returns null when /L is missing or does not hold exactly four numbers.
        if ((cosLineArray != null) && (cosLineArray.Length == 4))
        {
          result = new PdfPoint();
          result.X = cosLineArray.GetElementAsNumber(0);
          result.Y = cosLineArray.GetElementAsNumber(1);

          // Without a page the raw /L coordinates are returned as they are. With a page they are
          // converted to visual coordinates, matching what the setter accepts.
          if (Page != null)
          {
            result = PdfPageTransformTools.StandardToVisual(result, Page);
          }
        }

        return result;
      }
      set
      {
        // The page check comes before the null check, so a detached annotation throws
        // ArgumentException even for a null value.
        if (Page == null)
        {
          throw new System.ArgumentException("The annotation must be added to a page before setting the StartPoint property.");
        }

        if (value == null)
        {
          throw new System.ArgumentNullException("StartPoint");
        }

        PdfCosArray cosLineArray = AnnotationDictionary[PdfNames.L] as PdfCosArray;

        // A missing or malformed /L is replaced with the default (0, 0, 1, 1) line, so the
        // untouched end point starts at (1, 1).
        if ((cosLineArray == null) || (cosLineArray.Length != 4))
        {
          cosLineArray = new PdfCosArray();
          cosLineArray.Add(new PdfCosNumber(0));
          cosLineArray.Add(new PdfCosNumber(0));
          cosLineArray.Add(new PdfCosNumber(1));
          cosLineArray.Add(new PdfCosNumber(1));

          AnnotationDictionary[PdfNames.L] = cosLineArray;
        }

        // The incoming point is converted with respect to the page before it is stored. The getter
        // runs the reverse conversion through StandardToVisual, so a value read back matches the one
        // that was set.
        value = PdfPageTransformTools.VisualToStandard(value, Page);
        cosLineArray[0] = new PdfCosNumber(value.X);
        cosLineArray[1] = new PdfCosNumber(value.Y);

        // The stored end point is already in standard coordinates, so it is combined directly with
        // the converted start point.
        double x2 = cosLineArray.GetElementAsNumber(2);
        double y2 = cosLineArray.GetElementAsNumber(3);
        
        double lineWidth = LineWidth;

        // Same padded bounding box as LineWidth computes: five widths beyond the two endpoints on
        // every side.
        AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(System.Math.Min(value.X, x2) - 5 * lineWidth, System.Math.Min(value.Y, y2) - 5 * lineWidth, System.Math.Max(value.X, x2) + 5 * lineWidth, System.Math.Max(value.Y, y2) + 5 * lineWidth);
        GenerateAppearance();
      }
    }

    /// <summary>
    /// Gets or sets the end coordinates of a line.
    /// </summary>
    public PdfPoint EndPoint
    {
      get
      {
        PdfPoint result = null;
        PdfCosArray cosLineArray = AnnotationDictionary[PdfNames.L] as PdfCosArray;

        if ((cosLineArray != null) && (cosLineArray.Length == 4))
        {
          result = new PdfPoint();
          // The end point is /L elements 2 and 3. It uses the same null and page rules as
          // StartPoint.
          result.X = cosLineArray.GetElementAsNumber(2);
          result.Y = cosLineArray.GetElementAsNumber(3);

          if (Page != null)
          {
            result = PdfPageTransformTools.StandardToVisual(result, Page);
          }
        }

        return result;
      }
      set
      {
        // Same order of checks as StartPoint: the page must be set first, then the value must be
        // non-null.
        if (Page == null)
        {
          throw new System.ArgumentException("The annotation must be added to a page before setting the EndPoint property.");
        }

        if (value == null)
        {
          throw new System.ArgumentNullException("EndPoint");
        }

        PdfCosArray cosLineArray = AnnotationDictionary[PdfNames.L] as PdfCosArray;

        if ((cosLineArray == null) || (cosLineArray.Length != 4))
        {
          cosLineArray = new PdfCosArray();
          cosLineArray.Add(new PdfCosNumber(0));
          cosLineArray.Add(new PdfCosNumber(0));
          cosLineArray.Add(new PdfCosNumber(1));
          cosLineArray.Add(new PdfCosNumber(1));

          AnnotationDictionary[PdfNames.L] = cosLineArray;
        }

        // The visual point is converted to standard coordinates before it is stored in slots 2 and
        // 3.
        value = PdfPageTransformTools.VisualToStandard(value, Page);
        cosLineArray[2] = new PdfCosNumber(value.X);
        cosLineArray[3] = new PdfCosNumber(value.Y);

        double x1 = cosLineArray.GetElementAsNumber(0);
        double y1 = cosLineArray.GetElementAsNumber(1);
        
        double lineWidth = LineWidth;

        // /Rect is recomputed from the new end point and the stored start point, padded by five
        // line widths.
        AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(System.Math.Min(value.X, x1) - 5 * lineWidth, System.Math.Min(value.Y, y1) - 5 * lineWidth, System.Math.Max(value.X, x1) + 5 * lineWidth, System.Math.Max(value.Y, y1) + 5 * lineWidth);
        GenerateAppearance();
      }
    }

    #endregion

    #region " Internals "

    /// <summary>
    /// Builds a new form XObject on every call and replaces /AP with a dictionary holding only the
    /// normal (/N) appearance.
    /// </summary>
    internal override void GenerateAppearance()
    {
      PdfCosStream cosAppearanceStream = new PdfCosStream();
      cosAppearanceStream[PdfNames.Type] = PdfNames.XObject;
      cosAppearanceStream[PdfNames.Subtype] = PdfNames.Form;
      cosAppearanceStream[PdfNames.FormType] = new PdfCosNumber(1);
      PdfCosArray cosPdfType = new PdfCosArray();
      cosPdfType.Add(PdfNames.PDF);

      PdfCosDictionary cosResources = new PdfCosDictionary();
      cosResources[PdfNames.ProcSet] = cosPdfType;

      string opacityOpMode = string.Empty;

      // Only an opacity in the range [0, 1) adds transparency. A value of 1, or anything outside
      // the range, writes no graphics state.
      if ((Opacity < 1) && (Opacity >= 0))
      {
        PdfCosDictionaryContainer cosOpacityGState = new PdfCosDictionaryContainer();
        cosOpacityGState[PdfNames.Type] = PdfNames.ExtGState;
        cosOpacityGState[PdfNames.CA] = new PdfCosNumber(Opacity);
        cosOpacityGState[PdfNames.ca] = new PdfCosNumber(Opacity);

        PdfCosDictionary cosExtGState = new PdfCosDictionary();
        // The graphics state is registered under the resource name /Opacity, which the "gs"
        // operator written below refers to.
        cosExtGState["/Opacity"] = cosOpacityGState;

        cosResources[PdfNames.ExtGState] = cosExtGState;

        opacityOpMode = "/Opacity gs\r\n";
      }

      cosAppearanceStream[PdfNames.Resources] = cosResources;

      cosAppearanceStream.InternalStream = new PdfBlockStream();

      // The opacity operator, or an empty string, is written first, so it applies to every later
      // drawing operation.
      ContentStreamWriter.WriteString(cosAppearanceStream.InternalStream, opacityOpMode);

      PdfStandardRectangle rect = Rectangle;
      double width = rect.Width;
      double height = rect.Height;

      int rotationAngle = Rotation;

      // For quarter turns the form box is swapped. Example: a 100 by 40 /Rect gives width 40 and
      // height 100, wFactor 2.5 and hFactor 0.4. The written matrix is "0.4 0 0 2.5 0 0 cm".
      if ((rotationAngle == 90) || (rotationAngle == -90) || (rotationAngle == 270) || (rotationAngle == -270))
      {
        width = rect.Height;
        height = rect.Width;

        double wFactor = rect.Width / width;
        double hFactor = rect.Height / height;

        ContentStreamWriter.WriteNumbers(cosAppearanceStream.InternalStream, new double[] { hFactor, 0, 0, wFactor });
        ContentStreamWriter.WriteString(cosAppearanceStream.InternalStream, "0 0 cm\n");
      }

      // The BBox starts at the origin, which is why the line points are later shifted by /Rect's
      // lower-left corner.
      double[] bbox = new double[] { 0, 0, width, height };
      cosAppearanceStream[PdfNames.BBox] = new PdfCosArray(bbox);

      // The /Matrix comes from the rotation angle and the BBox, so the form is drawn rotated to
      // match Rotation.
      double[] matrox = PdfContentStreamWriter.GetRotationMatrix(bbox, rotationAngle);
      cosAppearanceStream[PdfNames.Matrix] = new PdfCosArray(matrox);

      double lineWidth = LineWidth;
      // Indexed by a sum: stroke adds 2 and fill adds 1. So 0 leaves the path unpainted, 1 fills,
      // 2 strokes and 3 fills and strokes.
      string[] fillDrawStrategies = new string[] { string.Empty, "f", "S", "B" };

      int strategyIndex = 0;

      // Stroking counts only when a line color exists and the width is positive. A zero width with
      // a color still leaves index 0 or 1.
      if ((LineColor != null) && (lineWidth > 0))
      {
        // GetComponents fills the shared doubleBuffer and returns the component count. WriteColor
        // is passed true here for the stroke color.
        int offset = LineColor.GetComponents(doubleBuffer, 0);
        ContentStreamWriter.WriteColor(cosAppearanceStream.InternalStream, doubleBuffer, 0, offset, true);

        strategyIndex = 2;
      }

      if (InteriorColor != null)
      {
        // The interior color goes through the same buffer with false, and adds the fill bit to the
        // painting index.
        int offset = InteriorColor.GetComponents(doubleBuffer, 0);
        ContentStreamWriter.WriteColor(cosAppearanceStream.InternalStream, doubleBuffer, 0, offset, false);

        strategyIndex += 1;
      }

      if (lineWidth > 0)
      {
        ContentStreamWriter.WriteNumbers(cosAppearanceStream.InternalStream, new double[] { lineWidth });
        ContentStreamWriter.WriteString(cosAppearanceStream.InternalStream, "w\n");
      }

      // x1, y1, x2, y2

      PdfCosArray cosLineArray = AnnotationDictionary[PdfNames.L] as PdfCosArray;

      if ((cosLineArray != null) && (cosLineArray.Length == 4))
      {
        // The endpoints are translated into form space by subtracting /Rect's lower-left corner,
        // to match the BBox origin.
        PdfPoint pointStart = new PdfPoint(cosLineArray.GetElementAsNumber(0) - rect.LLX, cosLineArray.GetElementAsNumber(1) - rect.LLY);
        PdfPoint pointEnd = new PdfPoint(cosLineArray.GetElementAsNumber(2) - rect.LLX, cosLineArray.GetElementAsNumber(3) - rect.LLY);

        // Each symbol helper appends its own subpath and returns where the line should begin or
        // end. For a closed arrow or circle this is the symbol's edge, so the line does not run
        // through the marker.
        PdfPoint pointStartReducted = DrawStartLineSymbol(cosAppearanceStream.InternalStream, pointStart, pointEnd);
        PdfPoint pointEndReducted = DrawEndLineSymbol(cosAppearanceStream.InternalStream, pointStart, pointEnd);

        ContentStreamWriter.WriteNumbers(cosAppearanceStream.InternalStream, new double[] { pointStartReducted.X, pointStartReducted.Y });
        ContentStreamWriter.WriteString(cosAppearanceStream.InternalStream, "m\n");

        ContentStreamWriter.WriteNumbers(cosAppearanceStream.InternalStream, new double[] { pointEndReducted.X, pointEndReducted.Y });
        // One painting operator ends the whole path, so the symbol subpaths and the line are
        // stroked and filled together.
        ContentStreamWriter.WriteString(cosAppearanceStream.InternalStream, "l " + fillDrawStrategies[strategyIndex] + "\n");
      }

      // The finished content is Flate-compressed, and /Filter is set so readers decode it.
      cosAppearanceStream.InternalStream = StreamFilters.EncodeFlate(cosAppearanceStream.InternalStream);

      cosAppearanceStream[PdfNames.Filter] = PdfNames.FlateDecode;

      PdfCosDictionary cosAppearanceDictionary = new PdfCosDictionary();
      cosAppearanceDictionary[PdfNames.N] = cosAppearanceStream;

      AnnotationDictionary[PdfNames.AP] = cosAppearanceDictionary;
    }

    private PdfPoint DrawStartLineSymbol(Stream stream, PdfPoint start, PdfPoint end)
    {
      PdfLineEndSymbol symbol = StartLineSymbol;

      PdfPoint result = null;

      switch (symbol)
      {
        // With no symbol the line starts exactly at the start point, and nothing is written.
        case PdfLineEndSymbol.None: result = start; break;
        case PdfLineEndSymbol.Circle: result = DrawCircle(stream, start, end); break;
        case PdfLineEndSymbol.ClosedArrow: result = DrawArrow(stream, start, end, false); break;
        case PdfLineEndSymbol.OpenArrow: result = DrawArrow(stream, start, end, true); break;
      }

      return result;
    }

    private PdfPoint DrawEndLineSymbol(Stream stream, PdfPoint start, PdfPoint end)
    {
      // The end symbol reuses the same helpers with the arguments swapped, so the marker sits at
      // the end point and faces the start.
      PdfLineEndSymbol symbol = EndLineSymbol;

      PdfPoint result = null;

      switch (symbol)
      {
        case PdfLineEndSymbol.None: result = end; break;
        case PdfLineEndSymbol.Circle: result = DrawCircle(stream, end, start); break;
        case PdfLineEndSymbol.ClosedArrow: result = DrawArrow(stream, end, start, false); break;
        case PdfLineEndSymbol.OpenArrow: result = DrawArrow(stream, end, start, true); break;
      }

      return result;
    }

    private PdfPoint DrawArrow(Stream stream, PdfPoint start, PdfPoint end, bool open)
    {
      double lineWidth = LineWidth;
      // The marker size is capped at a third of the segment length, so short lines keep room for
      // the stroke. With length 90 and width 2 it is min(30, 10) = 10.
      double length = System.Math.Sqrt((start.X - end.X) * (start.X - end.X) + (start.Y - end.Y) * (start.Y - end.Y));

      double markerSize = System.Math.Min(length / 3, lineWidth * 5);

      // The y difference is negated in the angle, and y1 subtracts the sine. Together these move
      // (x1, y1) markerSize units from start toward end.
      double angle = System.Math.Atan2(start.Y - end.Y, end.X - start.X);

      double x1 = start.X + markerSize * System.Math.Cos(angle);
      double y1 = start.Y - markerSize * System.Math.Sin(angle);

      // (x2, y2) and (x3, y3) sit half a marker either side of (x1, y1), perpendicular to the
      // line. Example: start (0,0), end (90,0), size 10 gives (10,-5) and (10,5).
      double x2 = x1 - (markerSize / 2) * System.Math.Sin(angle);
      double y2 = y1 - (markerSize / 2) * System.Math.Cos(angle);

      double x3 = x1 + (markerSize / 2) * System.Math.Sin(angle);
      double y3 = y1 + (markerSize / 2) * System.Math.Cos(angle);

      // The arrowhead is drawn as one wing, then the tip at the start point, then the other wing.
      ContentStreamWriter.WriteNumbers(stream, new double[] { x2, y2 });
      ContentStreamWriter.WriteString(stream, "m ");

      ContentStreamWriter.WriteNumbers(stream, new double[] { start.X, start.Y });
      ContentStreamWriter.WriteString(stream, "l ");

      ContentStreamWriter.WriteNumbers(stream, new double[] { x3, y3 });
      ContentStreamWriter.WriteString(stream, "l ");

      if (!open)
      {
        // "h" closes the head into a triangle, so a fill color can fill it.
        ContentStreamWriter.WriteString(stream, "h ");
      }

      // An open arrow lets the line run to the tip. A closed one stops it at the base centre,
      // (10,0) in the example above.
      return open == true ? start : new PdfPoint(x1, y1);
    }

    private PdfPoint DrawCircle(Stream stream, PdfPoint start, PdfPoint end)
    {
      double lineWidth = LineWidth;
      double length = System.Math.Sqrt((start.X - end.X) * (start.X - end.X) + (start.Y - end.Y) * (start.Y - end.Y));

      // The radius is the smaller of a third of the length and three line widths. With length 90
      // and width 2 it is 6.
      double markerSize = System.Math.Min(length / 3, lineWidth * 3);

      double angle = System.Math.Atan2(start.Y - end.Y, end.X - start.X);

      // (x1, y1) is where the line leaves the circle. It is found the same way as the arrow base,
      // one radius from the centre toward the other end.
      double x1 = start.X + markerSize * System.Math.Cos(angle);
      double y1 = start.Y - markerSize * System.Math.Sin(angle);

      // The ratio of Bézier control-point distance to radius that approximates a quarter circle
      // with one cubic curve.
      const double arc = 0.5522999763488770;

      // The circle is centred on the end point itself. It starts at its rightmost point and runs
      // counter-clockwise in four quarter curves, ending where it began.
      ContentStreamWriter.WriteNumbers(stream, new double[] { start.X + markerSize, start.Y });
      ContentStreamWriter.WriteString(stream, "m\n");

      ContentStreamWriter.WriteNumbers(stream, new double[] { start.X + markerSize, start.Y + (markerSize * arc), start.X + (markerSize * arc), start.Y + markerSize, start.X, start.Y + markerSize });
      ContentStreamWriter.WriteString(stream, "c\n");

      ContentStreamWriter.WriteNumbers(stream, new double[] { start.X - (markerSize * arc), start.Y + markerSize, start.X - markerSize, start.Y + (markerSize * arc), start.X - markerSize, start.Y });
      ContentStreamWriter.WriteString(stream, "c\n");

      ContentStreamWriter.WriteNumbers(stream, new double[] { start.X - markerSize, start.Y - (markerSize * arc), start.X - (markerSize * arc), start.Y - markerSize, start.X, start.Y - markerSize });
      ContentStreamWriter.WriteString(stream, "c\n");

      ContentStreamWriter.WriteNumbers(stream, new double[] { start.X + (markerSize * arc), start.Y - markerSize, start.X + markerSize, start.Y - (markerSize * arc), start.X + markerSize, start.Y });
      ContentStreamWriter.WriteString(stream, "c\n");

      // The line is drawn from the circle's edge, for example (6, 0) for a start of (0,0), an end
      // of (90,0) and a radius of 6.
      return new PdfPoint(x1, y1);
    }


    #endregion
  }
}
