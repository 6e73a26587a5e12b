/*
 * Hosts a DynamicAcquisition view and two DynamicDisplay objects, all created in the constructor,
 * and owns their disposal. When the control loads, the acquisition view goes into one dock panel.
 * Which one depends on the visible layout and, in the known layout, on Direction. SetParent is
 * then called with that same panel, and any exception from it is logged rather than rethrown.
 * Direction therefore has to be set before the control is first loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace OBDAVIO
{
    /// <summary>
    /// DynamicAcquisitionControl
    /// </summary>
    public partial class DynamicAcquisitionControl : UserControl, IDisposable
    {
        #region Objects
        public DynamicAcquisition DynamicAcquisition;
        public DynamicDisplay DynamicDisplayLeft;
        public DynamicDisplay DynamicDisplayRight;
        
        /// <summary>
        /// Read only when Loaded picks a panel. In the known layout, a value that is neither Left
        /// nor Right leaves the acquisition view out of every panel.
        /// </summary>
        public Data.LeftOrRight Direction;
        #endregion

        #region Constructor
        public DynamicAcquisitionControl()
        {
            InitializeComponent();

            DynamicAcquisition = new DynamicAcquisition();
            // A freshly built control starts with its measurement marked as not completed.
            DynamicAcquisition.GaitScanData.IsMeasurementCompleted = false;

            DynamicDisplayLeft = new DynamicDisplay();
            DynamicDisplayRight = new DynamicDisplay();
        }
        #endregion

        #region Function

        #region IDisposable Members

        public void Dispose()
        {
            // Each member is set to null after disposing, so a second Dispose call skips it
            // instead of disposing it again.
            if (DynamicAcquisition != null)
            {
                DynamicAcquisition.Dispose();
                DynamicAcquisition = null;
            }
            if (DynamicDisplayLeft != null)
            {
                DynamicDisplayLeft.Dispose();
                DynamicDisplayLeft = null;
            }
            if (DynamicDisplayRight != null)
            {
                DynamicDisplayRight.Dispose();
                DynamicDisplayRight = null;
            }
        }
        #endregion

        /// <summary>
        /// On window loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (DynamicAcquisition == null)
                return;
            // The side panels are used only when the grid is visible and the border is collapsed;
            // every other combination falls through to the single dockPanel.
            if (this.knownGrid.Visibility == Visibility.Visible && this.unknownBorder.Visibility == Visibility.Collapsed)
            {
                if (Direction == Data.LeftOrRight.Left)
                {
                    // The view is added before SetParent, so if SetParent throws, the view stays
                    // in the panel and the error is only logged.
                    this.dockPanelLeft.Children.Add(DynamicAcquisition);
                    try
                    {
                        this.DynamicAcquisition.SetParent(this.dockPanelLeft);
                    }
                    catch (Exception ex)
                    {
                        welvario.logger.LoggerAsync.Current.LogError(ex);
                    }
                }
                else if (Direction == Data.LeftOrRight.Right)
                {
                    this.dockPanelRight.Children.Add(DynamicAcquisition);
                    try
                    {
                        this.DynamicAcquisition.SetParent(this.dockPanelRight);
                    }
                    catch (Exception ex)
                    {
                        welvario.logger.LoggerAsync.Current.LogError(ex);
                    }
                }
            }
            else
            {
                this.dockPanel.Children.Add(DynamicAcquisition);
                try
                {
                    this.DynamicAcquisition.SetParent(this.dockPanel);
                }
                catch (Exception ex)
                {
                    welvario.logger.LoggerAsync.Current.LogError(ex);
                }
            }
        }
        /// <summary>
        /// On Window Closed (Dispose operation is being called)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void root_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloaded also fires when the control is only taken out of the tree, so it cannot be
            // shown again after that: its members are null, and a later Loaded adds nothing.
            this.Dispose();
        }
        #endregion
    }
}
