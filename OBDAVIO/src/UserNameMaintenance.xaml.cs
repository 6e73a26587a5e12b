using System.Windows;
using TeltaTec.Resources;

namespace OBDAVIO
{
    /// <summary>
    /// Changes the signed-in user's user name (User.ModifyUserName).
    /// </summary>
    public partial class UserNameMaintenance : Window
    {
        public UserNameMaintenance()
        {
            InitializeComponent();
            Title = Strings.TCS_MessageBox_Title;
            tbOldUserName.Text = Data.Globals.User.UserName;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            var user = Data.Globals.User;
            user.NewUserName = tbNewUserName.Text.Trim();
            // An empty name is rejected before ModifyUserName is called.
            if (string.IsNullOrEmpty(user.NewUserName) || !user.ModifyUserName())
            {
                MessageBox.Show(Strings.TCS_UserNameMaintenanceControl_MessageBox_ChangingUserNameFailed, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The session name changes only after the service accepts it, so a failure leaves it
            // as it was.
            user.UserName = user.NewUserName;
            Close();
        }
    }
}
