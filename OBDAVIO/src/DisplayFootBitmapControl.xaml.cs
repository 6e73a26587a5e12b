/*
 * Shows one foot scan as a `DrawingFootBitmap` inside `dpMain`, with rulers, side-specific labels
 * and hit-testing for landmarks and pain/callus markers. Loading the control mounts the drawing,
 * copies its landmark points and mirrors the label layout for the left or right foot. Every size
 * change runs `SetRuler`, which recomputes ruler scale and the foot measurements and writes them
 * into `ScanData.Current` for that side. Marker images are dragged from `mouseButtonDown` and
 * dropped in `dpMain_Drop`, which converts the drop point into original-bitmap coordinates and
 * saves it. The hit-test methods do the reverse mapping, from bitmap coordinates back to screen
 * positions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Forms.Integration;

using Model;
using Data;

using OBDAVIO.Dialogs;
using System.ComponentModel;
using System.Collections.Generic;

namespace OBDAVIO
{
	/// <summary>
	/// Interaction logic for DisplayFootBitmapControl.xaml
	/// </summary>

	public partial class DisplayFootBitmapControl : UserControl, IDisposable
	{
		/// <summary>
		/// The drawn scan that every method reads; `Dispose` sets it to null, after which `Loaded`
		/// and `SetRuler` do nothing.
		/// </summary>
		public DrawingFootBitmap objDrawingFootBitmap;
		FootBitmapMouseHelper objFootBitmapMouseHelper;

		/// <summary>
		/// Landmark points in original-bitmap coordinates, in the order of the drawing's
		/// `LandMarks` dictionary values; `ShowLandMarkInformation` passes an index into this array
		/// to `ShowToolTip`.
		/// </summary>
		public System.Windows.Point[] objLandMarks;
		/// <summary>
		/// Second landmark set, used only by `GetLandMarksIndex`; this class never assigns it.
		/// </summary>
		public System.Windows.Point[] objNewLandMarks;

		/// <summary>
		/// Foot size in inches, set by `SetRuler`; the labels multiply by 2.54 when showing
		/// centimetres.
		/// </summary>
		public double FootLength = 0;
		public double FootWidth = 0;

		/// <summary>
		/// Width as a percentage of length, e.g. 4 in wide by 10 in long gives 40.
		/// </summary>
		public double FootWidthPercentage = 0;
		/// <summary>
		/// Inches from the second landmark's row to the bitmap's bottom edge, and the horizontal
		/// centre found on that row, also in inches.
		/// </summary>
		public double FirstMetToHeelHeight = 0;
		public double FirstMetToHeelWidth = 0;

		public DisplayFootBitmapControl()
		{
			InitializeComponent();

			objDrawingFootBitmap = new DrawingFootBitmap();

			// In compare-scan mode the shared screen-visibility helper collapses this control's
			// elements from the start.
			if (Functions.CommonScanFunctions.currentDropAction == Functions.DropAction.CompareScan)
			{
				Functions.FlatbedFunctions.SetScreenVisibility(this, System.Windows.Visibility.Collapsed);
			}
		}

		/// <summary>
		/// Releases the drawing and clears the reference, so later calls that check for null skip
		/// their work.
		/// </summary>
		public void Dispose()
		{
			if (objDrawingFootBitmap != null)
			{ 
			objDrawingFootBitmap.Dispose(); ;
			objDrawingFootBitmap = null;
			}
		}

		private void myDisplayFootBitmapControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Dispose sets the drawing to null, so a control loaded again after being
			// disposed shows no scan.
			if (objDrawingFootBitmap != null)
			{
				// Clearing first lets a second `Loaded` re-add the same drawing, because a WPF
				// element cannot be added to a panel it is already a child of.
				dpMain.Children.Clear();
				dpMain.Children.Add(objDrawingFootBitmap);

				// The mouse helper is created only once and listens to events from the drawing, so
				// reloading does not attach a second helper.
				if (objFootBitmapMouseHelper == null)
				{
					objFootBitmapMouseHelper = new FootBitmapMouseHelper(this, objDrawingFootBitmap.currentLeftOrRight);
					objFootBitmapMouseHelper.EventSource = objDrawingFootBitmap;
				}

				// Snapshot of the landmark positions taken at load time; later changes to the
				// dictionary are not seen until the next load.
				objLandMarks = new System.Windows.Point[objDrawingFootBitmap.LandMarks.Count];
				Dictionary<string, System.Windows.Point>.ValueCollection names = objDrawingFootBitmap.LandMarks.Values;
				names.CopyTo(objLandMarks, 0);

				// The right foot shows the pain button, hides the callus button and legend, and
				// puts width labels on the right and length labels on the left. The left foot uses
				// the mirror image of this layout.
				if (objDrawingFootBitmap.currentLeftOrRight == LeftOrRight.Right)
				{
					lblRight.Text = TeltaTec.Resources.Strings.OBDAVIO_DisplayFootBitmapControl_lblRight_Text;
					btnCallus.Visibility = System.Windows.Visibility.Collapsed;

					btnPain.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
					labelWidth.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
					labelWidthWider.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
					labelLength.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
					labelLengthLonger.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
					labelFootContact.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;					

					labelWidth.TextAlignment = System.Windows.TextAlignment.Right;
					labelWidthWider.TextAlignment = System.Windows.TextAlignment.Right;
					labelLength.TextAlignment = System.Windows.TextAlignment.Left;
					labelLengthLonger.TextAlignment = System.Windows.TextAlignment.Left;
					labelFootContact.TextAlignment = System.Windows.TextAlignment.Left;

					imgLegend.Visibility = System.Windows.Visibility.Collapsed;
				}
				else
				{
					lblRight.Text = TeltaTec.Resources.Strings.OBDAVIO_DisplayFootBitmapControl_lblLeft_Text;
					btnPain.Visibility = System.Windows.Visibility.Collapsed;

					labelWidth.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
					labelWidthWider.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
					labelLength.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
					labelLengthLonger.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
					labelFootContact.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;

					labelWidth.TextAlignment = System.Windows.TextAlignment.Left;
					labelWidthWider.TextAlignment = System.Windows.TextAlignment.Left;
					labelLength.TextAlignment = System.Windows.TextAlignment.Right;
					labelLengthLonger.TextAlignment = System.Windows.TextAlignment.Right;
					labelFootContact.TextAlignment = System.Windows.TextAlignment.Right;
				}
			}
		}

		private void myDisplayFootBitmapControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			SetRuler();
		}

		/// <summary>
		/// Recomputes rulers and foot measurements from the current layout. `CalculateRects` must
		/// run first so `DrawingRectangle` matches the new size. Each scale is on-screen length
		/// divided by the bitmap's physical length (pixels / DPI). Dividing the on-screen inches by
		/// that scale gives back the physical size.
		/// </summary>
		public void SetRuler()
		{
			if (objDrawingFootBitmap != null)
			{
				hruler.Unit = AppSettings.CurrentLengthUnitMode;
				vruler.Unit = AppSettings.CurrentLengthUnitMode;

				objDrawingFootBitmap.CalculateRects();

				hruler.StartPoint = new System.Windows.Point(objDrawingFootBitmap.DrawingRectangle.X + 5, 0);
				if (hruler.Unit == LengthUnit.Cm)
				{
					hruler.Length = DipHelper.DipToCm(objDrawingFootBitmap.DrawingRectangle.Width);
					// E.g. 2400 px wide at 300 DPI is 8 in, which is 20.32 cm. Shown 10 cm wide,
					// the scale is 10 / 20.32 ≈ 0.49.
					hruler.Scale = (hruler.Length * objDrawingFootBitmap.objBitmapSource.DpiX) / (objDrawingFootBitmap.objBitmapSource.PixelWidth * 2.54f);
				}
				else
				{
					hruler.Length = DipHelper.DipToInch(objDrawingFootBitmap.DrawingRectangle.Width);
					hruler.Scale = hruler.Length / (objDrawingFootBitmap.objBitmapSource.PixelWidth / objDrawingFootBitmap.objBitmapSource.DpiX);
				}

				vruler.StartPoint = new System.Windows.Point(objDrawingFootBitmap.DrawingRectangle.Y + 5, 0);
				if (vruler.Unit == LengthUnit.Cm)
				{
					vruler.Length = DipHelper.DipToCm(objDrawingFootBitmap.DrawingRectangle.Height);
					vruler.Scale = (vruler.Length * objDrawingFootBitmap.objBitmapSource.DpiY) / (objDrawingFootBitmap.objBitmapSource.PixelHeight * 2.54f);
				}
				else
				{
					vruler.Length = DipHelper.DipToInch(objDrawingFootBitmap.DrawingRectangle.Height);
					vruler.Scale = vruler.Length / (objDrawingFootBitmap.objBitmapSource.PixelHeight / objDrawingFootBitmap.objBitmapSource.DpiY);
				}

				// A writable copy of the bitmap gives the integer colour matrix that `FindCenterX`
				// scans.
				int[,] intColor = BitmapHelper.GetIntColorMatrix(new WriteableBitmap(objDrawingFootBitmap.objBitmapSource));

				if (objDrawingFootBitmap.currentLeftOrRight == LeftOrRight.Left)
				{
					// Creates the side's `FlatbedData` when absent, so the measurements below
					// always have a target.
					if (Data.ScanData.Current.LeftFlatbedData == null)
					{
						Data.ScanData.Current.LeftFlatbedData = new FlatbedData();
					}
					// In inch mode this reduces to `PixelHeight / DpiY`, e.g. 3000 px at 300 DPI
					// gives 10 in, whatever the window size.
					Data.ScanData.Current.LeftFlatbedData.FootLength = FootLength = DipHelper.DipToInch(objDrawingFootBitmap.DrawingRectangle.Height) / vruler.Scale;
					Data.ScanData.Current.LeftFlatbedData.FootWidth = FootWidth = DipHelper.DipToInch(objDrawingFootBitmap.DrawingRectangle.Width) / hruler.Scale;
					if (Data.ScanData.Current.LeftFlatbedData.LandMarks != null)
					{
						if (Data.ScanData.Current.LeftFlatbedData.LandMarks.Count > 0)
						{
							// Measurements come from the second landmark (index 1) of the stored
							// landmark list.
							System.Windows.Point[] path = Helper.GetLandMarks(Data.ScanData.Current.LeftFlatbedData.LandMarks);
							int center = 0;

							OBDAVIO.Functions.FlatbedFunctions.FindCenterX((int)path[1].Y, objDrawingFootBitmap.objBitmapSource.PixelWidth, intColor, out center);
							// E.g. bitmap 3000 px high, landmark at Y 1800, 300 DPI gives (3000 −
							// 1800) / 300 = 4 in.
							Data.ScanData.Current.LeftFlatbedData.FirstMetToHeelHeight = FirstMetToHeelHeight = (objDrawingFootBitmap.objBitmapSource.PixelHeight - path[1].Y) / objDrawingFootBitmap.objBitmapSource.DpiY;
							// `center` is the X pixel that `FindCenterX` found on the landmark's
							// row; dividing by `DpiX` converts it to inches.
							Data.ScanData.Current.LeftFlatbedData.FirstMetToHeelWidth = FirstMetToHeelWidth = center / objDrawingFootBitmap.objBitmapSource.DpiX;
						}
					}
				}
				else
				{
					if (Data.ScanData.Current.RightFlatbedData == null)
					{
						Data.ScanData.Current.RightFlatbedData = new FlatbedData();
					}
					Data.ScanData.Current.RightFlatbedData.FootLength = FootLength = DipHelper.DipToInch(objDrawingFootBitmap.DrawingRectangle.Height) / vruler.Scale;
					Data.ScanData.Current.RightFlatbedData.FootWidth = FootWidth = DipHelper.DipToInch(objDrawingFootBitmap.DrawingRectangle.Width) / hruler.Scale;
					if (Data.ScanData.Current.RightFlatbedData.LandMarks != null)
					{
						if (Data.ScanData.Current.RightFlatbedData.LandMarks.Count > 0)
						{
							System.Windows.Point[] path = Helper.GetLandMarks(Data.ScanData.Current.RightFlatbedData.LandMarks);
							int center = 0;
							OBDAVIO.Functions.FlatbedFunctions.FindCenterX((int)path[1].Y, objDrawingFootBitmap.objBitmapSource.PixelWidth, intColor, out center);
							Data.ScanData.Current.RightFlatbedData.FirstMetToHeelHeight = FirstMetToHeelHeight = (objDrawingFootBitmap.objBitmapSource.PixelHeight - path[1].Y) / objDrawingFootBitmap.objBitmapSource.DpiY;
							Data.ScanData.Current.RightFlatbedData.FirstMetToHeelWidth = FirstMetToHeelWidth = center / objDrawingFootBitmap.objBitmapSource.DpiX;
						}
					}
				}

				// Inch mode shows two decimals with an inch mark. Centimetre mode converts and
				// shows one decimal, e.g. 10 in gives "25.4 cm".
				if (AppSettings.CurrentLengthUnitMode == LengthUnit.Inch)
				{
					labelLength.Text = TeltaTec.Resources.Strings.OBDAVIO_DisplayFootBitmapControl_labelLength_Text + String.Format(" {0:0.00}", FootLength) + "\"";
					labelWidth.Text = TeltaTec.Resources.Strings.OBDAVIO_DisplayFootBitmapControl_labelWidth_Text + String.Format(" {0:0.00}", FootWidth) + "\"";
				}
				else
				{
					labelLength.Text = TeltaTec.Resources.Strings.OBDAVIO_DisplayFootBitmapControl_labelLength_Text + String.Format("{0:0.0}", FootLength * 2.54) + " cm";
					labelWidth.Text = TeltaTec.Resources.Strings.OBDAVIO_DisplayFootBitmapControl_labelWidth_Text + String.Format("{0:0.0}", FootWidth * 2.54) + " cm";
				}
				FootWidthPercentage = FootWidth / FootLength * 100;
			}
		}

		/// <summary>
		/// Returns the index of the nearest point in `objNewLandMarks` to `point`, or −1 when none
		/// is within 5 units or the array is empty.
		/// </summary>
		public int GetLandMarksIndex(Point point)
		{
			Size mySize = new Size();
			// The ratio of original to drawn size. E.g. original 800 wide drawn at 400 gives 2, so
			// a landmark at X 200 appears at Offset.X + 100.
			mySize.Height = (double)objDrawingFootBitmap.OriginalRectangle.Height / (double)objDrawingFootBitmap.DrawingRectangle.Height;
			mySize.Width = (double)objDrawingFootBitmap.OriginalRectangle.Width / (double)objDrawingFootBitmap.DrawingRectangle.Width;

			int index = -1;
			double minDistance = Double.MaxValue;

			for (int i = 0; i < objNewLandMarks.Length; i++)
			{
				double x = objDrawingFootBitmap.Offset.X + objNewLandMarks[i].X / mySize.Width;
				double y = objDrawingFootBitmap.Offset.Y + objNewLandMarks[i].Y / mySize.Height;

				Point pointNew = new Point(x, y);

				double distance = (pointNew.Y - point.Y) * (pointNew.Y - point.Y) + (pointNew.X - point.X) * (pointNew.X - point.X);
				distance = Math.Sqrt(distance);

				if (distance < minDistance)
				{
					index = i;
					minDistance = distance;
				}
			}

			if (minDistance < 5)
			{
				return index;
			}
			else
				return -1;
		}

		/// <summary>
		/// Redraws the visuals and adds a tooltip for the nearest landmark in `objLandMarks` when
		/// it is within 15 units of `point`. Otherwise it only redraws, which clears any earlier
		/// tooltip.
		/// </summary>
		public void ShowLandMarkInformation(Point point)
		{
			bool isNormalMode = true;
			Size mySize = new Size();
			mySize.Height = (double)objDrawingFootBitmap.OriginalRectangle.Height / (double)objDrawingFootBitmap.DrawingRectangle.Height;
			mySize.Width = (double)objDrawingFootBitmap.OriginalRectangle.Width / (double)objDrawingFootBitmap.DrawingRectangle.Width;

			int index = -1;
			double minDistance = Double.MaxValue;

			for (int i = 0; i < objLandMarks.Length; i++)
			{
				double x = objDrawingFootBitmap.Offset.X + objLandMarks[i].X / mySize.Width;
				double y = objDrawingFootBitmap.Offset.Y + objLandMarks[i].Y / mySize.Height;

				Point pointNew = new Point(x, y);

				double distance = ((pointNew.X - point.X) * (pointNew.X - point.X) + (pointNew.Y - point.Y) * (pointNew.Y - point.Y));
				distance = Math.Sqrt(distance);

				if (distance < minDistance)
				{
					index = i;
					minDistance = distance;
				}
			}

			if (minDistance < 15)
			{
				objDrawingFootBitmap.ReDrawVisuals();
				objDrawingFootBitmap.ShowToolTip(index, point);
			}
			else
			{
				objDrawingFootBitmap.ReDrawVisuals();
			}
		}

		/// <summary>
		/// Places a dropped marker. The dragged `ImageSource` is checked for the pain image; pain
		/// goes through a dialog for its level, and any other image adds a callus of value 1.
		/// Positions are stored in original-bitmap coordinates, so they stay valid when the control
		/// is resized.
		/// </summary>
		private void dpMain_Drop(object sender, DragEventArgs e)
		{
			if (objDrawingFootBitmap != null)
			{
				ImageSource pic = e.Data.GetData(typeof(ImageSource)) as ImageSource;
				if (pic != null)
				{
					Size mySize = new Size();
					mySize.Height = (double)objDrawingFootBitmap.OriginalRectangle.Height / (double)objDrawingFootBitmap.DrawingRectangle.Height;
					mySize.Width = (double)objDrawingFootBitmap.OriginalRectangle.Width / (double)objDrawingFootBitmap.DrawingRectangle.Width;

					// Inverse of the hit-test mapping. E.g. a drop at X 150 with Offset.X 50 and
					// ratio 2 is stored as X 200.
					double dropX_ = ((e.GetPosition(objDrawingFootBitmap)).X - objDrawingFootBitmap.Offset.X) * mySize.Width;
					double dropY_ = ((e.GetPosition(objDrawingFootBitmap)).Y - objDrawingFootBitmap.Offset.Y) * mySize.Height;
					Point position = new Point(dropX_, dropY_);

					if (pic.ToString().ToLower().Contains("pain_button32"))
					{
						PainLevel dialog = new PainLevel();

						dialog.Owner = MyApp.AppMainWindow;
						// Opens the dialog just above and left of the cursor.
						dialog.Top = (e.GetPosition(MyApp.AppMainWindow)).Y - 40;
						dialog.Left = (e.GetPosition(MyApp.AppMainWindow)).X - 50;

						if (dialog.ShowDialog().Value)
						{
							// The position and value lists are created together, so the same index
							// pairs each position with its value.
							if (objDrawingFootBitmap.PainPositions == null)
							{
								objDrawingFootBitmap.PainPositions = new List<Point>();
								objDrawingFootBitmap.PainValues = new List<int>();
							}

							objDrawingFootBitmap.ShowPain = true;
							objDrawingFootBitmap.PainPositions.Add(position);

							objDrawingFootBitmap.PainValues.Add(dialog._Measure);
						}
					}
					else
					{
						if (objDrawingFootBitmap.CallusPositions == null)
						{
							objDrawingFootBitmap.CallusPositions = new List<Point>();
							objDrawingFootBitmap.CallusValues = new List<int>();
						}

						objDrawingFootBitmap.ShowCallus = true;
						objDrawingFootBitmap.CallusPositions.Add(position);
						objDrawingFootBitmap.CallusValues.Add(1);
					}

					// Runs even when the pain dialog was cancelled, and the drop action is then
					// reset.
					objDrawingFootBitmap.SavePainCallus();

					Functions.CommonScanFunctions.currentDropAction = Functions.DropAction.None;
				}
			}
		}

		/// <summary>
		/// Begins a drag carrying the clicked image's source under the `ImageSource` type, the key
		/// that `dpMain_Drop` reads. `DoDragDrop` returns only after the drag ends.
		/// </summary>
		private void mouseButtonDown(object sender, MouseButtonEventArgs e)
		{
			OBDAVIO.Functions.CommonScanFunctions.currentDropAction = Functions.DropAction.None;
			Image imgThumb = e.Source as Image;
			DataObject obj = new DataObject(typeof(ImageSource), imgThumb.Source);
			DragDrop.DoDragDrop(imgThumb, obj, DragDropEffects.Move);
		}

		/// <summary>
		/// Finds the marker nearest `point` within 24 units. Pain markers are searched first and
		/// win even if a callus is closer. The returned index does not say which list it belongs
		/// to; the drawing's `painRemoveIndex`/`callusRemoveIndex` record that, with the other set
		/// to −1.
		/// </summary>
		public int GetPainCallusIndex(Point point)
		{
			Size mySize = new Size();
			mySize.Height = (double)objDrawingFootBitmap.OriginalRectangle.Height / (double)objDrawingFootBitmap.DrawingRectangle.Height;
			mySize.Width = (double)objDrawingFootBitmap.OriginalRectangle.Width / (double)objDrawingFootBitmap.DrawingRectangle.Width;

			int index = -1;
			double minDistance = Double.MaxValue;

			if (objDrawingFootBitmap.PainPositions != null)
			{
				for (int i = 0; i < objDrawingFootBitmap.PainPositions.Count; i++)
				{
					double x = objDrawingFootBitmap.Offset.X + objDrawingFootBitmap.PainPositions[i].X / mySize.Width;
					double y = objDrawingFootBitmap.Offset.Y + objDrawingFootBitmap.PainPositions[i].Y / mySize.Height;

					Point pointNew = new Point(x, y);

					double distance = (pointNew.Y - point.Y) * (pointNew.Y - point.Y) + (pointNew.X - point.X) * (pointNew.X - point.X);
					distance = Math.Sqrt(distance);

					if (distance < minDistance)
					{
						index = i;
						minDistance = distance;
					}
				}
				if (minDistance < 24)
				{
					objDrawingFootBitmap.callusRemoveIndex = -1;
					objDrawingFootBitmap.painRemoveIndex = index;
					return index;
				}
			}

			// The pain search found nothing close enough, so the search restarts for calluses.
			index = -1;
			minDistance = Double.MaxValue;
			if (objDrawingFootBitmap.CallusPositions != null)
			{
				for (int i = 0; i < objDrawingFootBitmap.CallusPositions.Count; i++)
				{
					double x = objDrawingFootBitmap.Offset.X + objDrawingFootBitmap.CallusPositions[i].X / mySize.Width;
					double y = objDrawingFootBitmap.Offset.Y + objDrawingFootBitmap.CallusPositions[i].Y / mySize.Height;

					Point pointNew = new Point(x, y);

					double distance = (pointNew.Y - point.Y) * (pointNew.Y - point.Y) + (pointNew.X - point.X) * (pointNew.X - point.X);
					distance = Math.Sqrt(distance);

					if (distance < minDistance)
					{
						index = i;
						minDistance = distance;
					}
				}
				if (minDistance < 24)
				{
					objDrawingFootBitmap.painRemoveIndex = -1;
					objDrawingFootBitmap.callusRemoveIndex = index;
					return index;
				}
			}

			// With no hit, both remove indices are cleared, so nothing is left marked for removal.
			objDrawingFootBitmap.callusRemoveIndex = objDrawingFootBitmap.painRemoveIndex = -1;
			return -1;
		}

		private void myDisplayFootBitmapControl_Unloaded(object sender, RoutedEventArgs e)
		{
			// The drawing is kept so the control can be loaded again; it is released in Dispose.
		}
	}
}
