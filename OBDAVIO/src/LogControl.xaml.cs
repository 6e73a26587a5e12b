/*
 * Code-behind for a control whose content comes entirely from its XAML; the constructor only
 * builds that content, and the Loaded handler does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;

namespace OBDAVIO
{
    /// <summary>
    /// Interaction logic for LogControl.xaml
    /// </summary>
    public partial class LogControl : UserControl
    {
        #region Constructor

        public LogControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handler
        private void myLogControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
