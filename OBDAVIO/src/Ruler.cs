using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Model;

namespace OBDAVIO
{
    /// <summary>
    /// Measuring ruler beside a scan drawing. Length is the drawn length in Unit (cm or inch),
    /// Scale the drawn-to-real ratio, StartPoint.X where the drawing starts along the ruler.
    /// A ruler taller than wide runs vertically.
    /// </summary>
    public class Ruler : FrameworkElement
    {
        private LengthUnit _unit;
        private Point _startPoint;
        private double _length;
        private double _scale = 1;

        public LengthUnit Unit { get { return _unit; } set { _unit = value; InvalidateVisual(); } }
        public Point StartPoint { get { return _startPoint; } set { _startPoint = value; InvalidateVisual(); } }
        public double Length { get { return _length; } set { _length = value; InvalidateVisual(); } }
        public double Scale { get { return _scale; } set { _scale = value; InvalidateVisual(); } }

        protected override void OnRender(DrawingContext dc)
        {
            bool vertical = ActualHeight > ActualWidth;
            double thickness = vertical ? ActualWidth : ActualHeight;
            dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, ActualWidth, ActualHeight));
            if (_length <= 0 || _scale <= 0 || double.IsNaN(_scale) || double.IsInfinity(_scale))
                return;

            // One real unit is drawn as Scale units on screen.
            double unitDip = (_unit == LengthUnit.Cm ? DipHelper.CmToDip(1) : DipHelper.InchToDip(1)) * _scale;
            int steps = (int)Math.Floor(_length / _scale);
            var pen = new Pen(Brushes.Black, 1);
            for (int i = 0; i <= steps; i++)
            {
                double pos = _startPoint.X + i * unitDip;
                double tick = i % 5 == 0 ? thickness / 2 : thickness / 4;
                if (vertical)
                    dc.DrawLine(pen, new Point(thickness - tick, pos), new Point(thickness, pos));
                else
                    dc.DrawLine(pen, new Point(pos, thickness - tick), new Point(pos, thickness));
                if (i % 5 == 0)
                {
                    var text = new FormattedText(i.ToString(CultureInfo.CurrentCulture), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 9, Brushes.Black);
                    dc.DrawText(text, vertical ? new Point(1, pos + 1) : new Point(pos + 1, 1));
                }
            }
        }
    }
}
