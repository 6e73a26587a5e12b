/*
 * Shows a tree of patients, their scans, and each scan's orders and review comments, and runs the
 * panel's sort, expand/collapse and refresh buttons. SetPatientTreeView takes the patient
 * collection of the main window's scan list control and hangs order and review child nodes under
 * each scan, using ScanId-grouped rows from the DataCache order and review tables. SetTreeView
 * runs that build, then binds the tree, highlights the button for
 * AppSettings.CurrentPatientSortMode, re-enables the panel buttons and collapses all nodes. The
 * panel buttons sit inside the expander, so GetChild finds them by walking the visual tree when
 * the expander loads, and the button and image fields stay null until then. Mouse, keyboard and
 * selection handlers switch ribbon buttons on the main window and pass the work on to
 * OrderFunctions and PatientFunctions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Data;
using Facade;
using Model;
using OBDAVIO.Functions;
using TeltaTec.Resources;

namespace OBDAVIO
{
    public partial class PatientsOrderListExpanderControl : UserControl
    {
        /// <summary>
        /// Static commands shared by every instance. GetChild adds a CommandBinding for each to
        /// this control once it finds the matching button, so the button's Command reaches the
        /// Execute and CanExecute handlers below.
        /// </summary>
        private static readonly RoutedCommand CollapseAll = new RoutedCommand();
        private static readonly RoutedCommand ExpandAll = new RoutedCommand();
        private static readonly RoutedCommand RefreshList = new RoutedCommand();
        /// <summary>
        /// Root of the tree's items. SetPatientTreeView replaces this reference with the scan list
        /// control's collection, so after a build both controls hold the same patient and scan node
        /// objects, and clearing it here also empties that control's list.
        /// </summary>
        public ObservableCollectionEx<TreeViewPatientData> tvPatient = new ObservableCollectionEx<TreeViewPatientData>();

        public PatientsOrderListExpanderControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the build and then the UI update, both at once on the calling thread, passing null
        /// for arguments that neither handler reads. The order matters: binding ItemsSource and
        /// collapsing all nodes need tvPatient filled first.
        /// </summary>
        public void SetTreeView()
        {
            worker_DoWork(null, null);
            worker_RunWorkerCompleted(null, null);
        }

        /// <summary>
        /// Empties the tree from the bottom up: first each scan's order collection, then each
        /// patient's scan collection, then the root, setting each to null. After this call
        /// tvPatient is null, and the two CanExecute handlers check for that and report false.
        /// </summary>
        public void Dispose()
        {
            if (tvPatient != null)
            {
                foreach (TreeViewPatientData p in tvPatient)
                {
                    if (p.tvScanData != null)
                    {
                        foreach (TreeViewScanData s in p.tvScanData)
                        {
                            if (s.tvOrderData != null)
                            {
                                s.tvOrderData.Clear();
                                s.tvOrderData = null;
                            }
                        }
                        p.tvScanData.Clear();
                        p.tvScanData = null;
                    }
                }
                tvPatient.Clear();
                tvPatient = null;
            }
        }

        /// <summary>
        /// Built like a BackgroundWorker handler but called directly by SetTreeView; sender and e
        /// are not used.
        /// </summary>
        void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            SetPatientTreeView();
        }

        /// <summary>
        /// Called after the build. The null checks below are needed because the button and image
        /// fields are only set once the expander's Loaded handler has run GetChild. Refresh
        /// disables btnRefresh before rebuilding, and this method turns it back on.
        /// </summary>
        void worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            myPatientTreeView.ItemsSource = tvPatient;

            // A sort mode other than these three leaves every sort button without a border.
            // SetBorder returns at once when the chosen field is still null.
            if (AppSettings.CurrentPatientSortMode == PatientSortMode.CreatedDate)
            {
                SetBorder(btnSortRS);
            }
            else if (AppSettings.CurrentPatientSortMode == PatientSortMode.LastName)
            {
                SetBorder(btnSortLN);
            }
            else if (AppSettings.CurrentPatientSortMode == PatientSortMode.FirstName)
            {
                SetBorder(btnSortFN);
            }

            if (btnSortFN != null) btnSortFN.IsEnabled = true;
            if (btnSortLN != null) btnSortLN.IsEnabled = true;
            if (btnSortRS != null) btnSortRS.IsEnabled = true;
            if (btnRefresh != null) btnRefresh.IsEnabled = true;

            if (imgSortFN != null) imgSortFN.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/sortby_first.png");
            if (imgSortLN != null) imgSortLN.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/sortby_last.png");
            if (imgSortRS != null) imgSortRS.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/sortby_cal.png");

            // The system settings ribbon button is switched on whenever a build finishes.
            MyApp.AppMainWindow.ribbon.btnSystemSettings.IsEnabled = true;

            // CollapseAllExecute walks myPatientTreeView.Items, so it has to come after the
            // ItemsSource assignment above. It leaves Expand All enabled and Collapse All
            // disabled, with Collapse All bordered.
            CollapseAllExecute(null, null);
        }


        /// <summary>
        /// Adds order and review nodes under every scan that is already in the patient nodes; it
        /// never creates patient or scan nodes itself. Each DataCache table is first grouped by
        /// ScanId into a dictionary, so each scan needs one lookup instead of a scan of the whole
        /// table. GroupBy makes the keys unique, but a row whose ScanId is null would make
        /// ToDictionary throw, since dictionary keys can't be null.
        /// </summary>
        public void SetPatientTreeView()
        {
            // Breakout Scans and Orders...
            Dictionary<string, DataRow[]> scanOrderList = DataCache.OrderTable.Rows
                .Cast<DataRow>()
                    .Select(row => new { row, sId = row.Field<string>("ScanId") })
                        .GroupBy(a => a.sId, a => a.row)
                            .Select(g => g)
                                .ToDictionary(g => g.Key, g => g.ToArray());

            // Breakout Scans and Reviwes...
            Dictionary<string, DataRow[]> scanReviewList = DataCache.ReviewTable.Rows
                .Cast<DataRow>()
                    .Select(row => new { row, sId = row.Field<string>("ScanId") })
                        .GroupBy(a => a.sId, a => a.row)
                            .Select(g => g)
                                .ToDictionary(g => g.Key, g => g.ToArray());



            // If the shared collection is empty, the scan list control's LoadAllPatients is
            // called; tvPatient still refers to the collection taken on the line above.
            tvPatient = MyApp.AppMainWindow.myPatientsScanListExpanderControl.tvPatient;
            if (tvPatient.Count == 0)
                MyApp.AppMainWindow.myPatientsScanListExpanderControl.LoadAllPatients();

            // Patients are processed in parallel, and each pass only adds to the collections of
            // that patient's own scans.
            System.Threading.Tasks.Parallel.ForEach(tvPatient, (patient) =>
            {
                // Keeps the non-null scans whose PatientId equals the patient's trimmed id; only
                // the patient side is trimmed, so a patient id "P1 " matches a scan with "P1", but
                // a scan with "P1 " is skipped. ToList takes a copy, so adding children below
                // doesn't change what is being looped over.
                List<TreeViewScanData> scanList = patient.tvScanData.Where(q => q != null && q.PatientId == patient.PatientId.Trim()).ToList();

                foreach (TreeViewScanData scanData in scanList)
                {
                    string sId = scanData.ScanId;

                    if (scanOrderList.ContainsKey(sId))
                    {
                        DataRow[] rows = scanOrderList[sId];
                        foreach (DataRow r in rows)
                        {
                            // OrderDate must convert to a DateTime; a DBNull value makes
                            // Convert.ToDateTime throw. The label format gives a two-digit month,
                            // day and year, then the 12-hour time with an AM/PM marker.
                            DateTime dt = Convert.ToDateTime(r["OrderDate"]);
                            // A DBNull AdditionalOrderInfo becomes 0.
                            // myPatientTreeView_SelectedItemChanged later turns Print Label on
                            // only for the values 2 and 4.
                            TreeViewOrderData tvOrderData = new TreeViewOrderData(r["PatientId"].ToString().Trim(), r["ScanId"].ToString().Trim(), r["OrderId"].ToString().Trim(),
                                (r["AdditionalOrderInfo"] == DBNull.Value) ? 0 : Convert.ToInt32(r["AdditionalOrderInfo"]), dt.ToString("MM/dd/yy hh:mm tt").Trim(), "/TCS;component/Images/Order_bullet.png", scanData);

                            // Each order goes into two lists: into the combined tvOrder_ReviewData
                            // list wrapped with Type "Order", and into tvOrderData.
                            // RemoveReviewNode and SelectReviewNode search the combined list by
                            // ScanId and the Type string, so Type must always come from
                            // ViewItemType.ToString().
                            scanData.tvOrder_ReviewData.Add(new TreeViewOrder_ReviewData()
                            {
                                ScanId = tvOrderData.ScanId,
                                Type = ViewItemType.Order.ToString(),
                                tvOrderDataItem = tvOrderData
                            });
                            scanData.tvOrderData.Add(tvOrderData);
                        }
                    }

                    // Scans with no review rows get no review node.
                    if (scanReviewList.ContainsKey(sId))
                    {
                        DataRow[] Review_Comments = scanReviewList[sId];
                        if (Review_Comments.Count() > 0)
                        {
                            // Because of the break, each scan gets at most one review node from
                            // the first matching row. AddReviewNode follows the same one-row rule.
                            foreach (DataRow r in Review_Comments)
                            {
                                // UpdatedOn, not a creation date, supplies the time shown on the
                                // review node; a DBNull value throws, as with OrderDate.
                                DateTime dt = Convert.ToDateTime(r["UpdatedOn"]);
                                TreeViewReviewCommentData tvOrderData = new TreeViewReviewCommentData(r["ScanId"].ToString().Trim(), r["CommentId"].ToString().Trim(),
                                dt.ToString("MM/dd/yy hh:mm tt").Trim(), "/TCS;component/Images/ReviewsHistory16.png", scanData);

                                // Reviews are stored twice, like orders: with Type "Review" in the
                                // combined list and again in tvReviewData.
                                scanData.tvOrder_ReviewData.Add(new TreeViewOrder_ReviewData()
                                {
                                    ScanId = tvOrderData.ScanId,
                                    Type = ViewItemType.Review.ToString(),
                                    tvReviewDataItem = tvOrderData
                                });

                                scanData.tvReviewData.Add(tvOrderData);
                                break; //just first row for now
                            }
                        }
                    }
                }
            });
        }



        /// <summary>
        /// Finds the TreeViewItem that holds the mouse source and starts a Move drag whose payload
        /// is the scan id under the format name "Scan". DoDragDrop blocks until the drop ends, and
        /// its result is not used. It is only called from tbScan_PreviewMouseMove, so the node
        /// under the mouse is expected to be a TreeViewScanData.
        /// </summary>
        private void StartDrag(MouseEventArgs e)
        {
            TreeViewItem item = Helper.VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            TreeViewScanData itemData = item.DataContext as TreeViewScanData;


            // Package the data.
            DataObject data = new DataObject("Scan", itemData.ScanId);
            // Initiate the drag-and-drop operation
            DragDropEffects de = DragDrop.DoDragDrop(this, data, DragDropEffects.Move);
        }


        /// <summary>
        /// Only checks that some node is selected, so a node of any type gets past the message and
        /// reaches OrderFunctions.Open.
        /// </summary>
        private void OpenOrder()
        {
            if (myPatientTreeView.SelectedItem == null)
            {
                MessageBox.Show(Strings.OBDAVIO_PatientsOrderListExpanderControl_Message_PleaseSelectAScan, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
                OrderFunctions.Open();
        }


        /// <summary>
        /// Uses the same selection check as OpenOrder and then calls OrderFunctions.New with the
        /// value 2.
        /// </summary>
        private void NewOrder()
        {
            if (myPatientTreeView.SelectedItem == null)
            {
                MessageBox.Show(Strings.OBDAVIO_PatientsOrderListExpanderControl_Message_PleaseSelectAScan, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            OrderFunctions.New(2);
        }


        /// <summary>
        /// Starts a new order through NewOrder rather than opening anything.
        /// </summary>
        private void miOpenScan_Click(object sender, RoutedEventArgs e)
        {
            NewOrder();
        }


        private void miCreateReview_Click(object sender, RoutedEventArgs e)
        {
            NewReview();

        }


        /// <summary>
        /// Reads the selected node through the main window's myPatientsOrderListExpanderControl
        /// reference instead of this. Only a selected scan node opens the dialog; patient, order or
        /// review nodes do nothing. Globals.OriginalScanId is set before Show, together with the
        /// scan id, the user id and the name and date filled in by GetPateintName_ScanDate.
        /// </summary>
        private void NewReview()
        {
            TreeViewScanData scanData = MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView.SelectedItem as TreeViewScanData;
            if (scanData != null)
            {
                ScanReviewDialog dialog = new ScanReviewDialog();
                GetPateintName_ScanDate(scanData, dialog);
                Data.Globals.OriginalScanId = scanData.ScanId;
                dialog.ScanId = scanData.ScanId;
                dialog.UserId = Data.Globals.User.UserId;
                dialog.GotoReview = true;
                dialog.BackGroundLayer = Helper.LoadGrayBackground();
                dialog.Show();
            }
        }

        /// <summary>
        /// Filters the cached patient and scan tables with expressions built from the node's
        /// PatientId and ScanId, and takes the first match of each. A null table or no match leaves
        /// that dialog field as it was.
        /// </summary>
        private static void GetPateintName_ScanDate(TreeViewScanData item, ScanReviewDialog dialog)
        {
            DataRow[] patientTableRow = DataCache.PatientTable == null ? null : DataCache.PatientTable.Select("PatientId = '" + item.PatientId + "'");
            if (patientTableRow != null && patientTableRow.Length > 0) dialog.patientName = patientTableRow[0]["FULLNAME"].ToString();

            DataRow[] scanRowArray = DataCache.ScanTable == null ? null : DataCache.ScanTable.Select("ScanId = '" + item.ScanId + "' AND PatientId = '" + item.PatientId + "'");
            if (scanRowArray != null && scanRowArray.Length > 0) dialog.scandate = scanRowArray[0]["LASTSCANNEDDATE"].ToString();
        }


        /// <summary>
        /// Turns on drop handling for the whole control once it is loaded.
        /// </summary>
        private void PatientsListExpander_Loaded(object sender, RoutedEventArgs e)
        {
            //Allows DAD from here
            this.AllowDrop = true;
        }

        private void miDeleteExistingPatient_Click(object sender, RoutedEventArgs e)
        {

            PatientFunctions.Delete();
        }

        private void miEditExistingPatient_Click(object sender, RoutedEventArgs e)
        {
            PatientFunctions.Edit(this);
        }

        /// <summary>
        /// Each sort button only saves its mode in AppSettings; SetSortOption then reorders the
        /// list and moves the highlight.
        /// </summary>
        private void btnSortFN_Click(object sender, RoutedEventArgs e)
        {
            AppSettings.CurrentPatientSortMode = PatientSortMode.FirstName;
            SetSortOption();
        }

        private void btnSortLN_Click(object sender, RoutedEventArgs e)
        {
            AppSettings.CurrentPatientSortMode = PatientSortMode.LastName;
            SetSortOption();
        }

        private void btnSortRS_Click(object sender, RoutedEventArgs e)
        {
            AppSettings.CurrentPatientSortMode = PatientSortMode.CreatedDate;
            SetSortOption();
        }

        /// <summary>
        /// The buttons live inside the expander and are not reachable as generated fields, so
        /// GetChild looks them up here. Until this runs, the command bindings don't exist and the
        /// button fields are null. SetSortOption then applies the saved sort.
        /// </summary>
        private void myExpander_Loaded(object sender, RoutedEventArgs e)
        {
            var expdr = (Expander)sender;

            GetChild(expdr);

            SetSortOption();
        }

        /// <summary>
        /// Filled in by GetChild from the expander's visual tree; each stays null if no button or
        /// image with that name is found.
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
        /// Taken from the context menu of the scan text block clicked in tbScan_MouseDown.
        /// </summary>
        public MenuItem miCreateReview;

        /// <summary>
        /// Searches the visual tree depth first. Buttons are matched by Name and are not searched
        /// further, so their images are found with Helper.FindChild; every other element is
        /// searched recursively. The early return below only ends the current level, and the levels
        /// above it go on looping over their remaining children.
        /// </summary>
        void GetChild(DependencyObject exp)
        {
            int count = VisualTreeHelper.GetChildrenCount(exp);
            for (int i = 0; i < count; i++)
            {
                var ctrl = VisualTreeHelper.GetChild(exp, i);

                if (ctrl.GetType() == typeof(Button))
                {
                    var btn = VisualTreeHelper.GetChild(exp, i) as Button;

                    if (btn.Name == "btnSortFN")
                    {
                        btnSortFN = btn;
                        imgSortFN = Helper.FindChild<Image>(btn, "imgSortFN");
                    }

                    else if (btn.Name == "btnSortLN")
                    {
                        btnSortLN = btn;
                        imgSortLN = Helper.FindChild<Image>(btn, "imgSortLN");
                    }

                    else if (btn.Name == "btnSortRS")
                    {
                        btnSortRS = btn;
                        imgSortRS = Helper.FindChild<Image>(btn, "imgSortRS");
                    }

                    else if (btn.Name == "btnExpandAll")
                    {
                        btnExpandAll = btn;
                        imgExpandAll = Helper.FindChild<Image>(btn, "imgExpandAll");

                        // Adding the binding to this control lets the command routed up from the
                        // button reach ExpandAllExecute. ExpandAllCanExecute also changes the
                        // button's enabled state and icon each time WPF asks it.
                        CommandBinding exAllCommandBinding = new CommandBinding(ExpandAll, ExpandAllExecute, ExpandAllCanExecute);
                        this.CommandBindings.Add(exAllCommandBinding);

                        btnExpandAll.Command = ExpandAll;
                    }

                    else if (btn.Name == "btnCollapseAll")
                    {
                        btnCollapseAll = btn;
                        imgCollapseAll = Helper.FindChild<Image>(btn, "imgCollapseAll");

                        CommandBinding cxAllCommandBinding = new CommandBinding(CollapseAll, CollapseAllExecute, CollapseAllCanExecute);
                        this.CommandBindings.Add(cxAllCommandBinding);

                        btnCollapseAll.Command = CollapseAll;
                    }

                    else if (btn.Name == "btnRefresh")
                    {
                        btnRefresh = btn;
                        imgRefresh = Helper.FindChild<Image>(btn, "imgRefresh");

                        CommandBinding cxAllCommandBinding = new CommandBinding(RefreshList, RefreshExecute, RefreshCanExecute);
                        this.CommandBindings.Add(cxAllCommandBinding);

                        btnRefresh.Command = RefreshList;
                    }

                    // Returns once all six buttons are found. The images aren't checked, so a
                    // missing image is left null.
                    if (btnSortFN != null && btnSortLN != null && btnSortRS != null && btnExpandAll != null && btnCollapseAll != null && btnRefresh != null)
                    {
                        return;
                    }
                }
                else
                {
                    GetChild(ctrl);
                }
            }
        }

        #region Refresh Command
        private void RefreshExecute(object sender, ExecutedRoutedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Reloads the patient table first; the scan, order and review tables are only reloaded
        /// when a patient table exists. The button is disabled before the synchronous rebuild, and
        /// worker_RunWorkerCompleted turns it back on at the end.
        /// </summary>
        public void Refresh()
        {
            DataCache.RefreshPatientTable();

            if (DataCache.PatientTable != null)
            {
                DataCache.RefreshScanTable();
                DataCache.RefreshOrderTable();
                DataCache.RefreshReviewTable();
            }




            // When tvPatient already refers to the scan list control's collection, this leaves
            // that collection empty, so SetPatientTreeView calls LoadAllPatients to fill it again.
            tvPatient.Clear();

            if (btnRefresh != null) btnRefresh.IsEnabled = false;

            SetTreeView();
        }

        /// <summary>
        /// Refresh can always run.
        /// </summary>
        private void RefreshCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        #endregion Refresh Command

        #region ExpandAll Command
        /// <summary>
        /// Sets IsExpanded on every patient node and on each of its scans, then disables Expand
        /// All, enables Collapse All, swaps both icons and borders the Expand All button.
        /// </summary>
        private void ExpandAllExecute(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (TreeViewPatientData p in myPatientTreeView.Items)
            {
                p.IsExpanded = true;

                if (p.tvScanData.Any())
                {
                    foreach (TreeViewScanData s in p.tvScanData)
                    {
                        s.IsExpanded = true;
                    }
                }
            }

            if (btnExpandAll != null) btnExpandAll.IsEnabled = false;
            if (btnCollapseAll != null) btnCollapseAll.IsEnabled = true;

            if (imgExpandAll != null) imgExpandAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/expand_off.png");
            if (imgCollapseAll != null) imgCollapseAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/collapse.png");

            SetExpandCollapseBorder(btnExpandAll);
        }

        /// <summary>
        /// Expand All is available when any patient node is collapsed; only patient nodes are
        /// checked, not scans. For example, with three patients and one of them collapsed, it
        /// returns true, enables the button, shows expand.png and clears the borders. WPF calls
        /// this again whenever it rechecks commands, so the button state follows the tree without
        /// any other code.
        /// </summary>
        private void ExpandAllCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (tvPatient == null)
            {
                e.CanExecute = false;
                return;
            }

            bool toExecute = tvPatient.Any(p => !p.IsExpanded);

            if (toExecute)
            {
                if (btnExpandAll != null) btnExpandAll.IsEnabled = true;
                if (imgExpandAll != null) imgExpandAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/expand.png");
                // Passing a fresh Button that is not in the tree clears both real borders; the
                // blue border goes on a control that is never shown.
                SetExpandCollapseBorder(new Button());
            }
            else
            {
                if (btnExpandAll != null) btnExpandAll.IsEnabled = false;
                if (imgExpandAll != null) imgExpandAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/expand_off.png");
                SetExpandCollapseBorder(btnExpandAll);
            }

            e.CanExecute = toExecute;
        }
        #endregion ExpandAll Command

        #region CollapseAll Command
        /// <summary>
        /// Mirrors ExpandAllExecute, but collapses every node and skips null scans. It ends with
        /// Expand All enabled and Collapse All disabled and bordered.
        /// </summary>
        private void CollapseAllExecute(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (TreeViewPatientData p in myPatientTreeView.Items)
            {
                p.IsExpanded = false;

                if (p.tvScanData.Any())
                {
                    foreach (TreeViewScanData s in p.tvScanData)
                    {
                        if (s != null)
                        {
                            s.IsExpanded = false;
                        }
                    }
                }
            }

            if (btnExpandAll != null) btnExpandAll.IsEnabled = true;
            if (btnCollapseAll != null) btnCollapseAll.IsEnabled = false;

            if (imgExpandAll != null) imgExpandAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/expand.png");
            if (imgCollapseAll != null) imgCollapseAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/collapse_off.png");

            SetExpandCollapseBorder(btnCollapseAll);
        }

        /// <summary>
        /// Collapse All is available when at least one patient node is expanded; like
        /// ExpandAllCanExecute, it ignores scan nodes and updates the button and icon each time WPF
        /// asks it.
        /// </summary>
        private void CollapseAllCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (tvPatient == null)
            {
                e.CanExecute = false;
                return;
            }

            bool toExecute = tvPatient.Any(p => p.IsExpanded);

            if (toExecute)
            {
                if (btnCollapseAll != null) btnCollapseAll.IsEnabled = true;
                if (imgCollapseAll != null) imgCollapseAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/collapse.png");
                SetExpandCollapseBorder(new Button());
            }
            else
            {
                if (btnCollapseAll != null) btnCollapseAll.IsEnabled = false;
                if (imgCollapseAll != null) imgCollapseAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/collapse_off.png");
                SetExpandCollapseBorder(btnCollapseAll);
            }

            e.CanExecute = toExecute;
        }
        #endregion CollapseAll Command

        /// <summary>
        /// Gives the chosen sort button a 4-pixel blue border after clearing all three. Only btn is
        /// checked for null; the three sort fields are used directly, so GetChild must have found
        /// each of them first.
        /// </summary>
        public void SetBorder(Button btn)
        {
            if (btn == null)
                return;

            btnSortFN.BorderBrush = System.Windows.Media.Brushes.Transparent;
            btnSortLN.BorderBrush = System.Windows.Media.Brushes.Transparent;
            btnSortRS.BorderBrush = System.Windows.Media.Brushes.Transparent;

            btnSortFN.BorderThickness = new Thickness(0, 0, 0, 0);
            btnSortLN.BorderThickness = new Thickness(0, 0, 0, 0);
            btnSortRS.BorderThickness = new Thickness(0, 0, 0, 0);

            btn.BorderBrush = System.Windows.Media.Brushes.Blue;
            btn.BorderThickness = new Thickness(4, 4, 4, 4);
        }

        /// <summary>
        /// Same border switch for Expand All and Collapse All, but each field is checked for null
        /// here.
        /// </summary>
        public void SetExpandCollapseBorder(Button btn)
        {
            if (btn == null)
                return;

            if (btnExpandAll != null)
            {
                btnExpandAll.BorderBrush = System.Windows.Media.Brushes.Transparent;
                btnExpandAll.BorderThickness = new Thickness(0, 0, 0, 0);
            }

            if (btnCollapseAll != null)
            {
                btnCollapseAll.BorderBrush = System.Windows.Media.Brushes.Transparent;
                btnCollapseAll.BorderThickness = new Thickness(0, 0, 0, 0);
            }

            btn.BorderBrush = System.Windows.Media.Brushes.Blue;
            btn.BorderThickness = new Thickness(4, 4, 4, 4);
        }

        /// <summary>
        /// Does nothing until the patient table has been loaded. It reloads the patient, scan and
        /// order tables (not reviews) and updates the search control's counter with the patient row
        /// count. It then reorders the existing patient nodes in place; the tree is not rebuilt, so
        /// it shows no new rows from the reloaded tables. CreatedDate mode sorts by
        /// LastScannedDate, newest first.
        /// </summary>
        public void SetSortOption()
        {
            if (DataCache.PatientTable != null)
            {
                DataCache.RefreshPatientTable();
                MyApp.AppMainWindow.myPatientSearchControl.UpdateCounter(DataCache.PatientTable.Rows.Count);

                DataCache.RefreshScanTable();
                DataCache.RefreshOrderTable();

                if (AppSettings.CurrentPatientSortMode == PatientSortMode.CreatedDate)
                {
                    SetBorder(btnSortRS);
                    if (tvPatient != null)
                    {
                        tvPatient.SortDescending(TreeViewPatientData => TreeViewPatientData.LastScannedDate);
                    }
                }
                else if (AppSettings.CurrentPatientSortMode == PatientSortMode.LastName)
                {
                    SetBorder(btnSortLN);
                    if (tvPatient != null)
                    {
                        tvPatient.Sort(TreeViewPatientData => TreeViewPatientData.LastNameFistName);
                    }
                }
                else if (AppSettings.CurrentPatientSortMode == PatientSortMode.FirstName)
                {
                    SetBorder(btnSortFN);
                    if (tvPatient != null)
                    {
                        tvPatient.Sort(TreeViewPatientData => TreeViewPatientData.FirstNameLastName);
                    }
                }
            }
        }

        /// <summary>
        /// A double click raises this handler twice: first with ClickCount 1, which toggles
        /// expansion, and then with ClickCount 2, which selects the Order tab and starts a new
        /// order.
        /// </summary>
        private void tbScan_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = Helper.VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;

            if (e.ClickCount == 1)
            {
                MyApp.AppMainWindow.ribbon.btnOpenOrder.IsEnabled = false;
                // Print Label copies Open Order's value, which was just set to false, so both end
                // up disabled.
                MyApp.AppMainWindow.ribbon.btnPrintLabel.IsEnabled = MyApp.AppMainWindow.ribbon.btnOpenOrder.IsEnabled;
                MyApp.AppMainWindow.ribbon.btnOrderSendScanToReview.IsEnabled = true;

                MyApp.AppMainWindow.ribbon.btnReviewSendScanToReview.IsEnabled = true;

                if (e.OriginalSource is TextBlock)
                {
                    // Takes the second item of the clicked text block's context menu, so that menu
                    // needs at least two items.
                    if (((TextBlock)e.OriginalSource).ContextMenu.Items[1] is MenuItem)
                    {
                        miCreateReview = (MenuItem)((TextBlock)e.OriginalSource).ContextMenu.Items[1];
                        if (miCreateReview.Name == "miCreateReview")
                        {
                            if (item.Header is TreeViewScanData)
                            {
                                TreeViewScanData scanData = (TreeViewScanData)item.Header;
                                bool scanReviewd = false;

                                // The review menu item is disabled unless one of the scan's icons
                                // has an image source containing one of these two file names. This
                                // handler only ever sets it to false and leaves it as it is when a
                                // match is found.
                                foreach (DisplayScanImageIcon iconData in scanData.DisplayScanImageIcons)
                                {
                                    if (iconData.ImageSource.Contains("oldgs.png") || iconData.ImageSource.Contains("newgs.png"))
                                    {
                                        scanReviewd = true;
                                        break;
                                    }
                                }

                                if (!scanReviewd)
                                {
                                    miCreateReview.IsEnabled = false;
                                }
                            }
                        }
                    }
                }

                if (item != null)
                {
                    // A single click toggles the node and allows drops on it.
                    item.IsExpanded = !item.IsExpanded;
                    item.AllowDrop = true;
                }
            }
            else if (e.ClickCount == 2)
            {
                if (!MyApp.AppMainWindow.ribbon.tabOrder.IsSelected)
                    MyApp.AppMainWindow.ribbon.tabOrder.IsSelected = true;

                NewOrder();
            }
        }

        /// <summary>
        /// A single click selects the patient and disables the Open Order, Print Label and both
        /// Send To Review ribbon buttons. A double click expands the node, enables both Expand All
        /// and Collapse All with neither bordered, and then opens the patient editor.
        /// </summary>
        private void tbPatient_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = Helper.VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;

            if (e.ClickCount == 1)
            {
                item.IsSelected = true;
                MyApp.AppMainWindow.ribbon.btnOpenOrder.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.btnPrintLabel.IsEnabled = MyApp.AppMainWindow.ribbon.btnOpenOrder.IsEnabled;
                MyApp.AppMainWindow.ribbon.btnOrderSendScanToReview.IsEnabled = false;
                MyApp.AppMainWindow.ribbon.btnReviewSendScanToReview.IsEnabled = false;
            }
            else if (e.ClickCount == 2)
            {
                if (item != null)
                {
                    item.IsExpanded = true;

                    if (item.IsExpanded)
                    {
                        if (btnExpandAll != null) btnExpandAll.IsEnabled = true;
                        if (btnCollapseAll != null) btnCollapseAll.IsEnabled = true;

                        if (imgExpandAll != null) imgExpandAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/expand.png");
                        if (imgCollapseAll != null) imgCollapseAll.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/collapse.png");

                        SetExpandCollapseBorder(new Button());
                    }
                }

                PatientFunctions.Edit(this);
            }
        }

        /// <summary>
        /// Keys only act on the selected node's exact type. On a patient node, Enter edits and
        /// Delete deletes; on a scan node, Enter starts a new order. Handled stops the key from
        /// going on to other handlers, and other node types ignore keys.
        /// </summary>
        private void myPatientTreeView_KeyDown(object sender, KeyEventArgs e)
        {
            if (myPatientTreeView.SelectedItem == null)
                return;

            if (myPatientTreeView.SelectedItem.GetType() == typeof(TreeViewPatientData))
            {
                if (e.Key == Key.Return)
                {
                    PatientFunctions.Edit(this);
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete)
                {
                    PatientFunctions.Delete();
                    e.Handled = true;
                }
            }
            else if (myPatientTreeView.SelectedItem.GetType() == typeof(TreeViewScanData))
            {
                if (e.Key == Key.Return)
                {
                    NewOrder();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// A drag starts on any move with the left button held; there is no minimum distance before
        /// it begins.
        /// </summary>
        private void tbScan_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                StartDrag(e);
            }
        }

        /// <summary>
        /// New Scan is enabled when the tree gets focus and, on focus loss, disabled only if
        /// nothing is selected.
        /// </summary>
        private void myPatientTreeView_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            MyApp.AppMainWindow.ribbon.btnNewScan.IsEnabled = true;
        }

        private void myPatientTreeView_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (myPatientTreeView.SelectedItem == null)
            MyApp.AppMainWindow.ribbon.btnNewScan.IsEnabled = false;
        }

        private void tbItemOrder_PreviewMouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// A single click enables Review Send To Review and allows drops on the node. A double
        /// click acts on the selected node of the main window's instance of this control: an order
        /// node opens the order, and a review node switches to the review view, shows the clinic
        /// console and reports the review's ScanId as the selected scan.
        /// </summary>
        private void tbItemOrder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = Helper.VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;

            if (e.ClickCount == 1)
            {
                MyApp.AppMainWindow.ribbon.btnReviewSendScanToReview.IsEnabled = true;
                if (item != null)
                {
                    item.AllowDrop = true;
                }
            }
            else if (e.ClickCount == 2)
            {
                object selectedItem = TreeViewHelper.GetSelectedItem(MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView);

                if (selectedItem != null)
                {
                    if (selectedItem.GetType() == typeof(TreeViewOrderData))
                    {
                        OpenOrder();
                    }
                    else if (selectedItem.GetType() == typeof(TreeViewReviewCommentData))
                    {
                        OpenReview();
                        OrderFunctions.ShowclinicConsole();
                        OrderFunctions.OrderFunctions_OnScanSelected(((TreeViewReviewCommentData)selectedItem).ScanId, null);
                    }
                }
            }
        }

        /// <summary>
        /// Passes the main window's order button and the review ribbon tab to ClickButton.
        /// </summary>
        private void OpenReview()
        {
            MyApp.AppMainWindow.ClickButton(MyApp.AppMainWindow.btnOrder, 1,true, true, MyApp.AppMainWindow.ribbon.tabReview);
        }

        /// <summary>
        /// Finds the first patient that has a scan with this id, then removes that scan's Review
        /// entry from the combined list and its review node. A list left empty is set to null, so
        /// code that reads these lists later must allow for null; AddReviewNode creates them again.
        /// </summary>
        public void RemoveReviewNode(string scanId)
        {
            TreeViewReviewCommentData reviewNode = TreeViewHelper.GetSelectedItem(myPatientTreeView) as TreeViewReviewCommentData;
            TreeViewPatientData tvPatientData = tvPatient.Where(p => p.tvScanData.Any(s => s.ScanId == scanId)).FirstOrDefault();
            if (tvPatientData != null)
            {
                TreeViewScanData tvScansData = tvPatientData.tvScanData.FirstOrDefault(s => s.ScanId == scanId);   
                if (tvScansData != null)
                {
                    TreeViewOrder_ReviewData tvOrder_ReviewData = tvScansData.tvOrder_ReviewData.FirstOrDefault(r => r.ScanId == scanId && r.Type == ViewItemType.Review.ToString());

                    if (tvOrder_ReviewData != null)
                    {
                        tvScansData.tvOrder_ReviewData.Remove(tvOrder_ReviewData);
                        if (tvScansData.tvOrder_ReviewData.Count == 0)
                        {
                            tvScansData.tvOrder_ReviewData = null;
                        }
                    }

                    TreeViewReviewCommentData tvReviewDataItem = tvScansData.tvReviewData.FirstOrDefault(r => r.ScanId == scanId);
                    if (tvReviewDataItem != null)
                    {
                        tvScansData.tvReviewData.Remove(tvReviewDataItem);
                        if (tvScansData.tvReviewData.Count == 0) tvScansData.tvReviewData = null;
                    }
                }
            }
        }

        /// <summary>
        /// The scan comes from the selected node of the scan list control's tree, whose patient
        /// collection this control reuses. The review table is reloaded and filtered by the trimmed
        /// ScanId. A review node is added only if the scan has no Review entry yet, and it is built
        /// from the first matching row and marked selected.
        /// </summary>
        public void AddReviewNode()
        {
            TreeViewScanData tvsData = MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem as TreeViewScanData;
            if (tvsData != null)
            {
                tvsData.IsExpanded = true;
                tvsData.IsSelected = false;

                DataCache.RefreshReviewTable();
                DataTable comments = Facade.Helper.FilteredParentTable(DataCache.ReviewTable, "ScanId = '" + tvsData.ScanId.Trim() + "'", "");

                if (tvsData.tvOrder_ReviewData == null)
                    tvsData.tvOrder_ReviewData = new ObservableCollectionEx<TreeViewOrder_ReviewData>();

                // The ids are compared ignoring case, so "ABC" matches "abc" here, while
                // RemoveReviewNode and SelectReviewNode compare them exactly.
                TreeViewOrder_ReviewData tvsReviewItem = tvsData.tvOrder_ReviewData.Where(r => r.ScanId.ToLower() == tvsData.ScanId.ToLower() && r.Type == ViewItemType.Review.ToString()).FirstOrDefault();

                if (tvsReviewItem == null)
                {
                    if (comments != null && comments.Rows.Count > 0)
                    {
                        System.Data.DataRow r = comments.Rows[0];

                        if (r != null)
                        {
                            DateTime dt = Convert.ToDateTime(r["UpdatedOn"]);
                            TreeViewReviewCommentData tvOrderData = new TreeViewReviewCommentData(r["ScanId"].ToString().Trim(), r["CommentId"].ToString().Trim(),
                                dt.ToString("MM/dd/yy hh:mm tt").Trim(), "/TCS;component/Images/ReviewsHistory16.png", tvsData);
                            tvOrderData.IsSelected = true;

                            tvsData.tvOrder_ReviewData.Add(new TreeViewOrder_ReviewData()
                            {
                                ScanId = tvOrderData.ScanId,
                                Type = ViewItemType.Review.ToString(),
                                tvReviewDataItem = tvOrderData,
                                IsSelected = true
                            });

                            if (tvsData.tvReviewData == null)
                                tvsData.tvReviewData = new ObservableCollectionEx<TreeViewReviewCommentData>();

                            tvsData.tvReviewData.Add(tvOrderData);
                            // Delete Reviewed Scan is enabled only when a review node was actually
                            // added.
                            MyApp.AppMainWindow.ribbon.btnDeleteReviewedScan.IsEnabled = true;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Expands and selects the patient, then the scan, then marks the review node and its
        /// combined-list entry as selected, using exact ScanId matches. tvReviewData and
        /// tvOrder_ReviewData are searched directly here, so both must be non-null when a matching
        /// scan is found.
        /// </summary>
        public void SelectReviewNode(string scanId)
        {
            TreeViewPatientData tvPatientData = tvPatient.Where(p => p.tvScanData.Any(s => s.ScanId == scanId)).FirstOrDefault();
            if (tvPatientData != null)
            {
                tvPatientData.IsExpanded = true;
                tvPatientData.IsSelected = true;

                TreeViewScanData tvScansData = tvPatientData.tvScanData.FirstOrDefault(s => s.ScanId == scanId);
                if (tvScansData != null)
                {
                    tvScansData.IsExpanded = true;
                    tvScansData.IsSelected = true;

                    TreeViewReviewCommentData tvReviewDataItem = tvScansData.tvReviewData.FirstOrDefault(r => r.ScanId == scanId);
                    if (tvReviewDataItem != null)
                    {
                        tvReviewDataItem.IsSelected = true;
                    }

                    TreeViewOrder_ReviewData tvOrder_ReviewData = tvScansData.tvOrder_ReviewData.FirstOrDefault(r => r.ScanId == scanId && r.Type == ViewItemType.Review.ToString());
                    if (tvOrder_ReviewData != null)
                    {
                        tvOrder_ReviewData.IsSelected = true;
                    }
                }
            }
        }

        private void miOpenOrder_Click(object sender, RoutedEventArgs e)
        {
            OpenOrder();
        }

        /// <summary>
        /// Deletes by OrderId only when TreeViewHelper resolves the selection to an order node.
        /// </summary>
        private void miDeleteOrder_Click(object sender, RoutedEventArgs e)
        {
            if (myPatientTreeView.SelectedItem == null)
            {
                MessageBox.Show(Strings.OBDAVIO_PatientsOrderListExpanderControl_Message_PleaseSelectAScan, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                // A selected patient or scan node shows the message instead of deleting.
                TreeViewOrderData tvsOrderData = TreeViewHelper.GetSelectedItem(myPatientTreeView) as TreeViewOrderData;
                if (tvsOrderData == null)
                    MessageBox.Show(Strings.OBDAVIO_PatientsOrderListExpanderControl_Message_PleaseSelectAScan, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                else
                    OrderFunctions.Delete(tvsOrderData.OrderId);
            }
        }

        /// <summary>
        /// Double-clicking only expands the node under the mouse; it never collapses it.
        /// </summary>
        private void myPatientTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = Helper.VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;

            if (item != null)
            {
                item.IsExpanded = true;
            }
        }

        /// <summary>
        /// Removes every patient node whose id matches exactly; two nodes with the same id are both
        /// removed. The matches are copied into a list first, so the collection isn't changed while
        /// it is being searched. The tree is unbound when no patients are left and bound again
        /// otherwise.
        /// </summary>
        public void RemovePatient(string PatientId)
        {
            var patients = tvPatient.Where(p => p.PatientId == PatientId).ToList();
            for (int i = 0; i < patients.Count; i++)
            {
                tvPatient.Remove(patients[i]);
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
        /// Sets the ribbon buttons for the type of node selected. A review node reports its scan as
        /// selected and disables Open Order, Print Label and both Send To Review buttons. An order
        /// node disables Delete Reviewed Scan and enables Open Order. A scan node only enables
        /// Order Send To Review, and a patient node changes nothing.
        /// </summary>
        private void myPatientTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            object selectedItem = TreeViewHelper.GetSelectedItem(myPatientTreeView);
            if (selectedItem != null)
            {
                if (selectedItem is TreeViewReviewCommentData)
                {
                    OrderFunctions.OrderFunctions_OnScanSelected(((TreeViewReviewCommentData)selectedItem).ScanId, null);
                    MyApp.AppMainWindow.ribbon.btnOpenOrder.IsEnabled = false;
                    MyApp.AppMainWindow.ribbon.btnPrintLabel.IsEnabled = false;

                    MyApp.AppMainWindow.ribbon.btnReviewSendScanToReview.IsEnabled = false;
                    MyApp.AppMainWindow.ribbon.btnOrderSendScanToReview.IsEnabled = false;

                }
                else if (selectedItem is TreeViewOrderData)
                {
                    TreeViewOrderData tvodata = (TreeViewOrderData)selectedItem;
                    // Print Label needs AdditionalOrderInfo to be 2 or 4; for example, a value of
                    // 3, or a DBNull value mapped to 0, leaves it disabled.
                    bool isOrderApproved = tvodata.AdditionalOrderInfo == 2 || tvodata.AdditionalOrderInfo == 4;

                    MyApp.AppMainWindow.ribbon.btnDeleteReviewedScan.IsEnabled = false;
                    MyApp.AppMainWindow.ribbon.btnOpenOrder.IsEnabled = true;
                    MyApp.AppMainWindow.ribbon.btnPrintLabel.IsEnabled = isOrderApproved && MyApp.AppMainWindow.ribbon.btnOpenOrder.IsEnabled;

                    MyApp.AppMainWindow.ribbon.btnReviewSendScanToReview.IsEnabled = false;
                    MyApp.AppMainWindow.ribbon.btnOrderSendScanToReview.IsEnabled = false;

                }

                else if (selectedItem is TreeViewScanData)
                {
                    MyApp.AppMainWindow.ribbon.btnOrderSendScanToReview.IsEnabled = true;
                }
            }
        }
    }
}
