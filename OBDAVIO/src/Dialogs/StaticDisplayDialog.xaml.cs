/*
 * Shows the current static gait scan in a StaticDisplay hosted in dockPanel, with a header built
 * from the current gait scan. The close button, Escape and the switch to the dynamic dialog all
 * run the one-second fade in CloseWindow. The display is disposed only when that fade completes.
 * AppSettings.OnlyStatic disables the switch to the dynamic view.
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
    public partial class StaticDisplayDialog : Window
    {
        StaticDisplay staticDisplay;
        private bool isClosing;

        public StaticDisplayDialog()
        {
            InitializeComponent();

            staticDisplay = new StaticDisplay();
            dockPanel.Background = new SolidColorBrush(Helper.GetTCSStandardBackgroundColor());
            // Emptied before the display is added, so it is the panel's only child.
            dockPanel.Children.Clear();
            staticDisplay.ObjGaitScanData = Data.ScanData.Current.StaticGaitScanData;
            dockPanel.Children.Add(staticDisplay);
            staticDisplay.SetParent(dockPanel);

            tbInfo.Text = GaitScanFunctions.SetTopBarHeader(Data.Globals.GaitScan);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Model.AppSettings.OnlyStatic)
            {
                btnDynamic.IsEnabled = false;
            }
        }

        #region FN
        /// <summary>
        /// One-second opacity fade from 1 to 0, after which the window closes. A repeated Escape or
        /// button press does nothing once the fade has started.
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
        /// CloseWindow's guard means this runs at most once. DialogResult can only be set on a
        /// window shown with ShowDialog.
        /// </summary>
        private void storyboardIn_Completed(object sender, EventArgs e)
        {
            if (staticDisplay != null)
            {
                staticDisplay.Dispose();
                staticDisplay = null;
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
            // The fade only starts here. The dynamic dialog opens modally at once, and this window
            // finishes fading and closes behind it. The main window regains focus when the dynamic
            // dialog returns.
            CloseWindow();

            DynamicDisplayDialog newDD = new DynamicDisplayDialog();
            newDD.Owner = (Window)MyApp.AppMainWindow;
            newDD.ShowDialog();
            MyApp.AppMainWindow.Focus();
        }
    }
}
