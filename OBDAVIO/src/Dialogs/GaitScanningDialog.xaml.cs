/*
 * Runs a foot-scanning session in a WPF window: a dynamic scan of each foot, then optional static
 * and postural captures, then saving. Each acquisition control is hosted in the main window's dp2
 * panel. Its completion callback (OnDynamicAcquisitionCompleted, OnStaticAcquisitionCompleted or
 * OnPosturalAcquisitionCompleted) stores the measured data in ScanData.Current and picks the next
 * phase through DisplayAcquisition, PrepareStatic or PreparePostural. One progress bar is shared
 * by the auto-save, postural auto-start and postural duration countdowns; each ticks once a second
 * and adds 1000 to its Value. Toggle buttons write straight into Model.AppSettings, and SaveScan
 * persists the scan, generating reports on a BackgroundWorker before the window closes.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Data;
using Leadtools;
using Shape = System.Windows.Shapes.Shape;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Media;
using welvario.logger;
using Data.Enum;
using DataAccess;
using OBDAVIO.Functions;
using TCSAppBase;
using System.Drawing.Drawing2D;
using TeltaTec;
using Application = System.Windows.Application;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;
using MessageBox = System.Windows.MessageBox;

namespace OBDAVIO.Dialogs
{
    /// <summary>
    /// Interaction logic for GaitScanningDialog.xaml
    /// </summary>
    public partial class GaitScanningDialog : Window
    {
        /// <summary>
        /// Counts down to an automatic save; started by StarttimerAutoSave, and each tick checks
        /// Model.AppSettings.ScanAutoSave before advancing.
        /// </summary>
        private DispatcherTimer _timerAutoSave;
        /// <summary>
        /// Paces a postural capture: one tick per second for PosturalMaxSec ticks, then the scan is
        /// completed.
        /// </summary>
        private DispatcherTimer _timerPostural;
        /// <summary>
        /// Counts down after a static scan completes, then prepares the postural acquisition
        /// automatically.
        /// </summary>
        private DispatcherTimer _timerAutoStartPostural;
        /// <summary>
        /// Current step of the session; it selects the prompt in PlayAudio, the branch in
        /// btnCapture_Click and whether OnDynamicAcquisitionCompleted treats a result as a re-scan.
        /// </summary>
        private ScanCommandType _currentCommandType;


        /// <summary>
        /// Set by the opener before the window loads so Window_Loaded plays the matching prompt;
        /// DisplayAcquisition, the re-scan handlers and the Prepare methods update it later.
        /// </summary>
        public ScanCommandType currentCommandType
        {
            get => _currentCommandType;
            set => _currentCommandType = value;
        }

        /// <summary>
        /// Recreated by PrepareStatic for each capture or re-capture; the previous instance is
        /// stopped and disposed first.
        /// </summary>
        private StaticAcquisitionControl _staticAcquisitionControl;
        private PosturalAcquisitionControl _posturalAcquisitionControl;
        /// <summary>
        /// Must be assigned by the opener before the window loads, because Window_Loaded
        /// dereferences it to hook the completion callback; DisplayAcquisition and the re-scan
        /// handlers replace it with fresh instances.
        /// </summary>
        public DynamicAcquisitionControl DynamicAcquisitionControl;
        /// <summary>
        /// Foot requested by the latest re-scan; OnDynamicAcquisitionCompleted compares it with the
        /// foot the device actually measured.
        /// </summary>
        public LeftOrRight currentLeftOrRight;

        /// <summary>
        /// Wraps the message text block, so the handlers and callers set the instruction shown to
        /// the user through one property.
        /// </summary>
        public string DialogText
        {
            get => tbDialogMessage.Text;
            set => tbDialogMessage.Text = value;
        }

        /// <summary>
        /// Outcome kept in _result: "Save" after a successful save, "Not Saved" after a failed one,
        /// "cancel" after Dispose, or null if none of these ran.
        /// </summary>
        public object Result
        {
            get => _result;
            set => _result = value;
        }

        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent has created
        /// tbDialogMessage before DialogText writes to it.
        /// </summary>
        public GaitScanningDialog(string dialogText) : this()
        {
            DialogText = dialogText;
        }

        /// <summary>
        /// Set once DisplayStaticScan has run and cleared when the static option is switched off,
        /// so switching it back on prepares static again when both feet are scanned.
        /// </summary>
        private bool _didStatic = false;
        private bool _didPostural = false;
        /// <summary>
        /// Set by the only-static and only-postural buttons; SaveScan copies them into the
        /// settings, where they make saving skip the dynamic report step.
        /// </summary>
        private bool _onlyStatic = false;
        private bool _onlyPostural = false;
        /// <summary>
        /// Set in DisplayAcquisition when that foot's dynamic data is stored; both must be true
        /// before static, postural or saving can follow.
        /// </summary>
        private bool _leftIsScanned = false;
        private bool _rightIsScanned = false;
        private object _result = null;

        /// <summary>
        /// One player shared by every prompt; methods swap its Stream and then call Play, so the
        /// stream assigned last is the one heard.
        /// </summary>
        private SoundPlayer sp = new SoundPlayer();

        public GaitScanningDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Seeds the toggle buttons from settings, docks the dialog near the main window, creates
        /// the three timers and hooks the dynamic acquisition supplied by the opener, leaving the
        /// bar indeterminate until the first foot is measured.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            btnAutoSave.IsChecked = Model.AppSettings.ScanAutoSave;
            btnOnlyStatic.IsEnabled = Model.AppSettings.DoStatic;
            btnStatic.IsChecked = Model.AppSettings.DoStatic;
            btnVoice.IsChecked = Model.AppSettings.HasVoice;
            btnOnlyPostural.IsEnabled = Model.AppSettings.DoPostural;
            btnPostural.IsChecked = Model.AppSettings.DoPostural;

            // Docks the dialog at the main window's top-right corner; a main window at Left 0 with
            // Width 1920 and a 400-wide dialog gives Left = 0 + 1920 - 400 - 30 = 1490.
            Top = MyApp.AppMainWindow.Top + 10;
            Left = MyApp.AppMainWindow.Left + MyApp.AppMainWindow.Width - this.Width - 30;

            ResizeMode = ResizeMode.NoResize;

            PlayAudio();

            // Every timer ticks once per second and its handler adds 1000 to the bar, so bar
            // values read as milliseconds.
            _timerAutoSave = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(1000) };
            _timerAutoSave.Tick += timerAutoSave_Tick;

            _timerAutoStartPostural = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(1000) };
            _timerAutoStartPostural.Tick += timerAutoStartPostural_Tick;

            _timerPostural = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(1) };
            _timerPostural.Tick += timerPostural_Tick;

            // OnDynamicAcquisitionCompleted ignores calls while this flag is false, so it is
            // cleared here so that only a completion after the window opens is taken as finished.
            DynamicAcquisitionControl.DynamicAcquisition.GaitScanData.IsMeasurementCompleted = false;
            DynamicAcquisitionControl.DynamicAcquisition.OnAcquisitionCompleted = OnDynamicAcquisitionCompleted;

            Model.AppSettings.IsStarted = false;

            progressBar.IsIndeterminate = true;

            // Starts no timer; it only clears IsStarted and shows the dynamic-scanning label with
            // an indeterminate bar.
            StarttimerDynamic();

            Title = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_Title + " - " + Data.Globals.GaitScan.FullName;

            if (btnStatic.IsEnabled)
            {
                btnStatic.IsEnabled = true;
            }

            if (btnPostural.IsEnabled)
            {
                btnPostural.IsEnabled = true;
            }
        }

        /// <summary>
        /// Maps the command type to a prompt stream, falling back to the Unknown prompt for any
        /// other value, and plays it only when voice is on. The stream is assigned even with voice
        /// off, so a later Play call reuses it. Loading or playback errors appear in a message box
        /// instead of propagating.
        /// </summary>
        private void PlayAudio()
        {
            try
            {
                switch (_currentCommandType)
                {
                    case ScanCommandType.Left:
                        sp.Stream = TeltaTec.Properties.Resource.Left;
                        break;
                    case ScanCommandType.Right:
                        sp.Stream = TeltaTec.Properties.Resource.Right;
                        break;
                    case ScanCommandType.ReScanLeft:
                        sp.Stream = TeltaTec.Properties.Resource.ReScanLeft;
                        break;
                    case ScanCommandType.ReScanRight:
                        sp.Stream = TeltaTec.Properties.Resource.ReScanRight;
                        break;
                    default:
                        sp.Stream = TeltaTec.Properties.Resource.Unknown;
                        break;
                }

                if (Model.AppSettings.HasVoice)
                {
                    sp.Play();
                }
            }

            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        private void StopAudio()
        {
            sp.Stop();
        }

        /// <summary>
        /// Every close saves settings, silences the prompt and stops the countdowns; the postural
        /// and auto-save Stop methods use null-conditional calls, so they still work after Dispose
        /// has cleared those timers.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            SystemFunctions.SaveSettings();

            StopAudio();

            StoptimerDynamic();
            StoptimerStatic();
            StoptimerPostural();
            StoptimerAutoSave();

            // Only a successful save, where FinalizeNClose sets "Save" before Close, skips
            // Dispose; after a cancel Dispose runs a second time and finds the controls already
            // null.
            if (_result == null || _result.ToString() != "Save")
            {
                Dispose();
            }
        }

        /// <summary>
        /// Called by the dynamic acquisition when a foot measurement ends. It locks the option
        /// toggles and ignores calls whose measurement is not complete. A re-scan that measured the
        /// wrong foot is redirected; otherwise the data goes into ScanData.Current for the measured
        /// foot and DisplayAcquisition picks the next step.
        /// </summary>
        private void OnDynamicAcquisitionCompleted()
        {
            // The auto-save, voice, static and postural toggles are disabled as soon as any
            // dynamic measurement finishes.
            if (btnAutoSave.IsEnabled)
            {
                btnAutoSave.IsEnabled = false;
            }

            if (btnVoice.IsEnabled)
            {
                btnVoice.IsEnabled = false;
            }

            if (btnStatic.IsEnabled)
            {
                btnStatic.IsEnabled = false;
            }

            if (btnPostural.IsEnabled)
            {
                btnPostural.IsEnabled = false;
            }

            try
            {
                // The callback can arrive without a finished measurement; in that case nothing is
                // stored or displayed.
                if (!this.DynamicAcquisitionControl.DynamicAcquisition.GaitScanData.IsMeasurementCompleted)
                {
                    return;
                }

                // The foot the device actually measured, which can differ from the one the dialog
                // asked for.
                var lr = this.DynamicAcquisitionControl.DynamicAcquisition.GaitScanData.currentLeftOrRight;

                // The inner check applies only in re-scan mode: when the measured foot differs
                // from currentLeftOrRight the result is dropped, both flags are reset and the
                // requested re-scan restarts with a fresh control.
                if (this.currentCommandType == ScanCommandType.ReScanRight || this.currentCommandType == ScanCommandType.ReScanLeft)

                    if (this.currentLeftOrRight != lr)
                    {
                        Model.AppSettings.IsStarted = false;
                        this.DynamicAcquisitionControl.DynamicAcquisition.GaitScanData.IsMeasurementCompleted = false;

                        if (this.currentLeftOrRight == LeftOrRight.Right)
                        {
                            btnReScanRight_Click(null, null);
                        }
                        else
                        {
                            btnReScanLeft_Click(null, null);
                        }

                        return;
                    }

                // DisplayAcquisition reads Globals.LeftOrRight to learn which foot was just
                // stored, so it is set before that call.
                Globals.LeftOrRight = lr;

                switch (lr)
                {
                    case LeftOrRight.Left:
                        // The measurement object itself is kept in ScanData.Current; the
                        // acquisition that produced it is stopped and detached just below.
                        ScanData.Current.LeftGaitScanData = this.DynamicAcquisitionControl.DynamicAcquisition.GaitScanData;
                        break;
                    case LeftOrRight.Right:
                        ScanData.Current.RightGaitScanData = this.DynamicAcquisitionControl.DynamicAcquisition.GaitScanData;
                        break;
                }


                if (this.DynamicAcquisitionControl.DynamicAcquisition != null)
                {
                    this.DynamicAcquisitionControl.DynamicAcquisition.Stop();

                    this.DynamicAcquisitionControl.DynamicAcquisition = null;
                }
                // Waits for pending finalizers after the acquisition is released and before
                // DisplayAcquisition may create the next control.
                GC.WaitForPendingFinalizers();

                // In re-scan mode the bar shows done at once; otherwise DisplayAcquisition sets
                // the progress state.
                if (this.currentCommandType == ScanCommandType.ReScanRight || this.currentCommandType == ScanCommandType.ReScanLeft)
                {
                    lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Done;
                    progressBar.IsIndeterminate = false;
                    progressBar.Value = progressBar.Maximum;
                }
                DisplayAcquisition();
            }

            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
            }
        }

        /// <summary>
        /// Called by the static acquisition. When its measurement is complete, the data moves to
        /// ScanData.Current, the control is stopped and disposed, ScannedData is derived and the
        /// result is shown, followed by either the postural countdown or the auto-save countdown.
        /// </summary>
        private void OnStaticAcquisitionCompleted()
        {
            // The null chain skips a callback that arrives after the control, its acquisition or
            // its data was cleared.
            if (_staticAcquisitionControl?.StaticAcquisition?.ObjGaitScanData != null)
            {
                try
                {
                    if (_staticAcquisitionControl.StaticAcquisition.ObjGaitScanData.IsMeasurementCompleted)
                    {
                        ScanData.Current.StaticGaitScanData =
                            _staticAcquisitionControl.StaticAcquisition.ObjGaitScanData;

                        _staticAcquisitionControl.StaticAcquisition.Stop();

                        _staticAcquisitionControl.Dispose();
                        GC.WaitForPendingFinalizers();

                        // ScannedData is derived from the object already placed in
                        // ScanData.Current, which is the one later saved.
                        ScanData.Current.StaticGaitScanData.ScannedData =
                            GaitScanFunctions.SetScannedData(ScanData.Current.StaticGaitScanData);

                        DisplayStaticScan();
                        
                        lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Done;
                        progressBar.IsIndeterminate = false;
                        progressBar.Value = progressBar.Maximum;

                        // A pending postural capture takes precedence over auto-save: with
                        // DoPostural true and _didPostural false the five-second postural
                        // countdown starts even when auto-save is on.
                        if (Model.AppSettings.DoPostural && !_didPostural)
                        {
                            StartPosturaltimer();
                        }

                        else if (Model.AppSettings.ScanAutoSave)
                        {
                            StarttimerAutoSave();
                        }
                    }
                }
                catch (Exception exception)
                {
                    LoggerAsync.Current.LogError(exception);
                }
            }
        }

        /// <summary>
        /// Writes the input file as Base64 text lines to a new temp file and returns that file's
        /// path. Each read takes bufferSizeInBytesDiv3 × 3 bytes, a multiple of three, so only the
        /// last line can carry padding, and the lines joined without line breaks form one valid
        /// Base64 string. With the default 1024, each 3072-byte chunk becomes a 4096-character
        /// line; an empty input leaves the temp file empty.
        /// </summary>
        public string ConvertToBase64TempFile(string inputFilePath, int bufferSizeInBytesDiv3 = 1024)
        {
            var outputTempFilePath = Path.GetTempFileName();
            //using makes sure all resources are disposed of no matter what.
            using (System.IO.FileStream inputFileStream = System.IO.File.Open(inputFilePath, System.IO.FileMode.Open))
            {
                using (BinaryReader binaryReader = new BinaryReader(inputFileStream))
                {

                    using (StreamWriter streamWriter = new StreamWriter(outputTempFilePath))
                    {
                        byte[] buffer =new byte[0];
                        // read file in chunks in order to reduce memory consumption and increase performance
                        while ((buffer = binaryReader.ReadBytes(bufferSizeInBytesDiv3 * 3)).Length > 0)
                        {
                            // convert chunk to base64 and save to temp file
                            string base64String = Convert.ToBase64String(buffer);
                            streamWriter.WriteLine(base64String);
                        }


                    }
                }
            }
            return outputTempFilePath;
        }

        /// <summary>
        /// Writes the frame bytes to Postural.dat in the TcsTemp folder under local application
        /// data, replacing any earlier file of that name; File.WriteAllBytes throws if that folder
        /// does not exist.
        /// </summary>
        private string SaveBigByteDataToTempFile(byte[] framebytes)
        {
            string resultPath = "";
            
            string folderlocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string folderTcsTemp = Path.Combine(folderlocalAppData, AppBaseSettings.TcsTemp); 
            string fileName = Path.Combine(folderTcsTemp, "Postural.dat");
            System.IO.File.WriteAllBytes(fileName, framebytes);
            return resultPath;
        }
      
        
        /// <summary>
        /// Called by the postural acquisition. Collections are forced before and after the work,
        /// and managed memory is logged around the step that takes ScannedData from the maximum
        /// frame. A completed measurement is then shown and may start the auto-save countdown;
        /// failures are logged together with a memory reading.
        /// </summary>
        private void OnPosturalAcquisitionCompleted()
        {
            if (_posturalAcquisitionControl?.PosturalAcquisition?.ObjGaitScanData != null)
            {
                try
                {
                    // force garbage collection

                    GC.Collect();
                    
                    if (_posturalAcquisitionControl.PosturalAcquisition.ObjGaitScanData.IsMeasurementCompleted)
                    {
                        ScanData.Current.PosturalGaitScanData =
                            _posturalAcquisitionControl.PosturalAcquisition.ObjGaitScanData;

                        _posturalAcquisitionControl.PosturalAcquisition.Stop();

                        _posturalAcquisitionControl.Dispose();
                        GC.WaitForPendingFinalizers();


                        // GetTotalMemory with true waits for a collection before measuring, so the
                        // logged figures exclude garbage that can already be freed.
                        double mem = GC.GetTotalMemory(true);
                        LoggerAsync.Current.LogInfo($"Memory:{mem}");
                        LoggerAsync.Current.LogInfo($"Postural Max Frame Length:{ScanData.Current.PosturalGaitScanData.MaxFrame.FrameByte.Length}");
                        // For postural scans only the bytes of MaxFrame become ScannedData,
                        // whereas static and dynamic ScannedData comes from
                        // GaitScanFunctions.SetScannedData.
                        ScanData.Current.PosturalGaitScanData.ScannedData = ScanData.Current.PosturalGaitScanData.MaxFrame.FrameByte;

                        double afterMem = GC.GetTotalMemory(true);
                        LoggerAsync.Current.LogInfo($"After Memory:{afterMem}");

                        DisplayPosturalScan();

                        lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Done;
                        progressBar.IsIndeterminate = false;
                        progressBar.Value = progressBar.Maximum;


                        // Postural is the last optional phase, so only the auto-save countdown can
                        // follow from here.
                        if (Model.AppSettings.ScanAutoSave)
                        {
                            StarttimerAutoSave();
                        }
                    }
                }
                catch (Exception exception)
                {
                    double mem = GC.GetTotalMemory(true);
                    LoggerAsync.Current.LogInfo($"Exception Memory:{mem}");

                    LoggerAsync.Current.LogError(exception);
                }
                finally
                {
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Runs after each stored foot scan, steered by Globals.LeftOrRight. It marks that foot
        /// scanned, enables its dynamics, derives ScannedData and queues the other foot's prompt.
        /// When both feet are done it moves on to static, postural, saving or a dynamic preview;
        /// otherwise it rebuilds the dynamic acquisition for the remaining foot.
        /// </summary>
        private void DisplayAcquisition()
        {
            try
            {
                DynamicDisplay dynamicDisplay = new DynamicDisplay();
                dynamicDisplay.GaitScanData = null;

                // After the left foot, the prompt stream and command type switch to Right, and an
                // empty RightGaitScanData is created if none exists so later IsScanned checks do
                // not meet null.
                if (Globals.LeftOrRight == LeftOrRight.Left)
                {
                    ScanData.Current.LeftGaitScanData.CurrentScanDisplayType = ScanDisplayType.Gauge;
                    dynamicDisplay.GaitScanData = ScanData.Current.LeftGaitScanData;
                    sp.Stream = TeltaTec.Properties.Resource.Right;
                    GaitScanFunctions.EnableDynamics(ScanData.Current.LeftGaitScanData);
                    currentCommandType = ScanCommandType.Right;
                    // The chained assignment sets both the data's IsScanned and the dialog's own
                    // flag to true.
                    _leftIsScanned = ScanData.Current.LeftGaitScanData.IsScanned = true;
                    ScanData.Current.LeftGaitScanData.ScannedData =
                        GaitScanFunctions.SetScannedData(ScanData.Current.LeftGaitScanData);

                    if (ScanData.Current.RightGaitScanData == null)
                    {
                        ScanData.Current.RightGaitScanData = new GaitScanData();
                    }

                    if (_rightIsScanned && _leftIsScanned)
                    {
                        DialogText = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_DialogText_Done;
                        lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Done;
                        progressBar.IsIndeterminate = false;
                        progressBar.Value = progressBar.Maximum;
                    }
                    else
                    {
                        DialogText = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_DialogText_Righfoot;
                    }
                }
                else
                {
                    // Mirror of the left branch: the Left prompt and command are queued, and an
                    // empty LeftGaitScanData is created if missing.
                    ScanData.Current.RightGaitScanData.CurrentScanDisplayType = ScanDisplayType.Gauge;
                    dynamicDisplay.GaitScanData = ScanData.Current.RightGaitScanData;
                    sp.Stream = TeltaTec.Properties.Resource.Left;
                    GaitScanFunctions.EnableDynamics(ScanData.Current.RightGaitScanData);
                    currentCommandType = ScanCommandType.Left;
                    _rightIsScanned = ScanData.Current.RightGaitScanData.IsScanned = true;
                    ScanData.Current.RightGaitScanData.ScannedData =
                        GaitScanFunctions.SetScannedData(ScanData.Current.RightGaitScanData);

                    if (ScanData.Current.LeftGaitScanData == null)
                    {
                        ScanData.Current.LeftGaitScanData = new GaitScanData();
                    }

                    if (_rightIsScanned && _leftIsScanned)
                    {
                        DialogText = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_DialogText_Done;
                        lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Done;
                        progressBar.IsIndeterminate = false;
                        progressBar.Value = progressBar.Maximum;
                    }

                    else
                    {
                        DialogText = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_DialogText_Leftfoot;
                    }
                }

                dynamicDisplay.GaitScanData = null;


                // With both feet done, re-scan and dynamic preview become available, and the
                // selected optional phases decide what follows.
                if (_rightIsScanned && _leftIsScanned)
                {
                    btnPreviewDynamic.IsEnabled = true;
                    btnReScanLeft.IsEnabled = true;
                    btnReScanRight.IsEnabled = true;


                    // With neither static nor postural selected, the session ends here: either the
                    // five-second auto-save countdown starts, or Save is enabled for the user.
                    if (!Model.AppSettings.DoStatic && !Model.AppSettings.DoPostural)
                    {
                        if (Model.AppSettings.ScanAutoSave)
                        {
                            GaitScanFunctions.DisplayDynamicScan();
                            StoptimerDynamic(TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Done);
                            StoptimerStatic(TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Done);
                            StarttimerAutoSave();
                            return;
                        }
                        else
                        {
                            btnSave.IsEnabled = true;
                            GaitScanFunctions.DisplayDynamicScan();
                            return;
                        }

                    }

                    // Static runs before postural; postural is reached here only when static is
                    // off or already done, and otherwise through OnStaticAcquisitionCompleted.
                    if (!_didStatic && Model.AppSettings.DoStatic)
                    {
                        PrepareStatic();
                    }

                    else if (!_didPostural && Model.AppSettings.DoPostural)
                    {
                        PreparePostural();
                    }

                    else
                    {
                        GaitScanFunctions.DisplayDynamicScan();
                        return;
                    }
                }

                else
                {
                    // One foot is still pending, so a new dynamic control replaces whatever the
                    // main window's dp2 panel holds.
                    MyApp.AppMainWindow.dp2.Children.Clear();

                    DynamicAcquisitionControl = new DynamicAcquisitionControl();
                    MyApp.AppMainWindow.Dp2Children = DynamicAcquisitionControl;
                    MyApp.AppMainWindow.dp2.Children.Add(DynamicAcquisitionControl);

                    DynamicAcquisitionControl.knownGrid.Visibility = Visibility.Visible;
                    DynamicAcquisitionControl.unknownBorder.Visibility = Visibility.Collapsed;


                    // RightGaitScanData is non-null here on both branches above. If the right foot
                    // is done, its display is shown and the new acquisition targets the left;
                    // otherwise the left display is shown and the right foot is targeted.
                    if (ScanData.Current.RightGaitScanData.IsScanned)
                    {
                        btnReScanRight.IsEnabled = true;

                        DynamicAcquisitionControl.DynamicDisplayRight.currentActionMode = ActionMode.Left;
                        DynamicAcquisitionControl.DynamicDisplayRight.GaitScanData = ScanData.Current.RightGaitScanData;
                        DynamicAcquisitionControl.dockPanelRight.Children.Add(DynamicAcquisitionControl
                            .DynamicDisplayRight);
                        DynamicAcquisitionControl.DynamicDisplayRight.SetParent(
                            DynamicAcquisitionControl.dockPanelRight);

                        DynamicAcquisitionControl.Direction = LeftOrRight.Left;
                    }

                    else
                    {
                        btnReScanLeft.IsEnabled = true;

                        DynamicAcquisitionControl.DynamicDisplayLeft.currentActionMode = ActionMode.Left;
                        DynamicAcquisitionControl.DynamicDisplayLeft.GaitScanData = ScanData.Current.LeftGaitScanData;
                        DynamicAcquisitionControl.dockPanelLeft.Children.Add(DynamicAcquisitionControl
                            .DynamicDisplayLeft);
                        DynamicAcquisitionControl.DynamicDisplayLeft.SetParent(
                            DynamicAcquisitionControl.dockPanelLeft);

                        DynamicAcquisitionControl.Direction = LeftOrRight.Right;
                    }

                    // Without this callback the next foot's result would never reach this dialog.
                    DynamicAcquisitionControl.DynamicAcquisition.OnAcquisitionCompleted = OnDynamicAcquisitionCompleted;

                    Model.AppSettings.IsStarted = false;

                    StarttimerDynamic();
                }


                // Plays the stream assigned last on this path: the other foot's prompt, or the
                // prompt set by PrepareStatic or PreparePostural.
                if (Model.AppSettings.HasVoice)
                {
                    sp.Play();
                }

                dynamicDisplay = null;
            }

            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
            }
        }

        /// <summary>
        /// Shows the static result, enables Save and marks static as done; the static preview
        /// button stays disabled in only-static mode.
        /// </summary>
        private void DisplayStaticScan()
        {
            GaitScanFunctions.DisplayStaticScan();
            btnSave.IsEnabled = true;

            if (!_onlyStatic)
            {
                btnPreviewStatic.IsEnabled = true;
            }

            _didStatic = true;
        }

        /// <summary>
        /// Postural counterpart of DisplayStaticScan, without a preview button.
        /// </summary>
        private void DisplayPosturalScan()
        {
            GaitScanFunctions.DisplayPosturalScan();
            btnSave.IsEnabled = true;
            _didPostural = true;
        }

        private void StarttimerDynamic()
        {
            Model.AppSettings.IsStarted = false;

            lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_DynamicScanning;
            progressBar.IsIndeterminate = true;
        }

        /// <summary>
        /// Ends an indeterminate state by filling the bar; the default empty msg clears the label.
        /// </summary>
        private void StoptimerDynamic(string msg = "")
        {
            lblProgress.Content = msg;
            progressBar.IsIndeterminate = false;
            progressBar.Value = progressBar.Maximum;
        }

        public void StarttimerStatic()
        {
            lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_StaticScanning;
            progressBar.IsIndeterminate = true;
        }

        public void StoptimerStatic(string msg = "")
        {
            lblProgress.Content = msg;
            progressBar.IsIndeterminate = false;
            progressBar.Value = progressBar.Maximum;
        }

        /// <summary>
        /// Sets the bar range to 30 000, matching PosturalMaxSec ticks of 1000, and starts the
        /// per-second timer; Value is not reset here, and after PreparePostural it starts from 0.
        /// </summary>
        public void StarttimerPostrual()
        {
            lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_PosturalScanning;
            
            progressBar.Maximum = 30 * 1000;
            
            _timerPostural.Start();
        }

        /// <summary>
        /// Fills the bar without changing IsIndeterminate; the null-conditional Stop lets this run
        /// after Dispose has cleared the timer.
        /// </summary>
        public void StoptimerPostural(string msg = "")
        {
            lblProgress.Content = msg;
            progressBar.Value = progressBar.Maximum;

            _timerPostural?.Stop();
        }

        /// <summary>
        /// Only records the setting; a countdown starts later, when a phase completes and finds
        /// ScanAutoSave on.
        /// </summary>
        private void btnAutoSave_Checked(object sender, RoutedEventArgs e)
        {
            lblProgress.Content = "";

            Model.AppSettings.ScanAutoSave = true;
        }

        /// <summary>
        /// Cancels a running countdown and enables Save once all selected work is done. The four
        /// branches together mean: both feet scanned, static done or not selected, and postural
        /// done or not selected. Example: static selected but not yet done leaves Save as it was.
        /// </summary>
        private void btnAutoSave_Unchecked(object sender, RoutedEventArgs e)
        {
            StoptimerAutoSave(TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_AutoSaveCancelled);

            Model.AppSettings.ScanAutoSave = false;

            if (Model.AppSettings.DoStatic && _didStatic && Model.AppSettings.DoPostural && _didPostural &&
                _rightIsScanned && _leftIsScanned)

                btnSave.IsEnabled = true;

            else if (Model.AppSettings.DoStatic && _didStatic && !Model.AppSettings.DoPostural && _rightIsScanned && _leftIsScanned)

                btnSave.IsEnabled = true;

            else if (!Model.AppSettings.DoStatic && Model.AppSettings.DoPostural && _didPostural && _rightIsScanned &&
                     _leftIsScanned)

                btnSave.IsEnabled = true;

            else if (!Model.AppSettings.DoStatic && !Model.AppSettings.DoPostural && _rightIsScanned && _leftIsScanned)

                btnSave.IsEnabled = true;
        }

        private void btnVoice_Checked(object sender, RoutedEventArgs e)
        {
            Model.AppSettings.HasVoice = true;
        }

        /// <summary>
        /// Also stops a prompt that is already playing.
        /// </summary>
        private void btnVoice_Unchecked(object sender, RoutedEventArgs e)
        {
            Model.AppSettings.HasVoice = false;
            sp.Stop();
        }

        /// <summary>
        /// Switching static off stops a running static capture. When both feet are already scanned,
        /// the dynamic result becomes final: Save is enabled and, with auto-save on, the countdown
        /// starts. Missing foot data objects are created first so the IsScanned checks cannot meet
        /// null.
        /// </summary>
        private void btnStatic_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                Model.AppSettings.DoStatic = false;
                btnCapture.IsEnabled = false;
                btnRotate.IsEnabled = false;
                btnOnlyStatic.IsEnabled = false;
                _didStatic = false;
                lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_StaticCancelled;
                _staticAcquisitionControl?.StaticAcquisition.Stop();

                if (ScanData.Current.LeftGaitScanData == null)
                {
                    ScanData.Current.LeftGaitScanData = new GaitScanData();
                }

                if (ScanData.Current.RightGaitScanData == null)
                {
                    ScanData.Current.RightGaitScanData = new GaitScanData();
                }

                if (ScanData.Current.RightGaitScanData.IsScanned && ScanData.Current.LeftGaitScanData.IsScanned)
                {
                    StopAudio();

                    btnSave.IsEnabled = true;
                    GaitScanFunctions.DisplayDynamicScan();

                    if (Model.AppSettings.ScanAutoSave)
                    {
                        StoptimerDynamic(TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Done);
                        StoptimerStatic(TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Done);
                        StarttimerAutoSave();
                        return;
                    }
                }
            }

            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
            }
        }

        /// <summary>
        /// When both feet are already scanned and static has not run, the static capture is
        /// prepared at once; otherwise DisplayAcquisition starts it after the second foot.
        /// </summary>
        private void btnStatic_Checked(object sender, RoutedEventArgs e)
        {
            Model.AppSettings.DoStatic = true;

            btnOnlyStatic.IsEnabled = true;

            lblProgress.Content = "";

            if (ScanData.Current.RightGaitScanData != null && ScanData.Current.LeftGaitScanData != null)
            {
                if (ScanData.Current.RightGaitScanData.IsScanned && ScanData.Current.LeftGaitScanData.IsScanned)
                {
                    if (!_didStatic)
                    {
                        PrepareStatic();
                    }
                }
            }
        }

        /// <summary>
        /// Postural counterpart of btnStatic_Unchecked; resetting _didPostural lets a postural
        /// capture be prepared again if the option is switched back on.
        /// </summary>
        private void btnPostural_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                Model.AppSettings.DoPostural = false;
                btnCapture.IsEnabled = false;
                btnRotate.IsEnabled = false;
                btnOnlyPostural.IsEnabled = false;
                _didPostural = false;
                lblProgress.Content =
                    TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_PosturalCancelled;
                _posturalAcquisitionControl?.PosturalAcquisition.Stop();

                if (ScanData.Current.LeftGaitScanData == null)
                {
                    ScanData.Current.LeftGaitScanData = new GaitScanData();
                }

                if (ScanData.Current.RightGaitScanData == null)
                {
                    ScanData.Current.RightGaitScanData = new GaitScanData();
                }

                if (ScanData.Current.RightGaitScanData.IsScanned && ScanData.Current.LeftGaitScanData.IsScanned)
                {
                    StopAudio();

                    btnSave.IsEnabled = true;
                    GaitScanFunctions.DisplayDynamicScan();

                    if (Model.AppSettings.ScanAutoSave)
                    {
                        StoptimerDynamic(TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Done);
                        StoptimerStatic(TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Done);
                        StarttimerAutoSave();
                        return;
                    }
                }
            }

            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
            }
        }

        /// <summary>
        /// Rotate is turned off; when both feet are already scanned and postural has not run, the
        /// postural capture is prepared at once.
        /// </summary>
        private void btnPostural_Checked(object sender, RoutedEventArgs e)
        {
            Model.AppSettings.DoPostural = true;
            btnOnlyPostural.IsEnabled = true;

            btnRotate.IsEnabled = false;

            lblProgress.Content = "";


            if (ScanData.Current.RightGaitScanData != null && ScanData.Current.LeftGaitScanData != null)
            {
                if (ScanData.Current.RightGaitScanData.IsScanned && ScanData.Current.LeftGaitScanData.IsScanned)
                {
                    if (!_didPostural)
                    {
                        PreparePostural();
                    }
                }
            }
        }

        /// <summary>
        /// Locks the option toggles once capturing begins, then starts or resets the capture for
        /// the current phase; for any other command type only the toggles are locked.
        /// </summary>
        private void btnCapture_Click(object sender, RoutedEventArgs e)
        {
            if (btnAutoSave.IsEnabled)
            {
                btnAutoSave.IsEnabled = false;
            }

            if (btnVoice.IsEnabled)
            {
                btnVoice.IsEnabled = false;
            }

            if (btnStatic.IsEnabled)
            {
                btnStatic.IsEnabled = false;
            }

            if (btnPostural.IsEnabled)
            {
                btnPostural.IsEnabled = false;
            }

            switch (currentCommandType)
            {
                case ScanCommandType.Static:
                    OnCaptureStatic();
                    break;
                case ScanCommandType.Postural:
                    OnCapturePostural();
                    break;
            }
        }

        /// <summary>
        /// The button header doubles as its state. While it reads Capture (compared
        /// case-insensitively), a click starts the acquisition and relabels the button ReCapture;
        /// otherwise the click discards the capture and builds a fresh control through
        /// PrepareStatic.
        /// </summary>
        private void OnCaptureStatic()
        {
            if (btnCapture.Header.ToString().ToLower() ==
                TeltaTec.Resources.Strings.TCS_GaitScanningDialog_btnCapture_Header_Capture.ToLower())
            {
                // A missing acquisition gets a fresh control before Start is called on it.
                if (_staticAcquisitionControl.StaticAcquisition == null)
                {
                    PrepareStatic();
                }

                _staticAcquisitionControl.StaticAcquisition.Start();

                btnCapture.Header = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_btnCapture_Header_ReCapture;
                btnRotate.IsEnabled = false;
                btnSave.IsEnabled = true;
            }

            else
            {
                btnCapture.Header = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_btnCapture_Header_Capture;

                btnSave.IsEnabled = false;

                btnRotate.IsEnabled = true;

                PrepareStatic();
            }
        }

        /// <summary>
        /// Same two-state header as OnCaptureStatic, plus the postural timer: starting a capture
        /// starts the 30-second timer, and a re-capture stops it and resets _tickCount so the next
        /// capture counts from zero.
        /// </summary>
        private void OnCapturePostural()
        {
            if (btnCapture.Header.ToString().ToLower() ==
                TeltaTec.Resources.Strings.TCS_GaitScanningDialog_btnCapture_Header_Capture.ToLower())
            {
                if (_posturalAcquisitionControl.PosturalAcquisition == null)
                {
                    PreparePostural();
                }

                _posturalAcquisitionControl.PosturalAcquisition.Start();
                
                btnCapture.Header = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_btnCapture_Header_ReCapture;

                btnRotate.IsEnabled = false;
                btnSave.IsEnabled = true;

                StarttimerPostrual();
            }

            else
            {
                btnCapture.Header = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_btnCapture_Header_Capture;

                btnSave.IsEnabled = false;

                btnRotate.IsEnabled = true;

                _timerPostural?.Stop();
                _tickCount = 0;

                PreparePostural();
            }
        }

        /// <summary>
        /// Stops any auto-save countdown before the dynamic preview is shown, so no save fires
        /// while previewing.
        /// </summary>
        private void btnPreviewDynamic_Click(object sender, RoutedEventArgs e)
        {
            btnPreviewDynamic.IsChecked = false;

            if (btnRotate.IsEnabled)
            {
                btnRotate.IsEnabled = false;
            }

            StoptimerAutoSave();

            GaitScanFunctions.DisplayDynamicScan();
        }

        /// <summary>
        /// DisplayStaticScan also marks static as done and enables Save.
        /// </summary>
        private void btnPreviewStatic_Click(object sender, RoutedEventArgs e)
        {
            btnPreviewStatic.IsChecked = true;

            StoptimerAutoSave();

            DisplayStaticScan();
        }

        /// <summary>
        /// Releases the three acquisition controls and stops the timers, then records "cancel" as
        /// the result. The controls and two of the timers are set to null, so a second call from
        /// Window_Closing skips them; the postural auto-start timer is stopped but kept.
        /// </summary>
        private void Dispose()
        {
            if (DynamicAcquisitionControl != null)
            {
                DynamicAcquisitionControl.Dispose();
                DynamicAcquisitionControl = null;
            }

            if (_staticAcquisitionControl != null)
            {
                _staticAcquisitionControl.Dispose();
                _staticAcquisitionControl = null;
            }

            if (_posturalAcquisitionControl != null)
            {
                _posturalAcquisitionControl.PosturalAcquisition?.Stop();
                _posturalAcquisitionControl.Dispose();
                _posturalAcquisitionControl = null;
            }

            if (_timerAutoSave != null)
            {
                _timerAutoSave.Stop();
                _timerAutoSave = null;
            }

            if (_timerPostural != null)
            {
                _timerPostural.Stop();
                _timerPostural = null;
            }

            if (_timerAutoStartPostural != null)
            {
                _timerAutoStartPostural.Stop();
            }

            _result = "cancel";
        }

        /// <summary>
        /// Dispose runs before Close, so Window_Closing sees "cancel" instead of "Save".
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Dispose();
            Close();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Stops every countdown and bar state, then saves. A successful full scan continues on a
        /// BackgroundWorker that writes the dynamic reports, and the window closes from its
        /// completion handler. An only-static or only-postural save closes at once, and a failed
        /// save keeps the window open with "Not Saved". rsgOption, which StarttimerAutoSave
        /// disables, is re-enabled on every path, even while the worker is still running.
        /// </summary>
        private void SaveScan()
        {
            // The flags reach the settings before SaveGaitScan runs and are read back from there
            // in the check below.
            Model.AppSettings.OnlyStatic = _onlyStatic;
            Model.AppSettings.OnlyPostural = _onlyPostural;

            StoptimerDynamic();
            StoptimerStatic();
            StoptimerPostural();
            StoptimerAutoSave();

            tbDialogMessage.Text = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_tbDialogMessage_Text_Save;
            lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_SavingScan;
            
            progressBar.IsIndeterminate = true;
            Thread.Sleep(2);
            bool saveGaitScan = GaitScanFunctions.SaveGaitScan();

            if (saveGaitScan && !Model.AppSettings.OnlyStatic && !Model.AppSettings.OnlyPostural)
            {
                // Handlers are attached before RunWorkerAsync; because the worker is started from
                // the UI thread, its progress and completion handlers run back on that thread and
                // can update controls.
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.WorkerReportsProgress = true;
                    backgroundWorker.DoWork += worker_DoWork;
                    backgroundWorker.RunWorkerCompleted += worker_RunWorkerCompleted;
                    backgroundWorker.ProgressChanged += worker_ProgressChanged;

                    backgroundWorker.RunWorkerAsync();
                }
            }

            else if (saveGaitScan)
                FinalizeNClose();

            else
            {
                progressBar.IsIndeterminate = false;
                progressBar.Value = progressBar.Minimum;
                lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_UnableToSave;
                tbDialogMessage.Text = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_tbDialogMessage_Text_FailedToSave;
                _result = "Not Saved";
            }

            rsgOption.IsEnabled = true;
        }
        /// <summary>
        /// Puts the bar and texts in the done state and sets "Save" before Close, which stops
        /// Window_Closing from calling Dispose. The ribbon's static and postural buttons are
        /// enabled only for the phases that ran.
        /// </summary>
        private void FinalizeNClose()
        {
            progressBar.IsIndeterminate = false;
            progressBar.Value = progressBar.Maximum;
            lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Done;
            tbDialogMessage.Text = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_DialogText_Done;
            _result = "Save";

            MyApp.AppMainWindow.ribbon.btnStatic.IsEnabled = _didStatic;
            MyApp.AppMainWindow.ribbon.btnPostural.IsEnabled = _didPostural;


            // Measurement Locked for assure image file is not deleted.
            System.Threading.Thread.Sleep(150);
            PlateHandler.CleanMemory();
            Close();
        }
        /// <summary>
        /// Runs on a worker thread; its message reaches the label only through ReportProgress and
        /// worker_ProgressChanged.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker backgroundWorker = sender as BackgroundWorker;
            backgroundWorker?.ReportProgress(60, "Saving Report.");

            GaitScanFunctions.SaveDynamicScanReports();
        }

        /// <summary>
        /// An exception from worker_DoWork arrives as e.Error and leaves the dialog open with "Not
        /// Saved"; otherwise images for both feet and the static data are saved under the scan id
        /// before the window closes.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                LoggerAsync.Current.LogError(e.Error);
                progressBar.IsIndeterminate = false;
                progressBar.Value = progressBar.Minimum;
                lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_UnableToSave;
                tbDialogMessage.Text = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_tbDialogMessage_Text_FailedToSave;
                _result = "Not Saved";
                return;
            }

            lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_SavingAdditionalInfo;

                ScanImageFunctions.SaveGaitScanImages(ScanData.Current.LeftGaitScanData,
                    ScanData.Current.RightGaitScanData, ScanData.Current.StaticGaitScanData,
                    Globals.GaitScan.ScanId);

                FinalizeNClose();
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // A null user state keeps the current label text.
            lblProgress.Content = e.UserState ?? lblProgress.Content;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            btnSave.IsEnabled = false;
            SaveScan();
        }

        /// <summary>
        /// Starts a scan or re-scan of the right foot. It records the requested foot for
        /// OnDynamicAcquisitionCompleted, cancels auto-save and picks re-scan or first-scan wording
        /// and prompt from _rightIsScanned. It then rebuilds the dynamic control aimed at the right
        /// foot, with the left foot's data shown beside it. A null LeftGaitScanData throws at its
        /// first use and is only logged, leaving the previous control in place.
        /// </summary>
        private void btnReScanRight_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                currentLeftOrRight = LeftOrRight.Right;

                StoptimerAutoSave();

                ScanData.Current.LeftGaitScanData.CurrentScanDisplayType = ScanDisplayType.Gauge;

                if (_rightIsScanned)
                {
                    btnReScanRight.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_btnReScanRight_Header;
                    sp.Stream = TeltaTec.Properties.Resource.ReScanRight;
                    DialogText = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_DialogText_ReScanRightFoot;
                }
                else
                {
                    btnReScanRight.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_btnScanRight_Header; 
                    sp.Stream = TeltaTec.Properties.Resource.Right;
                    DialogText = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_DialogText_ScanRightFoot;
                }

                if (Model.AppSettings.HasVoice)



                {
                    sp.Play();
                }

                // ReScanRight is set on both branches, so even a first right scan goes through the
                // foot check in OnDynamicAcquisitionCompleted.
                currentCommandType = ScanCommandType.ReScanRight;

                MyApp.AppMainWindow.dp2.Children.Clear();

                DynamicAcquisitionControl = new DynamicAcquisitionControl();
                MyApp.AppMainWindow.Dp2Children = DynamicAcquisitionControl;
                MyApp.AppMainWindow.dp2.Children.Add(DynamicAcquisitionControl);

                DynamicAcquisitionControl.knownGrid.Visibility = Visibility.Visible;
                DynamicAcquisitionControl.unknownBorder.Visibility = Visibility.Collapsed;

                DynamicAcquisitionControl.Direction = LeftOrRight.Right;
                // The completion flag is cleared and the callback hooked before StarttimerDynamic,
                // so the new measurement reports back to this dialog.
                DynamicAcquisitionControl.DynamicAcquisition.GaitScanData.IsMeasurementCompleted = false;
                DynamicAcquisitionControl.DynamicAcquisition.OnAcquisitionCompleted = OnDynamicAcquisitionCompleted;

                DynamicAcquisitionControl.DynamicDisplayLeft.currentActionMode = ActionMode.Left;
                DynamicAcquisitionControl.DynamicDisplayLeft.GaitScanData = ScanData.Current.LeftGaitScanData;
                DynamicAcquisitionControl.dockPanelLeft.Children.Add(DynamicAcquisitionControl.DynamicDisplayLeft);
                DynamicAcquisitionControl.DynamicDisplayLeft.SetParent(DynamicAcquisitionControl.dockPanelLeft);



                StarttimerDynamic();
            }
            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
            }
        }

        /// <summary>
        /// Mirror of btnReScanRight_Click for the left foot: the new control targets the left foot,
        /// and the right foot's data is shown beside it.
        /// </summary>
        private void btnReScanLeft_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                currentLeftOrRight = LeftOrRight.Left;

                StoptimerAutoSave();

                ScanData.Current.LeftGaitScanData.CurrentScanDisplayType = ScanDisplayType.Gauge;
                
                if (_leftIsScanned)
                {
                    btnReScanLeft.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_btnReScanLeft_Header;
                    sp.Stream = TeltaTec.Properties.Resource.ReScanLeft;
                    DialogText = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_DialogText_ReScanLeftFoot;
                }
                else
                {
                    btnReScanLeft.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_btnScanLeft_Header; 
                    sp.Stream = TeltaTec.Properties.Resource.Left;
                    DialogText = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_DialogText_ScanLeftFoot;
                }

                if (Model.AppSettings.HasVoice)
                {
                    sp.Play();
                }

                currentCommandType = ScanCommandType.ReScanLeft;

                MyApp.AppMainWindow.dp2.Children.Clear();

                this.DynamicAcquisitionControl = new DynamicAcquisitionControl();
                MyApp.AppMainWindow.Dp2Children = this.DynamicAcquisitionControl;
                MyApp.AppMainWindow.dp2.Children.Add(this.DynamicAcquisitionControl);

                this.DynamicAcquisitionControl.knownGrid.Visibility = Visibility.Visible;
                this.DynamicAcquisitionControl.unknownBorder.Visibility = Visibility.Collapsed;

                this.DynamicAcquisitionControl.Direction = LeftOrRight.Left;
                this.DynamicAcquisitionControl.DynamicAcquisition.GaitScanData.IsMeasurementCompleted = false;
                this.DynamicAcquisitionControl.DynamicAcquisition.OnAcquisitionCompleted =
                    OnDynamicAcquisitionCompleted;

                this.DynamicAcquisitionControl.DynamicDisplayRight.currentActionMode = ActionMode.Left;
                this.DynamicAcquisitionControl.DynamicDisplayRight.GaitScanData = ScanData.Current.RightGaitScanData;
                this.DynamicAcquisitionControl.dockPanelRight.Children.Add(this.DynamicAcquisitionControl.DynamicDisplayRight);
                this.DynamicAcquisitionControl.DynamicDisplayRight.SetParent(this.DynamicAcquisitionControl.dockPanelRight);

                StarttimerDynamic();
            }
            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
            }
        }

        // Got Called Due to Timer.
        private void timerAutoSave_Tick(object sender, EventArgs e)
        {
            // Switching auto-save off stops the countdown at the next tick. Each tick adds 1000 to
            // a bar that StarttimerAutoSave set to 0..5000, so the label reads 4, 3, 2, 1 and 0
            // seconds, and the fifth tick calls SaveScan, which stops this timer through
            // StoptimerAutoSave.
            try
            {
                if (!Model.AppSettings.ScanAutoSave)
                {
                    _timerAutoSave.Stop();
                    return;
                }

                progressBar.Value += 1000;

                lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Scanwillbesavedin + ((int)((progressBar.Maximum - progressBar.Value) / 1000)).ToString(CultureInfo.InvariantCulture) + TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Seconds;

                if (progressBar.Value >= progressBar.Maximum)
                {
                    SaveScan();
                }
            }

            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
            }
        }

        /// <summary>
        /// Same five-tick countdown on a 0..5000 bar, cancelled if postural is switched off. The
        /// fifth tick stops the timer, resets the capture header and prepares the postural
        /// acquisition. The label comes from a format string filled with the remaining seconds and
        /// the seconds word.
        /// </summary>
        private void timerAutoStartPostural_Tick(object sender, EventArgs e)
        {
            try
            {
                if (!Model.AppSettings.DoPostural)
                {
                    _timerAutoStartPostural.Stop();
                    return;
                }

                progressBar.Value += 1000;

                lblProgress.Content = string.Format(TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_PosturalScanwillStartin,
                    ((int)((progressBar.Maximum - progressBar.Value) / 1000)).ToString(CultureInfo.InvariantCulture), TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Seconds);
                

                if (progressBar.Value >= progressBar.Maximum)
                {
                    _timerAutoStartPostural.Stop();
                    btnCapture.Header = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_btnCapture_Header_Capture;
                    lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_DialogText_Postural;
                    PreparePostural();
                }
            }

            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
            }
        }

        /// <summary>
        /// Postural ticks counted since the capture started; reset when the scan completes and on
        /// re-capture.
        /// </summary>
        private int _tickCount = 0;
        private const int PosturalMaxSec = 30;  // Second for Postural Scan Max Duration.

        /// <summary>
        /// Ticks 1 to 30 each add 1000 and show the remaining seconds, 29 down to 0 on a bar that
        /// starts at 0; the 31st tick tells the acquisition to complete the scan and stops the
        /// timer.
        /// </summary>
        private void timerPostural_Tick(object sender, EventArgs e)
        {
            try
            {
                if (_tickCount < PosturalMaxSec)
                {
                    progressBar.Value += 1000;
                    lblProgress.Content = ((int)((progressBar.Maximum - progressBar.Value) / 1000)).ToString(CultureInfo.InvariantCulture) + TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Seconds;
                    _tickCount++;
                     
                }
                else
                {
                    _posturalAcquisitionControl.PosturalAcquisition.CompleteScan();
                    lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_lblProgress_Done;
                    _tickCount = 0;
                    _timerPostural.Stop();
                }
            }
            catch (Exception exception)
            {
                LoggerAsync.Current.LogError(exception);
            }
        }

        /// <summary>
        /// Disables rsgOption for the countdown (SaveScan re-enables it) and sets the bar to
        /// 0..5000 for five one-second ticks.
        /// </summary>
        public void StarttimerAutoSave()
        {
            rsgOption.IsEnabled = false;

            progressBar.IsIndeterminate = false;
            progressBar.Value = 0;
            progressBar.Maximum = 5000;
            _timerAutoSave.Start();
        }

        /// <summary>
        /// Shows the postural prompt and sets the same 0..5000 range for the postural auto-start
        /// countdown.
        /// </summary>
        public void StartPosturaltimer()
        {
            lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_DialogText_Postural;
            progressBar.IsIndeterminate = false;
            progressBar.Value = 0;
            progressBar.Maximum = 5000;
            _timerAutoStartPostural.Start();
        }

        /// <summary>
        /// Unlike the other Stop methods, it returns the bar to Minimum instead of filling it.
        /// </summary>
        public void StoptimerAutoSave(string msg = "")
        {
            lblProgress.Content = msg;
            _timerAutoSave?.Stop();
            progressBar.Value = progressBar.Minimum;
        }

        /// <summary>
        /// Escape takes the same path as the Cancel button.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                btnCancel_Click(null, null);
            }
        }

        /// <summary>
        /// Switches to a static-only session. Foot and postural data are disposed and removed from
        /// ScanData.Current, the flags make SaveScan skip the dynamic report step, and the static
        /// capture is prepared at once.
        /// </summary>
        private void btnOnlyStatic_Click(object sender, RoutedEventArgs e)
        {
            btnReScanLeft.IsEnabled = false;
            btnReScanRight.IsEnabled = false;
            btnStatic.IsEnabled = false;
            btnPreviewDynamic.IsEnabled = false;
           
            if (ScanData.Current.RightGaitScanData != null)
            {
                ScanData.Current.RightGaitScanData.Dispose();
                ScanData.Current.RightGaitScanData = null;
            }

            if (ScanData.Current.LeftGaitScanData != null)
            {
                ScanData.Current.LeftGaitScanData.Dispose();
                ScanData.Current.LeftGaitScanData = null;
            }
            
            if (ScanData.Current.PosturalGaitScanData != null)
            {
                ScanData.Current.PosturalGaitScanData.Dispose();
                ScanData.Current.PosturalGaitScanData = null;
            }
            
            
            btnOnlyStatic.IsEnabled = false;
            _onlyStatic = true;
            _onlyPostural = false;

            StoptimerDynamic();
            PrepareStatic();
        }

        /// <summary>
        /// Builds a fresh static acquisition in the main window's dp2 panel, stopping and disposing
        /// any earlier one. The completion callback is hooked, and IsMeasurementCompleted and
        /// IsStarted are cleared, before Capture and Rotate are enabled at the end.
        /// </summary>
        private void PrepareStatic()
        {
            MyApp.AppMainWindow.dp2.Children.Clear();

            if (_staticAcquisitionControl != null)
            {
                _staticAcquisitionControl.StaticAcquisition?.Stop();
                _staticAcquisitionControl.Dispose();
            }

            _staticAcquisitionControl = new StaticAcquisitionControl();
            _staticAcquisitionControl.StaticAcquisition.OnAcquisitionCompleted = OnStaticAcquisitionCompleted;
            DialogText = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_DialogText_Static;
            currentCommandType = ScanCommandType.Static;

            if (Model.AppSettings.HasVoice)
            {
                sp.Stream = TeltaTec.Properties.Resource.Static;
                sp.Play();
            }

            MyApp.AppMainWindow.Dp2Children = _staticAcquisitionControl;
            MyApp.AppMainWindow.dp2.Children.Add(_staticAcquisitionControl);
            _staticAcquisitionControl.StaticAcquisition.SetParent(_staticAcquisitionControl.dockPanel);
            _staticAcquisitionControl.StaticAcquisition.ObjGaitScanData.IsMeasurementCompleted = false;
            Model.AppSettings.IsStarted = false;

            StarttimerStatic();

            btnRotate.IsEnabled = true;
            btnCapture.IsEnabled = true;
        }

        /// <summary>
        /// Postural counterpart of PrepareStatic. It also sets the bar Value to 0, which the
        /// postural timer counts up from, and leaves Rotate disabled.
        /// </summary>
        private void PreparePostural()
        {
            lblProgress.Content = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_DialogText_Postural;
            progressBar.IsIndeterminate = false;
            progressBar.Value = 0;
            MyApp.AppMainWindow.dp2.Children.Clear();

            if (_posturalAcquisitionControl != null)
            {
                _posturalAcquisitionControl.PosturalAcquisition?.Stop();
                _posturalAcquisitionControl.Dispose();
            }

            _posturalAcquisitionControl = new PosturalAcquisitionControl();
            _posturalAcquisitionControl.PosturalAcquisition.OnAcquisitionCompleted = OnPosturalAcquisitionCompleted;
            DialogText = TeltaTec.Resources.Strings.TCS_GaitScanningDialog_DialogText_Postural;
            currentCommandType = ScanCommandType.Postural;

            if (Model.AppSettings.HasVoice)
            {
                sp.Stream = TeltaTec.Properties.Resource.Postural;
                sp.Play();
            }

            MyApp.AppMainWindow.Dp2Children = _posturalAcquisitionControl;
            MyApp.AppMainWindow.dp2.Children.Add(_posturalAcquisitionControl);
            _posturalAcquisitionControl.PosturalAcquisition.SetParent(_posturalAcquisitionControl.dockPanel);
            _posturalAcquisitionControl.PosturalAcquisition.ObjGaitScanData.IsMeasurementCompleted = false;
            Model.AppSettings.IsStarted = false;

            btnRotate.IsEnabled = false;
            btnCapture.IsEnabled = true;
        }

        /// <summary>
        /// Toggles the static rotation: 180 becomes 0, and any other value becomes 180.
        /// </summary>
        private void btnRotate_Click(object sender, RoutedEventArgs e)
        {
            if (Model.AppSettings.CurrentStaticRotation == Model.StaticRotation.Rotate180)
            {
                Model.AppSettings.CurrentStaticRotation = Model.StaticRotation.Rotate0;
            }

            else
            {
                Model.AppSettings.CurrentStaticRotation = Model.StaticRotation.Rotate180;
            }
        }

        /// <summary>
        /// The two preview toggles uncheck each other.
        /// </summary>
        private void btnPreviewDynamic_Checked(object sender, RoutedEventArgs e)
        {
            btnPreviewStatic.IsChecked = false;
        }

        private void btnPreviewStatic_Checked(object sender, RoutedEventArgs e)
        {
            btnPreviewDynamic.IsChecked = false;
        }

        /// <summary>
        /// Postural-only counterpart of btnOnlyStatic_Click: foot and static data are disposed and
        /// cleared, and the postural capture is prepared at once.
        /// </summary>
        private void btnOnlyPostural_Click(object sender, RoutedEventArgs e)
        {
            btnReScanLeft.IsEnabled = false;
            btnReScanRight.IsEnabled = false;
            btnPreviewDynamic.IsEnabled = false;
            
            if (ScanData.Current.RightGaitScanData != null)
            {
                ScanData.Current.RightGaitScanData.Dispose();
                ScanData.Current.RightGaitScanData = null;
            }

            if (ScanData.Current.LeftGaitScanData != null)
            {
                ScanData.Current.LeftGaitScanData.Dispose();
                ScanData.Current.LeftGaitScanData = null;
            }
            
            if (ScanData.Current.StaticGaitScanData != null)
            {
                ScanData.Current.StaticGaitScanData.Dispose();
                ScanData.Current.StaticGaitScanData = null;
            }
            
            btnOnlyStatic.IsEnabled = false;
            _onlyPostural = true;
            _onlyStatic = false;

            StoptimerDynamic();
            StoptimerStatic();
            PreparePostural();
        }
    }
}
