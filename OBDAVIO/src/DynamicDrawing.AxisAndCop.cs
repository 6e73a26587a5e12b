/*
 * Draws the foot-scan overlays onto the shared `visuals` list: the foot axis, the toe angle,
 * per-zone peak and centre-of-pressure markers, a pressure-path curve, and pain and callus icons.
 * It also fills the displayed Angle, ToeInfo and gait-phase properties. Every marker maps
 * sensor-grid coordinates to drawing coordinates the same way: subtract the CroppingRectangle
 * origin, multiply by RelativeSize divided by the CroppingRectangle size, then add Offset.
 * DrawFootAxis must run before ShowAngle, because ShowAngle reads the two `footAxisPoint` entries
 * that DrawFootAxis stores.
 */
using Facade;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using welvario.logger;
using System.Globalization;
using Data;
using OBDAVIO.Functions;

namespace OBDAVIO
{
	public partial class DynamicDrawing : FrameworkElement
	{
		/// <summary>
		/// Builds the axis line through M2Point and H4Point, clipped to the drawing's vertical
		/// band, and stores its ends in footAxisPoint[0] and footAxisPoint[1]. Any exception, such
		/// as an axis with no X in 0..1499 inside the band, is logged and leaves footAxisPoint
		/// unchanged.
		/// </summary>
		private void DrawFootAxis()
		{
			
			try
			{
				// The 6-wide white pen is drawn first and the 3-wide axis pen on top, so the axis
				// shows a white border.
				Pen footAxisPen = new Pen(BrushFactory.FootAxis, 3);
				Pen backgroundPen = new Pen(BrushFactory.White, 6);

				List<Point> maximumHeights = Helper.FindMaximumHeights(GaitScanData.FindExtremePoints(9));

				List<Point> minimumHeights = Helper.FindMinimumHeights(GaitScanData.FindExtremePoints(5));

				DrawingVisual visual1 = new DrawingVisual();
				
				DrawingContext context1 = visual1.RenderOpen();

				double X, Y;

				// The axis runs through M2Point and H4Point. If both share an X value the axis is
				// vertical and spans the full drawing height at that X.
				double slope = (GaitScanData.H4Point.Y - GaitScanData.M2Point.Y) / (GaitScanData.H4Point.X - GaitScanData.M2Point.X);
				bool verticalAxis = GaitScanData.H4Point.X == GaitScanData.M2Point.X;
				if (verticalAxis)
				{
					slope = double.PositiveInfinity;
				}

				List<Point> axisPoints = new List<Point>();

				// Samples integer X from 0 to 1499 and keeps points whose Y lies strictly inside
				// the band. For example, with M2 (100,50), H4 (120,450), Offset.Y 0 and height
				// 600, the slope is 20, and the kept points run from (98,10) to (127,590).
				for (int i = 0; i < 1500; i++)
				{
					X = i;
					Y = slope * (X - GaitScanData.M2Point.X) + GaitScanData.M2Point.Y;

					if (Y > Offset.Y && Y < Offset.Y + RelativeSize.Height)
					{
						axisPoints.Add(new Point(X, Y));
					}

				}
				// With an infinite slope, every sampled Y is ±infinity or NaN (at X equal to
				// M2.X), so none passes the band test. The two end points at the band's top and
				// bottom are added by hand instead.
				if (verticalAxis)
				{
					axisPoints.Add(new Point(GaitScanData.M2Point.X, Offset.Y));
					axisPoints.Add(new Point(GaitScanData.M2Point.X, Offset.Y + RelativeSize.Height));
				}
				// Orders the ends so that, by slope sign and foot side, footAxisPoint[0] and [1]
				// keep a consistent orientation. For the left foot with the example slope 20, [0]
				// is (98,10) and [1] is (127,590). A vertical axis counts as positive slope,
				// because +infinity > 0 holds.
				if (this.GaitScanData.currentLeftOrRight == LeftOrRight.Left)
				{
					if (slope > 0)
					{
						footAxisPoint[0] = axisPoints[0];
						footAxisPoint[1] = axisPoints[axisPoints.Count - 1];
					}
					else
					{
						footAxisPoint[1] = axisPoints[0];
						footAxisPoint[0] = axisPoints[axisPoints.Count - 1];
					}
				}
				else
				{
					if (slope < 0)
					{
						footAxisPoint[0] = axisPoints[0];
						footAxisPoint[1] = axisPoints[axisPoints.Count - 1];
					}
					else
					{
						footAxisPoint[1] = axisPoints[0];
						footAxisPoint[0] = axisPoints[axisPoints.Count - 1];
					}
				}

				context1.DrawGeometry(null, backgroundPen, new LineGeometry(footAxisPoint[0], footAxisPoint[1]));
				context1.DrawGeometry(null, footAxisPen, new LineGeometry(footAxisPoint[0], footAxisPoint[1]));


				maximumHeights.Clear();
				minimumHeights.Clear();
				axisPoints.Clear();
				context1.Close();
				visuals.Add(visual1);
			}
			catch (Exception ex)
			{
				// Logs the message, stack trace and source, the same three for any inner
				// exception, then the exception object itself.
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
		/// Draws a dashed reference line straight down (or up) from one axis end to the other end's
		/// height, plus an arc below it. It then sets Angle and ToeInfo from the axis stored by
		/// DrawFootAxis.
		/// </summary>
		private void ShowAngle()
		{
			Size realSize = default(Size);
			realSize.Height = (double)((float)RelativeSize.Height / (float)CroppingRectangle.Height);
			realSize.Width = (double)((float)RelativeSize.Width / (float)CroppingRectangle.Width);
			double v1 = 10 * Math.Min(realSize.Height, realSize.Width);
			Pen angleLinePen = new Pen(BrushFactory.Angle, 3);
			Pen backgroundPen = new Pen(BrushFactory.White, 6);
			angleLinePen.DashStyle = DashStyles.Dash;
			DrawingVisual visual1 = new DrawingVisual();
			DrawingContext context1 = visual1.RenderOpen();
			if (this.GaitScanData.currentLeftOrRight == LeftOrRight.Left)
			{

				// Both points share footAxisPoint[1].X, so this segment is vertical and spans the
				// Y range between the two axis ends.
				context1.DrawGeometry(null, backgroundPen, new LineGeometry(footAxisPoint[1], new Point(footAxisPoint[1].X, footAxisPoint[0].Y)));
				context1.DrawGeometry(null, angleLinePen, new LineGeometry(footAxisPoint[1], new Point(footAxisPoint[1].X, footAxisPoint[0].Y)));

			}
			else
			{

				context1.DrawGeometry(null, backgroundPen, new LineGeometry(footAxisPoint[0], new Point(footAxisPoint[0].X, footAxisPoint[1].Y)));
				context1.DrawGeometry(null, angleLinePen, new LineGeometry(footAxisPoint[0], new Point(footAxisPoint[0].X, footAxisPoint[1].Y)));

			}



			// The visual is added before the arc is drawn, but the context stays open until the
			// end of the method, so the arc ends up in this same visual.
			visuals.Add(visual1);


			PathGeometry pathGeometry = new PathGeometry();

			PathFigure pathFigure = new PathFigure();

			pathGeometry.Figures.Add(pathFigure);


			double radius;

			if (this.GaitScanData.currentLeftOrRight == LeftOrRight.Left)
			{
				pathFigure.StartPoint = new Point(footAxisPoint[0].X, footAxisPoint[0].Y + 30);

				// The radius equals the horizontal distance between the arc's two end points,
				// which lie at the same Y 30 units below the axis end. For a 29-unit spread, the
				// chord equals the radius, so the small arc spans 60 degrees.
				radius = Math.Abs(footAxisPoint[0].X - footAxisPoint[1].X);

				pathFigure.Segments.Add(new ArcSegment(new Point(footAxisPoint[1].X, footAxisPoint[0].Y + 30), new Size(radius, radius), 0, false, SweepDirection.Clockwise, true));


			}
			else
			{
				pathFigure.StartPoint = new Point(footAxisPoint[1].X, footAxisPoint[1].Y + 30);

				radius = Math.Abs(footAxisPoint[0].X - footAxisPoint[1].X);

				pathFigure.Segments.Add(
					 new ArcSegment(
						new Point(
							footAxisPoint[0].X, footAxisPoint[1].Y + 30),
							new Size(radius, radius),
							0,
							false,
							SweepDirection.Counterclockwise,
							true));
			}


			context1.DrawGeometry(null, backgroundPen, pathGeometry);
			context1.DrawGeometry(null, angleLinePen, pathGeometry);




			double angle = Helper.AngleCalculator(footAxisPoint[0], footAxisPoint[1]);
			// Two decimals in the current culture's number format, followed by a degree sign.
			this.Angle = string.Format("{0:0.00}", angle) + "˚";
			// The direction shown depends only on whether the second axis end lies to the right of
			// the first.
			this.ToeInfo = ((footAxisPoint[1].X > footAxisPoint[0].X) ? TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_ToeOut : TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_ToeIn);
			context1.Close();
		}

        public System.Windows.Size CalculateInchRealSize()
		{
            System.Windows.Size footRealSize = Data.DataHandler.GetInchFootSize(this.GaitScanData);
			return footRealSize;
		}

		private System.Windows.Size CalculatePixcelRealSize()
		{
            System.Windows.Size footRealSize = Data.DataHandler.GetPixcelFootSize(this.GaitScanData);
			return footRealSize;
		}

		/// <summary>
		/// Returns the flat sensor index of the highest MaxBuffer value within one zone. It works
		/// on a copy where cells of other zones are set to 0, and returns 0 when MaxBuffer is null.
		/// ZoneBuffer must be at least as long as MaxBuffer.
		/// </summary>
		private int GetZoneMOPIndex(int zoneIndex)
		{
			if (GaitScanData.MaxBuffer != null)
			{
				List<float> justZoneFootPressures = GaitScanData.MaxBuffer.GetRange(0, GaitScanData.MaxBuffer.Count);

				for (int i = 0; i < GaitScanData.MaxBuffer.Count; i++)
				{
					if ((int)GaitScanData.ZoneBuffer[i] != zoneIndex)
					{
						justZoneFootPressures[i] = 0;
					}
				}

				int maxIndex = 0;
				float maxVal = 0;

				Data.DataHandler.FindMaximum(justZoneFootPressures, out maxIndex, out maxVal);

				justZoneFootPressures.Clear();
				justZoneFootPressures = null;

				return maxIndex;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Marks the zone's peak-pressure cell with a black dot outlined in white. Its radius is
		/// twice the smaller of the two axis scale factors.
		/// </summary>
		private void DrawMOPZoneEllipse(int zoneIndex)
		{

			Brush fillBrush = Brushes.Black;
			Pen pen = new Pen(BrushFactory.White, 2);


			Size realSize = default(Size);
			realSize.Height = (double)((float)RelativeSize.Height / (float)CroppingRectangle.Height);
			realSize.Width = (double)((float)RelativeSize.Width / (float)CroppingRectangle.Width);

			DrawingVisual visual1 = new DrawingVisual();

			DrawingContext context1 = visual1.RenderOpen();
			int maxIndex = GetZoneMOPIndex(zoneIndex);

			// Splits the flat index into row and column. With NUMBER_OF_SENSORS = N, index 2N+3
			// gives row 2 and column 3, and the row is flipped to N-2 below.
			int maxY = (maxIndex / TcsConstants.NUMBER_OF_SENSORS);
			int maxX = maxIndex - (maxY * TcsConstants.NUMBER_OF_SENSORS);


			Point maxIndexPoint = new Point(maxX, TcsConstants.NUMBER_OF_SENSORS - maxY);
			double pain08PointX = ((double)(maxIndexPoint.X) - (double)CroppingRectangle.X) * realSize.Width;
			double pain08PointY = ((double)(maxIndexPoint.Y) - (double)CroppingRectangle.Y) * realSize.Height;

			// A position beyond the drawing's width or height is pulled back to 10 units inside
			// that edge. Negative positions are left as they are.
			if ( pain08PointX > (double)RelativeSize.Width)
			{
				pain08PointX = (double)RelativeSize.Width - 10;
			}

			if (pain08PointY > (double)RelativeSize.Height)
			{
				pain08PointY = (double)RelativeSize.Height - 10;
			}



			Point pain08 = new Point(pain08PointX + Offset.X, pain08PointY + Offset.Y);
			context1.DrawEllipse(fillBrush, pen, pain08, (float)(2 * Math.Min(realSize.Height, realSize.Width)), (float)(2 * Math.Min(realSize.Height, realSize.Width)));

			context1.Close();
			visuals.Add(visual1);


		}

		/// <summary>
		/// Draws a peak marker for zones 1 through 10 except zone 8.
		/// </summary>
		private void DrawMOPZoneEllipse()
		{
				for (int i = 1; i <= 10; i++)
				{
					if(i != 8)
					{
						DrawMOPZoneEllipse(i);
					}
				}
		}


		/// <summary>
		/// Marks one zone's centre of pressure with a white square outlined in black. The square's
		/// side is four times the smaller scale factor, and its corner is placed 5 units up and
		/// left of the mapped point.
		/// </summary>
		private void DrawCOPZoneEllipse(int zoneIndex)
		{
			Brush fillBrush = BrushFactory.White;
			Pen pen = new Pen(BrushFactory.Black, 2);

			Size realSize = default(Size);
			realSize.Height = (double)((float)RelativeSize.Height / (float)CroppingRectangle.Height);
			realSize.Width = (double)((float)RelativeSize.Width / (float)CroppingRectangle.Width);

			DrawingVisual visual1 = new DrawingVisual();

			DrawingContext context1 = visual1.RenderOpen();

			Point maxIndexPoint = CalculateZoneCOP(new int[] { zoneIndex });


			double pain08PointX = ((double)(maxIndexPoint.X) - (double)CroppingRectangle.X) * realSize.Width;
			double pain08PointY = ((double)(maxIndexPoint.Y) - (double)CroppingRectangle.Y) * realSize.Height;

			if ( pain08PointX > (double)RelativeSize.Width)
			{
				pain08PointX = (double)RelativeSize.Width - 10;
			}

			if (pain08PointY > (double)RelativeSize.Height)
			{
				pain08PointY = (double)RelativeSize.Height - 10;
			}



			Rect rect = new Rect(pain08PointX + Offset.X - 5, pain08PointY + Offset.Y - 5, (float)(4 * Math.Min(realSize.Height, realSize.Width)), (float)(4 * Math.Min(realSize.Height, realSize.Width)));

			context1.DrawRectangle(fillBrush, pen, rect);
			
			context1.Close();
			visuals.Add(visual1);

		}

		/// <summary>
		/// Draws a COP marker for zones 1 through 10 except zone 8, matching the peak markers.
		/// </summary>
		private void DrawCOPZoneEllipse()
		{

			for (int i = 1; i <= 10; i++)
			{
				if (i != 8)
				{
					DrawCOPZoneEllipse(i);
				}
			}
		}

		/// <summary>
		/// Computes the centre of pressure of the MaxBuffer values that belong to any of the given
		/// zones. Each zone gets its own masked copy, and the copies are summed cell by cell. A
		/// cell belongs to one zone, so distinct zones add up to the union of their cells, while a
		/// zone listed twice counts its cells twice. A null buffer or an empty zone list gives
		/// (0,0).
		/// </summary>
		private System.Windows.Point CalculateZoneCOP(int[] zoneIndex)
		{
			if (GaitScanData.MaxBuffer != null)
			{
				if (zoneIndex.Length > 0)
				{
					List<float>[] justZoneFootPressures = new List<float>[zoneIndex.Length];
					for (int j = 0; j < zoneIndex.Length; j++)
					{
						justZoneFootPressures[j] = GaitScanData.MaxBuffer.GetRange(0, GaitScanData.MaxBuffer.Count);

						for (int i = 0; i < GaitScanData.MaxBuffer.Count; i++)
						{
							if ((int)GaitScanData.ZoneBuffer[i] != zoneIndex[j])
							{
								justZoneFootPressures[j][i] = 0;
							}
						}
					}

					// The copy of the first zone's mask is the running sum, so the first mask
					// itself stays unchanged.
					List<float> justZoneFootPressures2 = justZoneFootPressures[0].GetRange(0, GaitScanData.MaxBuffer.Count);
					if (zoneIndex.Length > 1)
					{
						for (int i = 0; i < GaitScanData.MaxBuffer.Count; i++)
						{
							for (int j = 1; j < zoneIndex.Length; j++)
							{
								justZoneFootPressures2[i] = justZoneFootPressures2[i] + justZoneFootPressures[j][i];
							}
						}
					}
					
					System.Windows.Point copPostition = Data.DataHandler.CalcDynamicCop(justZoneFootPressures2.ToArray());

					for (int j = 0; j < zoneIndex.Length; j++)
					{
						justZoneFootPressures[j].Clear();
					}
					justZoneFootPressures2.Clear();
					justZoneFootPressures = null;
					justZoneFootPressures2 = null;

					return copPostition;
				}
				else
					return new System.Windows.Point(0, 0);

			}
			else
				return new System.Windows.Point(0, 0);
		}

		/// <summary>
		/// Draws a five-point curve: the first COP point, the COP of zones 9 and 10, the COP of
		/// zone 8, the COP of zones 4 and 5, and the last COP point. All five are mapped with the
		/// same crop, scale and offset. COPPoints must hold at least one point.
		/// </summary>
		private void DrawOptimalCOP()
		{
			if (GaitScanData.COPPoints != null)
			{
				Pen aggregatePen = new Pen(BrushFactory.OptimalCOP, 3);
				Pen aggregateBackgroundPen = new Pen(BrushFactory.Black, 6);


				List<Point> pointsToDraw = new List<Point>();

				Point firstRect = GaitScanData.COPPoints[GaitScanData.COPPoints.Count - 1];
				Point bestArchPoint = CalculateZoneCOP(new int[] { 4, 5 });
				Point insteepArchPoint = CalculateZoneCOP(new int[] { 8 });
				Point flatArchPoint = CalculateZoneCOP(new int[] { 9, 10 });

				Size realSize = default(Size);
				realSize.Height = (double)((float)RelativeSize.Height / (float)CroppingRectangle.Height);
				realSize.Width = (double)((float)RelativeSize.Width / (float)CroppingRectangle.Width);

				Point firstPointxInPixelScale = new Point(((double)(GaitScanData.COPPoints[0].X) - (double)CroppingRectangle.X) * realSize.Width + Offset.X, ((double)(GaitScanData.COPPoints[0].Y) - (double)CroppingRectangle.Y) * realSize.Height + Offset.Y);
				Point thirdPointxInPixelScale = new Point(((double)(flatArchPoint.X) - (double)CroppingRectangle.X) * realSize.Width + Offset.X, ((double)(flatArchPoint.Y) - (double)CroppingRectangle.Y) * realSize.Height + Offset.Y);
				Point fourthPointxInPixelScale = new Point(((double)(insteepArchPoint.X) - (double)CroppingRectangle.X) * realSize.Width + Offset.X, ((double)(insteepArchPoint.Y) - (double)CroppingRectangle.Y) * realSize.Height + Offset.Y);
				if (fourthPointxInPixelScale.X == 0 || fourthPointxInPixelScale.Y == 0)
				{
					fourthPointxInPixelScale = new Point(((double)(insteepArchPoint.X) - (double)CroppingRectangle.X) * realSize.Width + Offset.X, ((double)(insteepArchPoint.Y) - (double)CroppingRectangle.Y) * realSize.Height + Offset.Y);
				}

				Point fifthPointxInPixelScale = new Point(((double)(bestArchPoint.X) - (double)CroppingRectangle.X) * realSize.Width + Offset.X, ((double)(bestArchPoint.Y) - (double)CroppingRectangle.Y) * realSize.Height + Offset.Y);
				Point sixthPointxInPixelScale = new Point(((double)(firstRect.X) - (double)CroppingRectangle.X) * realSize.Width + Offset.X, ((double)(firstRect.Y) - (double)CroppingRectangle.Y) * realSize.Height + Offset.Y);
				pointsToDraw.Add(firstPointxInPixelScale);
				pointsToDraw.Add(thirdPointxInPixelScale);
				pointsToDraw.Add(fourthPointxInPixelScale);
				pointsToDraw.Add(fifthPointxInPixelScale);
				pointsToDraw.Add(sixthPointxInPixelScale);


				// The 6-wide black curve goes first and the 3-wide colored curve over it, giving
				// the path a dark outline.
				visuals.Add(Helper.DrawCurve(pointsToDraw.ToArray(), null, aggregateBackgroundPen));
				visuals.Add(Helper.DrawCurve(pointsToDraw.ToArray(), null, aggregatePen));

				pointsToDraw.Clear();
				pointsToDraw = null;
				

			}
		}

		/// <summary>
		/// Draws one pain icon per entry in PainPositions. The image for entry i is chosen by
		/// PainValues[i], so PainValues needs at least as many entries as PainPositions.
		/// </summary>
		public void AddPain()
		{
			
			Size realSize = default(Size);
			realSize.Height = (double)((float)RelativeSize.Height / (float)CroppingRectangle.Height);
			realSize.Width = (double)((float)RelativeSize.Width / (float)CroppingRectangle.Width);
			DrawingVisual context = new DrawingVisual();
			context.Opacity = 1;
			DrawingContext drawingContext = context.RenderOpen();

			for (int i = 0; i < PainPositions.Count; i++)
			{

				// Shifting the position by 5 sensor units before scaling puts the centre of the
				// 10-unit icon on the marked cell. Both sides of the icon use the height scale, so
				// it stays square.
				var x = Offset.X + (PainPositions[i].X - 5) * realSize.Width;
				var y = Offset.Y + (PainPositions[i].Y - 5) * realSize.Height;
				// Formatting with the invariant culture keeps the value in the image name
				// independent of the user's locale.
				var painPath = "pack://application:,,,/TCS;component/Images/painb32_" + PainValues[i].ToString(CultureInfo.InvariantCulture) + ".png";
				var image = Facade.Helper.CreateImage(painPath);
				drawingContext.DrawImage(image, new Rect(x, y, 10 * realSize.Height, 10 * realSize.Height));
			}

			drawingContext.Close();
			visuals.Add(context);
		}

		/// <summary>
		/// Draws the callus icon at each CallusPositions entry, centred the same way as the pain
		/// icons. Here the scale comes from DrawingRectangle instead of RelativeSize, and the one
		/// image is loaded once and reused.
		/// </summary>
		public void AddCallus()
		{
			var image = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/calluiseb32.png");
			Size realSize = default(Size);
			realSize.Height = (double)((float)DrawingRectangle.Height / (float)CroppingRectangle.Height);
			realSize.Width = (double)((float)DrawingRectangle.Width / (float)CroppingRectangle.Width);
			DrawingVisual context = new DrawingVisual();
			context.Opacity = 1;
			DrawingContext drawingContext = context.RenderOpen();

			for (int i = 0; i < CallusPositions.Count; i++)
			{

				var x = Offset.X + (CallusPositions[i].X - 5) * realSize.Width;
				var y = Offset.Y + (CallusPositions[i].Y - 5) * realSize.Height;
				drawingContext.DrawImage(image, new Rect(x, y, 10 * realSize.Height, 10 * realSize.Height));
			}

			drawingContext.Close();
			visuals.Add(context);
		}

		/// <summary>
		/// Converts two gait-analysis percentages into frame indices and resets the midstance and
		/// propulsion labels and brushes to the normal state. Errors are logged the same way as in
		/// DrawFootAxis.
		/// </summary>
		public void CalculateGaitAnalysis()
		{
			try
			{
				// The bounds are fixed percentages of the frame count. For 200 frames, propulsion
				// gets 100 and 130, and midstance gets 20 and 40.
				int propulsionHigh = (int)((50 * this.GaitScanData.NumberOfFrames) / 100f);
				int propulsionLow = (int)((65 * this.GaitScanData.NumberOfFrames) / 100f);
				int midstanceHigh = (int)((10 * this.GaitScanData.NumberOfFrames) / 100f);
				int midstanceLow = (int)((20 * this.GaitScanData.NumberOfFrames) / 100f);

				// Analysis data comes from the left or right scan in ScanData.Current, chosen by
				// currentLeftOrRight, while the frame count comes from this.GaitScanData.
				List<float> gaitAnalysis = OBDAVIO.Functions.GaitReportFunctions.GetGaitAnalysis((this.currentLeftOrRight == LeftOrRight.Left) ? Data.ScanData.Current.LeftGaitScanData : Data.ScanData.Current.RightGaitScanData);

				float rightPropulsion = gaitAnalysis[13];
				float rightMidstance = gaitAnalysis[12];

				// Entries 12 and 13 are treated as percentages of the frames. A midstance of 15
				// with 200 frames gives MidstanceIndex 30.
				this.MidstanceIndex = (int)(rightMidstance * this.GaitScanData.NumberOfFrames / 100f);
				this.PropulsionIndex = (int)(rightPropulsion * this.GaitScanData.NumberOfFrames / 100f);

				this.PropulsionInfo = TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_Normal;
				
				this.PropulsionBrush = Brushes.DarkGray;
				if (this.PropulsionIndex < propulsionHigh)
				{

				}
				else if (this.PropulsionIndex > propulsionLow)
				{

				}



				this.MidstanceInfo = TeltaTec.Resources.Strings.OBDAVIO_DynamicDrawing_Normal;
				this.MidstanceBrush = Brushes.DarkGray;
				if (this.MidstanceIndex < midstanceHigh)
				{

				}
				else if (this.MidstanceIndex > midstanceLow)
				{

				}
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
		}
	}
}
