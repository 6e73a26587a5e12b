/*
 * Plays a media resource in an embedded Windows Media Player ActiveX control. On load it hands URL
 * to the player, enables the ribbon's pop-out button, turns off the player's context menu and
 * subscribes to play-state changes. When the player reports Stopped, the ribbon's close-resources
 * handler is invoked. Unloading closes the player; Dispose closes it and clears the reference.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

using System.Windows.Forms.Integration;
using System.Windows.Media.Animation;
using WMPLib;

namespace OBDAVIO
{
    /// <summary>
    /// Interaction logic for MediaPlayerControl.xaml
    /// </summary>
    public partial class MediaPlayerControl : UserControl, IDisposable
    {
        #region Constructor

        public MediaPlayerControl()
        {
            InitializeComponent();
        }
        #endregion
        #region Dispose

        public void Dispose()
        {
            if (activeXMediaPlayer != null)
            {
                // The player is closed and set to null, so a second Dispose does nothing.
                activeXMediaPlayer.close();
                activeXMediaPlayer = null;
            }
        }
        #endregion

        private void myMediaPlayerControl_Loaded(object sender, RoutedEventArgs e)
        {
            // URL is copied to the player only here, so it has to be set before the control loads.
            activeXMediaPlayer.URL = URL;
            MyApp.AppMainWindow.ribbon.btnPopOutWindow.IsEnabled = true;
            activeXMediaPlayer.enableContextMenu = false;

            activeXMediaPlayer.PlayStateChange += new AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler(activeXMediaPlayer_PlayStateChange);
        }

        void activeXMediaPlayer_PlayStateChange(object sender, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
        {
            // The event carries the state as a number, so the Stopped enum value is converted
            // before comparing. The close handler is called with null sender and arguments.
            if (e.newState == Convert.ToInt16(WMPPlayState.wmppsStopped))
            {
                MyApp.AppMainWindow.ribbon.btnCloseResources_Click(null, null);
            }
        }

        #region Private
        public string ResourceName;
        public string URL;
        #endregion

        private void myMediaPlayerControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Here the player is only closed and the reference is kept, unlike in Dispose.
            if (activeXMediaPlayer != null)
            {
                activeXMediaPlayer.close();
            }
        }
    }
}
