/*
 * Computes and draws the CPEI figure for the gait screen, along with helpers that collect zone
 * extreme points, redraw one pressure zone and place the H4 and M2 markers. DrawExtremeSigns fills
 * the z1, z2, z3, z7, z9 and z10 point fields. ShowCPEICalculation reads those fields to fit two
 * border lines and two lines perpendicular to them, then derives the labelled points A, B, C, D
 * and M. It shows 100·|BC|/|AD| as CPEI and returns M. The bShowCPEI flag only decides what is
 * added to visuals: all geometry and the returned point are computed either way. Left and right
 * feet mirror the search directions and side tests in most steps, so both branches must change
 * together.
 */
using welvario.logger;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;

namespace OBDAVIO
{
    public partial class DynamicDrawing : FrameworkElement
    {
        #region Gait Srceen

        #region CPEI Calculation
        /// <summary>
        /// Returns M, the point on AD picked by middleDivisionFactor. It returns (0,0) early when
        /// either border line has no sample inside the footprint band. divisionFactor sets how far
        /// A lies from the top perpendicular, as a fraction of the distance between the two
        /// perpendiculars. When bShowCPEI is false the mode becomes CALCULATE_CPEI, no zone image,
        /// sign, label or line is added, and only the empty BigDrawingVisual reaches visuals.
        /// </summary>
        public Point ShowCPEICalculation(double fontTextsize, double divisionFactor, double middleDivisionFactor, bool bShowCPEI)
        {
            CalculateRects();
            // Per-axis scale from cropping-rectangle units to screen units. For example, a
            // RelativeSize width of 400 over a crop width of 100 gives 4. The same scale and
            // Offset map the COP points further down.
            Size AnalysisModeFootPrintSize = new Size();
            AnalysisModeFootPrintSize.Height = (float)RelativeSize.Height / CroppingRectangle.Height;
            AnalysisModeFootPrintSize.Width = (float)RelativeSize.Width / CroppingRectangle.Width;

            double FontTextSize = fontTextsize;

            Point ReturnPoint = new Point(0, 0);

            // Bounds the row and column scans below. Every crossing search samples one integer row
            // or column at a time, so a crossing lands on whole-pixel steps.
            Size ScreenSize = Data.DataHandler.GetScreenSize();

            if (bShowCPEI)
            {
                currentActionMode = Data.Enum.ActionMode.SHOW_CPEI;
                ShowZoneImageInGray();
            }
            else
                currentActionMode = Data.Enum.ActionMode.CALCULATE_CPEI;

            // Must run before the searches below, because it reassigns every zone point list they
            // read. It adds the point signs only when bShowCPEI is set.
            DrawExtremeSigns(bShowCPEI);

            Brush backBrush = Settings.BackColor;
            // The StrokeContains hit tests reuse these 2-wide pens, so the pen width is also the
            // tolerance for deciding that a sampled point lies on a line. Changing a thickness
            // changes which columns count as crossings.
            Pen RedPen = new Pen(BrushFactory.Red, 2);
            Pen GrayPen = new Pen(BrushFactory.Gray, 2);
            Pen Purple = new Pen(BrushFactory.Purple, 2);
            Pen BluePen = new Pen(BrushFactory.Blue, 2);

            Point ExtremePointLeftTop = new Point();
            Point ExtremePointLeftBottom = new Point();
            Point ExtremePointRightTop = new Point();
            Point ExtremePointRightBottom = new Point();

            Point BspP1 = new Point();
            Point BspP2 = new Point();
            Point TspP1 = new Point();
            Point TspP2 = new Point();

            // Initial anchors: z9 and z3 define the first border line (SlopeT), and z10 and z7
            // define the second (SlopeB). The Y direction flips for a right foot, and these
            // directions match the ones DrawExtremeSigns uses for the same zones.
            if (GaitScanData.currentLeftOrRight == Data.LeftOrRight.Left)
            {
                ExtremePointLeftTop = Helper.FindExtremePoint(z9Points, Data.Enum.DirectionMode.Y_UP);
                ExtremePointLeftBottom = Helper.FindExtremePoint(z10Points, Data.Enum.DirectionMode.Y_DOWN);
                ExtremePointRightTop = Helper.FindExtremePoint(z3Points, Data.Enum.DirectionMode.Y_UP);
                ExtremePointRightBottom = Helper.FindExtremePoint(z7Points, Data.Enum.DirectionMode.Y_DOWN);
            }
            else
            {
                ExtremePointLeftTop = Helper.FindExtremePoint(z9Points, Data.Enum.DirectionMode.Y_DOWN);
                ExtremePointLeftBottom = Helper.FindExtremePoint(z10Points, Data.Enum.DirectionMode.Y_UP);
                ExtremePointRightTop = Helper.FindExtremePoint(z3Points, Data.Enum.DirectionMode.Y_DOWN);
                ExtremePointRightBottom = Helper.FindExtremePoint(z7Points, Data.Enum.DirectionMode.Y_UP);
            }

            DrawingVisual BigDrawingVisual = new DrawingVisual();
            DrawingContext BigDrawingContext = BigDrawingVisual.RenderOpen();

            double Xi, Yi;
            double SlopeT = 0;

            // Slope in dy/dx form. Equal X values get the sentinel 10E+15 (1e16), so (Y -
            // Y0)/slope is near zero and the line behaves as x = anchor X. For example, anchors
            // (100,50) and (120,250) give a slope of 10.
            if (ExtremePointLeftTop.X - ExtremePointRightTop.X != 0)
                SlopeT = (ExtremePointLeftTop.Y - ExtremePointRightTop.Y) / (ExtremePointLeftTop.X - ExtremePointRightTop.X);
            else
                SlopeT = 10E+15;

            double SlopeB = 0;

            if (ExtremePointLeftBottom.X - ExtremePointRightBottom.X != 0)
                SlopeB = (ExtremePointLeftBottom.Y - ExtremePointRightBottom.Y) / (ExtremePointLeftBottom.X - ExtremePointRightBottom.X);
            else
                SlopeB = 10E+15;

            // Two passes of anchor refinement. Each anchor moves in turn and the slope is
            // recomputed after every outer step, so the second pass starts from lines already
            // shifted by the first.
            List<Point> Pointss = new List<Point>();
            for (int COUNT = 0; COUNT < 2; COUNT++)
            {
                // The zone list is copied, so z10Points itself is untouched. Each outer step drops
                // the current anchor from the copy, then tests the remaining points against the
                // line through the anchor. A point beyond the line becomes the anchor at once, and
                // later points are tested against the moved line.
                Pointss = new List<Point>(z10Points);
                for (int i = 0; i < Pointss.Count; i++)
                {
                    for (int j = 0; j < Pointss.Count; j++)
                    {
                        if (Pointss[j].X == ExtremePointLeftBottom.X && Pointss[j].Y == ExtremePointLeftBottom.Y)
                        {
                            Pointss.Remove(Pointss[j]);
                        }
                    }
                    for (int j = 0; j < Pointss.Count; j++)
                    {
                        // X of the current line at this point's Y. For example, with anchor
                        // (100,300) and SlopeB 10, a left-foot point (95,320) gives Xi = 20/10 +
                        // 100 = 102. Since 95 < 102, that point becomes the new anchor.
                        Xi = (Pointss[j].Y - ExtremePointLeftBottom.Y) / SlopeB + ExtremePointLeftBottom.X;
                        if (GaitScanData.currentLeftOrRight == Data.LeftOrRight.Left)
                        {
                            if (Pointss[j].X < Xi)
                            {
                                ExtremePointLeftBottom = Pointss[j];
                            }
                        }
                        else
                        {
                            if (Pointss[j].X > Xi)
                            {
                                ExtremePointLeftBottom = Pointss[j];
                            }
                        }
                    }
                    // The slope is refreshed after each outer step, so the next step tests points
                    // against the line through both current bottom anchors.
                    if (ExtremePointLeftBottom.X - ExtremePointRightBottom.X != 0)
                        SlopeB = (ExtremePointLeftBottom.Y - ExtremePointRightBottom.Y) / (ExtremePointLeftBottom.X - ExtremePointRightBottom.X);
                    else
                        SlopeB = 10E+15;
                }
                Pointss.Clear();

                // Same refinement for the other end of the second border line. It uses the same
                // side test, so both bottom anchors move toward the same side.
                Pointss = new List<Point>(z7Points);
                for (int i = 0; i < Pointss.Count; i++)
                {
                    for (int j = 0; j < Pointss.Count; j++)
                    {
                        if (Pointss[j].X == ExtremePointRightBottom.X && Pointss[j].Y == ExtremePointRightBottom.Y)
                        {
                            Pointss.Remove(Pointss[j]);
                        }
                    }
                    for (int j = 0; j < Pointss.Count; j++)
                    {
                        Xi = (Pointss[j].Y - ExtremePointRightBottom.Y) / SlopeB + ExtremePointRightBottom.X;
                        if (GaitScanData.currentLeftOrRight == Data.LeftOrRight.Left)
                        {
                            if (Pointss[j].X < Xi)
                            {
                                ExtremePointRightBottom = Pointss[j];
                            }
                        }
                        else
                        {
                            if (Pointss[j].X > Xi)
                            {
                                ExtremePointRightBottom = Pointss[j];
                            }
                        }
                    }
                    if (ExtremePointLeftBottom.X - ExtremePointRightBottom.X != 0)
                        SlopeB = (ExtremePointLeftBottom.Y - ExtremePointRightBottom.Y) / (ExtremePointLeftBottom.X - ExtremePointRightBottom.X);
                    else
                        SlopeB = 10E+15;
                }
                Pointss.Clear();

                // The top anchors use the opposite side test (X greater than the line for a left
                // foot), so the first border line is pushed the other way from the second.
                Pointss = new List<Point>(z9Points);
                for (int i = 0; i < Pointss.Count; i++)
                {
                    for (int j = 0; j < Pointss.Count; j++)
                    {
                        if (Pointss[j].X == ExtremePointLeftTop.X && Pointss[j].Y == ExtremePointLeftTop.Y)
                        {
                            Pointss.Remove(Pointss[j]);
                        }
                    }
                    for (int j = 0; j < Pointss.Count; j++)
                    {
                        Xi = (Pointss[j].Y - ExtremePointLeftTop.Y) / SlopeT + ExtremePointLeftTop.X;
                        if (GaitScanData.currentLeftOrRight == Data.LeftOrRight.Left)
                        {
                            if (Pointss[j].X > Xi)
                            {
                                ExtremePointLeftTop = Pointss[j];
                            }
                        }
                        else
                        {
                            if (Pointss[j].X < Xi)
                            {
                                ExtremePointLeftTop = Pointss[j];
                            }
                        }
                    }
                    if (ExtremePointLeftTop.X - ExtremePointRightTop.X != 0)
                        SlopeT = (ExtremePointLeftTop.Y - ExtremePointRightTop.Y) / (ExtremePointLeftTop.X - ExtremePointRightTop.X);
                    else
                        SlopeT = 10E+15;
                }
                Pointss.Clear();

                Pointss = new List<Point>(z3Points);
                for (int i = 0; i < Pointss.Count; i++)
                {
                    for (int j = 0; j < Pointss.Count; j++)
                    {
                        if (Pointss[j].X == ExtremePointRightTop.X && Pointss[j].Y == ExtremePointRightTop.Y)
                        {
                            Pointss.Remove(Pointss[j]);
                        }
                    }
                    for (int j = 0; j < Pointss.Count; j++)
                    {
                        Xi = (Pointss[j].Y - ExtremePointRightTop.Y) / SlopeT + ExtremePointRightTop.X;
                        if (GaitScanData.currentLeftOrRight == Data.LeftOrRight.Left)
                        {
                            if (Pointss[j].X > Xi)
                            {
                                ExtremePointRightTop = Pointss[j];
                            }
                        }
                        else
                        {
                            if (Pointss[j].X < Xi)
                            {
                                ExtremePointRightTop = Pointss[j];
                            }
                        }
                    }
                    if (ExtremePointLeftTop.X - ExtremePointRightTop.X != 0)
                        SlopeT = (ExtremePointLeftTop.Y - ExtremePointRightTop.Y) / (ExtremePointLeftTop.X - ExtremePointRightTop.X);
                    else
                        SlopeT = 10E+15;
                }
                Pointss.Clear();
            }

            // Sample each border line once per screen row, one point per row.
            List<Point> TopMiddlePoints = new List<Point>();
            List<Point> BottomMiddlePoints = new List<Point>();

            for (int i = 0; i < ScreenSize.Height; i++)
            {
                Yi = i;
                Xi = (Yi - ExtremePointLeftTop.Y) / SlopeT + ExtremePointLeftTop.X;
                // Fallback for a computed slope steeper than 1e16: X is taken directly from the
                // anchor.
                if (SlopeT > 10E+15 || SlopeT < -10E+15)
                {
                    Yi = i;
                    Xi = ExtremePointLeftTop.X;
                }
                // Keeps rows strictly inside the footprint band and columns between 5 and the
                // parent width. For example, Offset.Y 40 and height 500 keep rows 41 to 539. The
                // first and last kept samples become the segment ends.
                if ((Yi > Offset.Y && Yi < Offset.Y + RelativeSize.Height && Xi > 5 && Xi < _parent.ActualWidth))
                {
                    TopMiddlePoints.Add(new Point(Xi, Yi));
                }
            }
            for (int i = 0; i < ScreenSize.Height; i++)
            {
                Yi = i;
                Xi = (Yi - ExtremePointLeftBottom.Y) / SlopeB + ExtremePointLeftBottom.X;
                if (SlopeB > 10E+15 || SlopeB < -10E+15)
                {
                    Yi = i;
                    Xi = ExtremePointLeftBottom.X;
                }
                if ((Yi > Offset.Y && Yi < Offset.Y + RelativeSize.Height && Xi > 5 && Xi < _parent.ActualWidth))
                {
                    BottomMiddlePoints.Add(new Point(Xi, Yi));
                }
            }
            LineGeometry TopLine = null, BottomLine = null;
            // Both border segments are needed. If either has no sample in the band, the method
            // returns (0,0) here, before any line, label or BigDrawingVisual is added.
            if (TopMiddlePoints.Count > 0 && BottomMiddlePoints.Count > 0)
            {
                TopLine = new LineGeometry(TopMiddlePoints[0], TopMiddlePoints[TopMiddlePoints.Count - 1]);
                BottomLine = new LineGeometry(BottomMiddlePoints[0], BottomMiddlePoints[BottomMiddlePoints.Count - 1]);
            }
            else return ReturnPoint;

            TopMiddlePoints.Clear();
            BottomMiddlePoints.Clear();

            // ExtremePointLeftTop is reused as the anchor of a line perpendicular to the first
            // border line, since TopLine has already fixed that line's ends. The form Y = -(X -
            // X0)/SlopeT + Y0 has slope -1/SlopeT. For example, with anchor (200,100) and SlopeT
            // 10, point (210,98) gives Yi = 99. Since 98 < 99, that point becomes the anchor,
            // moving the line toward smaller Y.
            ExtremePointLeftTop = Helper.FindMinimumHeight(z1Points);
            Pointss = new List<Point>(z1Points);
            for (int i = 0; i < Pointss.Count; i++)
            {
                for (int j = 0; j < Pointss.Count; j++)
                {
                    if (Pointss[j].X == ExtremePointLeftTop.X && Pointss[j].Y == ExtremePointLeftTop.Y)
                    {
                        Pointss.Remove(Pointss[j]);
                    }
                }
                for (int j = 0; j < Pointss.Count; j++)
                {
                    Yi = -(Pointss[j].X - ExtremePointLeftTop.X) / SlopeT + ExtremePointLeftTop.Y;
                    if (Pointss[j].Y < Yi)
                    {
                        ExtremePointLeftTop = Pointss[j];
                    }
                }
            }
            Pointss.Clear();


            // The z2 points are tested against the line left by the z1 pass, so one perpendicular
            // accounts for both zones.
            Pointss = new List<Point>(z2Points);
            for (int i = 0; i < Pointss.Count; i++)
            {
                for (int j = 0; j < Pointss.Count; j++)
                {
                    if (Pointss[j].X == ExtremePointLeftTop.X && Pointss[j].Y == ExtremePointLeftTop.Y)
                    {
                        Pointss.Remove(Pointss[j]);
                    }
                }
                for (int j = 0; j < Pointss.Count; j++)
                {
                    Yi = -(Pointss[j].X - ExtremePointLeftTop.X) / SlopeT + ExtremePointLeftTop.Y;
                    if (Pointss[j].Y < Yi)
                    {
                        ExtremePointLeftTop = Pointss[j];
                    }
                }
            }
            Pointss.Clear();

            // Default ends for this perpendicular. A walk along X from one screen edge stops where
            // the line's Y is no longer above row 0, or where the walk reaches the other edge. A
            // left foot walks from the left for endTL and from the right for startTL, and a right
            // foot swaps the two. These defaults remain only if the scan below finds no crossing.
            Point startTL = new Point();
            Point endTL = new Point();

            if (GaitScanData.currentLeftOrRight == Data.LeftOrRight.Left)
            {
                Xi = 0;
                while (true)
                {
                    Yi = -(Xi - ExtremePointLeftTop.X) / SlopeT + ExtremePointLeftTop.Y;

                    if (!(Yi < 0)) break;
                    if (!(Xi < _parent.ActualWidth)) break;
                    Xi++;

                }
                endTL = new Point(Xi, Yi);
            }
            else
            {
                Xi = _parent.ActualWidth;
                while (true)
                {
                    Yi = -(Xi - ExtremePointLeftTop.X) / SlopeT + ExtremePointLeftTop.Y;

                    if (!(Yi < 0)) break;
                    if (!(Xi > 0)) break;
                    Xi--;

                }
                endTL = new Point(Xi, Yi);
            }

            if (GaitScanData.currentLeftOrRight == Data.LeftOrRight.Left)
            {
                Xi = _parent.ActualWidth;
                while (true)
                {
                    Yi = -(Xi - ExtremePointLeftTop.X) / SlopeT + ExtremePointLeftTop.Y;

                    if (!(Yi < 0)) break;
                    if (!(Xi > 0)) break;
                    Xi--;

                }
                startTL = new Point(Xi, Yi);
            }
            else
            {
                Xi = 0;
                while (true)
                {
                    Yi = -(Xi - ExtremePointLeftTop.X) / SlopeT + ExtremePointLeftTop.Y;

                    if (!(Yi < 0)) break;
                    if (!(Xi < _parent.ActualWidth)) break;
                    Xi++;

                }
                startTL = new Point(Xi, Yi);
            }

            // Crossings with the two border segments. A column whose point falls in TopLine's
            // stroke sets startTL, and one in BottomLine's stroke sets endTL. Later columns
            // overwrite earlier ones, so when several columns hit, the larger X is kept.
            for (int i = 0; i < ScreenSize.Width; i++)
            {
                Xi = i;
                Yi = -(Xi - ExtremePointLeftTop.X) / SlopeT + ExtremePointLeftTop.Y;
                if (TopLine.StrokeContains(RedPen, new Point(Xi, Yi)))
                {
                    startTL = new Point(Xi, Yi);
                }
                if (BottomLine.StrokeContains(RedPen, new Point(Xi, Yi)))
                {
                    endTL = new Point(Xi, Yi);
                }
            }

            // Second perpendicular, which is parallel to the first because it also uses -1/SlopeT.
            // Starting from z9's maximum-height point, any z9 or z10 point with larger Y than the
            // line takes over, moving the line toward larger Y.
            ExtremePointLeftTop = Helper.FindMaximumHeight(z9Points);
            Pointss = new List<Point>(z9Points);
            for (int i = 0; i < Pointss.Count; i++)
            {
                for (int j = 0; j < Pointss.Count; j++)
                {
                    if (Pointss[j].X == ExtremePointLeftTop.X && Pointss[j].Y == ExtremePointLeftTop.Y)
                    {
                        Pointss.Remove(Pointss[j]);
                    }
                }
                for (int j = 0; j < Pointss.Count; j++)
                {
                    Yi = -(Pointss[j].X - ExtremePointLeftTop.X) / SlopeT + ExtremePointLeftTop.Y;
                    if (Pointss[j].Y > Yi)
                    {
                        ExtremePointLeftTop = Pointss[j];
                    }
                }
            }
            Pointss.Clear();

            Pointss = new List<Point>(z10Points);
            for (int i = 0; i < Pointss.Count; i++)
            {
                for (int j = 0; j < Pointss.Count; j++)
                {
                    if (Pointss[j].X == ExtremePointLeftTop.X && Pointss[j].Y == ExtremePointLeftTop.Y)
                    {
                        Pointss.Remove(Pointss[j]);
                    }
                }
                for (int j = 0; j < Pointss.Count; j++)
                {
                    Yi = -(Pointss[j].X - ExtremePointLeftTop.X) / SlopeT + ExtremePointLeftTop.Y;
                    if (Pointss[j].Y > Yi)
                    {
                        ExtremePointLeftTop = Pointss[j];
                    }
                }
            }
            Pointss.Clear();

            Point startBL = new Point();
            Point endBL = new Point();

            // The default walk here continues while the line lies below row RelativeSize.Height -
            // 1, rather than above row 0 as for the first perpendicular.
            if (GaitScanData.currentLeftOrRight == Data.LeftOrRight.Left)
            {
                Xi = 0;
                while (true)
                {
                    Yi = -(Xi - ExtremePointLeftTop.X) / SlopeT + ExtremePointLeftTop.Y;

                    if (!(Yi > RelativeSize.Height - 1)) break;
                    if (!(Xi < _parent.ActualWidth)) break;
                    Xi++;

                }
                endBL = new Point(Xi, Yi);
            }
            else
            {
                Xi = _parent.ActualWidth;
                while (true)
                {
                    Yi = -(Xi - ExtremePointLeftTop.X) / SlopeT + ExtremePointLeftTop.Y;

                    if (!(Yi > RelativeSize.Height - 1)) break;
                    if (!(Xi > 0)) break;
                    Xi--;

                }
                endBL = new Point(Xi, Yi);
            }


            if (GaitScanData.currentLeftOrRight == Data.LeftOrRight.Left)
            {
                Xi = _parent.ActualWidth;
                while (true)
                {
                    Yi = -(Xi - ExtremePointLeftTop.X) / SlopeT + ExtremePointLeftTop.Y;

                    if (!(Yi > RelativeSize.Height - 1)) break;
                    if (!(Xi > 0)) break;
                    Xi--;

                }
                startBL = new Point(Xi, Yi);
            }
            else
            {
                Xi = 0;
                while (true)
                {
                    Yi = -(Xi - ExtremePointLeftTop.X) / SlopeT + ExtremePointLeftTop.Y;

                    if (!(Yi > RelativeSize.Height - 1)) break;
                    if (!(Xi < _parent.ActualWidth)) break;
                    Xi++;

                }
                startBL = new Point(Xi, Yi);
            }

            // Same crossing scan as for the first perpendicular, again keeping the last hit column
            // for each border segment.
            for (int i = 0; i < ScreenSize.Width; i++)
            {
                Xi = i;
                Yi = -(Xi - ExtremePointLeftTop.X) / SlopeT + ExtremePointLeftTop.Y;
                if (TopLine.StrokeContains(RedPen, new Point(Xi, Yi)))
                {
                    startBL = new Point(Xi, Yi);
                }
                if (BottomLine.StrokeContains(RedPen, new Point(Xi, Yi)))
                {
                    endBL = new Point(Xi, Yi);

                }
            }

            // Draws the two perpendiculars and the two border segments in red. Filling a
            // LineGeometry has no visible effect, so only the pen shows.
            if (bShowCPEI)
            {
                BigDrawingContext.DrawLine(RedPen, startTL, endTL);
                BigDrawingContext.DrawLine(RedPen, startBL, endBL);
                BigDrawingContext.DrawGeometry(backBrush, RedPen, TopLine);
                BigDrawingContext.DrawGeometry(backBrush, RedPen, BottomLine);
            }


            // Distance along TopLine between the two perpendiculars' crossings. For example,
            // startTL (100,50) and startBL (130,450) give about 401.1.
            double length1 = Math.Sqrt(Math.Pow(startBL.X - startTL.X, 2) + Math.Pow(startBL.Y - startTL.Y, 2));

            Point C1Left = new Point();
            Point C1Right = new Point();

            // A is the TopLine point at distance length1/divisionFactor from startTL, searched on
            // the half circle below startTL (Y = startTL.Y + sqrt(r² - dx²)). For example, 401.1/4
            // gives a radius of about 100. Columns farther than r from startTL.X produce NaN Y
            // values.
            for (int i = 0; i < ScreenSize.Width; i++)
            {
                Xi = i;
                Yi = Math.Sqrt(Math.Pow(length1 / divisionFactor, 2) - Math.Pow(Xi - startTL.X, 2)) + startTL.Y;
                if (TopLine.StrokeContains(RedPen, new Point(Xi, Yi)))
                {
                    C1Left = new Point(Xi, Yi);
                }
            }

            // D is where the perpendicular through A (slope -1/SlopeT) crosses BottomLine, so AD
            // is parallel to the two red perpendiculars. The last hit column wins.
            for (int i = 0; i < ScreenSize.Width; i++)
            {
                Xi = i;
                Yi = -(Xi - C1Left.X) / SlopeT + C1Left.Y;
                if (BottomLine.StrokeContains(RedPen, new Point(Xi, Yi)))
                {
                    C1Right = new Point(Xi, Yi);
                }
            }

            // (0,0) is the not-found value, because every point here starts at the default.
            // DrawText is called whenever a point is found, but its visual is kept only when
            // shown.
            if (C1Left.X > 0 && C1Left.Y > 0)
            {
                Visual letterVisualC1Left = Data.DataHandler.DrawText(Brushes.Black, FontTextSize, new Size(_parent.ActualWidth, _parent.ActualHeight), "A", "Verdana", C1Left);
                if (bShowCPEI)
                    visuals.Add(letterVisualC1Left);
            }

            if (C1Right.X > 0 && C1Right.Y > 0)
            {
                Visual letterVisualC1Right = Data.DataHandler.DrawText(Brushes.Black, FontTextSize, new Size(_parent.ActualWidth, _parent.ActualHeight), "D", "Verdana", C1Right);
                if (bShowCPEI)
                    visuals.Add(letterVisualC1Right);
            }

            // M lies on AD at a fraction of its length. For a left foot it is measured from D by 1
            // - middleDivisionFactor, otherwise from A by middleDivisionFactor. For example, A =
            // (100,200), D = (200,260) and factor 0.4 give M = (140,224) for a right foot.
            if (GaitScanData.currentLeftOrRight == Data.LeftOrRight.Left)
            {
                Xi = C1Right.X + (C1Left.X - C1Right.X) * (1 - middleDivisionFactor);
                Yi = C1Right.Y + (C1Left.Y - C1Right.Y) * (1 - middleDivisionFactor);
            }
            else
            {
                Xi = C1Left.X + (C1Right.X - C1Left.X) * (middleDivisionFactor);
                Yi = C1Left.Y + (C1Right.Y - C1Left.Y) * (middleDivisionFactor);
            }

            // M is returned even when it is not drawn. If A or D was not found, M is interpolated
            // from the (0,0) default.
            ReturnPoint = new Point(Xi, Yi);
            if (ReturnPoint.X > 0 && ReturnPoint.Y > 0)
            {
                Visual y10Visual = Data.DataHandler.DrawText(Brushes.Black, FontTextSize, new Size(_parent.ActualWidth, _parent.ActualHeight), "M", "Verdana", ReturnPoint);
                if (bShowCPEI)
                    visuals.Add(y10Visual);
            }

            LineGeometry LandmarkLine = new LineGeometry(C1Left, C1Right);

            double SlopeM = 0;

            // Slope of AD in dy/dx form, unlike the -1/SlopeT perpendiculars above. A vertical AD
            // gets the same 1e16 sentinel.
            if (C1Right.X - C1Left.X != 0)
                SlopeM = (C1Right.Y - C1Left.Y) / (C1Right.X - C1Left.X);
            else
                SlopeM = 10E+15;

            if (bShowCPEI)
                BigDrawingContext.DrawGeometry(backBrush, GrayPen, LandmarkLine);


            Point Left, Right;
            // The first and last COP points are mapped to screen as (p - crop origin) * scale +
            // Offset. For example, crop X 10, scale 4, Offset.X 20 and COP X 15 give 40. COPPoints
            // must hold at least one point, and with exactly one, both ends coincide.
            Left = new Point((GaitScanData.COPPoints[0].X - CroppingRectangle.X) * AnalysisModeFootPrintSize.Width + Offset.X, (GaitScanData.COPPoints[0].Y - CroppingRectangle.Y) * AnalysisModeFootPrintSize.Height + Offset.Y);
            Right = new Point((GaitScanData.COPPoints[GaitScanData.COPPoints.Count - 1].X - CroppingRectangle.X) * AnalysisModeFootPrintSize.Width + Offset.X, (GaitScanData.COPPoints[GaitScanData.COPPoints.Count - 1].Y - CroppingRectangle.Y) * AnalysisModeFootPrintSize.Height + Offset.Y);


            LineGeometry LandmarkAxis = new LineGeometry(Left, Right);
            if (bShowCPEI)
                BigDrawingContext.DrawGeometry(backBrush, Purple, LandmarkAxis);


            // B: the scan follows the whole line through A and D across the screen, not only the
            // AD segment, and keeps the last column within the purple axis stroke.
            Point C2 = new Point();

            for (int i = 0; i < ScreenSize.Width; i++)
            {
                Xi = i;
                Yi = (Xi - C1Left.X) * SlopeM + C1Left.Y;
                if (LandmarkAxis.StrokeContains(Purple, new Point(Xi, Yi)))
                {
                    C2 = new Point(Xi, Yi);
                }
            }

            if (C2.X > 0 && C2.Y > 0)
            {
                Visual y3Visual = Data.DataHandler.DrawText(Brushes.Black, FontTextSize, new Size(_parent.ActualWidth, _parent.ActualHeight), "B", "Verdana", C2);
                if (bShowCPEI)
                    visuals.Add(y3Visual);
            }

            // The COP path gets the same origin, scale, offset and size as the axis above, so both
            // are hit-tested in the same space.
            Geometry LandmarkCOPLine = Data.DataHandler.GetCOPLine(GaitScanData.COPPoints, new Point(CroppingRectangle.X, CroppingRectangle.Y),
                AnalysisModeFootPrintSize, Offset, RelativeSize);

            if (bShowCPEI)
                BigDrawingContext.DrawGeometry(backBrush, BluePen, LandmarkCOPLine);

            // C: same scan against the blue COP path. If the path crosses the AD line in several
            // columns, the largest X is kept.
            Point C3 = new Point();
            for (int i = 0; i < ScreenSize.Width; i++)
            {
                Xi = i;
                Yi = (Xi - C1Left.X) * SlopeM + C1Left.Y;
                if (LandmarkCOPLine.StrokeContains(BluePen, new Point(Xi, Yi)))
                {
                    C3 = new Point(Xi, Yi);
                }
            }

            if (C3.X > 0 && C3.Y > 0)
            {
                Visual y6Visual = Data.DataHandler.DrawText(Brushes.Black, FontTextSize, new Size(_parent.ActualWidth, _parent.ActualHeight), "C", "Verdana", C3);
                if (bShowCPEI)
                    visuals.Add(y6Visual);
            }

            // C1Diff is |AD| and C3Diff is |BC|. For example, |AD| 80 and |BC| 12 display "CPEI =
            // 15.00%", formatted in the current culture.
            double C1Diff = Math.Sqrt(Math.Pow(C1Left.X - C1Right.X, 2) + Math.Pow(C1Left.Y - C1Right.Y, 2));
            double C3Diff = Math.Sqrt(Math.Pow(C2.X - C3.X, 2) + Math.Pow(C2.Y - C3.Y, 2));


            // The value is shown only when |AD| > 0 and none of A, B, C or D is still at (0,0).
            // Otherwise the not-available resource text is placed where the first line would be.
            if (C1Diff > 0 && C1Left != new Point(0, 0) && C1Right != new Point(0, 0) && C2 != new Point(0, 0) && C3 != new Point(0, 0))
            {
                Visual y11Visual = Data.DataHandler.DrawText(Brushes.Black, FontTextSize, new Size(_parent.ActualWidth, _parent.ActualHeight),
                    "100 X |BC|/|AD|  = ", "Verdana", new Point(5, _parent.ActualHeight / 2 - 10));
                if (bShowCPEI)
                    visuals.Add(y11Visual);

                y11Visual = Data.DataHandler.DrawText(Brushes.Black, FontTextSize, new Size(_parent.ActualWidth, _parent.ActualHeight),
                    "CPEI = " + string.Format("{0:0.00}", C3Diff / C1Diff * 100) + "%", "Verdana", new Point(5, _parent.ActualHeight / 2 + 10));
                if (bShowCPEI)
                    visuals.Add(y11Visual);
            }
            else
            {
                Visual y11Visual = Data.DataHandler.DrawText(Brushes.Black, FontTextSize, new Size(_parent.ActualWidth, _parent.ActualHeight),
                    TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_CPEINotAvailable, "Verdana", new Point(5, _parent.ActualHeight / 2 - 10));
                if (bShowCPEI)
                    visuals.Add(y11Visual);
            }

            // BigDrawingVisual is added even when nothing was drawn into it. The lines it holds
            // take effect when the context is closed.
            visuals.Add(BigDrawingVisual);
            BigDrawingContext.Close();

            return ReturnPoint;
        }

        #endregion

        #region Extreme Signs
        /// <summary>
        /// Reassigns the six zone point fields on every call, whether or not bShowCPEI is set. Each
        /// call to FindExtremePoints gets the crop origin, scale and Offset also used for the COP
        /// mapping. With bShowCPEI, one point-sign visual per point is added, drawn with a 1-wide
        /// pen.
        /// </summary>
        public void DrawExtremeSigns(bool bShowCPEI)
        {
            Size AnalysisModeFootPrintSize = new Size();
            AnalysisModeFootPrintSize.Height = (float)RelativeSize.Height / CroppingRectangle.Height;
            AnalysisModeFootPrintSize.Width = (float)RelativeSize.Width / CroppingRectangle.Width;

            Brush backBrush = Settings.BackColor;
            Pen ExtremeSignPen;

            ExtremeSignPen = new Pen(BrushFactory.ExtremeSign, 1);

            // Left foot: zones 9, 3 and 1 use Y_UP, and zones 10, 7 and 2 use Y_DOWN. A right foot
            // reverses every direction. ShowCPEICalculation picks its first anchors with the same
            // pairings, so a change here must be mirrored there.
            if (GaitScanData.currentLeftOrRight == Data.LeftOrRight.Left)
            {
                z9Points = GaitScanData.FindExtremePoints(9, Data.Enum.DirectionMode.Y_UP, new Point(CroppingRectangle.X, CroppingRectangle.Y), AnalysisModeFootPrintSize, Offset);
                for (int j = 0; j < z9Points.Count; j++)
                {
                    if (bShowCPEI)
                        visuals.Add(Data.DataHandler.DrawPointSign(backBrush, ExtremeSignPen, z9Points[j]));
                }

                z10Points = GaitScanData.FindExtremePoints(10, Data.Enum.DirectionMode.Y_DOWN, new Point(CroppingRectangle.X, CroppingRectangle.Y), AnalysisModeFootPrintSize, Offset);
                for (int j = 0; j < z10Points.Count; j++)
                {
                    if (bShowCPEI)
                        visuals.Add(Data.DataHandler.DrawPointSign(backBrush, ExtremeSignPen, z10Points[j]));
                }

                z3Points = GaitScanData.FindExtremePoints(3, Data.Enum.DirectionMode.Y_UP, new Point(CroppingRectangle.X, CroppingRectangle.Y), AnalysisModeFootPrintSize, Offset);
                for (int j = 0; j < z3Points.Count; j++)
                {
                    if (bShowCPEI)
                        visuals.Add(Data.DataHandler.DrawPointSign(backBrush, ExtremeSignPen, z3Points[j]));
                }

                z7Points = GaitScanData.FindExtremePoints(7, Data.Enum.DirectionMode.Y_DOWN, new Point(CroppingRectangle.X, CroppingRectangle.Y), AnalysisModeFootPrintSize, Offset);
                for (int j = 0; j < z7Points.Count; j++)
                {
                    if (bShowCPEI)
                        visuals.Add(Data.DataHandler.DrawPointSign(backBrush, ExtremeSignPen, z7Points[j]));
                }

                z1Points = GaitScanData.FindExtremePoints(1, Data.Enum.DirectionMode.Y_UP, new Point(CroppingRectangle.X, CroppingRectangle.Y), AnalysisModeFootPrintSize, Offset);
                for (int j = 0; j < z1Points.Count; j++)
                {
                    if (bShowCPEI)
                        visuals.Add(Data.DataHandler.DrawPointSign(backBrush, ExtremeSignPen, z1Points[j]));
                }

                z2Points = GaitScanData.FindExtremePoints(2, Data.Enum.DirectionMode.Y_DOWN, new Point(CroppingRectangle.X, CroppingRectangle.Y), AnalysisModeFootPrintSize, Offset);
                for (int j = 0; j < z2Points.Count; j++)
                {
                    if (bShowCPEI)
                        visuals.Add(Data.DataHandler.DrawPointSign(backBrush, ExtremeSignPen, z2Points[j]));
                }
            }

            else
            {
                z9Points = GaitScanData.FindExtremePoints(9, Data.Enum.DirectionMode.Y_DOWN, new Point(CroppingRectangle.X, CroppingRectangle.Y), AnalysisModeFootPrintSize, Offset);
                for (int j = 0; j < z9Points.Count; j++)
                {
                    if (bShowCPEI)
                        visuals.Add(Data.DataHandler.DrawPointSign(backBrush, ExtremeSignPen, z9Points[j]));
                }

                z10Points = GaitScanData.FindExtremePoints(10, Data.Enum.DirectionMode.Y_UP, new Point(CroppingRectangle.X, CroppingRectangle.Y), AnalysisModeFootPrintSize, Offset);
                for (int j = 0; j < z10Points.Count; j++)
                {
                    if (bShowCPEI)
                        visuals.Add(Data.DataHandler.DrawPointSign(backBrush, ExtremeSignPen, z10Points[j]));
                }

                z3Points = GaitScanData.FindExtremePoints(3, Data.Enum.DirectionMode.Y_DOWN, new Point(CroppingRectangle.X, CroppingRectangle.Y), AnalysisModeFootPrintSize, Offset);
                for (int j = 0; j < z3Points.Count; j++)
                {
                    if (bShowCPEI)
                        visuals.Add(Data.DataHandler.DrawPointSign(backBrush, ExtremeSignPen, z3Points[j]));
                }

                z7Points = GaitScanData.FindExtremePoints(7, Data.Enum.DirectionMode.Y_UP, new Point(CroppingRectangle.X, CroppingRectangle.Y), AnalysisModeFootPrintSize, Offset);
                for (int j = 0; j < z7Points.Count; j++)
                {
                    if (bShowCPEI)
                        visuals.Add(Data.DataHandler.DrawPointSign(backBrush, ExtremeSignPen, z7Points[j]));
                }

                z1Points = GaitScanData.FindExtremePoints(1, Data.Enum.DirectionMode.Y_DOWN, new Point(CroppingRectangle.X, CroppingRectangle.Y), AnalysisModeFootPrintSize, Offset);
                for (int j = 0; j < z1Points.Count; j++)
                {
                    if (bShowCPEI)
                        visuals.Add(Data.DataHandler.DrawPointSign(backBrush, ExtremeSignPen, z1Points[j]));
                }

                z2Points = GaitScanData.FindExtremePoints(2, Data.Enum.DirectionMode.Y_UP, new Point(CroppingRectangle.X, CroppingRectangle.Y), AnalysisModeFootPrintSize, Offset);
                for (int j = 0; j < z2Points.Count; j++)
                {
                    if (bShowCPEI)
                        visuals.Add(Data.DataHandler.DrawPointSign(backBrush, ExtremeSignPen, z2Points[j]));
                }
            }
        }
        #endregion

        #region Footpressure Time Zone
        /// <summary>
        /// Rebuilds OriginalBitmapSource from one zone's buffer on a transparent background and
        /// redraws it at factor 1. The buffer list is emptied once the bitmap is built.
        /// </summary>
        protected void ZoneRegion(int zoneIndex)
        {
            List<float> Buffer = GaitScanData.ZoneRegionBuffer(zoneIndex);
            OriginalBitmapSource = Data.DataHandler.GetZones(Buffer, null, Colors.Transparent);
            DrawBuffer(true, 1d);
            Buffer.Clear();
        }
        #endregion

        #region Marker H4 M2
        /// <summary>
        /// Finds the H4 and M2 markers and stores them on GaitScanData in screen coordinates, using
        /// the same crop, scale and Offset mapping as the COP points.
        /// </summary>
        private void CalculateH4M2()
        {
            try
            {
                Point M2 = new Point();
                Point H4 = new Point();

                // This overload takes no crop or offset arguments. The chosen points are mapped to
                // screen explicitly at the end.
                List<Point> MaximumHeights = Helper.FindMaximumHeights(GaitScanData.FindExtremePoints(9));
                List<Point> MinimumHeights = Helper.FindMinimumHeights(GaitScanData.FindExtremePoints(5));

                // Left foot: H4 comes from FindMinimumWidth over zone 9's maximum-height points,
                // and M2 from FindMaximumWidth over zone 5's minimum-height points. A right foot
                // swaps the two helpers.
                if (GaitScanData.currentLeftOrRight == Data.LeftOrRight.Left)
                {
                    H4 = Helper.FindMinimumWidth(MaximumHeights);
                    M2 = Helper.FindMaximumWidth(MinimumHeights);
                }
                else
                {
                    H4 = Helper.FindMaximumWidth(MaximumHeights);
                    M2 = Helper.FindMinimumWidth(MinimumHeights);
                }

                Size AnalysisModeFootPrintSize = new Size();
                AnalysisModeFootPrintSize.Height = (float)RelativeSize.Height / CroppingRectangle.Height;
                AnalysisModeFootPrintSize.Width = (float)RelativeSize.Width / CroppingRectangle.Width;

                // Same mapping as the COP points, for example (H4.X - crop X) * 4 + Offset.X when
                // the width scale is 4. H4Point is assigned before M2Point.
                GaitScanData.H4Point = new Point((H4.X - CroppingRectangle.X) * AnalysisModeFootPrintSize.Width +
                    Offset.X, (H4.Y - CroppingRectangle.Y) * AnalysisModeFootPrintSize.Height + Offset.Y);
                GaitScanData.M2Point = new Point((M2.X - CroppingRectangle.X) * AnalysisModeFootPrintSize.Width +
                    Offset.X, (M2.Y - CroppingRectangle.Y) * AnalysisModeFootPrintSize.Height + Offset.Y);
            }
            catch (Exception ex)
            {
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
            return;
        }
        #endregion
        #endregion
    }
}
