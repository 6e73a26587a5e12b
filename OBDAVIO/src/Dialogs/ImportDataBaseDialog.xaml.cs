/*
 * Hosts myImportDataBaseControl and forwards the Next, Back and Import button clicks to its
 * methods of the same names. Cancel flags the control as closing and then closes the window. The
 * loaded and closing handlers do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace OBDAVIO.Dialogs
{
    /// <summary>
    /// Interaction logic for ImportDataBaseDialog.xaml
    /// </summary>
    public partial class ImportDataBase : Window
    {
        public ImportDataBase()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        { 

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            myImportDataBaseControl.Next();
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            myImportDataBaseControl.Back();
        }

        /// <summary>
        /// IsClosing is set before Close, so it is already true when the window's closing and
        /// closed events run.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            myImportDataBaseControl.IsClosing = true;

            this.Close();
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            myImportDataBaseControl.Import();
        }
    }
}
