// Stand-in for Visifire (Visifire.Commons): the drawing of a Chart, plot area with axes, labels
// and one line per series, scaled to the axis ranges or to the data.
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Visifire.Charts;

namespace Visifire.Commons
{
    internal static class ChartPainter
    {
        internal static void Paint(Chart chart, DrawingContext dc, double width, double height)
        {
            if (width <= 0 || height <= 0) return;
            dc.DrawRectangle(chart.Background ?? Brushes.White, null, new Rect(0, 0, width, height));
            var pad = chart.Padding;
            double top = pad.Top;
            foreach (var title in chart.Titles)
            {
                var text = Text(title.Text, title.FontSize, chart);
                dc.DrawText(text, new Point(Math.Max(0, (width - text.Width) / 2), top));
                top += text.Height + 4;
            }
            Axis ax = chart.AxesX.FirstOrDefault() ?? new Axis(), ay = chart.AxesY.FirstOrDefault() ?? new Axis();
            var points = chart.Series.SelectMany(s => s.DataPoints).ToList();
            double xMin = ax.AxisMinimum ?? (points.Count > 0 ? points.Min(p => p.XValue) : 0);
            double xMax = ax.AxisMaximum ?? (points.Count > 0 ? points.Max(p => p.XValue) : 1);
            double yMin = ay.AxisMinimum ?? Math.Min(0, points.Count > 0 ? points.Min(p => p.YValue) : 0);
            double yMax = ay.AxisMaximum ?? (points.Count > 0 ? points.Max(p => p.YValue) : 1);
            if (xMax <= xMin) xMax = xMin + 1;
            if (yMax <= yMin) yMax = yMin + 1;

            var xTitle = Text(ax.Title, ax.TitleFontSize, chart);
            var yTitle = Text(ay.Title, ay.TitleFontSize, chart);
            double left = pad.Left + yTitle.Height + 4 + ay.AxisLabels.FontSize * 3;
            double bottom = height - pad.Bottom - xTitle.Height - 4 - ax.AxisLabels.FontSize * 1.5;
            double right = width - pad.Right;
            if (right <= left || bottom <= top) return;
            Func<double, double> px = x => left + (x - xMin) / (xMax - xMin) * (right - left);
            Func<double, double> py = y => bottom - (y - yMin) / (yMax - yMin) * (bottom - top);

            var axisPen = new Pen(Brushes.Gray, 1);
            dc.DrawLine(axisPen, new Point(left, top), new Point(left, bottom));
            dc.DrawLine(axisPen, new Point(left, bottom), new Point(right, bottom));
            double xStep = ax.AxisLabels.Interval ?? (xMax - xMin) / 10, yStep = ay.AxisLabels.Interval ?? (yMax - yMin) / 10;
            for (double x = xMin; xStep > 0 && x <= xMax + 1e-9; x += xStep)
            {
                var label = Text(x.ToString("0.##", CultureInfo.CurrentCulture), ax.AxisLabels.FontSize, chart);
                dc.DrawText(label, new Point(px(x) - label.Width / 2, bottom + 2));
            }
            for (double y = yMin; yStep > 0 && y <= yMax + 1e-9; y += yStep)
            {
                var label = Text(y.ToString("0.##", CultureInfo.CurrentCulture), ay.AxisLabels.FontSize, chart);
                dc.DrawText(label, new Point(left - label.Width - 4, py(y) - label.Height / 2));
                dc.DrawLine(new Pen(Brushes.LightGray, 0.5), new Point(left, py(y)), new Point(right, py(y)));
            }
            dc.DrawText(xTitle, new Point(left + (right - left - xTitle.Width) / 2, height - pad.Bottom - xTitle.Height));
            dc.PushTransform(new RotateTransform(-90, pad.Left, (top + bottom) / 2));
            dc.DrawText(yTitle, new Point(pad.Left - yTitle.Width / 2, (top + bottom) / 2));
            dc.Pop();

            dc.PushClip(new RectangleGeometry(new Rect(left, top, right - left, bottom - top)));
            foreach (var series in chart.Series)
            {
                if (series.DataPoints.Count < 2) continue;
                var pen = new Pen(series.Color ?? Brushes.Black, series.LineThickness ?? 1);
                if (series.LineStyle == LineStyles.Dashed) pen.DashStyle = DashStyles.Dash;
                if (series.LineStyle == LineStyles.Dotted) pen.DashStyle = DashStyles.Dot;
                var geometry = new StreamGeometry();
                using (var ctx = geometry.Open())
                {
                    ctx.BeginFigure(new Point(px(series.DataPoints[0].XValue), py(series.DataPoints[0].YValue)), false, false);
                    ctx.PolyLineTo(series.DataPoints.Skip(1).Select(p => new Point(px(p.XValue), py(p.YValue))).ToList(), true, true);
                }
                dc.DrawGeometry(null, pen, geometry);
            }
            dc.Pop();
        }

        private static FormattedText Text(string text, double size, Chart chart)
        {
            return new FormattedText(text ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(chart.FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                size > 0 ? size : 10, chart.Foreground ?? Brushes.Black);
        }
    }
}
