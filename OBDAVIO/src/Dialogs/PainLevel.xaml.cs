/*
 * Modal picker: OK sets DialogResult true and stores a measure taken from the combo box, and
 * Cancel sets it false.
 */
using System.Windows;
using System.Windows.Controls;

namespace OBDAVIO.Dialogs
{
    public partial class PainLevel : Window
    {
        public int _Measure = 1;
        public PainLevel()
        {
            InitializeComponent();
        }

        #region EVENTS
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            // Index 0 gives measure 1. With nothing selected, SelectedIndex is -1, so the measure
            // becomes 0.
            _Measure = cbMeasure.SelectedIndex + 1;
            this.Close();
        }
    }
}
