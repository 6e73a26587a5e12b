/*
 * Shows a two-button dialog whose title, message and button captions the caller supplies, and
 * records in the static Result which button closed it. Because Result is static, all instances
 * share it: the constructor resets it to UnknowButton, and the caller reads it after the window
 * closes, where UnknowButton means no button was clicked.
 */
using System.Windows; 
using System.Windows.Controls;
namespace OBDAVIO.Dialogs.Common
{
    /// <summary>
    /// Interaction logic for CustomMessageBox.xaml
    /// </summary>
    public partial class CustomMessageBox : Window
    {
        public static CustomMessageBoxResult Result { get; set; }
         public CustomMessageBox()
        {
            InitializeComponent();
            Result = CustomMessageBoxResult.UnknowButton;
            
        }

        /// <summary>
        /// Call this before showing the window so the caller's texts replace those from the XAML.
        /// </summary>
        public void SetMessageboxContentAndButtons(string MessageTitle, string MessageContent, string Button1Content, string Button2Content)
        {
            this.Title = MessageTitle;
            this.MessageContent.Text = MessageContent;
            btnButton1.Content = Button1Content;
            btnButton2.Content = Button2Content;
             
        }

        #region Events
        private void btnButton1_Click(object sender, RoutedEventArgs e)
        {
            Result = CustomMessageBoxResult.btnButton1;
            // close this dialog
            Close();
        }

        private void btnButton2_Click(object sender, RoutedEventArgs e)
        {
            Result = CustomMessageBoxResult.btnButton2; 
            Close();
        }
        #endregion
    }
}
