/*
 * Wait window whose info text comes from the XAML by default, or from the string passed to the
 * second constructor.
 */
using System.Windows;

namespace OBDAVIO.Dialogs
{
    public partial class PleaseWaitWithInfo : Window
    {
        public PleaseWaitWithInfo()
        {
            InitializeComponent();
        }

        public PleaseWaitWithInfo(string infoText)
        {
            InitializeComponent();
            txtInfoText.Text = infoText;
        }

    }
}
