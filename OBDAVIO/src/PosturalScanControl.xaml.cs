/*
 * Hosts a PosturalDisplay built from the GaitScanPosturalData passed to the constructor. Loaded
 * creates the display, adds it to dpPostural and hands it the two rulers. After that, SizeChanged
 * re-lays the rulers, StartTimer and StopTimer pass through to the display, and Unloaded removes
 * and disposes it. Every member checks the display for null, so calls before Loaded, after
 * Unloaded, or on a control made with the parameterless constructor do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Data;

namespace OBDAVIO
{
    /// <summary>
    /// Interaction logic for PosturalScanControl.xaml
    /// </summary>
    public partial class PosturalScanControl : UserControl, IDisposable
    {
        readonly GaitScanPosturalData _objGaitScanData;
        PosturalDisplay _objPosturalDisplay;
        /// <summary>
        /// Leaves the data null, so Loaded never creates a display.
        /// </summary>
        public PosturalScanControl()
        {
            InitializeComponent();
        }

        public PosturalScanControl(GaitScanPosturalData objGaitScanData)
        {
            this._objGaitScanData = objGaitScanData;
            InitializeComponent();
        }
        

        private void myPosturalScanControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_objGaitScanData != null)
            {
                _objPosturalDisplay = new PosturalDisplay(_objGaitScanData);
                // SetParent receives the main window's dp2 only while the ribbon exists; otherwise
                // the display is added without it.
                if (MyApp.AppMainWindow.ribbon != null)
                {
                    _objPosturalDisplay.SetParent(MyApp.AppMainWindow.dp2);
                }

                dpPostural.Children.Add(_objPosturalDisplay);
                _objPosturalDisplay.AssignRulers(hruler,vruler);
            }
        }

        private void myPosturalScanControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            

            if (_objPosturalDisplay != null)
            {
                _objPosturalDisplay.SetRuler();
            }
        }

        public void StopTimer()
        {
            if (_objPosturalDisplay != null)
            {
                _objPosturalDisplay.StopTimer();
            }
        }

        public void StartTimer()
        {
            if (_objPosturalDisplay != null)
            {
                _objPosturalDisplay.StartTimer();
            }
        }

        public void Dispose()
        {
            if (_objPosturalDisplay != null)
            {
                _objPosturalDisplay.Dispose();
                _objPosturalDisplay = null;
            }
        }

        /// <summary>
        /// Removal comes before Dispose because Dispose clears the field that names the display to
        /// remove.
        /// </summary>
        private void myChartControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_objPosturalDisplay != null)
            {
                dpPostural.Children.Remove(_objPosturalDisplay);
            }
            Dispose();
        }
    }
}
