/*
 * Keeps a GridView column's Width locked to the value of its FixedWidth dependency property. A
 * coerce callback on Width replaces whatever value is assigned with FixedWidth. A change callback
 * on FixedWidth re-runs that coercion, so a new fixed width takes effect at once.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace OBDAVIO
{
    public class GridViewFixedWidthColumn : GridViewColumn
    {
        public static readonly DependencyProperty FixedWidthProperty = DependencyProperty.Register("FixedWidth",
                typeof(double), typeof(GridViewFixedWidthColumn), new FrameworkPropertyMetadata(Double.NaN, OnFixedWidthChanged));

        static GridViewFixedWidthColumn()
        {
            // Only this type's Width metadata is overridden. While FixedWidth is at its NaN
            // default, Width is coerced to NaN as well.
            WidthProperty.OverrideMetadata(typeof(GridViewFixedWidthColumn), new FrameworkPropertyMetadata(null, OnCoerceWidth));
        }

        private static object OnCoerceWidth(DependencyObject o, object baseValue)
        {
            GridViewFixedWidthColumn column = o as GridViewFixedWidthColumn;
            if (column != null)
            {
                return column.FixedWidth;
            }
            return 0.0;
        }

        public double FixedWidth
        {
            get { return (double)GetValue(FixedWidthProperty); }
            set { this.SetValue(FixedWidthProperty, value); }
        }



        private static void OnFixedWidthChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            GridViewFixedWidthColumn column = o as GridViewFixedWidthColumn;
            if (column != null)
            {
                column.CoerceValue(WidthProperty);
            }
        }
    }
}
