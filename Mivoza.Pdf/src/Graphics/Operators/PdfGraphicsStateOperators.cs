using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Graphics.Operators
{
    /// <summary>
    /// Every operator in this file writes its operands first and then calls base.Write for the
    /// keyword; swapping that order breaks the content stream. Parameterless constructors leave
    /// numeric operands at zero and names null.
    /// </summary>
    public class PdfSetLineWidthOperator : PdfContentStreamOperator
    {
        public PdfSetLineWidthOperator() : base(PdfContentStreamOperatorType.SetLineWidth)
        {
        }

        public PdfSetLineWidthOperator(double lineWidth)
            : base(PdfContentStreamOperatorType.SetLineWidth)
        {
            m_LineWidth = lineWidth;
        }

        public double LineWidth
        {
            get { return m_LineWidth; }
            set { m_LineWidth = value; }
        }

        /// <summary>
        /// The width is written unchecked. In PDF a width of 0 means the thinnest line the device
        /// can render.
        /// </summary>
        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, m_LineWidth);
            base.Write(stream);
        }

        double m_LineWidth;
    }

    public class PdfSetMiterLimitOperator : PdfContentStreamOperator
    {
        public PdfSetMiterLimitOperator() : base(PdfContentStreamOperatorType.SetMiterLimit)
        {
        }

        public PdfSetMiterLimitOperator(double miterLimit)
            : base(PdfContentStreamOperatorType.SetMiterLimit)
        {
            m_MiterLimit = miterLimit;
        }

        public double MiterLimit
        {
            get { return m_MiterLimit; }
            set { m_MiterLimit = value; }
        }

        /// <summary>
        /// The limit is written unchecked; PDF applies it only to mitered line joins.
        /// </summary>
        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, m_MiterLimit);
            base.Write(stream);
        }

        double m_MiterLimit;
    }

    /// <summary>
    /// Leading is the baseline-to-baseline distance that later next-line text operators move by.
    /// </summary>
    public class PdfSetTextLeadingOperator : PdfContentStreamOperator
    {
        public PdfSetTextLeadingOperator() : base(PdfContentStreamOperatorType.SetTextLeading)
        {
        }

        public PdfSetTextLeadingOperator(double textLeading)
            : base(PdfContentStreamOperatorType.SetTextLeading)
        {
            m_TextLeading = textLeading;
        }

        public double TextLeading
        {
            get { return m_TextLeading; }
            set { m_TextLeading = value; }
        }

        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, m_TextLeading);
            base.Write(stream);
        }

        double m_TextLeading;
    }

    /// <summary>
    /// A positive rise moves the baseline up and a negative rise moves it down, in unscaled text
    /// space units.
    /// </summary>
    public class PdfSetTextRiseOperator : PdfContentStreamOperator
    {
        public PdfSetTextRiseOperator() : base(PdfContentStreamOperatorType.SetTextRise)
        {
        }

        public PdfSetTextRiseOperator(double textRise)
            : base(PdfContentStreamOperatorType.SetTextRise)
        {
            m_TextRise = textRise;
        }

        public double TextRise
        {
            get { return m_TextRise; }
            set { m_TextRise = value; }
        }

        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, m_TextRise);
            base.Write(stream);
        }

        double m_TextRise;
    }

    /// <summary>
    /// PDF applies word spacing only to the single-byte character code 32.
    /// </summary>
    public class PdfSetWordSpacingOperator : PdfContentStreamOperator
    {
        public PdfSetWordSpacingOperator() : base(PdfContentStreamOperatorType.SetWordSpacing)
        {
        }

        public PdfSetWordSpacingOperator(double wordSpacing)
            : base(PdfContentStreamOperatorType.SetWordSpacing)
        {
            m_WordSpacing = wordSpacing;
        }

        public double WordSpacing
        {
            get { return m_WordSpacing; }
            set { m_WordSpacing = value; }
        }

        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, m_WordSpacing);
            base.Write(stream);
        }

        double m_WordSpacing;
    }

    /// <summary>
    /// The operand is a percentage: 100 is normal width and 50 halves glyph widths.
    /// </summary>
    public class PdfSetTextHorizontalScalingOperator : PdfContentStreamOperator
    {
        public PdfSetTextHorizontalScalingOperator() : base(PdfContentStreamOperatorType.SetTextHorizontalScaling)
        {
        }

        public PdfSetTextHorizontalScalingOperator(double textHorizontalScaling)
            : base(PdfContentStreamOperatorType.SetTextHorizontalScaling)
        {
            m_TextHorizontalScaling = textHorizontalScaling;
        }

        public double TextHorizontalScaling
        {
            get { return m_TextHorizontalScaling; }
            set { m_TextHorizontalScaling = value; }
        }

        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, m_TextHorizontalScaling);
            base.Write(stream);
        }

        double m_TextHorizontalScaling;
    }

    public class PdfSetLineCapOperator : PdfContentStreamOperator
    {
        public PdfSetLineCapOperator() : base(PdfContentStreamOperatorType.SetLineCap)
        {
        }

        public PdfSetLineCapOperator(PdfLineCap lineCap)
            : base(PdfContentStreamOperatorType.SetLineCap)
        {
            m_LineCap = lineCap;
        }

        public PdfLineCap LineCap
        {
            get { return m_LineCap; }
            set { m_LineCap = value; }
        }

        /// <summary>
        /// The enum is written as its numeric value, so the PdfLineCap values must stay equal to
        /// the PDF line cap codes.
        /// </summary>
        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, (double)m_LineCap);
            base.Write(stream);
        }

        PdfLineCap m_LineCap;
    }

    public class PdfSetLineJoinOperator : PdfContentStreamOperator
    {
        public PdfSetLineJoinOperator() : base(PdfContentStreamOperatorType.SetLineJoin)
        {
        }

        public PdfSetLineJoinOperator(PdfLineJoin lineJoin)
            : base(PdfContentStreamOperatorType.SetLineJoin)
        {
            m_LineJoin = lineJoin;
        }

        public PdfLineJoin LineJoin
        {
            get { return m_LineJoin; }
            set { m_LineJoin = value; }
        }

        /// <summary>
        /// As with line caps, the PdfLineJoin numeric values are what reach the stream and must
        /// match the PDF join codes.
        /// </summary>
        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, (double)m_LineJoin);
            base.Write(stream);
        }

        PdfLineJoin m_LineJoin;
    }

    public class PdfSetTextRenderingOperator : PdfContentStreamOperator
    {
        public PdfSetTextRenderingOperator() : base(PdfContentStreamOperatorType.SetTextRendering)
        {
        }

        public PdfSetTextRenderingOperator(int textRenderingMode)
            : base(PdfContentStreamOperatorType.SetTextRendering)
        {
            m_TextRenderingMode = textRenderingMode;
        }

        public int TextRenderingMode
        {
            get { return m_TextRenderingMode; }
            set { m_TextRenderingMode = value; }
        }

        /// <summary>
        /// The mode is written as given, with no range check. PDF defines modes 0 to 7; for
        /// example, 3 draws invisible text.
        /// </summary>
        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, (double)m_TextRenderingMode);
            base.Write(stream);
        }

        int m_TextRenderingMode;
    }

    public class PdfSetGrayFillOperator : PdfContentStreamOperator
    {
        public PdfSetGrayFillOperator() : base(PdfContentStreamOperatorType.SetGrayFill)
        {
        }

        public PdfSetGrayFillOperator(double g)
            : base(PdfContentStreamOperatorType.SetGrayFill)
        {
            m_G = g;
        }

        public double G
        {
            get { return m_G; }
            set { m_G = value; }
        }

        /// <summary>
        /// PDF gray runs from 0 (black) to 1 (white). Values outside that range are written without
        /// clamping.
        /// </summary>
        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, m_G);
            base.Write(stream);
        }

        double m_G;
    }

    public class PdfSetGrayStrokeOperator : PdfContentStreamOperator
    {
        public PdfSetGrayStrokeOperator() : base(PdfContentStreamOperatorType.SetGrayStroke)
        {
        }

        public PdfSetGrayStrokeOperator(double g)
            : base(PdfContentStreamOperatorType.SetGrayStroke)
        {
            m_G = g;
        }

        public double G
        {
            get { return m_G; }
            set { m_G = value; }
        }

        /// <summary>
        /// This writes the same single gray operand as the fill variant, but the keyword sets the
        /// stroking color.
        /// </summary>
        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, m_G);
            base.Write(stream);
        }

        double m_G;
    }

    public class PdfSetRgbFillOperator : PdfContentStreamOperator
    {
        public PdfSetRgbFillOperator() : base(PdfContentStreamOperatorType.SetRgbFill)
        {
        }

        public PdfSetRgbFillOperator(double r, double g, double b)
            : base(PdfContentStreamOperatorType.SetRgbFill)
        {
            m_R = r;
            m_G = g;
            m_B = b;
        }

        public double R
        {
            get { return m_R; }
            set { m_R = value; }
        }

        public double G
        {
            get { return m_G; }
            set { m_G = value; }
        }

        public double B
        {
            get { return m_B; }
            set { m_B = value; }
        }

        /// <summary>
        /// The components lie in 0..1 and are written in r g b order; for example, 1 0 0 is pure
        /// red.
        /// </summary>
        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, m_R, m_G, m_B);
            base.Write(stream);
        }

        double m_R;
        double m_G;
        double m_B;
    }

    public class PdfSetRgbStrokeOperator : PdfContentStreamOperator
    {
        public PdfSetRgbStrokeOperator() : base(PdfContentStreamOperatorType.SetRgbStroke)
        {
        }

        public PdfSetRgbStrokeOperator(double r, double g, double b)
            : base(PdfContentStreamOperatorType.SetRgbStroke)
        {
            m_R = r;
            m_G = g;
            m_B = b;
        }

        public double R
        {
            get { return m_R; }
            set { m_R = value; }
        }

        public double G
        {
            get { return m_G; }
            set { m_G = value; }
        }

        public double B
        {
            get { return m_B; }
            set { m_B = value; }
        }

        internal override void Write(Stream stream)
        {
            // The operands are written as for the fill variant; only the keyword differs.
            ContentStreamWriter.WriteNumbers(stream, m_R, m_G, m_B);
            base.Write(stream);
        }

        double m_R;
        double m_G;
        double m_B;
    }

    public class PdfSetTextMatrixOperator : PdfContentStreamOperator
    {
        public PdfSetTextMatrixOperator() : base(PdfContentStreamOperatorType.SetTextMatrix)
        {
        }

        /// <summary>
        /// This sets the text matrix and the line matrix outright rather than concatenating. For
        /// example, 1 0 0 1 72 720 starts text at (72, 720).
        /// </summary>
        public PdfSetTextMatrixOperator(double a, double b, double c, double d, double e, double f)
            : base(PdfContentStreamOperatorType.SetTextMatrix)
        {
            m_A = a;
            m_B = b;
            m_C = c;
            m_D = d;
            m_E = e;
            m_F = f;
        }

        public double A
        {
            get { return m_A; }
            set { m_A = value; }
        }

        public double B
        {
            get { return m_B; }
            set { m_B = value; }
        }

        public double C
        {
            get { return m_C; }
            set { m_C = value; }
        }

        public double D
        {
            get { return m_D; }
            set { m_D = value; }
        }

        public double E
        {
            get { return m_E; }
            set { m_E = value; }
        }

        public double F
        {
            get { return m_F; }
            set { m_F = value; }
        }

        internal override void Write(Stream stream)
        {
            // After the parameterless constructor this writes six zeros, a matrix that collapses
            // text to a point.
            ContentStreamWriter.WriteNumbers(stream, m_A, m_B, m_C, m_D, m_E, m_F);
            base.Write(stream);
        }

        double m_A;
        double m_B;
        double m_C;
        double m_D;
        double m_E;
        double m_F;
    }

    /// <summary>
    /// This is valid only as the first operator of a Type 3 glyph description. It declares the
    /// glyph width and leaves color choice to the glyph.
    /// </summary>
    public class PdfSetType3GlyphWidthOperator : PdfContentStreamOperator
    {
        public PdfSetType3GlyphWidthOperator() : base(PdfContentStreamOperatorType.SetType3GlyphWidth)
        {
        }

        public PdfSetType3GlyphWidthOperator(double wX, double wY)
            : base(PdfContentStreamOperatorType.SetType3GlyphWidth)
        {
            m_WX = wX;
            m_WY = wY;
        }

        public double WX
        {
            get { return m_WX; }
            set { m_WX = value; }
        }

        public double WY
        {
            get { return m_WY; }
            set { m_WY = value; }
        }

        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteNumbers(stream, m_WX, m_WY);
            base.Write(stream);
        }

        double m_WX;
        double m_WY;
    }

    /// <summary>
    /// This is the first operator of a Type 3 glyph description whose color is set outside it.
    /// (LLX, LLY) and (URX, URY) bound the glyph.
    /// </summary>
    public class PdfSetType3GlyphWidthAndBoundingBoxOperator : PdfContentStreamOperator
    {
        public PdfSetType3GlyphWidthAndBoundingBoxOperator() : base(PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox)
        {
        }

        public PdfSetType3GlyphWidthAndBoundingBoxOperator(double wX, double wY, double lLX, double lLY, double uRX, double uRY)
            : base(PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox)
        {
            m_WX = wX;
            m_WY = wY;
            m_LLX = lLX;
            m_LLY = lLY;
            m_URX = uRX;
            m_URY = uRY;
        }

        public double WX
        {
            get { return m_WX; }
            set { m_WX = value; }
        }

        public double WY
        {
            get { return m_WY; }
            set { m_WY = value; }
        }

        public double LLX
        {
            get { return m_LLX; }
            set { m_LLX = value; }
        }

        public double LLY
        {
            get { return m_LLY; }
            set { m_LLY = value; }
        }

        public double URX
        {
            get { return m_URX; }
            set { m_URX = value; }
        }

        public double URY
        {
            get { return m_URY; }
            set { m_URY = value; }
        }

        internal override void Write(Stream stream)
        {
            // Order matters: the width pair comes first, then the lower-left corner, then the
            // upper-right corner.
            ContentStreamWriter.WriteNumbers(stream, m_WX, m_WY, m_LLX, m_LLY, m_URX, m_URY);
            base.Write(stream);
        }

        double m_WX;
        double m_WY;
        double m_LLX;
        double m_LLY;
        double m_URX;
        double m_URY;
    }

    public class PdfSetGraphicsStateOperator : PdfContentStreamOperator
    {
        public PdfSetGraphicsStateOperator() : base(PdfContentStreamOperatorType.SetGraphicsState)
        {
        }

        /// <summary>
        /// The name selects an entry in the resource ExtGState dictionary.
        /// </summary>
        public PdfSetGraphicsStateOperator(PdfCosName graphicsStateID)
            : base(PdfContentStreamOperatorType.SetGraphicsState)
        {
            m_GraphicsStateID = graphicsStateID;
        }

        public PdfCosName GraphicsStateID
        {
            get { return m_GraphicsStateID; }
            set { m_GraphicsStateID = value; }
        }

        internal override void Write(Stream stream)
        {
            // With a null name only the keyword is written.
            OperatorOperands.WriteName(stream, m_GraphicsStateID);
            base.Write(stream);
        }

        PdfCosName m_GraphicsStateID;
    }

    public class PdfSetRenderingIntentOperator : PdfContentStreamOperator
    {
        public PdfSetRenderingIntentOperator() : base(PdfContentStreamOperatorType.SetRenderingIntent)
        {
        }

        /// <summary>
        /// PDF defines AbsoluteColorimetric, RelativeColorimetric, Saturation and Perceptual as
        /// intent names.
        /// </summary>
        public PdfSetRenderingIntentOperator(PdfCosName renderingIntent)
            : base(PdfContentStreamOperatorType.SetRenderingIntent)
        {
            m_RenderingIntent = renderingIntent;
        }

        public PdfCosName RenderingIntent
        {
            get { return m_RenderingIntent; }
            set { m_RenderingIntent = value; }
        }

        internal override void Write(Stream stream)
        {
            OperatorOperands.WriteName(stream, m_RenderingIntent);
            base.Write(stream);
        }

        PdfCosName m_RenderingIntent;
    }

    public class PdfSetShadingOperator : PdfContentStreamOperator
    {
        public PdfSetShadingOperator() : base(PdfContentStreamOperatorType.SetShading)
        {
        }

        public PdfSetShadingOperator(PdfCosName shadingID, PdfCosDictionaryContainer shading)
            : base(PdfContentStreamOperatorType.SetShading)
        {
            m_ShadingID = shadingID;
            m_Shading = shading;
        }

        public PdfCosName ShadingID
        {
            get { return m_ShadingID; }
            set { m_ShadingID = value; }
        }

        public PdfCosDictionaryContainer Shading
        {
            get { return m_Shading; }
            set { m_Shading = value; }
        }

        /// <summary>
        /// Only the name is written. The Shading dictionary is carried for callers and never
        /// reaches the stream.
        /// </summary>
        internal override void Write(Stream stream)
        {
            OperatorOperands.WriteName(stream, m_ShadingID);
            base.Write(stream);
        }

        PdfCosName m_ShadingID;
        PdfCosDictionaryContainer m_Shading;
    }

    public class PdfSetLineDashPatternOperator : PdfContentStreamOperator
    {
        public PdfSetLineDashPatternOperator() : base(PdfContentStreamOperatorType.SetLineDashPattern)
        {
        }

        public PdfSetLineDashPatternOperator(double[] dashPattern, double dashPhase)
            : base(PdfContentStreamOperatorType.SetLineDashPattern)
        {
            m_DashPattern = dashPattern;
            m_DashPhase = dashPhase;
        }

        public double[] DashPattern
        {
            get { return m_DashPattern; }
            set { m_DashPattern = value; }
        }

        public double DashPhase
        {
            get { return m_DashPhase; }
            set { m_DashPhase = value; }
        }

        /// <summary>
        /// A null pattern is written as an empty array, which PDF treats as a solid line. For
        /// example, [3 2] with phase 0 draws 3 units on and 2 off; phase 1 starts 1 unit into the
        /// first dash.
        /// </summary>
        internal override void Write(Stream stream)
        {
            ContentStreamWriter.WriteString(stream, "[");
            if (m_DashPattern != null)
            {
                ContentStreamWriter.WriteNumbers(stream, m_DashPattern);
            }
            ContentStreamWriter.WriteString(stream, "] ");
            ContentStreamWriter.WriteNumbers(stream, m_DashPhase);
            base.Write(stream);
        }

        double[] m_DashPattern;
        double m_DashPhase;
    }

    public class PdfSetTextFontAndSizeOperator : PdfContentStreamOperator
    {
        public PdfSetTextFontAndSizeOperator() : base(PdfContentStreamOperatorType.SetTextFontAndSize)
        {
        }

        public PdfSetTextFontAndSizeOperator(PdfCosName fontID, double fontSize, PdfFont font)
            : base(PdfContentStreamOperatorType.SetTextFontAndSize)
        {
            m_FontID = fontID;
            m_FontSize = fontSize;
            m_Font = font;
        }

        public PdfCosName FontID
        {
            get { return m_FontID; }
            set { m_FontID = value; }
        }

        public double FontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public PdfFont Font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        /// <summary>
        /// Font itself is never written. Only the resource name and the size reach the stream, and
        /// the reader resolves the name against the page's font resources.
        /// </summary>
        internal override void Write(Stream stream)
        {
            OperatorOperands.WriteName(stream, m_FontID);
            ContentStreamWriter.WriteNumbers(stream, m_FontSize);
            base.Write(stream);
        }

        PdfCosName m_FontID;
        double m_FontSize;
        PdfFont m_Font;
    }

    public class PdfShowText2Operator : PdfContentStreamOperator
    {
        public PdfShowText2Operator() : base(PdfContentStreamOperatorType.ShowText2)
        {
        }

        public PdfShowText2Operator(PdfCosArray textArray)
            : base(PdfContentStreamOperatorType.ShowText2)
        {
            m_TextArray = textArray;
        }

        public PdfCosArray TextArray
        {
            get { return m_TextArray; }
            set { m_TextArray = value; }
        }

        /// <summary>
        /// Strings in the array are shown. Numbers shift the next glyph by thousandths of text
        /// space: at size 12 and 100% scaling, -250 moves it 3 units right.
        /// </summary>
        internal override void Write(Stream stream)
        {
            OperatorOperands.WriteArray(stream, m_TextArray);
            base.Write(stream);
        }

        PdfCosArray m_TextArray;
    }

    /// <summary>
    /// Writing of name and array operands shared by the operators above.
    /// </summary>
    internal static class OperatorOperands
    {
        /// <summary>
        /// A null name writes nothing; otherwise the trailing space separates the name from the
        /// next token.
        /// </summary>
        internal static void WriteName(Stream stream, PdfCosName name)
        {
            if (name != null)
            {
                ContentStreamWriter.WriteString(stream, name.Value);
                stream.WriteByte(PdfSpecialChars.Space);
            }
        }

        /// <summary>
        /// A null or empty array is written as an empty pair of brackets.
        /// </summary>
        internal static void WriteArray(Stream stream, PdfCosArray array)
        {
            ContentStreamWriter.WriteString(stream, "[");
            for (int i = 0; array != null && i < array.Length; i++)
            {
                // Elements that are neither strings nor numbers are skipped without error.
                PdfCosString text = array[i] as PdfCosString;
                PdfCosNumber number = array[i] as PdfCosNumber;
                if (text != null)
                {
                    // Stored bytes take precedence; only a string without them is encoded from its
                    // text value.
                    text.WriteLiteral(stream, text.BinaryValue != null ? text.BinaryValue : PdfStringConverter.EncodeText(text.Value));
                }
                else if (number != null)
                {
                    ContentStreamWriter.WriteNumbers(stream, number.Value);
                }
            }
            // The trailing space separates the closing bracket from the keyword written next.
            ContentStreamWriter.WriteString(stream, "] ");
        }
    }
}
