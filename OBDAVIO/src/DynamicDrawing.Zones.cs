/*
 * Turns the zone buffer, which holds one zone number per sensor cell, into WPF DrawingVisuals that
 * are appended to the shared visuals collection of this element. ShowZones1 paints the zones as a
 * bitmap and ShowZones2 paints them as filled polygons; both then add labels and the overlays
 * switched on in the app settings. Zone shapes come from FindExtremePoints, which picks the corner
 * cells of one zone and maps them to screen space through CroppingRectangle, RelativeSize and
 * Offset. ShowZone passes those points through Helper.FindPolyGonExtremePoints, while
 * ShowZoneBorder first chains them with OrderExtremePoints. Every draw routine only appends to
 * visuals, so callers that want a fresh picture clear first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Data;
using Data.Enum;
using System.Globalization;

namespace OBDAVIO
{
    public partial class DynamicDrawing : FrameworkElement
    {
        /// <summary>
        /// Bitmap view: the zone image is drawn at the given opacity, then labels, then each
        /// optional overlay whose setting is on. Unlike ShowZones2, this view also draws the
        /// optimal COP.
        /// </summary>
        public void ShowZones1(double opacity)
        {
            currentActionMode = ActionMode.HeatMapS1;
            Globals.CurrentDynamicDisplayMode = DynamicDisplayMode.HeatMapS1;          
          
            // Passing null here, against Colors.LightGray in ShowZoneImageInGray, is the only
            // difference between the coloured and the gray bitmap calls in this file.
            OriginalBitmapSource = DataHandler.GetZones(GaitScanData.ZoneBuffer,null, Colors.Transparent);
            DrawBuffer(true, opacity);
            CalculateH4M2();
            ShowZoneText();
                        
            // Each overlay block below is independent, so any mix of settings works; they are
            // appended in this fixed order.
            if (Model.AppSettings.ShowFootAxis)
            {
                DrawFootAxis();
                ShowAngle();
            }

            if (Model.AppSettings.ShowOptimalCOP)
            {
                DrawOptimalCOP();
            }

            if (Model.AppSettings.ShowCOPLine)
            {
                DrawCOPLine();
                DrawCOPScatter();
            }

            if (Model.AppSettings.ShowZoneCOP)
            {
                DrawCOPZoneEllipse();
            }

            if (Model.AppSettings.ShowZoneMOP)
            {
                DrawMOPZoneEllipse();
            }

            if (ShowPain)
            {
                AddPain();
            }

            if (ShowCallus)
            {
                AddCallus();
            }

            if (Model.AppSettings.ShowGaitAnalysis)
            {
                DrawGaitAnalysis();
            }
        }

        /// <summary>
        /// Polygon view: each zone is filled in its own colour at full opacity by
        /// ShowZonesInZoneColors. It takes no opacity and has no optimal COP overlay; the other
        /// overlays match ShowZones1.
        /// </summary>
        public void ShowZones2()
        {
            currentActionMode = ActionMode.HeatMapS2;
            Globals.CurrentDynamicDisplayMode = DynamicDisplayMode.HeatMapS2;                  
          
            ShowZonesInZoneColors();
            CalculateH4M2();
            ShowZoneText();

            if (Model.AppSettings.ShowFootAxis)
            {
                DrawFootAxis();
                ShowAngle();
            }
           
            if (Model.AppSettings.ShowCOPLine)
            {
                DrawCOPLine();
                DrawCOPScatter();
            }

            if (Model.AppSettings.ShowZoneCOP)
            {
                DrawCOPZoneEllipse();
            }

            if (Model.AppSettings.ShowZoneMOP)
            {
                DrawMOPZoneEllipse();
            }

            if (ShowPain)
            {
                AddPain();
            }

            if (ShowCallus)
            {
                AddCallus();
            }

            if (Model.AppSettings.ShowGaitAnalysis)
            {
                DrawGaitAnalysis();
            }
        }

        /// <summary>
        /// Draws the full COP path twice on one geometry, first with a 6-wide white pen and then
        /// with a 3-wide red pen, so the red line keeps a 1.5-unit white edge on each side.
        /// </summary>
        private void DrawCOPLine()
        {
            DrawingVisual visual1 = new DrawingVisual();
            DrawingContext dc = visual1.RenderOpen();

            Pen penBrushRed = new Pen(DynamicDrawing.BrushFactory.COPLine, 3);
            Pen penBrushWhite = new Pen(DynamicDrawing.BrushFactory.White, 6);

            Size RectSize = new Size();
            // Screen size of one sensor cell: the drawing area divided by the number of cropped
            // cells, e.g. a width of 300 over 60 cells gives 5 units per cell. The same formula
            // appears in every method below that maps cells to screen space.
            RectSize.Height = RelativeSize.Height / CroppingRectangle.Height;
            RectSize.Width = RelativeSize.Width / CroppingRectangle.Width;

            Geometry COPLine = DataHandler.GetCOPLine(GaitScanData.COPPoints, new Point(CroppingRectangle.X, CroppingRectangle.Y), RectSize, Offset, RelativeSize);
            dc.DrawGeometry(null, penBrushWhite, COPLine);
            dc.DrawGeometry(null, penBrushRed, COPLine);
            // The drawing context has to be closed for the drawn content to be committed to the
            // visual.
            dc.Close();

            visuals.Add(visual1);

        }

        /// <summary>
        /// Overload that hands the index j, the same white and red pens and the same cell scaling
        /// to DataHandler.DrawCOPLine and appends the visual it returns.
        /// </summary>
        protected void DrawCOPLine(int j)
        {
            Pen penBrushRed = new Pen(DynamicDrawing.BrushFactory.COPLine, 3);
            Pen penBrushWhite = new Pen(DynamicDrawing.BrushFactory.White, 6);

            Size RectSize = new Size();
            RectSize.Height = RelativeSize.Height / CroppingRectangle.Height;
            RectSize.Width = RelativeSize.Width / CroppingRectangle.Width;

            visuals.Add(DataHandler.DrawCOPLine(penBrushRed, penBrushWhite, j, GaitScanData.COPPoints, new Point(CroppingRectangle.X, CroppingRectangle.Y), RectSize, Offset, RelativeSize));
        }
        
        /// <summary>
        /// Adds the COP points as a scatter drawn with a 1-wide black pen, using the same cell
        /// scaling as the COP line.
        /// </summary>
        protected void DrawCOPScatter()
        {
            Pen penBrushBlack = new Pen(DynamicDrawing.BrushFactory.Black, 1);
                       
            Size RectSize = new Size();
            RectSize.Height = RelativeSize.Height / CroppingRectangle.Height;
            RectSize.Width = RelativeSize.Width / CroppingRectangle.Width;            

            visuals.Add(DataHandler.DrawCOPScatter(penBrushBlack, GaitScanData.COPPoints, new Point(CroppingRectangle.X, CroppingRectangle.Y), RectSize, Offset, RelativeSize));
        }

        private void DrawCOPSign(int j)
        {
            // An index at or past the end of COPPoints adds nothing, so callers may step j beyond
            // the last point.
            if (j < this.GaitScanData.COPPoints.Count)
            {
                Size RectSize = new Size();
                RectSize.Height = RelativeSize.Height / CroppingRectangle.Height;
                RectSize.Width = RelativeSize.Width / CroppingRectangle.Width;
                visuals.Add(DataHandler.DrawPointSign(DynamicDrawing.BrushFactory.Black, this.GaitScanData.COPPoints[j], new Point(CroppingRectangle.X, CroppingRectangle.Y), RectSize, Offset, RelativeSize));
            }
        }
        
        /// <summary>
        /// Starts a new plate measurement, stores the id returned by PlateHandler in
        /// GaitScanData.StoreId and returns the sensor count it reports through the out parameter.
        /// </summary>
        int Start()
        {            
            int sensorCount = 0;
            this.GaitScanData.StoreId = PlateHandler.StartNewMeasurement(1, 24, out sensorCount);
            return sensorCount;
        }

        /// <summary>
        /// Returns the screen positions of the corner cells of one zone. A mask keeps the zone
        /// number in that zone's cells and 0 elsewhere, and the grid is then walked row by row,
        /// reading cells from the end of the buffer. A cell can pass several of the five tests and
        /// be added more than once, and the order follows the scan, not the outline.
        /// </summary>
        private List<Point> FindExtremePoints(int zoneIndex)
        {
            /* Below here in the end point collection goes all the points outputted by the find
                extreme points function. ZoneSum is the size of all the points in the collection */
            int zoneSum = 37636;
            List<float> allZonePoints = new List<float>();
            for (int i = 0; i < zoneSum; i++)
            {
                if (this.GaitScanData.ZoneBuffer[i] == zoneIndex)
                {
                    allZonePoints.Add(zoneIndex); //here we add only the points for the specific zone
                }
                else
                {
                    allZonePoints.Add(0); //the rest of the points are zero, for example for zone 1, we have 1 until zone n that is zero
                }
            }
            Size TheRectSize = new Size();
            TheRectSize.Height = RelativeSize.Height / CroppingRectangle.Height;
            TheRectSize.Width = RelativeSize.Width / CroppingRectangle.Width;

            int XCropping = CroppingRectangle.X;
            int YCropping = CroppingRectangle.Y;
            List<Point> endPointCollection = new List<Point>();

            // Adding all the extreme points from the Zone buffer to their right spots on the Collection, adding offset while creating new collection
            for (int i = 0; i < TcsConstants.NUMBER_OF_SENSORS; i++)
            {
                // Start of row i. With foundindex below, i = 0 and j = 0 read index 37635, the
                // last cell, and j = 1 reads 37634, so each row is read right to left.
                int firstIndex = i * TcsConstants.NUMBER_OF_SENSORS;
                for (int j = 0; j < TcsConstants.NUMBER_OF_SENSORS; j++)
                {
                    int foundindex = 37636 - j - firstIndex - 1;//the original point starts from the bottom-right so we mirror it
                    if (allZonePoints[foundindex] == zoneIndex)
                    {
                        // Convex corner: the cell misses a horizontal neighbour and a vertical
                        // neighbour in the zone. A cell on a straight edge keeps both horizontal
                        // or both vertical neighbours and fails this test.
                        if (((MaskAt(allZonePoints, foundindex - 1) == 0) || (MaskAt(allZonePoints, foundindex + 1) == 0)) && ((MaskAt(allZonePoints, foundindex - TcsConstants.NUMBER_OF_SENSORS) == 0) || (MaskAt(allZonePoints, foundindex + TcsConstants.NUMBER_OF_SENSORS) == 0)))
                        {   
                            // Column j is mirrored again as NUMBER_OF_SENSORS - j, while row i is
                            // used as is; both are shifted by the crop origin, scaled by the cell
                            // size and moved by Offset.
                            endPointCollection.Add(new Point(((TcsConstants.NUMBER_OF_SENSORS - j) - XCropping) * TheRectSize.Width + Offset.X, ((i) - YCropping) * TheRectSize.Height + Offset.Y));
                        }
                        // The four tests below find concave corners: one diagonal neighbour lies
                        // outside the zone while the vertical and horizontal neighbours on that
                        // side are inside it.
                        if (((MaskAt(allZonePoints, foundindex - TcsConstants.NUMBER_OF_SENSORS - 1) == 0) && (MaskAt(allZonePoints, foundindex - TcsConstants.NUMBER_OF_SENSORS) != 0) && !(MaskAt(allZonePoints, foundindex - 1) == 0)))
                        {
                            endPointCollection.Add(new Point(((TcsConstants.NUMBER_OF_SENSORS - j) - XCropping) * TheRectSize.Width + Offset.X, ((i) - YCropping) * TheRectSize.Height + Offset.Y));
                        }
                        if (((MaskAt(allZonePoints, foundindex - TcsConstants.NUMBER_OF_SENSORS + 1) == 0) && (MaskAt(allZonePoints, foundindex - TcsConstants.NUMBER_OF_SENSORS) != 0) && !(MaskAt(allZonePoints, foundindex + 1) == 0)))
                        {
                            endPointCollection.Add(new Point(((TcsConstants.NUMBER_OF_SENSORS - j) - XCropping) * TheRectSize.Width + Offset.X, ((i) - YCropping) * TheRectSize.Height + Offset.Y));
                        }
                        if (((MaskAt(allZonePoints, foundindex + TcsConstants.NUMBER_OF_SENSORS + 1) == 0) && (MaskAt(allZonePoints, foundindex + TcsConstants.NUMBER_OF_SENSORS) != 0) && !(MaskAt(allZonePoints, foundindex + 1) == 0)))
                        {
                            endPointCollection.Add(new Point(((TcsConstants.NUMBER_OF_SENSORS - j) - XCropping) * TheRectSize.Width + Offset.X, ((i) - YCropping) * TheRectSize.Height + Offset.Y));
                        }
                        if (((MaskAt(allZonePoints, foundindex + TcsConstants.NUMBER_OF_SENSORS - 1) == 0) && (MaskAt(allZonePoints, foundindex + TcsConstants.NUMBER_OF_SENSORS) != 0) && !(MaskAt(allZonePoints, foundindex - 1) == 0)))
                        {
                            endPointCollection.Add(new Point(((TcsConstants.NUMBER_OF_SENSORS - j) - XCropping) * TheRectSize.Width + Offset.X, ((i) - YCropping) * TheRectSize.Height + Offset.Y));
                        }                      
                    }
                }
            }
            // The mask is only needed for the scan, so it is emptied before the points are
            // returned.
            allZonePoints.Clear();
            allZonePoints = null;

            return endPointCollection;
        }

        // Cells outside the mask count as empty.
        private static float MaskAt(List<float> mask, int index)
        {
            // Besides mapping out-of-range cells to 0, this keeps the neighbour tests from
            // throwing at index -1 or past the end of the mask.
            return (index >= 0 && index < mask.Count) ? mask[index] : 0;
        }

        /* This method orders the extreme points so that each point is connected to the next one.
            We start at the last found point, looking for either y or x coordinate to match. This is done until there is only
            one point left or no matching point is found.
        */
        private List<Point> OrderExtremePoints(int zoneIndex)
        {
            
            // Direction memory: atemptingInverse holds whether the last step along a row went
            // toward smaller X, and ySearchInverse whether the last step along a column went
            // toward smaller Y. Both pick which side to prefer when several candidates share a
            // coordinate.
            bool atemptingInverse = false;
            bool ySearchInverse = false;

            // flags used for checking if certain coordinates have already been checked
            bool xChecked = false;
            // xChecked and yChecked alternate so that a step along a column (same X) is normally
            // followed by a search along a row (same Y), and the other way round; both start
            // false, so the first pass looks on both axes.
            bool yChecked = false;

            // next always indexes the last point in polyPoints: each pass appends one point and
            // then adds 1 to next.
            int next = 0;
            // create global lists for retaining points
            List<Point> collectOnX = new List<Point>();
            List<Point> collectOnY = new List<Point>();

            //create the final list which has it's points graphically connected to the next one
            List<Point> polyPoints = new List<Point>();

            // An empty result leaves polyPoints empty and the loop stops at once, since both
            // candidate lists stay empty. A single point is returned alone.
            List<Point> point = FindExtremePoints(zoneIndex);

            // this is done for initialization since we have no "last" point
            if (point.Count > 0)
            {
                polyPoints.Add(point[next]); // again, for initialization.
                point.RemoveAt(0);
            }

            while (true)
            {
                // The last remaining point is appended without a coordinate match, closing the
                // chain.
                if (point.Count == 1)
                {
                    polyPoints.Add(point[0]);
                    break;
                }
                else
                {
                    collectOnX.Clear();
                    collectOnY.Clear();
                    foreach (Point ePoint in point)
                    { // go through each to find points with the same y and x

                        // Setting xChecked inside this scan means that, while yChecked is false,
                        // only the first same-X point is collected and later points are tested on
                        // Y instead.
                        if ((yChecked | !(xChecked)))
                        {
                            if (ePoint.X == polyPoints[next].X)
                            {
                                collectOnX.Add(ePoint);
                                xChecked = true;
                            }
                        }
                        if (!(yChecked) | xChecked)
                        {
                            if (ePoint.Y == polyPoints[next].Y)
                            {
                                collectOnY.Add(ePoint);
                            }
                        }
                    }
                    // One same-X candidate: step along the column. polyPoints[next] is still the
                    // previous point here, because next is advanced only at the end of the pass.
                    if (collectOnX.Count == 1)
                    {
                        xChecked = true;
                        yChecked = false;
                        polyPoints.Add(collectOnX[0]);
                        point.Remove(collectOnX[0]);
                        ySearchInverse = (collectOnX[0].Y <= polyPoints[next].Y); // order found, place the search in inverse
                    }
                    else if (collectOnY.Count == 1) // if one point has been found, just move to the next
                    {
                        xChecked = false;
                        yChecked = true;
                        polyPoints.Add(collectOnY[0]);
                        point.Remove(collectOnY[0]);
                        atemptingInverse = (collectOnY[0].X <= polyPoints[next].X);
                    }
                    else
                    {
                        // No point shares X or Y with the last one, so the chain ends and any
                        // points left over are dropped.
                        if (collectOnX.Count == 0 && collectOnY.Count == 0)
                        {
                            break;
                        }
                        else
                        {
                            // Several same-X candidates: keep those on the side of the last Y
                            // step, e.g. from Y = 10 with candidates at 4, 14 and 20 and
                            // ySearchInverse false, 14 and 20 stay.
                            if (collectOnX.Count > 1)
                            {
                                collectOnY.Clear();
                                while (true)
                                {
                                    foreach (Point ePoint in collectOnX)
                                    {
                                        if (ySearchInverse)
                                        {
                                            if (ePoint.Y <= polyPoints[next].Y)
                                            {
                                                collectOnY.Add(ePoint);
                                            }
                                        }
                                        else
                                        {
                                            if (ePoint.Y >= polyPoints[next].Y)
                                            {
                                                collectOnY.Add(ePoint);
                                            }
                                        }
                                    }
                                    // No candidate lay on the preferred side, so the side is
                                    // flipped and the scan is run again. Each candidate satisfies
                                    // one of the two comparisons, so the second try always finds
                                    // one and the loop ends.
                                    if (collectOnY.Count < 1)
                                    {
                                        ySearchInverse = !ySearchInverse;
                                    }
                                    else
                                    { break; }
                                 }
                                 // Nearest candidate by Y wins; on a tie the first one in list
                                 // order is kept.
                                 Point collectOnYPoint = collectOnY[0];
                                 foreach (Point ePoint in collectOnY)
                                 {
                                     if (Math.Abs(ePoint.Y - polyPoints[next].Y) < Math.Abs(collectOnYPoint.Y - polyPoints[next].Y))
                                     { collectOnYPoint = ePoint; }
                                 }
                                 xChecked = true;
                                 yChecked = false;
                                 polyPoints.Add(collectOnYPoint);
                                 point.Remove(collectOnYPoint);
                                 ySearchInverse = (collectOnYPoint.Y <= polyPoints[next].Y); // order found, place the search in inverse
                             }
                             else
                             {
                                 // Only reached with no same-X candidate and two or more same-Y
                                 // candidates; mirrors the branch above on the X axis using
                                 // atemptingInverse.
                                 collectOnX.Clear();
                                 while (true)
                                 {
                                     foreach (Point ePoint in collectOnY)
                                     { // go through each to find points with the same y and x
                                         if (atemptingInverse)
                                         {
                                             if (ePoint.X <= polyPoints[next].X)
                                             {
                                                 collectOnX.Add(ePoint);
                                             }
                                         }
                                         else
                                        {
                                             if (ePoint.X >= polyPoints[next].X)
                                             {
                                                 collectOnX.Add(ePoint);
                                             }
                                         }
                                     }
                                     if (collectOnX.Count < 1)
                                     {
                                         atemptingInverse = !atemptingInverse;
                                    }
                                    else
                                    { break; }
                                 }
                                 Point collectOnXPoint = collectOnX[0];
                                 foreach (Point ePoint in collectOnX)
                                 {
                                     if (Math.Abs(ePoint.X - polyPoints[next].X) < Math.Abs(collectOnXPoint.X - polyPoints[next].X))
                                     { collectOnXPoint = ePoint; }
                                 }
                                 xChecked = false;
                                 yChecked = true;
                                 polyPoints.Add(collectOnXPoint);
                                 point.Remove(collectOnXPoint);
                                 atemptingInverse = (collectOnXPoint.X <= polyPoints[next].X);
                             }
                         }
                    }
                    next += 1;
                    // Keep chaining while points remain; once the list is empty the chain is
                    // complete.
                    if (point.Count >= 1)
                    { continue; }
                    break;
                }
            }
            collectOnX.Clear();
            collectOnY.Clear();
            point.Clear();
            point = null;
            collectOnX = null;
            collectOnY = null;
            return polyPoints;
        }

        /// <summary>
        /// Unordered corner points for one zone, passed through Helper.FindPolyGonExtremePoints
        /// before ShowZone draws them as a filled polygon.
        /// </summary>
        private List<Point> GetZonesArea(int ZoneIndex)
        {
            List<Point> ocP = FindExtremePoints(ZoneIndex);
            return Helper.FindPolyGonExtremePoints(ocP);
        }
           
        /// <summary>
        /// Clears the element, then fills zones 1 to 10 in their own colours with a 1-wide black
        /// outline.
        /// </summary>
        private void ShowZonesInZoneColors()
        {            
            DrawBuffer(false, 1.0);
            Clear();

            for (int j = 1; j <= 10; j++)
            {
                ShowZone(j, DataHandler.GetZoneColor(j), new Pen(Brushes.Black, 1));                 
            }
        }

        /// <summary>
        /// Same as ShowZonesInZoneColors but light gray with no outline, so zones highlighted
        /// afterwards stand out.
        /// </summary>
        private void ShowZonesInGray()
        {
            DrawBuffer(false, 1.0);
            Clear();

            for (int j = 1; j <= 10; j++)
            {
                ShowZone(j, Colors.LightGray, null);
            }
        }

        /// <summary>
        /// Gray bitmap version of the zones, drawn at full opacity after clearing.
        /// </summary>
        private void ShowZoneImageInGray()
        {
            Clear();
            OriginalBitmapSource = DataHandler.GetZones(GaitScanData.ZoneBuffer,Colors.LightGray, Colors.Transparent);
            DrawBuffer(true, 1.0);
        }

        private void ShowZone(int ZoneIndex , Color Color, Pen Pen)
        {
            List<Point> ocP = GetZonesArea(ZoneIndex);

            // Fewer than three points cannot enclose an area, so nothing is drawn for that zone.
            if (ocP.Count > 2)
            {
                StreamGeometry drawingGeometry = new StreamGeometry();
                using (StreamGeometryContext ctx = drawingGeometry.Open())
                {
                    ctx.BeginFigure(ocP[0], true, true);
                    // The figure is closed and filled; ocP[0] is both the start point and the
                    // first segment target.
                    ctx.PolyLineTo(ocP, true, true);
                }
                System.Windows.Media.DrawingVisual visual1 = new System.Windows.Media.DrawingVisual();
                DrawingContext dc = visual1.RenderOpen();

                Brush brush = new SolidColorBrush
                {
                    Color = Color
                };

                dc.DrawGeometry(brush, Pen, drawingGeometry);
                visuals.Add(visual1);
                dc.Close();
                ocP.Clear();
            }
            ocP = null;
        }

        /// <summary>
        /// Outline of one zone, built from the chained points of OrderExtremePoints, stroked with
        /// the given pen, left unfilled and drawn at the given opacity.
        /// </summary>
        private void ShowZoneBorder(int ZoneIndex, Pen Pen, double opacity)
        {
            List<Point> ocP = OrderExtremePoints(ZoneIndex);
            if (ocP.Count > 2)
            {

                StreamGeometry drawingGeometry = new StreamGeometry();
                using (StreamGeometryContext ctx = drawingGeometry.Open())
                {
                    ctx.BeginFigure(ocP[0], true, true);
                    ctx.PolyLineTo(ocP, true, true);
                }

                System.Windows.Media.DrawingVisual visual1 = new System.Windows.Media.DrawingVisual();
                visual1.Opacity = opacity;
                DrawingContext dc = visual1.RenderOpen();
                dc.DrawGeometry(null, Pen, drawingGeometry);
                visuals.Add(visual1);
                dc.Close();
                ocP.Clear();
            }
            ocP = null;
        }

        /// <summary>
        /// Outlines zones 1 to 10 except zone 8 with a 2-wide black pen. Existing visuals are
        /// cleared only when opacity is 1 or more, so a partly transparent overlay keeps what is
        /// already drawn below it.
        /// </summary>
        private void ShowAllZoneBorders(double opacity)
        {
            currentActionMode = ActionMode.HeatMapOverlay;
            Globals.CurrentDynamicDisplayMode = DynamicDisplayMode.Overlay;            

            DrawBuffer(false, opacity);
            if (opacity >= 1)
            {
                Clear();
            }

            for (int i = 1; i <= 10; i++)
            {
                if (i != 8)
                {
                    ShowZoneBorder(i, new Pen(Brushes.Black, 2), opacity);
                }
            }
        }

        public void ShowOverlay()
        {
            // Full-opacity max frame first; the borders at 0.4 then skip Clear, so the frame stays
            // beneath them.
            ShowMaxFrame(1.0); //opacity 1 
            ShowAllZoneBorders(0.4); //opacity 0.4
        }

        /// <summary>
        /// Writes the brief label of each of zones 1 to 10 through SetZoneLabels.
        /// </summary>
        private void ShowZoneText()
        {
            for (int k = 1; k <= 10; k++)
            {
                SetZoneLabels(k, DataHandler.ZoneLabelBrief(k));
            }
        }
        
        /// <summary>
        /// Places text inside one zone. The mask is scanned for the first and last cells of zone k
        /// and for the zone cells with the smallest and largest remainder modulo 194. If zone k has
        /// no cells every index stays 0.
        /// </summary>
        private void SetZoneLabels(int k, string text)
        {
            //Find the points of a given zone
            List<float> allZonePoints = new List<float>();
            // The buffer is read over a fixed length of 37636 cells.
            for (int i = 0; i < 37636; i++)
            {
                if (this.GaitScanData.ZoneBuffer[i] == k)
                {
                    allZonePoints.Add(k);
                }
                else
                {
                    allZonePoints.Add(0);
                }
            }

            //Find non zero highest and lowest points inxd the zone buffer
            int minIndex = 0;
            int maxIndex = 0;

            for (int i = 0; i < allZonePoints.Count; i++)
            {
                if (allZonePoints[i] == k)
                {
                    minIndex = i;
                    break;
                }
            }

            for (int i = allZonePoints.Count - 1; i >= minIndex; i--)
            {
                if (allZonePoints[i] == k)
                {
                    maxIndex = i;
                    break;
                }
            }

            //Find non zero right most and left most points inxd the zone buffer
            int maxRightIndex = minIndex;
            // Tracks the zone cell with the smallest remainder modulo 194, e.g. index 390 gives 2.
            // The next loop tracks the largest.
            for (int i = minIndex; i < allZonePoints.Count; i++)
            {
                if (allZonePoints[i] == k)
                {
                    double point1 = (double)i % 194d;
                    double point2 = (double)maxRightIndex % 194d;
                    if (point1 < point2)
                    {
                        maxRightIndex = i;
                    }
                }
            }

            int minLeftIndex = minIndex;
            for (int i = minIndex; i < allZonePoints.Count; i++)
            {
                if (allZonePoints[i] == k)
                {
                    double point1 = (double)i % 194d;
                    double point2 = (double)minLeftIndex % 194d;
                    if (point2 < point1)
                    {
                        minLeftIndex = i;
                    }
                }
            }

            //Make bound box rectangle
            double minleftX = minIndex / TcsConstants.NUMBER_OF_SENSORS;
            // Row is the index divided by NUMBER_OF_SENSORS in integer division; the remainder
            // against 194 of that row start gives the column.
            double minleftY = (double)minIndex - minleftX * 194d;

            double maxleftX = maxIndex / TcsConstants.NUMBER_OF_SENSORS;
            double maxleftY = (double)maxIndex - maxleftX * 194d;

            double maxRightX = maxRightIndex / TcsConstants.NUMBER_OF_SENSORS;
            double maxRightCoord = (double)maxRightIndex - maxRightX * 194d;

            double minLeftX = minLeftIndex / TcsConstants.NUMBER_OF_SENSORS;
            double minLeftY = (double)minLeftIndex - minLeftX * 194d;

            Size RectSize = new Size();
            RectSize.Height = RelativeSize.Height / CroppingRectangle.Height;
            RectSize.Width = RelativeSize.Width / CroppingRectangle.Width;
            int XCropping = CroppingRectangle.X;
            int YCropping = CroppingRectangle.Y;

            // x and x1 come from the two extreme columns; y and y1 flip the first and last rows
            // with NUMBER_OF_SENSORS minus the row before scaling.
            double x = (maxRightCoord - XCropping) * RectSize.Width  + Offset.X;
            double x1 = (minLeftY - XCropping) * RectSize.Width + Offset.X;
            double y = (TcsConstants.NUMBER_OF_SENSORS - minleftX - YCropping) * RectSize.Height + Offset.Y;
            double y1 = (TcsConstants.NUMBER_OF_SENSORS - maxleftX - YCropping) * RectSize.Height + Offset.Y;

            // Font is 10 times the smaller cell side. The text is centred between the bounds,
            // moved left by 5 per character, lifted by two font sizes and lowered by 5 for each
            // zone number to stagger the labels.
            double fontsize = 10 * Math.Min(RectSize.Height, RectSize.Width);
            Color zoneColor = DataHandler.GetZoneColor(k);
            // Text colour is the RGB inverse of the zone colour, e.g. (200, 40, 0) gives (55, 215,
            // 255).
            Color textColor = Color.FromRgb((byte)(255 - zoneColor.R), (byte)(255 - zoneColor.G), (byte)(255 - zoneColor.B));
            // A mid-gray zone colour, with every channel from 119 to 137, inverts to almost the
            // same gray, e.g. 128 to 127, so black is used instead.
            if (zoneColor.R < 138 && zoneColor.R > 118 && zoneColor.B < 138 && zoneColor.B > 118 && zoneColor.G < 138 && zoneColor.G > 118)
            {
                textColor = Colors.Black;
            }
            //Put text in the center of shape 
            System.Windows.Media.Visual visual1 = DataHandler.DrawText(new SolidColorBrush(textColor), fontsize, new Size(_parent.ActualWidth, _parent.ActualHeight), text, "Verdana", new Point((x + x1)/2 - (text.Length*5), -2 * fontsize + (y + y1) / 2 + k * 5));
            visuals.Add(visual1);
            allZonePoints.Clear();
            
        }

        /// <summary>
        /// Shows zones zoneIndex1 and zoneIndex2 in colour over gray zones and writes timing ratios
        /// below them. The action mode is looked up by name as Zone followed by both numbers,
        /// ignoring case; Enum.Parse throws if no such member exists.
        /// </summary>
        public void ShowZoneArea(double fontsize,int zoneIndex1, int zoneIndex2)
        {
            double actualHeight = _parent.ActualHeight - 100;
            // Text lines sit at 100 above the parent's bottom, clamped to 0 when the parent is
            // shorter than that.
            if (actualHeight < 0) { actualHeight = 0; }

            currentActionMode = (ActionMode) Enum.Parse(typeof(ActionMode),"Zone" + zoneIndex1.ToString(CultureInfo.InvariantCulture) + "_" + zoneIndex2.ToString(CultureInfo.InvariantCulture), true);
            
            ShowZonesInGray();
            ShowZone(zoneIndex1, DataHandler.GetZoneColor(zoneIndex1), new Pen(DynamicDrawing.BrushFactory.Black, 2));
            ShowZone(zoneIndex2, DataHandler.GetZoneColor(zoneIndex2), new Pen(DynamicDrawing.BrushFactory.Black, 2));
            
            Size RectSize = new Size();
            RectSize.Height = RelativeSize.Height / CroppingRectangle.Height;
            RectSize.Width = RelativeSize.Width / CroppingRectangle.Width;

            double zonetext = fontsize;
            // Both divisors must be non-zero; otherwise only the no-zone message is drawn.
            if (GaitScanData.TimingVars[15] != 0 && GaitScanData.TimingVars[14] != 0)
            {
                double ratio = GaitScanData.TimingVars[7] / GaitScanData.TimingVars[15];
                System.Windows.Media.Visual visual;
                visual = DataHandler.DrawText(DynamicDrawing.BrushFactory.Blue, zonetext, new Size(_parent.ActualWidth, _parent.ActualHeight), TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_PeakTimeRatio + " = " + string.Format("{0:0.00}", ratio), "Verdana", new Point(25 , actualHeight));
                visuals.Add(visual);
              
                ratio = GaitScanData.TimingVars[6] / GaitScanData.TimingVars[14];
                visual = DataHandler.DrawText(DynamicDrawing.BrushFactory.Purple, zonetext, new Size(_parent.ActualWidth, _parent.ActualHeight), TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_DurationTimeRatio + " = " + string.Format("{0:0.00}", ratio), "Verdana", new Point(25, actualHeight + 30 ));
                visuals.Add(visual);
              

                // T1 and M1 are the shares of entries 0 and 2 in their sum, e.g. 30 and 10 give
                // 75% and 25% and a ratio of 3.00. A zero sum leaves all three at 0, and a zero M1
                // leaves the ratio at 0.
                float T1plusM1 = GaitScanData.RelativeMELRORELImpulse[0] + GaitScanData.RelativeMELRORELImpulse[2];

                float T1 = 0;
                float M1 = 0;
                float ratioT1M1 = 0;


                if(T1plusM1 != 0)
                {
                    T1 = GaitScanData.RelativeMELRORELImpulse[0] * 100 / T1plusM1;
                    M1 = GaitScanData.RelativeMELRORELImpulse[2] * 100 / T1plusM1;
                    if(M1 != 0)
                    {
                        ratioT1M1 = T1 / M1;
                    }
                    
                }

                visual = DataHandler.DrawText(DynamicDrawing.BrushFactory.Black, zonetext, new Size(_parent.ActualWidth, _parent.ActualHeight), TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_T1M1Ratio + " = " + string.Format("{0:0.00}", ratioT1M1), "Verdana", new Point(25 , actualHeight - 30));
                visuals.Add(visual);

                // Adds the percentages as extra labels for zones 1 and 3.
                SetZoneLabels(1, string.Format("{0:0.0}%", T1));
                SetZoneLabels(3, string.Format("{0:0.0}%", M1));
            }
            else
            {
                System.Windows.Media.Visual visual;
                visual = DataHandler.DrawText(DynamicDrawing.BrushFactory.Black, zonetext, new Size(_parent.ActualWidth, _parent.ActualHeight), TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_NoZoneDetected, "Verdana", new Point(25, actualHeight));
                visuals.Add(visual);                
            }
        }

        /// <summary>
        /// Font size from the cell size: 6 times the smaller side, e.g. 2.5 gives 15. Results above
        /// 20 are capped at 20, and a zero-size cropping rectangle leaves the size at 0, which also
        /// becomes 20.
        /// </summary>
        public double getFontSize()
        {
            Size RectSize = new Size();
            if (CroppingRectangle.Height != 0 && CroppingRectangle.Width != 0)
            {
                RectSize.Height = RelativeSize.Height / CroppingRectangle.Height;
                RectSize.Width = RelativeSize.Width / CroppingRectangle.Width;
            }
            double fontSize = 6 * Math.Min(RectSize.Height, RectSize.Width);
            if (fontSize > 20 || fontSize == 0)
            { fontSize = 20; }
            return fontSize;
        }
    }
}
