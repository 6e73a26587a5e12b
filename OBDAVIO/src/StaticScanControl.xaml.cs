/*
 * Shows a static display for gait scan data. The data passed at construction is kept; on each load
 * a StaticDisplay is built from it and placed in dpStatic, and on unload it is removed and
 * disposed.
 */
using Data;
using System;
using System.Windows;
using System.Windows.Controls;

namespace OBDAVIO
{
    /// <summary>
    ///     Interaction logic for StaticScanControl.xaml
    /// </summary>
    public partial class StaticScanControl : UserControl, IDisposable
    {
        private readonly GaitScanData _objGaitScanData;
        private StaticDisplay _objStaticDisplay;

        /// <summary>
        /// This constructor supplies no scan data, so loading adds no display.
        /// </summary>
        public StaticScanControl()
        {
            InitializeComponent();
        }
        public StaticScanControl(GaitScanData objGaitScanData)
        {
            _objGaitScanData = objGaitScanData;
            InitializeComponent();
        }
        private void myStaticScanControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_objGaitScanData != null)
            {
                _objStaticDisplay = new StaticDisplay(_objGaitScanData);

                // The display's parent is set to the main window's dp2 only when the main ribbon
                // exists.
                if (MyApp.AppMainWindow.ribbon != null)
                {
                    _objStaticDisplay.SetParent(MyApp.AppMainWindow.dp2);
                }

                dpStatic.Children.Add(_objStaticDisplay);
            }
        }
        public void Dispose()
        {
            if (_objStaticDisplay != null)
            {
                dpStatic.Children.Remove(_objStaticDisplay);
                _objStaticDisplay.Dispose();
                // Nulling the field makes a second Dispose call do nothing, and a later load
                // builds a fresh display from the kept data.
                _objStaticDisplay = null;
            }
        }
        private void myChartControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }
    }
}
