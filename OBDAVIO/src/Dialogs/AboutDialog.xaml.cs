using System.Windows;

namespace OBDAVIO.Dialogs
{
    /// <summary>
    /// The product name and the running version.
    /// </summary>
    public partial class AboutDialog : Window
    {
        public AboutDialog()
        {
            InitializeComponent();
            tbVersion.Text = "Version " + TCSAppBase.AppBaseSettings.GetCurrentExecutableVersion();
        }
    }
}
