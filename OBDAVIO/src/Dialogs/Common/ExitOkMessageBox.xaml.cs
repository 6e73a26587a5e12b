using System.Windows;

namespace OBDAVIO.Dialogs.Common
{
    /// <summary>
    /// Tells where the exit backup was written; OK (a cancel button) closes it.
    /// </summary>
    public partial class ExitOkMessageBox : Window
    {
        public ExitOkMessageBox()
        {
            InitializeComponent();
            Title = TeltaTec.Resources.Strings.TCS_MessageBox_Title;
        }
    }
}
