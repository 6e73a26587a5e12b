/*
 * Plays back a gait scan recording frame by frame and lets the user remove or move pain and callus
 * markers drawn over it. A dispatcher timer is created or reused on Loaded and stopped on
 * Unloaded. Each tick draws a frame, advances the frame counter according to the playback speed
 * setting, and updates the frame and time text and the ribbon progress bar. When both feet are
 * shown, each display keeps a reference to the other so the two recordings can loop together. The
 * context menu acts on the marker that GetPainCallusIndex last found near a point; changes are
 * written back to the current scan data.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Model;
using Data;
using OBDAVIO.Functions;
using TeltaTec.Resources;
using Facade;

namespace OBDAVIO
{
    public class DynamicDisplay : DynamicDrawing
    {
        private DynamicDisplayMouseHelper objDynamicDisplayMouseHelper;
        /// <summary>
        /// The display for the other foot, used in timer1_Tick to pause and restart that display's
        /// playback when both feet are shown.
        /// </summary>
        public DynamicDisplay objNeighborDynamicDisplay;
        public ContextMenu ctxMenu = new ContextMenu();
        /// <summary>
        /// Created here, stopped and set to null by Dispose, and created again on Loaded if it is
        /// null.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer timer1 = new System.Windows.Threading.DispatcherTimer();
        public TextBlock tbTime;
        public TextBlock tbFrame;
        /// <summary>
        /// Starts as None, is set to Move by the Move menu item, and is set back to None after a
        /// delete.
        /// </summary>
        public PainCallusModifyOption currentPainCallusModifyOption;

        public DynamicDisplay()
        {
            CreateContextMenu(); 
            tbTime = new TextBlock(); 
            tbFrame = new TextBlock();
            // Resets playback to the first frame; the frame counter lives on the shared scan data,
            // not on this control.
            GaitScanData.CurrentFrame = 0;  
            Loaded += this.DynamicDisplay_Loaded;
            Unloaded += DynamicDisplay_Unloaded;
            currentPainCallusModifyOption = PainCallusModifyOption.None;
        } 
        private void DynamicDisplay_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }
        public override void Dispose()
        {
            base.Dispose();
            if (timer1 != null)
            {
                timer1.Stop(); 
                timer1 = null;
            }
            ctxMenu = null;
        }
        private void DynamicDisplay_Loaded(object sender, RoutedEventArgs e)
        {            
            if (timer1 == null)
            {
                timer1 = new System.Windows.Threading.DispatcherTimer();
            }
            // A 1 ms interval makes the timer fire as often as the dispatcher allows; the actual
            // playback pace comes from the sleep or frame skipping in timer1_Tick.
            timer1.Interval = TimeSpan.FromMilliseconds(1);
            timer1.Tick += timer1_Tick;
            ShowInfo(); 
            objDynamicDisplayMouseHelper = new DynamicDisplayMouseHelper(this, currentLeftOrRight);
            objDynamicDisplayMouseHelper.EventSource = this;
        }
        public void ShowInfo()
        {
            if (GaitScanData != null)
            {
                tbFrame.Text = GaitScanData.NumberOfFrames.ToString(CultureInfo.InvariantCulture) + " " + Strings.OBDAVIO_DynamicDisplay_Frames;
                // Duration is the frame count divided by the plate sampling rate; for example, 300
                // frames at 100 Hz shows 3.00 followed by the localized word for seconds.
                tbTime.Text = string.Format("{0:0.00 " + Strings.OBDAVIO_DynamicDisplay_Seconds + "}", GaitScanData.NumberOfFrames / (float)AppSettings.PlateFrequency);
            }
        }

        public void ShowCurrentFrameInfo()
        {
            if (GaitScanData != null)
            {
                // Shows the frame as 1-based and zero-padded to three digits; for example,
                // CurrentFrame 49 of 300 at 100 Hz gives "050 / 300" and "0.50 / 3.00".
                tbFrame.Text = string.Format("{0:000}", (GaitScanData.CurrentFrame + 1f)) + " / " + string.Format("{0:000}", (float)GaitScanData.NumberOfFrames) + " " + Strings.OBDAVIO_DynamicDisplay_Frms;
                tbTime.Text = string.Format("{0:0.00}", (GaitScanData.CurrentFrame + 1f) / AppSettings.PlateFrequency) + " / " + string.Format("{0:0.00}", GaitScanData.NumberOfFrames / (float)AppSettings.PlateFrequency) + " " + Strings.OBDAVIO_DynamicDisplay_Secs;
            }
        }

        void timer1_Tick(object sender, EventArgs e)
        {
            // The current frame is drawn before the counter moves, so each tick shows the frame
            // reached on the previous tick.
            ShowFrame(1);
            // Speeds 1 and 2 advance one frame after sleeping 40 / RTSpeed ms, which is 40 ms or
            // 20 ms by integer division. Speed 3 and above skip the sleep and advance RTSpeed - 2
            // frames, so 3 advances 1 frame and 4 advances 2.
            if (AppSettings.RTSpeed < 3)
            {
                Thread.Sleep(40 / AppSettings.RTSpeed);
                GaitScanData.CurrentFrame++;
            }
            else
            {
                GaitScanData.CurrentFrame = GaitScanData.CurrentFrame + AppSettings.RTSpeed - 2;
            }
            if (Globals.LeftOrRight == LeftOrRight.Both)
            {
                if (objNeighborDynamicDisplay != null)
                {
                    // When the other recording is shorter and this one has passed its end, that
                    // display's timer is stopped so it holds while this one keeps playing.
                    if (objNeighborDynamicDisplay.GaitScanData.NumberOfFrames < GaitScanData.CurrentFrame)
                    {
                        if (objNeighborDynamicDisplay.timer1.IsEnabled)
                        {
                            objNeighborDynamicDisplay.timer1.Stop();
                            objNeighborDynamicDisplay.timer1.IsEnabled = false;
                        }
                    }
                }
            }
            // Wraps once the counter reaches the last index or passes it by frame skipping; for
            // example, with 300 frames, frame 298 advanced by 1 gives 299, which resets to 0.
            if (GaitScanData.CurrentFrame >= GaitScanData.NumberOfFrames - 1)
            {
                GaitScanData.CurrentFrame = 0;
                if (Globals.LeftOrRight == LeftOrRight.Both)
                {
                    // Restarting the other display from frame 0 here brings both feet back into
                    // step at the start of each loop.
                    if (objNeighborDynamicDisplay != null)
                    {
                        objNeighborDynamicDisplay.GaitScanData.CurrentFrame = 0;
                        objNeighborDynamicDisplay.timer1.Start();
                        objNeighborDynamicDisplay.timer1.IsEnabled = true;
                    }
                }
            }            
            MyApp.AppMainWindow.ribbon.progressbarFrame.Value = GaitScanData.CurrentFrame;
            ShowCurrentFrameInfo();
        }
        /// <summary>
        /// Builds the two menu items, Remove and Move, each with an icon loaded from an application
        /// pack resource.
        /// </summary>
        public void CreateContextMenu()
        {
            MenuItem jMenuItemRemove = new MenuItem();
            jMenuItemRemove.Header = Strings.OBDAVIO_DynamicDisplay_Remove;
            Image iRemove = new System.Windows.Controls.Image();
            iRemove.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/delete16.png");
            jMenuItemRemove.Icon = iRemove;
            jMenuItemRemove.Click += miDelete_Click;
            ctxMenu.Items.Add(jMenuItemRemove);

            MenuItem jMenuItemMove = new MenuItem();
            jMenuItemMove.Header = Strings.OBDAVIO_DynamicDisplay_Move;
            Image iMove = new System.Windows.Controls.Image();
            iMove.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/move.jpg");
            jMenuItemMove.Icon = iMove;
            jMenuItemMove.Click += miMove_Click;
            ctxMenu.Items.Add(jMenuItemMove);
        }
        private void miMove_Click(object sender, RoutedEventArgs e)
        {
            currentPainCallusModifyOption = PainCallusModifyOption.Move;
        }
        /// <summary>
        /// Uses the indices set by the last GetPainCallusIndex call, which leaves at most one of
        /// them above -1. Positions and values are parallel lists, so both are removed at the same
        /// index to keep them aligned.
        /// </summary>
        private void miDelete_Click(object sender, RoutedEventArgs e)
        {
            if (painRemoveIndex > -1)
            {
                PainPositions.RemoveAt(painRemoveIndex);
                PainValues.RemoveAt(painRemoveIndex);
            }
            if (callusRemoveIndex > -1)
            {
                CallusPositions.RemoveAt(callusRemoveIndex);
                CallusValues.RemoveAt(callusRemoveIndex);
            }
            SavePainCallus();
            // Calling the size-changed handler with null arguments triggers a redraw without the
            // removed marker.
            DynamicDrawing_SizeChanged(null, null);
            currentPainCallusModifyOption = PainCallusModifyOption.None;
        }

        /// <summary>
        /// Rebuilds the pain and callus collections of the side this display shows from its
        /// parallel position and value lists, then calls GaitScanFunctions.Update.
        /// </summary>
        public void SavePainCallus()
        {
            // The collection is cleared even when PainPositions is null, so a null list leaves the
            // stored pain data empty.
            if (currentLeftOrRight == LeftOrRight.Left)
            {
                ScanData.Current.LeftGaitScanData.Pain.Clear();
            }
            else
            {
                ScanData.Current.RightGaitScanData.Pain.Clear();
            }
            if (PainPositions != null)
            {
                for (int i = 0; i < PainPositions.Count; i++)
                {
                    if (currentLeftOrRight == LeftOrRight.Left)
                    {
                        ScanData.Current.LeftGaitScanData.Pain.Add(PainPositions[i], PainValues[i]);
                    }
                    else
                    {
                        ScanData.Current.RightGaitScanData.Pain.Add(PainPositions[i], PainValues[i]);
                    }
                }
            }
            if (currentLeftOrRight == LeftOrRight.Left)
            {
                ScanData.Current.LeftGaitScanData.Callus.Clear();
            }
            else
            {
                ScanData.Current.RightGaitScanData.Callus.Clear();
            }
            if (CallusPositions != null)
            {
                for (int i = 0; i < CallusPositions.Count; i++)
                {
                    if (currentLeftOrRight == LeftOrRight.Left)
                    {
                        ScanData.Current.LeftGaitScanData.Callus.Add(CallusPositions[i], CallusValues[i]);
                    }
                    else
                    {
                        ScanData.Current.RightGaitScanData.Callus.Add(CallusPositions[i], CallusValues[i]);
                    }
                }
            }           
            GaitScanFunctions.Update();
        }
        /// <summary>
        /// Finds the marker nearest to a point in control coordinates, records it as the removal
        /// target, and returns its index within its own list, or -1. Callers tell pain from callus
        /// by reading painRemoveIndex and callusRemoveIndex.
        /// </summary>
        public int GetPainCallusIndex(Point point)
        {
            Size Ratio = new Size();
            // Scale from cropped image coordinates to drawn coordinates; each marker is mapped
            // with Offset + position * Ratio.
            Ratio.Height = (float)DrawingRectangle.Height / CroppingRectangle.Height;
            Ratio.Width = (float)DrawingRectangle.Width / CroppingRectangle.Width;
            int jIndex = -1;
            double jDistanceMinimum = double.MaxValue;
            if (PainPositions != null)
            {
                for (int i = 0; i < PainPositions.Count; i++)
                {
                    // For example, with Ratio 2 and Offset (10,10), a pain marker at (5,5) is
                    // drawn at (20,20); a point at (30,20) is 10 away, within the 24 threshold.
                    double pointX = Offset.X + (PainPositions[i].X + 0) * Ratio.Width;
                    double pointY = Offset.Y + (PainPositions[i].Y + 0) * Ratio.Height;
                    Point pt = new Point(pointX, pointY);
                    double diffY = pt.Y - point.Y;
                    double diffX = pt.X - point.X;
                    double temp = diffY * diffY + diffX * diffX;
                    temp = Math.Sqrt(temp);
                    if (temp < jDistanceMinimum)
                    {
                        jIndex = i;
                        jDistanceMinimum = temp;
                    }
                }
                // Pain markers are checked first, so a pain marker within 24 wins even when a
                // callus marker is closer.
                if (jDistanceMinimum < 24)
                {
                    callusRemoveIndex = -1;
                    painRemoveIndex = jIndex;
                    return jIndex;
                }
            }
            jIndex = -1;
            jDistanceMinimum = double.MaxValue;
            if (CallusPositions != null)
            {
                for (int i = 0; i < CallusPositions.Count; i++)
                {
                    double pointX = Offset.X + (CallusPositions[i].X + 0) * Ratio.Width;
                    double pointY = Offset.Y + (CallusPositions[i].Y + 0) * Ratio.Height;
                    Point pt = new Point(pointX, pointY);
                    double diffY = pt.Y - point.Y;
                    double diffX = pt.X - point.X;
                    double temp = diffY * diffY + diffX * diffX;
                    temp = Math.Sqrt(temp);
                    if (temp < jDistanceMinimum)
                    {
                        jIndex = i;
                        jDistanceMinimum = temp;
                    }
                }
                if (jDistanceMinimum < 24)
                {
                    painRemoveIndex = -1;
                    callusRemoveIndex = jIndex;
                    return jIndex;
                }
            }
            // No marker is within range, so both removal targets are cleared and a later delete
            // removes nothing.
            callusRemoveIndex = painRemoveIndex = -1;
            return -1;
        }
    }
}
