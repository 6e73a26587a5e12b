using System.Windows.Controls;

namespace OBDAVIO.Controls
{
    /// <summary>
    /// The help desk page of the Help tab, in the main work area.
    /// </summary>
    public partial class HelpDeskControl : UserControl
    {
        public HelpDeskControl()
        {
            InitializeComponent();
            tbVersion.Text = "Version " + TCSAppBase.AppBaseSettings.GetCurrentExecutableVersion();
        }
    }
}
