/*
 * Runs the flatbed scanning window. The left, right and re-scan buttons pass this window to
 * FlatbedScanningFunctions, and public members such as StartTimerScanning, StopTimerScanning,
 * StarttimerAutoSave and SaveScan let outside code drive it. Two dispatcher timers share one
 * progress bar: a 40 ms timer moves it forward during a scan, and a one-second timer counts down
 * to an automatic save. The result field records how the window ends, and Window_Closing reads it
 * to decide whether to release the timers and the display control. Both timers exist only from
 * Window_Loaded until Dispose.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Fluent;

using OBDAVIO.Functions;

namespace OBDAVIO.Dialogs
{
    public partial class FlatbedScanningDialog : Window
    {
        /// <summary>
        /// Null until Window_Loaded creates it, and null again after Dispose.
        /// </summary>
        public DispatcherTimer timerScanning;
        private DispatcherTimer timerAutoSave;

        /// <summary>
        /// PlayAudio reads this to pick the spoken prompt. Window_Loaded plays that prompt once, so
        /// set the command type before the window loads.
        /// </summary>
        private ScanCommandType _currentCommandType;
        public CommonDisplayControl commonDisplayControl;

        public Data.LeftOrRight currentLeftOrRight;

        /// <summary>
        /// Both start false in either constructor.
        /// </summary>
        public bool LeftIsScanned, RightIsScanned;
        public ScanCommandType currentCommandType { get => _currentCommandType; set => _currentCommandType = value; }
        public string DialogText
        {
            get => tbDialogMessage.Text; set => tbDialogMessage.Text = value;
        }
        public object Result { get => result; set => result = value; }
        /// <summary>
        /// Null while the window is open. It becomes "Save" after a successful SaveScan and
        /// "cancel" after Dispose.
        /// </summary>
        private object result = null;

        /// <summary>
        /// One player is reused for every prompt, so a new prompt replaces the previous stream.
        /// StopAudio and the voice toggle can halt whatever is playing.
        /// </summary>
        System.Media.SoundPlayer sp = new System.Media.SoundPlayer();

        /// <summary>
        /// Chains to the parameterless constructor first, so InitializeComponent has created
        /// tbDialogMessage before DialogText writes into it.
        /// </summary>
        public FlatbedScanningDialog(string dialogText) : this()
        {
            DialogText = dialogText;
            LeftIsScanned = false;
            RightIsScanned = false;
        }

        public FlatbedScanningDialog()
        {
            InitializeComponent();

            LeftIsScanned = false;
            RightIsScanned = false;
        }


        #region EVENTS
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting IsChecked from the stored settings raises the toggle's Checked handler when
            // the value changes to true. That handler writes the same value back to AppSettings.
            btnAutoSave.IsChecked = Model.AppSettings.ScanAutoSave;
            btnVoice.IsChecked = Model.AppSettings.HasVoice;

            // Places the dialog near the main window's top-right corner. With main Left 100, main
            // Width 1200 and dialog Width 400, Left is 100 + (1200 - 400 - 30) = 870.
            Top = MyApp.AppMainWindow.Top + 10;
            Left = MyApp.AppMainWindow.Left + (MyApp.AppMainWindow.Width - this.Width - 30);

            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), btnScanRight);// High priority focus

            this.ResizeMode = System.Windows.ResizeMode.NoResize;

            PlayAudio();

            // The timers are created here rather than in the constructor, so StartTimerScanning
            // and StarttimerAutoSave need the window loaded before they are called.
            timerScanning = new DispatcherTimer();
            timerScanning.Interval = TimeSpan.FromMilliseconds(40);
            timerScanning.Tick += new EventHandler(timerScanning_Tick);

            timerAutoSave = new DispatcherTimer();
            timerAutoSave.Interval = TimeSpan.FromMilliseconds(1000);
            timerAutoSave.Tick += new EventHandler(timerAutoSave_Tick);

            // Casts Data.Globals.Flatbed to FlatbedInfo, so a flatbed must be set before the
            // window loads.
            Title = TeltaTec.Resources.Strings.TCS_FlatbedScanningDialog_Window_Title + " - " + ((Model.FlatbedInfo)Data.Globals.Flatbed).FullName;
        }
        public void PlayAudio()
        {
            try
            {
                // Any command type other than the four named ones falls back to the FlatbedUnknown
                // prompt.
                switch (_currentCommandType)
                {
                    case ScanCommandType.Left: sp.Stream = TeltaTec.Properties.Resource.FlatbedLeft; break;
                    case ScanCommandType.Right: sp.Stream = TeltaTec.Properties.Resource.FlatbedRight; break;
                    case ScanCommandType.ReScanLeft: sp.Stream = TeltaTec.Properties.Resource.FlatbedReScanLeft; break;
                    case ScanCommandType.ReScanRight: sp.Stream = TeltaTec.Properties.Resource.FlatbedReScanRight; break;
                    default: sp.Stream = TeltaTec.Properties.Resource.FlatbedUnknown; break;
                }
                // The stream is assigned even when voice is off; only playback depends on
                // HasVoice. Errors are shown in a message box instead of propagating.
                if (Model.AppSettings.HasVoice)
                {
                    sp.Play();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void StopAudio()
        {
            sp.Stop();
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            SystemFunctions.SaveSettings();

            StopAudio();

            // Timers and the display control are released on every close except one that follows a
            // successful save. On that path result is "Save", and commonDisplayControl and
            // timerScanning are left in place.
            if (result == null)
            {
                Dispose();
            }
            else if (result.ToString() != "Save")
            {
                Dispose();
            }
        }

        private void btnScanRight_Click(object sender, RoutedEventArgs e)
        {
            FlatbedScanningFunctions.ScanRight(this);
        }

        private void btnScanLeft_Click(object sender, RoutedEventArgs e)
        {
            FlatbedScanningFunctions.ScanLeft(this);
        }

        /// <summary>
        /// Each resource is null-checked and then cleared, so a second call, as Cancel followed by
        /// Window_Closing makes, stops nothing twice. Result always ends as "cancel".
        /// </summary>
        private void Dispose()
        {
            if (commonDisplayControl != null)
            {
                commonDisplayControl.Dispose();
                commonDisplayControl = null;
            }
            if (timerScanning != null)
            {
                timerScanning.Stop();
                timerScanning = null;
            }
            if (timerAutoSave != null)
            {
                timerAutoSave.Stop();
                timerAutoSave = null;
            }
            result = "cancel";
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Dispose();
            Close();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
        }

        public void SaveScan()
        {
            try
            {
                // Stopping the countdown first keeps later ticks from calling SaveScan again.
                StoptimerAutoSave();

                FlatbedFunctions.Save();

                // Set before Close, so Window_Closing sees "Save" and skips Dispose. If Save
                // throws, the error is logged and the window still closes with result unchanged,
                // so Window_Closing disposes.
                result = "Save";

                Close();
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogError(ex);
                Close();
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveScan();
        }

        /// <summary>
        /// The re-scan buttons run the same scan call as the first scan of each side.
        /// </summary>
        private void btnReScanRight_Click(object sender, RoutedEventArgs e)
        {
            FlatbedScanningFunctions.ScanRight(this);
        }

        private void btnReScanLeft_Click(object sender, RoutedEventArgs e)
        {
            FlatbedScanningFunctions.ScanLeft(this);
        }

        private void timerScanning_Tick(object sender, EventArgs e)
        {
            try
            {
                // Adds 1 every 40 ms, which is 25 steps a second, and holds at Maximum once
                // reached.
                progressBar.Value += 1;

                if (progressBar.Value > progressBar.Maximum)
                {
                    progressBar.Value = progressBar.Maximum;
                }
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogError(ex);
            }
        }

        private void timerAutoSave_Tick(object sender, EventArgs e)
        {
            try
            {
                // Unchecking auto-save does not stop this timer directly. The next tick lands in
                // the else branch and stops it.
                if (Model.AppSettings.ScanAutoSave)
                {
                    // With Maximum 5000 from StarttimerAutoSave, each tick adds one second. After
                    // the first tick Value is 1000 and the label shows (5000 - 1000) / 1000 = 4.
                    // The fifth tick reaches 5000 and saves.
                    progressBar.Value += 1000;
                    lblProgress.Content = string.Format(TeltaTec.Resources.Strings.TCS_FlatbedScanningDialog_lblProgress_ScanWillBeSaved, ((int)((progressBar.Maximum - progressBar.Value) / 1000)).ToString(System.Globalization.CultureInfo.InvariantCulture));
                    if (progressBar.Value >= progressBar.Maximum)
                    {
                        SaveScan();
                    }
                }
                else
                {
                    if (timerAutoSave != null) timerAutoSave.Stop();
                }
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogError(ex);
            }
        }

        public void StartTimerScanning()
        {
            lblProgress.Content = TeltaTec.Resources.Strings.TCS_FlatbedScanningDialog_lblProgress_Scanning;
            // Resets the bar so the 40 ms ticks start from empty.
            progressBar.Value = progressBar.Minimum;
            timerScanning.Start();
        }

        public void StopTimerScanning()
        {
            lblProgress.Content = TeltaTec.Resources.Strings.TCS_FlatbedScanningDialog_lblProgress_Done;
            // Fills the bar even if the scan ticks had not reached the end.
            progressBar.Value = progressBar.Maximum;
            if (timerScanning != null) timerScanning.Stop();
        }

        public void StarttimerAutoSave()
        {
            // Rescales the shared progress bar to 0–5000, making it a five-second countdown
            // counted in milliseconds.
            progressBar.Value = 0;
            progressBar.Maximum = 5000;
            timerAutoSave.Start();
        }

        public void StoptimerAutoSave()
        {
            if (timerAutoSave != null) timerAutoSave.Stop();
        }
        private void btnAutoSave_Checked(object sender, RoutedEventArgs e)
        {
            lblProgress.Content = "";

            Model.AppSettings.ScanAutoSave = true;

            // The countdown starts only while btnSave is enabled; otherwise only the setting
            // changes.
            if (btnSave.IsEnabled)
            {
                StarttimerAutoSave();
            }
        }

        private void btnAutoSave_Unchecked(object sender, RoutedEventArgs e)
        {
            lblProgress.Content = TeltaTec.Resources.Strings.TCS_FlatbedScanningDialog_lblProgress_AutoSaveCancelled;
            Model.AppSettings.ScanAutoSave = false;
        }

        private void btnVoice_Checked(object sender, RoutedEventArgs e)
        {
            Model.AppSettings.HasVoice = true;
        }

        private void btnVoice_Unchecked(object sender, RoutedEventArgs e)
        {
            Model.AppSettings.HasVoice = false;
            // Stops a prompt that is already playing, not just future ones.
            sp.Stop();
        }


        #endregion

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            // Escape goes through the Cancel handler, so it disposes and closes exactly as the
            // button does.
            if (e.Key == Key.Escape)
            {
                btnCancel_Click(null, null);
            }
        }
    }
}
