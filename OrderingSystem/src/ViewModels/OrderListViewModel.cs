/*
 * Backs a WPF order list that groups the current user's orders by week, by status or by product
 * category, and runs send, hold, delete, copy, print, resubmit and status-check actions on one
 * order. GetOrders rebuilds the groups through CreateFilters, loads orders from IOrderDataService,
 * applies the search text, and exposes the groups through a sorted ListCollectionView. When a
 * group expands, GetFilteredOrders fills its FilteredOrders. OnControlPropertyChanged reacts to
 * display switches, group expansion and order selection, and it loads the order summary later on
 * the dispatcher. Initialize attaches the ServiceBackgroundCheck events and does the first load,
 * so it must run before sending; the static fields _isStop and _currentOrderId coordinate the
 * deferred summary load with editing.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;
using System.Windows.Input;
using OrderingSystem.Commands;
using OrderingSystem.Compares;
using OrderingSystem.Globals;
using OrderingSystem.Models;
using OrderingSystem.Services.Classes;
using OrderingSystem.Services.Helpers;
using OrderingSystem.Services.Interfaces;
using OrderingSystem.Views.Dialogs;
using Setting = OrderingSystem.Properties.Settings;
using TeltaTec.Resources;

namespace OrderingSystem.ViewModels
{
    public class OrderListViewModel : ViewModelBase,IOrderingSystemViewModel    
    {
        #region Data
        /// <summary>
        /// The accessors ignore every handler, so subscribing or unsubscribing has no effect and
        /// nothing here ever raises this event.
        /// </summary>
        public event EventHandler OnViewChange
        {
            add { }
            remove { }
        }
        /// <summary>
        /// Raised after an order is sent, deleted or copied, with OrderUpdateArgs carrying the
        /// order and its patient, scan and order ids parsed to Guids, using Guid.Empty where the
        /// string is empty.
        /// </summary>
        public event EventHandler OnOrderUpdated;
        /// <summary>
        /// Raised when a group reports a new SelectedOrder, with the same OrderUpdateArgs shape as
        /// OnOrderUpdated.
        /// </summary>
        public event EventHandler OnOrderSelected;
        /// <summary>
        /// Raised by OnEditing with NewOrderDialogArgs that hold the order's product kind and the
        /// edit arguments; this class does not create the dialog itself.
        /// </summary>
        public event EventHandler OnShowNewOrderDialog;
        private string _orderSummaryTitle = Strings.TCS_OrderListViewModel_titleOrderSummary;
        /// <summary>
        /// Static, so every instance shares it. OnEditing sets it and each new selection clears it;
        /// while it is set, a deferred summary load still queued from a selection leaves the
        /// summary alone.
        /// </summary>
        private static bool _isStop = false;
        /// <summary>
        /// Static id of the order whose summary the deferred load last built. OnEditing reuses the
        /// existing summary when the edited order matches, then resets this to Guid.Empty.
        /// </summary>
        private static Guid _currentOrderId = Guid.Empty;
        
        #endregion
        #region Members
        /// <summary>
        /// Set in Initialize; its events update the sending state of loaded orders, and OnSending
        /// starts uploads through it.
        /// </summary>
        private ServiceBackgroundCheck _backgroundServiceCheck;
        private ITCSUploadService _uploadService;
        private IOrderDataService _orderAccess;
        private ObservableCollection<OrderFilter> _orderFilters;
        /// <summary>
        /// The display whose id serves as the mask for every reload; it changes only when a display
        /// becomes checked.
        /// </summary>
        private FilterDisplay _currentDisplay;
        /// <summary>
        /// True while the background checker last reported the service available; orders with
        /// status 1 are then flagged as sending.
        /// </summary>
        private bool _isOnsending = false;
        private ListCollectionView _orderFilterList;
        /// <summary>
        /// Created once and reused; each reload replaces its Source and then reads OrderFilterList
        /// again from its View.
        /// </summary>
        private CollectionViewSource _orderFilterViewSource = new CollectionViewSource();
        private ObservableCollection<ORDER> _orders;
        private string _ordersearchtext;
        /// <summary>
        /// Holds the summary list shown for the selected order, filled either by the deferred load
        /// in OnControlPropertyChanged or by OnEditing.
        /// </summary>
        private OrderSummaryViewModel _orderSummaryViewModel = new OrderSummaryViewModel();
        #endregion

        #region Constructor
        /// <summary>
        /// OrderListViewModel
        /// </summary>
        public OrderListViewModel()
        {
            // Every load and every order action goes through this data service.
            _orderAccess = GetService<IOrderDataService>();           
            PropertyChanged += OrderListViewModel_PropertyChanged;
            // The ids 1, 2 and 4 become the mask passed to CreateFilters, which tests it against
            // the DisplayByMask flags to pick date, status or category groups.
            _filterDisplays.Add(new FilterDisplay(1,Strings.TCS_OrderListViewModel_titleByDate));
            _filterDisplays.Add(new FilterDisplay(2,Strings.TCS_OrderListViewModel_titleByStatus));
            _filterDisplays.Add(new FilterDisplay(4, Strings.TCS_OrderListViewModel_titleByCategory));
            // The date display starts checked, so the first load groups orders by week.
            _currentDisplay = _filterDisplays[0];
            _currentDisplay.IsChecked = true;
            // Registers the displays so that changes to their IsChecked are handled in
            // OnControlPropertyChanged.
            RegisterControls(_filterDisplays);
        }
        #endregion

        #region Properties
        private ObservableCollection<FilterDisplay> _filterDisplays = new ObservableCollection<FilterDisplay>();
        /// <summary>
        /// FilterDisplays
        /// </summary>
        public ObservableCollection<FilterDisplay> FilterDisplays
        {
            get { return _filterDisplays; }
            set
            {
                if(_filterDisplays == value)
                    return;
                _filterDisplays = value;
                OnPropertyChanged("FilterDisplays");
            }
        }

        /// <summary>
        /// OrderSummaryViewModel
        /// </summary>
        public OrderSummaryViewModel OrderSummaryViewModel
        {
            get { return _orderSummaryViewModel; }
            set
            {
                if(_orderSummaryViewModel == value)
                    return;
                _orderSummaryViewModel = value;
                // Each command getter returns a new RelayCommand, so these notifications make
                // bound controls read fresh command objects for the new summary.
                OnPropertyChanged("EditCommand");
                OnPropertyChanged("DeleteCommand");
                OnPropertyChanged("OrderSummaryViewModel");
            }
        }

        /// <summary>
        /// OrderFilters
        /// </summary>
        public ObservableCollection<OrderFilter> OrderFilters
        {
            get { return _orderFilters; }
            set
            {
                if(_orderFilters == value)
                    return;
                _orderFilters = value;
                // Each notified command name makes bindings fetch a new RelayCommand whenever the
                // data the commands act on changes; the other setters below follow the same
                // pattern.
                OnPropertyChanged("SendCommand");
                OnPropertyChanged("DontSendCommand");
                OnPropertyChanged("DeleteCommand");
                OnPropertyChanged("CopyCommand");  
                OnPropertyChanged("ResubmitCommand");
                OnPropertyChanged("SwitchCommand"); 
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// OrderFilterList
        /// </summary>
        public ListCollectionView OrderFilterList
        {
            get { return _orderFilterList; }
            set
            {
                if(_orderFilterList == value)
                    return;
                _orderFilterList = value;
                OnPropertyChanged("SendCommand");
                OnPropertyChanged("DontSendCommand");
                OnPropertyChanged("DeleteCommand");
                OnPropertyChanged("CopyCommand");
                OnPropertyChanged("ResubmitCommand");
                OnPropertyChanged("SwitchCommand");
                OnPropertyChanged();
            }
        }

        public string OrderSummaryTitle
        {
            get { return _orderSummaryTitle; }
            set
            {
                // Ordinal comparison, so a value that differs only in case still counts as a
                // change and raises PropertyChanged.
                if(string.Equals(_orderSummaryTitle, value, StringComparison.Ordinal))
                    return;
                _orderSummaryTitle = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// OrderFilterViewSource
        /// </summary>
        public CollectionViewSource OrderFilterViewSource
        {
            get { return _orderFilterViewSource; }
            set
            {
                if(_orderFilterViewSource == value)
                    return;
                _orderFilterViewSource = value;
                OnPropertyChanged("SendCommand");
                OnPropertyChanged("DontSendCommand");
                OnPropertyChanged("DeleteCommand");
                OnPropertyChanged("CopyCommand");
                OnPropertyChanged("ResubmitCommand");
                OnPropertyChanged("SwitchCommand");
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Orders
        /// </summary>
        public ObservableCollection<ORDER> Orders
        {
            get { return _orders; }
            set
            {
                if(_orders == value)
                    return;
                _orders = value;
                OnPropertyChanged("SendCommand");
                OnPropertyChanged("DontSendCommand");
                OnPropertyChanged("DeleteCommand");
                OnPropertyChanged("CopyCommand");  
                OnPropertyChanged("ResubmitCommand");
                OnPropertyChanged("SwitchCommand");
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting the text does not reload; the search takes effect on the next FilterSearchText
        /// or GetOrders call.
        /// </summary>
        public string OrderSearchText
        {
            get { return _ordersearchtext; }
            set
            {
                if(string.Equals(_ordersearchtext, value, StringComparison.Ordinal))
                    return;
                _ordersearchtext = value;
                OnPropertyChanged("SendCommand");
                OnPropertyChanged("DontSendCommand");
                OnPropertyChanged("DeleteCommand");
                OnPropertyChanged("CopyCommand");
                OnPropertyChanged("ResubmitCommand");
                OnPropertyChanged("SwitchCommand");
                OnPropertyChanged();
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// FilterSearchText
        /// </summary>
        public void FilterSearchText()
        {
            // Runs the same pipeline as GetOrders but without the progress bar and without
            // restoring the selected order; the groups are rebuilt for the current display each
            // time.
            _orderFilters = CreateFilters(_currentDisplay.Id);
            // An always-true predicate, so the service returns every order for the account and the
            // search runs afterwards in memory.
            var predicate = PredicateBuilder.True<ORDER>();

            // The user's account number limits which orders the service returns.
            var user = _orderAccess.GetUser(GlobalViarable.UserId);

            // Passed by ref, so the data service may replace or fill the group collection it
            // receives. The fields are assigned directly and bypass the setters, so no Orders or
            // OrderFilters notification is raised here.
            _orders = _orderAccess.GetOrders(user.ACCOUNTNUMBER, predicate, ref _orderFilters);

            if(!string.IsNullOrEmpty(OrderSearchText))
            {
                // Case-insensitive substring match on the patient full name, or on the order
                // number when there is one. Example: the search text "abc" keeps an order whose
                // number contains "ABC" even if the patient name does not match.
                _orders = new ObservableCollection<ORDER>(_orders.Where(o => o.PatientFullName.ToLower().Contains(OrderSearchText.ToLower()) || (!string.IsNullOrEmpty(o.ORDERNUMBER) && o.ORDERNUMBER.ToLower().Contains(OrderSearchText.ToLower()))).ToList());
                // The match count is written only on the first group.
                _orderFilters[0].SearchResult = string.Format(" Search Result:({0})", _orders.Count);
            }

            _orderFilterViewSource.Source = _orderFilters;
            _orderFilterList = (ListCollectionView)_orderFilterViewSource.View;
            // The order of the groups comes from DictionarySortCompare.
            _orderFilterList.CustomSort = new DictionarySortCompare();

            // Registers the new groups so that expanding a group or selecting an order in it
            // reaches OnControlPropertyChanged.
            RegisterControls(_orderFilters);

            // Looks only at the first group in sorted order and expands it unless it is already
            // expanded. Both branches break, so later groups are untouched, and an empty list does
            // nothing.
            foreach(OrderFilter filter in _orderFilterList)
            {
                if(filter.IsExpanded)
                    break;

                filter.IsExpanded = true;
                break;
            }

            // The field was replaced directly, so the view has to be told that OrderFilterList
            // changed.
            OnPropertyChanged("OrderFilterList");
            
        }

        /// <summary>
        /// GetOrders
        /// </summary>
        private void GetOrders()
        {
            // Shows the progress bar; the progress moves to 10, 80, 90 and 100 during the load.
            OrderingSystemHelper.TcsHooks.ShowProgressBar();

            _orderFilters = CreateFilters(_currentDisplay.Id);
            var predicate = PredicateBuilder.True<ORDER>();

            var user = _orderAccess.GetUser(GlobalViarable.UserId);
            OrderingSystemHelper.TcsHooks.SetProgressValue(10);
            _orders = _orderAccess.GetOrders(user.ACCOUNTNUMBER, predicate, ref _orderFilters);

            if(!string.IsNullOrEmpty(OrderSearchText))
            {
                _orders = new ObservableCollection<ORDER>(_orders.Where(o => o.PatientFullName.ToLower().Contains(OrderSearchText.ToLower()) || (!string.IsNullOrEmpty(o.ORDERNUMBER) && o.ORDERNUMBER.ToLower().Contains(OrderSearchText.ToLower()))).ToList());
                _orderFilters[0].SearchResult = string.Format(" Search Result:({0})", _orders.Count);
            }

            _orderFilterViewSource.Source = _orderFilters;
            _orderFilterList = (ListCollectionView)_orderFilterViewSource.View;
            _orderFilterList.CustomSort = new DictionarySortCompare();
            OrderingSystemHelper.TcsHooks.SetProgressValue(80);

            RegisterControls(_orderFilters);
            OrderingSystemHelper.TcsHooks.SetProgressValue(90);
            // Keeps the selection across the reload by looking up the previous order id in the new
            // list. If the order is gone or the search excludes it, SelectedOrder becomes null and
            // the setter re-checks the current display; otherwise its group is expanded so the
            // order stays visible.
            if(SelectedOrder != null)
            {
                SelectedOrder = _orders.FirstOrDefault(o => o.ORDERID == SelectedOrder.ORDERID);
                if(SelectedOrder != null && !SelectedOrder.Filter.IsExpanded)
                    SelectedOrder.Filter.IsExpanded = true;
            }
            else
            {
                // With no selection, only the first group is expanded, as in FilterSearchText.
                foreach(OrderFilter filter in _orderFilterList)
                {
                    if(filter.IsExpanded)
                        break;

                    filter.IsExpanded = true;
                    break;
                }
            }
            OrderingSystemHelper.TcsHooks.SetProgressValue(100);
            OnPropertyChanged("OrderFilterList");
            OrderingSystemHelper.TcsHooks.HideProgressBar();
        }

        private void OrderListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// GetFilteredOrders
        /// </summary>
        /// <param name="filterId"></param>
        /// <returns></returns>
        public ListCollectionView GetFilteredOrders(int filterId)
        {
            // Returns null before the first load. Each call wraps _orders in a new
            // CollectionViewSource, so every group gets its own view over the shared order list.
            if(_orders != null)
            {
                var viewSource = new CollectionViewSource {Source = _orders};
                var orderList = (ListCollectionView)viewSource.View;
                // The filter runs for each order whenever the view refreshes, and it also changes
                // state. Orders with status 1 take the global sending flag, all other orders have
                // it cleared, and a selected order opens its own group. Only orders whose Filter
                // has the requested id pass; for example, filterId 2 under the date display keeps
                // last week's orders.
                orderList.Filter = o =>
                {
                    var order = o as ORDER;
                    if (order.ORDERSTATUS == 1)
                        order.IsSending = GlobalViarable.IsSendingOrder;
                    else
                        order.IsSending = false;
                    if(order.IsSelected && !order.Filter.IsExpanded)
                        order.Filter.IsExpanded = true;
                    return order.Filter.Id == filterId;
                };
                return orderList;
            }
            return null;
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <returns></returns>
        public bool Initialize(object bg)
        {
            // Expects a ServiceBackgroundCheck. Its upload, availability and progress events are
            // attached here, then the orders are loaded once; the method returns true in every
            // case.
            _backgroundServiceCheck = bg as ServiceBackgroundCheck;
            _backgroundServiceCheck.OnUploaded += ServiceBackgroundCheck_OnUploaded;
            _backgroundServiceCheck.OnServiceAvailableChecked += _backgroundServiceCheck_OnServiceAvailableChecked;
            _backgroundServiceCheck.ProgressChanged += _backgroundServiceCheck_ProgressChanged;
            _uploadService = new TCSUploadServiceController();

            GetOrders();

            return true;
        }

        void _backgroundServiceCheck_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Each progress report that carries an ORDER marks the matching loaded order as sent:
            // status 2, the display status looked up for OrderStatuss.Sent, and the sending flag
            // cleared. Reports for orders that are not in the current list are ignored.
            if(e.UserState != null && e.UserState is ORDER)
            {
                var sentOrder = e.UserState as ORDER;
                var order = _orders.FirstOrDefault(o => o.ORDERID == sentOrder.ORDERID);
                if(order != null)
                {
                    order.ORDERSTATUS = 2;
                    order.OrderDisplayStatus = _orderAccess.GetStatus((int) OrderStatuss.Sent,OrderStatuss.Sent.ToString());
                    order.IsSending = false;
                }
            }
        }

        void _backgroundServiceCheck_OnServiceAvailableChecked(object sender, EventArgs e)
        {
            // The event arguments must be GerericArgs with a boolean Flag. When the service is
            // available, every status 1 order is flagged as sending; when it is not, only the
            // field is cleared and the flags already on orders stay as they are.
            if((bool)(e as GerericArgs).Flag)
            {
                _isOnsending = true;
                foreach(var order in _orders)
                {
                    if(order.ORDERSTATUS == 1)
                        order.IsSending = _isOnsending;
                }
            }
            else
                _isOnsending = false;
        }

        private void ServiceBackgroundCheck_OnUploaded(object sender, EventArgs e)
        {
        }

        private ORDER _selectedOrder;
        /// <summary>
        /// SelectedOrder
        /// </summary>
        public ORDER SelectedOrder
        {
            get { return _selectedOrder; }
            set
            {
                // Selecting an order marks it selected, and clearing the selection re-checks the
                // current display instead. This setter does not clear IsSelected on the previous
                // order; OnControlPropertyChanged does that for expanded groups.
                if(_selectedOrder == value)
                    return;
                _selectedOrder = value;
                OnPropertyChanged("SendCommand");
                OnPropertyChanged("DontSendCommand");
                OnPropertyChanged("DeleteCommand");
                OnPropertyChanged("CopyCommand");
                OnPropertyChanged("ResubmitCommand");
                OnPropertyChanged("SwitchCommand");

                if(_selectedOrder != null)
                {
                    _selectedOrder.IsSelected = true;
                }
                else if(_selectedOrder == null)
                {
                    _currentDisplay.IsChecked = true;
                }

                OnPropertyChanged();
            }
        }


        /// <summary>
        /// CreateFilters
        /// </summary>
        /// <param name="mask"></param>
        /// <returns></returns>
        private ObservableCollection<OrderFilter> CreateFilters(int mask)
        {
            // Builds the group list for one display mask. Each group gets an expression tree over
            // the ORDER properties OrderDate, OrderStatus or ProductKind, and also a LamdaQuery
            // delegate over ORDERDATE, ORDERSTATUS or ProductKind. Only the first matching branch
            // runs (date, then status, then product), and a mask that matches none gives an empty
            // list.
            var filters = new ObservableCollection<OrderFilter>();
            if((mask & (int) DisplayByMask.Date) > 0)
            {
                var filter = new OrderFilter();
                filters.Add(filter);
                filter.Id = 1;
                filter.Name = Strings.TCS_OrderListViewModel_titleThisWeek;
                // Weeks start on Sunday, since DayOfWeek is 0 for Sunday. Example: on a Wednesday
                // dayOfWeek is 3, so this week starts 3 days back, last week covers 10 to 3 days
                // back, two weeks ago covers 17 to 10 days back, and Older is everything before 17
                // days back. Lower bounds are inclusive and upper bounds exclusive.
                var today = DateTime.Today;
                int dayOfWeek = (int)today.DayOfWeek;
                DateTime startDay = today.AddDays(-dayOfWeek);
                // All four date expressions share one parameter and one OrderDate body, and the
                // dates enter them as constants.
                var parameter = Expression.Parameter(typeof(ORDER));
                Expression body = Expression.Property(parameter, "OrderDate");
                // Converted to DateTime so both operands of each comparison have the same type.
                body = Expression.Convert(body, typeof(DateTime));
                Expression comparison = Expression.GreaterThanOrEqual(body, Expression.Constant(startDay));
                filter.Expression = Expression.Lambda<Func<ORDER,bool>>(comparison, parameter);
                // The lambda captures a copy of startDay, because later lines reassign startDay
                // and endDay. The Expression trees built here use Expression.Constant, so they
                // also keep the values as they were at this point.
                var thisWeekStart = startDay;
                filter.LamdaQuery = (o) => o.ORDERDATE >= thisWeekStart;
                filter = new OrderFilter();
                filters.Add(filter);
                filter.Id = 2;
                filter.Name = Strings.TCS_OrderListViewModel_titleLastWeek;
                // The start of the previous group becomes the exclusive end of this group, so
                // neighbouring groups neither overlap nor leave gaps.
                var endDay = startDay;

                // The start of two weeks ago is derived the same way, with 14 added to the offset.
                startDay = today.AddDays(-(dayOfWeek + 7));
                comparison = Expression.GreaterThanOrEqual(body, Expression.Constant(startDay));
                var comparison2 = Expression.LessThan(body, Expression.Constant(endDay));
                comparison = Expression.AndAlso(comparison, comparison2);
                filter.Expression = Expression.Lambda<Func<ORDER,bool>>(comparison, parameter);
                // This captures copies of startDay and endDay, as the lambda above does.
                var lastWeekStart = startDay;
                var lastWeekEnd = endDay;
                filter.LamdaQuery = (o) => o.ORDERDATE >= lastWeekStart && o.ORDERDATE < lastWeekEnd;
                filter = new OrderFilter();
                filters.Add(filter);
                filter.Id = 3;
                filter.Name = Strings.TCS_OrderListViewModel_titleTwoWeeksAgo;
                endDay = startDay;
                startDay = today.AddDays(-(dayOfWeek + 14));
                comparison = Expression.GreaterThanOrEqual(body, Expression.Constant(startDay));
                comparison2 = Expression.LessThan(body, Expression.Constant(endDay));
                comparison = Expression.AndAlso(comparison, comparison2);
                filter.Expression = Expression.Lambda<Func<ORDER,bool>>(comparison, parameter);
                var twoWeeksStart = startDay;
                var twoWeeksEnd = endDay;
                filter.LamdaQuery = (o) => o.ORDERDATE >= twoWeeksStart && o.ORDERDATE < twoWeeksEnd;
                filter = new OrderFilter();
                filters.Add(filter);
                // Id 99 marks the open-ended oldest group, which has only an upper bound.
                filter.Id = 99;
                filter.Name = Strings.TCS_OrderListViewModel_titleOlder;
                endDay = startDay;
                comparison = Expression.LessThan(body, Expression.Constant(endDay));
                filter.Expression = Expression.Lambda<Func<ORDER,bool>>(comparison, parameter);
                // endDay is not reassigned after this point, so capturing it directly keeps the
                // start of two weeks ago.
                filter.LamdaQuery = (o) => o.ORDERDATE < endDay;
            }
            else if((mask & (int) DisplayByMask.Status) > 0)
            {
                // Creates one group per status row from the data service. Because of the
                // pre-increment, ids start at 11: three statuses give ids 11, 12 and 13.
                var models = _orderAccess.GetOrderStatu();
                int filterId = 10;
                var parameter = Expression.Parameter(typeof(ORDER));
                Expression body = Expression.Property(parameter, "OrderStatus");
                
                foreach(var model in models)
                {
                    var filter = new OrderFilter();
                    filters.Add(filter);
                    filter.Id = ++filterId;
                    filter.Name = model.FILTERDISPLAY;
                    body = Expression.Convert(body, typeof(int));
                    Expression comparison = Expression.Equal(body, Expression.Constant(model.STATUSID));
                    filter.Expression = Expression.Lambda<Func<ORDER,bool>>(comparison, parameter);
                    // Each iteration has its own model variable, so each delegate keeps its own
                    // status id.
                    filter.LamdaQuery = (o) => o.ORDERSTATUS == model.STATUSID;
                }
            }
            else if((mask & (int) DisplayByMask.Product) > 0)
            {
                var filter = new OrderFilter();
                filters.Add(filter);
                // Category groups use ids 20 to 23, and the same ProductKind body converted to int
                // is reused for all four comparisons.
                filter.Id = 20;
                filter.Name = Strings.TCS_OrderListViewModel_titleOrthotic;
                var parameter = Expression.Parameter(typeof(ORDER));
                Expression body = Expression.Property(parameter, "ProductKind");
                body = Expression.Convert(body, typeof(int));
                Expression comparison = Expression.Equal(body, Expression.Constant((int) ProductCategorys.Orthotic));
                filter.Expression = Expression.Lambda<Func<ORDER,bool>>(comparison, parameter);
                filter.LamdaQuery = (o) => o.ProductKind == ProductCategorys.Orthotic;
                filter = new OrderFilter();
                filters.Add(filter);
                filter.Id = 21;
                filter.Name = Strings.TCS_OrderListViewModel_titleFootwear;
                comparison = Expression.Equal(body, Expression.Constant((int) ProductCategorys.Footwear));
                filter.Expression = Expression.Lambda<Func<ORDER,bool>>(comparison, parameter);
                filter.LamdaQuery = (o) => o.ProductKind == ProductCategorys.Footwear;
                filter = new OrderFilter();
                filters.Add(filter);
                filter.Id = 22;
                filter.Name = Strings.TCS_OrderListViewModel_titleHosiery;
                // This group is labelled Hosiery but matches the Torsalia product category.
                comparison = Expression.Equal(body, Expression.Constant((int) ProductCategorys.Torsalia));
                filter.Expression = Expression.Lambda<Func<ORDER,bool>>(comparison, parameter);
                filter.LamdaQuery = (o) => o.ProductKind == ProductCategorys.Torsalia;
                filter = new OrderFilter();
                filters.Add(filter);
                filter.Id = 23;
                filter.Name = Strings.TCS_OrderListViewModel_titleSupply;
                comparison = Expression.Equal(body, Expression.Constant((int) ProductCategorys.Supply));
                filter.Expression = Expression.Lambda<Func<ORDER,bool>>(comparison, parameter);
                filter.LamdaQuery = (o) => o.ProductKind == ProductCategorys.Supply;
            }
            return filters;
        }

        #endregion

        #region Commands
        /// <summary>
        /// EditCommand
        /// </summary>
        public ICommand EditCommand
        {
            // The order to edit arrives as the command parameter.
            get { return new RelayCommand<ORDER>(OnEditing); }
        }

        /// <summary>
        /// OnEditing
        /// </summary>
        /// <param name="order"></param>
        private void OnEditing(ORDER order)
        {
            // Set first, so a deferred summary load still queued from a selection will not
            // overwrite the summary used for editing.
            _isStop = true;

                var editArgs = new OrderEditArgs();
                editArgs.Order = order;
                // Reuses the summary list only when the deferred load has already built it for
                // this order. The id string is compared ordinally with the Guid's default
                // lowercase hyphenated form; otherwise the summary is rebuilt right away.
                if(order.ORDERID != _currentOrderId.ToString())
                {
                    var summaryList = _orderAccess.CreateWizardSummarys(order);
                    _orderSummaryViewModel.SummaryList = summaryList;
                }
                // Reset so that the next edit rebuilds the summary unless a new selection loads
                // one first.
                _currentOrderId = Guid.Empty;
                editArgs.OrderSummaryList = _orderSummaryViewModel.SummaryList;
                var args = new NewOrderDialogArgs();
                args.ProductKind = order.ProductKind;
                args.args = editArgs;
                if(OnShowNewOrderDialog != null)
                    OnShowNewOrderDialog(this, args);
        }

        /// <summary>
        /// SendCommand
        /// </summary>
        public ICommand SendCommand
        {
            get { return new RelayCommand<ORDER>(OnSending); }
        }

        /// <summary>
        /// OnSending
        /// </summary>
        /// <param name="order"></param>
        private void OnSending(ORDER order)
        {
            // Asks for confirmation first, then checks the order in the local database before
            // anything changes.
            if(MessageBoxResult.Yes == MessageBox.Show(Strings.TCS_OrderListViewModel_SendConfirmMsg,
                    Strings.TCS_MessageBox_Title_Info, MessageBoxButton.YesNo, MessageBoxImage.Question))
            {

                TCSUploadServiceController tsUploadService = new TCSUploadServiceController();
                bool OrderHaveAllInformation = false;
                string ReturnMsg = String.Empty;
                // Any exception in the local check leaves OrderHaveAllInformation false, so the
                // order is handled as incomplete.
                try
                {
                    OrderHaveAllInformation = tsUploadService.CheckLocalDatabaseOrder(Guid.Parse(order.ORDERID), out ReturnMsg);
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                }
                if (OrderHaveAllInformation)
                {
                    // Status 1 and the current time as order date are saved before any upload
                    // starts. The availability handler flags status 1 orders as sending, and the
                    // progress handler later moves them to status 2.
                    order.ORDERSTATUS = 1;
                    order.ORDERDATE = DateTime.Now;

                    // Saved before the event and the reload, so subscribers and the reloaded list
                    // see the new status and date.
                    _orderAccess.UpdateOrder(order);
                    if (OnOrderUpdated != null)
                    {
                        var orderArgs = new OrderUpdateArgs();
                        // Empty ids become Guid.Empty; ids that are not empty must be valid Guid
                        // strings for Guid.Parse.
                        orderArgs.PatientId = string.IsNullOrEmpty(order.PATIENTID) ? Guid.Empty : Guid.Parse(order.PATIENTID);
                        orderArgs.ScanId = string.IsNullOrEmpty(order.SCANID) ? Guid.Empty : Guid.Parse(order.SCANID);
                        orderArgs.OrderId = string.IsNullOrEmpty(order.ORDERID) ? Guid.Empty : Guid.Parse(order.ORDERID);
                        orderArgs.Order = order;
                        OnOrderUpdated(this, orderArgs);
                    }

                    // Reloaded before the upload starts, so the list already shows the order with
                    // status 1.
                    GetOrders();
                    // The upload starts only when the service check returns Succeeded; otherwise
                    // the order stays at status 1 in the local database.
                    if (TCSServices.Controllers.CommonServiceController.CheckServiceAvailable() == TCSServices.DataContracts.SvcExecutionErrorType.Succeeded)
                    {
                        _backgroundServiceCheck.StartUpload();
                    }
                    OnPropertyChanged("Orders");
                    OnPropertyChanged("OrderFilters");
                }
                else
                {
                    string LocalDatabaseStatus = "";
                    // ReturnMsg holds what the local check reported, and it is added to the
                    // message only when it is not empty.
                    if (ReturnMsg != "")
                    {
                        LocalDatabaseStatus = "The order is " + ReturnMsg + " on local database!";
                    }
                    MessageBox.Show("This order in local database missing information, please create new order! \r\n" + LocalDatabaseStatus, Strings.TCS_MessageBox_Title_Info, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                 
                }
            }
        }

        /// <summary>
        /// DontSendCommand
        /// </summary>
        public ICommand DontSendCommand
        {
            get { return new RelayCommand<ORDER>(OnDontSending); }
        }

        /// <summary>
        /// OnDontSending
        /// </summary>
        /// <param name="order"></param>
        private void OnDontSending(ORDER order)
        {
            if(MessageBoxResult.Yes == MessageBox.Show(Strings.TCS_OrderListViewModel_changePendingOrderConfirmMsg,
                    Strings.TCS_MessageBox_Title_Info, MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
                // Status 0 is saved and the list reloaded, so the order moves to whichever group
                // matches its new status.
                order.ORDERSTATUS = 0;
                _orderAccess.UpdateOrder(order);
                GetOrders();
                OnPropertyChanged("Orders");
                OnPropertyChanged("OrderFilters");
            }
        }

        /// <summary>
        /// DeleteCommand
        /// </summary>
        public ICommand DeleteCommand
        {
            get { return new RelayCommand<ORDER>(OnDeleting); }
        }

        /// <summary>
        /// OnDeleting
        /// </summary>
        /// <param name="order"></param>
        private void OnDeleting(ORDER order)
        {
            if(MessageBoxResult.Yes == MessageBox.Show(Strings.TCS_OrderListViewModel_deleteOrderConfirmMsg,
                    Strings.TCS_MessageBox_Title_Info, MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
                // Deletion code 2 is set on the order before it is passed to DeleteOrder.
                order.DELETIONCODE = 2;
                _orderAccess.DeleteOrder(order);
                // The selection and summary are cleared only when an OnOrderUpdated subscriber
                // exists; the reload below runs either way.
                if(OnOrderUpdated != null)
                {
                    // Setting null through the property re-checks the current display.
                    SelectedOrder = null;
                    if(_orderSummaryViewModel.SummaryList != null)
                    {
                        _orderSummaryViewModel.SummaryList.Clear();
                        OnPropertyChanged("OrderSummaryViewModel");
                    }
                    var orderArgs = new OrderUpdateArgs();
                    orderArgs.PatientId = string.IsNullOrEmpty(order.PATIENTID) ? Guid.Empty : Guid.Parse(order.PATIENTID);
                    orderArgs.ScanId = string.IsNullOrEmpty(order.SCANID) ? Guid.Empty : Guid.Parse(order.SCANID);
                    orderArgs.OrderId = string.IsNullOrEmpty(order.ORDERID) ? Guid.Empty : Guid.Parse(order.ORDERID);
                    orderArgs.Order = order;
                    OnOrderUpdated(this, orderArgs);
                }

                GetOrders();
                OnPropertyChanged("Orders");
                OnPropertyChanged("OrderFilters");
            }
        }

        /// <summary>
        /// CopyCommand
        /// </summary>
        public ICommand CopyCommand
        {
            get { return new RelayCommand<ORDER>(OnCopying); }
        }

        /// <summary>
        /// OnCopying
        /// </summary>
        /// <param name="order"></param>
        private void OnCopying(ORDER order)
        {
            bool isAvailable = false;
            var orderDetails = _orderAccess.GetOrderDetails(order.ORDERID);

            // Copying is allowed only if at least one detail line has product kind 1 and the
            // service reports that product as available. An order with no details, or with only
            // other kinds, gets the warning instead.
            foreach (var orderDetail in orderDetails)
            {
                if (orderDetail.PRODUCTKIND == 1 && _orderAccess.GetOrderAvailableOrthoticProduct(orderDetail.PRODUCTID))
                {
                    isAvailable = true;
                }
            }
            if (isAvailable)
            {
                if (MessageBoxResult.Yes == MessageBox.Show(Strings.TCS_OrderListViewModel_createNewOrderConfitmMsg,
                    Strings.TCS_MessageBox_Title_Info, MessageBoxButton.YesNo, MessageBoxImage.Question))
                {
                    // The event is raised with the ids of the source order, not those of the copy.
                    _orderAccess.CopyOrder(order);
                    if (OnOrderUpdated != null)
                    {
                        var orderArgs = new OrderUpdateArgs();
                        orderArgs.PatientId = string.IsNullOrEmpty(order.PATIENTID) ? Guid.Empty : Guid.Parse(order.PATIENTID);
                        orderArgs.ScanId = string.IsNullOrEmpty(order.SCANID) ? Guid.Empty : Guid.Parse(order.SCANID);
                        orderArgs.OrderId = string.IsNullOrEmpty(order.ORDERID) ? Guid.Empty : Guid.Parse(order.ORDERID);
                        orderArgs.Order = order;
                        OnOrderUpdated(this, orderArgs);
                    }

                    GetOrders();
                    OnPropertyChanged("Orders");
                    OnPropertyChanged("OrderFilters");
                }
            }
            else
            {
                MessageBox.Show("You cannot copy this order, as products on this order are no longer available.\r\n Please create a new order.", Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }


        /// <summary>
        /// PrintCommand
        /// </summary>
        public ICommand PrintCommand
        {
            get { return new RelayCommand<ORDER>(OnPrint); }
        }
        private void OnPrint(ORDER order)
        {
            // The dialog is shown modally, and the list is not reloaded afterwards.
            OrderPrintDialog print = new OrderPrintDialog();
            
            print.objorder = order;
            print.ShowDialog();
        }

       
        /// <summary>
        /// ResubmitCommand
        /// </summary>
        public ICommand ResubmitCommand
        {
            get { return new RelayCommand<ORDER>(OnReSending); }
        }

        /// <summary>
        /// OnReSending
        /// </summary>
        /// <param name="order"></param>
        private void OnReSending(ORDER order)
        {
            TCSUploadServiceController tsUploadService = new TCSUploadServiceController();
            // Starts as EndPointNotFound, so only a Succeeded result from ResubmitTCSData shows
            // the success message; an exception maps to ExceptionOccured.
            var err = TCSServices.DataContracts.SvcExecutionErrorType.EndPointNotFound;

            
            try
            { 
                err = tsUploadService.ResubmitTCSData(Guid.Parse(order.ORDERID));
                // The reload runs whenever the resubmit call returns without throwing, whatever
                // result code it returns.
                GetOrders();
                OnPropertyChanged("Orders");
                OnPropertyChanged("OrderFilters");
            }
            catch(Exception ex)
            {
                string msg = ex.Message;
                err = TCSServices.DataContracts.SvcExecutionErrorType.ExceptionOccured;
            }

            if (err == TCSServices.DataContracts.SvcExecutionErrorType.Succeeded)
            {
                MessageBox.Show("The Sent status will be updated to Received, once an Order number is assigned!", Strings.TCS_MessageBox_Title_Info, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                MessageBox.Show("This order resubmitted failed, please try again later!", Strings.TCS_MessageBox_Title_Info, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            

            
        }

        /// <summary>
        /// SwitchCommand
        /// </summary>
        public ICommand SwitchCommand
        {
            get { return new RelayCommand<ORDER>(OnSwitching); }
        }

        /// <summary>
        /// OnSwitching
        /// </summary>
        /// <param name="order"></param>
        private void OnSwitching(ORDER order)
        {
            
            // Checks the local copy first. Only a complete order is then checked against the
            // service with CheckOrder, which reports through out parameters whether an order
            // number exists and gives a status text.
            TCSUploadServiceController tsUploadService = new TCSUploadServiceController();
            bool OrderHaveOrderNumber = false;
            string ReturnMsg = String.Empty;

            var orderDetails = _orderAccess.GetOrderDetails(order.ORDERID);

            string LocalDatabaseMsg = String.Empty;
            //check local database
            bool OrderHaveAllInformation = false;
            try
            {
                OrderHaveAllInformation = tsUploadService.CheckLocalDatabaseOrder(Guid.Parse(order.ORDERID), out LocalDatabaseMsg);
            }
            catch (Exception ex)
            {
                string msg = ex.Message;             
                
            }

            if (OrderHaveAllInformation)
            {
                try
                {
                    // If CheckOrder or the reload throws, OrderHaveOrderNumber stays false and the
                    // resubmit message is shown.
                    tsUploadService.CheckOrder(Guid.Parse(order.ORDERID), out OrderHaveOrderNumber, out ReturnMsg);

                    GetOrders();
                    OnPropertyChanged("Orders");
                    OnPropertyChanged("OrderFilters");
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;                    
                }

                if (OrderHaveOrderNumber)
                {
                    MessageBox.Show("The Sent status will be updated to Received, once an Order number is assigned!", Strings.TCS_MessageBox_Title_Info, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    string orderStatus = "";
                    if (ReturnMsg != "")
                    {
                        orderStatus = "The order is  " + ReturnMsg + "! Please update this order and resubmit.";
                    }
                    MessageBox.Show("This order status is resubmit, please try resubmit this order! \r\n" + orderStatus, Strings.TCS_MessageBox_Title_Info, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    
                }
            }
            else
            {
                string localDatabaseStatus = "";
                // The local check's message is added only when it is not empty.
                if (LocalDatabaseMsg != "")
                {
                    localDatabaseStatus = "The order is " + LocalDatabaseMsg + " Please update this order and submit!";
                }
                MessageBox.Show("This order is missing information, please create new order! \r\n" + localDatabaseStatus, Strings.TCS_MessageBox_Title_Info, MessageBoxButton.OK, MessageBoxImage.Exclamation);
               
            }            
        }

        #endregion


        #region EventHandlers
        /// <summary>
        /// Handles three property changes: a display that becomes checked reloads everything for
        /// that display, an expanded group gets its filtered view built, and a change to a group's
        /// SelectedOrder updates the selection and the summary. Unchecking a display or collapsing
        /// a group does nothing.
        /// </summary>
        protected override void OnControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(sender is FilterDisplay && e.PropertyName == "IsChecked")
            {
                var control = sender as FilterDisplay;
                if(control.IsChecked)
                {
                    // The newly checked display becomes the mask for this reload and all later
                    // ones, and the reload rebuilds every group.
                    _currentDisplay = control;
                    GetOrders();
                    OnPropertyChanged("Orders");
                    OnPropertyChanged("OrderFilters");
                }
            }
            else if(sender is OrderFilter && e.PropertyName == "IsExpanded")
            {
                var filter = sender as OrderFilter;
                if(filter.IsExpanded)
                {
                    // The view is rebuilt on each expansion, so it reflects the current _orders
                    // and sending flags.
                    filter.FilteredOrders = GetFilteredOrders(filter.Id);
                }
            }
            else if(e.PropertyName == "SelectedOrder")
            {
                // Cleared so that the deferred summary load queued below can run unless editing
                // starts first.
                _isStop = false;
                var filter = sender as OrderFilter;
                if(filter.SelectedOrder != null)
                {
                    // Goes through the property so the command notifications are raised and the
                    // order is marked selected.
                    SelectedOrder = filter.SelectedOrder;
                    filter.SelectedOrder.IsSelected = true;

                    // clear other selected orders
                    foreach (var orderFilter in _orderFilters)
                    {
                        // Only expanded groups are visited, since FilteredOrders is assigned when
                        // a group expands. In the sender's group every other order is deselected,
                        // and in other groups every order is deselected.
                        if (orderFilter.IsExpanded)
                        {
                            if (orderFilter.Id == filter.Id)
                            {
                                foreach (var order in orderFilter.FilteredOrders)
                                {
                                    if ((order as ORDER).ORDERID != filter.SelectedOrder.ORDERID)
                                        (order as ORDER).IsSelected = false;
                                }
                            }
                            else
                            {
                                foreach (var order in orderFilter.FilteredOrders)
                                {
                                    if ((order as ORDER).IsSelected == true)
                                        (order as ORDER).IsSelected = false;
                                }
                            }
                        }
                        
                    }
                
                    // New patient orders hide the quantity column and keep the generic title;
                    // other orders show quantities and a title built from the patient name.
                    if(filter.SelectedOrder.ORDERTYPE == (int) OrderTypes.NewPatient)
                    {
                        _orderSummaryViewModel.IsShowQuantity = (int)Visibility.Hidden;
                        OrderSummaryTitle = Strings.TCS_OrderListViewModel_titleOrderSummary;
                    }
                    else
                    {
                        _orderSummaryViewModel.IsShowQuantity = (int)Visibility.Visible;
                        OrderSummaryTitle = GetOrderSummaryTitle(filter.SelectedOrder.PatientFullName);
                    }

                    // The summary is built at ContextIdle priority, after pending input and
                    // rendering, so selection stays responsive. _isStop is checked before and
                    // after CreateWizardSummarys, so an edit started in between keeps its own
                    // summary, and _currentOrderId records which order the summary belongs to.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if(filter.SelectedOrder != null && !_isStop)
                        {
                            var summaryList = _orderAccess.CreateWizardSummarys(filter.SelectedOrder);
                            if(!_isStop)
                            {
                                _orderSummaryViewModel.SummaryList = summaryList;
                                _currentOrderId = Guid.Parse(filter.SelectedOrder.ORDERID);
                            }
                        }
                        return;
                    }), System.Windows.Threading.DispatcherPriority.ContextIdle);

                    // Raised right away, before the deferred summary load runs.
                    if(OnOrderSelected != null)
                    {
                        var orderArgs = new OrderUpdateArgs();
                        orderArgs.PatientId = string.IsNullOrEmpty(filter.SelectedOrder.PATIENTID) ? Guid.Empty : Guid.Parse(filter.SelectedOrder.PATIENTID);
                        orderArgs.ScanId = string.IsNullOrEmpty(filter.SelectedOrder.SCANID) ? Guid.Empty : Guid.Parse(filter.SelectedOrder.SCANID);
                        orderArgs.OrderId = string.IsNullOrEmpty(filter.SelectedOrder.ORDERID) ? Guid.Empty : Guid.Parse(filter.SelectedOrder.ORDERID);
                        orderArgs.Order = filter.SelectedOrder;
                        OnOrderSelected(this, orderArgs);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// GetOrderSummaryTitle
        /// </summary>
        /// <param name="patientFullName"></param>
        /// <returns></returns>
        private string GetOrderSummaryTitle(string patientFullName)
        {
            // Null names and names of length 0 or 1 get the generic summary title. Names shorter
            // than 11 characters, or with no space, are used whole, and longer names are cut to
            // the first character plus the text from the last space on. Example: "Xxxxx Yyyyyy"
            // has 12 characters and its last space at index 5, giving the base title followed by
            // "X Yyyyyy".
            if(patientFullName != null && patientFullName.Length > 1)
            {
                var lastSpace = patientFullName.LastIndexOf(" ", StringComparison.OrdinalIgnoreCase);
                if (patientFullName.Length < 11 || lastSpace < 0)
                    return Strings.TCS_OrderListViewModel_titleBase + patientFullName;
                else
                    return Strings.TCS_OrderListViewModel_titleBase + patientFullName.Substring(0, 1) +
                    patientFullName.Substring(lastSpace);
                

            }
            return Strings.TCS_OrderListViewModel_titleOrderSummary;
        }
    }
}
