// Stand-in for Visifire.Charts (assembly WPFVisifire.Charts): a line chart that keeps the titles,
// axes and series it is given and draws them itself (axes with labels, one polyline per series),
// so it can be shown or rendered to a bitmap.
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;

namespace Visifire.Charts
{
    public enum RenderAs { Line, QuickLine, Spline }

    public enum LineStyles { Solid, Dashed, Dotted }

    public class Chart : Control
    {
        public bool AnimationEnabled { get; set; }
        public bool Watermark { get; set; }
        public bool ShadowEnabled { get; set; }
        public bool ScrollingEnabled { get; set; }
        public bool ZoomingEnabled { get; set; }

        public Collection<Title> Titles { get; } = new Collection<Title>();
        public Collection<DataSeries> Series { get; } = new Collection<DataSeries>();
        public Collection<Axis> AxesX { get; } = new Collection<Axis>();
        public Collection<Axis> AxesY { get; } = new Collection<Axis>();

        /// <summary>No busy indicator is drawn by this chart; the call is accepted.</summary>
        public void ShowIndicator(double x, double y)
        {
        }

        protected override void OnRender(DrawingContext dc)
        {
            Visifire.Commons.ChartPainter.Paint(this, dc, ActualWidth, ActualHeight);
        }
    }

    public class Title
    {
        public string Text { get; set; }
        public double FontSize { get; set; } = 14;
    }

    public class Axis
    {
        public AxisLabels AxisLabels { get; set; } = new AxisLabels();
        public double? AxisMinimum { get; set; }
        public double? AxisMaximum { get; set; }
        public string Title { get; set; }
        public double TitleFontSize { get; set; } = 12;
    }

    public class AxisLabels
    {
        public double FontSize { get; set; } = 10;
        public double? Interval { get; set; }
        public double? Angle { get; set; }
    }

    public class DataSeries
    {
        public string Name { get; set; }
        public RenderAs RenderAs { get; set; }
        public LineStyles LineStyle { get; set; }
        public double? LineThickness { get; set; }
        public bool? ShadowEnabled { get; set; }
        public bool ShowInLegend { get; set; } = true;
        public Brush Color { get; set; }
        public Collection<DataPoint> DataPoints { get; } = new Collection<DataPoint>();
    }

    public class DataPoint
    {
        public double XValue { get; set; }
        public double YValue { get; set; }
        public bool? MarkerEnabled { get; set; }
    }
}
