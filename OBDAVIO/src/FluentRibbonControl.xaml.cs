/*
 * Turns the ribbon's buttons, check boxes, sliders and tab changes into calls on the static helper
 * classes (common scan, flatbed, gait scan, order, patient, system and help functions) and on the
 * main window, reached through MyApp.AppMainWindow. State passes between handlers mostly through
 * statics: Data.Globals, Model.AppSettings and the current options held by CommonScanFunctions.
 * Many helpers take no arguments, so assigning an option before calling the helper is what
 * delivers it. Several toggle groups are kept exclusive by hand, and setting IsChecked raises
 * Checked or Unchecked events, so a change made in code can run other handlers here. The control
 * also renders the two compare panels into one PNG and mails a report PDF over SMTP, using
 * settings read when it is constructed.
 */
namespace OBDAVIO
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Mail;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Data.Enum;
    using Dialogs;
    using Fluent;
    using Functions;
    using Microsoft.Win32;
    using TeltaTec;

    public partial class FluentRibbonControl : System.Windows.Controls.UserControl
    {
        #region Constructor
        /// <summary>
        /// btnCompareGS_Click saves the scan type and palette mode here before a gait compare
        /// changes them, and btnCloseCompare_Click writes them back to Data.Globals. Any other path
        /// that enters compare mode and changes these globals must also store them here, or closing
        /// the compare writes back whatever was saved last.
        /// </summary>
        private Data.ScanTypeId PreviousScanTypeId { get; set; }
        private Data.Enum.PaletteMode PreviousPaletteMode { get; set; }

        /// <summary>
        /// SMTP settings shared by every instance. GetConfigSetting fills them from the
        /// application's appSettings section, and SendCustomEmailOut reads them when it builds the
        /// client, the credentials and the sender address. A key missing from the config leaves its
        /// property null.
        /// </summary>
        public static string strSmtpServer { get; set; }
        public static string strSmtpLoginUser { get; set; }
        public static string strSmtpLoginPassword { get; set; }
        public static string strFromEmail { get; set; }


        /// <summary>
        /// InitializeComponent must run first because it creates every named control used below.
        /// Assigning IsChecked from Model.AppSettings raises a check box's Checked or Unchecked
        /// event whenever the value changes, so any handlers attached in markup can already run
        /// during construction, writing the same value back to the settings and reapplying the
        /// display mode.
        /// </summary>
        public FluentRibbonControl()
        {
            this.InitializeComponent();
            GetConfigSetting();

            this.cbCOPLine.IsChecked = Model.AppSettings.ShowCOPLine;
            this.cbGaitAnalysis.IsChecked = Model.AppSettings.ShowGaitAnalysis;
            this.cbFootAxis.IsChecked = Model.AppSettings.ShowFootAxis;
            this.cbZoneCOP.IsChecked = Model.AppSettings.ShowZoneCOP;
            this.cbZoneMOP.IsChecked = Model.AppSettings.ShowZoneMOP;
            this.cbOptimalCOP.IsChecked = Model.AppSettings.ShowOptimalCOP;

            // Everything in this block runs only when btnMeasure has a definite checked state:
            // seeding CanMeasure, hiding the admin-only account, registration and database groups,
            // and storing the default zoom and layout. If IsChecked is null, all of these steps
            // are skipped.
            if (btnMeasure.IsChecked.HasValue)
            {
                Model.AppSettings.CanMeasure = this.btnMeasure.IsChecked.Value;

                if (!Model.AppSettings.IsAdmin)
                {
                    btnNewAccount.Visibility = Visibility.Collapsed;
                    btnNewRegistration.Visibility = Visibility.Collapsed;
                    btnDeleteAccount.Visibility = Visibility.Collapsed;
                    rsgDBMaintenance.Visibility = Visibility.Collapsed;
                }

                OBDAVIO.Functions.CommonScanFunctions.currentZoomOption = Functions.ZoomOption.PageWidth;
                OBDAVIO.Functions.CommonScanFunctions.currentLayoutOption = Functions.LayoutOption.PrintLayout;
            }

            // Checking the print layout button matches the LayoutOption.PrintLayout value stored
            // in CommonScanFunctions above, so the ribbon and the shared option agree from the
            // start.
            this.btnPrintLayout.IsChecked = true;

            // With an agent, the stock-status group is hidden rather than collapsed, so it still
            // takes up its space in the ribbon.
            if (Model.AppSettings.RunWithAgent)
            {
                this.rogStockStatus.Visibility = Visibility.Hidden;
            }
   
            // The stock message calls RefreshStockUpdateDate directly, and that method queues its
            // own work on the dispatcher. The two product-update messages wrap their handlers in
            // Dispatcher.BeginInvoke, so the button and status-bar changes run on this control's
            // UI thread whichever thread sends the message.
            Facade.MessengerWrapper.Register(Facade.MessageTokens.MSG_STOCK_STATUS_UPDATED, RefreshStockUpdateDate);
            Facade.MessengerWrapper.Register(Facade.MessageTokens.MSG_PRODUCT_STATUS_UPDATE_STARTED, () => Dispatcher.BeginInvoke(new System.Action(this.ProductUpdateStarted)));
            Facade.MessengerWrapper.Register(Facade.MessageTokens.MSG_PRODUCT_STATUS_UPDATE_FINISHED, () => Dispatcher.BeginInvoke(new System.Action(this.ProductUpdateFinished)));
        }
        #endregion


        /// <summary>
        /// Ends the state that ProductUpdateStarted began. It clears and hides the status-bar text,
        /// sets MyApp.UpdateProductionFinished back to true, and re-enables the new-order,
        /// switch-user, new-account and registration buttons with their finished tooltips. It is
        /// reached only through the dispatcher, from the messenger registration in the constructor.
        /// </summary>
        private void ProductUpdateFinished()
        {
            MyApp.AppMainWindow.statusbar.mainProressBarText.Text = string.Empty;
            MyApp.AppMainWindow.statusbar.mainProressBarText.Visibility = Visibility.Hidden;
            MyApp.UpdateProductionFinished = true;

            this.btnNewOrder.IsEnabled = true;
            this.btnNewOrderFB.IsEnabled = true;
            this.btnNewOrderGS.IsEnabled = true;

            this.btnSwitchUser.IsEnabled = true;
            this.btnSwitchUser.ToolTip = null;

            this.btnNewOrder.ToolTip = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnNewOrderToolTipWhenFinished;
            this.btnSwitchUser.IsEnabled = true;
            this.btnSwitchUser.ToolTip = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnSwitchUserToolTipWhenFinished;
            this.btnNewAccount.IsEnabled = true;
            this.btnNewAccount.ToolTip = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnNewAccontToolTipWhenFinished;
            this.btnNewRegistration.IsEnabled = true;
            this.btnNewRegistration.ToolTip = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnNewRegistrationToolTipWhenFinished;
        }

        /// <summary>
        /// Counterpart of ProductUpdateFinished. It marks the update as running, shows the
        /// in-progress text in the status bar, and disables every button that starts an order,
        /// switches user or creates an account. Each disabled button gets a tooltip that explains
        /// the state until the finished message arrives.
        /// </summary>
        private void ProductUpdateStarted()
        {
            MyApp.UpdateProductionFinished = false;
            MyApp.AppMainWindow.statusbar.mainProressBarText.Text = TeltaTec.Resources.Strings.TCS_NewOrderPatientInfoViewModel_inProgressMsg1;
            MyApp.AppMainWindow.statusbar.mainProressBarText.Visibility = Visibility.Visible;

            this.btnNewOrder.IsEnabled = false;
            this.btnNewOrderFB.IsEnabled = false;
            this.btnNewOrderGS.IsEnabled = false;

            this.btnSwitchUser.IsEnabled = false;
            this.btnSwitchUser.ToolTip = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnSwitchUserToolTipWhenStarted1;
            this.btnNewOrder.ToolTip = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnNewOrderToolTipWhenStarted;
            this.btnSwitchUser.IsEnabled = false;
            this.btnSwitchUser.ToolTip = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnSwitchUserToolTipWhenStarted2;
            this.btnNewAccount.IsEnabled = false;
            this.btnNewAccount.ToolTip = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnNewAccountToolTipWhenStarted;
            this.btnNewRegistration.IsEnabled = false;
            this.btnNewRegistration.ToolTip = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnNewRegistrationToolTipWhenStarted;
        }

        #region Events

        #region Ribbon Events
        /// <summary>
        /// btnStatic is disabled before the design-mode check, so it starts disabled in the
        /// designer as well. If its state changes, btnStatic_IsEnabledChanged keeps btnRotate in
        /// step. In design mode nothing after the check runs, so the ordering helper is never
        /// called there.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.btnStatic.IsEnabled = false;
            var myDesignMode = DesignerProperties.GetIsInDesignMode(this);
            if (myDesignMode) return;

            // Checking the page-width radio button raises its Checked event, which is how the
            // initial report zoom gets applied. The stock date header is filled next.
            this.rbPageWidth.IsChecked = true;
            this.RefreshStockUpdateDate();
        }

        /// <summary>
        /// The work is queued with BeginInvoke, so callers return before the header changes, and
        /// callers on any thread are fine.
        /// </summary>
        private void RefreshStockUpdateDate()
        {
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // GetStockStatusUpdateDate returns a nullable date. A null date gives an empty
                // header; otherwise the header shows the date in short form.
                this.rogStockStatus.Header = OrderingSystem.Services.Helpers.OrderingSystemHelper.GetStockStatusUpdateDate()?.ToShortDateString() ?? string.Empty;
            }));
        }

        /// <summary>
        /// Loads whatever belongs to the tab the user switched to. The help tab is made visible on
        /// every change and hidden again only for the compare tab. Nothing loads while
        /// Model.AppSettings.IstabNotSelected is true, so setting that flag before changing
        /// IsSelected switches tabs without loading anything. Otherwise the main window's resource
        /// view is blanked first, and the new tab's Name selects the action, so renaming a tab in
        /// markup silently removes its case.
        /// </summary>
        private void MyRibbon_SelectedTabChanged(object sender, SelectionChangedEventArgs e)
        {
            var myDesignMode = DesignerProperties.GetIsInDesignMode(this);
            if (myDesignMode) return;

            this.tabHelp.Visibility = Visibility.Visible;
            if (e.AddedItems.Count > 0)
            {
                //Has to use single brackets because tab indexes are set by tab instance
                if (e.AddedItems[0] is RibbonTabItem)
                {
                    if (!Model.AppSettings.IstabNotSelected)
                    {
                        MyApp.AppMainWindow.ResourceBlankClick();

                        switch ((e.AddedItems[0] as RibbonTabItem).Name)
                        {
                            case "tabReview":
                                OBDAVIO.Functions.OrderFunctions.ShowclinicConsole();
                                break;

                            case "tabScan":
                                // The advanced gait tab is offered only while btnDynamic is
                                // enabled. When it is offered, its display options are cleared
                                // each time the scan tab is entered.
                                if (this.btnDynamic.IsEnabled)
                                {
                                    this.tabGaitScan_Advanced.Visibility = Visibility.Visible;
                                    this.ClearAdvanceTabDisplayOptions();
                                }
                                else
                                    this.tabGaitScan_Advanced.Visibility = Visibility.Collapsed;

                                MyApp.AppMainWindow.LoadScanTab();

                                break;

                            case "tabHelp":
                                this.btnHelpDesk_Click(null, null);
                                break;

                            // Opening the advanced tab clears its overlays and loads the
                            // impulse-time view through btnLocalPressure2_Click. Nulls are passed
                            // because that handler does not use its arguments.
                            case "tabGaitScan_Advanced":
                                this.ClearAdvanceTabDisplayOptions();
                                this.btnLocalPressure2_Click(null, null);
                                break;

                            case "tabSystem":
                                MyApp.AppMainWindow.SystemClick();
                                break;

                            case "tabResources":
                                MyApp.AppMainWindow.ResourceClick();
                                break;

                            case "tabOrder":
                                OBDAVIO.Functions.OrderFunctions.ShowOrderSystem();
                                break;

                            // The report loaded depends on Data.Globals.CurrentReportMode, which
                            // the report buttons set before they select this tab. A mode not
                            // listed here selects the tab without loading any report.
                            case "tabReport":
                                if (Data.Globals.CurrentReportMode == Data.Enum.ReportMode.ShoeSizeConversion)
                                    LoadShoeSizeReport();
                                else if (Data.Globals.CurrentReportMode == Data.Enum.ReportMode.GaitScanDetails)
                                    LoadGaitScanReport();
                                else if (Data.Globals.CurrentReportMode == Data.Enum.ReportMode.FlatbedDetails)
                                    LoadFlatbedReport();
                                break;

                            case "tabCompare":
                                this.tabHelp.Visibility = Visibility.Collapsed;
                                break;

                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Leaves each of the four display check boxes unchecked: true becomes false and false is
        /// kept. Unchecking raises each box's Unchecked event, so any attached handler updates
        /// Model.AppSettings and reapplies the display mode.
        /// </summary>
        private void ClearAdvanceTabDisplayOptions()
        {
            cbFootAxis.IsChecked = cbFootAxis.IsChecked.Value ? false : cbFootAxis.IsChecked;
            cbZoneMOP.IsChecked = cbZoneMOP.IsChecked.Value ? false : cbZoneMOP.IsChecked;
            cbZoneCOP.IsChecked = cbZoneCOP.IsChecked.Value ? false : cbZoneCOP.IsChecked;
            cbsOverlay.IsChecked = cbsOverlay.IsChecked.Value ? false : cbsOverlay.IsChecked;
        }

        #endregion

        #region Scan Tab Events
        /// <summary>
        /// Returns the type id of the scan being worked on. It returns 0 when nothing is selected
        /// in the patient tree, when the id is empty, or when the scan fails to load. Callers send
        /// 1 and 2 to the gait functions and 3 to the flatbed functions, and treat 0 or any other
        /// value as nothing to do.
        /// </summary>
        private int GetScanType()
        {
            Facade.Scan scan = new Facade.Scan();
            if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem == null)
            {
                return 0;
            }

            if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem.GetType() == typeof(TreeViewScanData))
            {
                TreeViewScanData selectedItem = (TreeViewScanData)MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem;
                scan.ScanId = selectedItem.ScanId;
            }
            else
            {
                // When the selected node is not a scan node, the scan that was opened last, held
                // in Data.Globals.OriginalScanId, is used instead.
                scan.ScanId = Data.Globals.OriginalScanId;
            }
            // Load is only attempted for a non-empty id. A failed load gives 0, the same as no
            // selection.
            if (!string.IsNullOrEmpty(scan.ScanId) && scan.Load())
            {
                return scan.TypeId;
            }

            return 0;
        }
        #region Scan Events

        /// <summary>
        /// Closes any open scans before starting a new one, and passes no patient id.
        /// </summary>
        private void btnNewScan_Click(object sender, RoutedEventArgs e)
        {
            MyApp.AppMainWindow.CloseScans();
            this.NewScan(null);
        }

        /// <summary>
        /// With no selection in the patient tree, a new patient is created instead of a scan.
        /// Otherwise DoNewScan chooses the scanner and passes patientId through.
        /// </summary>
        public void NewScan(string patientId)
        {
            if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem == null)
            {
                OBDAVIO.Functions.PatientFunctions.New();
            }
            else
                this.DoNewScan(patientId);
        }

        /// <summary>
        /// Picks the scanner for a new scan from the two device flags. With both available, the
        /// user chooses in SelectScannersDialog. With only one, that device is used directly. With
        /// neither, nothing happens.
        /// </summary>
        public void DoNewScan(string patientId)
        {
            if (Model.AppSettings.IsArchitechAvailable && Model.AppSettings.IsGaitPlateAvailable)
            {
                #region checking panel
                // If dp2's first child is a Viewbox, dp2 is emptied before the selection dialog
                // opens. Any other content is left in place.
                if (MyApp.AppMainWindow.dp2.Children.Count > 0)
                {
                    if (MyApp.AppMainWindow.dp2.Children[0].GetType() == typeof(Viewbox))
                    {
                        MyApp.AppMainWindow.dp2.Children.Clear();
                    }
                }
                #endregion

                SelectScannersDialog selectScannersDialog = new SelectScannersDialog
                {
                    Owner = MyApp.AppMainWindow,
                };

                selectScannersDialog.ShowDialog();

                // The dialog result is compared as a string. Any result other than the two
                // expected names starts no scan.
                if (selectScannersDialog.Result.ToString() == "gaitscan")
                {
                    Functions.GaitScanFunctions.New(patientId);
                }
                else if (selectScannersDialog.Result.ToString() == "architech")
                {
                    Functions.FlatbedFunctions.New(patientId);
                }
                else
                {
                }
            }
            else if (Model.AppSettings.IsArchitechAvailable && !Model.AppSettings.IsGaitPlateAvailable)
            {
                Functions.FlatbedFunctions.New(patientId);
            }
            else if (!Model.AppSettings.IsArchitechAvailable && Model.AppSettings.IsGaitPlateAvailable)
            {
                Functions.GaitScanFunctions.New(patientId);
            }
            else
            {
            }
        }

        /// <summary>
        /// Opens the selected scan with the function set that matches its type, after closing any
        /// open scans. Type 3 goes to the flatbed functions, and types 1 and 2 go to the gait
        /// functions.
        /// </summary>
        private void btnOpenScan_Click(object sender, RoutedEventArgs e)
        {
            MyApp.AppMainWindow.CloseScans();

            switch (this.GetScanType())
            {
                case 2:
                    Functions.GaitScanFunctions.Open();
                    break;

                // Type 1 opens only when the application is not running with an agent. Otherwise a
                // warning is shown and nothing opens.
                case 1:
                    if (!Model.AppSettings.RunWithAgent)
                    {
                        Functions.GaitScanFunctions.Open();
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("This old gait scan data is not open in this version of TCS.", TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    break;

                case 3:
                    Functions.FlatbedFunctions.Open();
                    break;

                default:
                    
                    break;
            }
        }

        /// <summary>
        /// Types 1 and 2 share the gait delete and type 3 uses the flatbed delete. Unlike opening,
        /// this does not close open scans first, and type 0 does nothing.
        /// </summary>
        private void btnDeleteScan_Click(object sender, RoutedEventArgs e)
        {
            int type = GetScanType();
            switch (type)
            {
                case 1:
                case 2:
                    Functions.GaitScanFunctions.Delete();
                    break;

                case 3:
                    Functions.FlatbedFunctions.Delete();
                    break;

                default:
                   

                    break;
            }
        }

        private void btnCloseScan_Click(object sender, RoutedEventArgs e)
        {
            MyApp.AppMainWindow.CloseScans();
        }

        private void btnSendGSScanToReview_Click(object sender, RoutedEventArgs e)
        {
            ShowReviewDialog();
        }

        /// <summary>
        /// Opens the modal review dialog for the selected scan node, or for
        /// Data.Globals.OriginalScanId when the selection is not a scan node. Patient name and scan
        /// date are filled only in the first case. The dialog gets the current user's id, the
        /// application's main window as owner and a grey background layer, and it is opened with
        /// GotoReview false.
        /// </summary>
        private static void ShowReviewDialog()
        {
            TreeViewScanData selectedItem = MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem as TreeViewScanData;

            ScanReviewDialog scanReview = new ScanReviewDialog();

            if (selectedItem != null)
            {
                scanReview.ScanId = selectedItem.ScanId;
                GetPateintName_ScanDate(selectedItem, scanReview);
            }
            else
            {
                scanReview.ScanId = Data.Globals.OriginalScanId;
            }

            // The scan type comes from the first row the cached scan table returns for this id, so
            // the scan must already be present in Data.DataCache.ScanTable.
            DataTable dt = Facade.Helper.FilteredParentTable(Data.DataCache.ScanTable, "ScanId ='" + scanReview.ScanId + "'", "ScanId");
            scanReview.UserId = Data.Globals.User.UserId;

            // The type id is handed over as text, taken from the ScanTypeId column of that row.
            scanReview.ScanTypeId = dt.Rows[0]["ScanTypeId"].ToString();
            scanReview.Owner = System.Windows.Application.Current.MainWindow;
            scanReview.BackGroundLayer = Helper.LoadGrayBackground();

            scanReview.GotoReview = false;
            scanReview.ShowDialog();
        }

        private void btnSendFBScanToReview_Click(object sender, RoutedEventArgs e)
        {
            ShowReviewDialog();
        }

        private void btnSendScanToReview_Click(object sender, RoutedEventArgs e)
        {
            ShowReviewDialog();
        }

        /// <summary>
        /// Fills the dialog's patient name and scan date from the cached tables. Single quotes in
        /// the ids are doubled because DataTable.Select takes a filter expression in which string
        /// literals are quoted with single quotes; for example, ab'c becomes ab''c.
        /// </summary>
        private static void GetPateintName_ScanDate(TreeViewScanData item, ScanReviewDialog dialog)
        {
            DataRow[] foundRows;

            string patientId = item.PatientId == null ? null : item.PatientId.Replace("'", "''");
            string scanId = item.ScanId == null ? null : item.ScanId.Replace("'", "''");

            // Select returns an array, so foundRows is null only when the table itself is null. In
            // that case the dialog field is left unset.
            foundRows = Data.DataCache.PatientTable == null ? null : Data.DataCache.PatientTable.Select("PatientId = '" + patientId + "'");

            if (foundRows != null)
                dialog.patientName = foundRows[0]["FULLNAME"].ToString();

            // The scan row is matched on both scan id and patient id, and its LASTSCANNEDDATE is
            // copied as text.
            foundRows = Data.DataCache.ScanTable == null ? null : Data.DataCache.ScanTable.Select("ScanId = '" + scanId + "' AND PatientId = '" + patientId + "'");

            if (foundRows != null)
                dialog.scandate = foundRows[0]["LASTSCANNEDDATE"].ToString();
        }

        /// <summary>
        /// Hands over to the main window's ClickButton, passing the order button and this control's
        /// review tab.
        /// </summary>
        private void btnGoToReview_Click(object sender, RoutedEventArgs e)
        {
            MyApp.AppMainWindow.ClickButton(MyApp.AppMainWindow.btnOrder, 1, true, true, this.tabReview);
        }

        #endregion

        #region Navigation Events
        /// <summary>
        /// Leaves compare mode and returns to the single-scan view. Besides restoring the saved
        /// globals, it resets the drop action to opening scans, shows the first panel's close
        /// button again, resizes the grid, redraws the scan in its previous display, and selects
        /// the scan tab.
        /// </summary>
        public void btnCloseCompare_Click(object sender, RoutedEventArgs e)
        {
            // Restore scanTypeId and paletteMode back.
            Data.Globals.ScanTypeId = this.PreviousScanTypeId;
            Data.Globals.CurrentPaletteMode = this.PreviousPaletteMode;
            Data.Globals.CurrentCompareMode = Data.Enum.CompareMode.Undefined;
            this.btnCompareOptimalGaitScan.IsEnabled = true;

            // clear compared panel
            MyApp.AppMainWindow.Clear(MyApp.AppMainWindow.dp3);
            // Switching the drop action back to OpenScan stops later display calls from treating
            // the view as a comparison.
            OBDAVIO.Functions.CommonScanFunctions.currentDropAction = Functions.DropAction.OpenScan;

            MyApp.AppMainWindow.myTopbarInfoControl1.btnClose.Visibility = Visibility.Visible;

            // If the main grid toggle is unchecked, the sizes are 1.5, 8.5 and 0. If it is checked
            // or null, they are 0, 10 and 0. Either way the third size is 0, now that dp3 has been
            // cleared.
            if (MyApp.AppMainWindow.myMainGridToggleButton.IsChecked.HasValue && !MyApp.AppMainWindow.myMainGridToggleButton.IsChecked.Value)
            {
                MyApp.AppMainWindow.SetGridSizes(1.5, 8.5, 0d);
            }
            else
            {
                MyApp.AppMainWindow.SetGridSizes(0d, 10d, 0d);
            }

            // For a flatbed, the display follows the compare-tab toggles: actual scan first, then
            // the 3D colour map, and the 2D colour map when neither is checked. A null panel is
            // passed to the model functions here, whereas the ribbon's display click handlers pass
            // dp2.
            if (Model.AppSettings.CurrentActiveScanType == Model.ActiveScanType.Flatbed)
            {
                OBDAVIO.Functions.FlatbedFunctions.ResetCurrentDockPanel();

                OBDAVIO.Functions.GaitScanFunctions.SetGroupVisibility(Visibility.Collapsed);
                OBDAVIO.Functions.FlatbedFunctions.SetGroupVisibility(Visibility.Visible);

                OBDAVIO.Functions.FlatbedFunctions.IsEnableScanAllGroups(true);
                this.btnCloseScan.IsEnabled = true;

                if (this.btnActualScans_Compare.IsChecked.HasValue && this.btnActualScans_Compare.IsChecked.Value)
                {
                    OBDAVIO.Functions.FlatbedFunctions.SetDisplayGroup(this.btnActualScan);
                    OBDAVIO.Functions.FlatbedFunctions._2DModel(_2DDisplayOption._2DActual, null, OBDAVIO.Functions.CommonScanFunctions.currentDropAction);
                }
                else if (this.btn3DMapColors_Compare.IsChecked.HasValue && this.btn3DMapColors_Compare.IsChecked.Value)
                {
                    OBDAVIO.Functions.FlatbedFunctions.SetDisplayGroup(this.btn3DMapColor);
                    OBDAVIO.Functions.FlatbedFunctions._3DModel(_3DDisplayOption._3DColoredMap, null, OBDAVIO.Functions.CommonScanFunctions.currentDropAction);
                }
                else
                {
                    OBDAVIO.Functions.FlatbedFunctions.SetDisplayGroup(this.btn2DMapColor);
                    OBDAVIO.Functions.FlatbedFunctions._2DModel(_2DDisplayOption._2DColoredMap, null, OBDAVIO.Functions.CommonScanFunctions.currentDropAction);
                }

                if (OBDAVIO.Functions.CommonScanFunctions.currentDropAction == Functions.DropAction.OpenScan)
                {
                }
            }
            else
            {
                // For a gait scan, the dynamic display is redrawn in dp2 from the current left and
                // right gait data, with max of max marked and the legend shown.
                OBDAVIO.Functions.GaitScanFunctions.SetCheckDynamic(this.btnMaxOfMax);
                OBDAVIO.Functions.GaitScanFunctions.ShowDynamic(Data.Globals.GaitScan, MyApp.AppMainWindow.dp2, Data.ScanData.Current.LeftGaitScanData, Data.ScanData.Current.RightGaitScanData);
                OBDAVIO.Functions.GaitScanFunctions.LegendVisibilityChange(Visibility.Visible, MyApp.AppMainWindow.dp2);
                this.btn3DMesh.IsEnabled = true;
            }

            // Selecting the scan tab raises SelectedTabChanged, so that handler's load path for
            // the scan tab runs as well.
            this.tabCompare.Visibility = Visibility.Collapsed;
            this.tabScan.Visibility = Visibility.Visible;
            this.tabScan.IsSelected = true;

            // The advanced tab is restored only for gait scans.
            if (!(Model.AppSettings.CurrentActiveScanType == Model.ActiveScanType.Flatbed))
                this.tabGaitScan_Advanced.Visibility = Visibility.Visible;
        }
        #endregion

        #region ScanInfo Events
        /// <summary>
        /// Opens the examination editor for the scan node selected in the tree, with the current
        /// scan's header text. Without a scan node, only a message appears. The header is built
        /// from Data.Globals for the active gait or flatbed scan; for any other active type, the
        /// dialog keeps its default text.
        /// </summary>
        private void btnExamination_Click(object sender, RoutedEventArgs e)
        {
            var treeViewScanData = MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem as TreeViewScanData;

            if (treeViewScanData == null)
            {
                System.Windows.MessageBox.Show("Please select a patient's scan first. Then open it.");
            }
            else
            {
                ExaminationMaintenance examinationMaintenance = new ExaminationMaintenance(treeViewScanData.ScanId);

                if (Model.AppSettings.CurrentActiveScanType == Model.ActiveScanType.GaitScan)
                {
                    examinationMaintenance.tbInfo.Text = OBDAVIO.Functions.GaitScanFunctions.SetTopBarHeader(Data.Globals.GaitScan);
                }
                else if (Model.AppSettings.CurrentActiveScanType == Model.ActiveScanType.Flatbed)
                {
                    examinationMaintenance.tbInfo.Text = OBDAVIO.Functions.FlatbedFunctions.SetTopBarHeader(Data.Globals.Flatbed);
                }

                examinationMaintenance.Owner = MyApp.AppMainWindow;
                bool? result = examinationMaintenance.ShowDialog();
                if (result.HasValue && result.Value == false)
                {
                }
            }
        }
        #endregion

        #region Report Events

        /// <summary>
        /// Leaves the report tab and rebuilds the view the report had replaced. When the patient
        /// list is visible, the scan tab returns. When the users list is visible instead, the
        /// system tab and settings page 1 open.
        /// </summary>
        private void btnCloseReport_Click(object sender, RoutedEventArgs e)
        {
            MyApp.AppMainWindow.myTopbarInfoControl1.Visibility = Visibility.Visible;
            OBDAVIO.Functions.CommonScanFunctions.currentDropAction = Functions.DropAction.OpenScan;

            this.rgbReportScantoReviewFB.Visibility = Visibility.Collapsed;
            this.rgbReportScantoReviewGS.Visibility = Visibility.Collapsed;

            this.tabReport.Visibility = Visibility.Collapsed;
            MyApp.AppMainWindow.dp3.Visibility = Visibility.Collapsed;

            MyApp.AppMainWindow.SetGridSizes(1.5, 8.5, 0d);
            // dp2 is emptied here, so the scan display has to be redrawn below by re-running the
            // click handler of whichever mode button is still checked.
            MyApp.AppMainWindow.dp2.Children.Clear();

            if (MyApp.AppMainWindow.myPatientsScanListExpanderControl.Visibility == Visibility.Visible)
            {
                this.tabScan.Visibility = Visibility.Visible;
                this.tabScan.IsSelected = true;

                // Only the active scan type's display is restored. For gait, dynamic is redrawn as
                // max of max and any other state, postural included, as static. For flatbed, the
                // first checked of actual, 2D and 3D is redrawn; if none is checked, dp2 stays
                // empty. Each call is wrapped, so a failure is logged and closing the report still
                // completes.
                if (Model.AppSettings.CurrentActiveScanType == Model.ActiveScanType.GaitScan)
                {
                    this.tabGaitScan_Advanced.Visibility = Visibility.Visible;
                    // if MaxMinDisplay was Open, then go back to normal display
                    if (this.btnDynamic.IsChecked.HasValue && this.btnDynamic.IsChecked.Value)
                    {
                        try
                        {
                            this.btnMaxOfMax_Click(null, null);
                        }
                        catch (Exception ex)
                        {
                            welvario.logger.LoggerAsync.Current.LogError(ex);
                        }
                    }
                    else
                    {
                        try
                        {
                            this.btnStatic_Click(null, null);
                        }
                        catch (Exception ex)
                        {
                            welvario.logger.LoggerAsync.Current.LogError(ex);
                        }
                    }
                }
                else if (Model.AppSettings.CurrentActiveScanType == Model.ActiveScanType.Flatbed)
                {
                    // if MaxMinDisplay was Open, then go back to normal display
                    if (this.btnActualScan.IsChecked.HasValue && this.btnActualScan.IsChecked.Value)
                    {
                        try
                        {
                            this.btnActualScan_Click(null, null);
                        }
                        catch (Exception ex)
                        {
                            welvario.logger.LoggerAsync.Current.LogError(ex);
                        }
                    }
                    else if (this.btn2DMapColor.IsChecked.HasValue && this.btn2DMapColor.IsChecked.Value)
                    {
                        try
                        {
                            this.btn2DMapColor_Click(null, null);
                        }
                        catch (Exception ex)
                        {
                            welvario.logger.LoggerAsync.Current.LogError(ex);
                        }
                    }
                    else if (this.btn3DMapColor.IsChecked.HasValue && this.btn3DMapColor.IsChecked.Value)
                    {
                        try
                        {
                            this.btn3DMapColor_Click(null, null);
                        }
                        catch (Exception ex)
                        {
                            welvario.logger.LoggerAsync.Current.LogError(ex);
                        }
                    }
                }
            }
            else if (MyApp.AppMainWindow.myUsersListExpanderControl.Visibility == Visibility.Visible)
            {
                // The users-list case opens settings page 1, while btnSystemSettings_Click opens
                // page 0.
                this.tabSystem.Visibility = Visibility.Visible;
                this.tabSystem.IsSelected = true;
                OBDAVIO.Functions.SystemFunctions.OpenSettings(1);
            }
        }

        /// <summary>
        /// RunReportCommand takes no argument; the requested action travels through the shared
        /// currentReportOption, so it is assigned first. The PDF and full-screen handlers below
        /// follow the same pattern.
        /// </summary>
        private void btnPrintReport_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.CommonScanFunctions.currentReportOption = Functions.ReportOption.Print;
            OBDAVIO.Functions.CommonScanFunctions.RunReportCommand();
        }

        private void btnPrintReportPDF_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.CommonScanFunctions.currentReportOption = Functions.ReportOption.ExportPDF;
            OBDAVIO.Functions.CommonScanFunctions.RunReportCommand();
        }

        private void btnFullScreenReport_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.CommonScanFunctions.currentReportOption = Functions.ReportOption.FullScreen;
            OBDAVIO.Functions.CommonScanFunctions.RunReportCommand();
        }

        /// <summary>
        /// The two layout toggles are kept exclusive by hand. Unchecking btnNormalLayout raises its
        /// Unchecked event, which re-enables page navigation through SetReportNavigation. The
        /// layout itself is then applied from currentLayoutOption.
        /// </summary>
        private void btnPrintLayout_Click(object sender, RoutedEventArgs e)
        {
            this.btnPrintLayout.IsChecked = true;
            this.btnNormalLayout.IsChecked = false;

            OBDAVIO.Functions.CommonScanFunctions.currentLayoutOption = Functions.LayoutOption.PrintLayout;
            OBDAVIO.Functions.CommonScanFunctions.ChangeReportLayout();
        }

        private void btnNormalLayout_Click(object sender, RoutedEventArgs e)
        {
            this.btnPrintLayout.IsChecked = false;
            this.btnNormalLayout.IsChecked = true;

            OBDAVIO.Functions.CommonScanFunctions.currentLayoutOption = Functions.LayoutOption.NormalLayout;
            OBDAVIO.Functions.CommonScanFunctions.ChangeReportLayout();
        }

        /// <summary>
        /// Each zoom radio button stores its choice in currentZoomOption and asks for the report
        /// zoom to be reapplied. The page-width button is checked in UserControl_Loaded, so this
        /// handler also applies the first zoom.
        /// </summary>
        private void rbPageWidth_Checked(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.CommonScanFunctions.currentZoomOption = Functions.ZoomOption.PageWidth;
            OBDAVIO.Functions.CommonScanFunctions.ChangeReportZoom();
        }

        private void rbWholePage_Checked(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.CommonScanFunctions.currentZoomOption = Functions.ZoomOption.WholePage;
            OBDAVIO.Functions.CommonScanFunctions.ChangeReportZoom();
        }

        private void rb150_Checked(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.CommonScanFunctions.currentZoomOption = Functions.ZoomOption._150;
            OBDAVIO.Functions.CommonScanFunctions.ChangeReportZoom();
        }

        private void rb100_Checked(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.CommonScanFunctions.currentZoomOption = Functions.ZoomOption._100;
            OBDAVIO.Functions.CommonScanFunctions.ChangeReportZoom();
        }

        private void rb75_Checked(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.CommonScanFunctions.currentZoomOption = Functions.ZoomOption._75;
            OBDAVIO.Functions.CommonScanFunctions.ChangeReportZoom();
        }

        /// <summary>
        /// Paging follows the same assign-then-call pattern, through currentPagingOption and
        /// ChangeReportPage.
        /// </summary>
        private void btnPageFirst_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.CommonScanFunctions.currentPagingOption = Functions.PagingOption.First;
            OBDAVIO.Functions.CommonScanFunctions.ChangeReportPage();
        }

        private void btnPageLast_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.CommonScanFunctions.currentPagingOption = Functions.PagingOption.Last;
            OBDAVIO.Functions.CommonScanFunctions.ChangeReportPage();
        }

        private void btnPagePrev_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.CommonScanFunctions.currentPagingOption = Functions.PagingOption.Previous;
            OBDAVIO.Functions.CommonScanFunctions.ChangeReportPage();
        }

        private void btnPageNext_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.CommonScanFunctions.currentPagingOption = Functions.PagingOption.Next;
            OBDAVIO.Functions.CommonScanFunctions.ChangeReportPage();
        }

        /// <summary>
        /// Normal layout goes without page navigation. Checking it disables the first, last,
        /// previous and next buttons and the page text, and unchecking enables them again.
        /// </summary>
        private void btnNormalLayout_Checked(object sender, RoutedEventArgs e)
        {
            SetReportNavigation(false);
        }

        private void btnNormalLayout_Unchecked(object sender, RoutedEventArgs e)
        {
            SetReportNavigation(true);
        }
        private void SetReportNavigation(bool value)
        {
            this.btnPageFirst.IsEnabled = value;
            this.btnPageLast.IsEnabled = value;
            this.btnPagePrev.IsEnabled = value;
            this.btnPageNext.IsEnabled = value;
            this.tbPageInfo.IsEnabled = value;
        }

        #endregion

        #region Flatbed Events

        /// <summary>
        /// Shows flatbed scans as a 2D colour map. In compare mode, each side is redrawn only if it
        /// holds a flatbed scan: index 1 is checked for dp2 and index 2 for dp3. Outside compare
        /// mode, only dp2 is drawn. Enabling btnCompareFB also enables btnMeasure through
        /// btnCompareFB_IsEnabledChanged.
        /// </summary>
        private void btn2DMapColor_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.FlatbedFunctions.SetDisplayGroup(this.btn2DMapColor);

            this.btnCompareFB.IsEnabled = true;

            if (OBDAVIO.Functions.CommonScanFunctions.currentDropAction == Functions.DropAction.CompareScan)
            {
                if (OBDAVIO.Functions.CommonScanFunctions.IsTypeofFlatbed(1))
                {
                    OBDAVIO.Functions.FlatbedFunctions._2DModel(_2DDisplayOption._2DColoredMap, MyApp.AppMainWindow.dp2, OBDAVIO.Functions.CommonScanFunctions.currentDropAction);
                }

                if (OBDAVIO.Functions.CommonScanFunctions.IsTypeofFlatbed(2))
                {
                    OBDAVIO.Functions.FlatbedFunctions._2DModel(_2DDisplayOption._2DColoredMap, MyApp.AppMainWindow.dp3, OBDAVIO.Functions.CommonScanFunctions.currentDropAction);
                }
            }
            else
            { 
                OBDAVIO.Functions.FlatbedFunctions._2DModel(_2DDisplayOption._2DColoredMap, MyApp.AppMainWindow.dp2, OBDAVIO.Functions.CommonScanFunctions.currentDropAction);
            }
        }

        /// <summary>
        /// Same panel logic as btn2DMapColor_Click, drawing the 3D coloured map instead.
        /// </summary>
        private void btn3DMapColor_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.FlatbedFunctions.SetDisplayGroup(this.btn3DMapColor);

            this.btnCompareFB.IsEnabled = true;

            if (OBDAVIO.Functions.CommonScanFunctions.currentDropAction == Functions.DropAction.CompareScan)
            {
                if (OBDAVIO.Functions.CommonScanFunctions.IsTypeofFlatbed(1))
                {
                    OBDAVIO.Functions.FlatbedFunctions._3DModel(_3DDisplayOption._3DColoredMap, MyApp.AppMainWindow.dp2, OBDAVIO.Functions.CommonScanFunctions.currentDropAction);
                }

                if (OBDAVIO.Functions.CommonScanFunctions.IsTypeofFlatbed(2))
                {
                    OBDAVIO.Functions.FlatbedFunctions._3DModel(_3DDisplayOption._3DColoredMap, MyApp.AppMainWindow.dp3, OBDAVIO.Functions.CommonScanFunctions.currentDropAction);
                }
            }
            else
            {
                OBDAVIO.Functions.FlatbedFunctions._3DModel(_3DDisplayOption._3DColoredMap, MyApp.AppMainWindow.dp2, OBDAVIO.Functions.CommonScanFunctions.currentDropAction);
            }
        }

        /// <summary>
        /// Same panel logic as btn2DMapColor_Click, drawing the actual 2D scan image.
        /// </summary>
        private void btnActualScan_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.FlatbedFunctions.SetDisplayGroup(this.btnActualScan);

            this.btnCompareFB.IsEnabled = true;

            if (OBDAVIO.Functions.CommonScanFunctions.currentDropAction == Functions.DropAction.CompareScan)
            {
                if (OBDAVIO.Functions.CommonScanFunctions.IsTypeofFlatbed(1))
                {
                    OBDAVIO.Functions.FlatbedFunctions._2DModel(_2DDisplayOption._2DActual, MyApp.AppMainWindow.dp2, OBDAVIO.Functions.CommonScanFunctions.currentDropAction);
                }

                if (OBDAVIO.Functions.CommonScanFunctions.IsTypeofFlatbed(2))
                {
                    OBDAVIO.Functions.FlatbedFunctions._2DModel(_2DDisplayOption._2DActual, MyApp.AppMainWindow.dp3, OBDAVIO.Functions.CommonScanFunctions.currentDropAction);
                }
            }
            else
            {
                OBDAVIO.Functions.FlatbedFunctions._2DModel(_2DDisplayOption._2DActual, MyApp.AppMainWindow.dp2, OBDAVIO.Functions.CommonScanFunctions.currentDropAction);
            }
        }

        /// <summary>
        /// Starting a flatbed compare re-enables the optimal-compare button, which
        /// btnCompareOptimalArchitech_Click disables after each use.
        /// </summary>
        private void btnCompareFB_Click(object sender, RoutedEventArgs e)
        {
            this.btnCompareOptimalArchitech.IsEnabled = true;
            this.CompareFlatbad();
        }

        /// <summary>
        /// Puts the ribbon and main window into flatbed compare. It shows the compare tab with its
        /// flatbed group, hides the compare print button (which CompareGaitScan shows for gait),
        /// copies the current display choice to the compare toggles, and gives both panel header
        /// rows a height of 30.
        /// </summary>
        private void CompareFlatbad()
        {
            OBDAVIO.Functions.CommonScanFunctions.VisibleCompareTab();
            this.rgbsCompare_Flatbed.Visibility = Visibility.Visible;
            this.rgbsCompare_GaitScan.Visibility = Visibility.Collapsed;
            MyApp.AppMainWindow.ribbon.btnPrintCompareScan.Visibility = Visibility.Collapsed;
            this.btnActualScans_Compare.IsChecked = this.btnActualScan.IsChecked;
            this.btn2DMapColors_Compare.IsChecked = this.btn2DMapColor.IsChecked;

            MyApp.AppMainWindow.myDocPanel2FirstRow.Height = new GridLength(30);
            MyApp.AppMainWindow.topdp2.Visibility = Visibility.Visible;

            MyApp.AppMainWindow.myDocPanel3FirstRow.Height = new GridLength(30);
            MyApp.AppMainWindow.topdp3.Visibility = Visibility.Visible;

            // The two scans are set up for comparison before the header text is built.
            OBDAVIO.Functions.FlatbedFunctions.CompareTwoScans();

            // If no flatbed is in Data.Globals, one is loaded from OriginalScanId, because it is
            // passed to SetTopBarHeader just below. The second panel's header starts empty.
            if (Data.Globals.Flatbed == null)
            {
                Facade.Flatbed flatbed = new Facade.Flatbed();
                flatbed.ScanId = Data.Globals.OriginalScanId;
                Data.Globals.Flatbed = flatbed;
                Data.Globals.Flatbed.Load();
            }

            MyApp.AppMainWindow.myTopbarInfoControl1.tbInfo.Text = OBDAVIO.Functions.FlatbedFunctions.SetTopBarHeader(Data.Globals.Flatbed);
            MyApp.AppMainWindow.myTopbarInfoControl2.tbInfo.Text = string.Empty;
        }

        /// <summary>
        /// btnMeasure's checked state is mirrored into Model.AppSettings.CanMeasure in both
        /// directions; the constructor seeds it the same way.
        /// </summary>
        private void btnMeasure_Checked(object sender, RoutedEventArgs e)
        {
            Model.AppSettings.CanMeasure = true;
        }
       
        private void btnMeasure_Unchecked(object sender, RoutedEventArgs e)
        {
            Model.AppSettings.CanMeasure = false;
        }

        /// <summary>
        /// Shows the flatbed scan in a modal full-screen dialog.
        /// </summary>
        private void btnFullScreenFB_Click(object sender, RoutedEventArgs e)
        {
            FlatbedDialog dialog = new FlatbedDialog
            {
                Owner = MyApp.AppMainWindow
            };

            bool? result = dialog.ShowDialog();

            // When the dialog closes with false, dp2 is redrawn in whichever display mode is
            // checked, read through the main window's ribbon reference. A null or true result
            // leaves dp2 as it is.
            if (result.HasValue && result.Value == false)
            {
                if (MyApp.AppMainWindow.ribbon.btnActualScan.IsChecked.HasValue && MyApp.AppMainWindow.ribbon.btnActualScan.IsChecked.Value == true)
                {
                    OBDAVIO.Functions.FlatbedFunctions._2DModel(_2DDisplayOption._2DActual, MyApp.AppMainWindow.dp2, OBDAVIO.Functions.CommonScanFunctions.currentDropAction);
                }
                else if (MyApp.AppMainWindow.ribbon.btn2DMapColor.IsChecked.HasValue && MyApp.AppMainWindow.ribbon.btn2DMapColor.IsChecked.Value == true)
                {
                    OBDAVIO.Functions.FlatbedFunctions._2DModel(_2DDisplayOption._2DColoredMap, MyApp.AppMainWindow.dp2, OBDAVIO.Functions.CommonScanFunctions.currentDropAction);
                }
                else if (MyApp.AppMainWindow.ribbon.btn3DMapColor.IsChecked.HasValue && MyApp.AppMainWindow.ribbon.btn3DMapColor.IsChecked.Value == true)
                {
                    OBDAVIO.Functions.FlatbedFunctions._3DModel(_3DDisplayOption._3DColoredMap, MyApp.AppMainWindow.dp2, OBDAVIO.Functions.CommonScanFunctions.currentDropAction);
                }
            }
        }

        /// <summary>
        /// The report mode is set before the tab is selected, because selecting it raises
        /// SelectedTabChanged, and that handler chooses what to load from CurrentReportMode.
        /// </summary>
        private void btnReportFB_Click(object sender, RoutedEventArgs e)
        {
            Data.Globals.CurrentReportMode = Data.Enum.ReportMode.FlatbedDetails;
            this.tabReport.IsSelected = true;
        }

        /// <summary>
        /// Shows the report tab with the flatbed send-to-review group, hides the scan tab and the
        /// first panel's top bar, and sets the page info text before the report is built. It is
        /// reached from the tab-changed handler in flatbed report mode.
        /// </summary>
        private void LoadFlatbedReport()
        {
            this.tbPageInfo.Text = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_LoadFlatbedReportInfo;
            MyApp.AppMainWindow.myTopbarInfoControl1.Visibility = Visibility.Collapsed;

            this.rgbReportScantoReviewFB.Visibility = Visibility.Visible;
            this.tabReport.Visibility = Visibility.Visible;
            this.tabScan.Visibility = Visibility.Collapsed;

            OBDAVIO.Functions.FlatbedFunctions.Report();
        }

        /// <summary>
        /// Measuring is enabled exactly when flatbed compare is enabled.
        /// </summary>
        private void btnCompareFB_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.btnMeasure.IsEnabled = this.btnCompareFB.IsEnabled;
        }

        /// <summary>
        /// Disabling the button means the optimal comparison runs once per compare, until
        /// btnCompareFB_Click enables it again.
        /// </summary>
        private void btnCompareOptimalArchitech_Click(object sender, RoutedEventArgs e)
        {
            this.btnCompareOptimalArchitech.IsEnabled = false;
            OBDAVIO.Functions.FlatbedFunctions.CompareWithOptimalScan();
        }

        #endregion

        #region GaitScan Events

        /// <summary>
        /// Switches the dynamic display to max of max. The chart options are enabled, and the view
        /// is drawn in dp2.
        /// </summary>
        private void btnMaxOfMax_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.GaitScanFunctions.SetCheckDynamic(this.btnMaxOfMax);
            // Both frame controls go back to 0. Changing sliderFrame raises its ValueChanged
            // handler, which moves to frame 0 and resets the play button. Unchecking btnRealTime
            // raises its Unchecked handler, which stops any running playback.
            this.progressbarFrame.Value = this.sliderFrame.Value = 0;
            this.rgbGaitScan_ChartOptions.IsEnabled = true;
            this.btnRealTime.IsChecked = false;

            OBDAVIO.Functions.GaitScanFunctions.ShowMaxOfMax(1, OBDAVIO.Functions.DockPanelMode.DP2);
        }

        /// <summary>
        /// Switches to the 3D mesh view. The chart options, progress bar and graph slider are
        /// disabled, the graph slider returns to 0, and unchecking btnRealTimeGraph stops any
        /// running graph playback.
        /// </summary>
        private void btn3DMesh_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.GaitScanFunctions.SetCheckDynamic(this.btn3DMesh);
            this.progressbarFrame.Value = this.sliderFrameGraph.Value = 0;
            this.rgbGaitScan_ChartOptions.IsEnabled = false;
            this.progressbarFrame.IsEnabled = this.sliderFrameGraph.IsEnabled = false;
            this.btnRealTimeGraph.IsChecked = false;

            OBDAVIO.Functions.GaitScanFunctions.ShowMeshSurface();
        }

        /// <summary>
        /// dp2 first gets a loading placeholder, and the max-pressure view is built later at
        /// Background priority. That priority is lower than rendering, so the placeholder is laid
        /// out and drawn before the slower work starts.
        /// </summary>
        private void btnLocalPressure_Click(object sender, RoutedEventArgs e)
        {
            LoadingControl loadingControl = new LoadingControl();

            OBDAVIO.Functions.GaitScanFunctions.SetUncheckDynamic();
            OBDAVIO.Functions.GaitScanFunctions.SetCheckAdvancedButtons(this.btnLocalPressure);

            MyApp.AppMainWindow.dp2.Children.Clear();
            MyApp.AppMainWindow.dp2.Children.Add(loadingControl);

            // BeginInvoke returns immediately, so this handler finishes before the view exists.
            Application.Current.Dispatcher.BeginInvoke(new System.Action(OBDAVIO.Functions.GaitScanFunctions.ShowMaxPressuresTime), System.Windows.Threading.DispatcherPriority.Background);
        }
        /// <summary>
        /// Same as btnLocalPressure_Click, but it loads the impulse-time view and marks
        /// btnLocalPressure2. The tab-changed handler calls it when the advanced tab opens.
        /// </summary>
        private void btnLocalPressure2_Click(object sender, RoutedEventArgs e)
        {
            LoadingControl loadingControl = new LoadingControl();

            OBDAVIO.Functions.GaitScanFunctions.SetUncheckDynamic();
            OBDAVIO.Functions.GaitScanFunctions.SetCheckAdvancedButtons(this.btnLocalPressure2);

            MyApp.AppMainWindow.dp2.Children.Clear();
            MyApp.AppMainWindow.dp2.Children.Add(loadingControl);

            Application.Current.Dispatcher.BeginInvoke(new System.Action(OBDAVIO.Functions.GaitScanFunctions.ShowImpulseTime), System.Windows.Threading.DispatcherPriority.Background);
        }

        #region MaxOfMax, RealTime, Mesh
        /// <summary>
        /// Re-runs the display function for whichever mode button is checked on the selected tab.
        /// The buttons are tested in the order listed, so the first checked one wins. If neither
        /// tab is selected or no button is checked, nothing is drawn.
        /// </summary>
        private void SetFunctions()
        {
            // if Display tab is selected and a display mode is clicked on, following are funcitons to call
            if (this.tabScan.IsSelected)
            {
                if (this.btnMaxOfMax.IsChecked.HasValue && this.btnMaxOfMax.IsChecked.Value)
                {
                    OBDAVIO.Functions.GaitScanFunctions.ShowMaxOfMax(1, OBDAVIO.Functions.DockPanelMode.DP2);
                }
                else if (this.btnRealTime.IsChecked.HasValue && this.btnRealTime.IsChecked.Value)
                {
                    OBDAVIO.Functions.GaitScanFunctions.ShowRealTime(OBDAVIO.Functions.DockPanelMode.DP2);
                }
                else if (this.btn3DMesh.IsChecked.HasValue && this.btn3DMesh.IsChecked.Value)
                {
                    OBDAVIO.Functions.GaitScanFunctions.ShowMeshSurface();
                }
            }
            else if (this.tabGaitScan_Advanced.IsSelected)
            {
                if (this.btnStyle1.IsChecked.HasValue && this.btnStyle1.IsChecked.Value)
                {
                    OBDAVIO.Functions.GaitScanFunctions.ShowStyle(1, 1, OBDAVIO.Functions.DockPanelMode.DP2);
                }
                else if (this.btnCPEI.IsChecked.HasValue && this.btnCPEI.IsChecked.Value)
                {
                    OBDAVIO.Functions.GaitScanFunctions.ShowCPEICalculation(OBDAVIO.Functions.DockPanelMode.DP2);
                }
                else if (this.btnLocalPressure.IsChecked.HasValue && this.btnLocalPressure.IsChecked.Value)
                {
                    OBDAVIO.Functions.GaitScanFunctions.ShowMaxPressuresTime();
                }
                else if (this.btnOverlay.IsChecked.HasValue && this.btnOverlay.IsChecked.Value)
                {
                    OBDAVIO.Functions.GaitScanFunctions.ShowOverlay(OBDAVIO.Functions.DockPanelMode.DP2);
                }
                else if (this.btnZoneGroup13.IsChecked.HasValue && this.btnZoneGroup13.IsChecked.Value)
                {
                    OBDAVIO.Functions.GaitScanFunctions.ShowZoneGroup(1, 3);
                }
            }
        }

        #region Normal, Postural, Dynamic

        /// <summary>
        /// Static, postural and dynamic are kept as one exclusive choice by hand. Static turns off
        /// playback and chart options, disables measuring and enables rotation, then marks the
        /// button and draws the static scan.
        /// </summary>
        private void btnStatic_Click(object sender, RoutedEventArgs e)
        {
            this.btnDynamic.IsChecked = false;
            this.btnPostural.IsChecked = false;
            this.btnMeasureGS.IsEnabled = false;
            this.btnRotate.IsEnabled = true;
            this.rgbGaitScan_PlaybackMode.IsEnabled = false;
            this.rgbGaitScan_ChartOptions.IsEnabled = false;

            OBDAVIO.Functions.GaitScanFunctions.CheckedScanType(this.btnStatic);
            OBDAVIO.Functions.GaitScanFunctions.DisplayStaticScan();
        }

        /// <summary>
        /// Postural stops any real-time graph and postural playback and turns playback mode off
        /// before drawing, so the posture view starts with playback off. Rotation, playback and
        /// chart groups end up disabled.
        /// </summary>
        private void btnPostural_Click(object sender, RoutedEventArgs e)
        {
            this.btnDynamic.IsChecked = false;
            this.btnStatic.IsChecked = false;
            this.btnMeasureGS.IsEnabled = true;
            this.rgbGaitScan_PlaybackMode.IsEnabled = true;
            this.rgbGaitScan_ChartOptions.IsEnabled = true;

            OBDAVIO.Functions.GaitScanFunctions.StopRealTimeGraphs();
            OBDAVIO.Functions.GaitScanFunctions.StopPosturalScan();
            Data.ScanData.Current.PosturalGaitScanData.IsPlayBackMode = false;
            this.btnRotate.IsEnabled = false;
            this.rgbGaitScan_PlaybackMode.IsEnabled = false;
            this.rgbGaitScan_ChartOptions.IsEnabled = false;

            OBDAVIO.Functions.GaitScanFunctions.DisplayPosturalScan();
        }

        /// <summary>
        /// Dynamic stops any graph or postural playback before switching, resets the dynamic
        /// threshold for dp2, and opens on the max-of-max view. Measuring, rotation and the
        /// real-time button are disabled, while both frame sliders and the playback and chart
        /// groups are enabled.
        /// </summary>
        private void btnDynamic_Click(object sender, RoutedEventArgs e)
        {
            this.btnStatic.IsChecked = false;
            this.btnPostural.IsChecked = false;
            this.btnMeasureGS.IsEnabled = false;
            this.btnRotate.IsEnabled = false;
            this.btnRealTime.IsEnabled = false;

            this.sliderFrameGraph.IsEnabled = true;
            this.sliderFrame.IsEnabled = true;
            this.rgbGaitScan_PlaybackMode.IsEnabled = true;
            this.rgbGaitScan_ChartOptions.IsEnabled = true;

            // PosturalGaitScanData may be null here, so playback mode is only cleared when it
            // exists.
            if (Data.ScanData.Current.PosturalGaitScanData != null)
            {
                Data.ScanData.Current.PosturalGaitScanData.IsPlayBackMode = false;
            }
            OBDAVIO.Functions.GaitScanFunctions.StopRealTimeGraphs();
            OBDAVIO.Functions.GaitScanFunctions.StopPosturalScan();
            OBDAVIO.Functions.GaitScanFunctions.ResetDynamicScanThreshold(OBDAVIO.Functions.DockPanelMode.DP2);

            // The scan-type button is marked before max of max is selected and the dynamic scan is
            // drawn.
            OBDAVIO.Functions.GaitScanFunctions.CheckedScanType(this.btnDynamic);
            OBDAVIO.Functions.GaitScanFunctions.SetCheckDynamic(this.btnMaxOfMax);
            OBDAVIO.Functions.GaitScanFunctions.DisplayDynamicScan();

            this.btnRealTime.Header = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnRealTimeGraphHeaderPlay;
            this.btnRealTime.LargeIcon = "/TCS;component/Images/scan32.png";
            this.btnRealTime.Icon = "/TCS;component/Images/scan16.png";

            this.btnRealTime.IsChecked = false;
        }
        #endregion
        #endregion

        #region Advanced Styles
        /// <summary>
        /// Each advanced-style handler hides dp2 while LoadScanTab and the style drawing run, and
        /// shows it again afterwards, so the rebuild happens out of sight. The style button is
        /// marked only after the style has been drawn.
        /// </summary>
        private void btnStyle1_Click(object sender, RoutedEventArgs e)
        {
            MyApp.AppMainWindow.dp2.Visibility = Visibility.Hidden;
            MyApp.AppMainWindow.LoadScanTab();

            OBDAVIO.Functions.GaitScanFunctions.SetUncheckDynamic();
            OBDAVIO.Functions.GaitScanFunctions.ShowStyle(1, 1, OBDAVIO.Functions.DockPanelMode.DP2);
            OBDAVIO.Functions.GaitScanFunctions.SetCheckAdvancedButtons(this.btnStyle1);

            MyApp.AppMainWindow.dp2.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Same hide, rebuild and show pattern, drawing the zone group with arguments 1 and 3.
        /// </summary>
        private void btnZoneGroup13_Click(object sender, RoutedEventArgs e)
        {
            MyApp.AppMainWindow.dp2.Visibility = Visibility.Hidden;
            MyApp.AppMainWindow.LoadScanTab();

            OBDAVIO.Functions.GaitScanFunctions.SetUncheckDynamic();
            OBDAVIO.Functions.GaitScanFunctions.ShowZoneGroup(1, 3);
            OBDAVIO.Functions.GaitScanFunctions.SetCheckAdvancedButtons(this.btnZoneGroup13);

            MyApp.AppMainWindow.dp2.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Same hide, rebuild and show pattern, drawing the CPEI calculation in dp2.
        /// </summary>
        private void btnCPEI_Click(object sender, RoutedEventArgs e)
        {
            MyApp.AppMainWindow.dp2.Visibility = Visibility.Hidden;
            MyApp.AppMainWindow.LoadScanTab();

            OBDAVIO.Functions.GaitScanFunctions.SetUncheckDynamic();
            OBDAVIO.Functions.GaitScanFunctions.ShowCPEICalculation(OBDAVIO.Functions.DockPanelMode.DP2);
            OBDAVIO.Functions.GaitScanFunctions.SetCheckAdvancedButtons(this.btnCPEI);

            MyApp.AppMainWindow.dp2.Visibility = Visibility.Visible;
        }
        #endregion

        #region Full Screen
        /// <summary>
        /// Opens the full-screen dialog that matches the checked mode. For dynamic, playback is
        /// stopped and max of max is drawn first, so the dialog starts from that view. If no mode
        /// is checked, no dialog opens.
        /// </summary>
        private void btnFullScreenGS_Click(object sender, RoutedEventArgs e)
        {
            if (this.btnDynamic.IsChecked.HasValue && this.btnDynamic.IsChecked.Value)
            {
                ProgressBar tempProgressBar = this.progressbarFrame;
                this.btnRealTime.IsChecked = false;
                OBDAVIO.Functions.GaitScanFunctions.ShowMaxOfMax(1, OBDAVIO.Functions.DockPanelMode.DP2);
                OBDAVIO.Functions.GaitScanFunctions.SetCheckDynamic(this.btnMaxOfMax);

                DynamicDisplayDialog dynamicDialog = new DynamicDisplayDialog();
                dynamicDialog.Owner = MyApp.AppMainWindow;
                bool? result = dynamicDialog.ShowDialog();

                if (result.HasValue && result.Value == false)
                {
                    this.progressbarFrame = tempProgressBar;
                }
            }
            else if (this.btnStatic.IsChecked.HasValue && this.btnStatic.IsChecked.Value)
            {
                StaticDisplayDialog staticDialog = new StaticDisplayDialog();
                staticDialog.Owner = MyApp.AppMainWindow;
                bool? result = staticDialog.ShowDialog();

                if (result.HasValue && result.Value == false)
                {

                }
            }
            else if (this.btnPostural.IsChecked.HasValue && this.btnPostural.IsChecked.Value)
            {
                PosturalDisplayDialog posturalDialog = new PosturalDisplayDialog();
                posturalDialog.Owner = MyApp.AppMainWindow;
                bool? result = posturalDialog.ShowDialog();

                if (result.HasValue && result.Value == false)
                {

                }
            }

            // After any dialog closes, the six display check boxes are read back from
            // Model.AppSettings, so the ribbon reflects any change made to those settings while
            // the dialog was open.
            this.cbCOPLine.IsChecked = Model.AppSettings.ShowCOPLine;
            this.cbFootAxis.IsChecked = Model.AppSettings.ShowFootAxis;
            this.cbGaitAnalysis.IsChecked = Model.AppSettings.ShowGaitAnalysis;

            this.cbZoneCOP.IsChecked = Model.AppSettings.ShowZoneCOP;
            this.cbZoneMOP.IsChecked = Model.AppSettings.ShowZoneMOP;
            this.cbOptimalCOP.IsChecked = Model.AppSettings.ShowOptimalCOP;
        }
        #endregion

        #region Compare
        /// <summary>
        /// Each display check box handler copies its IsChecked into the matching Model.AppSettings
        /// flag (skipping a null state) and then calls SetDynamicDisplayMode to reapply the
        /// display. The foot-axis pair also shows or hides the angle.
        /// </summary>
        private void cbsFootAxis_Checked(object sender, RoutedEventArgs e)
        {
            if (this.cbFootAxis.IsChecked.HasValue) Model.AppSettings.ShowFootAxis = this.cbFootAxis.IsChecked.Value;
            OBDAVIO.Functions.GaitScanFunctions.SetDynamicDisplayMode();
            OBDAVIO.Functions.GaitScanFunctions.ShowAngle(Visibility.Visible);
        }

        private void cbsFootAxis_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.cbFootAxis.IsChecked.HasValue) Model.AppSettings.ShowFootAxis = this.cbFootAxis.IsChecked.Value;
            OBDAVIO.Functions.GaitScanFunctions.SetDynamicDisplayMode();
            OBDAVIO.Functions.GaitScanFunctions.ShowAngle(Visibility.Collapsed);
        }

        /// <summary>
        /// The COP line pair updates ShowCOPLine only. cbsGaitAnalysis_Checked forces this box on
        /// and locks it while gait analysis is shown.
        /// </summary>
        private void cbsCOPLine_Checked(object sender, RoutedEventArgs e)
        {
            if (this.cbCOPLine.IsChecked.HasValue) Model.AppSettings.ShowCOPLine = this.cbCOPLine.IsChecked.Value;
            OBDAVIO.Functions.GaitScanFunctions.SetDynamicDisplayMode();
        }

        private void cbsCOPLine_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.cbCOPLine.IsChecked.HasValue) Model.AppSettings.ShowCOPLine = this.cbCOPLine.IsChecked.Value;
            OBDAVIO.Functions.GaitScanFunctions.SetDynamicDisplayMode();
        }

        /// <summary>
        /// The zone COP pair follows the same copy-then-reapply pattern for ShowZoneCOP.
        /// </summary>
        private void cbsZoneCOP_Checked(object sender, RoutedEventArgs e)
        {
            if (this.cbZoneCOP.IsChecked.HasValue) Model.AppSettings.ShowZoneCOP = this.cbZoneCOP.IsChecked.Value;
            OBDAVIO.Functions.GaitScanFunctions.SetDynamicDisplayMode();
        }

        private void cbsZoneCOP_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.cbZoneCOP.IsChecked.HasValue) Model.AppSettings.ShowZoneCOP = this.cbZoneCOP.IsChecked.Value;
            OBDAVIO.Functions.GaitScanFunctions.SetDynamicDisplayMode();
        }

        /// <summary>
        /// The zone MOP pair follows the same pattern for ShowZoneMOP.
        /// </summary>
        private void cbsZoneMOP_Checked(object sender, RoutedEventArgs e)
        {
            if (this.cbZoneMOP.IsChecked.HasValue) Model.AppSettings.ShowZoneMOP = this.cbZoneMOP.IsChecked.Value;
            OBDAVIO.Functions.GaitScanFunctions.SetDynamicDisplayMode();
        }

        private void cbsZoneMOP_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.cbZoneMOP.IsChecked.HasValue) Model.AppSettings.ShowZoneMOP = this.cbZoneMOP.IsChecked.Value;
            OBDAVIO.Functions.GaitScanFunctions.SetDynamicDisplayMode();
        }

        /// <summary>
        /// The optimal COP pair follows the same pattern. btnCompareGS_Click sets ShowOptimalCOP
        /// false directly, without changing this box.
        /// </summary>
        private void cbsOptimalCOP_Checked(object sender, RoutedEventArgs e)
        {
            if (this.cbOptimalCOP.IsChecked.HasValue) Model.AppSettings.ShowOptimalCOP = this.cbOptimalCOP.IsChecked.Value;
            OBDAVIO.Functions.GaitScanFunctions.SetDynamicDisplayMode();
        }

        private void cbsOptimalCOP_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.cbOptimalCOP.IsChecked.HasValue) Model.AppSettings.ShowOptimalCOP = this.cbOptimalCOP.IsChecked.Value;
            OBDAVIO.Functions.GaitScanFunctions.SetDynamicDisplayMode();
        }
        #endregion

        #region Compare
        /// <summary>
        /// Saves the scan type and palette mode so btnCloseCompare_Click can restore them, then
        /// builds the compare view.
        /// </summary>
        private void btnCompareGS_Click(object sender, RoutedEventArgs e)
        {
            this.PreviousScanTypeId = Data.Globals.ScanTypeId;
            this.PreviousPaletteMode = Data.Globals.CurrentPaletteMode;
            // The optimal COP overlay is switched off in the settings before the dynamic display
            // mode is reapplied, so the compare starts without it.
            Model.AppSettings.ShowOptimalCOP = false;
            OBDAVIO.Functions.GaitScanFunctions.SetUncheckDynamic();
            OBDAVIO.Functions.GaitScanFunctions.SetDynamicDisplayMode();
            this.CompareGaitScan();
        }

        /// <summary>
        /// Gait counterpart of CompareFlatbad. It shows the gait compare group and the compare
        /// print button and gives both header rows a height of 30. The left header is built from
        /// Data.Globals.GaitScan, and the right header starts empty.
        /// </summary>
        private void CompareGaitScan()
        {
            OBDAVIO.Functions.CommonScanFunctions.VisibleCompareTab();
            MyApp.AppMainWindow.ribbon.btnPrintCompareScan.Visibility = Visibility.Visible;
            this.rgbsCompare_Flatbed.Visibility = Visibility.Collapsed;
            this.rgbsCompare_GaitScan.Visibility = Visibility.Visible;

            MyApp.AppMainWindow.myDocPanel2FirstRow.Height = new GridLength(30);
            MyApp.AppMainWindow.topdp2.Visibility = Visibility.Visible;

            MyApp.AppMainWindow.myDocPanel3FirstRow.Height = new GridLength(30);
            MyApp.AppMainWindow.topdp3.Visibility = Visibility.Visible;

            // Unchecking gait analysis raises its Unchecked handler, which re-enables the COP line
            // box and reapplies the display.
            this.cbGaitAnalysis.IsChecked = false;

            OBDAVIO.Functions.GaitScanFunctions.ShowCompareTwoScans();

            MyApp.AppMainWindow.myTopbarInfoControl1.tbInfo.Text = OBDAVIO.Functions.GaitScanFunctions.SetTopBarHeader(Data.Globals.GaitScan);
            MyApp.AppMainWindow.myTopbarInfoControl2.tbInfo.Text = string.Empty;
        }
        #endregion

        /// <summary>
        /// The slider position is cast to int, so 12.7 shows frame 12. Moving the slider also stops
        /// playback, because unchecking btnRealTime raises its Unchecked handler.
        /// </summary>
        private void sliderFrame_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OBDAVIO.Functions.GaitScanFunctions.FrameSliderChanged((int)this.sliderFrame.Value);

            // Show play icon
            this.btnRealTime.Header = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnRealTimeHeaderPlay;
            this.btnRealTime.LargeIcon = "/TCS;component/Images/scan32.png";
            this.btnRealTime.Icon = "/TCS;component/Images/scan16.png";

            this.btnRealTime.IsChecked = false;
        }

        /// <summary>
        /// Passes 1 to OrderFunctions.New, whereas btnNewOrder_Click passes 0.
        /// </summary>
        private void btnNewOrderScan_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.OrderFunctions.New(1);
        }

        /// <summary>
        /// Same hide, rebuild and show pattern as the style handlers, for the overlay view; here
        /// the button is marked before drawing.
        /// </summary>
        private void btnOverlay_Click(object sender, RoutedEventArgs e)
        {
            MyApp.AppMainWindow.dp2.Visibility = Visibility.Hidden;
            MyApp.AppMainWindow.LoadScanTab();

            OBDAVIO.Functions.GaitScanFunctions.SetCheckAdvancedButtons(this.btnOverlay);
            OBDAVIO.Functions.GaitScanFunctions.ShowOverlay(OBDAVIO.Functions.DockPanelMode.DP2);

            MyApp.AppMainWindow.dp2.Visibility = Visibility.Visible;
        }

        #region Display and Playback Mode
        /// <summary>
        /// Starts playback for the display that is open. For dynamic, the real-time view runs with
        /// chart options locked. The button then shows the pause header and icons; for any other
        /// display, only the button changes.
        /// </summary>
        private void btnRealTime_Checked(object sender, RoutedEventArgs e)
        {
            if (Data.Globals.CurrentScanDisplayOpen == Data.ScanDisplayType.Dynamic)
            {
                this.rgbGaitScan_ChartOptions.IsEnabled = false;

                OBDAVIO.Functions.GaitScanFunctions.ShowRealTime(OBDAVIO.Functions.DockPanelMode.DP2);
                OBDAVIO.Functions.GaitScanFunctions.SetCheckDynamic(this.btnRealTime);
            }
            else if (Data.Globals.CurrentScanDisplayOpen == Data.ScanDisplayType.Postural)
            {
                this.rgbGaitScan_PlaybackMode.IsEnabled = true;
                this.btnRealTime.IsEnabled = true;

                // For postural, a 180-degree rotation is undone and Rotate0 recorded before
                // playback turns on, so playback runs on the unrotated view.
                if (Model.AppSettings.CurrentStaticRotation == Model.StaticRotation.Rotate180)
                {
                    OBDAVIO.Functions.GaitScanFunctions.Rotate180();
                    Model.AppSettings.CurrentStaticRotation = Model.StaticRotation.Rotate0;
                }

                Data.ScanData.Current.PosturalGaitScanData.IsPlayBackMode = true;
                OBDAVIO.Functions.GaitScanFunctions.ShowPostural(MyApp.AppMainWindow.dp2);
            }

            this.btnRealTime.Header = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnRealTimeHeaderPause;
            this.btnRealTime.LargeIcon = "/TCS;component/Images/pause32.png";
            this.btnRealTime.Icon = "/TCS;component/Images/pause16.png";
        }

        /// <summary>
        /// Stops whichever playback the open display uses and returns the button to its play header
        /// and icons.
        /// </summary>
        private void btnRealTime_Unchecked(object sender, RoutedEventArgs e)
        {
            if (Data.Globals.CurrentScanDisplayOpen == Data.ScanDisplayType.Dynamic)
            {
                OBDAVIO.Functions.GaitScanFunctions.StopRealTime(OBDAVIO.Functions.DockPanelMode.DP2);
            }
            else if (Data.Globals.CurrentScanDisplayOpen == Data.ScanDisplayType.Postural)
            {
                OBDAVIO.Functions.GaitScanFunctions.StopPosturalScan();
            }

            this.btnRealTime.Header = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnRealTimeHeaderPlay;
            this.btnRealTime.LargeIcon = "/TCS;component/Images/scan32.png";
            this.btnRealTime.Icon = "/TCS;component/Images/scan16.png";
        }

        /// <summary>
        /// Returns the postural play button to its idle, enabled state. If the button was checked,
        /// clearing it raises the Unchecked handler, which stops the postural scan.
        /// </summary>
        public void ResetPosturalPlay()
        {
            this.rgbGaitScan_PlaybackMode.IsEnabled = true;
            this.btnRealTime.IsEnabled = true;
            this.btnRealTime.IsChecked = false;
            this.btnRealTime.Header = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnRealTimeHeaderPlay;
            this.btnRealTime.LargeIcon = "/TCS;component/Images/scan32.png";
            this.btnRealTime.Icon = "/TCS;component/Images/scan16.png";
        }

        #region Real Time Graphs
        /// <summary>
        /// Graph counterpart of sliderFrame_ValueChanged. The frame is cast to int, and the graph
        /// play button is reset and unchecked, which stops any running graph playback.
        /// </summary>
        private void sliderFrameGraph_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OBDAVIO.Functions.GaitScanFunctions.FrameGraphSliderChanged((int)this.sliderFrameGraph.Value);
            this.btnRealTimeGraph.Header = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnRealTimeGraphHeaderPlay;
            this.btnRealTimeGraph.LargeIcon = "/TCS;component/Images/scan32.png";
            this.btnRealTimeGraph.Icon = "/TCS;component/Images/scan16.png";
            this.btnRealTimeGraph.IsChecked = false;
        }

        /// <summary>
        /// For dynamic, graph playback starts with the slider and progress bar enabled and the
        /// button showing pause. For postural, the postural scan starts without changing the
        /// button.
        /// </summary>
        private void btnRealTimeGraph_Checked(object sender, RoutedEventArgs e)
        {
            if (Data.Globals.CurrentScanDisplayOpen == Data.ScanDisplayType.Dynamic)
            {
                this.rgbGaitScan_ChartOptions.IsEnabled = false;
                this.sliderFrameGraph.IsEnabled = this.progressbarFrame.IsEnabled = true;
                this.btnRealTimeGraph.Header = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnRealTimeGraphHeaderPause;
                this.btnRealTimeGraph.LargeIcon = "/TCS;component/Images/pause32.png";
                this.btnRealTimeGraph.Icon = "/TCS;component/Images/pause16.png";
                OBDAVIO.Functions.GaitScanFunctions.ShowRealTimeGraph();
                OBDAVIO.Functions.GaitScanFunctions.SetCheckDynamic(this.btnRealTimeGraph);
            }
            else if (Data.Globals.CurrentScanDisplayOpen == Data.ScanDisplayType.Postural)
            {
                OBDAVIO.Functions.GaitScanFunctions.StartPosturalScan();
            }
        }

        /// <summary>
        /// Stops graph or postural playback. Only the dynamic case resets the button to its play
        /// look.
        /// </summary>
        private void btnRealTimeGraph_Unchecked(object sender, RoutedEventArgs e)
        {
            if (Data.Globals.CurrentScanDisplayOpen == Data.ScanDisplayType.Dynamic)
            {
                this.btnRealTimeGraph.Header = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_btnRealTimeGraphHeaderPlay;
                this.btnRealTimeGraph.LargeIcon = "/TCS;component/Images/scan32.png";
                this.btnRealTimeGraph.Icon = "/TCS;component/Images/scan16.png";
                OBDAVIO.Functions.GaitScanFunctions.StopRealTimeGraphs();
            }
            else if (Data.Globals.CurrentScanDisplayOpen == Data.ScanDisplayType.Postural)
            {
                OBDAVIO.Functions.GaitScanFunctions.StopPosturalScan();
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Max of max uses the frame slider and the real-time button and allows compare.
        /// </summary>
        private void btnMaxOfMax_Checked(object sender, RoutedEventArgs e)
        {
            this.sliderFrame.Visibility = Visibility.Visible;
            this.sliderFrameGraph.Visibility = Visibility.Collapsed;

            this.btnRealTime.Visibility = Visibility.Visible;
            this.btnRealTimeGraph.Visibility = Visibility.Collapsed;

            this.btnCompareGS.IsEnabled = true;
        }

        /// <summary>
        /// The mesh view swaps in the graph slider and graph play button and disallows compare.
        /// </summary>
        private void btn3DMesh_Checked(object sender, RoutedEventArgs e)
        {
            this.sliderFrame.Visibility = Visibility.Collapsed;
            this.sliderFrameGraph.Visibility = Visibility.Visible;

            this.btnRealTime.Visibility = Visibility.Collapsed;
            this.btnRealTimeGraph.Visibility = Visibility.Visible;

            this.btnCompareGS.IsEnabled = false;
        }

        /// <summary>
        /// The report mode is set before the tab is selected, so the tab-changed handler loads the
        /// gait report.
        /// </summary>
        private void btnReportGS_Click(object sender, RoutedEventArgs e)
        {
            Data.Globals.CurrentReportMode = Data.Enum.ReportMode.GaitScanDetails;
            this.tabReport.IsSelected = true;
        }

        /// <summary>
        /// Loads the gait report. It sets the page info, hides the top bar, the scan tab and the
        /// advanced tab, and shows the report tab with the gait send-to-review group.
        /// </summary>
        private void LoadGaitScanReport()
        {
            this.tbPageInfo.Text = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_LoadGaitScanReportInfo;
            MyApp.AppMainWindow.myTopbarInfoControl1.Visibility = Visibility.Collapsed;

            this.rgbReportScantoReviewGS.Visibility = Visibility.Visible;
            this.tabReport.Visibility = Visibility.Visible;
            this.tabGaitScan_Advanced.Visibility = Visibility.Collapsed;
            this.tabScan.Visibility = Visibility.Collapsed;

            OBDAVIO.Functions.GaitScanFunctions.Report();
        }

        #endregion

        #region CheckBox Events

        /// <summary>
        /// Gait analysis needs the COP line, so both settings take the box's state.
        /// </summary>
        private void cbsGaitAnalysis_Checked(object sender, RoutedEventArgs e)
        {
            if (this.cbGaitAnalysis.IsChecked.HasValue)
            {
                bool ischecked = this.cbGaitAnalysis.IsChecked.Value;
                Model.AppSettings.ShowCOPLine = ischecked;
                Model.AppSettings.ShowGaitAnalysis = ischecked;
            }
            // The COP line box is forced on and locked. If it was unchecked, checking it raises
            // its own Checked handler, which writes ShowCOPLine again. Analysis is calculated
            // before the display is reapplied.
            this.cbCOPLine.IsChecked = true;
            this.cbCOPLine.IsEnabled = false;
            OBDAVIO.Functions.GaitScanFunctions.CalculateGaitAnalysis();
            OBDAVIO.Functions.GaitScanFunctions.SetDynamicDisplayMode();
        }
        
        /// <summary>
        /// Turning analysis off unlocks the COP line box but leaves it checked.
        /// </summary>
        private void cbsGaitAnalysis_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.cbGaitAnalysis.IsChecked.HasValue) Model.AppSettings.ShowGaitAnalysis = this.cbGaitAnalysis.IsChecked.Value;
            this.cbCOPLine.IsEnabled = true;
            OBDAVIO.Functions.GaitScanFunctions.SetDynamicDisplayMode();
        }

        #endregion

        /// <summary>
        /// The shoe-size report hides the system tab along with the scan tabs and the gait review
        /// group, and shows the report tab.
        /// </summary>
        private void LoadShoeSizeReport()
        {
            this.tbPageInfo.Text = TeltaTec.Resources.Strings.TCS_FluentRibbonControl_LoadShoeSizeReportInfo;
            this.tabReport.Visibility = Visibility.Visible;
            this.tabSystem.Visibility = Visibility.Collapsed;

            this.rgbReportScantoReviewGS.Visibility = Visibility.Collapsed;
            this.tabGaitScan_Advanced.Visibility = Visibility.Collapsed;
            this.tabScan.Visibility = Visibility.Collapsed;

            OBDAVIO.Functions.GaitScanFunctions.ShoeSizeReport();
        }

        #region Rotate
        /// <summary>
        /// The rotation is stored after the toggle. A new GaitScan object carries the static id and
        /// protocol id of the current static data to ModifyDetail.
        /// </summary>
        private void btnRotate_Click(object sender, RoutedEventArgs e)
        {
            // reverse montion status.
            OBDAVIO.Functions.GaitScanFunctions.Rotate180();

            // update info only when clicked
            Facade.GaitScan gaitscan = new Facade.GaitScan();
            gaitscan.Static = Data.ScanData.Current.StaticGaitScanData.StaticId;
            gaitscan.ProtocolId = Data.ScanData.Current.StaticGaitScanData.ProtocolId;

            if (!gaitscan.ModifyDetail())
            {

            }
            // The static view is redrawn in dp2 whatever ModifyDetail returns.
            OBDAVIO.Functions.GaitScanFunctions.ShowStatic(MyApp.AppMainWindow.dp2);
        }

        /// <summary>
        /// Rotation follows btnStatic's enabled state, except that dynamic mode always keeps it
        /// disabled.
        /// </summary>
        private void btnStatic_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.btnDynamic.IsChecked.HasValue && this.btnDynamic.IsChecked.Value)
            {
                this.btnRotate.IsEnabled = false;
            }
            else this.btnRotate.IsEnabled = this.btnStatic.IsEnabled;
        }
        #endregion

        #endregion

        #region Patients
        /// <summary>
        /// The patient handlers forward to PatientFunctions; edit also passes the patient list
        /// control.
        /// </summary>
        private void btnNewPatient_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.PatientFunctions.New();
        }

        private void btnEditPatient_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.PatientFunctions.Edit(MyApp.AppMainWindow.myPatientsScanListExpanderControl);
        }

        private void btnDeletePatient_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.PatientFunctions.Delete();
        }
        #endregion

        #region System
        /// <summary>
        /// The account and maintenance handlers forward to SystemFunctions. The constructor hides
        /// the new-account, delete-account and database groups from non-admins.
        /// </summary>
        private void btnNewAccount_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.SystemFunctions.New();
        }

        private void btnEditAccount_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.SystemFunctions.Edit();
        }

        private void btnDeleteAccount_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.SystemFunctions.Delete();
        }

        private void btnChangeUserName_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.SystemFunctions.ChangeUserName();
        }

        private void btnChangePassword_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.SystemFunctions.ChangePassword();
        }

        private void btnBackUpDB_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.SystemFunctions.BackupDatabase();
        }

        private void btnRestoreDB_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.SystemFunctions.RestoreDatabase();
        }

        private void btnUpdateLicense_Click(object sender, RoutedEventArgs e)
        {
           OBDAVIO.Functions.SystemFunctions.UpdateLicense();
        }

        private void btnCheckForUpdate_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.SystemFunctions.CheckForUpdate();
        }

        private void btnConvertGS_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.SystemFunctions.ConvertGS26();
        }

        /// <summary>
        /// Opens settings page 0, while btnCloseReport_Click opens page 1.
        /// </summary>
        private void btnSystemSettings_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.SystemFunctions.OpenSettings(0);
        }

        /// <summary>
        /// Switching user restarts the application normally, and new registration restarts it in
        /// registration mode; both go through RestartApplication.
        /// </summary>
        private void btnSwitchUser_Click(object sender, RoutedEventArgs e)
        {
            this.RestartApplication(false);
        }

        private void btnNewRegistration_Click(object sender, RoutedEventArgs e)
        {
            this.RestartApplication(true);
        }

        /// <summary>
        /// Cancels any background tasks and hides the main window before restarting.
        /// MyApp.clickRegisterButton records which path was taken.
        /// </summary>
        private void RestartApplication(bool forRegistration)
        {
            if (Facade.AppContext.TaskPerfomer != null) Facade.AppContext.TaskPerfomer.CancelAllTasks();

            if (MyApp.AppMainWindow != null)
            {
                MyApp.AppMainWindow.Hide();
            }

            // keep current user logged in
            Facade.User currentUser = Data.Globals.User;

            // The user captured just above is written back to Data.Globals.User after the restart
            // call returns, on either path.
            if (forRegistration)
            {
                MyApp.clickRegisterButton = true;
                MyApp.StartApp(true);
            }
            else
            {
                MyApp.clickRegisterButton = false;
                Helper.RestartApplication();
            }

            //set back to the previous user.
            Data.Globals.User = currentUser;
        }

        #endregion

        #region Orders
        /// <summary>
        /// Passes 0 to OrderFunctions.New, whereas btnNewOrderScan_Click passes 1.
        /// </summary>
        private void btnNewOrder_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.OrderFunctions.New(0);
        }

        /// <summary>
        /// The progress bar only marks start and end: 8 before the call and 100 after, then hiding
        /// the bar resets it to 0. The call runs on the UI thread, so the bar may not repaint
        /// between these steps.
        /// </summary>
        private void btnOpenOrder_Click(object sender, RoutedEventArgs e)
        {
            ToggalProgressBarVisibility(true);
            MyApp.AppMainWindow.SetProgressBarValue(8.0);
            OBDAVIO.Functions.OrderFunctions.Open();
            MyApp.AppMainWindow.SetProgressBarValue(100d);
            ToggalProgressBarVisibility(false);
        }

        private void btnDeleteOrder_Click(object sender, RoutedEventArgs e)
        {
            ToggalProgressBarVisibility(true);
            MyApp.AppMainWindow.SetProgressBarValue(8.0);
            OBDAVIO.Functions.OrderFunctions.Delete();
            MyApp.AppMainWindow.SetProgressBarValue(100d);
            ToggalProgressBarVisibility(false);
        }

        private void btnOnprocessOrders_Click(object sender, RoutedEventArgs e)
        {
            ToggalProgressBarVisibility(true);

            MyApp.AppMainWindow.SetProgressBarValue(8.0);
            OBDAVIO.Functions.OrderFunctions.ShowOnProcessOrders();
            MyApp.AppMainWindow.SetProgressBarValue(100d);

            ToggalProgressBarVisibility(false);
        }

        /// <summary>
        /// Refreshes order status with staged progress values of 8, 80 and 90.
        /// </summary>
        private void btnOrderUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggalProgressBarVisibility(true);
            MyApp.AppMainWindow.SetProgressBarValue(8.0);
            var result = OBDAVIO.Functions.OrderFunctions.UpdateStatus();
            MyApp.AppMainWindow.SetProgressBarValue(80.0);

            // A failed update shows a notice for a time difference, a lost connection or an
            // exception, shows nothing for any other code, and returns with the bar hidden.
            if (result != TCSServices.DataContracts.SvcExecutionErrorType.Succeeded)
            {
                switch (result)
                {
                    case TCSServices.DataContracts.SvcExecutionErrorType.TimeDiff: Helper.NotifyServerTimeDifference(); break;
                    case TCSServices.DataContracts.SvcExecutionErrorType.NoServiceConnection: Helper.NotifyServiceConnectionFailedError(); break;
                    case TCSServices.DataContracts.SvcExecutionErrorType.ExceptionOccured: Helper.NotifyUpdateError(); break;
                    default: break;
                }

                MyApp.AppMainWindow.SetProgressBarValue(100d);
                ToggalProgressBarVisibility(false);

                return;
            }

            // On success, the in-process list is shown, the bar is zeroed, and a confirmation is
            // shown before the bar is hidden.
            MyApp.AppMainWindow.SetProgressBarValue(90.0);
            OBDAVIO.Functions.OrderFunctions.ShowOnProcessOrders();
            MyApp.AppMainWindow.SetProgressBarValue(0);

            System.Windows.MessageBox.Show(TeltaTec.Resources.Strings.TCS_FluentRibbonControl_OrderUpdateSucceededMsg, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
            ToggalProgressBarVisibility(false);
        }

        /// <summary>
        /// Hiding the bar also sets it to 0, so the next time it is shown it starts from 0.
        /// </summary>
        private static void ToggalProgressBarVisibility(bool isvisible)
        {
            if (isvisible)
                MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Visible;
            else
            {
                MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Collapsed;
                MyApp.AppMainWindow.SetProgressBarValue(0);
            }
        }

        private void btnClinicConsole_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.OrderFunctions.ShowclinicConsole();
        }

        /// <summary>
        /// With no pending orders, only a message appears. Otherwise the list is shown and the user
        /// confirms, with the count placed between the two message parts.
        /// </summary>
        private void btnSendSuspendOrder_Click(object sender, RoutedEventArgs e)
        {
            // The order table is refreshed before counting, so the count in the prompt reflects
            // the current data.
            Data.DataCache.RefreshOrderTable();
            var orderCount = OrderingSystem.Services.Helpers.OrderingSystemHelper.GetPendingOrderCount();
            if (orderCount == 0)
            {
                System.Windows.MessageBox.Show(TeltaTec.Resources.Strings.TCS_FluentRibbonControl_NoPendingOrderSendMsg, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            OBDAVIO.Functions.OrderFunctions.ShowOnProcessOrders();
            if (MessageBoxResult.No == System.Windows.MessageBox.Show(TeltaTec.Resources.Strings.TCS_FluentRibbonControl_SendAllOrdersMsg1 + orderCount + TeltaTec.Resources.Strings.TCS_FluentRibbonControl_SendAllOrdersMsg2, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.YesNo, MessageBoxImage.Question))
                return;

            // Success returns without a message. Time difference, lost connection and exception
            // each get their notice, and any code not listed shows nothing.
            switch (OBDAVIO.Functions.OrderFunctions.SendAllSuspendOrders())
            {
                case TCSServices.DataContracts.SvcExecutionErrorType.Succeeded:
                    return;

                case TCSServices.DataContracts.SvcExecutionErrorType.TimeDiff:
                    Helper.NotifyServerTimeDifference();
                    break;
                case TCSServices.DataContracts.SvcExecutionErrorType.NoServiceConnection:
                    Helper.NotifyServiceConnectionFailedError();
                    break;
                case TCSServices.DataContracts.SvcExecutionErrorType.ExceptionOccured:
                    Helper.NotifyUpdateError();
                    break;

                // NoRecordHasBeenUpdated reuses the no-pending-orders message.
                case TCSServices.DataContracts.SvcExecutionErrorType.NoRecordHasBeenUpdated:
                    System.Windows.MessageBox.Show(TeltaTec.Resources.Strings.TCS_FluentRibbonControl_NoPendingOrderSendMsg, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                    break;

            }
        }

        /// <summary>
        /// Sends review comments. Success and the three known failures each get a message, and any
        /// other code shows nothing.
        /// </summary>
        private void btnSendReviewComments_Click(object sender, RoutedEventArgs e)
        {
            switch (OBDAVIO.Functions.OrderFunctions.UpdateReviewScanComments())
            {
                case TCSServices.DataContracts.SvcExecutionErrorType.Succeeded:
                    System.Windows.MessageBox.Show(TeltaTec.Resources.Strings.TCS_FluentRibbonControl_SendReviewCommentsSucceededMsg, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                    break;

                case TCSServices.DataContracts.SvcExecutionErrorType.TimeDiff:
                    Helper.NotifyServerTimeDifference();
                    break;
                case TCSServices.DataContracts.SvcExecutionErrorType.NoServiceConnection:
                    Helper.NotifyServiceConnectionFailedError();
                    break;
                case TCSServices.DataContracts.SvcExecutionErrorType.ExceptionOccured:
                    Helper.NotifyUpdateError();
                    break;
            }
        }

        /// <summary>
        /// Two remote steps run in order: the status update first, then sending suspended orders.
        /// The second step runs only after the first succeeds.
        /// </summary>
        private void btnScanReviewUpdate_Click(object sender, RoutedEventArgs e)
        {
            var result = OBDAVIO.Functions.OrderFunctions.UpdateStatus();

            switch (result)
            {
                case TCSServices.DataContracts.SvcExecutionErrorType.Succeeded:

                    // result is reused, so a failure in either step is reported with that step's
                    // own code. Full success opens the clinic console and shows a confirmation.
                    result = OBDAVIO.Functions.OrderFunctions.SendAllSuspendOrders();
                    if (result == TCSServices.DataContracts.SvcExecutionErrorType.Succeeded)
                    {
                        OBDAVIO.Functions.OrderFunctions.ShowclinicConsole();
                        System.Windows.MessageBox.Show(TeltaTec.Resources.Strings.TCS_FluentRibbonControl_ScanReviewUpdateSucceededMsg, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        Helper.NotifyRemoteError(result);
                    }

                    break;

                default:
                    Helper.NotifyRemoteError(result);

                    break;
            }
        }

        /// <summary>
        /// Updates the stock status for the current user, with the progress bar at 5 during the
        /// call. The bar reaches 100 and is hidden on both success and failure.
        /// </summary>
        private void btnStockStatusUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggalProgressBarVisibility(true);
            MyApp.AppMainWindow.SetProgressBarValue(5.0);
            var result = OrderingSystem.Services.Helpers.OrderingSystemHelper.UpdateStockStatus(Data.Globals.User.UserId);
            switch (result)
            {
                case TCSServices.DataContracts.SvcExecutionErrorType.Succeeded:
                    // On success, the stock date header is refreshed before the confirmation
                    // appears.
                    this.RefreshStockUpdateDate();

                    System.Windows.MessageBox.Show(TeltaTec.Resources.Strings.TCS_FluentRibbonControl_StockStatusUpdateSucceededMsg, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Information);

                    break;

                default:
                    Helper.NotifyRemoteError(result);

                    break;
            }
            MyApp.AppMainWindow.SetProgressBarValue(100d);
            ToggalProgressBarVisibility(false);
        }

        private void btnDeleteReviewedScan_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.OrderFunctions.DeleteReviewedScan();
        }

        private void btnPrintLabel_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.OrderFunctions.PrintLabel();
        }

        private void btnCheckServiceAvailability_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.OrderFunctions.CheckServiceAvailability();
        }

        #endregion

        #region Help
        private void btnHelpDesk_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.HelpFunctions.OpenHelpDesk();
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.HelpFunctions.About();
        }
        #endregion

        #region Resources
        /// <summary>
        /// Shows the resource in dp2's first child in full screen. A media player switches to full
        /// screen in place. Content of any other type is ignored.
        /// </summary>
        private void btnFullScreenResources_Click(object sender, RoutedEventArgs e)
        {
            if (MyApp.AppMainWindow.dp2.Children.Count > 0)
            {
                if (MyApp.AppMainWindow.dp2.Children[0].GetType() == typeof(MediaPlayerControl))
                {
                    MediaPlayerControl mp = (MediaPlayerControl)MyApp.AppMainWindow.dp2.Children[0];
                    if (mp != null)
                    {
                        mp.activeXMediaPlayer.fullScreen = true;
                    }

                }
                else if (MyApp.AppMainWindow.dp2.Children[0].GetType() == typeof(System.Windows.Forms.Integration.WindowsFormsHost))
                {
                    System.Windows.Forms.Integration.WindowsFormsHost hostControl = (System.Windows.Forms.Integration.WindowsFormsHost)MyApp.AppMainWindow.dp2.Children[0];
                    // A Windows Forms host holding a PDF viewer opens PDFViewerDialog instead.
                    if (hostControl.Child.GetType() == typeof(PDFViewerControl))
                    {
                        PDFViewerControl pvc = (PDFViewerControl)hostControl.Child;
                        PDFViewerDialog pdfVD = new PDFViewerDialog
                        {
                            Owner = MyApp.AppMainWindow
                        };
                        bool? result = pdfVD.ShowDialog();
                        // When the dialog closes with false, dp2 is emptied and the same viewer is
                        // put back into the same host. The host is recorded as Dp2Children and
                        // added back, restoring the panel's content.
                        if (result.HasValue && result.Value == false)
                        {
                            MyApp.AppMainWindow.dp2.Children.Clear();
                            hostControl.Child = pvc;
                            MyApp.AppMainWindow.Dp2Children = hostControl;
                            MyApp.AppMainWindow.dp2.Children.Add(hostControl);
                        }
                    }
                }
            }
        }

        public void btnCloseResources_Click(object sender, RoutedEventArgs e)
        {
            MyApp.AppMainWindow.EducateClick();
        }

        /// <summary>
        /// The media player opens modelessly, owned by the main window, so the ribbon stays usable
        /// while it plays.
        /// </summary>
        private void btnPopOutWindow_Click(object sender, RoutedEventArgs e)
        {
            MediaPlayerDialog mediaPlayerDialog = new MediaPlayerDialog
            {
                Owner = MyApp.AppMainWindow
            };
            mediaPlayerDialog.Show();
        }

        #endregion

        #endregion

        /// <summary>
        /// The compare source comes from the sender's Tag, converted with Convert.ToInt32 and cast
        /// to GaitScanCompareSource. A Tag of "2" gives source value 2, and a null Tag gives 0.
        /// </summary>
        private void btnCompareOptimalGaitScan_Click(object sender, RoutedEventArgs e)
        {
            OBDAVIO.Functions.GaitScanFunctions.CompareWithOptimalScan((Data.Enum.GaitScanCompareSource)Convert.ToInt32((sender as Fluent.Button).Tag));
        }

        /// <summary>
        /// Builds a PNG of both compare panels side by side and shows it in
        /// ReportCompareScanDialog. An exception at any step ends the whole procedure in the outer
        /// catch below, and no dialog is shown after that point.
        /// </summary>
        private void btnPrintCompareScan_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // PNG files left in this control's own temp subfolder are deleted here. Files that
                // are locked or protected are skipped one by one, so a single failure does not
                // stop the compare print.
                DirectoryInfo di = Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "CompareScan"));
                // Only PNG files are removed; any other files in the subfolder stay.
                FileInfo[] tempFilesPng = di.GetFiles("*.png");

                foreach (var item in tempFilesPng)
                {
                    try
                    {
                        item.Delete();
                    }
                    catch(Exception ex)
                    {
                        string exsmm = ex.Message;
                    }
                }
                
                OBDAVIO.Dialogs.Common.ReportCompareScanDialog dialog = new Dialogs.Common.ReportCompareScanDialog();
                dialog.Owner = MyApp.AppMainWindow;

                // GetTempFileName creates an empty ".tmp" file and returns its path. The ".png"
                // name built from its file name is placed in the subfolder above, so the composite
                // image is written to a new file and the ".tmp" file stays behind.
                string sfile = System.IO.Path.Combine(di.FullName, System.IO.Path.GetFileName(System.IO.Path.GetTempFileName()).Replace(".tmp", ".png"));
                // The dialog receives the path before the file exists; SaveImage writes it before
                // the dialog is shown.
                dialog.comparescanfilepath = sfile;
                

                // The canvas width is the sum of the two grids' widths, and its height is
                // myGrid2's alone. For grids 800.4 and 700.6 wide, the canvas is 800 + 701 = 1501,
                // while the renders truncate to 800 and 700, so the second image starts at x 800.
                // A taller myGrid3 is cut off at myGrid2's height.
                int intwidthAll = Convert.ToInt32(MyApp.AppMainWindow.myGrid2.ActualWidth) + Convert.ToInt32(MyApp.AppMainWindow.myGrid3.ActualWidth);

                int intheighttAll = Convert.ToInt32(MyApp.AppMainWindow.myGrid2.ActualHeight);
                BitmapImage biPic1 = VisualToBitmapImage(MyApp.AppMainWindow.myGrid2);
                BitmapImage biPic2 = VisualToBitmapImage(MyApp.AppMainWindow.myGrid3);

                SaveImage(biPic1, biPic2, intwidthAll, intheighttAll, sfile);

                // The PNG is only needed while the dialog is open. It is deleted right after the
                // dialog closes, whatever the result.
                bool? result = dialog.ShowDialog();
                if (result.HasValue && result.Value == false)
                {
                    
                }

                System.IO.File.Delete(sfile);

            }
            catch(Exception ex)
            {
                string exmm = ex.Message;
            }
        }

        /// <summary>
        /// Renders an element at its current actual size, at 96 DPI and premultiplied BGRA, and
        /// writes it as PNG. FileMode.Create replaces an existing file. Both sizes are truncated to
        /// whole pixels.
        /// </summary>
        public void SaveClipboardImageToFile(string filePath, FrameworkElement visual)
        {
            RenderTargetBitmap targetBitmap = new RenderTargetBitmap(
            (int)visual.ActualWidth, (int)visual.ActualHeight, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);

            targetBitmap.Render(visual);

            using (FileStream outStream = new FileStream(filePath, FileMode.Create))
            {
                BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(targetBitmap));
                encoder.Save(outStream);
            }
        }

        /// <summary>
        /// Snapshots an element into a BitmapImage by rendering it, encoding to PNG in memory and
        /// decoding from that stream. At 96 DPI one device-independent unit is one pixel, so
        /// PixelWidth equals the truncated ActualWidth, which SaveImage uses to place the second
        /// image.
        /// </summary>
        public BitmapImage VisualToBitmapImage(FrameworkElement frameworkElement)
        {

            RenderTargetBitmap bmp = new RenderTargetBitmap((int)frameworkElement.ActualWidth, (int)frameworkElement.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Default);
     
            bmp.Render(frameworkElement);

            // The stream is left open, because it serves as the returned image's source.
            MemoryStream stream = new MemoryStream();
            PngBitmapEncoder encoder = new PngBitmapEncoder();

            encoder.Frames.Add(BitmapFrame.Create(bmp));
            encoder.Save(stream);

            BitmapImage returnImage = new BitmapImage();
            returnImage.BeginInit();
            returnImage.StreamSource = stream;
            returnImage.EndInit();

            return returnImage;
        }

        /// <summary>
        /// Joins two images left to right and saves them as PNG. The images are drawn at their
        /// pixel sizes: the first at the origin and the second offset by the first's pixel width.
        /// </summary>
        public void SaveImage(BitmapImage sourceImage2, BitmapImage sourceImage3, int width, int height, string filePath)
        {
            var targetVisual = new DrawingVisual();
            var targetContext = targetVisual.RenderOpen();

            targetContext.DrawImage(sourceImage2,
            new System.Windows.Rect(Convert.ToDouble(0), Convert.ToDouble(0), Convert.ToDouble(sourceImage2.PixelWidth), Convert.ToDouble(sourceImage2.PixelHeight)));

            // With a first image 800 pixels wide, the second is drawn from x 800 to 800 plus its
            // own width.
            targetContext.DrawImage(sourceImage3,
            new System.Windows.Rect(Convert.ToDouble(sourceImage2.PixelWidth), Convert.ToDouble(0), Convert.ToDouble(sourceImage3.PixelWidth), Convert.ToDouble(sourceImage3.PixelHeight)));

            // Closing the context commits the drawing to the visual; it must happen before the
            // visual is rendered.
            targetContext.Close();

            RenderTargetBitmap targetBitmap = new RenderTargetBitmap(
            width, height, 96d, 96d, System.Windows.Media.PixelFormats.Default);

            targetBitmap.Render(targetVisual);

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(targetBitmap));

            using (var stream = File.Create(filePath))
            {
                encoder.Save(stream);
                stream.Close();
            }

        }

        /// <summary>
        /// Emails the current report as a PDF to the patient. The HTML body comes from a template
        /// embedded in the assembly, with the doctor-name placeholder replaced.
        /// </summary>
        private void BtnPrintReportSendEmail_Click(object sender, RoutedEventArgs e)
        {
            string subject = "Contoso GaitScan report";
            string s = "";
            Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            string resourceName = "TCS.EmailTemplates.default.html";
            // The template is read from the assembly's manifest resources by its full resource
            // name.
            using (Stream stream = thisExe.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                s = reader.ReadToEnd();
            }

            // The PDF is produced before the patient address is checked.
            string attachfilename = OBDAVIO.Functions.CommonScanFunctions.RunReportSendPDFEmail();
            if (!string.IsNullOrEmpty(s))
            {
                s = s.Replace("##Doctor Name##", OBDAVIO.Functions.CommonScanFunctions.strDoctorName);
            }

            string toemail = OBDAVIO.Functions.CommonScanFunctions.strPatientEmail;
            // With no patient address, only a prompt appears and no mail is sent.
            if (string.IsNullOrEmpty(toemail))
            {
                System.Windows.MessageBox.Show("Please check this patient email!", TeltaTec.Resources.Strings.TCS_MessageBox_Title);
            }
            else
            {
                bool sent = SendCustomEmailOut(toemail, subject, s, attachfilename);

                // Forcing a collection and waiting for finalizers lets objects from the send that
                // still hold the PDF open release it before the delete. A delete that still fails
                // is ignored.
                GC.Collect();
                GC.WaitForPendingFinalizers();

                if (File.Exists(attachfilename))
                {
                    try
                    {
                        File.Delete(attachfilename);
                    }
                    catch { }
                }

                // SendCustomEmailOut returns false on any failure, and the message below reports
                // whether or not the send succeeded.
                if (sent)
                    System.Windows.MessageBox.Show("The report sent to this patient!", TeltaTec.Resources.Strings.TCS_MessageBox_Title);
                else
                    System.Windows.MessageBox.Show("The report could not be sent to this patient!", TeltaTec.Resources.Strings.TCS_MessageBox_Title);
            }

        }

        /// <summary>
        /// Sends one HTML message with the given file attached, from the configured sender, through
        /// the configured server using the configured user name and password. Any exception, for
        /// example an unreachable server or a malformed address, makes it return false.
        /// </summary>
        private static bool SendCustomEmailOut(string toemail, string subject,string body,string attachfilename)
        {
            bool revalue = false;

            try{
                string EmailFromAddress = strFromEmail;
                string emailcc = "";

                MailMessage mailMessage = new MailMessage();
                // emailcc is empty, so this first branch runs and replaces the message created
                // above with one that has no CC.
                if (string.IsNullOrEmpty(emailcc))
                {
                    mailMessage = new MailMessage
                    {
                        To = { toemail },
                        Subject = subject,
                        Body = body,
                        IsBodyHtml = true
                    };
                }
                else
                {
                    mailMessage = new MailMessage
                    {
                        To = { toemail },
                        CC = { emailcc },
                        Subject = subject,
                        Body = body,
                        IsBodyHtml = true
                    };
                }
                
                // The file path must exist when the attachment is created. The attachment keeps
                // the file in use until it is released, which BtnPrintReportSendEmail_Click waits
                // for before deleting the file.
                Attachment data = new Attachment(attachfilename);
                mailMessage.Attachments.Add(data);

                mailMessage.From = new MailAddress(EmailFromAddress);

                // The client uses port 587 on the configured server. It is disposed only after a
                // successful Send; an exception goes straight to the catch.
                SmtpClient smtpClient = new SmtpClient(strSmtpServer, Convert.ToInt32(587));
                System.Net.NetworkCredential networkCredential = new System.Net.NetworkCredential(strSmtpLoginUser, strSmtpLoginPassword);
                smtpClient.Credentials = networkCredential;
                smtpClient.Send(mailMessage);
                smtpClient.Dispose();

                revalue = true;
            }
            catch(Exception ex)
            {
                string exmm = ex.Message;

                revalue = false;
            }

            return revalue;
        }


        /// <summary>
        /// Reads the four mail settings from the appSettings section into the static properties; a
        /// missing key gives null. It runs on every constructor call, so each new ribbon instance
        /// re-reads the same values.
        /// </summary>
        public static void GetConfigSetting()
        {
            try
            {
                strSmtpServer = System.Configuration.ConfigurationManager.AppSettings["SmtpServer"];
                strSmtpLoginUser = System.Configuration.ConfigurationManager.AppSettings["SmtpLoginUser"];
                strSmtpLoginPassword = System.Configuration.ConfigurationManager.AppSettings["SmtpLoginPassword"];
                strFromEmail = System.Configuration.ConfigurationManager.AppSettings["FromEmail"];
            }
            catch(Exception ex)
            {
                string exmm = ex.Message;
            }
        }
    }
}
