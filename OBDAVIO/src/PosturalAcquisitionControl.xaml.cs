using System;
using System.Windows;
using System.Windows.Controls;

namespace OBDAVIO
{
    public partial class PosturalAcquisitionControl : UserControl, IDisposable
    {
        /// <summary>
        /// Created in the constructor and added to the dock panel on Loaded; set to null once
        /// disposed, so it is not usable after Unloaded.
        /// </summary>
        public PosturalAcquisition PosturalAcquisition { get; private set; }

        public PosturalAcquisitionControl()
        {
            InitializeComponent();
            var posturalAcquisition = new PosturalAcquisition();
            posturalAcquisition.ObjGaitScanData.IsMeasurementCompleted = false;
            this.PosturalAcquisition = posturalAcquisition;
        }

        public void Dispose()
        {
            if (this.PosturalAcquisition != null)
            {
                this.PosturalAcquisition.Dispose();
                this.PosturalAcquisition = null;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The acquisition joins the visual tree only here, so a control that is never loaded
            // never shows it; SetParent follows the Add. A disposed control shows nothing; the
            // scanning dialog prepares a new one when it finds the acquisition null.
            if (this.PosturalAcquisition == null)
                return;
            dockPanel.Children.Add(this.PosturalAcquisition);
            this.PosturalAcquisition.SetParent(dockPanel);
        }

        private void root_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloaded removes, disposes and clears the acquisition; a later Loaded on the same
            // instance adds nothing.
            if (this.PosturalAcquisition != null)
                dockPanel.Children.Remove(this.PosturalAcquisition);
            Dispose();
        }
    }
}
