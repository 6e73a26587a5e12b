/*
 * Asks a yes/no/cancel question on exit. On load it sets the localized title and shows the system
 * question icon. Each button stores its MessageBoxResult in the static exitdialogResult and then
 * closes the window, and the caller reads that value afterwards. The value is shared by all
 * instances and is not reset here, so closing the window without a button leaves the last stored
 * value.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Drawing;
using TeltaTec;

namespace OBDAVIO.Dialogs.Common
{
    /// <summary>
    /// Interaction logic for ExitMessageBox.xaml
    /// </summary>
    public partial class ExitMessageBox : Window
    {
        public ExitMessageBox()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = TeltaTec.Resources.Strings.TCS_MessageBox_Title;
            // Converts the Win32 question icon handle into a WPF BitmapSource; Int32Rect.Empty
            // takes the whole icon.
            img.Source = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Question.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// Gets or sets the Exit DialogResult value
        /// </summary>
        public static MessageBoxResult exitdialogResult { get; set; }

        #region Event Handlers

        private void BtnYes_Click(object sender, RoutedEventArgs e)
        {
            exitdialogResult = MessageBoxResult.Yes;
            this.Close();
        }

        private void BtnNo_Click(object sender, RoutedEventArgs e)
        {
            exitdialogResult = MessageBoxResult.No;
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            exitdialogResult = MessageBoxResult.Cancel;
            this.Close();
        }

        #endregion
    }
}
