// Stand-in for Microsoft.Reporting.WinForms (ReportViewer): the PDF rendering extension, pages of
// Courier text written as a PDF 1.4 file with a cross-reference table.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Microsoft.Reporting.WinForms
{
    internal static class PdfWriter
    {
        internal static byte[] Write(List<List<string>> pages, PageLayout layout)
        {
            var latin1 = Encoding.GetEncoding(28591);
            var output = new MemoryStream();
            var offsets = new List<long>();
            void Emit(string s) { var b = latin1.GetBytes(s); output.Write(b, 0, b.Length); }
            void Obj(string body) { offsets.Add(output.Position); Emit(offsets.Count + " 0 obj\n" + body + "\nendobj\n"); }
            string F(double d) => d.ToString("0.##", CultureInfo.InvariantCulture);

            Emit("%PDF-1.4\n");
            var kids = new StringBuilder();
            for (int i = 0; i < pages.Count; i++) kids.Append(4 + 2 * i).Append(" 0 R ");
            Obj("<< /Type /Catalog /Pages 2 0 R >>");
            Obj("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>");
            Obj("<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>");
            for (int i = 0; i < pages.Count; i++)
            {
                Obj("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + F(layout.Width) + " " + F(layout.Height) + "]"
                    + " /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                var content = new StringBuilder("BT /F1 " + F(PageLayout.FontSize) + " Tf " + F(PageLayout.LineHeight) + " TL "
                    + F(layout.Left) + " " + F(layout.Height - layout.Top - PageLayout.FontSize) + " Td\n");
                foreach (var line in pages[i])
                    content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
                content.Append("ET");
                Obj("<< /Length " + latin1.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
            }
            long xref = output.Position;
            Emit("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
            foreach (var offset in offsets) Emit(offset.ToString("D10", CultureInfo.InvariantCulture) + " 00000 n \n");
            Emit("trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return output.ToArray();
        }

        private static string Escape(string line)
        {
            var sb = new StringBuilder();
            foreach (var c in line)
            {
                if (c == '\\' || c == '(' || c == ')') sb.Append('\\');
                // Characters past Latin-1 become '?', whereas the ReportViewer PDF renderer embeds
                // fonts that can show them.
                sb.Append(c > 255 ? '?' : c);
            }
            return sb.ToString();
        }
    }
}
