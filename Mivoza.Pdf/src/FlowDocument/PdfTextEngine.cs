using System.Collections.Generic;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Measures text wrapped to a width, one font size per line, as table string cells lay it out.
    /// </summary>
    internal static class PdfTextEngine
    {
        internal static double GetStringHeight(string text, PdfFont font, double width)
        {
            return Wrap(text, font, width).Count * font.Size;
        }

        /// <summary>
        /// The leading part of the text whose wrapped lines fit in the height; empty when not even
        /// one line fits.
        /// </summary>
        internal static string GetStringInBox(string text, PdfFont font, double width, double height)
        {
            List<string> lines = Wrap(text, font, width);
            int fitting = (int)(height / font.Size);
            if (fitting >= lines.Count)
            {
                return text;
            }
            int length = 0;
            for (int i = 0; i < fitting; i++)
            {
                length += lines[i].Length;
            }
            return text.Substring(0, length);
        }

        private static List<string> Wrap(string text, PdfFont font, double width)
        {
            PdfStringLayoutOptions layout = new PdfStringLayoutOptions();
            layout.Width = width;
            return PdfStringTools.SplitText(text, font, layout);
        }
    }
}
