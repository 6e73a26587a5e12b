using System;
using System.Windows;
using System.Windows.Controls;
using Control = System.Windows.Controls;

namespace OBDAVIO
{
    /// <summary>
    ///     Interaction logic for StaticAcquisitionControl.xaml
    /// </summary>
    public partial class StaticAcquisitionControl : Control.UserControl, IDisposable
    {
        public StaticAcquisitionControl()
        {
            InitializeComponent();
            StaticAcquisition = new StaticAcquisition();
            // The flag is cleared here so every new capture starts as not yet measured.
            StaticAcquisition.ObjGaitScanData.IsMeasurementCompleted = false;
        }
        public StaticAcquisition StaticAcquisition { get; private set; }
        public void Dispose()
        {
            if (StaticAcquisition != null)
            {
                StaticAcquisition.Dispose();
                StaticAcquisition = null;
            }
        }
        /// <summary>
        /// Loaded can fire again after Unloaded, and Unloaded disposes and nulls StaticAcquisition,
        /// so a reload adds nothing; the scanning dialog prepares a new control when it finds
        /// StaticAcquisition null.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (StaticAcquisition == null)
                return;
            dockPanel.Children.Add(StaticAcquisition);
            StaticAcquisition.SetParent(dockPanel);
        }
        /// <summary>
        /// Unloaded fires when the panel leaves the visual tree, so disposal happens here rather
        /// than relying on callers to call Dispose.
        /// </summary>
        private void root_Unloaded(object sender, RoutedEventArgs e)
        {
            if (StaticAcquisition != null)
            {
                dockPanel.Children.Remove(StaticAcquisition);
            }
            Dispose();
        }
    }
}
