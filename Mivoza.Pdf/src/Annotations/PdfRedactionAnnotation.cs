/*
 * Builds and edits a redaction annotation by writing its border, color and rectangle values
 * straight into the annotation dictionary. Each of these setters then calls GenerateAppearance,
 * which replaces the whole /AP dictionary. The new /AP holds a normal appearance that draws the
 * border rectangle, and a rollover/down appearance built by CreateOverlayStream. The overlay
 * stream draws one of two things: the stored overlay form scaled to the box, or a rectangle filled
 * with the interior color. Both streams swap width and height for quarter-turn rotations and are
 * flate-encoded before they are stored. Setting OverlayAppearance only updates /RO.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Annotations;

public class PdfRedactionAnnotation : PdfMarkupAnnotation
{
    /// <summary>
    /// Wrapper around the /RO stream, kept in step with the dictionary by the OverlayAppearance
    /// setter and read by CreateOverlayStream when it builds the rollover and down appearances.
    /// </summary>
    private PdfFormXObject overlayAppearance;

    /// <summary>
    /// A new annotation starts with a 1 by 1 rectangle at the origin and three-component zero
    /// arrays for /C and /IC, so GenerateAppearance has every value it reads before any property is
    /// set.
    /// </summary>
    public PdfRedactionAnnotation()
    {
        AnnotationDictionary[PdfNames.Subtype] = PdfNames.Redact;
        AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[4] { 0.0, 0.0, 1.0, 1.0 });
        AnnotationDictionary[PdfNames.C] = new PdfCosArray(new double[3]);
        AnnotationDictionary[PdfNames.IC] = new PdfCosArray(new double[3]);
        annotationType = PdfAnnotationType.Redaction;
        GenerateAppearance();
    }

    /// <summary>
    /// The /RO entry is wrapped only when it is a stream. No appearance is generated here, so the
    /// loaded /AP stays as stored until a setter that regenerates runs.
    /// </summary>
    internal PdfRedactionAnnotation(PdfCosDictionary dictionary)
        : base(dictionary)
    {
        annotationType = PdfAnnotationType.Redaction;
        if (dictionary[PdfNames.RO] is PdfCosStream overlayStream)
        {
            overlayAppearance = new PdfFormXObject(overlayStream);
        }
    }

    public PdfRgbColor OverlayInteriorColor
    {
        get
        {
            PdfRgbColor result = null;
            // Decodes /IC into byte channels by scaling and rounding, for example 0.5 gives 255 *
            // 0.5 + 0.5 = 128. A one-element array is treated as gray and repeated on all three
            // channels. With four elements the first three are used and the fourth is dropped. A
            // missing entry or any other length yields null.
            if (AnnotationDictionary[PdfNames.IC] is PdfCosArray pdfCosArray)
            {
                double[] array = pdfCosArray.ToDoubleArray();
                if (array.Length == 1)
                {
                    result = new PdfRgbColor((byte)(255.0 * array[0] + 0.5), (byte)(255.0 * array[0] + 0.5), (byte)(255.0 * array[0] + 0.5));
                }
                else if (array.Length == 3 || array.Length == 4)
                {
                    result = new PdfRgbColor((byte)(255.0 * array[0] + 0.5), (byte)(255.0 * array[1] + 0.5), (byte)(255.0 * array[2] + 0.5));
                }
            }

            return result;
        }
        set
        {
            // Comparing with the decoded current color skips both the write and the regeneration
            // when the value compares equal under !=.
            if (OverlayInteriorColor != value)
            {
                if (value != null)
                {
                    double[] colorComponents = value.Components;
                    AnnotationDictionary[PdfNames.IC] = new PdfCosArray(colorComponents);
                }
                else
                {
                    AnnotationDictionary[PdfNames.IC] = null;
                }

                GenerateAppearance();
            }
        }
    }

    public PdfColor BorderColor
    {
        get
        {
            PdfColor result = null;
            // The array length chooses the color type: 1 is gray, 3 is RGB rounded to bytes, 4 is
            // CMYK. A missing entry or any other length gives null.
            if (AnnotationDictionary[PdfNames.C] is PdfCosArray pdfCosArray)
            {
                double[] array = pdfCosArray.ToDoubleArray();
                if (array.Length == 1)
                {
                    result = new PdfGrayColor(array[0]);
                }
                else if (array.Length == 3)
                {
                    result = new PdfRgbColor((byte)(255.0 * array[0] + 0.5), (byte)(255.0 * array[1] + 0.5), (byte)(255.0 * array[2] + 0.5));
                }
                else if (array.Length == 4)
                {
                    result = new PdfCmykColor(array[0], array[1], array[2], array[3]);
                }
            }

            return result;
        }
        set
        {
            if (value != null)
            {
                // Only the three color spaces whose component counts the getter can decode back
                // are accepted. Unlike OverlayInteriorColor, this setter regenerates the
                // appearance even when the color is unchanged.
                if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                {
                    throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
                }

                double[] colorComponents = value.Components;
                AnnotationDictionary[PdfNames.C] = new PdfCosArray(colorComponents);
            }
            else
            {
                AnnotationDictionary[PdfNames.C] = null;
            }

            GenerateAppearance();
        }
    }

    public double BorderWidth
    {
        get
        {
            // Falls back to 1 when /BS is absent or has no /W, so an annotation without a border
            // style still gets a one-unit stroke.
            double result = 1.0;
            if (AnnotationDictionary[PdfNames.BS] is PdfCosDictionary pdfCosDictionary)
            {
                result = pdfCosDictionary.GetKeyValueAsNumber("/W", 1.0);
            }

            return result;
        }
        set
        {
            // Zero is accepted and makes GenerateAppearance skip both the line width and the
            // stroke.
            if (value < 0.0)
            {
                throw new ArgumentOutOfRangeException("BorderWidth");
            }

            if (value != BorderWidth)
            {
                // When /BS is missing, it is created and attached before /W is written into it.
                if (!(AnnotationDictionary[PdfNames.BS] is PdfCosDictionary pdfCosDictionary))
                {
                    pdfCosDictionary = new PdfCosDictionary();
                    AnnotationDictionary[PdfNames.BS] = pdfCosDictionary;
                    pdfCosDictionary[PdfNames.S] = PdfNames.S;
                }

                pdfCosDictionary[PdfNames.W] = new PdfCosNumber(value);
                GenerateAppearance();
            }
        }
    }

    public PdfFormXObject OverlayAppearance
    {
        get
        {
            return overlayAppearance;
        }
        set
        {
            // Replacing the overlay does not rebuild /AP here. The new overlay shows only after
            // the next call to GenerateAppearance.
            overlayAppearance = value;
            if (overlayAppearance != null)
            {
                AnnotationDictionary[PdfNames.RO] = overlayAppearance.ContentStreamContainer;
            }
            else
            {
                AnnotationDictionary[PdfNames.RO] = null;
            }
        }
    }

    /// <summary>
    /// Every rectangle change rebuilds /AP, so the BBox and the inset border always match the
    /// current size.
    /// </summary>
    internal override PdfStandardRectangle Rectangle
    {
        get
        {
            return base.Rectangle;
        }
        set
        {
            base.Rectangle = value;
            GenerateAppearance();
        }
    }

    internal override void GenerateAppearance()
    {
        PdfCosStream pdfCosStream = new PdfCosStream();
        pdfCosStream[PdfNames.Type] = PdfNames.XObject;
        pdfCosStream[PdfNames.Subtype] = PdfNames.Form;
        pdfCosStream[PdfNames.FormType] = new PdfCosNumber(1.0);
        PdfCosArray pdfCosArray = new PdfCosArray();
        pdfCosArray.Add(PdfNames.PDF);
        PdfCosDictionary pdfCosDictionary = new PdfCosDictionary();
        pdfCosDictionary[PdfNames.ProcSet] = pdfCosArray;
        string str = "";
        // An ExtGState named /Opacity, with CA and ca set to the same value, is added only for
        // opacity in [0, 1). At 1.0 or outside that range the stream gets no gs operator and no
        // ExtGState resource.
        if (Opacity < 1.0 && Opacity >= 0.0)
        {
            PdfCosDictionaryContainer pdfCosDictionaryContainer = new PdfCosDictionaryContainer();
            pdfCosDictionaryContainer[PdfNames.Type] = PdfNames.ExtGState;
            pdfCosDictionaryContainer[PdfNames.CA] = new PdfCosNumber(Opacity);
            pdfCosDictionaryContainer[PdfNames.ca] = new PdfCosNumber(Opacity);
            PdfCosDictionary pdfCosDictionary2 = new PdfCosDictionary();
            pdfCosDictionary2["/Opacity"] = pdfCosDictionaryContainer;
            pdfCosDictionary[PdfNames.ExtGState] = pdfCosDictionary2;
            str = "/Opacity gs\r\n";
        }

        pdfCosStream[PdfNames.Resources] = pdfCosDictionary;
        PdfStandardRectangle rectangle = Rectangle;
        double num = rectangle.Width;
        double num2 = rectangle.Height;
        int rotation = Rotation;
        // Only these four rotation values swap the box sides; for example, a 100 by 40 rectangle
        // at rotation 90 gives BBox [0 0 40 100]. The /Matrix comes from GetRotationMatrix for
        // that same box and rotation.
        if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
        {
            num = rectangle.Height;
            num2 = rectangle.Width;
        }

        double[] array = new double[4] { 0.0, 0.0, num, num2 };
        pdfCosStream[PdfNames.BBox] = new PdfCosArray(array);
        double[] array2 = PdfContentStreamWriter.GetRotationMatrix(array, rotation);
        pdfCosStream[PdfNames.Matrix] = new PdfCosArray(array2);
        pdfCosStream.InternalStream = new PdfBlockStream();
        ContentStreamWriter.WriteString(pdfCosStream.InternalStream, str);
        double num3 = BorderWidth;
        // Indexes into the painting operators: 0 writes none, 1 fills, 2 strokes, 3 fills and
        // strokes. Here only 0 or 2 is chosen, so the border is stroked only when there is both a
        // border color and a positive width.
        string[] array3 = new string[4] { "", "f", "S", "B" };
        int num4 = 0;
        if (BorderColor != null && num3 > 0.0)
        {
            // GetComponents fills the inherited doubleBuffer and returns how many entries it
            // wrote, which WriteColor then reads.
            int count = BorderColor.GetComponents(doubleBuffer, 0);
            ContentStreamWriter.WriteColor(pdfCosStream.InternalStream, doubleBuffer, 0, count, true);
            num4 = 2;
        }

        if (num3 > 0.0)
        {
            ContentStreamWriter.WriteNumbers(pdfCosStream.InternalStream, num3);
            ContentStreamWriter.WriteString(pdfCosStream.InternalStream, "w\n");
        }

        // The rectangle is inset by half the line width so the stroke stays inside the BBox. For
        // example, width 2 on a 100 by 40 box gives 1 1 98 38 re.
        ContentStreamWriter.WriteNumbers(pdfCosStream.InternalStream, num3 / 2.0, num3 / 2.0, num - num3, num2 - num3);
        ContentStreamWriter.WriteString(pdfCosStream.InternalStream, "re\n");
        ContentStreamWriter.WriteString(pdfCosStream.InternalStream, array3[num4] + "\n");
        // The encoded stream replaces the raw one, and /Filter must name the same encoding for
        // readers to decode it.
        pdfCosStream.InternalStream = StreamFilters.EncodeFlate(pdfCosStream.InternalStream);
        pdfCosStream[PdfNames.Filter] = PdfNames.FlateDecode;
        PdfCosDictionary pdfCosDictionary3 = new PdfCosDictionary();
        pdfCosDictionary3[PdfNames.N] = pdfCosStream;
        // The same overlay stream object serves as both the rollover (R) and down (D) appearance.
        PdfCosStream pdfCosStream2 = CreateOverlayStream();
        pdfCosDictionary3[PdfNames.R] = pdfCosStream2;
        pdfCosDictionary3[PdfNames.D] = pdfCosStream2;
        // Assigning a new dictionary discards any earlier appearance, including one loaded from
        // the file.
        AnnotationDictionary[PdfNames.AP] = pdfCosDictionary3;
    }

    /// <summary>
    /// Builds the overlay form with the same BBox, rotation swap and matrix as the normal
    /// appearance, but it has no border and no ExtGState, so opacity does not affect it.
    /// </summary>
    internal PdfCosStream CreateOverlayStream()
    {
        PdfCosStream pdfCosStream = new PdfCosStream();
        pdfCosStream[PdfNames.Type] = PdfNames.XObject;
        pdfCosStream[PdfNames.Subtype] = PdfNames.Form;
        pdfCosStream[PdfNames.FormType] = new PdfCosNumber(1.0);
        PdfCosArray pdfCosArray = new PdfCosArray();
        pdfCosArray.Add(PdfNames.PDF);
        PdfCosDictionary pdfCosDictionary = new PdfCosDictionary();
        pdfCosDictionary[PdfNames.ProcSet] = pdfCosArray;
        pdfCosStream[PdfNames.Resources] = pdfCosDictionary;
        PdfStandardRectangle rectangle = Rectangle;
        double num = rectangle.Width;
        double num2 = rectangle.Height;
        int rotation = Rotation;
        if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
        {
            num = rectangle.Height;
            num2 = rectangle.Width;
        }

        double[] array = new double[4] { 0.0, 0.0, num, num2 };
        pdfCosStream[PdfNames.BBox] = new PdfCosArray(array);
        double[] array2 = PdfContentStreamWriter.GetRotationMatrix(array, rotation);
        pdfCosStream[PdfNames.Matrix] = new PdfCosArray(array2);
        pdfCosStream.InternalStream = new PdfBlockStream();
        // The overlay form is registered in this stream's resources as /OverlayAppearance and
        // scaled with cm so it fills the box. For example, a 200 by 100 form in a 100 by 40 box
        // gives 0.5 0 0 0.4 0 0 cm.
        if (overlayAppearance != null)
        {
            PdfCosDictionary pdfCosDictionary2 = new PdfCosDictionary();
            pdfCosDictionary[PdfNames.XObject] = pdfCosDictionary2;
            pdfCosDictionary2["/OverlayAppearance"] = overlayAppearance.ContentStreamContainer;
            ContentStreamWriter.WriteNumbers(pdfCosStream.InternalStream, num / overlayAppearance.Width, 0.0, 0.0, num2 / overlayAppearance.Height, 0.0, 0.0);
            ContentStreamWriter.WriteString(pdfCosStream.InternalStream, " cm\n/OverlayAppearance Do");
        }
        else
        {
            // With zero width the rectangle covers the whole box. The operator index moves from 0
            // to 1 (fill) only when an interior color exists; otherwise the path is written with
            // no painting operator.
            double num3 = 0.0;
            string[] array3 = new string[4] { "", "f", "S", "B" };
            int num4 = 0;
            if (OverlayInteriorColor != null)
            {
                int count = OverlayInteriorColor.GetComponents(doubleBuffer, 0);
                ContentStreamWriter.WriteColor(pdfCosStream.InternalStream, doubleBuffer, 0, count, false);
                num4++;
            }

            ContentStreamWriter.WriteNumbers(pdfCosStream.InternalStream, num3 / 2.0, num3 / 2.0, num - num3, num2 - num3);
            ContentStreamWriter.WriteString(pdfCosStream.InternalStream, "re\n");
            ContentStreamWriter.WriteString(pdfCosStream.InternalStream, array3[num4] + "\n");
        }

        pdfCosStream.InternalStream = StreamFilters.EncodeFlate(pdfCosStream.InternalStream);
        pdfCosStream[PdfNames.Filter] = PdfNames.FlateDecode;
        return pdfCosStream;
    }
}
