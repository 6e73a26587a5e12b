/*
 * Drives the ordering screens of the main window: it opens, creates, deletes and prints orders,
 * shows the order list or the clinic console in the dp2 panel, and keeps the patient tree nodes in
 * step with the order cache. One ServiceBackgroundCheck is created and wired in the static
 * constructor. It reports service availability, upload progress and upload completion to the
 * status bar progress bar, and it is handed to the order list view model and the suspended-order
 * send. When a view model raises an order update, the handler rebuilds the scan node, shows the
 * order list again and then selects the order node at ContextIdle priority.
 * _selectedReviewedScanId is set by the clinic console's scan-selected handlers and read by
 * DeleteReviewedScan, and ShowclinicConsole clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using Data;
using Facade;
using System.Data;
using LicenseManager.Interfaces;
using OBDAVIO.Classes.Common;
using OBDAVIO.Dialogs.Common;
using OBDAVIO.Dialogs.Other.Login;
using OrderingSystem.Services.Helpers;
using OrderingSystem.Views;
using OrderingSystem.ViewModels;
using System.Windows.Controls;
using welvario.logger;
using System.Data.SqlTypes;
using OrderingSystem.Globals;
using System.Windows.Media;
using TeltaTec.Resources;
using resx = TeltaTec.Resources.Strings;
using DataAccess;

namespace OBDAVIO.Functions
{
    public static class OrderFunctions
    {
        /// <summary>
        /// The single background checker used by the status bar handlers below, by StartUpload
        /// after the user agrees to send queued orders, by SendAllSuspendOrders and by the order
        /// list view model in ShowOnProcessOrders.
        /// </summary>
        private static readonly ServiceBackgroundCheck BackgroundServiceCheck;
        /// <summary>
        /// Holds the sender of the last scan-selected event, which ToString turns into a scan id.
        /// Null means no reviewed scan is selected, and then DeleteReviewedScan deletes nothing.
        /// </summary>
        private static object _selectedReviewedScanId = null;
        /// <summary>
        /// Runs once, before the first use of any member. It subscribes the three status bar
        /// handlers so that availability, progress and upload-finished events from the checker
        /// reach the progress bar.
        /// </summary>
        static OrderFunctions()
        {
            BackgroundServiceCheck = new ServiceBackgroundCheck();
            BackgroundServiceCheck.ProgressChanged += _backgroundServiceCheck_ProgressChanged;
            BackgroundServiceCheck.OnServiceAvailableChecked += _backgroundServiceCheck_OnServiceAvailableChecked;
            BackgroundServiceCheck.OnUploaded += _backgroundServiceCheck_OnUploaded;
        }

        /// <summary>
        /// When an upload finishes, the progress bar is hidden and reset to 0, so the next upload
        /// starts from an empty bar.
        /// </summary>
        private static void _backgroundServiceCheck_OnUploaded(object sender, EventArgs e)
        {

            MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Collapsed;
            MyApp.AppMainWindow.SetProgressBarValue(0);

        }

        /// <summary>
        /// The bar is shown, starting at 0, only when the args are GerericArgs and their Flag is
        /// true. Any other EventArgs, or a false Flag, leaves the bar as it is.
        /// </summary>
        private static void _backgroundServiceCheck_OnServiceAvailableChecked(object sender, EventArgs e)
        {
            if (e != null && e is GerericArgs)
            {
                GerericArgs arg = e as GerericArgs;
                if ((bool)arg.Flag)
                {
                    MyApp.AppMainWindow.SetProgressBarValue(0);
                    MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Asks the license manager for the current user's account to refresh its server data.
        /// Succeeded is returned whenever UpdateServerData returns, because no result from it is
        /// inspected here.
        /// </summary>
        public static TCSServices.DataContracts.SvcExecutionErrorType UpdateStatus()
        {
            // Update status in license maintenance
            LicenseManager.Interfaces.ILicenseManager manager = ServiceFactory.GetLicenseManager(Data.Globals.User.AccountNumber);
            manager.UpdateServerData();
            return TCSServices.DataContracts.SvcExecutionErrorType.Succeeded;
        }

        public static void CheckServiceAvailability()
        {

            // Each outcome of the availability check gets its own user notice. The Failed case and
            // any value not listed fall through to the default connection-failed notice. TimeDiff
            // still has its own case even though it is written after default, because the order of
            // cases does not affect matching in a C# switch.
            TCSServices.DataContracts.SvcExecutionErrorType resp = TCSServices.Controllers.CommonServiceController.CheckServiceAvailable();

            switch (resp)
            {
                case TCSServices.DataContracts.SvcExecutionErrorType.Succeeded:
                    // On a successful connection, queued orders are offered for sending. Only a
                    // Yes answer starts the background upload, whose progress then reaches the
                    // status bar through the handlers above. With no queued orders, an information
                    // box is shown instead.
                    int _orderCount = (OrderingSystemHelper.GetQueuedOrderCount());
                    if (_orderCount > 0)
                    {
                        MessageBoxResult result = MessageBox.Show(resx.TCS_OrderFunctions_MessageBox_MELRORELConnectedSuccessfullySendAllOrders, 
                            resx.TCS_MessageBox_Title, MessageBoxButton.YesNo, MessageBoxImage.Question);

                        if (result == MessageBoxResult.Yes)
                        {
                            OrderFunctions.BackgroundServiceCheck.StartUpload();
                        }
                    }
                    else
                    {
                            MessageBox.Show(resx.TCS_OrderFunctions_MessageBox_MELRORELConnectedSuccessfully, resx.TCS_MessageBox_Title, 
                            MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    break;
                case TCSServices.DataContracts.SvcExecutionErrorType.Failed:
                default:
                    Helper.NotifyServiceConnectionFailedError();
                    break;
                case TCSServices.DataContracts.SvcExecutionErrorType.TimeDiff:
                    Helper.NotifyServerTimeDifference();
                    break;

            }

        }

        public static TCSServices.DataContracts.SvcExecutionErrorType SendAllSuspendOrders()
        {
            // The helper assigns respType through its out parameter, and that value is what this
            // method returns. The order count the helper returns is not passed on.
            TCSServices.DataContracts.SvcExecutionErrorType respType = TCSServices.DataContracts.SvcExecutionErrorType.Succeeded;

            int orderQueued = OrderingSystemHelper.SendAllSuspendOrders(OrderFunctions.BackgroundServiceCheck, out respType);

            return respType;
        }

        static void _backgroundServiceCheck_ProgressChanged(object sender, EventArgs e)
        {
            // This is a direct cast, so the checker must raise ProgressChanged with
            // ProgressChangedEventArgs. The percentage goes straight to the main window's progress
            // bar.
            ProgressChangedEventArgs _args = (ProgressChangedEventArgs)e;
            MyApp.AppMainWindow.SetProgressBarValue(_args.ProgressPercentage);
        }

        /// <summary>
        /// Steps run in order: refresh the license status, send the pending review comments, then
        /// rebuild the clinic console so it shows the current state. The value returned comes from
        /// UpdateStatus, not from the comment send.
        /// </summary>
        public static TCSServices.DataContracts.SvcExecutionErrorType UpdateReviewScanComments()
        {
            var resp = UpdateStatus();
            OrderingSystemHelper.SendAllScanReviewComments();
            OrderFunctions.ShowclinicConsole();
            return resp;
        }

        public static void InitializeOrderingSystem()
        {
            // The WPF application's main window is set to the app's main window before the
            // ordering helper is initialized with TcsHooks and the background checker is started.
            Application.Current.MainWindow = (Window)MyApp.AppMainWindow;
            OrderingSystemHelper.SystemInitialize(new TcsHooks());
            BackgroundServiceCheck.Start();
        }

        /// <summary>
        /// With a null OrderId, the order is taken from the node selected in the order tree. If
        /// that node is not an order, the method returns without opening a dialog. The mail address
        /// data is fetched for the order, with the current user as the doctor, and shown in a modal
        /// label dialog.
        /// </summary>
        public static void PrintLabel(string OrderId = null)
        {
            DataAccess.OrderDAC objOrder = new DataAccess.OrderDAC();
            if (OrderId == null)
            {
                var selectedItem = TreeViewHelper.GetSelectedItem(MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView);
                if (selectedItem is TreeViewOrderData)
                {
                    objOrder.OrderId = (selectedItem as TreeViewOrderData).OrderId;
                }
                else
                {
                    return;
                }
            }
            else
            {
                objOrder.OrderId = OrderId;
            }
            
            objOrder.DoctorId = Data.Globals.User.UserId;

            DataSet ReportData = objOrder.GetMailAddressInfo();

            PrintLabelDialog dialog = new PrintLabelDialog();
            dialog.ReportData = ReportData;
            dialog.OrderId = objOrder.OrderId;
            dialog.ShowDialog();



        }

        public static void DoDrop(System.Windows.Controls.DockPanel dp)
        {
            // Resets the panel background to the standard application color.
            dp.Background = new System.Windows.Media.SolidColorBrush(Helper.GetTCSStandardBackgroundColor());
        }

        public static bool DeleteOrder(string orderId)
        {
            // True means only that the user confirmed. Remove reports a failed delete with its own
            // error box, not through this value.
            bool isDeleted = false;
            Facade.Order objOrder = new Facade.Order { OrderId = orderId };
            MessageBoxResult result = MessageBox.Show(resx.TCS_OrderFunctions_MessageBox_DeleteOrder, 
                resx.TCS_MessageBox_Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                Remove(objOrder);
                isDeleted = true;
            }
            return isDeleted;
        }

        /// <summary>
        /// Same confirmation and removal as DeleteOrder, for callers that do not need a result.
        /// </summary>
        public static void Delete(string orderId)
        {
            Facade.Order objOrder = new Facade.Order { OrderId = orderId };
            MessageBoxResult result = MessageBox.Show(resx.TCS_OrderFunctions_MessageBox_DeleteOrder, 
                resx.TCS_MessageBox_Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                Remove(objOrder);
            }
        }

        /// <summary>
        /// The user is asked first. If no reviewed scan is selected, a Yes answer does nothing. The
        /// id is copied into scanId before ShowclinicConsole runs, because that call clears
        /// _selectedReviewedScanId. The copy is what the review node removal then uses.
        /// </summary>
        public static void DeleteReviewedScan()
        {
            MessageBoxResult result = MessageBox.Show(resx.TCS_OrderFunctions_MessageBox_DeleteScan, 
                resx.TCS_MessageBox_Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                ScanDAC objScanDAC = new ScanDAC();
                if (_selectedReviewedScanId != null)
                {
                    string scanId = _selectedReviewedScanId.ToString();
                    objScanDAC.ScanId = scanId;
                    objScanDAC.DeleteReviewedScan();
                    ShowclinicConsole();
                    MyApp.AppMainWindow.myPatientsOrderListExpanderControl.RemoveReviewNode(scanId);
                }
            }
        }

        public static void Remove(Facade.Order objOrder)
        {
            // After a successful delete, the tree is refreshed only when the selected tree item is
            // an order. Its parent scan node is rebuilt from the reloaded cache, and the order
            // list is shown again.
            if (objOrder.Remove())
            {
                #region Populate Scan

                var selectedItem = TreeViewHelper.GetSelectedItem(MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView);
                if (selectedItem is TreeViewOrderData)
                {
                    TreeViewScanData scanData = (selectedItem as TreeViewOrderData).ParentScanData;
                    PopulateScanNode(scanData);
                    OrderFunctions.ShowOnProcessOrders();
                }

                #endregion
            }
            else
            {
                System.Windows.MessageBox.Show(resx.TCS_OrderFunctions_MessageBox_DeleteFailed, 
                    resx.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The progress bar steps to 20, 30 and 100 as the work advances. Nothing happens unless an
        /// order node is selected. The order id must be a Guid string, because the Guid constructor
        /// throws a FormatException for any other format.
        /// </summary>
        public static void Open()
        {
            MyApp.AppMainWindow.SetProgressBarValue(20);

            var selectedItem = TreeViewHelper.GetSelectedItem(MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView);
            if (selectedItem is TreeViewOrderData)
            {
                MyApp.AppMainWindow.SetProgressBarValue(30);
                TreeViewOrderData selectedOrder = (TreeViewOrderData)TreeViewHelper.GetSelectedItem(MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView);

                OrderingSystemView view = new OrderingSystemView();
                Guid orderId = new Guid(selectedOrder.OrderId);

                MyApp.AppMainWindow.SetProgressBarValue(100);

                // Builds an edit-order view model for the current user and order.
                // OrderList_OnOrderUpdated is subscribed before Initialize is called, and the view
                // then replaces the content of dp2 with grid sizes 1.5, 8.5 and 0.
                view.DataContext = new OrderingSystemViewModel<EditOrderViewModel>(Data.Globals.User.UserId, orderId);
                (view.DataContext as OrderingSystemViewModel<EditOrderViewModel>).OnOrderUpdated += OrderList_OnOrderUpdated;
                (view.DataContext as OrderingSystemViewModel<EditOrderViewModel>).Initialize(null);

                MyApp.AppMainWindow.dp2.Children.Clear();
                MyApp.AppMainWindow.dp2.Children.Add(view);
                MyApp.AppMainWindow.SetGridSizes(1.5, 8.50, 0);
            }
        }

        /// <summary>
        /// Does the same as Open() for a known order id, without a tree lookup or progress steps.
        /// orderId must parse as a Guid.
        /// </summary>
        public static void Open(string orderId)
        {
            OrderingSystemView view = new OrderingSystemView();
            view.DataContext = new OrderingSystemViewModel<EditOrderViewModel>(Data.Globals.User.UserId, new Guid(orderId));
            (view.DataContext as OrderingSystemViewModel<EditOrderViewModel>).OnOrderUpdated += OrderList_OnOrderUpdated;
            (view.DataContext as OrderingSystemViewModel<EditOrderViewModel>).Initialize(null);

            MyApp.AppMainWindow.dp2.Children.Clear();
            MyApp.AppMainWindow.dp2.Children.Add(view);
            MyApp.AppMainWindow.SetGridSizes(1.5, 8.50, 0);
        }

        /// <summary>
        /// The progress bar moves through 25, 35, 60 and 90 and is not reset here. The actual
        /// removal is done by Delete(string), which asks the user for confirmation first.
        /// </summary>
        public static void Delete()
        {
            MyApp.AppMainWindow.SetProgressBarValue(25);

            var selectedItem = TreeViewHelper.GetSelectedItem(MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView);
            if (selectedItem is TreeViewOrderData)
            {
                MyApp.AppMainWindow.SetProgressBarValue(35);
                TreeViewOrderData selectedOrder = (TreeViewOrderData)TreeViewHelper.GetSelectedItem(MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView);

                if (selectedOrder != null)
                {
                    MyApp.AppMainWindow.SetProgressBarValue(60);
                    OrderFunctions.Delete(selectedOrder.OrderId);
                    MyApp.AppMainWindow.SetProgressBarValue(90);
                }
            }
        }

        /// <summary>
        /// status chooses where the scan id comes from. With any value other than Queued (1) or
        /// Suspended (2, the number of OrderStatuss.Sent), including the default 0, scanId stays
        /// Guid.Empty.
        /// </summary>
        public static void New(int status = 0)
        {
            Guid scanId = Guid.Empty;
            // In the Queued branch, the order button is clicked, the order list button is
            // refreshed and the scan is taken from the scan list tree. When no scan is selected
            // there, Data.Globals.OriginalScanId is used. That scan, or null, is then selected in
            // the order tree.
            if (status == (int)OrderStatuss.Queued)
            {
                MyApp.AppMainWindow.ClickButton(MyApp.AppMainWindow.btnOrder, 1, true, true);
                CheckOrderListButtonState();
                var selectedScan = MyApp.AppMainWindow.myPatientsScanListExpanderControl.myPatientTreeView.SelectedItem as TreeViewScanData;
                if (selectedScan != null)
                {
                    scanId = new Guid(selectedScan.ScanId);
                }
                else//back from capturepanel
                {
                    scanId = new Guid(Data.Globals.OriginalScanId);
                }
                TreeViewHelper.SelectItem(MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView, selectedScan);
            }
            else if (status == (int)OrderStatuss.Sent)
            {
                var selectedScan = MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView.SelectedItem as TreeViewScanData;
                if (selectedScan != null)
                {
                    scanId = new Guid(selectedScan.ScanId);
                }
                else//back from capturepanel
                {
                    scanId = new Guid(Data.Globals.OriginalScanId);
                }
            }

            OrderingSystemView view = new OrderingSystemView();
            OrderingSystemViewModel<NewOrderPatientInfoViewModel> viewModel = new OrderingSystemViewModel<NewOrderPatientInfoViewModel>(Data.Globals.User.UserId, scanId);
            viewModel.OnOrderUpdated += OrderList_OnOrderUpdated;
            OrderingSystemHelper.SystemInitialize(new TcsHooks());
            // The view is shown only when Initialize returns true. Otherwise dp2 keeps its current
            // content.
            if (viewModel.Initialize(null))
            {
                view.DataContext = viewModel;
                
                // The view is scaled down so that a 777 by 412 area fits dp2, and it is never
                // scaled up. The smaller of the two ratios wins, so both sides fit. For example,
                // dp2 at 700 by 300 gives widthScale 0.901 and heightScale 0.728, so scale is
                // 0.728. At 700 by 500, heightScale stays 1 and scale is 0.901.
                double widthScale = 1;
                double heightScale = 1;
                double scale = 1;
                if (777 > MyApp.AppMainWindow.dp2.ActualWidth)
                    widthScale = (double)(MyApp.AppMainWindow.dp2.ActualWidth) / (double)777;
                if (412 > MyApp.AppMainWindow.dp2.ActualHeight)
                    heightScale = (double)(MyApp.AppMainWindow.dp2.ActualHeight) / (double)412;
           
                if(widthScale > heightScale)
                {
                    scale = heightScale;
                }
                else
                {
                    scale = widthScale;
                }
                view.LayoutTransform = new ScaleTransform(scale,scale, 0,0);

                MyApp.AppMainWindow.dp2.Children.Clear();
                MyApp.AppMainWindow.dp2.Children.Add(view);
            }
        }

        private static void OrderFunctions_OnOrderUpdated(object sender, EventArgs e)
        {
            RefreshOrderData();
        }

        private static void OrderList_OnOrderUpdated(object sender, EventArgs e)
        {
            // e must be an OrderUpdateArgs. Its Order, ScanId and OrderId are used to refresh the
            // scan node, the order list button and the order list view.
            OrderUpdateArgs args = (e as OrderUpdateArgs);
            var isCreated = args.Order.IsCreated;
            bool isPrintAvailable = IsPrintAvailable(args.Order.ADDITIONALORDERINFO);
            PopulateScanNode(args.ScanId);
            OrderFunctions.CheckOrderListButtonState();
            OrderFunctions.ShowOnProcessOrders();
            // The selection is queued at ContextIdle priority, so it runs only after
            // higher-priority dispatcher work, such as layout of the newly added order list view.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { SelectedOrderNode(args.ScanId, args.OrderId, (int)args.Order.ORDERSTATUS, isPrintAvailable); }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);

            // When printing is available, the label dialog opens at once. Because it is modal, it
            // runs before the queued selection.
            if(isPrintAvailable)
                OrderFunctions.PrintLabel(args.Order.ORDERID.ToString());
        }

        private static void OrderList_OnOrderSelected(object sender, EventArgs e)
        {
            // A selection only queues the tree and ribbon update. Nothing is reloaded here.
            OrderUpdateArgs args = (e as OrderUpdateArgs);
            bool isPrintAvailable = IsPrintAvailable(args.Order.ADDITIONALORDERINFO);
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { SelectedOrderNode(args.ScanId, args.OrderId, (int)args.Order.ORDERSTATUS, isPrintAvailable); }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
        }

        /// <summary>
        /// Printing is available only when the value equals SuspendOrder.Special, MedicalNecessity
        /// or Other. A null value gives false.
        /// </summary>
        private static bool IsPrintAvailable(int? additionalOrderInfo)
        {
            if (!additionalOrderInfo.HasValue) return false;
            
            return additionalOrderInfo.Value == (int)SuspendOrder.Special || additionalOrderInfo.Value == (int)SuspendOrder.MedicalNecessity || additionalOrderInfo.Value == (int)SuspendOrder.Other;
        }
        /// <summary>
        /// The order list is shown first. Then only the selected node is rebuilt, according to
        /// whether it is a scan or an order, and finally the order list button state is updated.
        /// </summary>
        private static void RefreshOrderData()
        {
            ShowOnProcessOrders();
            var selectedItem = MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView.SelectedItem;
            if (selectedItem is TreeViewScanData)
            {
                TreeViewScanData scanData = selectedItem as TreeViewScanData;
                PopulateScanNode(scanData);
            }
            else if (selectedItem is TreeViewOrderData)
            {
                TreeViewOrderData orderData = selectedItem as TreeViewOrderData;
                PopulateOrderNode(orderData);
            }
            CheckOrderListButtonState();
        }

        /// <summary>
        /// Rebuilds the order children of one scan from the reloaded order cache. Review entries
        /// from the old combined list are carried over first. The scan's old Order entries and its
        /// order list are cleared only when the scan already had orders, and a new order node plus
        /// a combined Order entry is added for each cached row of this scan. Any exception is
        /// logged as fatal, which can leave the node partly rebuilt.
        /// </summary>
        private static void PopulateScanNode(TreeViewScanData tvsData)
        {
            try
            {
                Data.DataCache.RefreshOrderTable();

                ObservableCollectionEx<TreeViewOrder_ReviewData> tvOrder_ReviewDatas = new ObservableCollectionEx<TreeViewOrder_ReviewData>();

                if (tvsData.tvOrder_ReviewData != null)
                {
                    var removeList = tvsData.tvOrder_ReviewData.Where(o => o.Type == ViewItemType.Review.ToString()).ToList();

                    if (removeList.Any())
                    {
                        foreach (var item in removeList)
                        {
                            tvOrder_ReviewDatas.Add(item);
                        }                        
                    }
                }
                DataTable dtOrder = Facade.Helper.FilteredParentTable(Data.DataCache.OrderTable,
                    string.Format("ScanId = '{0}'", tvsData.ScanId.Trim()), "");

                if (tvsData.tvOrderData != null && tvsData.tvOrderData.Count > 0)
                {
                    if (tvsData.tvOrder_ReviewData != null)
                    {
                        var removeList = tvsData.tvOrder_ReviewData.Where(o=>o.Type == ViewItemType.Order.ToString()).ToList();


                        if (removeList.Any())
                        {
                            foreach (var item in removeList.ToArray())
                            {
                                tvsData.tvOrder_ReviewData.Remove(item);
                            }                            
                        }
                    }
                    // An emptied combined list becomes null, in the same way as an empty order
                    // list below. SelectedOrderNode tests tvOrderData for null before it reads the
                    // combined list.
                    if (tvsData.tvOrder_ReviewData != null && tvsData.tvOrder_ReviewData.Count == 0) tvsData.tvOrder_ReviewData = null;

                    tvsData.tvOrderData.Clear();
                }

                ObservableCollectionEx<TreeViewOrderData> tvOrderDatas = new ObservableCollectionEx<TreeViewOrderData>();
                foreach (DataRow row in dtOrder.Rows)
                {
                    // Each row's date is shown as two-digit month, day and year with a 12-hour
                    // clock and AM or PM. A database null in AdditionalOrderInfo becomes 0.
                    DateTime orderDate = Convert.ToDateTime(row["OrderDate"]);

                    TreeViewOrderData tvoData = new TreeViewOrderData
                    (
                        row["PatientId"].ToString().Trim(),
                        row["ScanId"].ToString().Trim(),
                        row["OrderId"].ToString().Trim(),
                        row["AdditionalOrderInfo"] == System.DBNull.Value ? 0 : Convert.ToInt32(row["AdditionalOrderInfo"]),
                        orderDate.ToString("MM/dd/yy hh:mm tt").Trim(),
                        "/TCS;component/Images/Order_bullet.png",
                        tvsData
                    );
                    tvOrderDatas.Add(tvoData);

                    tvOrder_ReviewDatas.Add(new TreeViewOrder_ReviewData()
                    {
                        ScanId = tvoData.ScanId,
                        Type = ViewItemType.Order.ToString(),
                        tvOrderDataItem = tvoData
                    });
                }

                // When no rows exist, the orders are set to null and the combined list is not
                // replaced, so it keeps whatever the steps above left in it.
                if(tvOrderDatas.Count == 0)
                {
                    tvsData.tvOrderData = null;
                }
                else
                {
                    tvsData.tvOrder_ReviewData = tvOrder_ReviewDatas;
                    tvsData.tvOrderData = tvOrderDatas;
                }
            }
            catch (Exception ex)
            {
                LoggerAsync.Current.LogFatalError(ex);
            }
        }

        /// <summary>
        /// A scan id without a value does nothing. The id is compared in Guid's default hyphenated
        /// form, and only the first matching scan across all patients in the scan list tree is
        /// rebuilt.
        /// </summary>
        private static void PopulateScanNode(Guid? scanId)
        {
            if (!scanId.HasValue) return;

            ObservableCollectionEx<TreeViewPatientData> col = MyApp.AppMainWindow.myPatientsScanListExpanderControl.tvPatient;
            string scanID = scanId.ToString();
            foreach (TreeViewPatientData tvp in col)
            {
                TreeViewScanData tvs = tvp.tvScanData.FirstOrDefault(q => q.ScanId == scanID);
                if (tvs != null)
                {
                    PopulateScanNode(tvs);
                    break;
                }
            }
        }

        /// <summary>
        /// Without a scan id, Open Order is disabled, Print Label follows isPrintAvailable, and
        /// every scan is collapsed and deselected. With an id, the first patient holding that scan
        /// is expanded and selected, and its scan, order and combined entry are selected when they
        /// are found. The search stops at that patient even if the order is missing.
        /// </summary>
        private static void SelectedOrderNode(Guid? scanId, Guid? orderId, int orderStatus, bool isPrintAvailable)
        {
            ObservableCollectionEx<TreeViewPatientData> col = MyApp.AppMainWindow.myPatientsScanListExpanderControl.tvPatient;

            if (!scanId.HasValue)
            {
                (MyApp.AppMainWindow.ribbon.btnOpenOrder as Button).IsEnabled = false;
                (MyApp.AppMainWindow.ribbon.btnPrintLabel as Button).IsEnabled = isPrintAvailable;
                foreach (TreeViewPatientData tvp in col)
                {
                    foreach (TreeViewScanData tvs in tvp.tvScanData)
                    {
                        tvs.IsExpanded = false;
                        tvs.IsSelected = false;
                    }
                }
            }
            else
            {
                string scanID = scanId.ToString();
                string orderID = orderId.ToString();
                foreach (TreeViewPatientData tvp in col)
                {
                    TreeViewScanData tvs = tvp.tvScanData.FirstOrDefault(q => q.ScanId == scanID);
                    if (tvs != null)
                    {
                        tvp.IsSelected = true;
                        tvp.IsExpanded = true;

                        tvs.IsSelected = true;
                        tvs.IsExpanded = true;

                        if(tvs.tvOrderData != null)
                        {
                            TreeViewOrderData tvoData = tvs.tvOrderData.FirstOrDefault(o => o.OrderId == orderID);
                            if (tvoData != null)
                            {
                                tvoData.IsSelected = true;
                            }

                            // The combined entry can match only when the order node was found. If
                            // nothing matches, both ribbon buttons keep their previous state.
                            TreeViewOrder_ReviewData tvorData = tvs.tvOrder_ReviewData.FirstOrDefault(o => tvoData != null && o.tvOrderDataItem != null && o.tvOrderDataItem.OrderId == tvoData.OrderId);

                            if (tvorData != null)
                            {
                                tvorData.IsSelected = true;
                                                                   
                                (MyApp.AppMainWindow.ribbon.btnOpenOrder as Button).IsEnabled = true;
                                (MyApp.AppMainWindow.ribbon.btnPrintLabel as Button).IsEnabled = isPrintAvailable && (MyApp.AppMainWindow.ribbon.btnOpenOrder as Button).IsEnabled;
                            }
                        }
                        
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Reloads the order cache and builds a TreeViewOrderData from each cached row whose
        /// OrderId matches, keeping the original parent scan.
        /// </summary>
        private static void PopulateOrderNode(TreeViewOrderData tvoData)
        {
            Data.DataCache.RefreshOrderTable();
            DataTable dtOrder = Facade.Helper.FilteredParentTable(Data.DataCache.OrderTable, "OrderId = '" + tvoData.OrderId.Trim() + "'", "");

            foreach (DataRow row in dtOrder.Rows)
            {
                DateTime orderDate = Convert.ToDateTime(row["OrderDate"]);

                tvoData = new TreeViewOrderData
                (
                    row["PatientId"].ToString().Trim(),
                    row["ScanId"].ToString().Trim(),
                    row["OrderId"].ToString().Trim(),
                    row["AdditionalOrderInfo"] == System.DBNull.Value ? 0 : Convert.ToInt32(row["AdditionalOrderInfo"]),
                    orderDate.ToString("MM/dd/yy hh:mm tt").Trim(),
                    "/TCS;component/Images/Order_bullet.png",
                    tvoData.ParentScanData
                );

            }
        }

        public static void ShowOrderSystem()
        {
            // CheckOrderListButtonState also updates the ribbon button here. A user with orders
            // sees the list; otherwise New runs with status 0, so the new order starts with scanId
            // Guid.Empty.
            if (OrderFunctions.CheckOrderListButtonState())
            {
                ShowOnProcessOrders();
            }
            else
            {
                New();
            }
        }

        public static void ShowOnProcessOrders()
        {
            // The third grid column is collapsed to 0 pixels before the list view fills dp2.
            MyApp.AppMainWindow.myMainGridThirdColumn.Width = new GridLength(0, GridUnitType.Pixel);

            OrderingSystemViewModel<OrderListViewModel> viewModel = new OrderingSystemViewModel<OrderListViewModel>(Data.Globals.User.UserId);

            OrderingSystemView view = new OrderingSystemView();
            // Both handlers are subscribed and the helper is initialized before Initialize
            // receives the shared background checker. The view is then stored as Dp2Children and
            // placed in dp2.
            viewModel.OnOrderUpdated += new EventHandler(OrderList_OnOrderUpdated);
            viewModel.OnOrderSelected += new EventHandler(OrderList_OnOrderSelected);
            OrderingSystemHelper.SystemInitialize(new TcsHooks());
            viewModel.Initialize(BackgroundServiceCheck);

            view.DataContext = viewModel;

            MyApp.AppMainWindow.dp2.Children.Clear();
            MyApp.AppMainWindow.Dp2Children = view;
            MyApp.AppMainWindow.dp2.Children.Add(view);
        }

        public static void ShowclinicConsole()
        {
            // If a review comment node is selected in the order tree, its scan id is passed to
            // Initialize for preselection; otherwise null is passed.
            string scantoSelect = null;
            //Check for Selected item
            var selectedItem = TreeViewHelper.GetSelectedItem(MyApp.AppMainWindow.myPatientsOrderListExpanderControl.myPatientTreeView);
            if (selectedItem is TreeViewReviewCommentData)
            {
                scantoSelect = (selectedItem as TreeViewReviewCommentData).ScanId;
            }

            MyApp.AppMainWindow.myMainGridThirdColumn.Width = new GridLength(0, GridUnitType.Pixel);

            OrderingSystemViewModel<ClinicConsoleViewModel> viewModel = new OrderingSystemViewModel<ClinicConsoleViewModel>(Data.Globals.User.UserId);

            OrderingSystemView view = new OrderingSystemView();
            view.DataContext = viewModel;
            viewModel.OnScanSelected += OrderFunctions_OnScanReviewSelected;
            viewModel.OnExamFindingClick += OnExamFinding_Click;

            viewModel.Initialize(scantoSelect);

            // The new console starts with no reviewed scan selected, so the delete button is
            // disabled and the stored id is cleared until OnScanSelected fires again.
            MyApp.AppMainWindow.ribbon.btnDeleteReviewedScan.IsEnabled = false;
            _selectedReviewedScanId = null;
            MyApp.AppMainWindow.dp2.Children.Clear();
            MyApp.AppMainWindow.Dp2Children = view;
            MyApp.AppMainWindow.dp2.Children.Add(view);

            // This uses the same shrink-only rule as New, for a 1000 by 500 area. For example, dp2
            // at 1200 by 400 gives widthScale 1 and heightScale 0.8, so scale is 0.8.
            double widthScale = 1;
            double heightScale = 1;
            double scale = 1;
            if (1000 > MyApp.AppMainWindow.dp2.ActualWidth)
                widthScale = (double)(MyApp.AppMainWindow.dp2.ActualWidth) / (double)1000;
            if (500 > MyApp.AppMainWindow.dp2.ActualHeight)
                heightScale = (double)(MyApp.AppMainWindow.dp2.ActualHeight) / (double)500;

            if (widthScale > heightScale)
            {
                scale = heightScale;
            }
            else
            {
                scale = widthScale;
            }
            view.LayoutTransform = new ScaleTransform(scale, scale, 0, 0);

        }

        /// <summary>
        /// The sender is the selected scan id, or null. The delete button and the stored id follow
        /// it. The node is selected later, at ContextIdle, and the lambda reads the field when it
        /// runs, so a null set in the meantime means no node is selected.
        /// </summary>
        public static void OrderFunctions_OnScanReviewSelected(object sender, EventArgs e)
        {
            MyApp.AppMainWindow.ribbon.btnDeleteReviewedScan.IsEnabled = (sender != null);

            _selectedReviewedScanId = sender;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_selectedReviewedScanId != null)
                {
                    MyApp.AppMainWindow.myPatientsOrderListExpanderControl.SelectReviewNode(_selectedReviewedScanId.ToString());
                }
            }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
        }

        /// <summary>
        /// Stores the selection and sets the delete button like OnScanReviewSelected, but does not
        /// select a node in the order tree.
        /// </summary>
        public static void OrderFunctions_OnScanSelected(object sender, EventArgs e)
        {
            MyApp.AppMainWindow.ribbon.btnDeleteReviewedScan.IsEnabled = (sender != null);

            _selectedReviewedScanId = sender;
        }

        /// <summary>
        /// Runs only for a non-null sender. e must be an ExamFindingArgs whose CreateDate has a
        /// value. The header reads as the full name, a bar, then the date in the same format as
        /// order nodes.
        /// </summary>
        private static void OnExamFinding_Click(object sender, EventArgs e)
        {
            if (sender != null)
            {
                ExamFindingArgs args = (e as ExamFindingArgs);

                string header = string.Format("{0} | {1}", args.FullName, args.CreateDate.Value.ToString("MM/dd/yy hh:mm tt").Trim());

                OpenExamFindingDialog(args.ScanId, header);
            }
        }

        public static void OpenExamFindingDialog(Guid scanid, string header)
        {
            // The scan id is given both to the dialog constructor and to its examination control.
            // The main window owns the modal dialog, so the dialog stays above it.
            ExaminationMaintenance newExamMaint = new ExaminationMaintenance(scanid.ToString());

            // Set Dialog Data
            newExamMaint.tbInfo.Text = header;

            newExamMaint.myExaminationMaintenanceControl.ScanId = scanid.ToString();

            newExamMaint.Owner = MyApp.AppMainWindow;

            bool? dialogResult = newExamMaint.ShowDialog();

            if (dialogResult.Value)
            {
            }         
        }

        public static bool CheckOrderListButtonState()
        {
            // The order list button is enabled exactly when the current user has at least one
            // order, and the same boolean is returned so callers can choose between the list and a
            // new order.
            if (OrderingSystemHelper.GetOrderCount(Data.Globals.User.UserId) > 0)
            {
                MyApp.AppMainWindow.ribbon.btnOrderList.IsEnabled = true;
                return true;
            }
            else
            {
                MyApp.AppMainWindow.ribbon.btnOrderList.IsEnabled = false;
                return false;
            }
        }
    }
}
