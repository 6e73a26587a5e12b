using System.Windows;
using TeltaTec.Resources;

namespace OBDAVIO
{
    /// <summary>
    /// Changes the signed-in user's password: the old one must match, the new one must be typed
    /// twice alike and differ from the old; it is then stored with User.ModifyPassword.
    /// </summary>
    public partial class PasswordMaintenance : Window
    {
        public PasswordMaintenance()
        {
            InitializeComponent();
        }

        private void btnSavePassword_Click(object sender, RoutedEventArgs e)
        {
            string error = Functions.SystemFunctions.ChangePassword(Data.Globals.User, tbOldPassword.Password, tbNewPassword.Password, tbRetypedPassword.Password);
            if (error != null)
            {
                MessageBox.Show(error, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            MessageBox.Show(Strings.TCS_PasswordMaintenanceControl_MessageBox_PasswordHasBeenChanged, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
            Close();
        }
    }
}
