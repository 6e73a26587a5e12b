// Stand-in for Microsoft.Reporting.WinForms (ReportViewer): the local report. No report
// definition (.rdlc) is interpreted; rendering lays out, as text pages, the report's name, the
// parameters set and every row of the data sources handed to it (those added directly and those
// the SubreportProcessing handlers add), and writes them as a PDF document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public enum ZoomMode { FullPage, PageWidth, Percent }

    public enum DisplayMode { Normal, PrintLayout }

    public enum PageCountMode { Estimate, Actual }

    public sealed class Warning
    {
    }

    public class ReportDataSource
    {
        public ReportDataSource() { }

        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    public sealed class ReportDataSourceCollection : Collection<ReportDataSource> { }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        internal string Name { get; }
        internal string Value { get; }
    }

    public class SubreportProcessingEventArgs : EventArgs
    {
        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();
    }

    public delegate void SubreportProcessingEventHandler(object sender, SubreportProcessingEventArgs e);

    public class RenderingCompleteEventArgs : EventArgs
    {
        public Exception Exception { get; internal set; }
    }

    public delegate void RenderingCompleteEventHandler(object sender, RenderingCompleteEventArgs e);

    public class LocalReport : IDisposable
    {
        private readonly Dictionary<string, ReportParameter> _parameters = new Dictionary<string, ReportParameter>();

        public string ReportEmbeddedResource { get; set; }
        public bool EnableExternalImages { get; set; }
        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();

        public event SubreportProcessingEventHandler SubreportProcessing;

        /// <summary>Set by a viewer showing this report, so that Refresh redraws it.</summary>
        internal Action Refreshed;
        /// <summary>Paper of the viewer's page settings, in points; Letter portrait by default.</summary>
        internal PageSettings PageSettings;

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (var p in parameters)
                _parameters[p.Name] = p;
        }

        /// <summary>Lets go of the data sources and parameters handed to the report.</summary>
        public void Dispose()
        {
            DataSources.Clear();
            _parameters.Clear();
        }

        /// <summary>Takes in the current data sources and parameters again.</summary>
        public void Refresh()
        {
            Refreshed?.Invoke();
        }

        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding,
            out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            // Only PDF renders here, so any other format throws, whereas the ReportViewer local
            // report also renders formats such as Excel, Word and Image.
            if (!string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("The rendering extension '" + format + "' is not supported; this report renders PDF.");
            mimeType = "application/pdf";
            encoding = null;
            fileNameExtension = "pdf";
            streams = new string[0];
            warnings = new Warning[0];
            var layout = PageLayout.Create(PageSettings, deviceInfo);
            return PdfWriter.Write(Paginate(layout), layout);
        }

        internal string Name
        {
            get
            {
                var definition = ReportEmbeddedResource ?? string.Empty;
                if (definition.EndsWith(".rdlc", StringComparison.OrdinalIgnoreCase))
                    definition = definition.Substring(0, definition.Length - 5);
                return definition.Substring(Math.Max(definition.LastIndexOfAny(new[] { '.', '/', '\\' }) + 1, 0));
            }
        }

        /// <summary>The report's content as lines of text: name, parameters, then each data source.</summary>
        internal List<string> BuildLines()
        {
            if (string.IsNullOrEmpty(ReportEmbeddedResource))
                throw new InvalidOperationException("The report definition for report '' has not been specified.");
            var lines = new List<string> { Name, string.Empty };
            foreach (var p in _parameters.Values)
                lines.Add(p.Name + ": " + p.Value);
            var sources = new List<ReportDataSource>(DataSources);
            var handler = SubreportProcessing;
            if (handler != null)
            {
                var args = new SubreportProcessingEventArgs();
                // This is raised once per BuildLines call, with no subreport path or parameters,
                // whether or not the definition holds subreports, whereas ReportViewer raises it
                // once for each subreport it processes. A source added under a name already
                // present is dropped.
                handler(this, args);
                sources.AddRange(args.DataSources.Where(s => !sources.Any(d => d.Name == s.Name)));
            }
            foreach (var source in sources)
            {
                lines.Add(string.Empty);
                lines.Add("[" + source.Name + "]");
                AddRows(lines, source.Value);
            }
            return lines;
        }

        internal List<List<string>> Paginate(PageLayout layout)
        {
            var pages = new List<List<string>> { new List<string>() };
            foreach (var line in BuildLines().SelectMany(l => Wrap(l, layout.CharsPerLine)))
            {
                if (pages[pages.Count - 1].Count == layout.LinesPerPage)
                    pages.Add(new List<string>());
                pages[pages.Count - 1].Add(line);
            }
            return pages;
        }

        private static IEnumerable<string> Wrap(string line, int width)
        {
            if (line.Length == 0) yield return line;
            for (int i = 0; i < line.Length; i += width)
                yield return line.Substring(i, Math.Min(width, line.Length - i));
        }

        private static void AddRows(List<string> lines, object value)
        {
            if (value is DataSet set && set.Tables.Count > 0) value = set.Tables[0];
            if (value is DataTable table) value = table.DefaultView;
            if (value is DataView view)
            {
                lines.Add(string.Join(" | ", view.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                foreach (DataRowView row in view)
                    lines.Add(string.Join(" | ", row.Row.ItemArray.Select(Format)));
                return;
            }
            if (value is IEnumerable items && !(value is string))
            {
                foreach (var item in items)
                {
                    var properties = TypeDescriptor.GetProperties(item).Cast<PropertyDescriptor>();
                    lines.Add(string.Join(" | ", properties.Select(p => p.Name + "=" + Format(p.GetValue(item)))));
                }
                return;
            }
            if (value != null) lines.Add(Format(value));
        }

        private static string Format(object value)
        {
            if (value is byte[] bytes) return "(image, " + bytes.Length + " bytes)";
            if (value == null || value is DBNull) return string.Empty;
            return Convert.ToString(value, CultureInfo.CurrentCulture).Replace("\r", " ").Replace("\n", " ");
        }
    }

    /// <summary>Page size and margins in points, and how many Courier lines fit.</summary>
    internal sealed class PageLayout
    {
        internal const double FontSize = 9, LineHeight = 11, CharWidth = FontSize * 0.6;
        internal double Width = 612, Height = 792, Left = 36, Right = 36, Top = 36, Bottom = 36;

        internal int CharsPerLine => Math.Max(10, (int)((Width - Left - Right) / CharWidth));
        internal int LinesPerPage => Math.Max(1, (int)((Height - Top - Bottom) / LineHeight));

        internal static PageLayout Create(PageSettings settings, string deviceInfo)
        {
            var layout = new PageLayout();
            try
            {
                if (settings != null && settings.PaperSize != null)
                {
                    double w = settings.PaperSize.Width * 0.72, h = settings.PaperSize.Height * 0.72;
                    layout.Width = settings.Landscape ? h : w;
                    layout.Height = settings.Landscape ? w : h;
                }
            }
            catch (InvalidPrinterException)
            {
                // Where no printer is installed (Mono) page settings cannot be read: Letter is used.
            }
            if (!string.IsNullOrWhiteSpace(deviceInfo))
            {
                var info = XElement.Parse(deviceInfo);
                layout.Top = Length(info, "MarginTop", layout.Top);
                layout.Bottom = Length(info, "MarginBottom", layout.Bottom);
                layout.Left = Length(info, "MarginLeft", layout.Left);
                layout.Right = Length(info, "MarginRight", layout.Right);
                layout.Width = Length(info, "PageWidth", layout.Width);
                layout.Height = Length(info, "PageHeight", layout.Height);
            }
            return layout;
        }

        /// <summary>Reads a length such as "0.1in", "2cm" or "10mm" as points.</summary>
        private static double Length(XElement info, string name, double fallback)
        {
            var text = (string)info.Element(name);
            if (string.IsNullOrWhiteSpace(text)) return fallback;
            text = text.Trim().ToLowerInvariant();
            double factor = text.EndsWith("cm") ? 72 / 2.54 : text.EndsWith("mm") ? 72 / 25.4 : text.EndsWith("pt") ? 1 : 72;
            var number = text.TrimEnd('i', 'n', 'c', 'm', 'p', 't');
            return double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v * factor : fallback;
        }
    }
}
