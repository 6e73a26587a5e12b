/*
 * Draws a gait-analysis overlay for a foot scan into the visuals collection. It draws dashed guide
 * lines from four COP points to the edge of the drawing, plus text labels for each. The first and
 * last COP points get the heel-strike and toe-off strings, and the points at MidstanceIndex and
 * PropulsionIndex get their titles and info texts. Data points map to screen space by subtracting
 * the cropping origin, scaling by RelativeSize over the cropping size and adding Offset. For the
 * left foot, lines and labels sit at the right edge; for any other side they sit at the left edge.
 * Any exception is logged and not rethrown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Data;
using welvario.logger;

namespace OBDAVIO
{
    public partial class DynamicDrawing : FrameworkElement
    {
        /// <summary>
        /// Registers a dependency property named DynamicSettings whose metadata default is a single
        /// DynamicSettings instance, shared by every object that has not set its own value.
        /// </summary>
        protected static readonly DependencyProperty SettingsProperty =
                            DependencyProperty.Register("DynamicSettings",
                            typeof(DynamicSettings), typeof(DynamicAcquisition),
                            new FrameworkPropertyMetadata(new DynamicSettings()));


        /// <summary>
        /// Each brush is created on first access and cached in a static field, so later calls
        /// return the same instance for the life of the process.
        /// </summary>
        private static class BrushFactory
        {
            private static SolidColorBrush _white;
            public static SolidColorBrush White
            {
                get
                {
                    return _white ?? (_white = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)));
                }
            }
            private static SolidColorBrush _black;
            public static SolidColorBrush Black
            {
                get
                {
                    return _black ?? (_black = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)));
                }
            }
            private static SolidColorBrush _optimalCOP;
            public static SolidColorBrush OptimalCOP
            {
                get
                {
                    return _optimalCOP ?? (_optimalCOP = CreateBrush("#FF8DC63F"));
                }
            }
            private static SolidColorBrush _copLine;
            public static SolidColorBrush COPLine
            {
                get
                {
                    return _copLine ?? (_copLine = CreateBrush("#FFED217C"));
                }
            }
            private static SolidColorBrush _angle;
            public static SolidColorBrush Angle
            {
                get
                {
                    return _angle ?? (_angle = CreateBrush("#FF662D91"));
                }
            }
            private static SolidColorBrush _footAxis;
            public static SolidColorBrush FootAxis
            {
                get
                {
                    return _footAxis ?? (_footAxis = CreateBrush("#FF00AEEF"));
                }
            }
            private static SolidColorBrush _extremeSign;
            public static SolidColorBrush ExtremeSign
            {
                get
                {
                    return _extremeSign ?? (_extremeSign = CreateBrush("#FF0B7EC2"));
                }
            }
            private static SolidColorBrush _purple;
            public static SolidColorBrush Purple
            {
                get
                {
                    return _purple ?? (_purple = CreateBrush("#FF82368C"));
                }
            }
            /// <summary>
            /// Parses an #AARRGGBB string with ColorConverter; a null conversion result gives a
            /// null brush, and the caching getters then try again on their next access.
            /// </summary>
            private static SolidColorBrush CreateBrush(string color)
            {
                var col = ColorConverter.ConvertFromString(color);
                return col == null ? null : new SolidColorBrush((Color)col);
            }

            #region deprecated

            private static SolidColorBrush _blue;

            public static SolidColorBrush Blue
            {
                get
                {
                    return _blue ?? (_blue = CreateBrush("#FF0B7EC2"));
                }
            }

            private static SolidColorBrush _gray;

            public static SolidColorBrush Gray
            {
                get
                {
                    return _gray ?? (_gray = CreateBrush("#FFE7E7E7"));
                }
            }

            private static SolidColorBrush _red;

            public static SolidColorBrush Red
            {
                get
                {
                    return _red ?? (_red = CreateBrush("#FFE7B6B9"));
                }
            }

            private static SolidColorBrush _green;

            public static SolidColorBrush Green
            {
                get
                {
                    return _green ?? (_green = CreateBrush("#FFB7D69B"));
                }
            }

            #endregion
        }


        private void DrawGaitAnalysis()
        {
            try
            {
                Point p, a;
                a = new Point();
                p = new Point();
                Size s = new Size();
                // Per-axis data-to-screen scale. Example: RelativeSize width 300 over cropping
                // width 150 gives 2, so a COP x of 70 with CroppingRectangle.X 20 maps to (70 -
                // 20) * 2 = 100 before Offset is added.
                s.Height = ((float)RelativeSize.Height / CroppingRectangle.Height);
                s.Width = ((float)RelativeSize.Width / CroppingRectangle.Width);
                Pen lPen = new Pen(Brushes.DarkGray, 2);
                lPen.DashStyle = DashStyles.Dash;
                // Index 0 throws on an empty COP list; that failure lands in the catch below.
                double pointx = (GaitScanData.COPPoints[0].X - CroppingRectangle.X) * s.Width;
                double pointy = (GaitScanData.COPPoints[0].Y - CroppingRectangle.Y) * s.Height;
                // A y beyond RelativeSize.Height is replaced by RelativeSize.Height - 10; x is not
                // clamped.
                if (pointy > RelativeSize.Height) pointy = RelativeSize.Height - 10;
                // Edge anchor at the height of the first point: the right edge of DrawingRectangle
                // for the left foot, Offset.X otherwise.
                if (currentLeftOrRight == LeftOrRight.Left)
                    p = new Point(DrawingRectangle.Width + Offset.X, pointy + Offset.Y);
                else
                    p = new Point(Offset.X, pointy + Offset.Y);
                // The last COP point gets the same mapping, clamp and edge anchor as the first.
                double pointx2 = (GaitScanData.COPPoints[GaitScanData.COPPoints.Count - 1].X - CroppingRectangle.X) *
                                 s.Width;
                double pointy2 = (GaitScanData.COPPoints[GaitScanData.COPPoints.Count - 1].Y - CroppingRectangle.Y) *
                                 s.Height;
                if (pointy2 > RelativeSize.Height) pointy2 = RelativeSize.Height - 10;
                if (currentLeftOrRight == LeftOrRight.Left)
                    a = new Point(DrawingRectangle.Width + Offset.X, pointy2 + Offset.Y);
                else
                    a = new Point(Offset.X, pointy2 + Offset.Y);
                DrawingVisual drawingVisual = new DrawingVisual();
                DrawingContext drawingContext = drawingVisual.RenderOpen();
                // Three dashed gray lines: along the edge between the two anchors, then from each
                // anchor across to its COP point.
                drawingContext.DrawGeometry(null, lPen, new LineGeometry(p, a));
                drawingContext.DrawGeometry(null, lPen, new LineGeometry(p, new Point(pointx + Offset.X, pointy + Offset.Y)));
                drawingContext.DrawGeometry(null, lPen, new LineGeometry(a, new Point(pointx2 + Offset.X, pointy2 + Offset.Y)));
                // CalculateGaitAnalysis runs only when either brush is still null; the two pens
                // below are built from these brushes.
                if (MidstanceBrush == null || PropulsionBrush == null)
                {
                    CalculateGaitAnalysis();
                }
                // lPenM uses PropulsionBrush and lPenP uses MidstanceBrush; below, lPenP draws the
                // midstance line and lPenM the propulsion line.
                Pen lPenM = new Pen(PropulsionBrush, 2);
                lPenM.DashStyle = DashStyles.Dash;
                Pen lPenP = new Pen(MidstanceBrush, 2);
                lPenP.DashStyle = DashStyles.Dash;
                // Each line runs horizontally from the chosen edge to the COP point at
                // MidstanceIndex or PropulsionIndex, at that point's height; unlike the first and
                // last points, these heights are not clamped.
                if (currentLeftOrRight == LeftOrRight.Left)
                {
                    drawingContext.DrawGeometry(null, lPenP,
                        new LineGeometry(
                            new Point(DrawingRectangle.Width + Offset.X,
                                (GaitScanData.COPPoints[MidstanceIndex].Y - CroppingRectangle.Y) * s.Height + Offset.Y),
                            new Point((GaitScanData.COPPoints[MidstanceIndex].X - CroppingRectangle.X) * s.Width +
                                      Offset.X,
                                (GaitScanData.COPPoints[MidstanceIndex].Y - CroppingRectangle.Y) * s.Height + Offset.Y)));
                    drawingContext.DrawGeometry(null, lPenM,
                        new LineGeometry(
                            new Point(DrawingRectangle.Width + Offset.X,
                                (GaitScanData.COPPoints[PropulsionIndex].Y - CroppingRectangle.Y) * s.Height + Offset.Y),
                            new Point((GaitScanData.COPPoints[PropulsionIndex].X - CroppingRectangle.X) * s.Width +
                                      Offset.X,
                                (GaitScanData.COPPoints[PropulsionIndex].Y - CroppingRectangle.Y) * s.Height +
                                Offset.Y)));
                }
                else
                {
                    drawingContext.DrawGeometry(null, lPenP,
                        new LineGeometry(new Point(Offset.X,
                                (GaitScanData.COPPoints[MidstanceIndex].Y - CroppingRectangle.Y) * s.Height + Offset.Y),
                            new Point((GaitScanData.COPPoints[MidstanceIndex].X - CroppingRectangle.X) * s.Width +
                                      Offset.X,
                                (GaitScanData.COPPoints[MidstanceIndex].Y - CroppingRectangle.Y) * s.Height + Offset.Y)));
                    drawingContext.DrawGeometry(null, lPenM,
                        new LineGeometry(new Point(Offset.X,
                                (GaitScanData.COPPoints[PropulsionIndex].Y - CroppingRectangle.Y) * s.Height + Offset.Y),
                            new Point((GaitScanData.COPPoints[PropulsionIndex].X - CroppingRectangle.X) * s.Width +
                                      Offset.X,
                                (GaitScanData.COPPoints[PropulsionIndex].Y - CroppingRectangle.Y) * s.Height + Offset.Y)));
                }
            
                // The drawing context must be closed before the visual holds its content; only
                // then is it added to visuals.
                drawingContext.Close();
                visuals.Add(drawingVisual);
                Matrix m = new Matrix();
                // With no PresentationSource, as before the element is shown, an identity scale is
                // used; otherwise the device transform supplies the display scale factors in M11
                // and M22.
                if (PresentationSource.FromVisual(this) == null)
                {
                    m = new Matrix();
                    m.M11 = 1;
                    m.M22 = 1;
                }
                else
                    m = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice;

                // Font size is five times the smaller axis scale after dividing out the device
                // factor. Example: scale 2 on both axes with a factor of 1.25 gives 5 * 1.6 = 8.
                double emSize = 5 * Math.Min(s.Height / m.M22, s.Width / m.M11);
                // button12Height and point3y move the toe-off and heel-strike labels away from the
                // propulsion and midstance labels when they would overlap; both compared heights
                // are without Offset.Y.
                double button12Height = 0;
                double point2y = ((GaitScanData.COPPoints[PropulsionIndex].Y - CroppingRectangle.Y)*s.Height);
                // Within 2 em the toe-off label moves 2 em away from the propulsion label.
                // Example: emSize 8, point2y 100, pointy2 95: the gap 5 is under 16 and propulsion
                // lies lower, so button12Height is 16 and toe-off is drawn 16 higher.
                if (Math.Abs(point2y - pointy2) < 2*emSize)
                    if (point2y > pointy2)
                        button12Height = 0 + 2*emSize;
                    else
                        button12Height = 0 - 2*emSize;
                double point3y = 0;
                double point1y = ((GaitScanData.COPPoints[MidstanceIndex].Y - CroppingRectangle.Y)*s.Height);
                // Same rule for the heel-strike label against the midstance label, using the
                // possibly clamped pointy.
                if (Math.Abs(point1y - pointy) < 2*emSize)
                    if (point1y > pointy)
                        point3y = 0 + 2 * emSize;
                    else
                        point3y = 0 - 2 * emSize;
                // Left-foot labels start 5 to the right of the drawing edge; titles are lifted 2/3
                // em above their line, and info texts at 0.8 em sit half an em below it.
                if (currentLeftOrRight == LeftOrRight.Left)
                {
                    Visual v;
                    v = Data.DataHandler.DrawText(MidstanceBrush, emSize,
                        new Size(_parent.ActualWidth, _parent.ActualHeight),
                        TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_Midstance, "Verdana",
                        new Point(DrawingRectangle.Width + Offset.X + 5,
                            ((GaitScanData.COPPoints[MidstanceIndex].Y - CroppingRectangle.Y)*s.Height) +
                            Offset.Y - 2*emSize/3));
                    visuals.Add(v);
                    v = Data.DataHandler.DrawText(PropulsionBrush, emSize,
                        new Size(_parent.ActualWidth, _parent.ActualHeight),
                        TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_Propulsion, "Verdana",
                        new Point(DrawingRectangle.Width + Offset.X + 5,
                            ((GaitScanData.COPPoints[PropulsionIndex].Y - CroppingRectangle.Y)*s.Height) +
                            Offset.Y - 2*emSize/3));
                    visuals.Add(v);
                    v = Data.DataHandler.DrawText(Brushes.DarkGray, emSize,
                        new Size(_parent.ActualWidth, _parent.ActualHeight),
                        TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_Heelstrike, "Verdana",
                        new Point(DrawingRectangle.Width + Offset.X + 5,
                            pointy + Offset.Y - 2*emSize/3 - point3y));
                    visuals.Add(v);
                    v = Data.DataHandler.DrawText(Brushes.DarkGray, emSize,
                        new Size(_parent.ActualWidth, _parent.ActualHeight),
                        TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_ToeOff, "Verdana",
                        new Point(DrawingRectangle.Width + Offset.X + 5,
                            pointy2 + Offset.Y - 2*emSize/3 - button12Height));
                    visuals.Add(v);
                    v = Data.DataHandler.DrawText(MidstanceBrush, emSize*0.8,
                        new Size(_parent.ActualWidth, _parent.ActualHeight),
                        MidstanceInfo, "Verdana",
                        new Point(DrawingRectangle.Width + Offset.X + 5,
                            ((GaitScanData.COPPoints[MidstanceIndex].Y - CroppingRectangle.Y)*s.Height + Offset.Y +
                             emSize/2)));
                    visuals.Add(v);
                    v = Data.DataHandler.DrawText(PropulsionBrush, emSize*0.8,
                        new Size(_parent.ActualWidth, _parent.ActualHeight),
                        PropulsionInfo, "Verdana",
                        new Point(DrawingRectangle.Width + Offset.X + 5,
                            ((GaitScanData.COPPoints[PropulsionIndex].Y - CroppingRectangle.Y)*s.Height + Offset.Y +
                             emSize/2)));
                    visuals.Add(v);
                }
                else
                {
                    // On the other side the titles start a fixed 5.5 em left of Offset.X. Info
                    // texts shift left by their length times 0.4 em so they end near Offset.X; for
                    // example, 10 characters at emSize 8 start 32 to the left.
                    Visual v;
                    v = Data.DataHandler.DrawText(MidstanceBrush, emSize,
                        new Size(_parent.ActualWidth, _parent.ActualHeight),
                        TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_Midstance, "Verdana",
                        new Point(Offset.X - 5.5*emSize,
                            ((GaitScanData.COPPoints[MidstanceIndex].Y - CroppingRectangle.Y)*s.Height) +
                            Offset.Y - 2*emSize/3));
                    visuals.Add(v);
                    v = Data.DataHandler.DrawText(PropulsionBrush, emSize,
                        new Size(_parent.ActualWidth, _parent.ActualHeight),
                        TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_Propulsion, "Verdana",
                        new Point(Offset.X - 5.5*emSize,
                            ((GaitScanData.COPPoints[PropulsionIndex].Y - CroppingRectangle.Y)*s.Height) +
                            Offset.Y - 2*emSize/3));
                    visuals.Add(v);
                    v = Data.DataHandler.DrawText(Brushes.DarkGray, emSize,
                        new Size(_parent.ActualWidth, _parent.ActualHeight),
                        TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_Heelstrike, "Verdana",
                        new Point(Offset.X - 5.5*emSize,
                            pointy + Offset.Y - 2*emSize/3 - point3y));
                    visuals.Add(v);
                    v = Data.DataHandler.DrawText(Brushes.DarkGray, emSize,
                        new Size(_parent.ActualWidth, _parent.ActualHeight),
                        TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_ToeOff, "Verdana",
                        new Point(Offset.X - 5.5*emSize,
                            pointy2 + Offset.Y - 2*emSize/3 - button12Height));
                    visuals.Add(v);
                    v = Data.DataHandler.DrawText(MidstanceBrush, emSize*0.8,
                        new Size(_parent.ActualWidth, _parent.ActualHeight),
                        MidstanceInfo, "Verdana",
                        new Point(Offset.X - MidstanceInfo.Length*emSize*0.4,
                            ((GaitScanData.COPPoints[MidstanceIndex].Y - CroppingRectangle.Y)*s.Height + Offset.Y +
                             emSize/2)));
                    visuals.Add(v);
                    v = Data.DataHandler.DrawText(PropulsionBrush, emSize*0.8,
                        new Size(_parent.ActualWidth, _parent.ActualHeight),
                        PropulsionInfo, "Verdana",
                        new Point(Offset.X - PropulsionInfo.Length*emSize*0.4,
                            ((GaitScanData.COPPoints[PropulsionIndex].Y - CroppingRectangle.Y)*s.Height + Offset.Y +
                             emSize/2)));
                    visuals.Add(v);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged: message, stack trace and source, the same for any inner
                // exception, then the exception itself. Visuals added before the failure stay in
                // the collection.
                LoggerAsync.Current.LogError(ex.Message);
                LoggerAsync.Current.LogError(ex.StackTrace);
                LoggerAsync.Current.LogError(ex.Source);
                if (ex.InnerException != null)
                {
                    LoggerAsync.Current.LogError(ex.InnerException.Message);
                    LoggerAsync.Current.LogError(ex.InnerException.StackTrace);
                    LoggerAsync.Current.LogError(ex.InnerException.Source);
                }
                LoggerAsync.Current.LogError(ex);
            }
        }


        /// <summary>
        /// Paired lower and upper bounds for the optimal propulsion and midstance ranges.
        /// </summary>
        private static class Optimals
        {
            public const int PROPULSION_MIN = 50;
            public const int PROPULSION_MAX = 65;

            public const int MIDSTANCE_MIN = 10;
            public const int MIDSTANCE_MAX = 20;
        }
    }
        
}
