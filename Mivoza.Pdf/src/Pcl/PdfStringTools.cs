/*
 * Prepares strings for placement on a page. Text is broken into width-fitting lines by asking the
 * font how many characters fit. Those lines are then trimmed to the ones that fit the layout
 * height for top, middle or bottom alignment, and the offset of the first baseline is computed
 * along the way. A single line's origin can be shifted for its anchor and rotated, and script
 * detection and render-mode choice return small integer codes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Text layout helper methods.
    /// </summary>
    internal class PdfStringTools
    {
        #region Constructors

        public PdfStringTools()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns 0 when every character is at most 255, including for an empty string, and 1 once
        /// any higher character appears. It returns 2 on a Hangul character, 3 on a CJK ideograph
        /// in 0x3400–0x9FFF and 4 on Hiragana or Katakana. Hangul and kana end the scan at once,
        /// but an ideograph does not, so two ideographs stay 3 while a later kana turns the result
        /// into 4.
        /// </summary>
        internal static int DetectScript(string text)
        {
            int result = 0;

            for (int i = 0; i < text.Length; i++)
            {
                // The result == 0 test keeps 1 from overwriting a code already set.
                if (text[i] > 255 && result == 0)
                {
                    result = 1;
                }

                if (
                    text[i] >= 0x1100 && text[i] <= 0x11ff
                    || text[i] >= 0x3130 && text[i] <= 0x318f
                    || text[i] >= 0xac00 && text[i] <= 0xd7a3
                    )
                {
                    result = 2;
                    break;
                }

                if (text[i] >= 0x3400 && text[i] <= 0x9fff)
                {
                    result = 3;
                }

                if (text[i] >= 0x3040 && text[i] <= 0x30ff)
                {
                    result = 4;
                    break;
                }
            }

            return result;
        }

        internal static int GetTextRenderMode(PdfPen pen, PdfBrush brush)
        {
            // Values follow the PDF Tr operator: 0 fill, 1 stroke, 2 fill and stroke, 3 invisible.
            // A pen or brush counts only when it has a color, so with neither the text is
            // invisible.
            int result = 3;

            if (pen != null && pen.Color != null
                && brush != null && brush.Color != null)
            {
                result = 2;
            }
            else if (pen != null && pen.Color != null)
            {
                result = 1;
            }
            else if (brush != null && brush.Color != null)
            {
                result = 0;
            }

            return result;
        }

        internal static void AlignText(string text, PdfFont font, PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign
                                                                 , ref double x, ref double y, double angle)
        {
            // Measures the string with the font and passes the width to the width-based overload.
            double numActual = font.GetTextWidth(text);

            AlignText(numActual, font, horizontalAlign, verticalAlign, ref x, ref y, angle);
        }

        /// <summary>
        /// Shifts the origin so the text is anchored as requested. Top moves the point down by the
        /// full ScaledAscent and Middle by half of it, and Center moves it left by half the width,
        /// before the shift is rotated by the angle.
        /// </summary>
        internal static void AlignText(double textWidth, PdfFont font, PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign
                                                                 , ref double x, ref double y, double angle)
        {
            double deltaX = 0;
            double deltaY = 0;

            // Process vertical offset.
            if (verticalAlign == PdfStringVerticalAlign.Top)
            {
                deltaY = font.ScaledAscent;
            }

            if (verticalAlign == PdfStringVerticalAlign.Middle)
            {
                deltaY = font.ScaledAscent / 2.0;
            }

            if (verticalAlign == PdfStringVerticalAlign.Bottom)
            {
                deltaY = 0;
            }

            // Process horizontal offset.
            if (horizontalAlign == PdfStringHorizontalAlign.Left)
            {
                deltaX = 0;
            }
            else if (horizontalAlign == PdfStringHorizontalAlign.Center)
            {
                deltaX = textWidth / 2.0;
            }
            else if (horizontalAlign == PdfStringHorizontalAlign.Right)
            {
                deltaX = textWidth;
            }

            OffsetPoint(ref x, ref y, deltaX, deltaY, angle);
        }

        /// <summary>
        /// Subtracts deltaX from x and adds deltaY to y. It then hands the original and moved
        /// points, with the angle, to PdfContentStreamWriter.RotatePoint, whose outputs replace x
        /// and y.
        /// </summary>
        internal static void OffsetPoint(ref double x, ref double y, double deltaX, double deltaY, double angle)
        {
            double offsetX = x - deltaX;
            double offsetY = y + deltaY;

            PdfContentStreamWriter.RotatePoint(x, y, offsetX, offsetY, angle, out x, out y);
        }

        /// <summary>
        /// Tabs become four spaces, and the font then reports how many leading characters fit the
        /// layout width plus a 0.01 tolerance. That many characters are cut off as a line and the
        /// rest goes round the loop again. A fit of 0 ends the loop and drops any remaining text,
        /// and a negative count is used as its absolute value.
        /// </summary>
        internal static List<string> SplitText(string text, PdfFont font, PdfStringLayoutOptions layout)
        {
            List<string> list = new List<string>();
            int index = 0;

            double width;

            // Process tabs.
            StringBuilder str = new StringBuilder(text);
            str.Replace("\t", "    ");
            text = str.ToString();

            // Split text into lines that fit the layout width.
            while (true)
            {
                width = layout.Width;
                index = font.GetFittedTextLength(text, width + 0.01f, layout);

                if (index == 0)
                {
                    break;
                }
                else if (index < 0)
                {
                    index = -index;
                }

                string substr = text.Substring(0, index);
                list.Add(substr);

                // If the rest is empty.
                if (index == text.Length)
                {
                    // Stopping once the whole rest was taken avoids a further call on an empty
                    // string.
                    break;
                }

                text = text.Substring(index);

            }

            return list;
        }

        /// <summary>
        /// Arranges the text.
        /// </summary>
        /// <param name="lines">The lines.</param>
        /// <param name="appearance">The appearance options.</param>
        /// <param name="layout">The layout options.</param>
        /// <param name="baselineOffset">The offset to the baseline of the first line.</param>
        /// <returns>Returns text arranged according specified layout options.</returns>
        internal static List<string> ArrangeLines(List<string> lines, PdfStringAppearanceOptions appearance, PdfStringLayoutOptions layout, out double baselineOffset)
        {
            // baselineOffset stays NaN when no branch sets it, for example with Middle alignment
            // and no lines.
            baselineOffset = Double.NaN;
            double lh = appearance.Font.AdjustedSize;
            // A layout height of 0 or less keeps every line, and only the offset is computed.
            bool resizeByLineCount = layout.Height <= 0;
            List<string> result = new List<string>();

            // Lines are constrained at the top of the bounding rectangle.
            if (layout.VerticalAlign == PdfStringVerticalAlign.Top)
            {
                // Calculate vertical offset.
                baselineOffset = appearance.Font.ScaledAscent;

                double resourceDictOutputSize = 0;

                for (int i = 0; i < lines.Count; i++)
                {
                    if (resizeByLineCount == false)
                    {
                        // The line height starts as AdjustedSize and gains LineSpacingAdjustment
                        // only after the second line is added. With size 10, spacing 2 and height
                        // 25, lines one and two use 20, and the third would need 32, which stops
                        // the loop.
                        if (resourceDictOutputSize + lh > layout.Height)
                        {
                            break;
                        }

                        result.Add(lines[i]);

                        resourceDictOutputSize += lh;

                        if (i > 0)
                        {
                            lh = appearance.Font.AdjustedSize + layout.LineSpacingAdjustment;
                        }
                    }
                    else
                    {
                        result.Add(lines[i]);
                    }
                }
            }

            // Lines are constrained in the middle of the bounding rectangle.
            if (layout.VerticalAlign == PdfStringVerticalAlign.Middle)
            {
                // The block height counts one ScaledAscent for the first line plus spaced line
                // heights for the rest, and it is centred in the layout height. A negative start
                // value means the block is taller than the layout.
                double height = appearance.Font.ScaledAscent + ((lines.Count - 1) * (lh + layout.LineSpacingAdjustment));
                // With ascent 8, size 10, spacing 2, height 40 and three lines, the block is
                // 8+2×12 = 32 and the start is 4. The first baseline is 4+8 = 12, and the running
                // total reaches 12, 22, then 34, all within 40.
                double resourceDictOutputSize = (layout.Height - height) / 2;
                double lh2 = lh;

                for (int i = 0; i < lines.Count; i++)
                {
                    if (i == 0)
                    {
                        lh2 = appearance.Font.ScaledAscent;
                    }
                    else
                    {
                        lh2 = lh;
                    }

                    if (resizeByLineCount == false)
                    {
                        // Skip the lines above the bounding rectangle.
                        if (resourceDictOutputSize + lh > appearance.Font.ScaledAscent)
                        {
                            // Calculate vertical offset.
                            if (double.IsNaN(baselineOffset))
                            {
                                // The first kept line sets the baseline to its start plus the
                                // ascent.
                                baselineOffset = resourceDictOutputSize + appearance.Font.ScaledAscent;
                            }

                            // A line is added only while its end stays within the layout height,
                            // and the first overflow ends the loop.
                            if (resourceDictOutputSize + lh2 > layout.Height)
                            {
                                break;
                            }

                            result.Add(lines[i]);
                        }

                        resourceDictOutputSize += lh2;

                        if (i > 0)
                        {
                            lh = appearance.Font.AdjustedSize + layout.LineSpacingAdjustment;
                        }
                    }
                    else
                    {
                        if (double.IsNaN(baselineOffset))
                        {
                            // Without a height limit every line is kept, and the baseline comes
                            // from the centring start even when that start is negative.
                            baselineOffset = resourceDictOutputSize + appearance.Font.ScaledAscent;
                        }

                        result.Add(lines[i]);
                    }
                }
            }

            // Lines are constrained at the bottom of the bounding rectangle.
            if (layout.VerticalAlign == PdfStringVerticalAlign.Bottom)
            {
                // Walks from the last line upward from the bottom edge, inserting at the front so
                // the result keeps the original order.
                double  resourceDictOutputSize = layout.Height;

                for (int i = lines.Count - 1; i >= 0; i--)
                {
                    if (resizeByLineCount == false)
                    {
                        // A line fits while the remaining space exceeds the ascent. With height
                        // 25, ascent 8, size 10, spacing 2 and three lines, the last two fit at 25
                        // and then 15. The first finds 3 − 8 ≤ 0, so the baseline becomes 3 + 12 =
                        // 15.
                        if (resourceDictOutputSize - appearance.Font.ScaledAscent > 0.0)
                        {
                            result.Insert(0, lines[i]);
                            resourceDictOutputSize -= lh;

                            if (i == 0)
                            {
                                baselineOffset = resourceDictOutputSize + lh;
                            }
                        }
                        else
                        {
                            baselineOffset = resourceDictOutputSize + lh;
                            break;
                        }

                        if (i > 0)
                        {
                            lh = appearance.Font.AdjustedSize + layout.LineSpacingAdjustment;
                        }
                    }
                    else
                    {
                        if (i == 0)
                        {
                            // With no height limit, the first line's baseline is the height minus
                            // one AdjustedSize per later line, so height 0 and three lines of size
                            // 10 give −20.
                            baselineOffset = resourceDictOutputSize;
                        }

                        result.Insert(0, lines[i]);
                        resourceDictOutputSize -= lh;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Null or empty text counts 0.
        /// </summary>
        internal static int CountChar(string text, char c)
        {
            int result = 0;

            if (text != null)
            {
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] == c)
                    {
                        result++;
                    }
                }
            }

            return result;
        }
        #endregion Methods
    }
}
