/*
 * Shows a media resource in its own window, placed near the top right of the main window. On load
 * it takes the URL and title from the shared media player control, or closes at once if there is
 * none. Closing disposes the embedded player.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Forms.Integration;
using OBDAVIO.Functions;
using WPFLocalizeExtension.Engine;

namespace OBDAVIO.Dialogs
{
    /// <summary>
    /// Interaction logic for MediaPlayerDialog.xaml
    /// </summary>
    public partial class MediaPlayerDialog : Window
    {
        #region Declarations
        #endregion

        #region Methods
        public MediaPlayerDialog()
        {
            this.InitializeComponent();
        }

        public void Dispose()
        {
            // The null check and reset let Dispose run more than once without disposing the player
            // twice.
            if (this.activeXMediaPlayer != null)
            {
                activeXMediaPlayer.Dispose();
                activeXMediaPlayer = null;
            }
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Top = MyApp.AppMainWindow.Top + 10;
            // Right-aligns with a 30 unit inset. For example, main Left 100, main Width 1200 and
            // dialog Width 400 give 100 + 800 - 30 = 870.
            this.Left = MyApp.AppMainWindow.Left + (MyApp.AppMainWindow.Width - this.Width) - 30;

            MediaPlayerControl objMediaPlayerControl = CommonScanFunctions.GetMediaPlayerControl();

            if (objMediaPlayerControl != null)
            {
                this.activeXMediaPlayer.enableContextMenu = false;
                this.activeXMediaPlayer.URL = objMediaPlayerControl.URL;
                this.Title = objMediaPlayerControl.ResourceName;

                // While this window is open the pop-out button is disabled. The main window's
                // educate click handler is then run directly, with a null sender and null args.
                MyApp.AppMainWindow.ribbon.btnPopOutWindow.IsEnabled = false;
                MyApp.AppMainWindow.btnEducate_Click(null, null);
            }
            else
            {
                this.Close();
            }
        }

        private void root_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Any failure while disposing is swallowed, so the window still closes.
            try
            {
                this.Dispose();
            }
            catch (Exception) { }
        }
    }
}
