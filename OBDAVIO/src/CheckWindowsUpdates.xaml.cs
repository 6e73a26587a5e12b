/*
 * Shows a splash-styled window on load and runs the update check. When the check reports nothing
 * pending, the window closes at once with DialogResult false. Otherwise it waits out a minimum
 * delay and then swaps the loading text for a stop sign, an alert and buttons. Apply, Quit and the
 * second-stage Quit each close with true, while the second-stage Continue closes with false. The
 * first Continue only moves to that second stage. Because the check always returns true, the alert
 * path is the one taken.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Facade;
using TeltaTec.Resources;
using welvario.logger;

namespace OBDAVIO
{
    public partial class CheckWindowsUpdates : Window
    {
        public CheckWindowsUpdates()
        {
            TeltaTec.Helpers.TcsLocalizationHelper.SetDefaultLocalization(this);
            InitializeComponent();
        }

        #region Load

        private void Root_Loaded(object sender, RoutedEventArgs e)
        {
            // This device transform converts the pixel screen size to device-independent units,
            // with M22 as the vertical scale and M11 as the horizontal one.
            System.Windows.Media.Matrix m = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice;
            System.Windows.Size dpi = Data.DataHandler.GetScreenSize();

            // Centres a fixed 603 by 321 box. For example, a 1080-pixel-high screen at 1.25 scale
            // gives (864 - 321) / 2 = 271.5.
            Top = (dpi.Height / m.M22 - 321) / 2;
            Left = (dpi.Width / m.M11 - 603) / 2;

            // The background comes from a pack URI into the application's resources. The window
            // then takes the image's size, so the centring above is based on the fixed 603 by 321
            // and not on this size.
            var image = Facade.Helper.CreateImage("pack://application:,,," + Strings.OBDAVIO_AboutDialog_StartUpScreen);
            System.Windows.Media.ImageBrush ib = new System.Windows.Media.ImageBrush(image);
            myGrid.Background = ib;
            this.Width = image.Width;
            this.Height = image.Height;
            lblVersion.Content = string.Format(Strings.TCS_LoginDialog_lblVersion, TCSAppBase.AppBaseSettings.GetCurrentExecutableVersion());

            // The start time is taken before the check so the alert appears only after the wait
            // padded below.
            DateTime startTime = DateTime.Now;
            bool isThereWindowsUpdatesNeedInstall = IsThereWindowsUpdatesNeedInstall();
            {
                if (!isThereWindowsUpdatesNeedInstall)
                {
                    // With nothing pending, the caller gets false without the alert ever being
                    // shown.
                    DialogResult = false;
                    Close();
                }
                else
                {
                    DateTime endTime = DateTime.Now;
                    int workTimeMilliseceonds = (endTime - startTime).Milliseconds;
                    // Pads the elapsed time up to 2000 ms. For example, a measured 300 ms leads to
                    // a 1700 ms sleep.
                    if (2000 - workTimeMilliseceonds > 0)
                        Thread.Sleep(2000 - workTimeMilliseceonds);

                    imgStopSign.Visibility = Visibility.Visible;
                    lblLoadingMsg.Visibility = Visibility.Hidden;
                    lblAlertMsg.Visibility = Visibility.Visible;
                    gdButtons.Visibility = Visibility.Visible;
                    gdLinkButtons.Visibility = Visibility;
                    // Keyboard focus starts on Quit in the first alert stage.
                    btnQuit.Focus();
                }

            }
        }

        /// <summary>
        /// Reports pending updates unconditionally.
        /// </summary>
        private static bool IsThereWindowsUpdatesNeedInstall()
        {
            return true;
        }

        private void OpenWindowUpdateScreen()
        {
            try
            {
                // Runs control.exe through cmd /c with no console window, which opens the Windows
                // Update page of Control Panel.
                ProcessStartInfo startWInfo = new ProcessStartInfo("cmd", "/c control.exe /name Microsoft.WindowsUpdate");

                startWInfo.RedirectStandardOutput = true;
                startWInfo.UseShellExecute = false;
                startWInfo.CreateNoWindow = true;
                Process proc = new Process();
                proc.StartInfo = startWInfo;
                proc.Start();
            }
            catch (System.Exception ex)
            {
                // A start failure is logged only when a logger exists. In every case the dialog
                // still closes afterwards.
                if (LoggerAsync.Current != null)
                    LoggerAsync.Current.LogError(ex);
            }
        }

        #endregion Load

        #region Events

        private void btnApplyUpdate_Click(object sender, RoutedEventArgs e)
        {
            OpenWindowUpdateScreen();
            // Apply returns the same true result as Quit, after trying to open the update page.
            DialogResult = true;
            Close();
        }

        private void btnQuit_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void btnContinue_Click(object sender, RoutedEventArgs e)
        {
            // Second stage: swaps the alert text and the three first-stage buttons for a follow-up
            // message and its own Quit and Continue pair.
            lblAlertMsg.Visibility = Visibility.Hidden;
            lblAlertNextMsg.Visibility = Visibility.Visible;
            btnApplyUpdate.Visibility = Visibility.Hidden;
            btnQuit.Visibility = Visibility.Hidden;
            btnContinue.Visibility = Visibility.Hidden;
            btnNextQuit.Visibility = Visibility.Visible;
            btnNextContinue.Visibility = Visibility.Visible;
            btnNextQuit.Focus();
        }

        private void btnNextQuit_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void btnNextContinue_Click(object sender, RoutedEventArgs e)
        {
            // This is the only button that returns false once the alert has been shown.
            DialogResult = false;
            Close();
        }

        private void Root_Closing(object sender, CancelEventArgs e)
        {

        }

        private void Root_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the window with the left mouse button anywhere on it.
            if (e.ChangedButton == MouseButton.Left) DragMove();
        }

        #endregion Events
    }
}
