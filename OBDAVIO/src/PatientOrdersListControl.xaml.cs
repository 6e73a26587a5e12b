/*
 * Lists a patient's orders and keeps that list in step with the patient maintenance window's
 * ribbon and scans list. SetOrderListView turns DataTable rows into ListViewOrderData items in an
 * observable collection, and the Loaded handler binds that collection as the ListView's
 * ItemsSource. Clicking a column header sorts the collection's default view. Open and delete act
 * on the selected row through Functions.OrderFunctions, and a successful delete also removes the
 * row from the list. Selecting a row enables the ribbon's order buttons. After a mouse click,
 * selecting a row also marks the scans that share its ScanId in the sibling scans list.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace OBDAVIO
{
    /// <summary>
    /// Interaction logic for PatientOrdersListControl.xaml
    /// </summary>
    public partial class PatientOrdersListControl : UserControl
    {
        /// <summary>
        /// Holds the rows shown in the ListView; SetOrderListView and RemoveOrder change it
        /// directly.
        /// </summary>
        private ObservableCollectionEx<ListViewOrderData> _tvOrderData = new ObservableCollectionEx<ListViewOrderData>();

        public ObservableCollectionEx<ListViewOrderData> tvOrderData
        {
            get
            {
                return _tvOrderData;
            }
            set
            {
                value = _tvOrderData;
            }
        }

        /// <summary>
        /// Set to false only in the constructor and to true on the first left mouse press, so
        /// SelectionChanged links orders to scans only once the user has clicked in the list.
        /// </summary>
        public bool mouseClicked = false;

        /// <summary>
        /// The last clicked header and its direction let a second click on the same header reverse
        /// the sort order.
        /// </summary>
        private GridViewColumnHeader lastHeaderClicked = null;
        private System.ComponentModel.ListSortDirection lastDirection = System.ComponentModel.ListSortDirection.Ascending;

        public PatientOrdersListControl()
        {
            this.InitializeComponent();
            this.mouseClicked = false;
        }

        public void Dispose()
        {
            if (this.tvOrderData != null)
            {
                this.tvOrderData.Clear();
                this.tvOrderData = null;
            }
        }

        /// <summary>
        /// Rows are appended without clearing first, so calling this twice adds every order again.
        /// A null OrderDate falls back to DateTime's default value, which is then formatted like
        /// any other date. The control is disabled when the table has no rows.
        /// </summary>
        public void SetOrderListView(System.Data.DataTable dt)
        {
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                DateTime orderDate = new DateTime();
                if (dr["OrderDate"] != System.DBNull.Value)
                {
                    orderDate = Convert.ToDateTime(dr["OrderDate"]);
                }
                // The date is stored as text already formatted as month/day/two-digit year with a
                // 12-hour time and AM/PM.
                tvOrderData.Add(new ListViewOrderData(dr["PatientId"].ToString().Trim(), dr["ScanId"].ToString().Trim(), dr["OrderId"].ToString().Trim(), orderDate.ToString("MM/dd/yy hh:mm tt").Trim()));
            }
            this.myPatientOrdersListControl.IsEnabled = dt.Rows.Count > 0;
        }

        /// <summary>
        /// Runs only when a global patient is set. The selection is cleared and the open and delete
        /// order buttons are disabled until SelectionChanged enables them again.
        /// </summary>
        private void myPatientOrdersListControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Data.Globals.Patient != null)
            {
                myListView.ItemsSource = this.tvOrderData;
                myListView.SelectedIndex = -1;
                myListView.SelectedItem = null;
                PatientMaintenance pm = (PatientMaintenance)Window.GetWindow(this);
                if (pm != null)
                {
                    pm.ribbon.btnOpenOrder.IsEnabled = false;
                    pm.ribbon.btnDeleteOrder.IsEnabled = false;
                    // The main window's print-label button is given the same enabled state as that
                    // window's own open-order button.
                    MyApp.AppMainWindow.ribbon.btnPrintLabel.IsEnabled = MyApp.AppMainWindow.ribbon.btnOpenOrder.IsEnabled;
                }
            }
        }

        /// <summary>
        /// A click on a new header starts ascending, and a second click on the same header flips
        /// the direction: first click Ascending, second Descending, third Ascending. Padding
        /// headers, which fill the space after the last column, are ignored.
        /// </summary>
        private void myGridViewColumnHeader_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked != null)
            {
                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    System.ComponentModel.ListSortDirection direction;
                    if (headerClicked != lastHeaderClicked)
                    {
                        direction = System.ComponentModel.ListSortDirection.Ascending;
                    }
                    else
                    {
                        if (lastDirection == System.ComponentModel.ListSortDirection.Ascending)
                        {
                            direction = System.ComponentModel.ListSortDirection.Descending;
                        }
                        else
                        {
                            direction = System.ComponentModel.ListSortDirection.Ascending;
                        }
                    }

                    // Every text header sorts by OrderDate, whatever its text. An image header
                    // sorts by imageName only when its image source path contains "imageName"; any
                    // other header returns before the remembered header or direction changes.
                    if (headerClicked.Column.Header is string)
                    {
                        this.Sort("OrderDate", direction);
                    }
                    else
                    {
                        if (headerClicked.Column.Header is System.Windows.Controls.Image)
                        {
                            var img = headerClicked.Column.Header as System.Windows.Controls.Image;
                            var nameCol = img.Source.ToString();
                            if (nameCol.Contains("imageName"))
                            {
                                this.Sort("imageName", direction);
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
                    }
                    // Only text headers get an arrow template. The previous header's template is
                    // cleared, so only one arrow is shown at a time.
                    if (headerClicked.Column.Header is string)
                    {
                        if (direction == System.ComponentModel.ListSortDirection.Ascending)
                        {
                            headerClicked.Column.HeaderTemplate = ((ListView)sender).Resources["MyArrowUpColumnHeaderTemplate"] as DataTemplate;
                        }
                        else
                        {
                            headerClicked.Column.HeaderTemplate = ((ListView)sender).Resources["MyArrowDownColumnHeaderTemplate"] as DataTemplate;
                        }
                    }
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
        /// Replaces any earlier sort with this single property sort on the default view over
        /// ItemsSource; sortBy must name a property of the items.
        /// </summary>
        private void Sort(string sortBy, System.ComponentModel.ListSortDirection direction)
        {
            System.ComponentModel.ICollectionView dataView = System.Windows.Data.CollectionViewSource.GetDefaultView(myListView.ItemsSource);
            if (dataView != null)
            {
                dataView.SortDescriptions.Clear();
                System.ComponentModel.SortDescription sd = new System.ComponentModel.SortDescription(sortBy, direction);
                dataView.SortDescriptions.Add(sd);
            }
        }

        /// <summary>
        /// Does nothing when no row is selected.
        /// </summary>
        public void OpenOrder()
        {
            if (myListView.SelectedItem != null)
            {
                ListViewOrderData orderItem = (ListViewOrderData)this.myListView.SelectedItem;
                Functions.OrderFunctions.Open(orderItem.OrderId);
            }
        }

        /// <summary>
        /// Expects at least one row with this OrderId and removes only the first match. Resetting
        /// ItemsSource and refreshing redraws the ListView after the removal.
        /// </summary>
        public void RemoveOrder(string OrderId)
        {
            PatientMaintenance pm = (PatientMaintenance)Window.GetWindow(this);
            var tvDataToRemove = this.tvOrderData.Where(p => p.OrderId == OrderId).ToList();
            tvOrderData.Remove(tvDataToRemove[0]);
            myListView.ItemsSource = this.tvOrderData;
            myListView.Items.Refresh();
        }

        /// <summary>
        /// The row leaves the list only when OrderFunctions.DeleteOrder returns true, so a failed
        /// delete keeps it visible.
        /// </summary>
        public void DeleteOrder()
        {
            if (myListView.SelectedItem != null)
            {
                ListViewOrderData orderItem = (ListViewOrderData)this.myListView.SelectedItem;
                var deleted = Functions.OrderFunctions.DeleteOrder(orderItem.OrderId);
                if (deleted) {
                    this.RemoveOrder(orderItem.OrderId);
                }
            }
        }

        private void myPatientOrdersListControl_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.OpenOrder();
        }

        private void miOpenOrder_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.OpenOrder();
        }

        private void miDeleteOrder_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DeleteOrder();
        }

        /// <summary>
        /// The ribbon's open and delete buttons are enabled on every selection change, even when
        /// the new selection is empty.
        /// </summary>
        private void myListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PatientMaintenance pm = (PatientMaintenance)Window.GetWindow(this);
            if (pm != null)
            {
                pm.ribbon.btnOpenOrder.IsEnabled = true;
                pm.ribbon.btnDeleteOrder.IsEnabled = true;

                // Every scan whose ScanId matches the selected order's ScanId is marked selected;
                // scans were unmarked earlier by the preview mouse handler.
                if (this.mouseClicked)
                {
                    var oi = myListView.SelectedItem;
                    if (oi != null)
                    {
                        var oiType = oi.GetType();
                        if (oiType == typeof(ListViewOrderData))
                        {
                            var sdItem = oi as ListViewOrderData;
                            var tvScans = pm.myPatientScansListControl.tvScanData.Where(s => s.ScanId == sdItem.ScanId).ToList();
                            for (int i = 0; i < tvScans.Count; i++)
                            {
                                tvScans[i].IsSelected = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Preview mouse down fires before the click changes the selection. Unmarking every scan
        /// and order here lets SelectionChanged then mark only the scans that match the newly
        /// selected order.
        /// </summary>
        private void myListView_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            PatientMaintenance pm = (PatientMaintenance)Window.GetWindow(this);
            this.mouseClicked = true;
            if (pm != null)
            {
                for (int i = 0; i < pm.myPatientScansListControl.tvScanData.Count; i++)
                {
                    pm.myPatientScansListControl.tvScanData[i].IsSelected = false;
                }
            }
            for (int i = 0; i < this.tvOrderData.Count; i++)
            {
                this.tvOrderData[i].IsSelected = false;
            }
        }
    }
}
