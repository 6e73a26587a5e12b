/*
 * Hosts the GS database import wizard control CtrlGsImport and forwards its Next, Back and Import
 * buttons to the control's methods. ChangeWindowSize scales the 860 by 478 layout down to fit the
 * primary screen, keeping the aspect ratio. Cancel closes the window at once when its caption
 * reads Finish and otherwise asks for confirmation first.
 */
using System.Windows;
using System.Windows.Media;

using System.Windows.Controls;

#region


#endregion

namespace OBDAVIO.Dialogs.GsImport
{
    /// <summary>
    /// Interaction logic for GsDataBaseImportDialog.xaml
    /// </summary>
    public partial class GsDataBaseImportDialog : Window
    {
        public GsDataBaseImportDialog()
        {
            InitializeComponent();
        }
        public void ChangeWindowSize()
        {
            double interfaceHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
            double interfaceWidth = System.Windows.SystemParameters.PrimaryScreenWidth;

            double windowWidth = 860;
            double windowHeight = 478;

            double rateWidth = 1;
            double rateHeight = 1;
            double finalRate = 1;
            // Each rate stays 1 when that side fits, so the window is never scaled up.
            if (windowWidth > interfaceWidth)
            {
                rateWidth = interfaceWidth / windowWidth;
            }
            if (windowHeight > interfaceHeight)
            {
                rateHeight = interfaceHeight / windowHeight;

            }
            // The smaller ratio wins so both sides fit; for example, on an 800 by 600 screen
            // rateWidth is 800/860 ≈ 0.93 and rateHeight stays 1, so the window becomes 800 by
            // about 445.
            if (rateWidth > rateHeight)
            {
                finalRate = rateHeight;
            }
            else
            {
                finalRate = rateWidth;
            }

            LayoutRoot.LayoutTransform = new ScaleTransform(finalRate, finalRate, 0, 0);
            Width = windowWidth * finalRate;
            Height = windowHeight * finalRate;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            CtrlGsImport.Next();
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            CtrlGsImport.Back();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            object objFormButtonName = btnCancel.Content;
            // The branch depends on the button's current caption text, so the Finish case matches
            // only that exact string.
            switch (objFormButtonName.ToString())
            {
                case "Finish":
                    this.Close();
                    return;

                default:
                    if (MessageBox.Show(TeltaTec.Resources.Strings.TCS_GsDataBaseImportDialog_CancelImportMsg,
                        TeltaTec.Resources.Strings.TCS_GsDataBaseImportDialog_MessageTitle, MessageBoxButton.YesNo,
                        MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // IsClosing is set on the control before Close, and only on a confirmed
                        // cancel, not on Finish.
                        CtrlGsImport.IsClosing = true;
                        this.Close();
                    }
                    return;
            }

        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            CtrlGsImport.Import();
        }
    }
}
