/*
 * Shows the current postural gait scan in a PosturalDisplay hosted in dockPanel, with playback
 * mode off and header text built from the current gait scan. Every way out goes through
 * CloseWindow: the close button, Escape, or switching to the dynamic or static dialog. The display
 * is therefore disposed, and DialogResult set, only when the fade finishes. When
 * AppSettings.OnlyPostural is set, both switching buttons are disabled.
 */
using log4net;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using OBDAVIO.Functions;

namespace OBDAVIO.Dialogs
{
    public partial class PosturalDisplayDialog : Window
    {
        PosturalDisplay posturalDisplay;
        private bool isClosing;

        public PosturalDisplayDialog()
        {
            InitializeComponent();

            posturalDisplay = new PosturalDisplay();
            dockPanel.Background = new SolidColorBrush(Helper.GetTCSStandardBackgroundColor());

            // Cleared first so the new display is the panel's only child.
            dockPanel.Children.Clear();
            posturalDisplay.ObjGaitScanData = Data.ScanData.Current.PosturalGaitScanData;
            posturalDisplay.ObjGaitScanData.IsPlayBackMode = false;
            dockPanel.Children.Add(posturalDisplay);
            posturalDisplay.SetParent(dockPanel);

            tbInfo.Text = GaitScanFunctions.SetTopBarHeader(Data.Globals.GaitScan);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Model.AppSettings.OnlyPostural)
            {
                btnDynamic.IsEnabled = false;
                btnStatic.IsEnabled = false;
            }
        }

        #region FN
        /// <summary>
        /// Fades the window from opacity 1 to 0 over one second and closes it only when the
        /// storyboard completes. A second call before then does nothing.
        /// </summary>
        private void CloseWindow()
        {
            if (isClosing)
                return;
            isClosing = true;
            Storyboard sb = new Storyboard();
            var ts1 = new TimeSpan(0, 0, 1);

            var animation = new DoubleAnimation();
            animation.From = 1; animation.To = 0;
            animation.Duration = new Duration(ts1);
            // Begin(this) looks up root's name within this window's name scope.
            Storyboard.SetTargetName(animation, root.Name);
            Storyboard.SetTargetProperty(animation, new PropertyPath(Window.OpacityProperty));
            sb.Children.Add(animation);

            sb.Completed += new EventHandler(storyboardIn_Completed);
            sb.Begin(this);
        }
        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
        /// <summary>
        /// Runs at most once, because CloseWindow starts only one storyboard. Setting DialogResult
        /// requires the window to have been opened with ShowDialog.
        /// </summary>
        private void storyboardIn_Completed(object sender, EventArgs e)
        {
            if (posturalDisplay != null)
            {
                posturalDisplay.Dispose();
                posturalDisplay = null;
            }
            this.DialogResult = false;
            this.Close();
        }
        private void root_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                CloseWindow();
            }
        }

        private void btnDynamic_Click(object sender, RoutedEventArgs e)
        {
            // CloseWindow only starts the fade, so this window fades and closes while the new
            // dialog's modal loop runs. Focus returns to the main window after that dialog closes.
            CloseWindow();

            DynamicDisplayDialog newDD = new DynamicDisplayDialog();
            newDD.Owner = (Window)MyApp.AppMainWindow;
            newDD.ShowDialog();
            MyApp.AppMainWindow.Focus();
        }

        private void btnStatic_Click(object sender, RoutedEventArgs e)
        {
            // Same hand-off as the dynamic button, but to the static display.
            CloseWindow();

            StaticDisplayDialog newSD = new StaticDisplayDialog();
            newSD.Owner = (Window)MyApp.AppMainWindow;
            newSD.ShowDialog();
            MyApp.AppMainWindow.Focus();
        }
    }
}
