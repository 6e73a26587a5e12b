/*
 * Lets the user ask the license service to update the current user's license and see the resulting
 * device list. On load, and after a successful update, Bind fetches the devices for Globals.User
 * into Devices, which lstDevices displays. The update button runs DoUpdateLicence and reports any
 * exception in a message box. A successful update rereads the account's devices to reset the
 * Architech and GaitScan access flags, rebinds the main window's resource views and refreshes the
 * scanner status.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using welvario.logger;
using Fluent;
using Model;
using LicenseManager.BLL;
using OBDAVIO.Classes.Common;
using TCSServices.Controllers;
using TCSServices.DataContracts;
using Data;
using TeltaTec.Resources;

namespace OBDAVIO.Dialogs
{
    /// <summary>
    /// Interaction logic for UpdateLicenseDialog.xaml
    /// </summary>
    public partial class UpdateLicenseDialog : Window
    {
        #region Constructors

        public UpdateLicenseDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Private Methods

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Bind();
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Both buttons are disabled for the call and re-enabled in finally, whether the update
            // succeeded, failed or threw.
            btnUpdate.IsEnabled = false;
            btnCancel.IsEnabled = false;

            try
            {
                DoUpdateLicence();
            }
            catch (Exception ex)
            {
                // Errors are logged and shown but not rethrown, so the dialog stays open.
                LoggerAsync.Current.LogError(ex);
                MessageBox.Show(this, TeltaTec.Resources.Strings.TCS_UpdateLicenseDialog_updateLicenseFailedMsg, TeltaTec.Resources.Strings.TCS_UpdateLicenseDialog_Message_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                btnUpdate.IsEnabled = true;
                btnCancel.IsEnabled = true;
            }
        }

        /// <summary>
        /// Runs on the calling thread and moves the main progress bar through fixed steps. It sets
        /// 0 first and 30 before the availability check. It sets 50 before the update call, 80 once
        /// that returns without a service error, and 100 when the update result is known.
        /// </summary>
        private void DoUpdateLicence()
        {
            MyApp.AppMainWindow.SetProgressBarValue(0);
            MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Visible;

            var svcExecutionErrorType = SvcExecutionErrorType.Succeeded;
            var bRes = false;

            // Set when an Architech device is found; it decides whether the disconnect handling
            // below runs.
            var b = false;

            MyApp.AppMainWindow.SetProgressBarValue(30);

            // The update is tried only when the service reports itself available. TimeDiff and
            // MethodError each show their own notice, and any other result does nothing.
            svcExecutionErrorType = CommonServiceController.CheckServiceAvailable();
            switch (svcExecutionErrorType)
            {
                case SvcExecutionErrorType.Succeeded:
                    {
                        MyApp.AppMainWindow.SetProgressBarValue(50);
                        // UpdateLicense returns whether the update succeeded and reports the call
                        // outcome through the out parameter, which overwrites the availability
                        // result.
                        bRes = ServiceFactory.GetLicenseManager(Globals.User.AccountNumber).UpdateLicense(Globals.User.UserId, out svcExecutionErrorType);

                        switch (svcExecutionErrorType)
                        {
                            case SvcExecutionErrorType.Succeeded:
                                {
                                    MyApp.AppMainWindow.SetProgressBarValue(80);

                                    // A false return still ends in a Succeeded outcome; it shows
                                    // the failed-content message instead.
                                    if (bRes)
                                    {
                                        MyApp.AppMainWindow.SetProgressBarValue(100);
                                        this.lblMessage.Content = TeltaTec.Resources.Strings.TCS_UpdateLicenseDialog_updateLicenseSucceededContent;
                                        // Rebinds the list so the dialog shows the updated
                                        // devices.
                                        this.Bind();

                                        var objDeviceFacade = new Facade.Device { AccountNo = Globals.User.AccountNumber };
                                        var objLoadAll = objDeviceFacade.LoadAll();
                                        var objDataTableDevices = objLoadAll.Tables[0];

                                        // Both access flags are cleared first, so only devices
                                        // still listed turn them back on.
                                        AppSettings.UserHasArchitectAccess = false;
                                        AppSettings.UserHasGaitScanAccess = false;

                                        foreach (DataRow row in objDataTableDevices.Rows)
                                        {
                                            // Rows with a null DeviceType grant no access but
                                            // still reach the rebinds below.
                                            if (row["DeviceType"] != DBNull.Value)
                                            {
                                                if (Convert.ToInt16(row["DeviceType"]) == (int)DeviceType.Architech)
                                                {
                                                    AppSettings.UserHasArchitectAccess = true;
                                                    // Runs for each Architech row and marks b, so the
                                                    // disconnect branch is skipped.
                                                    MyApp.AppMainWindow.statusbar.ScannerStatus = MyApp.AppMainWindow.statusbar.Scanner.HookUpScanner();
                                                    b = true;
                                                }
                                                else if (Convert.ToInt16(row["DeviceType"]) == (int)DeviceType.GaitScan)
                                                {
                                                    AppSettings.UserHasGaitScanAccess = true;
                                                }
                                            }

                                            // These rebinds sit inside the loop, so they run once
                                            // per device row, and not at all when the table is
                                            // empty.
                                            MyApp.AppMainWindow.myResourceCategoriesControl.BindListBox();
                                            MyApp.AppMainWindow.ObjThumbnailViewerControl.lvData = MyApp.AppMainWindow.LvResource.ToList();
                                            MyApp.AppMainWindow.ObjThumbnailViewerControl.BindListView();
                                        }

                                        // With no Architech device, the status bar is told the
                                        // scanner disconnected. It goes through the agent's plate
                                        // handler or the WIA handler, depending on RunWithAgent.
                                        if (!b)
                                        {
                                            if (AppSettings.RunWithAgent)
                                                MyApp.AppMainWindow.statusbar.TCSGaitPlateHandlerInterop_PlateDisconnectedEvent();
                                            else
                                                MyApp.AppMainWindow.statusbar.WIAStatic_DeviceDisconnected(null, null);
                                        }
                                    }
                                    else
                                    {
                                        MyApp.AppMainWindow.SetProgressBarValue(100);
                                        this.lblMessage.Content = TeltaTec.Resources.Strings.TCS_UpdateLicenseDialog_updateLicenseFailedContent;
                                    }

                                    MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Collapsed;

                                    // Runs after any Succeeded outcome, even when the update
                                    // returned false, using whatever flag value is current at that
                                    // point.
                                    if (AppSettings.UserHasGaitScanAccess)
                                        GaitScanChecker.Instance.CheckScannerStatus();

                                    break;
                                }

                            case SvcExecutionErrorType.MethodError:
                                {
                                    Helper.NotifyServiceRemoteMethodError();
                                    break;
                                }
                            default:
                                break;
                        }
                        break;
                    }
                case SvcExecutionErrorType.TimeDiff:
                    {
                        Helper.NotifyServerTimeDifference();
                        break;
                    }
                case SvcExecutionErrorType.MethodError:
                    {
                        Helper.NotifyServiceRemoteMethodError();
                        break;
                    }
                default:
                    break;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Bind()
        {
            // Devices is replaced on each call and used directly as ItemsSource. Setting
            // DataContext to the dialog lets XAML bindings reach its properties.
            Devices = ServiceFactory.GetLicenseManager(Globals.User.AccountNumber).GetDevices(Globals.User.UserId);
            this.lstDevices.DataContext = this;
            this.lstDevices.ItemsSource = Devices;
        }
        #endregion

        #region Public Properties
        public List<DeviceDisplayInfo> Devices { get; set; }
        #endregion
    }
}
