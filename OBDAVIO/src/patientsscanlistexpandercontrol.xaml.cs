/*
 * Shows patients and their scans as a two-level WPF tree, and routes clicks, keys and drags on it
 * to open, compare, delete and edit actions. The parameterless SetPatientTreeView rebuilds the
 * tree synchronously on the calling thread. It turns DataCache.PatientTable rows into
 * TreeViewPatientData items in tvPatient, hangs TreeViewScanData children from DataCache.ScanTable
 * under them, and then resets toolbar and main-window state. The sort, expand, collapse and
 * refresh buttons stay null until myExpander_Loaded finds them in the visual tree, so methods such
 * as ExpandAllExecute check them first. The public Add, Modify and Remove methods edit tvPatient
 * in place, without a reload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Data;
using Model;

namespace OBDAVIO
{
    public partial class PatientsScanListExpanderControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Root collection of the tree. PatientsListExpander_Loaded binds it as the ItemsSource,
        /// and each patient item owns its tvScanData collection. Dispose sets this field to null,
        /// and only the two expand/collapse can-execute handlers and SetSortOption check for that.
        /// </summary>
        public ObservableCollectionEx<TreeViewPatientData> tvPatient = new ObservableCollectionEx<TreeViewPatientData>();
        
        public PatientsScanListExpanderControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Calls the worker handlers directly with null arguments, so loading and the UI reset both
        /// run on the caller's thread before this returns. The order matters: the completion step
        /// collapses and restyles the items that LoadAllPatients has just added.
        /// </summary>
        public void SetPatientTreeView()
        {
            worker_DoWork(null, null);
            worker_RunWorkerCompleted(null, null);
        }

        /// <summary>
        /// Clears each patient's scans, and each scan's orders, before dropping the references.
        /// Afterwards tvPatient is null, so any later method that reads tvPatient without a null
        /// check will throw.
        /// </summary>
        public void Dispose()
        {
            if (tvPatient == null)
                return;
            foreach(TreeViewPatientData tpd in tvPatient)
            {
                if (tpd?.tvScanData != null)
                {
                    foreach (TreeViewScanData tsd in tpd.tvScanData)
                    {
                        if(tsd?.tvOrderData != null)
                        {
                            tsd.tvOrderData.Clear();
                            tsd.tvOrderData = null;
                        }
                    }
                    tpd.tvScanData.Clear();
                    tpd.tvScanData = null;
                }
            }
            tvPatient.Clear();
            tvPatient = null;
        }

        #region Backgroundworker

        /// <summary>
        /// Cycles the loading text through zero to four trailing dots. The text after the prefix
        /// "Loading Patient Info" is split on '.', and n dots give n+1 parts. For example "...."
        /// gives 5 parts, so the text is reset to the bare prefix instead of growing. myInfo.Text
        /// must start with at least that many characters, or Substring throws.
        /// </summary>
        private void worker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            string message = "Loading Patient Info";
            string progressText = myInfo.Text.Substring(message.Length);
            string[] progressTextSplit = progressText.Split('.');
            if (progressTextSplit.Length < 5)
            {
                myInfo.Text += ".";
            }
            else
            {
                myInfo.Text = message;
            }
        }

        private void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            LoadAllPatients();
        }

        /// <summary>
        /// tvPatient receives the same objects that LoadScans then fills. Scans attached afterwards
        /// therefore show up under the patients that are already bound to the tree. The items are
        /// appended, so callers that rebuild the tree clear tvPatient first, as Refresh does.
        /// </summary>
        public void LoadAllPatients()
        {
            IEnumerable<TreeViewPatientData> patientList = SetPatientTreeView(DataCache.PatientTable);
            foreach (TreeViewPatientData d in patientList)
            {
                tvPatient.Add(d);
            }
            LoadScans(patientList);
        }
        
        /// <summary>
        /// Runs after loading. It hides the loading row, marks the active sort button, re-enables
        /// the buttons that Refresh disabled, and turns on the main window's order controls.
        /// Collapsing everything last also sets the expand/collapse buttons to match the fresh
        /// tree.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {

            myInfo.Visibility = Visibility.Collapsed;
            myFirstRow.Height = new GridLength(0);

            // SetBorder returns early while the sort buttons have not yet been found, so this is
            // harmless before myExpander_Loaded runs.
            if (AppSettings.CurrentPatientSortMode == PatientSortMode.CreatedDate) SetBorder(this.btnSortRS);
            else if (AppSettings.CurrentPatientSortMode == PatientSortMode.LastName) SetBorder(this.btnSortLN);
            else if (AppSettings.CurrentPatientSortMode == PatientSortMode.FirstName) SetBorder(this.btnSortFN);
            if (null != this.btnSortFN)
                this.btnSortFN.IsEnabled = true;
            if (null != this.btnSortLN)
                this.btnSortLN.IsEnabled = true;
            if (null != this.btnSortRS)
                this.btnSortRS.IsEnabled = true;
            if (null != this.btnRefresh)
                this.btnRefresh.IsEnabled = true;
            if (null != this.imgSortFN)
                this.imgSortFN.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/sortby_first.png");
            if (null != this.imgSortLN)
                this.imgSortLN.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/sortby_last.png");
            if (null != this.imgSortRS)
                this.imgSortRS.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/sortby_cal.png");

            MyApp.AppMainWindow.ribbon.btnSystemSettings.IsEnabled = true;
            MyApp.AppMainWindow.btnOrder.IsEnabled = true;
            MyApp.AppMainWindow.myPatientsOrderListExpanderControl.SetTreeView();
            MyApp.AppMainWindow.tbOrder.Foreground = (SolidColorBrush)this.FindResource("MyBlueSolidBrush2");
            MyApp.AppMainWindow.imgOrder.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/order32.png");
            // The patient counter is updated only when the patient table exists.
            if (DataCache.PatientTable != null)
                MyApp.AppMainWindow.myPatientSearchControl.UpdateCounter(DataCache.PatientTable.Rows.Count);

            CollapseAllExecute(null, null);
        }

        #endregion Backgroundworker

        /// <summary>
        /// Turns patient rows into tree items in the current sort order. Rows whose first or last
        /// name is null, DBNull or blank after trimming are dropped first. That filter is also what
        /// keeps the later Substring(0, 1) on the first name from throwing.
        /// </summary>
        public IEnumerable<TreeViewPatientData> SetPatientTreeView(DataTable dt)
        {
            IEnumerable<DataRow> dataRows = dt.Rows.Cast<DataRow>().Where(dr => dr["LastName"] != null && dr["FirstName"] != null && dr["LastName"] != DBNull.Value && dr["FirstName"] != DBNull.Value && dr["LastName"].ToString().Trim() != "" && dr["FirstName"].ToString().Trim() != "").ToArray();
            switch (AppSettings.CurrentPatientSortMode)
            {
                case Model.PatientSortMode.CreatedDate:
                    // Field<DateTime?> keeps a DBNull scan date as null, and null compares lower
                    // than any date, so descending order puts never-scanned patients last. The
                    // stored date below falls back to CreatedDate, so this order can differ from a
                    // later SetSortOption sort on LastScannedDate.
                    dataRows = dataRows.OrderByDescending(item => item.Field<DateTime?>("LastScannedDate")).ToArray();
                    break;
                case Model.PatientSortMode.FirstName:
                    dataRows = dataRows.OrderBy(item => item.Field<string>("FirstName")).ThenBy(item => item.Field<string>("LastName")).ToArray();
                    break;
                case Model.PatientSortMode.LastName:
                    dataRows = dataRows.OrderBy(item => item.Field<string>("LastName")).ThenBy(item => item.Field<string>("FirstName")).ToArray();
                    break;
            }

            // The array is pre-sized so each parallel iteration can write to its own slot.
            TreeViewPatientData[] patientList = new TreeViewPatientData[dataRows.Count()];

            // This overload supplies each row's position in the sorted sequence. Writing to
            // patientList[index] keeps the sorted order even though rows are processed
            // concurrently, and no two iterations share a slot.
            Parallel.ForEach<DataRow>(dataRows, (DataRow dr, ParallelLoopState ParallelLoopState, long index) =>
            {
                // Falls back from LastScannedDate to CreatedDate. If both are DBNull, the date
                // stays default(DateTime), the earliest possible value.
                DateTime lastScannedDate = new DateTime();
                if (dr["LastScannedDate"] != DBNull.Value)
                {
                    lastScannedDate = Convert.ToDateTime(dr["LastScannedDate"]);
                }
                else if (dr["CreatedDate"] != DBNull.Value)
                {
                    lastScannedDate = Convert.ToDateTime(dr["CreatedDate"]);
                }
                // Builds the display strings from trimmed names, with each single quote doubled.
                // For last name O'Neil and first name anna, the strings are "O''Neil, A." (last
                // name and upper-cased initial), "anna O''Neil", "O''Neil, anna" and "O''Neil  . .
                // .". They are passed in that order, after PatientId and DoctorId and before the
                // date.
                TreeViewPatientData tvPatientData = new TreeViewPatientData(dr["PatientId"].ToString().Trim(), dr["DoctorId"].ToString().Trim(), dr["LastName"].ToString().Trim().Replace("'", "''") + ", " + dr["FirstName"].ToString().Trim().Replace("'", "''").Substring(0, 1).ToUpper() + ".", dr["FirstName"].ToString().Trim().Replace("'", "''") + " " + dr["LastName"].ToString().Trim().Replace("'", "''"), dr["LastName"].ToString().Trim().Replace("'", "''") + ", " + dr["FirstName"].ToString().Trim().Replace("'", "''"), dr["LastName"].ToString().Trim().Replace("'", "''") + "  . . .", lastScannedDate);
                patientList[index] = tvPatientData;
            });
            return patientList;
        }

        /// <summary>
        /// Attaches scan items to the given patients. Scan rows are grouped once into a
        /// PatientId-to-rows dictionary, so each patient needs only one lookup instead of a scan of
        /// the whole table.
        /// </summary>
        private void LoadScans(IEnumerable<TreeViewPatientData> patientList)
        {
            bool hasExsitingScansMask = DataCache.ScanTable.Columns.Contains("ExistingScansMask");
            DataRowCollection scanRows = DataCache.ScanTable.Rows;
            // ToDictionary throws ArgumentNullException on a null key, so every scan row must
            // carry a PatientId.
            Dictionary<string, DataRow[]> scanlist = DataCache.ScanTable.Rows.Cast<DataRow>().Select(row => new { row = row, pId = row.Field<string>("PatientId") }).GroupBy(a => a.pId, a => a.row)
                                                            .Select(g => g)
                                                            .ToDictionary(g => g.Key, g => g.ToArray());
            // Each iteration adds only to its own patient's tvScanData, which must already exist
            // because it is not null-checked here.
            Parallel.ForEach<TreeViewPatientData>(patientList, (patientData) =>
            {
                string patientId = patientData.PatientId;
                // An exact, case-sensitive match between the scan row's PatientId and the trimmed
                // PatientId from the patient row. A patient with no match gets no scan children.
                if(scanlist.ContainsKey(patientId)) {
                    DataRow[] rows = scanlist[patientId];
                    foreach (DataRow scanDataRow in rows)
                    {
                        ScanTypeId scanType;
                        // The column is read as a 16-bit integer and cast to ScanTypeId. A value
                        // outside the three cases below leaves imagePath empty and the icon list
                        // empty, but the scan is still added.
                        scanType = (ScanTypeId)Convert.ToInt16(scanDataRow["ScanTypeId"]);

                        string imagePath = "";
                        List<DisplayScanImageIcon> imageIcons = new List<DisplayScanImageIcon>();
                        switch (scanType)
                        {
                            case ScanTypeId.OldGaitScan:
                                imageIcons.Add(new DisplayScanImageIcon("/TCS;component/Images/oldgs.png", "Old Gait Scan"));
                                imagePath = "/TCS;component/Images/oldgs.png";
                                break;
                            case ScanTypeId.NewGaitScan:
                                // A new gait scan gets one icon for each of its dynamic, static
                                // and postural parts that is flagged, so zero to three icons. Its
                                // main image is always newgs.png.
                                if (Convert.ToBoolean(scanDataRow["HasDynamic"]))
                                    imageIcons.Add(new DisplayScanImageIcon("/TCS;component/Images/newgs.png", "Dynamic Scan"));
                                if (Convert.ToBoolean(scanDataRow["HasStatic"]))
                                    imageIcons.Add(new DisplayScanImageIcon("/TCS;component/Images/staticgs.png", "Static Scan"));
                                if (Convert.ToBoolean(scanDataRow["HasPostural"]))
                                    imageIcons.Add(new DisplayScanImageIcon("/TCS;component/Images/posturalgs.png", "Postural Scan"));
                                imagePath = "/TCS;component/Images/newgs.png";
                                break;
                            case ScanTypeId.Architech:
                                imageIcons.Add(new DisplayScanImageIcon("/TCS;component/Images/flatbed.png", "Architech Scan"));
                                imagePath = "/TCS;component/Images/flatbed.png";
                                break;
                        }
                        DateTime createdOn = Convert.ToDateTime(scanDataRow["CreatedOn"]);
                        // The timestamp is shown as two-digit month, day and year, then a 12-hour
                        // time with an AM/PM designator.
                        TreeViewScanData tvScanData = new TreeViewScanData(patientData.PatientId, scanDataRow["ScanId"].ToString().Trim(), createdOn.ToString("MM/dd/yy hh:mm tt").Trim(), imagePath, scanType);
                        tvScanData.AddImageIcon(imageIcons, true);
                        patientData.tvScanData.Add(tvScanData);

                    }
                }
            });
        }

        /// <summary>
        /// Starts a Move drag that carries the TreeViewItem under the pointer. DragDrop.DoDragDrop
        /// blocks until the drop finishes or is cancelled. Nothing happens when the pointer is not
        /// over a tree item.
        /// </summary>
        private void StartDrag(MouseEventArgs e)
        {
            TreeViewItem treeViewItem = Helper.VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (treeViewItem != null)
            {
                DragDrop.DoDragDrop(this, treeViewItem, DragDropEffects.Move);
            }
        }

        #region MenuItem Click Events

        /// <summary>
        /// Deletes the selected scan by handing it to the delete function for its type. With no
        /// selection, an error box is shown. A selected patient, a scan that fails to load, or an
        /// unknown type does nothing. Exceptions are logged rather than shown. The tree item itself
        /// is not removed here.
        /// </summary>
        private void miDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (myPatientTreeView.SelectedItem == null)
                {
                    MessageBox.Show(TeltaTec.Resources.Strings.OBDAVIO_PatientsOrderListExpanderControl_Message_PleaseSelectAScan, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                if (myPatientTreeView.SelectedItem.GetType() != typeof(TreeViewScanData))
                {
                    return;
                }
                TreeViewScanData tvd = (TreeViewScanData)myPatientTreeView.SelectedItem;
                string scanID = tvd.ScanId;
                // Only ScanId is set; Load fills in the rest, including TypeId, which picks the
                // delete function below.
                Facade.Scan scan = new Facade.Scan { ScanId = scanID };
                if (!scan.Load())
                {
                    return;
                }
                if (scan.TypeId == (int)ScanTypeId.OldGaitScan)
                {
                    Functions.GaitScanFunctions.Delete(scanID);
                }
                else if (scan.TypeId == (int)ScanTypeId.NewGaitScan)
                {
                    Functions.GaitScanFunctions.Delete(scanID);
                }
                else if (scan.TypeId == (int)ScanTypeId.Architech)
                {
                    Functions.FlatbedFunctions.Delete(scanID);
                }
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogError(ex);
            }
        }

        /// <summary>
        /// Opens the selected scan in the main view. Open scans are closed first, even when the
        /// selection then turns out to be missing or to be a patient. Exceptions are logged, not
        /// rethrown.
        /// </summary>
        private void OpenScan()
        {
            try
            {
                MyApp.AppMainWindow.CloseScans();

                if (myPatientTreeView.SelectedItem == null)
                {
                    MessageBox.Show(TeltaTec.Resources.Strings.OBDAVIO_PatientsOrderListExpanderControl_Message_PleaseSelectAScan, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                if (myPatientTreeView.SelectedItem.GetType() != typeof(TreeViewScanData))
                {
                    return;
                }
                TreeViewScanData tvd = (TreeViewScanData)myPatientTreeView.SelectedItem;
                string scanID = tvd.ScanId;
                Facade.Scan scan = new Facade.Scan { ScanId = scanID };
                if (!scan.Load())
                {
                    return;
                }

                // The global scan type is set before the type-specific Open runs.
                Data.Globals.ScanTypeId = (ScanTypeId)scan.TypeId;
                if (scan.TypeId == (int)ScanTypeId.OldGaitScan)
                {
                    // Old gait scans are refused with a warning when the application runs with the
                    // agent; otherwise they open like new gait scans.
                    if (AppSettings.RunWithAgent)
                    {
                        MessageBox.Show("This old gait scan data is not open in this version of TCS.", TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                    else
                    {
                        Functions.GaitScanFunctions.Open(scanID);
                    }
                }
                else if (scan.TypeId == (int)ScanTypeId.NewGaitScan)
                {
                    Functions.GaitScanFunctions.Open(scanID);
                }
                else if (scan.TypeId == (int)ScanTypeId.Architech)
                {
                    Functions.FlatbedFunctions.Open(scanID);
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogError(ex);
            }
        }

        /// <summary>
        /// Opens the selected scan into the main window's dp3 panel, beside the scan already shown,
        /// using the same selection and load checks as OpenScan.
        /// </summary>
        private void CompareScan()
        {
            try {
                if (myPatientTreeView.SelectedItem == null)
                {
                    MessageBox.Show(TeltaTec.Resources.Strings.OBDAVIO_PatientsOrderListExpanderControl_Message_PleaseSelectAScan, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                if (myPatientTreeView.SelectedItem.GetType() != typeof(TreeViewScanData))
                {
                    return;
                }
                TreeViewScanData tvd = (TreeViewScanData)myPatientTreeView.SelectedItem;
                string scanID = tvd.ScanId;
                Facade.Scan scan = new Facade.Scan { ScanId = scanID };
                if (!scan.Load())
                {
                    return;
                }

                Data.Globals.ScanTypeId = (ScanTypeId)scan.TypeId;
                if (scan.TypeId == (int)ScanTypeId.OldGaitScan)
                {
                    Functions.GaitScanFunctions.Open(MyApp.AppMainWindow.dp3, scanID);
                }
                else if (scan.TypeId == (int)ScanTypeId.NewGaitScan)
                {
                    Functions.GaitScanFunctions.Open(MyApp.AppMainWindow.dp3, scanID);
                }
                else if (scan.TypeId == (int)ScanTypeId.Architech)
                {
                    Functions.FlatbedFunctions.Open(MyApp.AppMainWindow.dp3, scanID);
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogError(ex);
                Data.Globals.CurrentCompareMode = Data.Enum.CompareMode.OneScan;
            }
            // The early returns inside the try skip this line, so for those cases
            // CurrentCompareMode keeps its earlier value.
            Data.Globals.CurrentCompareMode = Data.Enum.CompareMode.TwoScans;
        }

        /// <summary>
        /// Any drop action other than OpenScan, None included, leads to a compare.
        /// </summary>
        private void miOpen_Click(object sender, RoutedEventArgs e)
        {
            if (Functions.CommonScanFunctions.currentDropAction == Functions.DropAction.OpenScan)
            {
                OpenScan();
            }
            else
            {
                CompareScan();
            }
        }

        private void PatientsListExpander_Loaded(object sender, RoutedEventArgs e)
        {
            // Binding happens on Loaded, so items added to tvPatient before or after this point
            // are shown.
            myPatientTreeView.ItemsSource = tvPatient;
            this.AllowDrop = true;
        }

        private void miDeleteExistingPatient_Click(object sender, RoutedEventArgs e)
        {
            Functions.PatientFunctions.Delete();
        }

        private void miEditExistingPatient_Click(object sender, RoutedEventArgs e)
        {
            Functions.PatientFunctions.Edit(this);
        }

        private void btnSortFN_Click(object sender, RoutedEventArgs e)
        {
            AppSettings.CurrentPatientSortMode = Model.PatientSortMode.FirstName;
            SetSortOption();
        }

        private void btnSortLN_Click(object sender, RoutedEventArgs e)
        {
            AppSettings.CurrentPatientSortMode = Model.PatientSortMode.LastName;
            SetSortOption();
        }

        private void btnSortRS_Click(object sender, RoutedEventArgs e)
        {
            AppSettings.CurrentPatientSortMode = Model.PatientSortMode.CreatedDate;
            SetSortOption();
        }

        #endregion MenuItem Click Events

        /// <summary>
        /// These buttons and images live inside the expander's template and are filled in by
        /// GetChild. Until then they are null.
        /// </summary>
        public Button btnSortFN;
        public Button btnSortLN;
        public Button btnSortRS;

        public Button btnExpandAll;
        public Button btnCollapseAll;
        public Button btnRefresh;
        public Image imgSortFN;
        public Image imgSortLN;
        public Image imgSortRS;
        public Image imgExpandAll;
        public Image imgCollapseAll;
        public Image imgRefresh;

        /// <summary>
        /// The buttons must be found before SetSortOption runs, because SetBorder dereferences all
        /// three sort buttons once it is given a non-null one.
        /// </summary>
        private void myExpander_Loaded(object sender, RoutedEventArgs e)
        {
            Expander exp = (Expander)sender;
            GetChild((DependencyObject)exp);
            SetSortOption();
        }

        /// <summary>
        /// Depth-first search of the visual tree for the six named toolbar buttons. A Button is
        /// never searched further; its image is taken by name through Helper.FindChild. Only exact
        /// Button instances count, so subclasses are descended into like any other element. The
        /// three command buttons also get their RoutedCommand bound to this control's handlers.
        /// </summary>
        private void GetChild(DependencyObject exp)
        {
            int childCount = VisualTreeHelper.GetChildrenCount(exp);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(exp, i);
                if (child.GetType() == typeof(Button))
                {
                    var button = VisualTreeHelper.GetChild(exp, i) as Button;
                    if (button.Name == "btnSortFN")
                    {
                        btnSortFN = button;
                        imgSortFN = Helper.FindChild<Image>(button, "imgSortFN");
                    }
                    else if (button.Name == "btnSortLN")
                    {
                        btnSortLN = button;
                        imgSortLN = Helper.FindChild<Image>(button, "imgSortLN");
                    }
                    else if (button.Name == "btnSortRS")
                    {
                        btnSortRS = button;
                        imgSortRS = Helper.FindChild<Image>(button, "imgSortRS");
                    }
                    else if (button.Name == "btnExpandAll")
                    {
                        btnExpandAll = button;
                        imgExpandAll = Helper.FindChild<Image>(button, "imgExpandAll");

                        CommandBinding cb = new CommandBinding(ExpandAll, ExpandAllExecute, ExpandAllCanExecute);
                        this.CommandBindings.Add(cb);
                        btnExpandAll.Command = ExpandAll;
                    }
                    else if (button.Name == "btnCollapseAll")
                    {
                        btnCollapseAll = button;
                        imgCollapseAll = Helper.FindChild<Image>(button, "imgCollapseAll");

                        CommandBinding cb = new CommandBinding(CollapseAll, CollapseAllExecute, CollapseAllCanExecute);
                        this.CommandBindings.Add(cb);
                        btnCollapseAll.Command = CollapseAll;
                    }
                    else if (button.Name == "btnRefresh")
                    {
                        btnRefresh = button;
                        imgRefresh = Helper.FindChild<Image>(button, "imgRefresh");

                        CommandBinding cb = new CommandBinding(RefreshList, RefreshExecute, RefreshCanExecute);
                        this.CommandBindings.Add(cb);
                        btnRefresh.Command = RefreshList;
                    }
                    // This stops scanning siblings at the current level only. Callers higher up in
                    // the recursion carry on with their remaining children.
                    if (null != btnSortFN && null != btnSortLN && null != btnSortRS && null != btnExpandAll && null != btnCollapseAll && null != btnRefresh) { break; }

                }
                else
                {
                    GetChild(child);
                }
            }
        }

        private void RefreshExecute(object sender, ExecutedRoutedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Reloads the cached tables and rebuilds the tree from scratch. Scans and orders are
        /// reloaded only when the patient table loaded. The refresh button is disabled here, and
        /// the completion step of SetPatientTreeView enables it again within the same call.
        /// </summary>
        public void Refresh()
        {
            DataCache.RefreshPatientTable();
            if(DataCache.PatientTable != null)
            {
                DataCache.RefreshScanTable();
                DataCache.RefreshOrderTable();
            }
            tvPatient.Clear();
            if (null != this.btnRefresh)
                this.btnRefresh.IsEnabled = false;
            SetPatientTreeView();
        }

        /// <summary>
        /// Refresh is always allowed.
        /// </summary>
        private void RefreshCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Expands every root item. Each item in myPatientTreeView.Items must be a
        /// TreeViewPatientData, or the foreach cast throws. The button states are then set directly
        /// rather than waiting for the next CanExecute query.
        /// </summary>
        private void ExpandAllExecute(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (TreeViewPatientData patientData in myPatientTreeView.Items)
            {
                patientData.IsExpanded = true;
            }
            if (null != this.btnExpandAll)
                this.btnExpandAll.IsEnabled = false;
            if (null != this.btnCollapseAll)
                this.btnCollapseAll.IsEnabled = true;

            if (null != this.imgExpandAll)
                this.imgExpandAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/expand_off.png");
            if (null != this.imgCollapseAll)
                this.imgCollapseAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/collapse.png");

            SetExpandCollapseBorder(this.btnExpandAll);

        }
        /// <summary>
        /// WPF calls this often to requery the command, and it also updates the button's image,
        /// enabled state and highlight as a side effect. Execution is allowed when at least one
        /// patient is collapsed; with tvPatient null it is refused.
        /// </summary>
        private void ExpandAllCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {

            if (tvPatient == null)
            {
                e.CanExecute = false;
            }
            else
            {
                bool canExecute = tvPatient.Any(p => p.IsExpanded == false);
                if (canExecute)
                {
                    if (null != this.btnExpandAll)
                        this.btnExpandAll.IsEnabled = true;
                    if (null != this.imgExpandAll)
                        this.imgExpandAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/expand.png");
                    // A throwaway Button is passed so both highlights are cleared without
                    // marking any visible button.
                    SetExpandCollapseBorder(new System.Windows.Controls.Button());
                }
                else
                {
                    if (null != this.btnExpandAll)
                        this.btnExpandAll.IsEnabled = false;
                    if (null != this.imgExpandAll)
                        this.imgExpandAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/expand_off.png");
                    // If every patient is expanded, this highlights Expand All, while
                    // CollapseAllCanExecute clears both highlights. Whichever handler runs last
                    // decides what is shown.
                    SetExpandCollapseBorder(this.btnExpandAll);
                }
                e.CanExecute = canExecute;
            }
        }
        /// <summary>
        /// Collapses every root item and flips the buttons. worker_RunWorkerCompleted also calls it
        /// with null arguments after every load.
        /// </summary>
        private void CollapseAllExecute(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (TreeViewPatientData patientData in myPatientTreeView.Items)
            {
                patientData.IsExpanded = false;
            }

            if (null != this.btnExpandAll)
                this.btnExpandAll.IsEnabled = true;
            if (null != this.btnCollapseAll)
                this.btnCollapseAll.IsEnabled = false;

            if (null != this.imgExpandAll)
                this.imgExpandAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/expand.png");
            if (null != this.imgCollapseAll)
                this.imgCollapseAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/collapse_off.png");

            SetExpandCollapseBorder(this.btnCollapseAll);
        }

        /// <summary>
        /// Mirrors ExpandAllCanExecute: collapse is allowed when any patient is expanded.
        /// </summary>
        private void CollapseAllCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (tvPatient == null)
            {
                e.CanExecute = false;
            }
            else
            {
                bool canExecute = tvPatient.Any(p => p.IsExpanded == true);
                if (canExecute)
                {
                    if (null != this.btnCollapseAll)
                        this.btnCollapseAll.IsEnabled = true;
                    if (null != this.imgCollapseAll)
                        this.imgCollapseAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/collapse.png");
                    // A throwaway Button is passed so both highlights are cleared without marking
                    // any visible button.
                    SetExpandCollapseBorder(new System.Windows.Controls.Button());
                }
                else
                {
                    if (null != this.btnCollapseAll)
                        this.btnCollapseAll.IsEnabled = false;
                    if (null != this.imgCollapseAll)
                        this.imgCollapseAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/collapse_off.png");
                    SetExpandCollapseBorder(this.btnCollapseAll);
                }
                e.CanExecute = canExecute;
            }
        }

        /// <summary>
        /// Highlights one sort button with a 4-unit blue border and clears the other two. A null
        /// argument is ignored. Otherwise all three sort button fields must already be set, since
        /// they are not null-checked.
        /// </summary>
        public void SetBorder(Button btn)
        {
            if (btn == null)
            {
                return;
            }
            this.btnSortFN.BorderBrush = Brushes.Transparent;
            this.btnSortLN.BorderBrush = Brushes.Transparent;
            this.btnSortRS.BorderBrush = Brushes.Transparent;
            this.btnSortFN.BorderThickness = new Thickness(0);
            this.btnSortLN.BorderThickness = new Thickness(0);
            this.btnSortRS.BorderThickness = new Thickness(0);

            btn.BorderBrush = Brushes.Blue;
            btn.BorderThickness = new Thickness(4);
        }

        /// <summary>
        /// Static, so every instance of this control shares the same three command objects. Each
        /// instance adds its own bindings in GetChild.
        /// </summary>
        private static RoutedCommand CollapseAll = new RoutedCommand();
        private static RoutedCommand ExpandAll = new RoutedCommand();
        private static RoutedCommand RefreshList = new RoutedCommand();

        /// <summary>
        /// Same highlighting as SetBorder, but for the expand/collapse pair. Each of those two
        /// fields is null-checked here, unlike in SetBorder.
        /// </summary>
        public void SetExpandCollapseBorder(Button btn)
        {
            if (btn == null)
            {
                return;
            }
            if(this.btnExpandAll != null) {
                this.btnExpandAll.BorderBrush = Brushes.Transparent;
                this.btnExpandAll.BorderThickness = new Thickness(0);
            }
            if (this.btnCollapseAll != null)
            {
                this.btnCollapseAll.BorderBrush = Brushes.Transparent;
                this.btnCollapseAll.BorderThickness = new Thickness(0);
            }

            btn.BorderBrush = Brushes.Blue;
            btn.BorderThickness = new Thickness(4);
        }

        /// <summary>
        /// Reloads the cached tables, updates the counter and highlights the active sort button. It
        /// then reorders the existing tvPatient items in place by their stored keys. The tree is
        /// not rebuilt from the refreshed tables, so it keeps the patients it already had. Nothing
        /// is done when the patient table fails to load.
        /// </summary>
        public void SetSortOption()
        {
            DataCache.RefreshPatientTable();
            if(DataCache.PatientTable != null)
            {
                MyApp.AppMainWindow.myPatientSearchControl.UpdateCounter(DataCache.PatientTable.Rows.Count);
                DataCache.RefreshScanTable();
                DataCache.RefreshOrderTable();
                if (AppSettings.CurrentPatientSortMode == Model.PatientSortMode.CreatedDate)
                {
                    SetBorder(btnSortRS);
                    if (null != tvPatient) tvPatient.SortDescending(TreeViewPatientData => TreeViewPatientData.LastScannedDate);
                }
                else if (AppSettings.CurrentPatientSortMode == Model.PatientSortMode.LastName)
                {
                    SetBorder(btnSortLN);
                    if (null != tvPatient) tvPatient.Sort(TreeViewPatientData => TreeViewPatientData.LastNameFistName);
                }
                else if (AppSettings.CurrentPatientSortMode == Model.PatientSortMode.FirstName)
                {
                    SetBorder(btnSortFN);
                    if (null != tvPatient) tvPatient.Sort(TreeViewPatientData => TreeViewPatientData.FirstNameLastName);
                }
            }
        }

        /// <summary>
        /// WPF raises MouseDown once per click with a rising ClickCount. A double-click therefore
        /// runs the single-click branch first, which selects the item, before OpenScan or
        /// CompareScan reads SelectedItem.
        /// </summary>
        private void tbScan_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = Helper.VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (e.ClickCount == 1)
            {
                MyApp.AppMainWindow.ribbon.btnOpenScan.IsEnabled = true;
                MyApp.AppMainWindow.ribbon.btnDeleteScan.IsEnabled = true;
                MyApp.AppMainWindow.ribbon.btnEditPatient.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.btnDeletePatient.IsEnabled = false;
                // New Scan is enabled only if a gait plate or an Architech device is available.
                if(!AppSettings.IsGaitPlateAvailable && !AppSettings.IsArchitechAvailable)
                {
                    MyApp.AppMainWindow.ribbon.btnNewScan.IsEnabled = false;
                }
                else
                {
                    MyApp.AppMainWindow.ribbon.btnNewScan.IsEnabled = true;
                }
                if (null != treeViewItem)
                {
                    // Each single click toggles the scan item's expansion.
                    treeViewItem.IsExpanded = !treeViewItem.IsExpanded;
                    treeViewItem.IsSelected = true;
                    treeViewItem.AllowDrop = true; 
                }

            }
            else if (e.ClickCount == 2)
            {
                // Outside the Compare and Report tabs, an unset drop action becomes OpenScan, so a
                // double-click opens the scan. On those tabs it stays None and the call below
                // compares.
                if (!MyApp.AppMainWindow.ribbon.tabCompare.IsSelected && !MyApp.AppMainWindow.ribbon.tabReport.IsSelected)
                {
                    if (Functions.CommonScanFunctions.currentDropAction == Functions.DropAction.None)
                    {
                        Functions.CommonScanFunctions.currentDropAction = Functions.DropAction.OpenScan;
                    }
                }
                if (Functions.CommonScanFunctions.currentDropAction == Functions.DropAction.OpenScan)
                {
                    OpenScan();
                }
                else
                {
                    CompareScan();
                }
            }
        }

        /// <summary>
        /// A single click selects the patient and enables only the patient actions on the ribbon.
        /// The item found under the pointer is used without a null check. A double-click expands
        /// the patient, resets the expand/collapse buttons to both enabled with no highlight, and
        /// opens the patient editor.
        /// </summary>
        private void tbPatient_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = Helper.VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (e.ClickCount == 1)
            {
                treeViewItem.IsSelected = true;
                MyApp.AppMainWindow.ribbon.btnEditPatient.IsEnabled = true;
                MyApp.AppMainWindow.ribbon.btnDeletePatient.IsEnabled = true;
                MyApp.AppMainWindow.ribbon.btnDeleteScan.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.btnOpenScan.IsEnabled = false;
                if (!AppSettings.IsGaitPlateAvailable && !AppSettings.IsArchitechAvailable)
                {
                    MyApp.AppMainWindow.ribbon.btnNewScan.IsEnabled = false;
                }
                else
                {
                    MyApp.AppMainWindow.ribbon.btnNewScan.IsEnabled = true;
                }
            }
            else if (e.ClickCount == 2)
            {
                if (null != treeViewItem)
                {
                    treeViewItem.IsExpanded = true;
                    if (treeViewItem.IsExpanded == true)
                    {
                        if (null != this.btnExpandAll)
                            this.btnExpandAll.IsEnabled = true;
                        if (null != this.btnCollapseAll)
                            this.btnCollapseAll.IsEnabled = true;

                        if (null != this.imgExpandAll)
                            this.imgExpandAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/expand.png");
                        if (null != this.imgCollapseAll)
                            this.imgCollapseAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/collapse.png");

                        SetExpandCollapseBorder(new System.Windows.Controls.Button());
                    }

                }
                Functions.PatientFunctions.Edit(this);
            }
        }

        /// <summary>
        /// Return and Delete act on the selected patient or scan in the same way as the menu items.
        /// Marking the event handled keeps the TreeView from also processing the key.
        /// </summary>
        private void myPatientTreeView_KeyDown(object sender, KeyEventArgs e)
        {
            if (myPatientTreeView.SelectedItem == null)
                return;
            if (myPatientTreeView.SelectedItem.GetType() == typeof(TreeViewPatientData))
            {
                if (e.Key == Key.Return)
                {
                    Functions.PatientFunctions.Edit(this);
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete)
                {
                    Functions.PatientFunctions.Delete();
                    e.Handled = true;
                }
            }
            else if (myPatientTreeView.SelectedItem.GetType() == typeof(TreeViewScanData))
            {
                if (e.Key == Key.Return)
                {
                    if (Functions.CommonScanFunctions.currentDropAction == Functions.DropAction.OpenScan)
                    {
                        OpenScan();
                    }
                    else
                    {
                        CompareScan();
                    }
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete)
                {
                    miDelete_Click(null, null);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// A drag starts on any movement while the left button is down, with no minimum distance.
        /// </summary>
        private void tbScan_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                StartDrag(e);
            }
        }

        /// <summary>
        /// Adds a tree item for a newly created scan without reloading. The patient is matched on
        /// trimmed, lower-cased IDs, and only the first match is used. When no patient matches,
        /// nothing happens. The icon rules match those in LoadScans, but are read from the scan
        /// object instead of a row.
        /// </summary>
        public void AddScan(Facade.Scan objScan,bool loadfromDbFirst = false)
        {
            if (loadfromDbFirst) objScan.Load();

            List<TreeViewPatientData> tvps = tvPatient.Where(p => p.PatientId.ToLower().Trim() == objScan.PatientId.ToLower().Trim()).ToList();
            if (tvps.Count > 0)
            {
                List<DisplayScanImageIcon> imageIcons = new List<DisplayScanImageIcon>();
                string imagePath = "";
                if (objScan.TypeId == (int)ScanTypeId.OldGaitScan)
                {
                    imageIcons.Add(new DisplayScanImageIcon("/TCS;component/Images/oldgs.png", "Old Gait Scan"));
                    imagePath = "/TCS;component/Images/oldgs.png";
                }
                else if (objScan.TypeId == (int)ScanTypeId.NewGaitScan)
                {
                    if (objScan.HasDynamic)
                        imageIcons.Add(new DisplayScanImageIcon("/TCS;component/Images/newgs.png", "Dynamic Scan"));
                    if (objScan.HasStatic)
                        imageIcons.Add(new DisplayScanImageIcon("/TCS;component/Images/staticgs.png", "Static Scan"));
                    if (objScan.HasPostural)
                        imageIcons.Add(new DisplayScanImageIcon("/TCS;component/Images/posturalgs.png", "Postural Scan"));
                    imagePath = "/TCS;component/Images/newgs.png";
                }
                else if (objScan.TypeId == (int)ScanTypeId.Architech)
                {
                    imageIcons.Add(new DisplayScanImageIcon("/TCS;component/Images/flatbed.png", "Architech Scan"));
                    imagePath = "/TCS;component/Images/flatbed.png";
                }
                // RemoveScan nulls the collection when a patient's last scan is removed, so it is
                // recreated here.
                if (null == tvps[0].tvScanData)
                    tvps[0].tvScanData = new ObservableCollectionEx<TreeViewScanData>();
                TreeViewScanData tvsd = new TreeViewScanData(objScan.PatientId, objScan.ScanId, objScan.CreatedOn.ToString("MM/dd/yy hh:mm tt").Trim(), imagePath, (ScanTypeId)objScan.TypeId);
                tvsd.AddImageIcon(imageIcons, true);
                tvps[0].tvScanData.Add(tvsd);

                MyApp.AppMainWindow.ribbon.btnEditPatient.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.btnDeletePatient.IsEnabled = false;
            }
        }

        /// <summary>
        /// Removes one scan item by exact ScanId. The matched patient must still have a scan
        /// collection, because tvScanData is queried without a null check. When the last scan goes,
        /// the collection is set to null, which AddScan and the other null checks rely on.
        /// </summary>
        public void RemoveScan(string patientId, string scanId)
        {
            List<TreeViewPatientData> tvps = tvPatient.Where(p => p.PatientId.ToLower().Trim() == patientId.ToLower().Trim()).ToList();
            if (tvps.Count > 0)
            {
                List<TreeViewScanData> tvss = tvps[0].tvScanData.Where(p => p.ScanId == scanId).ToList();
                if (tvss.Count > 0)
                {
                    tvps[0].tvScanData.Remove(tvss[0]);

                    if(tvps[0].tvScanData.Count == 0)
                    {
                        tvps[0].tvScanData = null;
                    }

                    myPatientTreeView.ItemsSource = tvPatient;
                }
            }
        }

        /// <summary>
        /// Returns false only when the scan's order list holds an order with the same ScanId. An
        /// unknown patient or scan, or a scan with no orders, returns true.
        /// </summary>
        public Boolean CanDeleteScan(string patientId, string scanId)
        {
            List<TreeViewPatientData> tvps = tvPatient.Where(p => p.PatientId.ToLower().Trim() == patientId.ToLower().Trim()).ToList();
            if (tvps.Count > 0 && tvps[0].tvScanData != null)
            {
                List<TreeViewScanData> tvss = tvps[0].tvScanData.Where(p => p.ScanId == scanId).ToList();
                if (tvss.Count > 0)
                {
                    IEnumerable<TreeViewOrderData> tvosF = tvss[0].tvOrderData?.Where(p => p.ScanId == scanId);
                    if (tvosF != null && tvosF.Count() > 0)
                    {
                        List<TreeViewOrderData> tvos = tvosF.ToList();
                        if(tvos.Count > 0)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private void myPatientTreeView_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {

        }

        /// <summary>
        /// Losing focus with nothing selected disables New Scan, which needs a target patient.
        /// </summary>
        private void myPatientTreeView_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (myPatientTreeView.SelectedItem == null)
                MyApp.AppMainWindow.ribbon.btnNewScan.IsEnabled = false;
        }

        /// <summary>
        /// Inserts the new patient at the top whatever the sort mode, with the current user as
        /// doctor and the current time as its date. The names are formatted as in
        /// SetPatientTreeView, so firstName must be non-blank after trimming, or Substring(0, 1)
        /// throws.
        /// </summary>
        public void AddPatient(string PatientId, string firstName, string lastName)
        {
            tvPatient.Insert(0, new TreeViewPatientData(PatientId, Data.Globals.User.UserId, lastName.Trim().Replace("'", "''") + ", " + firstName.Trim().Replace("'", "''").Substring(0, 1).ToUpper() + ".", firstName.Trim().Replace("'", "''") + " " + lastName.Trim().Replace("'", "''"), lastName.Trim().Replace("'", "''") + ", " + firstName.Trim().Replace("'", "''"), lastName.Trim().Replace("'", "''") + "  . . .", DateTime.Now));
            myPatientTreeView.ItemsSource = tvPatient; //refresh
        }

        /// <summary>
        /// Updates the four display strings in place. Unlike AddScan, the ID match is exact and
        /// untrimmed, and a missing patient makes tvps[0] throw. The date is left alone and the
        /// list is not re-sorted.
        /// </summary>
        public void ModifyPatient(string PatientId, string firstName, string lastName)
        {
            List<TreeViewPatientData> tvps = tvPatient.Where(p => p.PatientId == PatientId).ToList();
            tvps[0].LastNameFistName = lastName.Trim().Replace("'", "''") + ", " + firstName.Trim().Replace("'", "''");
            tvps[0].LastNameInitials = lastName.Trim().Replace("'", "''") + ", " + firstName.Trim().Replace("'", "''").Substring(0, 1).ToUpper() + ".";
            tvps[0].FirstNameLastName = firstName.Trim().Replace("'", "''") + " " + lastName.Trim().Replace("'", "''");
            tvps[0].LastName3Dot = lastName.Trim().Replace("'", "''") + "  . . .";
        }

        /// <summary>
        /// Removes every item with that exact ID. The tree is unbound when the list becomes empty
        /// and re-bound otherwise.
        /// </summary>
        public void RemovePatient(string PatientId)
        {
            List<TreeViewPatientData> tvps = tvPatient.Where(p => p.PatientId == PatientId).ToList();
            for(int i = 0; i < tvps.Count; i++)
            {
                tvPatient.Remove(tvps[i]);
            }
            if (tvPatient.Count == 0)
            {
                myPatientTreeView.ItemsSource = null;
            }
            else
            {
                myPatientTreeView.ItemsSource = tvPatient;
            }
        }

        /// <summary>
        /// Returns false when any scan of the patient has an order with a matching ScanId, compared
        /// case-insensitively. Patients without scans, or with no such orders, return true.
        /// </summary>
        public Boolean CanDeletePatient( string patientId) 
        {
            List<TreeViewPatientData> tvps = tvPatient.Where(p => p.PatientId.ToLower().Trim() == patientId.ToLower().Trim()).ToList();
            for (int i = 0; i < tvps.Count; i++)
            {
                if (tvps[i].tvScanData == null)
                    continue;
                List<TreeViewScanData> tvsData = tvps[i].tvScanData.Where(p => p.PatientId.ToLower() == patientId.ToLower()).ToList();
                if(tvsData.Count > 0)
                {
                    for(int j= 0; j < tvsData.Count; j++)
                    {
                        if (tvsData[j].tvOrderData != null)
                        {
                            List<TreeViewOrderData> tvodList = tvsData[j].tvOrderData.Where(p => p.ScanId.ToLower() == tvsData[j].ScanId.ToLower()).ToList();
                            if (tvodList.Count > 0)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// New Scan follows device availability alone, whether a patient or a scan is selected.
        /// </summary>
        private void myPatientTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!AppSettings.IsGaitPlateAvailable && !AppSettings.IsArchitechAvailable)
            {
                MyApp.AppMainWindow.ribbon.btnNewScan.IsEnabled = false;
            }
            else
            {
                MyApp.AppMainWindow.ribbon.btnNewScan.IsEnabled = true;
            }
        }

        /// <summary>
        /// Expands the item under a double-click. The MouseDown handlers on the item's text also
        /// see this click.
        /// </summary>
        private void myPatientTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = Helper.VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (null != treeViewItem)
            {
                treeViewItem.IsExpanded = true;
            }
        }

        /// <summary>
        /// Every patient with that exact, case-sensitive ID is marked selected.
        /// </summary>
        public void SelectPatient(string PatientId)
        {
            List<TreeViewPatientData> tvps = tvPatient.Where(p => p.PatientId == PatientId).ToList();
            for (int i = 0; i < tvps.Count; i++)
            {
                tvps[i].IsSelected = true;
            }
        }

        /// <summary>
        /// Patients are matched by exact, case-sensitive ID here, unlike the trimmed, lower-cased
        /// match in AddScan and RemoveScan.
        /// </summary>
        public void SelectScan(string PatientId, string ScanId)
        {
            List<TreeViewPatientData> tvps = tvPatient.Where(p => p.PatientId == PatientId).ToList();
            for (int i = 0; i < tvps.Count; i++)
            {
                // The matching patient is expanded so its scan children can be shown.
                tvps[i].IsExpanded = true;
                List<TreeViewScanData> tvss = tvps[i].tvScanData.Where(s =>  s.ScanId == ScanId).ToList();
                for (int j = 0; j < tvss.Count; j++)
                {
                    tvss[i].IsExpanded = true;
                    tvss[i].IsSelected = true;
                }
            }
        }

        private void miNewOrder_Click(object sender, RoutedEventArgs e)
        {
            Functions.OrderFunctions.New(1);
        }
    }
}
