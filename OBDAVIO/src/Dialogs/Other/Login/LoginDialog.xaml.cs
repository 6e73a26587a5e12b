using System.Windows;
using TeltaTec.Resources;

namespace OBDAVIO.Dialogs.Other.Login
{
    /// <summary>
    /// Signs a user in against the database (Facade.User.SignIn); in registration mode the signed-in
    /// user is then registered with the TCS30 service. After login the dialog stays open, showing
    /// that it connects, until MainWindow has loaded its tables and closes it.
    /// </summary>
    public partial class LoginDialog : Window
    {
        private readonly bool _forRegistration;
        private bool _signedIn;

        public LoginDialog(bool forRegistration)
        {
            _forRegistration = forRegistration;
            InitializeComponent();
            lblVersion.Content = string.Format(Strings.TCS_LoginDialog_lblVersion, TCSAppBase.AppBaseSettings.GetCurrentExecutableVersion());
            if (forRegistration)
                lblHeader.Text = Strings.TCS_LoginDialog_myExpanderRegister_Header;
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            var user = new Facade.User(tbUserName.Text.Trim(), tbPassword.Password);
            if (!user.SignIn())
            {
                lblError.Text = Strings.TCS_LoginDialog_myExpanderLogin_lblErrorLogin;
                return;
            }

            Data.Globals.User = user;
            if (_forRegistration)
                TCS30Services.TCS30APIServices.RegisterTCS30ServiceUser(user);

            _signedIn = true;
            btnLogin.IsEnabled = btnCancel.IsEnabled = tbUserName.IsEnabled = tbPassword.IsEnabled = false;
            lblError.Text = Strings.TCS_LoginDialog_connectingMessage;
            MyApp.ShowMainWindow();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            if (MyApp.LoginDialog == this)
                MyApp.LoginDialog = null;
            // Cancelled before any main window exists: nothing is left to run.
            if (!_signedIn && MyApp.AppMainWindow == null)
                Application.Current.Shutdown();
            else if (!_signedIn && _forRegistration)
                MyApp.AppMainWindow.Show();
        }
    }
}
