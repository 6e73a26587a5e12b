// Stand-in for Microsoft.Reporting.WinForms (ReportViewer): the WinForms viewer control. It shows
// the pages of its LocalReport as text, pages through them, zooms, and prints them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public class ReportViewer : UserControl
    {
        private List<List<string>> _pages = new List<List<string>>();
        private PageSettings _pageSettings;
        private int _currentPage;

        public ReportViewer()
        {
            Reset();
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        public LocalReport LocalReport { get; private set; }
        public bool ShowToolBar { get; set; } = true;
        public bool ShowContextMenu { get; set; } = true;
        public ZoomMode ZoomMode { get; set; } = ZoomMode.Percent;
        public int ZoomPercent { get; set; } = 100;
        public PageCountMode PageCountMode { get; set; } = PageCountMode.Estimate;
        private DisplayMode _displayMode = DisplayMode.Normal;

        public event RenderingCompleteEventHandler RenderingComplete;

        public int CurrentPage
        {
            get { return _currentPage; }
            set { _currentPage = value; Invalidate(); }
        }

        public int GetTotalPages() => _pages.Count;

        public void SetDisplayMode(DisplayMode mode)
        {
            _displayMode = mode;
            Invalidate();
        }

        public void SetPageSettings(PageSettings pageSettings)
        {
            _pageSettings = pageSettings;
            LocalReport.PageSettings = pageSettings;
        }

        /// <summary>Drops the report definition, data sources, parameters and handlers.</summary>
        public void Reset()
        {
            LocalReport = new LocalReport { PageSettings = _pageSettings, Refreshed = Repaginate };
            _pages = new List<List<string>>();
            _currentPage = 0;
            Invalidate();
        }

        /// <summary>Processes the report and raises RenderingComplete.</summary>
        public void RefreshReport()
        {
            // This runs synchronously and raises RenderingComplete before returning, whereas the
            // ReportViewer control processes a local report in the background and raises the event
            // later.
            var args = new RenderingCompleteEventArgs();
            try
            {
                Repaginate();
                _currentPage = _pages.Count > 0 ? 1 : 0;
            }
            catch (Exception ex)
            {
                args.Exception = ex;
            }
            RenderingComplete?.Invoke(this, args);
        }

        private void Repaginate()
        {
            _pages = LocalReport.Paginate(PageLayout.Create(_pageSettings, null));
            Invalidate();
        }

        public DialogResult PrintDialog()
        {
            using (var document = new PrintDocument())
            using (var dialog = new System.Windows.Forms.PrintDialog { Document = document, AllowSomePages = true })
            {
                if (_pageSettings != null) document.DefaultPageSettings = _pageSettings;
                var result = dialog.ShowDialog(this);
                if (result != DialogResult.OK) return result;
                int page = 0;
                // Every page prints whatever range the dialog selects, whereas ReportViewer prints
                // only the chosen range.
                document.PrintPage += (s, e) =>
                {
                    if (page < _pages.Count) DrawPage(e.Graphics, _pages[page], e.MarginBounds.Location, 1f);
                    e.HasMorePages = ++page < _pages.Count;
                };
                document.Print();
                return result;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_currentPage < 1 || _currentPage > _pages.Count) return;
            var layout = PageLayout.Create(_pageSettings, null);
            // Page size in pixels at 100 %, from points.
            float pageWidth = (float)layout.Width * e.Graphics.DpiX / 72f, pageHeight = (float)layout.Height * e.Graphics.DpiY / 72f;
            float zoom = ZoomMode == ZoomMode.Percent ? ZoomPercent / 100f
                : ZoomMode == ZoomMode.PageWidth ? Width / pageWidth
                : Math.Min(Width / pageWidth, Height / pageHeight);
            e.Graphics.ScaleTransform(zoom, zoom);
            if (_displayMode == DisplayMode.PrintLayout)
                e.Graphics.DrawRectangle(Pens.Gray, 0, 0, pageWidth, pageHeight);
            var margin = new PointF((float)layout.Left * e.Graphics.DpiX / 72f, (float)layout.Top * e.Graphics.DpiY / 72f);
            DrawPage(e.Graphics, _pages[_currentPage - 1], margin, 1f);
        }

        private static void DrawPage(Graphics g, List<string> lines, PointF origin, float scale)
        {
            using (var font = new Font(FontFamily.GenericMonospace, (float)PageLayout.FontSize * scale, GraphicsUnit.Point))
            {
                float lineHeight = (float)PageLayout.LineHeight * scale * g.DpiY / 72f;
                for (int i = 0; i < lines.Count; i++)
                    g.DrawString(lines[i], font, Brushes.Black, origin.X, origin.Y + i * lineHeight);
            }
        }
    }
}
