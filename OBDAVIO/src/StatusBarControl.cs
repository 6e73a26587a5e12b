/*
 * Shows scanner, gait-plate and network status in a WPF status bar and keeps shared app settings
 * in step with what it finds. Loading the control subscribes to messenger tokens and device events
 * and queues a background check whose result lands in ScannerStatus. Every screen update is
 * marshalled onto the dispatcher because the results arrive from background or device callbacks.
 * GaitScanChecker probes the USB plate, sets the availability flags and broadcasts a
 * status-checked message, which makes the control redraw both the scanner and gait sections.
 */
using Facade;
using Model;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using OBDAVIO.Functions;

namespace OBDAVIO
{
    public partial class StatusBarControl : UserControl
    {
        /// <summary>
        /// Re-entrancy guard for UpdateArchitectStatusDisplay; it is set and cleared inside the
        /// same dispatcher callback.
        /// </summary>
        private bool _updating = false;
        private ScannerSetting _scannerSetting;

        /// <summary>
        /// Created in the Loaded handler only when the user has architect access, and released and
        /// set to null by Dispose.
        /// </summary>
        public Scanner Scanner;
        /// <summary>
        /// Last known scanner state; UpdateArchitectStatusDisplay reads it to choose the label,
        /// icon and refresh button. It starts as Disconnected.
        /// </summary>
        public ScannerState ScannerStatus;

        public StatusBarControl()
        {
            InitializeComponent();

            _scannerSetting = new ScannerSetting();
            ScannerStatus = ScannerState.Disconnected;
        }

        /// <summary>
        /// Runs on each Loaded event, so the subscriptions below are added again if the control is
        /// loaded more than once.
        /// </summary>
        private void myStatusBarControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The designer must not register handlers or start hardware checks.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Registry for update Architech Status function
            MessengerWrapper.Register<welvario.network.NetworkStateEnum>(MessageTokens.MSG_NETWORK_STATUS_CHANGED, OnNetworkStateChanged);
            // The payload is ignored by the handler; any status-checked message triggers a redraw
            // of both sections.
            MessengerWrapper.Register<ScannerState>(MessageTokens.MSG_SCANNER_STATUS_CHECKED, OnScannerStatusChecked);

            // The task is only registered here; it does not run until RunTask is called with the
            // same task type.
            Facade.AppContext.TaskPerfomer.AddTask(BackgroundTaskType.CheckArchitect, (_, __) => CheckArchitech(), null);

            if (AppSettings.UserHasArchitectAccess)
            {
                // The preference read from the registry is stored in the shared settings before
                // the Scanner is built.
                AppSettings.Scanner = welvario.system.RegistryMaintenance.ReadRegistryKey("SOFTWARE\\TCS\\Preferences", "Scanner");

                Scanner = new Scanner(_scannerSetting);
                // Connect and disconnect callbacks update ScannerStatus directly, without waiting
                // for the background check.
                WIAScanners.WIAStatic.DeviceConnected += WIAStatic_DeviceConnected;
                WIAScanners.WIAStatic.DeviceDisconnected += WIAStatic_DeviceDisconnected;

                Facade.AppContext.TaskPerfomer.RunTask(BackgroundTaskType.CheckArchitect);
            }
        }

        /// <summary>
        /// Background task body: it stores the hook-up result and then asks the dispatcher to
        /// redraw.
        /// </summary>
        private void CheckArchitech()
        {
            ScannerStatus = Scanner.HookUpScanner();
            UpdateArchitectStatusDisplay();
        }

        /// <summary>
        /// Reached after GaitScanChecker finishes a check or after a device event, so both the
        /// architect and gait sections are refreshed.
        /// </summary>
        private void OnScannerStatusChecked(ScannerState obj)
        {
            UpdateArchitectStatusDisplay();
            UpdateGaitDisplay();
        }

        private void OnNetworkStateChanged(welvario.network.NetworkStateEnum state)
        {
            welvario.logger.LoggerAsync.Current.LogInfo($"NetworkState: {state}");

            string imageSourceName;
            string imageTooltip;
            if (state == welvario.network.NetworkStateEnum.Connected)
            {
                imageSourceName = "inet_on.png";
                imageTooltip = TeltaTec.Resources.Strings.TCS_StatusBarControl_imgNetworkStatus_ToolTip_Connected;
            }
            else
            {
                imageSourceName = "inet_off.png";
                imageTooltip = TeltaTec.Resources.Strings.TCS_StatusBarControl_imgNetworkStatus_ToolTip_Disconnected;
            }

            // The image and tooltip are chosen on the calling thread, but the controls are only
            // touched on the UI thread.
            this.Dispatcher.BeginInvoke(new Action<string, string>(UpdateNetworkImage), imageSourceName, imageTooltip);
        }

        private void UpdateNetworkImage(string imageSourceName, string imageTooltip)
        {
            imgNetworkStatus.Source = Facade.Helper.CreateImage($"/TCS;component/Images/{imageSourceName}");
            imgNetworkStatus.ToolTip = imageTooltip;
        }

        /// <summary>
        /// Called from the Unloaded handler; it releases the scanner and drops the settings object.
        /// </summary>
        public void Dispose()
        {
            if (Scanner != null)
            {
                Scanner.Dispose();
                Scanner = null;
            }
            _scannerSetting = null;
        }

        private void UpdateArchitectStatusDisplay()
        {
            // Queued asynchronously, so the display reflects ScannerStatus at the moment the
            // callback runs, not at the moment of the call.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_updating) return;
                _updating = true;

                // Without architect access only the ribbon button and the availability flag are
                // changed; the visibility lines after the branch then collapse the label and icon.
                if (AppSettings.UserHasArchitectAccess)
                {
                    MyApp.AppMainWindow.ribbon.btnCompareOptimalArchitech.Visibility = Visibility.Visible;

                    lblArchitechInfo.Visibility = Visibility.Visible;
                    imgArchitech.Visibility = Visibility.Visible;

                    switch (ScannerStatus)
                    {
                        // In the Ready state the refresh button is hidden, because there is
                        // nothing to reconnect.
                        case ScannerState.Ready:
                            AppSettings.IsArchitechAvailable = true;

                            btnRefreshArchitech.IsEnabled = false;
                            btnRefreshArchitech.Visibility = Visibility.Collapsed;

                            lblArchitechInfo.Content = TeltaTec.Resources.Strings.TCS_StatusBarControl_lblArchitechInfo_Content_Connected;
                            imgArchitech.Source = Facade.Helper.CreateImage("/TCS;component/Images/connect16.png");
                            break;
                        // Only in the Disconnected state is the refresh button shown and enabled
                        // for a manual retry.
                        case ScannerState.Disconnected:
                            AppSettings.IsArchitechAvailable = false;

                            btnRefreshArchitech.IsEnabled = true;
                            btnRefreshArchitech.Visibility = Visibility.Visible;

                            lblArchitechInfo.Content = TeltaTec.Resources.Strings.TCS_StatusBarControl_lblArchitechInfo_Content_Disconnected;
                            imgArchitech.Source = Facade.Helper.CreateImage("/TCS;component/Images/disconnect16.png");
                            break;
                        // Any other state animates the connecting text by adding one dot per call
                        // and wrapping back after three dots.
                        default:
                            AppSettings.IsArchitechAvailable = false;

                            btnRefreshArchitech.IsEnabled = false;
                            btnRefreshArchitech.Visibility = Visibility.Collapsed;

                            string textNext = "";
                            string textFirst = TeltaTec.Resources.Strings.TCS_StatusBarControl_lblArchitechInfo_Content_Connecting;
                            // The suffix is taken as whatever follows the connecting prefix in the
                            // current label, so the label is assumed to start with that prefix.
                            if (lblArchitechInfo.Content != null)
                            {
                                textNext = lblArchitechInfo.Content.ToString().Substring(textFirst.Length);
                            }
                            else
                            {
                                lblArchitechInfo.Content = textFirst;
                            }

                            // Example: a suffix of ".." splits into 3 parts, so a third dot is
                            // added. A suffix of "..." splits into 4 parts, so the label resets to
                            // the bare prefix. An empty suffix gives 1 part and gains one dot.
                            string[] textArray = textNext.Split('.');

                            if (textArray.Length < 4)
                            {
                                lblArchitechInfo.Content += ".";
                            }
                            else
                            {
                                lblArchitechInfo.Content = textFirst;
                            }

                            imgArchitech.Source = Facade.Helper.CreateImage("/TCS;component/Images/connecting16.png");
                            break;
                    }
                }
                else
                {
                    MyApp.AppMainWindow.ribbon.btnCompareOptimalArchitech.Visibility = Visibility.Collapsed;
                    AppSettings.IsArchitechAvailable = false;
                }

                // Runs in both branches, so the label and icon always follow the access flag.
                lblArchitechInfo.Visibility = AppSettings.UserHasArchitectAccess ? Visibility.Visible : Visibility.Collapsed;
                imgArchitech.Visibility = AppSettings.UserHasArchitectAccess ? Visibility.Visible : Visibility.Collapsed;

                _updating = false;

            }), new object[] { });
        }


        public void SetLblText(string pallete)
        {

        }


        /// <summary>
        /// The control disposes itself when it leaves the visual tree.
        /// </summary>
        private void myStatusBarControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// Invoke blocks the caller until the check has run on the UI thread.
        /// </summary>
        public void TCSGaitPlateHandlerInterop_PlateConnectedEvent()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                GaitScanChecker.Instance.CheckScannerStatus();
            }));
        }

        public void TCSGaitPlateHandlerInterop_PlateDisconnectedEvent()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                GaitScanChecker.Instance.CheckScannerStatus();
            }));
        }

        /// <summary>
        /// customized version of WIA COM connected event 
        /// </summary>
        private void WIAStatic_DeviceConnected(object sender, WIAScanners.DeviceConnectionEventArgs e)
        {
            // The label is set to the connecting text first; UpdateArchitectStatusDisplay then
            // replaces it with the connected text, because the state is Ready.
            AppSettings.ScannerAquireLeadOnAppStart = true;
            lblArchitechInfo.Content = TeltaTec.Resources.Strings.TCS_StatusBarControl_lblArchitechInfo_Content_Connecting;
            ScannerStatus = ScannerState.Ready;
            UpdateArchitectStatusDisplay();
            MessengerWrapper.NotifyColleagues(MessageTokens.MSG_SCANNER_STATUS_CHECKED, ScannerState.Unknown);
        }

        /// <summary>
        /// Starts a new run of the CheckArchitect task registered in the Loaded handler.
        /// </summary>
        public void StartCheckArchitect()
        {
            Facade.AppContext.TaskPerfomer.RunTask(BackgroundTaskType.CheckArchitect);
        }

        /// <summary>
        /// Customized version of COM WIA event 
        /// </summary>
        public void WIAStatic_DeviceDisconnected(object sender, WIAScanners.DeviceConnectionEventArgs e)
        {
            AppSettings.ScannerAquireLeadOnAppStart = true;
            // Clears the scanner's session so that a later check starts a new one.
            Scanner.WiaSession = null;
            ScannerStatus = ScannerState.Disconnected;
            UpdateArchitectStatusDisplay();
            MessengerWrapper.NotifyColleagues(MessageTokens.MSG_SCANNER_STATUS_CHECKED, ScannerState.Unknown);
        }

        /// <summary>
        /// The separator and refresh button copy the icon's visibility whenever the icon is shown
        /// or hidden.
        /// </summary>
        private void imgArchitech_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            sepArchitech.Visibility = btnRefreshArchitech.Visibility = imgArchitech.Visibility;
        }

        private void imgGaitScan_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            sepGaitScan.Visibility = imgGaitScan.Visibility;
        }

        /// <summary>
        /// The button is disabled straight away so it cannot be clicked again while the check runs.
        /// The redraw afterwards enables it again only if the state is still Disconnected.
        /// </summary>
        private void btnRefreshArchitech_Click(object sender, RoutedEventArgs e)
        {
            AppSettings.ScannerAquireLeadOnAppStart = true;
            btnRefreshArchitech.IsEnabled = false;
            Facade.AppContext.TaskPerfomer.RunTask(BackgroundTaskType.CheckArchitect);
        }

        /// <summary>
        /// Reads only the shared flags that CheckGait set; it does not probe the device itself.
        /// </summary>
        private void UpdateGaitDisplay()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (AppSettings.UserHasGaitScanAccess)
                {
                    if (AppSettings.IsGaitPlateAvailable)
                    {
                        lblGaitScanInfo.Content = string.Format("#{0} " + TeltaTec.Resources.Strings.TCS_StatusBarControl_lblGaitScanInfo_Content_Connected, AppSettings.SerialNumber);
                        imgGaitScan.Source = Facade.Helper.CreateImage("/TCS;component/Images/connect16.png");
                    }
                    else
                    {
                        lblGaitScanInfo.Content = TeltaTec.Resources.Strings.TCS_StatusBarControl_lblGaitScanInfo_Content_Disconnected;
                        imgGaitScan.Source = Facade.Helper.CreateImage("/TCS;component/Images/disconnect16.png");
                        // If the plate drops while a scanning dialog is open, the dialog is
                        // closed, stored measurements are cleared and the user is told to scan
                        // again.
                        if (GaitScanFunctions.objScanningDialog != null)
                        {
                            GaitScanFunctions.objScanningDialog.Close();
                            Data.PlateHandler.DeleteAllMeasurementsFromStores();

                            System.Windows.MessageBox.Show(MyApp.AppMainWindow, "Unexpected event happened, please wait for device connected and scan again", "Device Error");
                        }
                    }
                }

                // Without gait-scan access the label and icon are collapsed and keep their earlier
                // content.
                lblGaitScanInfo.Visibility = AppSettings.UserHasGaitScanAccess ? Visibility.Visible : Visibility.Collapsed;
                imgGaitScan.Visibility = AppSettings.UserHasGaitScanAccess ? Visibility.Visible : Visibility.Collapsed;
            }), new object[] { });
        }

    }

    /// <summary>
    /// Probes the gait plate over USB, sets the connection flags and announces the result with a
    /// status-checked message.
    /// </summary>
    public class GaitScanChecker
    {
        private static GaitScanChecker _instance = null;
        /// <summary>
        /// Created lazily on first access; its constructor registers the messenger handlers, so
        /// those subscriptions exist only once Instance has been read.
        /// </summary>
        public static GaitScanChecker Instance => _instance ?? (_instance = new GaitScanChecker());

        /// <summary>
        /// Blocks a nested check while one is already running on the same call path.
        /// </summary>
        bool _scanCheckLocked = false;

        public GaitScanChecker()
        {
            // The USB devnode-change message runs a full check each time the set of devices
            // changes.
            MessengerWrapper.Register<ScannerState>(MessageTokens.MSG_SCANNER_STATUS_CHANGED, OnScannerStatusChanged);
            MessengerWrapper.Register(MessageTokens.MSG_USB_DEVICE_DEVNODES_CHANGED, CheckScannerStatus);
        }

        /// <summary>
        /// Only the Ready state triggers a check; every other state is ignored.
        /// </summary>
        private void OnScannerStatusChanged(ScannerState status)
        {
            switch (status)
            {
                case ScannerState.Ready:
                    CheckScannerStatus();
                    break;
            }
        }

        public void CheckScannerStatus()
        {
            // No check is made before the main window exists, and a call made while a check is
            // running returns without doing anything.
            if (MyApp.AppMainWindow == null || _scanCheckLocked) return;

            _scanCheckLocked = true;
            // The finally block clears the lock even if CheckGait throws, so later checks are not
            // blocked.
            try
            {
                CheckGait();
                MessengerWrapper.NotifyColleagues(MessageTokens.MSG_SCANNER_STATUS_CHECKED, ScannerState.Unknown);
            }
            finally
            {
                _scanCheckLocked = false;
            }
        }

        /// <summary>
        /// Computes IsConnected and copies it into IsGaitPlateAvailable. Without gait-scan access
        /// the plate is always reported as unavailable.
        /// </summary>
        private void CheckGait()
        {
            if (AppSettings.UserHasGaitScanAccess)
            {
                // Agent mode accepts one extra USB product ID beyond the two that are always
                // checked.
                if (AppSettings.RunWithAgent)
                {
                    AppSettings.IsConnected = Helper.IsUsbDeviceConnected("VID_0E2C", "PID_0016") || Helper.IsUsbDeviceConnected("VID_0E2C", "PID_0017")
                        || Helper.IsUsbDeviceConnected("VID_0E2C", "PID_0012");
                }
                else
                {
                    AppSettings.IsConnected = Helper.IsUsbDeviceConnected("VID_0E2C", "PID_0016") || Helper.IsUsbDeviceConnected("VID_0E2C", "PID_0017");
                }

                // Authentication is attempted only in agent mode and only after a matching device
                // has been found.
                if (AppSettings.IsConnected)
                {
                    if (AppSettings.RunWithAgent)
                    {
                        Data.PlateHandler.Authenticate("PLATE_HANDLER_AUTH_KEY");
                    }
                    // When Init succeeds, the license check decides the final result. When Init
                    // fails, the USB result from above stands.
                    if (Data.PlateHandler.Init())
                    {
                        AppSettings.IsConnected = GaitScanFunctions.VerifyGaitscanLicense(true);
                    }
                }

                AppSettings.IsGaitPlateAvailable = AppSettings.IsConnected;
            }
            else
            {
                AppSettings.IsGaitPlateAvailable = false;
            }
        }
    }
}
