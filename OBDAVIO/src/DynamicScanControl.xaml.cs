/*
 * Hosts a left and a right DynamicDisplay side by side, attaching each to its dock panel and to
 * its own frame, timing, angle and threshold widgets. On load the displays are placed in their
 * panels, the threshold sliders are ranged from each scan's min and max thresholds, and Resize
 * redraws both displays. SizeChanged recomputes the displays' rectangles and, when their heights
 * differ, shrinks both to a common external size. Dragging an image sets the shared
 * CommonScanFunctions.currentDropAction to None and starts a drag; the drop converts the mouse
 * point into image coordinates, records a pain or callus marker and saves it. GetPainCallusIndex
 * maps stored markers back to display pixels to find the one under a point, and Dispose, run on
 * Unload, releases both displays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using OBDAVIO.Dialogs;
using OBDAVIO.Functions;
using Data;
using Data.Enum;
namespace OBDAVIO
{
	/// <summary>
	/// DynamicScanControl.xaml 的交互逻辑
	/// </summary>
	public partial class DynamicScanControl : UserControl, IDisposable
	{
		/// <summary>
		/// Both displays are created here and again in Loaded if Dispose has nulled them, so the
		/// control can be loaded again after an Unload.
		/// </summary>
		public DynamicDisplay dynamicDisplayLeft;
		public DynamicDisplay dynamicDisplayRight;
		public DynamicScanControl()
		{
			InitializeComponent();
			dynamicDisplayLeft = new DynamicDisplay();
			dynamicDisplayRight = new DynamicDisplay();
		}

		/// <summary>
		/// Each field is nulled after disposal, so a second call does nothing.
		/// </summary>
		public void Dispose()
		{
			if(dynamicDisplayLeft != null)
			{
				dynamicDisplayLeft.Dispose();
				dynamicDisplayLeft = null;
			}
			if(dynamicDisplayRight != null)
			{
				dynamicDisplayRight.Dispose();
				dynamicDisplayRight = null;
			}
		}

		private void myDynamicScanControl_Loaded(object sender,RoutedEventArgs e)
		{
			//设置该控件支持接受 拖入事件
			this.AllowDrop = true;
			if(dynamicDisplayLeft == null)
				dynamicDisplayLeft = new DynamicDisplay();
			if(dynamicDisplayRight == null)
				dynamicDisplayRight = new DynamicDisplay();
			if(dynamicDisplayLeft != null)
			{
				// Clearing first means a reload never adds the same display to a panel that
				// already holds it, which WPF rejects for an element that already has a parent.
				dpLeft.Children.Clear();
				dpLeft.Children.Add(dynamicDisplayLeft);
				dynamicDisplayLeft.SetParent(dpLeft);
				dynamicDisplayLeft.tbFrame = labelLeftFrames;
				dynamicDisplayLeft.tbTime = labelLeftTiming;
				dynamicDisplayLeft.currentLeftOrRight = LeftOrRight.Left;

			}
			if(dynamicDisplayRight != null)
			{
				dpRight.Children.Clear();
				dpRight.Children.Add(dynamicDisplayRight);
				dynamicDisplayRight.SetParent(dpRight);
				dynamicDisplayRight.tbFrame = labelRightFrames;
				dynamicDisplayRight.tbTime = labelRightTiming;
				dynamicDisplayRight.currentLeftOrRight = LeftOrRight.Right;
			}


			// In compare mode the pain and callus buttons are hidden entirely; otherwise they are
			// only enabled.
			if(CommonScanFunctions.currentDropAction == DropAction.CompareScan)
			{
				btnPain.Visibility = Visibility.Collapsed;
				btnCallus.Visibility = Visibility.Collapsed;
			}
			else
			{
				btnPain.IsEnabled = true;
				btnCallus.IsEnabled = true;
			}
			//调整滑动条的长度
			if(dynamicDisplayLeft != null && dynamicDisplayLeft.GaitScanData != null)
			{
				SetSlider(leftSlider,dynamicDisplayLeft.GaitScanData.MinThreshold,dynamicDisplayLeft.GaitScanData.MaxThreshold);
				//根据dock的高度调整  滑动条的高度
				double dpActualHeight = dpLeft.ActualHeight;
				double sliderHeight = leftSlider.Height;
				// Ratio of the slider's set height to the panel's laid-out height; above the
				// constant, the slider is scaled uniformly to that constant. If the panel has not
				// been measured yet (ActualHeight 0), the ratio is infinite and the scale is
				// applied.
				double scal = sliderHeight / dpActualHeight;
				double maxSlidScaleY = 0.46571798188874514;

				if(scal > maxSlidScaleY)
				{
					leftSlider.LayoutTransform = new System.Windows.Media.ScaleTransform(maxSlidScaleY,maxSlidScaleY,0,0);
				}
			}
			if(dynamicDisplayRight != null && dynamicDisplayRight.GaitScanData != null)
			{
				SetSlider(rightSlider,dynamicDisplayRight.GaitScanData.MinThreshold,dynamicDisplayRight.GaitScanData.MaxThreshold);
				double dpActualHeight = dpRight.ActualHeight;
				double sliderHeight = rightSlider.Height;
				double scal = sliderHeight / dpActualHeight;
				double maxSlidScaleY = 0.46571798188874514;

				if(scal > maxSlidScaleY)
				{
					rightSlider.LayoutTransform = new System.Windows.Media.ScaleTransform(maxSlidScaleY,maxSlidScaleY,0,0);
				}
			}
			// Resize draws frame 1 of both displays now that they are attached.
			myDynamicScanControl.Resize();
		}
		/// <summary>
		/// Widens the range below min by 60% of the span and above max by 30%. For example, min 10
		/// and max 60 give a span of 50, Minimum -20 and Maximum 75. Changing Value can raise
		/// ValueChanged, which writes the threshold and calls Resize.
		/// </summary>
		private void SetSlider(Slider slider,float min,float max)
		{
			slider.Interval = 1;
			slider.Value = 0;
			slider.Minimum = min - (max - min) * 0.6;
			slider.Maximum = max + (max - min) * 0.3;
		}
		private void myDynamicScanControl_DragOver(object sender,DragEventArgs e)
		{
			// Reporting Move on every DragOver lets an image be dropped anywhere on the control.
			e.Effects = DragDropEffects.Move;
			e.Handled = true;
		}

		public void SetAngleVisibility(Visibility visible)
		{
			labelLeftAngle.Visibility = visible;
			labelLeftToe.Visibility = visible;

			labelRightAngle.Visibility = visible;
			labelRightToe.Visibility = visible;

		}

		public void SetAngleInfo()
		{
			labelLeftAngle.Text = dynamicDisplayLeft.Angle;
			labelLeftToe.Text = dynamicDisplayLeft.ToeInfo;

			labelRightAngle.Text = dynamicDisplayRight.Angle;
			labelRightToe.Text = dynamicDisplayRight.ToeInfo;
		}

		public void SetFrameInfo()
		{
			// ShowInfo writes through each display's tbTime and tbFrame, which Loaded pointed at
			// these same labels.
			dynamicDisplayLeft.ShowInfo();
			dynamicDisplayRight.ShowInfo();
			labelLeftTiming.Text = dynamicDisplayLeft.tbTime.Text;
			labelLeftFrames.Text = dynamicDisplayLeft.tbFrame.Text;

			labelRightTiming.Text = dynamicDisplayRight.tbTime.Text;
			labelRightFrames.Text = dynamicDisplayRight.tbFrame.Text;
		}

		private void mouseButtonDown(object sender,MouseButtonEventArgs e)
		{
			// The dragged data is the clicked image's source, and DoDrop later tells pain from
			// callus by that source's string form.
			CommonScanFunctions.currentDropAction = DropAction.None;
			Image view = e.Source as Image;
			DataObject dataObject = new DataObject(typeof(ImageSource),view.Source);
			DragDrop.DoDragDrop(view,dataObject,DragDropEffects.Move);
		}


		//当用户在可视化界面中 拖入

		private void DoDrop(DynamicDisplay dynamicDisplay,DragEventArgs e)
		{
			// Converts the drop point from display pixels to image units: the per-axis scale is
			// RelativeSize divided by CroppingRectangle, and the point is taken relative to Offset
			// and then divided by that scale. For example, width 300 over a cropping width of 60
			// gives 5 px per unit, so a drop at X 130 with Offset X 30 becomes (130-30)/5 = 20.
			if(dynamicDisplay != null)
			{
				ImageSource imgSource = e.Data.GetData(typeof(ImageSource)) as ImageSource;    //获得拖入的图片
				if(imgSource != null)
				{
					Size realSize = new Size();
					realSize.Height = (float)dynamicDisplay.RelativeSize.Height / dynamicDisplay.CroppingRectangle.Height;
					realSize.Width = (float)dynamicDisplay.RelativeSize.Width / dynamicDisplay.CroppingRectangle.Width;

					double realX = (e.GetPosition(dynamicDisplay).X - dynamicDisplay.Offset.X) / realSize.Width;

					double realY = (e.GetPosition(dynamicDisplay).Y - dynamicDisplay.Offset.Y) / realSize.Height;
					Point point = new Point(realX,realY);      //获得拖入后松开鼠标的点
					// A source name containing pain_button32 adds a pain marker after the level
					// dialog; any other image adds a callus marker with value 1.
					if(imgSource.ToString().ToLower().Contains("pain_button32"))
					{
						//处理压痛
						OBDAVIO.Dialogs.PainLevel painLevel = new OBDAVIO.Dialogs.PainLevel();
						painLevel.Owner = MyApp.AppMainWindow;

						// Places the dialog near the cursor, 50 px to the left and 40 px up, in
						// main-window coordinates.
						painLevel.Top = e.GetPosition(MyApp.AppMainWindow).Y - 40;
						painLevel.Left = e.GetPosition(MyApp.AppMainWindow).X - 50;
						// Cancelling the dialog adds no marker, but SavePainCallus below still
						// runs.
						if(painLevel.ShowDialog() == true)
						{
							// Positions and values are created and appended in pairs, so index i
							// refers to the same marker in both lists.
							if(dynamicDisplay.PainPositions == null)
							{

								dynamicDisplay.PainPositions = new List<System.Windows.Point>();
								dynamicDisplay.PainValues = new List<int>();
							}
							//显示压痛
							dynamicDisplay.ShowPain = true;
							dynamicDisplay.PainPositions.Add(point);
							dynamicDisplay.PainValues.Add(painLevel._Measure);
							dynamicDisplay.AddPain();
						}
					}
					else
					{
						//处理胼胝
						if(dynamicDisplay.CallusPositions == null)
						{

							dynamicDisplay.CallusPositions = new List<System.Windows.Point>();
							dynamicDisplay.CallusValues = new List<int>();
						}

						//显示胼胝
						dynamicDisplay.ShowCallus = true;
						dynamicDisplay.CallusPositions.Add(point);
						dynamicDisplay.CallusValues.Add(1);
						dynamicDisplay.AddCallus();
					}

					// Runs after either branch; the drop action is then reset to None.
					dynamicDisplay.SavePainCallus();
					CommonScanFunctions.currentDropAction = DropAction.None;
				}
			}
		}

		/// <summary>
		/// 当拖动图片放下时
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dp_DropLeft(object sender,DragEventArgs e)
		{
			DoDrop(dynamicDisplayLeft,e);
		}
		private void dp_DropRight(object sender,DragEventArgs e)
		{
			DoDrop(dynamicDisplayRight,e);
		}

		/// <summary>
		/// 根据拖入的地方 来计算要移除的  压痛或者胼胝  的index
		/// </summary>
		/// <param name="dynamicDisplay"></param>
		/// <param name="point">位于图片中的坐标</param>
		/// <returns></returns>
		public int GetPainCallusIndex(DynamicDisplay dynamicDisplay,Point point)
		{
			//点位坐标相对于图片的比例坐标
			Size realSize = new Size();

			// The point is in display pixels, and each stored marker is mapped back with the same
			// scale DoDrop divides by. For example, scale 5, Offset (30,40) and a pain marker at
			// (20,10) give (30+44*5, 40+34*5) = (250,210).
			realSize.Height = (float)dynamicDisplay.RelativeSize.Height / dynamicDisplay.CroppingRectangle.Height;
			realSize.Width = (float)dynamicDisplay.RelativeSize.Width / dynamicDisplay.CroppingRectangle.Width;

			int removeIndex = -1;

			// Starting at MaxValue makes the first marker the nearest one; an empty or null list
			// leaves -1 and fails the 24-pixel test.
			double minDistance = double.MaxValue;

			//先计算落在那个  压痛图标因内，然后记录index

			//如果存在压痛的情况
			if(dynamicDisplay.PainPositions != null)
			{
				for(int i = 0;i < dynamicDisplay.PainPositions.Count;i++)
				{
					// This maps a stored marker back to display pixels. The +24 is added in data
					// units before the scaling, and the distance test uses display pixels.
					double realX = dynamicDisplay.Offset.X + (dynamicDisplay.PainPositions[i].X + 24) * realSize.Width;

					double realY = dynamicDisplay.Offset.Y + (dynamicDisplay.PainPositions[i].Y + 24) * realSize.Height;
					Point originPoint = new Point(realX,realY);
					double distance = (originPoint.Y - point.Y) * (originPoint.Y - point.Y) + (originPoint.X - point.X) * (originPoint.X - point.X);

					distance = Math.Sqrt(distance);

					if(distance < minDistance)
					{
						removeIndex = i;
						minDistance = distance;
					}
				}

				// Pain takes priority: the nearest pain marker strictly within 24 display pixels
				// wins, and callus markers are then never checked.
				if(minDistance < 24)
				{
					dynamicDisplay.callusRemoveIndex = -1;
					dynamicDisplay.painRemoveIndex = removeIndex;
					return removeIndex;
				}
			}
			// Resets the search so callus markers are tried only when no pain marker was close
			// enough.
			removeIndex = -1;
			minDistance = double.MaxValue;
			//计算落在那个   胼胝图标因内, 然后记录index
			if(dynamicDisplay.CallusPositions != null)
			{
				for(int i = 0;i < dynamicDisplay.CallusPositions.Count;i++)
				{
					double realX = dynamicDisplay.Offset.X + (dynamicDisplay.CallusPositions[i].X + 24) * realSize.Width;
					double realY = dynamicDisplay.Offset.Y + (dynamicDisplay.CallusPositions[i].Y + 24) * realSize.Height;
					Point originPoint = new Point(realX,realY);
					double distance = (originPoint.Y - point.Y) * (originPoint.Y - point.Y) + (originPoint.X - point.X) * (originPoint.X - point.X);

					distance = Math.Sqrt(distance);
					if(distance < minDistance)
					{
						removeIndex = i;
						minDistance = distance;
					}
				}

				if(minDistance < 24)
				{
					dynamicDisplay.painRemoveIndex = -1;
					dynamicDisplay.callusRemoveIndex = removeIndex;
					return removeIndex;
				}
			}
			// With no hit, both remove indexes are cleared and -1 is returned.
			dynamicDisplay.callusRemoveIndex = dynamicDisplay.painRemoveIndex = -1;
			return -1;
		}
		private void myDynamicScanControl_Unloaded(object sender,RoutedEventArgs e)
		{
			// Loaded recreates the displays if the control is shown again.
			Dispose();
		}

		public void Resize()
		{
			// Both displays must be non-null here. Each one is redrawn, detached, set to the
			// default action mode, re-parented and moved to frame 1 before being added back to its
			// panel.
			dynamicDisplayLeft.DrawBuffer(false,1);
			dynamicDisplayRight.DrawBuffer(false,1);
			dpLeft.Children.Clear();
			dynamicDisplayLeft.currentActionMode = ActionMode.Default;     //设置左边的动作模式为None
			dynamicDisplayLeft.SetParent(dpLeft);
			dynamicDisplayLeft.ShowMaxFrame(1);
			dpRight.Children.Clear();
			dynamicDisplayRight.currentActionMode = ActionMode.Default;    //设置右边的动作模式为None
			dynamicDisplayRight.SetParent(dpRight);
			dynamicDisplayRight.ShowMaxFrame(1);
			dpLeft.Children.Add(dynamicDisplayLeft);
			dpRight.Children.Add(dynamicDisplayRight);
		}

		//当控件大小更改时   发生
		public void myDynamicScanControl_SizeChanged(object sender,SizeChangedEventArgs e)
		{
			// Clearing NeedToBeScaled lets CalculateRects give each display its natural size. If
			// the heights differ, both get the smaller width and the smaller height, taken
			// separately: left 400x600 and right 380x640 both become 380x600.
			dynamicDisplayLeft.NeedToBeScaled = false;
			dynamicDisplayRight.NeedToBeScaled = false;
			dynamicDisplayLeft.CalculateRects();
			dynamicDisplayRight.CalculateRects();
			//resize操作保证两个可视化控件是等大的，当两边的高度不一样时，将它们缩放到相应的大小后再resize

			double leftWidth = dynamicDisplayLeft.RelativeSize.Width;
			double rightWidth = dynamicDisplayRight.RelativeSize.Width;
			double leftHeight = dynamicDisplayLeft.RelativeSize.Height;
			double rightHeight = dynamicDisplayRight.RelativeSize.Height;
			if(rightHeight != leftHeight)
			{
				double minHeight = Math.Min(leftHeight,rightHeight);
				double minWidth = Math.Min(leftWidth,rightWidth);
				dynamicDisplayLeft.ExternalSize = new Size(minWidth,minHeight);
				dynamicDisplayRight.ExternalSize = new Size(minWidth,minHeight);
				dynamicDisplayLeft.NeedToBeScaled = true;
				dynamicDisplayRight.NeedToBeScaled = true;
				Resize();
			}
			// The font size is 5 times the smaller axis scale, capped at 20, so scales of 3.2 and
			// 3.6 give 16 and a scale of 5 gives 20. A zero cropping side skips the step rather
			// than divide by zero.
			Size realSize = new Size();
			if(dynamicDisplayLeft.CroppingRectangle.Height != 0 && dynamicDisplayLeft.CroppingRectangle.Width != 0)
			{
				realSize.Height = (float)dynamicDisplayLeft.RelativeSize.Height / dynamicDisplayLeft.CroppingRectangle.Height;
				realSize.Width = (float)dynamicDisplayLeft.RelativeSize.Width / dynamicDisplayLeft.CroppingRectangle.Width;
				double scalY = 5d * Math.Min(realSize.Height,realSize.Width);
				if(scalY > 20)
					scalY = 20;

				labelLeftTiming.FontSize = scalY;
				labelLeftFrames.FontSize = scalY;

			}
			// The right labels are sized from the left display's scale as well, so both sides get
			// the same font size.
			if(dynamicDisplayLeft.CroppingRectangle.Height != 0 && dynamicDisplayLeft.CroppingRectangle.Width != 0)
			{
				realSize.Height = (float)dynamicDisplayLeft.RelativeSize.Height / dynamicDisplayLeft.CroppingRectangle.Height;
				realSize.Width = (float)dynamicDisplayLeft.RelativeSize.Width / dynamicDisplayLeft.CroppingRectangle.Width;
				double scalY = 5d * Math.Min(realSize.Height,realSize.Width);
				if(scalY > 20)
					scalY = 20;
				labelRightTiming.FontSize = scalY;
				labelRightFrames.FontSize = scalY;

			}


			// The legend scales with the right display width over 283, capped at 1.5: width 200
			// gives about 0.71, and width 566 gives 2, which is capped to 1.5.
			double scalLegend = rightWidth / 283.0;
			if(scalLegend > 1.5)
			{
				scalLegend = 1.5;
			}
			imgLegend.LayoutTransform = new System.Windows.Media.ScaleTransform(scalLegend,scalLegend,0,0);

			//避免出现重叠
			Thickness timingMargin1 = labelLeftTiming.Margin;
			Thickness frameMargin1 = labelLeftFrames.Margin;
			// If the frames label starts more than its height plus 5 below the timing label, it is
			// pulled up to exactly that gap. For example, tops 10 and 60 with height 20 give delt
			// 25 and a new top of 35. The label is only ever moved up.
			if(frameMargin1.Top - timingMargin1.Top > labelLeftFrames.ActualHeight + 5)
			{
				double delt = frameMargin1.Top - timingMargin1.Top - labelLeftFrames.ActualHeight - 5;
				frameMargin1.Top = frameMargin1.Top - delt;
				labelLeftFrames.Margin = frameMargin1;
			}


			Thickness timingMargin2 = labelRightTiming.Margin;
			Thickness frameMargin2 = labelRightFrames.Margin;
			if(frameMargin2.Top - timingMargin2.Top > labelRightFrames.ActualHeight + 5)
			{
				double delt = frameMargin2.Top - timingMargin2.Top - labelRightFrames.ActualHeight - 5;
				frameMargin2.Top = frameMargin2.Top - delt;
				labelRightFrames.Margin = frameMargin2;
			}
		}

		private void rightSlider_DragCompleted(object sender,RoutedEventArgs e)
		{
			// DragCompleted and ValueChanged both apply the slider value, so a drag redraws on
			// every step and once more at the end.
			ChangeSliderValue(dynamicDisplayRight,rightSlider,lblrightSlider);
		}

		private void leftSlider_DragCompleted(object sender,RoutedEventArgs e)
		{
			ChangeSliderValue(dynamicDisplayLeft,leftSlider,lblleftSlider);
		}

		private void ResetDynamicDisplay(DynamicDisplay display,Slider slider,Label sliderlabel)
		{
			// Clicking the value label restores the slider's range, shows 0.00 and sets the
			// threshold to 0; the redraw happens even without scan data.
			if(display != null && display.GaitScanData != null)
			{
				SetSlider(slider,display.GaitScanData.MinThreshold,display.GaitScanData.MaxThreshold);
				sliderlabel.Content = "0.00";
				display.GaitScanData.Threshold = 0;
			}
			Resize();
		}

		private void ChangeSliderValue(DynamicDisplay display,Slider slider,Label sliderlabel)
		{
			// The label shows two decimals while the threshold stores the full value as a float,
			// and every change triggers a full Resize.
			sliderlabel.Content = slider.Value.ToString("0.00");
			if(display.GaitScanData != null)
				display.GaitScanData.Threshold = (float)(slider.Value);
			Resize();
		}

		private void LblrightSlider_OnMouseLeftButtonDown(object sender,MouseButtonEventArgs e)
		{
			ResetDynamicDisplay(dynamicDisplayRight,rightSlider,lblrightSlider);
		}

		private void LblleftSlider_OnMouseLeftButtonDown(object sender,MouseButtonEventArgs e)
		{
			ResetDynamicDisplay(dynamicDisplayLeft,leftSlider,lblleftSlider);

		}
		/// <summary>阈值滑块值改变 左</summary>
		private void leftSlider_ValueChanged(object sender,RoutedPropertyChangedEventArgs<double> e)
		{
			ChangeSliderValue(dynamicDisplayLeft,leftSlider,lblleftSlider);
		}
		/// <summary>阈值滑块值改变 右</summary>
		private void rightSlider_ValueChanged(object sender,RoutedPropertyChangedEventArgs<double> e)
		{
			ChangeSliderValue(dynamicDisplayRight,rightSlider,lblrightSlider);
		}
	}
}
