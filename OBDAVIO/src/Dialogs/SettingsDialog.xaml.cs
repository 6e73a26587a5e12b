/*
 * Edits application preferences in a window and writes them back to AppSettings, the registry and
 * the main window. Window_Loaded copies stored values into the controls and registers a background
 * task that looks for SQL Server hosts. The radio-button handlers record choices in private
 * fields, and btnOK_Click saves all of them through SaveSettings. A change of database server can
 * trigger a connection check or an application restart. The host search fills the shared
 * TcsDbInstanceInfoList.TcsClientDbList off the dialog's own flow; _enumeratingSQLServers guards
 * it until worker_RunWorkerCompleted binds the list to the combo box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using welvario.logger;
using welvario.system;
using Model;
using OBDAVIO.Classes.Common;
using OBDAVIO.Functions;
using TCSAppBase;
using TeltaTec.Resources;
using static Data.Globals;
using Settings = OBDAVIO.Properties.Settings;

namespace OBDAVIO.Dialogs
{
    public partial class SettingsDialog
    {
        # region private class variables

        /// <summary>
        /// Read by the Cancel button: when true, cancelling the dialog also calls
        /// Helper.CloseInstances.
        /// </summary>
        public bool DBNotFound;
        /// <summary>
        /// The next four fields hold the pending radio-button choices; SaveSettings copies them
        /// into AppSettings only when OK is pressed.
        /// </summary>
        private ShoeSizeUnit _currentShoeSizeUnit;
        private PatientInfoOption _currentPatientInfoOption;
        private PatientSortMode _currentPatientSortMode;
        /// <summary>
        /// Unlike the three fields above it, this one is not copied from AppSettings in
        /// Window_Loaded; only the Architect view Checked handlers assign it.
        /// </summary>
        private ArchitechDefaultView _currentArchitechDefaultView;
        /// <summary>
        /// Tab index applied in Window_Loaded, so a caller must set it before the window loads.
        /// </summary>
        public int SelectedTab=0;
        
        #endregion

        #region Constructor

        public SettingsDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region Load and Close methods

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Registers the host search with its work and completion callbacks;
            // StartEnumerateSQLServers later runs it and Dispose removes it, so the registration
            // lives only as long as the window.
            Facade.AppContext.TaskPerfomer.AddTask(Facade.BackgroundTaskType.EnumerateSQLServers, worker_DoWork, worker_RunWorkerCompleted);

            try
            {
                // Any length mode other than Cm selects the inch button; weight below follows the
                // same two-way rule with Kg.
                if (AppSettings.CurrentLengthUnitMode == LengthUnit.Cm)
                {
                    rbUintCM.IsChecked = true;
                }
                else
                {
                    rbUintInch.IsChecked = true;
                }

                if (AppSettings.CurrentWeightUnitMode == WeightUnit.Kg)
                {
                    rbUintKg.IsChecked = true;
                }
                else
                {
                    rbUintLbs.IsChecked = true;
                }
                cbAutoSave.IsChecked = AppSettings.ScanAutoSave;
                cbStatic.IsChecked = AppSettings.DoStatic;
                cbPostural.IsChecked = AppSettings.DoPostural;
                cbVoice.IsChecked = AppSettings.HasVoice;
                slider.Value = AppSettings.RTSpeed;
                cbShowNavigationPane.IsChecked = AppSettings.ShowNavigationPane;
                cbPromptOnExit.IsChecked = AppSettings.PromptOnExit;

                if (AppSettings.CurrentPatientSortMode == PatientSortMode.CreatedDate)
                {
                    rbSortDate.IsChecked = true;
                }
                else if (AppSettings.CurrentPatientSortMode == PatientSortMode.LastName)
                {
                    rbSortLN.IsChecked = true;
                }
                else if (AppSettings.CurrentPatientSortMode == PatientSortMode.FirstName)
                {
                    rbSortFN.IsChecked = true;
                }

                if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.US)
                {
                    rbUSCAN.IsChecked = true;
                }
                else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.UK)
                {
                    rbUK.IsChecked = true;
                }
                else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.Euro)
                {
                    rbEUR.IsChecked = true;
                }
                else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.Aus)
                {
                    rbAUS.IsChecked = true;
                }

                if (AppSettings.CurrentPatientInfoOption == PatientInfoOption.FirstNameLastName)
                {
                    rbFirstNameLastName.IsChecked = true;
                }
                else if (AppSettings.CurrentPatientInfoOption == PatientInfoOption.LastNameDot)
                {
                    rbLastNameDots.IsChecked = true;
                }
                else if (AppSettings.CurrentPatientInfoOption == PatientInfoOption.LastNameFistName)
                {
                    rbLastNameFirstName.IsChecked = true;
                }
                else if (AppSettings.CurrentPatientInfoOption == PatientInfoOption.LastNameInitials)
                {
                    rbLastNameInitials.IsChecked = true;
                }

                if (AppSettings.CurrentArchitechDefaultView == ArchitechDefaultView.Actual)
                {
                    rbActual.IsChecked = true;
                }
                else if (AppSettings.CurrentArchitechDefaultView == ArchitechDefaultView._2DTopgraphical)
                {
                    rb2DTopographical.IsChecked = true;
                }
                else if (AppSettings.CurrentArchitechDefaultView == ArchitechDefaultView._3DTopgraphical)
                {
                    rb3DTopographical.IsChecked = true;
                }

                // Feature access only decides visibility; hidden controls are still read and saved
                // by SaveSettings.
                if (AppSettings.UserHasArchitectAccess)
                {
                    grpScanView.Visibility = Visibility.Visible;
                }
                else
                {
                    grpScanView.Visibility = Visibility.Collapsed;
                }

                if (AppSettings.UserHasGaitScanAccess)
                {
                    grpPlayback.Visibility = Visibility.Visible;
                    cbStatic.Visibility = Visibility.Visible;
                    cbPostural.Visibility = Visibility.Visible;
                }
                else
                {
                    grpPlayback.Visibility = Visibility.Collapsed;
                    cbStatic.Visibility = Visibility.Collapsed;
                    cbPostural.Visibility = Visibility.Collapsed;
                }

                // The pending fields start from the stored values, so pressing OK without touching
                // these groups writes the same values back.
                _currentPatientSortMode = AppSettings.CurrentPatientSortMode;
                _currentShoeSizeUnit = AppSettings.CurrentShoeSizeUnitMode;
                _currentPatientInfoOption = AppSettings.CurrentPatientInfoOption;

                tabControl1.SelectedIndex = SelectedTab;

                // The display-order list works on a copy of the main window's category filters, so
                // reordering changes nothing until SaveSettings passes the copy on.
                if (MyApp.AppMainWindow != null)
                {
                    ResourceCategory =
                        new ObservableCollectionEx<string>(MyApp.AppMainWindow.myResourceCategoriesControl.filters);
                    listDisplayOrder.ItemsSource = ResourceCategory;
                }

                cbShowAddModsInOneView.IsChecked = AppSettings.IsShowAddModsInOneView;

                // PopulateAvailableComputers enables the button again in both of its branches; it
                // stays disabled only if binding the list throws.
                bnCheckDbAvailable.IsEnabled = false;

                // Reuses a host list left from an earlier search in the shared list, so reopening
                // the dialog need not search again.
                PopulateAvailableComputers();
            }
            catch (Exception ex)
            {
                // Any failure stops the rest of the loading; controls after the failing step keep
                // their XAML defaults.
                LoggerAsync.Current.LogError(ex);
                MessageBox.Show(Strings.TCS_SettingsDialog_LoadWindowFailedMsg, Strings.TCS_MessageBox_Title,
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }


        /// <summary>
        /// Called from Window_Closing, so the task is removed on every way the window closes.
        /// </summary>
        public void Dispose()
        {
            Facade.AppContext.TaskPerfomer.RemoveTask(Facade.BackgroundTaskType.EnumerateSQLServers);
        }


        public ObservableCollectionEx<string> ResourceCategory { get; set; }

        /// <summary>
        /// Nothing is saved; the pending fields are dropped with the window.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
            if (DBNotFound) Helper.CloseInstances();
        }

        #endregion


        #region Save settings

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Null when nothing is selected or when the combo box holds only typed text.
            var instance = cbAvailableComputers.SelectedItem as TcsDbInstanceInfo;
            var restartApp = false;

            // In an editable combo box a typed host name that is not in the list becomes a new
            // instance built from that text.
            if (cbAvailableComputers.IsEditable && instance is null && !String.IsNullOrWhiteSpace( cbAvailableComputers.Text))
            {
                instance = new TcsDbInstanceInfo(cbAvailableComputers.Text);
            }

            //Server instance name changed
            if (instance != null && 
                !instance.IsDummy &&
                !String.Equals(AppBaseSettings.ServerName, instance.ServerName, StringComparison.CurrentCultureIgnoreCase))
            {
                // The prompt appears only for an unchecked instance. Answering Yes switches to the
                // Network tab, starts an asynchronous check and returns without saving, leaving
                // the dialog open so OK can be pressed again.
                if (!instance.IsChecked && MessageBox.Show(this, String.Concat(Strings.TCS_SettingsDialog_DbConnectionChangedMsg1, "\n", Strings.TCS_SettingsDialog_DbConnectionChangedMsg2),
                        Strings.TCS_SettingsDialog_DbConnectionChangedTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    tabControl1.SelectedItem = tabNetwork;
                    RunServerCheck(instance);
                    return;
                }

                // Update server name without checking database connection
                if (instance.IsAvailable)
                {
                    restartApp = true;
                    AppBaseSettings.ServerName = instance.ServerName;
                }
            }

            // Settings are saved before closing, and the restart only follows the close, so the
            // restarted application sees them.
            SaveSettings();

            Close();

            if (restartApp)
            {
                RunStartup();
            }

        }

        /// <summary>
        /// Saves the base settings and restarts the application; the restart happens even when
        /// saving reports an error.
        /// </summary>
        private void RunStartup()
        {
            // Clear flag in Restart app
            AppSettings.ApplicationMustExit = false;

            // SaveAppSettings returns an error text; an empty string means success.
            var error = AppBaseSettings.SaveAppSettings();
            if (error != "")
            {
                LoggerAsync.Current.LogWarn(error);
                MessageBox.Show(Strings.TCS_SettingsDialog_RestartAppFailedMsg, Strings.TCS_MessageBox_Title,
                    MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            Helper.RestartApplication(this);

        }

        /// <summary>
        /// Copies every control and pending field into AppSettings, the registry and
        /// SystemFunctions, then refreshes the main window.
        /// </summary>
        private void SaveSettings()
        {
            // Index 0 is the placeholder row, so its text is also written whenever it is the
            // selected item.
            if (cbAvailableComputers.SelectedIndex > -1)
            {
                RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences\NetWork", "ComputerName", cbAvailableComputers.Text);
            }

            // These casts need IsChecked to be non-null; a null value throws.
            AppSettings.ScanAutoSave = (bool) cbAutoSave.IsChecked;
            AppSettings.HasVoice = (bool) cbVoice.IsChecked;
            AppSettings.DoStatic = (bool) cbStatic.IsChecked;
            AppSettings.DoPostural = (bool) cbPostural.IsChecked;

            AppSettings.RTSpeed = (int) slider.Value;

            AppSettings.CurrentPatientSortMode = _currentPatientSortMode;

            AppSettings.CurrentArchitechDefaultView = _currentArchitechDefaultView;

            AppSettings.ShowNavigationPane = (bool) cbShowNavigationPane.IsChecked;
            AppSettings.PromptOnExit = (bool) cbPromptOnExit.IsChecked;

            // An unchecked cm button saves inches, matching the two-way rule used when loading.
            if (((bool) rbUintCM.IsChecked))
            {
                AppSettings.CurrentLengthUnitMode = LengthUnit.Cm;

            }
            else
            {
                AppSettings.CurrentLengthUnitMode = LengthUnit.Inch;
            }

            if (((bool) rbUintKg.IsChecked))
            {
                AppSettings.CurrentWeightUnitMode = WeightUnit.Kg;
            }
            else
            {
                AppSettings.CurrentWeightUnitMode = WeightUnit.Lbs;
            }

            // Usb1Divider is written as it already stands in AppSettings; this dialog has no
            // control for it.
            RegistryMaintenance.WriteRegistryKey(@"SOFTWARE\TCS\Preferences", "Usb1Divider", AppSettings.Usb1Divider);
            AppSettings.IsShowAddModsInOneView = (bool)cbShowAddModsInOneView.IsChecked;

            SystemFunctions.ShoeSizeOption(_currentShoeSizeUnit);

            SystemFunctions.PatientInfoOption(_currentPatientInfoOption);

            SystemFunctions.SetSortOption();

            // Persists the category order built with the up and down buttons.
            SystemFunctions.SaveSettings(ResourceCategory);

            // Rebuilds the main window's category list, thumbnails and patient list so the new
            // order and sort take effect at once.
            if (MyApp.AppMainWindow != null)
            {
                MyApp.AppMainWindow.myResourceCategoriesControl.SetResourcesDataTable();
                MyApp.AppMainWindow.myResourceCategoriesControl.BindListBox();
                MyApp.AppMainWindow.myResourceCategoriesControl.SetThumbnailViewer();
                MyApp.AppMainWindow.myPatientsScanListExpanderControl.Refresh();
            }
        }

        #endregion

        #region Sort Options

        private void rbSortDate_Checked(object sender, RoutedEventArgs e)
        {
            _currentPatientSortMode = PatientSortMode.CreatedDate;
        }

        private void rbSortFN_Checked(object sender, RoutedEventArgs e)
        {
            _currentPatientSortMode = PatientSortMode.FirstName;
        }

        private void rbSortLN_Checked(object sender, RoutedEventArgs e)
        {
            _currentPatientSortMode = PatientSortMode.LastName;
        }

        #endregion

        #region Patient Info Options

        private void rbLastNameInitials_Checked(object sender, RoutedEventArgs e)
        {
            _currentPatientInfoOption = PatientInfoOption.LastNameInitials;
        }

        private void rbLastNameFirstName_Checked(object sender, RoutedEventArgs e)
        {
            _currentPatientInfoOption = PatientInfoOption.LastNameFistName;
        }

        private void rbLastNameDots_Checked(object sender, RoutedEventArgs e)
        {
            _currentPatientInfoOption = PatientInfoOption.LastNameDot;
        }

        private void rbFirstNameLastName_Checked(object sender, RoutedEventArgs e)
        {
            _currentPatientInfoOption = PatientInfoOption.FirstNameLastName;
        }

        private void btnRequiredFields_Click(object sender, RoutedEventArgs e)
        {
            SystemFunctions.RequiredFields();
        }

        #endregion

        #region Architect Default View Options

        private void rbActual_Checked(object sender, RoutedEventArgs e)
        {
            // The ribbon's display group changes at once, before OK, and the choice is recorded
            // only when the main window and its ribbon exist.
            if (MyApp.AppMainWindow != null)
                if (MyApp.AppMainWindow.ribbon != null)
                {
                    FlatbedFunctions.SetDisplayGroup(MyApp.AppMainWindow.ribbon.btnActualScan);
                    _currentArchitechDefaultView = ArchitechDefaultView.Actual;
                }
        }

        private void rb2DTopographical_Checked(object sender, RoutedEventArgs e)
        {
            if (MyApp.AppMainWindow != null)
                if (MyApp.AppMainWindow.ribbon != null)
                {
                    FlatbedFunctions.SetDisplayGroup(MyApp.AppMainWindow.ribbon.btn2DMapColor);
                    _currentArchitechDefaultView = ArchitechDefaultView._2DTopgraphical;
                }
        }

        private void rb3DTopographical_Checked(object sender, RoutedEventArgs e)
        {
            if (MyApp.AppMainWindow != null)
                if (MyApp.AppMainWindow.ribbon != null)
                {
                    FlatbedFunctions.SetDisplayGroup(MyApp.AppMainWindow.ribbon.btn3DMapColor);
                    _currentArchitechDefaultView = ArchitechDefaultView._3DTopgraphical;
                }
        }

        #endregion

        #region Shoe Size Options

        private void rbAUS_Checked(object sender, RoutedEventArgs e)
        {
            _currentShoeSizeUnit = ShoeSizeUnit.Aus;
        }

        private void rbEUR_Checked(object sender, RoutedEventArgs e)
        {
            _currentShoeSizeUnit = ShoeSizeUnit.Euro;
        }

        private void rbUK_Checked(object sender, RoutedEventArgs e)
        {
            _currentShoeSizeUnit = ShoeSizeUnit.UK;
        }

        private void rbUSCAN_Checked(object sender, RoutedEventArgs e)
        {
            _currentShoeSizeUnit = ShoeSizeUnit.US;
        }

        /// <summary>
        /// Closes without calling SaveSettings, so pending choices are dropped, then switches the
        /// main window to the report tab in shoe-size conversion mode and rearranges its panes.
        /// </summary>
        private void btnShoeSizeConversion_Click(object sender, RoutedEventArgs e)
        {
            Close();
            MyApp.AppMainWindow.myTopbarInfoControl1.Visibility = Visibility.Collapsed;
            CurrentReportMode = Data.Enum.ReportMode.ShoeSizeConversion;
            MyApp.AppMainWindow.ribbon.tabReport.IsSelected = true;
            MyApp.AppMainWindow.dp3.Visibility = Visibility.Collapsed;
            MyApp.AppMainWindow.SetGridSizes(1.5, 8.5, 0);
        }

        #endregion

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Dispose();
        }

        #region List box resource sort order

        /// <summary>
        /// Moves the selected category one place down. With [A, B, C] and B selected, i = 1, B is
        /// removed giving [A, C], and inserted at 2 giving [A, C, B]; the last item, or no
        /// selection (IndexOf returns -1), returns early.
        /// </summary>
        private void btnMoveDown_Click(object sender, RoutedEventArgs e)
        {
            var filter = (string)listDisplayOrder.SelectedItem;
            var i = ResourceCategory.IndexOf(filter);

            if (i < 0 || i >= ResourceCategory.Count - 1) return;

            // Remove drops the first equal string, the same one IndexOf found, so the list stays
            // consistent even with duplicate names.
            ResourceCategory.Remove(filter);
            ResourceCategory.Insert(i + 1, filter);

            // Removing the item drops it from the list's selection, so it is selected again for
            // repeated clicks.
            listDisplayOrder.SelectedItem = filter;
        }

        /// <summary>
        /// Moves the selected category one place up. With [A, B, C] and C selected, i = 2, removing
        /// gives [A, B] and inserting at 1 gives [A, C, B]; the first item or no selection returns
        /// early.
        /// </summary>
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            var filter = (string)listDisplayOrder.SelectedItem;
            var i = ResourceCategory.IndexOf(filter);

            if (i <= 0) return;

            ResourceCategory.Remove(filter);
            ResourceCategory.Insert(i - 1, filter);

            listDisplayOrder.SelectedItem = filter;
        }

        #endregion

        #region Network

        /// <summary>
        /// SelectionChanged is a bubbling routed event, so selection changes in any selector inside
        /// the tab control reach this handler as well; the index checks and the guard keep those
        /// from restarting the search.
        /// </summary>
        private void tabControl1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (tabControl1.SelectedIndex == (int) Enums.TcsSettingsTcsTabs.Network)
                {
                    // Searches only when no search is running and the shared list is empty; the
                    // check button forces a new search.
                    if (_enumeratingSQLServers || !TcsDbInstanceInfoList.IsEmpty()) return;
                    StartEnumerateSQLServers();
                }
                else if (tabControl1.SelectedIndex == (int) Enums.TcsSettingsTcsTabs.DatabaseSize)
                {
                    LoadDatabaseSize();
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogError(ex);
                MessageBox.Show(Strings.TCS_SettingsDialog_SelectDbServerFailedMsg, Strings.TCS_MessageBox_Title,
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private void bnCheckDbAvailable_Click(object sender, RoutedEventArgs e)
        {
            StartEnumerateSQLServers();
        }

        /// <summary>
        /// The check button is enabled only for a real instance, not the placeholder at index 0 or
        /// typed text, and any previous connection message is cleared.
        /// </summary>
        private void cbAvailableComputers_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            bnCheckDbAvailable.IsEnabled = 
                cbAvailableComputers.SelectedIndex != 0 &&
                cbAvailableComputers.SelectedItem is TcsDbInstanceInfo;
            lblConnectStatus.Content = string.Empty;
        }

        /// <summary>
        /// Set by StartEnumerateSQLServers and cleared by worker_RunWorkerCompleted; while true,
        /// new searches are refused.
        /// </summary>
        private bool _enumeratingSQLServers = false;

        /// <summary>
        /// Shows the database file's size against the space still available for it.
        /// </summary>
        private void LoadDatabaseSize()
        {
            // DatabaseName is treated as a file path; a missing file is shown as 0 MB used.
            var file = new System.IO.FileInfo(AppBaseSettings.DatabaseName);
            // Integer division truncates: 5,767,168 bytes gives 5,632 KB and then 5 MB, not 5.5.
            long usedMB = file.Exists ? file.Length / 1024 / 1024 : 0;
            mcChart.DataContext = new List<KeyValuePair<string, long>>
            {
                new KeyValuePair<string, long>("Used (MB)", usedMB),
                new KeyValuePair<string, long>("Available (MB)", AppBaseSettings.CurrentDatabaseAvailableSizeMB)
            };
        }

        /// <summary>
        /// Unbinds the combo box, shows a waiting text and disables input until
        /// worker_RunWorkerCompleted restores it.
        /// </summary>
        private void StartEnumerateSQLServers()
        {
            if (_enumeratingSQLServers) return;

            cbAvailableComputers.ItemsSource = null;
            cbAvailableComputers.DisplayMemberPath = string.Empty;

            cbAvailableComputers.Text = Strings.TCS_SettingsDialog_LoadingWait;
            cbAvailableComputers.IsEnabled = false;
            bnCheckDbAvailable.IsEnabled = false;
            _enumeratingSQLServers = true;

            Facade.AppContext.TaskPerfomer.RunTask(Facade.BackgroundTaskType.EnumerateSQLServers);
        }

        /// <summary>
        /// Background work that rebuilds the shared host list; label updates go through the
        /// window's dispatcher.
        /// </summary>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The list is cleared in place, so any control still bound to it sees the change.
            if (TcsDbInstanceInfoList.TcsClientDbList != null) TcsDbInstanceInfoList.TcsClientDbList.Clear();
            
            // SqlDataSourceEnumerator reports the SQL Server instances visible on the local
            // network as rows of a DataTable; the call blocks until the search ends.
            var dataTable = System.Data.Sql.SqlDataSourceEnumerator.Instance.GetDataSources();

	        var instanceList = dataTable.Rows
		        .Cast<System.Data.DataRow>()
		        .Select(r => new TcsDbInstanceInfo(r))
		        .ToList();

	        // Keeps instances whose version is empty or starts with "11", then keeps the first
	        // instance per server name. Rows (PC1, "11.0"), (PC1, "10.5") and (PC2, empty) become
	        // one PC1 entry and one PC2 entry.
	        var distinctServers = instanceList
		        .Where(i => String.IsNullOrWhiteSpace(i.Version) || i.Version.StartsWith("11"))
		        .GroupBy(i => i.ServerName)
		        .Select(i => i.First())
		        .ToList();

	        int serverCount = distinctServers.Count;
	        int counter = 0;

	        foreach (var sql in distinctServers)
	        {
                counter++;
                // Posts the progress text, built from the counter and the server total, without
                // waiting for the UI thread.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    lblConnectStatus.Content = string.Format(Strings.TCS_SettingsDialog_ValidateConnectionMsg1 + " #{0} " + Strings.TCS_SettingsDialog_ValidateConnectionMsg2 + " {1}", counter, serverCount);
                }));

                // Each server is checked in turn, so the search lasts as long as all checks
                // together; only available servers are kept.
                sql.CheckAvailable();
                if (sql.IsAvailable) if (TcsDbInstanceInfoList.TcsClientDbList != null) TcsDbInstanceInfoList.TcsClientDbList.Add(sql);
            }

	        // The placeholder goes to index 0 after the loop, which is why a count below two means
	        // no server was found and why index 0 is treated as no choice.
	        if (TcsDbInstanceInfoList.TcsClientDbList != null) TcsDbInstanceInfoList.TcsClientDbList.Insert(0, new TcsDbInstanceInfo(true) { ServerName = "-- Select One --" });
	    }

        /// <summary>
        /// Binds the new list, selects the stored server, unlocks the combo box and clears the
        /// guard flag last.
        /// </summary>
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PopulateAvailableComputers();
            SelectAvailableComputers();

            cbAvailableComputers.IsEnabled = true;
            // Typing host names is allowed only when the CanEditHosts setting is exactly "Yes".
            cbAvailableComputers.IsEditable = Settings.Default.CanEditHosts == "Yes";
            _enumeratingSQLServers = false;
        }

        private void PopulateAvailableComputers()
        {
            // Empty or placeholder-only lists leave the combo box unbound, but the check button is
            // enabled so a new search can be started.
            if (TcsDbInstanceInfoList.TcsClientDbList == null || TcsDbInstanceInfoList.TcsClientDbList.Count < 2)
            {
                cbAvailableComputers.ItemsSource = null;
                cbAvailableComputers.DisplayMemberPath = string.Empty;
                bnCheckDbAvailable.IsEnabled = true;
            }
            else
            {
                try
                {
                    cbAvailableComputers.ItemsSource = TcsDbInstanceInfoList.TcsClientDbList;
                    cbAvailableComputers.DisplayMemberPath = "ServerName";
                    cbAvailableComputers.IsEditable = Settings.Default.CanEditHosts == "Yes";
                    bnCheckDbAvailable.IsEnabled = true;
                }
                catch (Exception ex)
                {
                    LoggerAsync.Current.LogError(ex);
                    MessageBox.Show(Strings.TCS_SettingsDialog_AccessNetworkFailedMsg1 + "\r\n" + Strings.TCS_SettingsDialog_AccessNetworkFailedMsg2, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        private void SelectAvailableComputers()
        {
            // A blank stored server name selects the placeholder row.
            if (AppBaseSettings.ServerName.Trim() == "")
            {
                cbAvailableComputers.SelectedIndex = 0;
            }
            else
            {
                // Unlike the case-insensitive test in btnOK_Click, this match is exact on the
                // trimmed name; no match leaves nothing selected.
                var instance = cbAvailableComputers.Items.Cast<TcsDbInstanceInfo>().FirstOrDefault(i => i.ServerName == AppBaseSettings.ServerName.Trim());
                cbAvailableComputers.SelectedItem = instance;
            }
        }

        private void RunServerCheck(TcsDbInstanceInfo serverInstance)
        {
            // Invoke waits until the waiting text is set, so it is in place before the check
            // starts.
            lblConnectStatus.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
            {
                lblConnectStatus.Content = Strings.TCS_SettingsDialog_TestDbConnectionWaitMsg;
            }));

            // The connection check runs as a separate task so the window stays responsive; the
            // result comes back through CheckConnection.
            Task.Factory.StartNew(() => CheckConnection(serverInstance));
        }

        private void CheckConnection(TcsDbInstanceInfo inastance)
        {

            if (inastance != null)
            {
                inastance.CheckAvailable();

                    // The result is posted to the UI thread; the dialog stays open and the user
                    // presses OK again to apply the server.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            lblConnectStatus.Content = inastance.IsAvailable
                                             ? Strings.TCS_SettingsDialog_CheckDbConnectionSucceededMsg
                                                   : Strings.TCS_SettingsDialog_CheckDbConnectionFailedMsg;
                        }
                        ));
            }
        }
        #endregion
    }
}
