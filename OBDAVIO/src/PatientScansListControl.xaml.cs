/*
 * Shows one patient's scans in a sortable list view, each scan carrying its orders, and links the
 * list to the ribbon of the hosting PatientMaintenance window and to the main window.
 * SetScanListView fills tvScanData from a DataTable and the cached order table, and the Loaded
 * handler binds that collection to myListView. Header clicks sort the default collection view.
 * Double-click or the menu opens a scan into a dock panel chosen by the current drop action, and
 * delete removes the scan from storage, from this list and from the sibling orders list. A
 * mouse-click flag, set before the selection changes, lets a scan selection highlight its matching
 * orders.
 */
using Data;
using Facade;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace OBDAVIO
{
    public partial class PatientScansListControl : UserControl
    {
        /// <summary>
        /// Bound to myListView on load; each entry holds its scan's orders in tvOrderData, which
        /// SetScanListView fills.
        /// </summary>
        public ObservableCollectionEx<ListViewScanData> tvScanData = new ObservableCollectionEx<ListViewScanData>();
        /// <summary>
        /// Header and direction of the previous sort; clicking the same header again flips
        /// lastDirection, while a new header starts ascending.
        /// </summary>
        private GridViewColumnHeader lastHeaderClicked = null;
        private ListSortDirection lastDirection = ListSortDirection.Ascending;
        /// <summary>
        /// Set true by a left mouse press in this list so SelectionChanged knows the selection came
        /// from the mouse here; only the constructor sets it false.
        /// </summary>
        private bool mouseClicked;

        public PatientScansListControl()
        {
            InitializeComponent();
            mouseClicked = false;
        }

        /// <summary>
        /// Clears every scan's order collection and then the scan list, leaving tvScanData null, so
        /// no member that reads it should run afterwards.
        /// </summary>
        public void Dispose()
        {
            if (tvScanData != null)
            {
                for (int i = 0; i < tvScanData.Count; i++)
                {
                    if (tvScanData[i].tvOrderData != null)
                    {
                        tvScanData[i].tvOrderData.Clear();
                        tvScanData[i].tvOrderData = null;
                    }
                }
                tvScanData.Clear();
                tvScanData = null;
            }
        }

        /// <summary>
        /// Appends one entry per row and uses row_num as that entry's index, which matches the
        /// added entry only when tvScanData is empty on entry. Orders come from
        /// DataCache.OrderTable, filtered to the scan and sorted newest first.
        /// </summary>
        public void SetScanListView(DataTable dt)
        {
            int row_num = -1;
            foreach (DataRow dr in dt.Rows)
            {
                row_num += 1;
                // A null CreatedDate keeps the default DateTime of year 1, which the MM/dd/yy
                // hh:mm tt format shows as 01/01/01 12:00 followed by the AM designator rather
                // than an empty cell.
                DateTime date = new DateTime();
                if (dr["CreatedDate"] != DBNull.Value)
                {
                    date = Convert.ToDateTime(dr["CreatedDate"]);
                }
                tvScanData.Add(new ListViewScanData(dr["PatientId"].ToString().Trim(), dr["ScanId"].ToString().Trim(), date.ToString("MM/dd/yy hh:mm tt").Trim()));
                // Single quotes are doubled to keep the filter expression valid: ScanId A'1 gives
                // ScanId = 'A''1'.
                DataTable dt_o = Facade.Helper.FilteredParentTable(DataCache.OrderTable, "ScanId = '" + tvScanData[row_num].ScanId.Replace("'", "''") + "'", "OrderDate DESC");
                foreach (System.Data.DataRow dr_o in dt_o.Rows)
                {
                    date = new DateTime();
                    if (dr_o["OrderDate"] != DBNull.Value)
                    {
                        date = Convert.ToDateTime(dr_o["OrderDate"]);
                    }
                    tvScanData[row_num].tvOrderData.Add(new ListViewOrderData(dr_o["PatientId"].ToString().Trim(), dr_o["ScanId"].ToString().Trim(), dr_o["OrderId"].ToString().Trim(), date.ToString("MM/dd/yy hh:mm tt").Trim()));
                }
            }
            // An empty table disables the whole control.
            this.myPatientScansListControl.IsEnabled = (dt.Rows.Count > 0) ? true : false;
        }

        /// <summary>
        /// Binds the list only when a patient is loaded and starts with no selection, so the
        /// ribbon's open and delete buttons stay disabled until SelectionChanged enables them.
        /// </summary>
        private void myPatientScansListControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (Globals.Patient != null)
            {
                myListView.ItemsSource = tvScanData;
                myListView.SelectedIndex = -1;
                myListView.SelectedItem = null;
                PatientMaintenance patientmaintenance = (PatientMaintenance) Window.GetWindow(this);
                if (patientmaintenance != null)
                {
                    patientmaintenance.ribbon.btnOpenScan.IsEnabled = false;
                    patientmaintenance.ribbon.btnDeleteScan.IsEnabled = false;
                }
                if (MyApp.AppMainWindow != null)
                {
                    if (MyApp.AppMainWindow.ribbon != null)
                    {
                        // On the order tab the open menu item is relabelled New Order, matching
                        // OpenScan, which then starts an order instead of opening the scan.
                        if (MyApp.AppMainWindow.ribbon.tabOrder.IsSelected)
                        {
                            miOpenScan.Header = "New Order";
                            imgOpenScan.Source = Facade.Helper.CreateImage("pack://application:,,,/TCS;component/Images/new_order16.png");
                        }
                    }
                }
            }
        }

        private void myGridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked != null)
            {
                // Padding headers, the filler area past the last column, are ignored.
                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    ListSortDirection direction;
                    // Example: clicking the date header twice sorts ascending then descending;
                    // clicking another header in between makes the next date click ascending
                    // again.
                    if (headerClicked != lastHeaderClicked)
                    {
                        direction = ListSortDirection.Ascending;
                    }
                    else
                    {
                        if (lastDirection == ListSortDirection.Ascending)
                        {
                            direction = ListSortDirection.Descending;
                        }
                        else
                        {
                            direction = ListSortDirection.Ascending;
                        }
                    }
                    // Any text header sorts by CreatedDate, whatever its text. An image header
                    // sorts by imageName only when its source contains that word, and any other
                    // header returns with the sort and the saved state unchanged.
                    if (headerClicked.Column.Header is string)
                    {
                        Sort("CreatedDate", direction);
                    }
                    else if (headerClicked.Column.Header is Image)
                    {
                        Image img = headerClicked.Column.Header as Image; string imgSource = img.Source.ToString();
                        if (imgSource.Contains("imageName"))
                        {
                            Sort("imageName", direction);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                    // Only text headers get an arrow template; image headers keep their own
                    // content.
                    if (headerClicked.Column.Header is string)
                    {
                        if (direction == ListSortDirection.Ascending)
                        {
                            headerClicked.Column.HeaderTemplate = (sender as ListView).Resources["MyArrowUpColumnHeaderTemplate"] as DataTemplate;
                        }
                        else
                        {
                            headerClicked.Column.HeaderTemplate = (sender as ListView).Resources["MyArrowDownColumnHeaderTemplate"] as DataTemplate;
                        }
                    }

                    // Removes the arrow from the previously sorted column when a different column
                    // is sorted.
                    if (lastHeaderClicked != null && lastHeaderClicked != headerClicked)
                    {
                        lastHeaderClicked.Column.HeaderTemplate = null;
                    }

                    lastHeaderClicked = headerClicked;
                    lastDirection = direction;
                }
            }
        }

        /// <summary>
        /// Works on the default view shared by every control bound to tvScanData. Clearing first
        /// keeps a single sort key, so the newest click replaces the earlier order.
        /// </summary>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            System.ComponentModel.ICollectionView dataView = CollectionViewSource.GetDefaultView(myListView.ItemsSource);
            if (dataView != null)
            {
                dataView.SortDescriptions.Clear();
                SortDescription sd = new SortDescription(sortBy, direction);
                dataView.SortDescriptions.Add(sd);
            }
        }

        /// <summary>
        /// Closes any open scans, loads the selected scan record, picks a dock panel, opens the
        /// scan with the viewer for its type id and updates the ribbon buttons. A failed load or an
        /// unknown type returns early.
        /// </summary>
        public void OpenScan()
        {
            if (myListView.SelectedItem == null)
            {
                return;
            }
            MyApp.AppMainWindow.CloseScans();
            PatientMaintenance patientmaintenance = (PatientMaintenance)Window.GetWindow(this);
            ListViewScanData scanData = (ListViewScanData)myListView.SelectedItem;
            Scan scan = new Scan { ScanId = scanData.ScanId };
            DockPanel dp = null;
            if (!scan.Load())
            {
                return;
            }
            else
            {
                // A compare drop opens the scan in dp3; otherwise it goes to dp2 and becomes
                // Globals.OriginalScanId.
                if(Functions.CommonScanFunctions.currentDropAction == Functions.DropAction.CompareScan)
                {
                    dp = MyApp.AppMainWindow.dp3;
                }
                else
                {
                    dp = MyApp.AppMainWindow.dp2;

                    Globals.OriginalScanId = scanData.ScanId;
                }

                if (MyApp.AppMainWindow != null)
                {
                    if (MyApp.AppMainWindow.ribbon != null)
                    {
                        // With the order tab selected no scan is opened: a new order is started
                        // with argument 2 and the maintenance window closes.
                        if (MyApp.AppMainWindow.ribbon.tabOrder.IsSelected)
                        {
                            Functions.OrderFunctions.New(2);
                            patientmaintenance.Close();
                            return;
                        }
                    }
                }
                // Type 1 opens in the gait viewer only when RunWithAgent is false, type 2 in the
                // gait viewer, type 3 in the flatbed viewer; any other type returns before the
                // ribbon is touched.
                Data.Globals.ScanTypeId = (ScanTypeId) scan.TypeId;
                if (scan.TypeId == 1)
                {
                    if (Model.AppSettings.RunWithAgent == false)
                    {
                        Functions.GaitScanFunctions.Open(dp, scanData.ScanId);
                    }
                    else
                    {
                        MessageBox.Show("This old gait scan data is not open in this version of TCS.", TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                }
                else if (scan.TypeId == 2)
                {
                    Functions.GaitScanFunctions.Open(dp, scanData.ScanId);
                }
                else if (scan.TypeId == 3)
                {
                    Functions.FlatbedFunctions.Open(dp, scanData.ScanId);
                }
                else
                {
                    return;
                }

                // Reached only after a viewer open call, so the scan-level buttons on the main
                // ribbon are enabled for the scan just opened.
                MyApp.AppMainWindow.ribbon.btnDeleteScan.IsEnabled = true;
                MyApp.AppMainWindow.ribbon.btnCloseScan.IsEnabled = true;
                if (patientmaintenance != null)
                {
                    patientmaintenance.ribbon.btnOpenScan.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Deletes the selected scan only when CanDeleteScan allows it, using the delete routine
        /// for its type. A false result from that routine leaves the list and the buttons as they
        /// were.
        /// </summary>
        public void DeleteScan()
        {
            PatientMaintenance patientmaintenance = (PatientMaintenance)Window.GetWindow(this);
            ListViewScanData scanData = (ListViewScanData)myListView.SelectedItem;
            if (scanData == null)
            {
                return;
            }
            Scan scan = new Scan { ScanId = scanData.ScanId };
            if (!scan.Load())
            {
                return;
            }
            else if (!MyApp.AppMainWindow.myPatientsScanListExpanderControl.CanDeleteScan(scan.PatientId, scan.ScanId))
            {
                MessageBox.Show(TeltaTec.Resources.Strings.OBDAVIO_PatientsScanListControl_MessageBox_CanNotDeleteScan, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                if (scan.TypeId == 1)
                {
                    bool ret = Functions.GaitScanFunctions.DeleteScan(scanData.ScanId);
                    if (!ret)
                    {
                        return;
                    }
                }
                else if (scan.TypeId == 2)
                {
                    bool ret = Functions.GaitScanFunctions.DeleteScan(scanData.ScanId);
                    if (!ret)
                    {
                        return;
                    }
                }
                else if (scan.TypeId == 3)
                {
                    bool ret = Functions.FlatbedFunctions.DeleteScan(scanData.ScanId);
                    if (!ret)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
                if (patientmaintenance != null)
                {
                    patientmaintenance.ribbon.btnOpenScan.IsEnabled = false;
                    patientmaintenance.ribbon.btnDeleteScan.IsEnabled = false;
                }
                // List entries are removed only after the storage delete has reported success.
                RemoveScan(scan.ScanId);
            }
        }

        /// <summary>
        /// Removes the first scan entry with scanId, then every order with that scan id from the
        /// sibling orders list. Each query is copied with ToList before removing, since removing
        /// from a collection while a LINQ query enumerates it throws InvalidOperationException.
        /// </summary>
        public void RemoveScan(string scanId)
        {
            PatientMaintenance patientmaintenance = (PatientMaintenance)Window.GetWindow(this);
            var selectScan = from p in tvScanData where p.ScanId == scanId select p;
            if (selectScan.ToList().Count > 0)
                tvScanData.Remove(selectScan.ToList()[0]);
            // Rebinding and Items.Refresh redraw the list from the updated collection.
            myListView.ItemsSource = tvScanData;
            myListView.Items.Refresh();

            var selectOrders = from p in patientmaintenance.myPatientOrdersListControl.tvOrderData where p.ScanId == scanId select p;
            List<ListViewOrderData> orders = selectOrders.ToList();
            for (int j = 0; j < orders.Count; j++)
            {
                patientmaintenance.myPatientOrdersListControl.tvOrderData.Remove(orders[j]);
            }
            patientmaintenance.myPatientOrdersListControl.myListView.ItemsSource = patientmaintenance.myPatientOrdersListControl.tvOrderData;
            patientmaintenance.myPatientOrdersListControl.myListView.Items.Refresh();

        }

        private void myPatientScansListControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenScan();
        }

        private void miOpenScan_Click(object sender, RoutedEventArgs e)
        {
            OpenScan();
        }

        private void miDeleteScan_Click(object sender, RoutedEventArgs e)
        {
            DeleteScan();
        }

        /// <summary>
        /// Any selection enables open and delete. When the change followed a mouse press in this
        /// list and the orders list's own flag is false, every order of the selected scan gets
        /// IsSelected, which highlights it in the orders list.
        /// </summary>
        private void myListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PatientMaintenance patientmaintenance = (PatientMaintenance)Window.GetWindow(this);
            if (patientmaintenance != null)
            {
                patientmaintenance.ribbon.btnOpenScan.IsEnabled = true;
                patientmaintenance.ribbon.btnDeleteScan.IsEnabled = true;

                if (mouseClicked && !patientmaintenance.myPatientOrdersListControl.mouseClicked)
                {
                    object SelectedRow = myListView.SelectedItem;

                    if (SelectedRow != null)
                    {
                        if (SelectedRow.GetType() == typeof(ListViewScanData))
                        {
                            var sdItem = SelectedRow as ListViewScanData;
                            var findOrders = from o in patientmaintenance.myPatientOrdersListControl.tvOrderData where o.ScanId == sdItem.ScanId select o;
                            List<ListViewOrderData> orders = findOrders.ToList();
                            for (int k = 0; k < orders.Count; k++)
                            {
                                orders[k].IsSelected = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs before the click changes the selection, so the flags are already set when
        /// SelectionChanged fires. It clears IsSelected on all orders and scans so that only the
        /// new highlight remains. The orders list's flag is reset inside the loop, so it is left
        /// unchanged when that list has no orders.
        /// </summary>
        private void myListView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PatientMaintenance patientmaintenance = (PatientMaintenance)Window.GetWindow(this);
            mouseClicked = true;

            if (patientmaintenance != null)
            {
                for (int k = 0; k < patientmaintenance.myPatientOrdersListControl.tvOrderData.Count; k++)
                {
                    patientmaintenance.myPatientOrdersListControl.tvOrderData[k].IsSelected = false;
                    patientmaintenance.myPatientOrdersListControl.mouseClicked = false;
                }
            }
            for (int i = 0; i < tvScanData.Count; i++)
            {
                tvScanData[i].IsSelected = false;
            }
        }
    }
}
