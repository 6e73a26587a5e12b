/*
 * Hosts the application's main shell: a sidebar of four section buttons, a ribbon, a navigation
 * pane and a central work area in which the dock panels dp2 and dp3 show scans, resources or
 * images. Loading runs as a chain. Window_Loaded opens the scan section and starts a background
 * task that loads the cached tables. That task's completion builds the trees and the thumbnail
 * viewer, then starts a second task that checks the network, the scanner and the products. The
 * second task raises the product message that starts ordering-system setup, and its completion
 * runs CheckUpdates. Section switches go through ClickButton, SetRibbon and ChangeBackground, and
 * the Updater callbacks reach the UI through the Dispatcher.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization;
using System.Windows.Media;

using OBDAVIO.Classes.Common;
using OBDAVIO.Dialogs;
using OBDAVIO.Functions;
using OBDAVIO.TCS30Services;
using TeltaTec;

namespace OBDAVIO
{
    public partial class MainWindow
    {
        /// <summary>
        /// Resource list items. SetResourceListView rebuilds them from Data.DataCache.ResourceTable
        /// at startup and again after a resource update finishes; Dispose clears the list and sets
        /// the field to null.
        /// </summary>
        public ObservableCollectionEx<ListViewResourceData> LvResource;
        /// <summary>
        /// Created in RunWorkerCompleted_AllPreActions, and only when the patient table loaded.
        /// EducateClick places it in dp2, and Dispose disposes it.
        /// </summary>
        public ThumbnailViewerControl ObjThumbnailViewerControl;
        /// <summary>
        /// The element Clear(dp2) disposes when it implements IDisposable. EducateClick,
        /// SetDragImage and SetSystemImage set it, so it can differ from what dp2.Children actually
        /// holds.
        /// </summary>
        public UIElement Dp2Children;
        /// <summary>
        /// Counterpart of Dp2Children for dp3, read by Clear(dp3) and set to null in Dispose.
        /// </summary>
        public UIElement Dp3Children;
        /// <summary>
        /// Wrapper created once in the constructor around this window; readonly, so it never
        /// changes afterwards.
        /// </summary>
        public readonly WPF32Window Wpf32Wnd;
        /// <summary>
        /// Bound in Window_Loaded to the progress bar's SetValue and invoked by
        /// SetProgressBarValue; it is null until then and again after Dispose.
        /// </summary>
        private UpdateProgressBarDelegate _updatePbDelegate;
        /// <summary>
        /// Bound in Window_Loaded to the status label's SetValue and invoked by SetLabelValue; it
        /// has the same lifetime as _updatePbDelegate.
        /// </summary>
        private UpdateLabelBarDelegate _updateLblDelegate;
        /// <summary>
        /// Width of the first grid column, saved when the navigation pane collapses and put back
        /// when it expands.
        /// </summary>
        private GridLength _gridLength;
        /// <summary>
        /// Handler that HideNavigationPane detaches from LayoutRoot; Dispose sets it to null.
        /// </summary>
        private System.Windows.Input.MouseButtonEventHandler _mbEventHandler;
        /// <summary>
        /// Created on the first CheckUpdates call and reused afterwards, so its four callbacks stay
        /// bound to this window.
        /// </summary>
        private Updater _updater;
        /// <summary>
        /// Cleared when CheckUpdates starts a product check. In this class it is set true again
        /// only in InitOrderinSystemComplete, after ordering-system setup has run.
        /// </summary>
        public bool _canEndSession;
        /// <summary>
        /// Browser that shows the online resources page. ResourceClick replaces it on each call,
        /// and WebBrowser_Navigated reassigns it from the event sender.
        /// </summary>
        private System.Windows.Controls.WebBrowser webBrowser;

        /// <summary>
        /// Has the signature of DependencyObject.SetValue(DependencyProperty, object), so it can be
        /// bound directly to a control's SetValue and marshalled with Dispatcher.Invoke.
        /// </summary>
        private delegate void UpdateLabelBarDelegate(DependencyProperty dp, object value);
        private delegate void UpdateProgressBarDelegate(DependencyProperty dp, object value);

        /// <summary>
        /// Localization is applied to the window before InitializeComponent builds the XAML tree.
        /// The messenger registrations come last, so every named control already exists when a
        /// message arrives.
        /// </summary>
        public MainWindow()
        {
            TeltaTec.Helpers.TcsLocalizationHelper.SetDefaultLocalization(this);
            InitializeComponent();

            LvResource = new ObservableCollectionEx<ListViewResourceData>();
            Wpf32Wnd = new WPF32Window(this);
            // Scanner state changes go to OnScannerStateChangedMessageReceived. The
            // product-finished token, which OnAfterLoad raises, starts ordering-system setup
            // through OnProductUpdateFinished.
            Facade.MessengerWrapper.Register<Model.ScannerState>(Facade.MessageTokens.MSG_SCANNER_STATUS_CHANGED, OnScannerStateChangedMessageReceived);
            Facade.MessengerWrapper.Register(Facade.MessageTokens.MSG_PRODUCT_STATUS_UPDATE_FINISHED, OnProductUpdateFinished);
        }

        /// <summary>
        /// Runs once, when the window is loaded, and starts the first of two background tasks that
        /// finish initialisation.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Removes leftover media and document files from the local temp path. The patterns are
            // separated by pipes, and Dispose deletes the same pattern list on exit.
            Facade.Helper.DeleteFiles(TCSAppBase.AppBaseSettings.AppLocalTempPath, true,
                "*.pdf|*.wmv|*.avi|*.mpg|*.mpeg|*.png|*.jpg|*.bmp|*.jpeg|*.tif|*.mp3|*.mp4|*.mkv|*.dat|*.doc|*.wma|*.stt");
            tbOrder.IsEnabled = false;

            // A user with neither scan access gets no scan entry point, either in the sidebar or
            // in the ribbon group.
            if (!Model.AppSettings.UserHasArchitectAccess && !Model.AppSettings.UserHasGaitScanAccess)
            {
                btnScan.Visibility = Visibility.Hidden;
                ribbon.rgbScan.Visibility = Visibility.Hidden;
            }

            myTopbarInfoControl2.btnClose.Visibility = Visibility.Hidden;

            // The delegates are bound here, not in the constructor, and the status-bar setters use
            // them. Updater callbacks that arrive before this point would find null delegates.
            _updatePbDelegate = new UpdateProgressBarDelegate(statusbar.mainProressBar.SetValue);
            _updateLblDelegate = new UpdateLabelBarDelegate(statusbar.lblActionInfo.SetValue);

            // Despite its name, linkerTime holds the executing assembly's version. version comes
            // from the application base settings, and both go into the title together with the
            // clinic, the title text and a greeting with the user name.
            var linkerTime = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            var version = TCSAppBase.AppBaseSettings.GetCurrentExecutableVersion().ToString();
            Title = "   Version " + version + " - Build " + linkerTime + " " + Data.Globals.User.Clinic + " - " + TeltaTec.Resources.Strings.TCS_MainWindow_Title + " - " + TeltaTec.Resources.Strings.TCS_MainWindow_Title_Hello + " " + Data.Globals.User.UserName;

            // Opens the scan section with both panels cleared. CloseScans then resets all scan
            // state and shows the drag hint image before any data loads.
            ClickButton(btnScan, 0, true, true);
            CloseScans();
            // The task is registered under a type key and then run by that key. Its completion
            // handler removes the registration again.
            Facade.AppContext.TaskPerfomer.AddTask(Facade.BackgroundTaskType.TCSMainWindowInit, DoWork_AllPreActions, RunWorkerCompleted_AllPreActions);
            Facade.AppContext.TaskPerfomer.RunTask(Facade.BackgroundTaskType.TCSMainWindowInit);
        }

        /// <summary>
        /// Runs on a worker thread. Any exception is logged, and its message is returned through
        /// e.Result, so an empty string means success and the completion handler shows the message
        /// otherwise.
        /// </summary>
        private void DoWork_AllPreActions(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var error = string.Empty;
            try
            {
                Data.DataCache.LoadTablesOnStartup();

                // The resource list and the record count are filled here from the freshly loaded
                // ResourceTable. A failure in these steps lands in the same catch as a failure in
                // loading the tables.
                myResourceCategoriesControl.SetResourcesDataTable();
                SetResourceListView(LvResource, Data.DataCache.ResourceTable);
                myResourceSearchControl.myResourcesSearchComboBox.recordCount = Data.DataCache.ResourceTable.Rows.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogFatalError(ex);
                error = ex.Message;
            }

            e.Result = error;
        }

        /// <summary>
        /// Runs after DoWork_AllPreActions and reports any error it returned. It then finishes the
        /// UI setup and chains the second background task.
        /// </summary>
        private void RunWorkerCompleted_AllPreActions(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            Facade.AppContext.TaskPerfomer.RemoveTask(Facade.BackgroundTaskType.TCSMainWindowInit);
            // The null-conditional operators cover a missing argument and a missing result, and
            // both count as success, the same as an empty message.
            if (!string.IsNullOrEmpty(e?.Result?.ToString()))
            {
                System.Windows.MessageBox.Show(e.Result.ToString(), TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // The thumbnail viewer is created only here, so EducateClick shows no viewer when
            // the patient table failed to load.
            if (Data.DataCache.PatientTable != null)
            {
                ObjThumbnailViewerControl = new ThumbnailViewerControl();
                myPatientSearchControl.myPatientsSearchComboBox.recordCount = Data.DataCache.PatientTable.Rows.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);
                myPatientsScanListExpanderControl.SetPatientTreeView();
                myUsersListExpanderControl.SetTreeView();
                // A checked toggle means the pane is collapsed. ShowNavigationPane set to true
                // therefore leaves the toggle unchecked and the pane expanded.
                myMainGridToggleButton.IsChecked = !Model.AppSettings.ShowNavigationPane;
            }

            // The login dialog stays open until this point, so it covers the whole first loading
            // phase, including the error box.
            if (MyApp.LoginDialog != null)
            {
                MyApp.LoginDialog.Close();
            }

            // The after-load task is started only here, so it never overlaps the table loading
            // done by the first task.
            Facade.AppContext.TaskPerfomer.AddTask(Facade.BackgroundTaskType.TCSMainWindowAfterLoad, OnAfterLoad, OnAfterLoadCompleted);
            Facade.AppContext.TaskPerfomer.RunTask(Facade.BackgroundTaskType.TCSMainWindowAfterLoad);
        }

        /// <summary>
        /// Runs on a worker thread in a fixed order: network state, scanner status, product sync.
        /// The closing notification reaches OnProductUpdateFinished through the registration made
        /// in the constructor.
        /// </summary>
        private void OnAfterLoad(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            TCSServices.Infrastructure.NetworkingHelper.RequeryNetworkState();
            GaitScanChecker.Instance.CheckScannerStatus();
            TCS30APIServices.UpdateProducts();

            Facade.MessengerWrapper.NotifyColleagues(Facade.MessageTokens.MSG_PRODUCT_STATUS_UPDATE_FINISHED);
        }

        private void OnAfterLoadCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            Facade.AppContext.TaskPerfomer.RemoveTask(Facade.BackgroundTaskType.TCSMainWindowAfterLoad);
            // Software, database and resource updates; the products were synchronised in OnAfterLoad.
            CheckUpdates(false);
        }

        /// <summary>
        /// Refreshes the network state and pushes it to listeners, then asks the shared Updater for
        /// software, database and resource updates and returns its answer. Products are checked in
        /// addition only when includeProducts is true and the internet is reachable; without a
        /// connection that step is skipped silently.
        /// </summary>
        public bool CheckUpdates(bool includeProducts)
        {
            TCSServices.Infrastructure.NetworkingHelper.RequeryNetworkState();
            TCSServices.Infrastructure.NetworkingHelper.ForceNotify();

            if (_updater == null)
            {
                _updater = new Updater(SetLabelValue, SetProgressBarValue, OnUpdateStart, OnUpdateFinish);
            }

            // Clearing _canEndSession before the product check keeps it false until
            // ordering-system setup completes.
            if (includeProducts && TCSServices.Infrastructure.NetworkingHelper.IsInternetConnected)
            {
                _canEndSession = false;
                _updater.CheckProductUpdate();
            }

            return _updater.CheckUpdates();
        }

        /// <summary>
        /// Starts ordering-system setup on a separate background thread, so the caller of the
        /// notification is not held up by the stock-status update.
        /// </summary>
        private void OnProductUpdateFinished()
        {
            var task = new Facade.BackgroundThreadTask("InitOrderinSystemThread",
                                new Action<object, Facade.PreformActionEventArg>(InitOrderinSystemPerform),
                                new Action<object, Facade.CompleteEventArg>(InitOrderinSystemComplete),
                                System.Threading.ThreadPriority.Normal);

            task.Run();
        }

        private void InitOrderinSystemPerform(object sender, Facade.PreformActionEventArg arg)
        {
            // Stock status is refreshed for the signed-in user before the ordering system is
            // initialised.
            OrderingSystem.Services.Helpers.OrderingSystemHelper.UpdateStockStatus(Data.Globals.User.UserId);
            // Initialisation is queued to the UI thread with BeginInvoke, which returns at once.
            // InitOrderinSystemComplete can therefore run before InitializeOrderingSystem has
            // finished.
            this.Dispatcher.BeginInvoke((Action)OBDAVIO.Functions.OrderFunctions.InitializeOrderingSystem);
        }

        /// <summary>
        /// Marks the session as endable, records version tracking, starts order-status checks for
        /// the user's account, and then tells other components that ordering is ready.
        /// </summary>
        private void InitOrderinSystemComplete(object sender, Facade.CompleteEventArg arg)
        {
            _canEndSession = true;
            VersionTraecker.AddVersionTrackerRecords();

            var client = OBDAVIO.Classes.Common.ServiceFactory.GetLicenseManager(Data.Globals.User.AccountNumber);
            client.StartOrderStatusCheck();

            Facade.MessengerWrapper.NotifyColleagues(Facade.MessageTokens.MSG_ORDERING_SYSTEM_READY);
        }

        /// <summary>
        /// Updater callback that may arrive on any thread, so the UI work is queued to the
        /// Dispatcher. Each target disables the section it updates and sets a status label.
        /// Software shows the progress bar with an empty label, and any target not listed returns
        /// before the progress bar is shown.
        /// </summary>
        private void OnUpdateStart(UpdateTarget target)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                string label = string.Empty;

                switch (target)
                {
                    case UpdateTarget.Product:
                        this.btnOrder.IsEnabled = false;
                        label = TeltaTec.Resources.Strings.TCS_MainWindow_UpdateProductsMsg;
                        break;
                    case UpdateTarget.Database:
                        // A database update also hides the main panel and shows a modal wait
                        // message; OnUpdateFinish closes the message and shows dp2 again.
                        this.btnOrder.IsEnabled = false;
                        this.dp2.Visibility = Visibility.Hidden;
                        Helper.ShowPleaseWait(this, TeltaTec.Resources.Strings.TCS_MainWindow_WaitForDbUpdateMsg);
                        label = TeltaTec.Resources.Strings.TCS_MainWindow_UpdateDbMsg;
                        break;
                    case UpdateTarget.Resource:
                        this.btnEducate.IsEnabled = false;
                        label = TeltaTec.Resources.Strings.TCS_MainWindow_UpdateResourceMsg;
                        break;
                    case UpdateTarget.Software:
                        break;
                    default:
                        // An unknown target, NoTarget included, leaves the status bar untouched.
                        return;
                }

                this.ShowProgressBar();
                statusbar.lblActionInfo.Content = label;
                statusbar.lblActionInfo.UpdateLayout();
            }), null);
        }

        /// <summary>
        /// Mirror of OnUpdateStart, also queued to the Dispatcher. A finished resource update
        /// rebuilds the resource list, the record count, the category list box and the thumbnail
        /// viewer before the progress bar is hidden. Targets not listed here change nothing.
        /// </summary>
        private void OnUpdateFinish(UpdateTarget target)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                switch (target)
                {
                    case UpdateTarget.Product:
                        this.btnOrder.IsEnabled = true;
                        this.HideProgressBar();
                        break;
                    case UpdateTarget.Database:
                        this.btnOrder.IsEnabled = true;
                        Helper.ClosePleaseWait();
                        this.dp2.Visibility = Visibility.Visible;
                        this.HideProgressBar();

                        break;
                    case UpdateTarget.Resource:
                        this.btnEducate.IsEnabled = true;

                        // These steps must follow the data refresh: the categories table is set
                        // first, and the list view and thumbnail viewer are then built from the
                        // updated ResourceTable.
                        myResourceCategoriesControl.SetResourcesDataTable();
                        SetResourceListView(LvResource, Data.DataCache.ResourceTable);

                        myResourceSearchControl.myResourcesSearchComboBox.recordCount =
                            Data.DataCache.ResourceTable.Rows.Count.ToString();

                        myResourceCategoriesControl.BindListBox();
                        myResourceCategoriesControl.SetThumbnailViewer();

                        this.HideProgressBar();
                        break;
                    case UpdateTarget.Software:
                        this.HideProgressBar();
                        break;
                    case UpdateTarget.NoTarget:
                        this.HideProgressBar();
                        break;
                }
            }), null);
        }

        /// <summary>
        /// Reacts only to states other than Ready. After a 10 ms pause on the calling thread, it
        /// queues an update that enables the New Scan button when a gait plate or an Architech
        /// device is available.
        /// </summary>
        private void OnScannerStateChangedMessageReceived(Model.ScannerState scannerState)
        {
            if (scannerState != Model.ScannerState.Ready)
            {
                System.Threading.Thread.Sleep(10);

                // The lambda is typed Func<bool> because the assignment expression yields the bool
                // it assigns.
                this.Dispatcher.BeginInvoke((Func<bool>)(() => ribbon.btnNewScan.IsEnabled = Model.AppSettings.IsGaitPlateAvailable || Model.AppSettings.IsArchitechAvailable), null);
            }
        }

        /// <summary>
        /// With PromptOnExit set, the exit dialog decides. Cancel stops the close and skips
        /// Dispose. Yes makes a database backup and shows its path. Any other result continues to
        /// Dispose.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (Model.AppSettings.PromptOnExit)
            {
                var exitMsgDialog = new OBDAVIO.Dialogs.Common.ExitMessageBox();
                exitMsgDialog.Owner = this;
                exitMsgDialog.ShowDialog();
                // The choice is read from a static field of the dialog class, not from
                // ShowDialog's return value.
                var res = OBDAVIO.Dialogs.Common.ExitMessageBox.exitdialogResult;
                if (res == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (res == MessageBoxResult.Yes)
                {
                    string sBackFn = this.AutoBackupDatabase();

                    var exitOKMsgDialog = new OBDAVIO.Dialogs.Common.ExitOkMessageBox();
                    exitOKMsgDialog.Owner = this;
                    exitOKMsgDialog.txtMessage.Text = string.Format("Auto Backup file is here.({0})", sBackFn);
                    exitOKMsgDialog.ShowDialog();
                }
            }

            Dispose();
        }
        /// <summary>
        /// Copies the application database into the backup folder under a name stamped to the
        /// second (yyyy_MM_dd_HH_mm_ss), creating the folder first. File.Copy does not overwrite,
        /// so a second backup within the same second throws. Any exception is logged, and the
        /// intended backup path is returned in every case.
        /// </summary>
        public string AutoBackupDatabase()
        {
            string exepath = "C:\\Users\\Public\\Documents\\TCS\\TCS.FDB";
            string backuppath = string.Format("C:\\Users\\Public\\Documents\\TCS\\Auto_Backup\\TCS_{0}.FDB", DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss"));
            string backupfolder = @"C:\Users\Public\Documents\TCS\Auto_Backup\";

            try
            {
                if (!Directory.Exists(backupfolder))
                {
                    Directory.CreateDirectory(backupfolder);
                }

                File.Copy(exepath, backuppath);
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogFatalError(ex);
            }
            return backuppath;
        }
        /// <summary>
        /// Two-step exit flag: when ApplicationMustExit is set, the remaining instances are closed;
        /// otherwise the flag is only set, so the next close runs CloseInstances.
        /// </summary>
        private void Window_Closed(object sender, System.EventArgs e)
        {
            if (Model.AppSettings.ApplicationMustExit)
            {
                Helper.CloseInstances();
            }
            else
            {
                Model.AppSettings.ApplicationMustExit = true;
            }
        }

        /// <summary>
        /// Collapses the navigation pane to its minimum width. The current width is saved only
        /// while it is wider than the minimum, so collapsing twice keeps the earlier saved width.
        /// The sidebar is shown and both search boxes are hidden.
        /// </summary>
        private void myMainGridToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            if (myMainGridFirstColumn.ActualWidth > myMainGridFirstColumn.MinWidth)
                _gridLength = myMainGridFirstColumn.Width;

            myMainGridFirstColumn.Width = new GridLength(myMainGridFirstColumn.MinWidth);
            mySidebarControl.Visibility = Visibility.Visible;
            myPatientSearchControl.myPatientSearch.Visibility = Visibility.Hidden;
            myResourceSearchControl.myResourceSearch.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Restores the saved width unless the splitter is being dragged, hides the sidebar and
        /// shows one search box. Resource search is shown when the ribbon's selected tab index is
        /// 2, patient search otherwise.
        /// </summary>
        private void myMainGridToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!myMainGridFirstColumnSplitter.IsDragging)
            {
                myMainGridFirstColumn.Width = _gridLength;
            }

            mySidebarControl.Visibility = Visibility.Hidden;

            if (ribbon.MyRibbon.SelectedTabIndex != 2)
            {
                myPatientSearchControl.myPatientSearch.Visibility = Visibility.Visible;
            }
            else
            {
                myResourceSearchControl.myResourceSearch.Visibility = Visibility.Visible;
            }
        }

        private void myNavigationPaneButton_Click(object sender, RoutedEventArgs e)
        {
            // Unchecking the toggle raises myMainGridToggleButton_Unchecked, which expands the
            // pane.
            myMainGridToggleButton.IsChecked = false;
        }

        /// <summary>
        /// Every left-button release anywhere in the layout root runs HideNavigationPane.
        /// </summary>
        private void LayoutRoot_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HideNavigationPane();
        }

        /// <summary>
        /// Switches only when the scan tab is not already selected, so a repeat click does not
        /// clear the open scan panels.
        /// </summary>
        public void btnScan_Click(object sender, RoutedEventArgs e)
        {
            if (!ribbon.tabScan.IsSelected)
            {
                ClickButton(btnScan, 0, true, true);
            }
        }

        /// <summary>
        /// Same guard for the order section, which is index 1 in SetRibbon.
        /// </summary>
        private void btnOrder_Click(object sender, RoutedEventArgs e)
        {
            if (!ribbon.tabOrder.IsSelected)
            {
                ClickButton(btnOrder, 1, true, true);
            }
        }
        /// <summary>
        /// Opens the link's absolute URI through the shell. Marking the event handled stops the
        /// hosting element from navigating to it as well.
        /// </summary>
        private void Link_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
        /// <summary>
        /// Returns true when the URL can be opened for reading and false on any exception. The
        /// request is synchronous, so the caller waits for it, and the stream is closed without
        /// being read.
        /// </summary>
        private bool CheckConnection(string URL)
        {
            try
            {
                using (var client = new System.Net.WebClient())
                using (var stream = client.OpenRead(URL))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reaches the native browser behind a WPF WebBrowser through the document's COM service
        /// provider and sets its Silent property. A null browser throws. When the document does not
        /// expose the provider, or the query returns nothing, the method does nothing.
        /// </summary>
        public void SetSilent(System.Windows.Controls.WebBrowser browser, bool silent)
        {
            if (browser == null)
                throw new ArgumentNullException("browser");

            // get an IWebBrowser2 from the document 
            IOleServiceProvider sp = browser.Document as IOleServiceProvider;
            if (sp != null)
            {
                // Service and interface identifiers passed to QueryService, which fills webBrowser
                // with the native browser object or leaves it null.
                Guid IID_IWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
                Guid IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E");

                // This local hides the webBrowser field, so the field is not changed here.
                object webBrowser;
                sp.QueryService(ref IID_IWebBrowserApp, ref IID_IWebBrowser2, out webBrowser);
                if (webBrowser != null)
                {
                    // PutDispProperty sets the property through late-bound IDispatch, so no
                    // interop type for the browser interface is needed.
                    webBrowser.GetType().InvokeMember("Silent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.PutDispProperty, null, webBrowser, new object[] { silent });
                }
            }
        }
        /// <summary>
        /// Empties the resources page by navigating to about:blank. It does nothing when no browser
        /// has been created yet.
        /// </summary>
        public void ResourceBlankClick()
        {
            if (webBrowser != null)
            {
                webBrowser.Navigate(new Uri("about:blank"));
            }
        }
        /// <summary>
        /// Switches to the resources section, index 2, with both panels cleared, and disposes any
        /// previous browser. It replaces the loading control in dp2 with either a new browser on
        /// the resources page or a red offline message, depending on CheckConnection.
        /// </summary>
        public void ResourceClick()
        {
            // The close, full-screen and pop-out resource buttons start disabled each time the
            // section opens.
            MyApp.AppMainWindow.ribbon.btnCloseResources.IsEnabled = false;
            MyApp.AppMainWindow.ribbon.btnFullScreenResources.IsEnabled = false;
            MyApp.AppMainWindow.ribbon.btnPopOutWindow.IsEnabled = false;

            this.ClickButton(btnEducate, 2, true, true);
            if (webBrowser != null)
            {
                webBrowser.Dispose();
                webBrowser = null;
            }

            dp2.Children.Clear();
            // The current time is appended as a query value, so each call requests a different
            // URL.
            var url = "https://resources.example/download/index.html?datetime=" + DateTime.Now.ToString("yyyyMMddHHmmssms");
            if (this.CheckConnection(url))
            {
                webBrowser = new System.Windows.Controls.WebBrowser();
                // Silent mode is applied from WebBrowser_Navigated, after a page has loaded and a
                // document exists for SetSilent to query.
                webBrowser.Navigated += new System.Windows.Navigation.NavigatedEventHandler(WebBrowser_Navigated);
                webBrowser.Navigate(new Uri(url));

                webBrowser.Margin = new System.Windows.Thickness(10, 10, 10, 10);

                dp2.Children.Add(webBrowser);

            }
            else
            {
                System.Windows.Controls.TextBlock textBlock = new System.Windows.Controls.TextBlock();
                textBlock.Margin = new System.Windows.Thickness(10, 10, 10, 10);
                textBlock.Foreground = new System.Windows.Media.SolidColorBrush(Colors.Red);
                textBlock.Text = "Please connect with internet to view resources";

                dp2.Children.Add(textBlock);
            }
        }
        /// <summary>
        /// Runs after each navigation. It stores the navigating browser in the field and sets it to
        /// silent, so the setting is applied again for every page.
        /// </summary>
        private void WebBrowser_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            webBrowser = sender as System.Windows.Controls.WebBrowser;
            SetSilent(webBrowser, true);
        }

        /// <summary>
        /// Offline variant of the resources section. It closes any playing media, shows the
        /// thumbnail viewer in dp2 and binds the category list when it has no source or no items.
        /// </summary>
        public void EducateClick()
        {
            ResourceFunctions.CloseMedia();

            MyApp.AppMainWindow.ribbon.btnCloseResources.IsEnabled = false;
            MyApp.AppMainWindow.ribbon.btnFullScreenResources.IsEnabled = false;
            MyApp.AppMainWindow.ribbon.btnPopOutWindow.IsEnabled = false;

            this.ClickButton(btnEducate, 2, true, true);

            dp2.Children.Clear();

            // Dp2Children is set even when the viewer is null; Clear(dp2) then finds nothing to
            // dispose.
            Dp2Children = ObjThumbnailViewerControl;
            if (ObjThumbnailViewerControl != null)
            {
                dp2.Children.Add(ObjThumbnailViewerControl);
            }

            if ((myResourceCategoriesControl.availableResources.ItemsSource == null) || myResourceCategoriesControl.availableResources.Items.Count == 0)
            {
                myResourceCategoriesControl.BindListBox();
            }
        }

        /// <summary>
        /// Shows a loading control first. ResourceClick is queued at Input priority, which is below
        /// Render, so the loading control is drawn before the connection check starts.
        /// </summary>
        public void btnEducate_Click(object sender, RoutedEventArgs e)
        {
            var loadingctrl = new LoadingControl();
            dp2.Children.Clear();
            dp2.Children.Add(loadingctrl);


            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(ResourceClick), System.Windows.Threading.DispatcherPriority.Input, null);
        }

        /// <summary>
        /// Opens the system section, index 3, with the account-editing buttons disabled.
        /// </summary>
        public void SystemClick()
        {
            ClickButton(btnSystem, 3, true, true);
            ribbon.btnEditAccount.IsEnabled = false;
            ribbon.btnChangePassword.IsEnabled = false;
            ribbon.btnChangeUserName.IsEnabled = false;
            ribbon.btnDeleteAccount.IsEnabled = false;
        }

        private void btnSystem_Click(object sender, RoutedEventArgs e)
        {
            if (!ribbon.tabSystem.IsSelected)
            {
                SystemClick();
            }
        }

        /// <summary>
        /// The second splitter always takes the same visibility as dp3, so it never shows without
        /// the compare panel.
        /// </summary>
        private void dp3_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            myMainGridSecondColumnSplitter.Visibility = dp3.Visibility;
        }

        /// <summary>
        /// Each sidebar button recolours its own label text block, found by name, whenever its
        /// enabled state changes.
        /// </summary>
        private void btnEducate_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EnabledChanged(btnEducate, "tbEducate");
        }

        private void btnOrder_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EnabledChanged(btnOrder, "tbOrder");
        }

        private void btnSystem_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EnabledChanged(btnSystem, "tbSystem");
        }

        private void btnScan_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EnabledChanged(btnScan, "tbScan");
        }

        /// <summary>
        /// F9 closes the first open window named SystemLogWindow, if there is one, and then always
        /// opens a new SystemLogViewDialog.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if ((e.IsDown) && (e.Key == System.Windows.Input.Key.F9))
            {
                System.Windows.Window aChildWindow;
                foreach (System.Windows.Window aWindow in System.Windows.Application.Current.Windows)
                {
                    if (aWindow.Name == "SystemLogWindow")
                    {
                        aWindow.Close();
                        break;
                    }
                }
                aChildWindow = new SystemLogViewDialog();
                aChildWindow.Show();
            }
        }

        /// <summary>
        /// Releases the window's resources; Window_Closing calls it on close. The expander
        /// controls, the thumbnail viewer and the status bar are disposed and set to null, the
        /// resource list is emptied, the panels and scan data are cleared, the delegates are
        /// dropped and the temp files are deleted again.
        /// </summary>
        public void Dispose()
        {
            if (myPatientsScanListExpanderControl != null)
            {
                myPatientsScanListExpanderControl.Dispose();
                myPatientsScanListExpanderControl = null;
            }

            if (myPatientsOrderListExpanderControl != null)
            {
                myPatientsOrderListExpanderControl.Dispose();
                myPatientsOrderListExpanderControl = null;
            }

            if (myUsersListExpanderControl != null)
            {
                myUsersListExpanderControl.Dispose();
                myUsersListExpanderControl = null;
            }

            if (LvResource != null)
            {
                LvResource.Clear();
                LvResource = null;
            }

            if (ObjThumbnailViewerControl != null)
            {
                ObjThumbnailViewerControl.Dispose();
                ObjThumbnailViewerControl = null;
            }

            if (statusbar != null)
            {
                statusbar.Dispose();
                statusbar = null;
            }

            // Runs after the status bar is disposed, so nothing in the clearing path may touch the
            // status bar.
            Clear();

            _updatePbDelegate = null;
            _updateLblDelegate = null;
            _mbEventHandler = null;
            Dp2Children = null;
            Dp3Children = null;

            Facade.Helper.DeleteFiles(TCSAppBase.AppBaseSettings.AppLocalTempPath, true,
            "*.pdf|*.wmv|*.avi|*.mpg|*.mpeg|*.png|*.jpg|*.bmp|*.jpeg|*.tif|*.mp3|*.mp4|*.mkv|*.dat|*.doc|*.wma|*.stt");
        }

        /// <summary>
        /// Chooses the tracked child by panel name, ignoring case and surrounding spaces; for
        /// example "DP3 " becomes "dp3". Only a child that implements IDisposable is disposed, and
        /// only then is the panel emptied. For dp3 the compare data of the current scan is also
        /// disposed. A panel with any other name, or with a child that is not disposable, is left
        /// as it is.
        /// </summary>
        public void Clear(System.Windows.Controls.DockPanel dp)
        {
            UIElement Child = null;

            if (dp.Name.ToLower().Trim() == "dp2")
            {
                Child = Dp2Children;
            }
            else if (dp.Name.ToLower().Trim() == "dp3")
            {
                Child = Dp3Children;
            }

            if (Child is IDisposable)
            {
                (Child as IDisposable).Dispose();
                // This clears only the local variable, not Dp2Children or Dp3Children.
                Child = null;

                if (dp.Name.ToLower().Trim() == "dp3")
                {

                    if (Data.ScanData.Current != null)
                    {
                        Data.ScanData.Current.DisposeCompareData();
                    }
                }

                dp.Children.Clear();
            }
        }

        /// <summary>
        /// Clears both panels, then disposes the current scan's compare data and the scan itself,
        /// and drops the global flatbed and gait scan references.
        /// </summary>
        public void Clear()
        {
            Clear(dp2);
            Clear(dp3);

            if (Data.ScanData.Current != null)
            {
                Data.ScanData.Current.DisposeCompareData();
                Data.ScanData.Current.Dispose();
            }

            Data.Globals.Flatbed = null;
            Data.Globals.GaitScan = null;
        }

        /// <summary>
        /// Resets the scan area to its empty state: compare panel hidden, scan ribbon buttons
        /// disabled, scan groups and tab collapsed, info text and static or postural flags reset,
        /// and the drag hint image shown. SetDragImage later replaces the transparent dp2
        /// background set here.
        /// </summary>
        public void CloseScans()
        {
            Clear();

            dp3.Visibility = Visibility.Hidden;
            myMainGridSecondColumnSplitter.Visibility = Visibility.Hidden;
            dp2.Background = Brushes.Transparent;

            FlatbedFunctions.HideTopbar();

            ribbon.btnCloseScan.IsEnabled = false;
            ribbon.btnDeleteScan.IsEnabled = false;
            ribbon.btnDynamic.IsEnabled = false;
            ribbon.btnStatic.IsEnabled = false;

            FlatbedFunctions.SetGroupVisibility(Visibility.Collapsed);
            GaitScanFunctions.SetGroupVisibility(Visibility.Collapsed);
            GaitScanFunctions.SetTabVisibility(Visibility.Collapsed);
            SetDragImage();
            myTopbarInfoControl2.tbInfo.Text = "";
            Model.AppSettings.OnlyStatic = false;
            Model.AppSettings.OnlyPostural = false;
            // A full collection is forced after the scan data has been released.
            System.GC.Collect();
        }

        /// <summary>
        /// Disconnects the plate when one is connected. base.OnClosing then raises the Closing
        /// event, so this runs before Window_Closing.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (Model.AppSettings.IsConnected) Data.PlateHandler.Disconnect();
            base.OnClosing(e);
        }

        /// <summary>
        /// Refuses the drop while the current drop action is CompareScan and offers Move otherwise.
        /// Marking the event handled keeps that effect from being replaced.
        /// </summary>
        private void Dp2_OnDragOver(object sender, System.Windows.DragEventArgs e)
        {
            e.Effects = OBDAVIO.Functions.CommonScanFunctions.currentDropAction == OBDAVIO.Functions.DropAction.CompareScan ? DragDropEffects.None : DragDropEffects.Move;
            e.Handled = true;
        }

        /// <summary>
        /// Opens the scan selected in the patient scan tree in the given panel and returns its type
        /// through typeId, which stays 0 whenever nothing is opened. With no scan selected but an
        /// order selected, it starts a new order instead. Types 1 and 2 go to the gait scan view
        /// and type 3 to the flatbed view; other types only make dp3 visible.
        /// </summary>
        private void DoDrop(System.Windows.Controls.DockPanel dp, out int typeId)
        {
            typeId = 0;

            if (myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem == null)
            {
                if (myPatientsOrderListExpanderControl.myPatientTreeView.SelectedItem != null)
                {
                    OrderFunctions.New(2);
                }
                return;
            }

            else if (myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem.GetType() != typeof(TreeViewScanData))
            {
                return;
            }

            // A plain Image as dp2's first child is removed before the scan is shown.
            if (dp2.Children.Count > 0)
            {
                if (dp2.Children[0].GetType() == typeof(System.Windows.Controls.Image))
                {
                    dp2.Children.Clear();
                }
            }

            TreeViewScanData TreeViewScan = null;

            if (myPatientsScanListExpanderControl.Visibility == Visibility.Visible)
            {
                if (myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem == null)
                {
                    return;
                }
                else
                {
                    TreeViewScan = (TreeViewScanData)myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem;
                }
            }
            else
            {
                return;
            }

            // The scan is loaded by its id; if loading fails, the method returns before any UI
            // state changes.
            var aScan = new Facade.Scan { ScanId = TreeViewScan.ScanId };

            if (!aScan.Load())
            {
                return;
            }

            // Only a drop on dp2 records the original scan id; a drop on dp3 keeps the one already
            // set.
            if (dp.Name == "dp2")
            {
                Data.Globals.OriginalScanId = aScan.ScanId;
            }
            ribbon.btnCloseScan.IsEnabled = true;

            dp3.Visibility = Visibility.Visible;
            typeId = aScan.TypeId;

            switch (aScan.TypeId)
            {
                case 1:
                case 2:
                    GaitScanFunctions.DoDrop(dp);
                    break;
                case 3:
                    // The flatbed functions need the target panel before DoDrop runs.
                    FlatbedFunctions.currentDockPanel = dp;
                    FlatbedFunctions.DoDrop(dp);
                    break;
            }
        }
        private void dp2_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // The scan type is not used after a drop on dp2.
            int typeId = 0;
            DoDrop(dp2, out typeId);
        }

        private void dp3_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Disposes what dp3 currently tracks before the new scan is dropped on it.
            Clear(dp3);
            int typeId = 0;
            DoDrop(dp3, out typeId);
        }

        /// <summary>
        /// Changes visibility only when the bar is not yet visible; the separator and the label are
        /// shown together with it.
        /// </summary>
        private void ShowProgressBar()
        {
            if (statusbar.mainProressBar.Visibility != Visibility.Visible)
            {
                statusbar.mainProressBar.Visibility = Visibility.Visible;
                statusbar.actionSeperator.Visibility = Visibility.Visible;
                statusbar.lblActionInfo.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Collapses the bar, the separator and the label, empties the label and sets the value
        /// back to 0.
        /// </summary>
        private void HideProgressBar()
        {
            statusbar.mainProressBar.Visibility = Visibility.Collapsed;
            statusbar.actionSeperator.Visibility = Visibility.Collapsed;
            statusbar.lblActionInfo.Visibility = Visibility.Collapsed;
            statusbar.lblActionInfo.Content = string.Empty;

            this.SetProgressBarValue(0);
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the caller waits until the UI thread has set the
        /// value at Background priority. The delegate must be bound before the first call.
        /// </summary>
        public void SetProgressBarValue(double value)
        {
            this.Dispatcher.Invoke(_updatePbDelegate, System.Windows.Threading.DispatcherPriority.Background, System.Windows.Controls.Primitives.RangeBase.ValueProperty, value);
        }

        /// <summary>
        /// Sets the status label's Content the same way, through the bound label delegate.
        /// </summary>
        public void SetLabelValue(string text)
        {
            this.Dispatcher.Invoke(_updateLblDelegate, System.Windows.Threading.DispatcherPriority.Background, System.Windows.Controls.ContentControl.ContentProperty, text);
        }

        private void HideNavigationPane()
        {
            // Resets the navigation button to the shared light grey brush from the application
            // resources.
            myNavigationPaneButton.SetValue(System.Windows.Controls.Control.BackgroundProperty, System.Windows.Application.Current.Resources["MyLightGreyBrush"]);
            LayoutRoot.PreviewMouseLeftButtonUp -= _mbEventHandler;
        }

        /// <summary>
        /// Marks the active section: all four sidebar buttons get the sidebar brush and no border,
        /// then the given button gets the orange gradient and the thin border. FindResource throws
        /// when a key is missing.
        /// </summary>
        public void ChangeBackground(System.Windows.Controls.Button btn)
        {
            var myOrangeGradientBrush = (System.Windows.Media.LinearGradientBrush)this.FindResource("MySelectedButtonOrangeGradientBrush");
            var mySidebarBrush = (System.Windows.Media.SolidColorBrush)this.FindResource("MySidebarBrush");
            var myNoThickness = (System.Windows.Thickness)this.FindResource("MyNoThickness");
            var myThinThickness = (System.Windows.Thickness)this.FindResource("MyThinThickness");

            btnOrder.Background = mySidebarBrush;
            btnScan.Background = mySidebarBrush;
            btnEducate.Background = mySidebarBrush;
            btnSystem.Background = mySidebarBrush;

            btn.Background = myOrangeGradientBrush;

            btnOrder.BorderThickness = myNoThickness;
            btnScan.BorderThickness = myNoThickness;
            btnEducate.BorderThickness = myNoThickness;
            btnSystem.BorderThickness = myNoThickness;

            btn.BorderThickness = myThinThickness;
        }

        /// <summary>
        /// Exactly one of the four expander lists stays visible: the one passed in.
        /// </summary>
        private void SetExpanderListVisibility(System.Windows.Controls.UserControl ctrl)
        {
            myPatientsScanListExpanderControl.Visibility = Visibility.Hidden;
            myResourceCategoriesControl.Visibility = Visibility.Hidden;
            myPatientsOrderListExpanderControl.Visibility = Visibility.Hidden;
            myUsersListExpanderControl.Visibility = Visibility.Hidden;

            ctrl.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Collapses both search controls and then shows the one passed in. Passing null or
        /// myResourceSearchControl leaves both collapsed.
        /// </summary>
        private void SetSearchControlsVisibility(System.Windows.Controls.UserControl ctrl)
        {
            myPatientSearchControl.Visibility = Visibility.Collapsed;
            myResourceSearchControl.Visibility = Visibility.Collapsed;

            if (ctrl != null && ctrl != myResourceSearchControl) { ctrl.Visibility = Visibility.Visible; }
        }

        /// <summary>
        /// Deselects and collapses every ribbon tab, then shows one tab and selects either it or
        /// selectedTab.
        /// </summary>
        private void SetRibbonTabsVisibility(Fluent.RibbonTabItem tab, Fluent.RibbonTabItem selectedTab = null)
        {
            // IstabNotSelected is true only while the tabs are being reset, so selection handlers
            // can tell these changes apart from user clicks.
            Model.AppSettings.IstabNotSelected = true;

            ribbon.tabScan.IsSelected = false;
            ribbon.tabOrder.IsSelected = false;
            ribbon.tabResources.IsSelected = false;
            ribbon.tabSystem.IsSelected = false;
            ribbon.tabCompare.IsSelected = false;
            ribbon.btnRealTime.IsChecked = false;

            ribbon.tabScan.Visibility = Visibility.Collapsed;
            ribbon.tabOrder.Visibility = Visibility.Collapsed;
            ribbon.tabResources.Visibility = Visibility.Collapsed;
            ribbon.tabSystem.Visibility = Visibility.Collapsed;
            ribbon.tabReport.Visibility = Visibility.Collapsed;
            ribbon.tabCompare.Visibility = Visibility.Collapsed;

            Model.AppSettings.IstabNotSelected = false;

            tab.Visibility = Visibility.Visible;

            if (selectedTab == null)
            {
                tab.IsSelected = true;
            }
            else
            {
                selectedTab.IsSelected = true;
            }

            // dp1 keeps at most its first child; a second one is removed.
            if (dp1.Children.Count > 1)
            {
                dp1.Children.RemoveAt(1);
            }

            // The review tab follows the order tab. For example, with tab set to tabOrder both are
            // visible; with any other tab both stay collapsed.
            ribbon.tabReview.Visibility = ribbon.tabOrder.Visibility;
            // Frame slider and frame progress are both set back to 0.
            ribbon.progressbarFrame.Value = ribbon.sliderFrame.Value = 0;

            ribbon.rgbGaitScan_ChartOptions.IsEnabled = true;
        }

        /// <summary>
        /// Shows again whatever scan is held in the globals. For a flatbed scan, the first checked
        /// display button picks the view: actual 2D, coloured 2D map or coloured 3D map; with none
        /// checked nothing is drawn. A gait scan is shown only when a scan action mode is active,
        /// and with neither scan loaded the drag image appears.
        /// </summary>
        public void LoadScanTab()
        {
            CommonScanFunctions.currentDropAction = DropAction.OpenScan;

            if (Data.Globals.Flatbed != null)
            {
                OBDAVIO.Functions.FlatbedFunctions.dockPanel = dp2;
                OBDAVIO.Functions.FlatbedFunctions.SetTopBar(Data.Globals.Flatbed);

                if (ribbon.btnActualScan.IsChecked.Value)
                {
                    FlatbedFunctions._2DModel(_2DDisplayOption._2DActual, dp2, CommonScanFunctions.currentDropAction);
                }
                else if (ribbon.btn2DMapColor.IsChecked.Value)
                {
                    FlatbedFunctions._2DModel(_2DDisplayOption._2DColoredMap, dp2, CommonScanFunctions.currentDropAction);
                }
                else if (ribbon.btn3DMapColor.IsChecked.Value)
                {
                    FlatbedFunctions._3DModel(_3DDisplayOption._3DColoredMap, dp2, CommonScanFunctions.currentDropAction);
                }
            }

            if (Data.Globals.GaitScan != null)
            {
                GaitScanFunctions.SetCheckDynamic(ribbon.btnMaxOfMax);
                GaitScanFunctions.SetTopBar(Data.Globals.GaitScan);

                if (GaitScanFunctions.currentScanActionMode != ScanActionMode.None)
                {
                    if (ribbon.btnDynamic.IsChecked.Value)
                    {
                        GaitScanFunctions.SetTabVisibility(Visibility.Visible);
                        // Dynamic display takes its left and right data from the current ScanData.
                        GaitScanFunctions.ShowDynamic(Data.Globals.GaitScan, dp2, Data.ScanData.Current.LeftGaitScanData, Data.ScanData.Current.RightGaitScanData);
                    }
                    else if (ribbon.btnStatic.IsChecked.Value)
                    {
                        GaitScanFunctions.ShowStatic(dp2);
                    }
                    else if (ribbon.btnPostural.IsChecked.Value)
                    {
                        GaitScanFunctions.DisplayPosturalScan();
                    }
                }
            }

            if ((Data.Globals.GaitScan == null) && (Data.Globals.Flatbed == null))
            {
                SetDragImage();
            }

            myNavigationPaneButton.Content = TeltaTec.Resources.Strings.TCS_MainWindow_NavigationPaneButtonContentForScans;
        }

        /// <summary>
        /// Maps the section index to its lists and ribbon: 0 scan, 1 order, 2 resources, 3 system;
        /// any other index only cleans up the work area. Cases 0, 2 and 3 reset the tabs only when
        /// their tab is not already selected. Case 1 always resets them and is the only case that
        /// uses selectedTab.
        /// </summary>
        public void SetRibbon(int index, Fluent.RibbonTabItem selectedTab = null)
        {
            switch (index)
            {
                case 0:
                    SetExpanderListVisibility(myPatientsScanListExpanderControl);
                    SetSearchControlsVisibility(myPatientSearchControl);

                    if (!ribbon.tabScan.IsSelected) { SetRibbonTabsVisibility(ribbon.tabScan); }

                    break;
                case 1:
                    SetExpanderListVisibility(myPatientsOrderListExpanderControl);
                    SetSearchControlsVisibility(myPatientSearchControl);
                    SetRibbonTabsVisibility(ribbon.tabOrder, selectedTab);
                    MakeupChangeArea();
                    GaitScanFunctions.SetTabVisibility(Visibility.Collapsed);
                    myNavigationPaneButton.Content = TeltaTec.Resources.Strings.TCS_MainWindow_NavigationPaneButtonContentForOrders;
                    break;
                case 2:
                    SetExpanderListVisibility(myResourceCategoriesControl);
                    SetSearchControlsVisibility(myResourceSearchControl);
                    if (!ribbon.tabResources.IsSelected) { SetRibbonTabsVisibility(ribbon.tabResources); }

                    myResourceSearchControl.SetFocus();

                    MakeupChangeArea();
                    GaitScanFunctions.SetTabVisibility(Visibility.Collapsed);
                    myNavigationPaneButton.Content = TeltaTec.Resources.Strings.TCS_MainWindow_NavigationPaneButtonContentForResources;
                    break;
                case 3:
                    SetExpanderListVisibility(myUsersListExpanderControl);
                    SetSearchControlsVisibility(null);
                    if (!ribbon.tabSystem.IsSelected) { SetRibbonTabsVisibility(ribbon.tabSystem); }

                    MakeupChangeArea();
                    GaitScanFunctions.SetTabVisibility(Visibility.Collapsed);
                    dp2.Children.Clear();
                    myNavigationPaneButton.Content = TeltaTec.Resources.Strings.TCS_MainWindow_NavigationPaneButtonContentForSystem;
                    SetSystemImage();
                    break;
                default:
                    MakeupChangeArea();
                    GaitScanFunctions.SetTabVisibility(Visibility.Collapsed);
                    break;
            }
        }
        /// <summary>
        /// Hides the flatbed top bar and, depending on the exact type of dp2's first child, sets
        /// either the global gait scan or the global flatbed to null.
        /// </summary>
        private void MakeupChangeArea()
        {
            FlatbedFunctions.HideTopbar();

            if (dp2.Children.Count > 0)
            {
                if (dp2.Children[0].GetType() == typeof(CommonDisplayControl))
                {
                    Data.Globals.GaitScan = null;
                }
                else if (dp2.Children[0].GetType() == typeof(DynamicScanControl))
                {
                    Data.Globals.Flatbed = null;
                }
            }
        }
        /// <summary>
        /// Opens a section: clears the chosen panels, applies the section's ribbon and list layout,
        /// and highlights the button. Media players and PDF viewers in dp2 are disposed before the
        /// panel is emptied, because Children.Clear alone only detaches them.
        /// </summary>
        public void ClickButton(Button btn, int index, bool bClearDp2, bool bClearDp3, Fluent.RibbonTabItem selectedTab = null)
        {
            if (bClearDp2)
            {
                if (dp2.Children.Count > 0)
                {
                    // Exact type comparisons are used, so a subclass of these controls is not
                    // disposed here.
                    if (dp2.Children[0].GetType() == typeof(MediaPlayerControl))
                    {
                        var player = (MediaPlayerControl)dp2.Children[0];
                        player.Dispose();
                    }
                    else if (dp2.Children[0].GetType() == typeof(System.Windows.Forms.Integration.WindowsFormsHost))
                    {
                        var host = (System.Windows.Forms.Integration.WindowsFormsHost)dp2.Children[0];
                        if (host.Child.GetType() == typeof(PDFViewerControl))
                        {
                            var pdfviewer = (PDFViewerControl)host.Child;
                            pdfviewer.DisposeIt();
                            host.Dispose();
                            host = null;
                        }
                    }
                }
                dp2.Children.Clear();

                // With the pane expanded, the columns are reset to 1.5 : 8.5 : 0 star, which gives
                // 15% and 85% of the width and hides the third column.
                if (!myMainGridToggleButton.IsChecked.Value)
                {
                    SetGridSizes(1.5, 8.5, 0);
                }
            }

            if (bClearDp3)
            {
                dp3.Children.Clear();
            }

            SetRibbon(index, selectedTab);
            ChangeBackground(btn);
        }

        /// <summary>
        /// Star widths are relative. For example, 1, 3 and 0 give the first column a quarter, the
        /// second three quarters and the third nothing.
        /// </summary>
        public void SetGridSizes(double first, double second, double third)
        {
            myMainGridFirstColumn.Width = new GridLength(first, GridUnitType.Star);
            myMainGridSecondColumn.Width = new GridLength(second, GridUnitType.Star);
            myMainGridThirdColumn.Width = new GridLength(third, GridUnitType.Star);
        }

        /// <summary>
        /// Builds an HTML mail body from localized text, with &lt;br /&gt; line breaks, inserting
        /// the name, the user name and the password in that order. The values are appended exactly
        /// as given.
        /// </summary>
        public static string UserNamePasswordRecovery(string name, string username, string password)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append(TeltaTec.Resources.Strings.TCS_MainWindow_RecoveryEmailLine1);
            sb.Append(name);
            sb.Append(",<br /><br />" + TeltaTec.Resources.Strings.TCS_MainWindow_RecoveryEmailLine2_1 + "<br />" + TeltaTec.Resources.Strings.TCS_MainWindow_RecoveryEmailLine2_2 + "<br /><br />" + TeltaTec.Resources.Strings.TCS_MainWindow_RecoveryEmailLine2_3);
            sb.Append(username);
            sb.Append("<br />" + TeltaTec.Resources.Strings.TCS_MainWindow_RecoveryEmailLine3);
            sb.Append(password);
            sb.Append("<br /><br />" + TeltaTec.Resources.Strings.TCS_MainWindow_RecoveryEmailLine4_1 + "<br /><br /><br />" + TeltaTec.Resources.Strings.TCS_MainWindow_RecoveryEmailLine4_2 + "<br /><br />" + TeltaTec.Resources.Strings.TCS_MainWindow_RecoveryEmailLine4_3);
            return sb.ToString();
        }

        /// <summary>
        /// Puts the drag hint into dp2: the top row is hidden, and a uniform Viewbox capped at 777
        /// by 412 shows an image chosen by the user's access rights. With neither right, the image
        /// has no source and the area stays empty. The Viewbox becomes Dp2Children.
        /// </summary>
        public void SetDragImage()
        {
            topdp2.Visibility = Visibility.Hidden;
            myDocPanel2FirstRow.Height = new GridLength(0);

            var viewBox = new Viewbox();
            viewBox.Stretch = Stretch.Uniform;
            viewBox.MaxWidth = 777;
            viewBox.MaxHeight = 412;
            var image = new Image
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };

            if (Model.AppSettings.UserHasArchitectAccess && Model.AppSettings.UserHasGaitScanAccess)
            {
                image.Source = Facade.Helper.CreateImage(TeltaTec.Resources.Strings.TCS_MainWindow_Viewbox_both2);
            }
            else if (Model.AppSettings.UserHasArchitectAccess && !Model.AppSettings.UserHasGaitScanAccess)
            {
                image.Source = Facade.Helper.CreateImage(TeltaTec.Resources.Strings.TCS_MainWindow_Viewbox_architec);
            }
            else if (!Model.AppSettings.UserHasArchitectAccess && Model.AppSettings.UserHasGaitScanAccess)
            {
                // The gait-scan-only image is looked up by key through the localization extension,
                // unlike the other two branches.
                image.Source = Facade.Helper.CreateImage(WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>("TCS_MainWindow_Viewbox_gaitscan"));
            }

            viewBox.Child = image;
            viewBox.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            viewBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            dp2.Children.Clear();
            dp2.Background = new SolidColorBrush(Helper.GetTCSStandardBackgroundColor());
            Dp2Children = viewBox;
            dp2.Children.Add(viewBox);
        }

        /// <summary>
        /// Same layout as SetDragImage, but with a single fixed image for the system section.
        /// </summary>
        public void SetSystemImage()
        {
            topdp2.Visibility = Visibility.Hidden;
            myDocPanel2FirstRow.Height = new GridLength(0);

            var viewBox = new Viewbox() { Stretch = Stretch.Uniform, MaxWidth = 777, MaxHeight = 412 };
            var image = new Image
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Source = Facade.Helper.CreateImage(TeltaTec.Resources.Strings.TCS_MainWindow_Viewbox_backup),
            };

            viewBox.Child = image;
            viewBox.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            viewBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            dp2.Children.Clear();
            dp2.Background = new SolidColorBrush(Helper.GetTCSStandardBackgroundColor());
            Dp2Children = viewBox;
            dp2.Children.Add(viewBox);
        }

        /// <summary>
        /// Rebuilds lv from the table; a null table leaves the list empty. Thumbnails are copied
        /// only when the column holds a value other than DBNull. Text columns are trimmed, and Type
        /// is also uppercased. A missing column makes the row indexer throw.
        /// </summary>
        public void SetResourceListView(ObservableCollectionEx<ListViewResourceData> lv, DataTable dt)
        {
            byte[] Thumb1 = null;
            byte[] Thumb2 = null;

            lv.Clear();

            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    Thumb1 = null;
                    Thumb2 = null;

                    if ((dr["Thumbnail"] != System.DBNull.Value) && (dr["Thumbnail"] != null))
                    {
                        Thumb1 = (byte[])dr["Thumbnail"];
                    }

                    if ((dr["ThumbnailRollOver"] != System.DBNull.Value) && (dr["ThumbnailRollOver"] != null))
                    {
                        Thumb2 = (byte[])dr["ThumbnailRollOver"];
                    }

                    lv.Add(new ListViewResourceData(
                        dr["ResourceId"].ToString().Trim(), dr["ResourceName"].ToString().Trim(),
                        dr["ResourceCategory"].ToString().Trim(), dr["Scanner"].ToString().Trim(),
                        dr["Type"].ToString().ToUpper().Trim(), dr["Name"].ToString().Trim(),
                        null, Thumb1, Thumb2));
                }
            }
        }

        /// <summary>
        /// Finds the named TextBlock inside the button. Enabled sets the blue theme brush, and
        /// disabled sets an opaque grey of 192 on each channel. Without a match nothing changes.
        /// </summary>
        private void EnabledChanged(System.Windows.Controls.Button btn, string childName)
        {
            System.Windows.Controls.TextBlock tb = Helper.FindChild<System.Windows.Controls.TextBlock>(btn, childName);

            if (tb != null)
            {
                if (btn.IsEnabled)
                {
                    tb.Foreground = (SolidColorBrush)this.FindResource("MyBlueSolidBrush2");
                }
                else
                {
                    var sb = new SolidColorBrush(Color.FromArgb(255, 192, 192, 192));
                    tb.Foreground = sb;
                }
            }
        }
        private void imgOrder_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Gives the status bar's left panel the width that the right panel leaves. For example, a
        /// 1200 window with a 300 right panel gives 900. When the right panel is as wide as the
        /// window or wider, the left width is left unchanged.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double statusbarwidth = this.ActualWidth;
            double rightpanel = statusbar.rightPanel.ActualWidth;

            if (statusbarwidth - rightpanel > 0)
                statusbar.leftPanel.Width = statusbarwidth - rightpanel;
        }
    }
}
