/*
 * Hosts one ordering screen of type T, created with new T(). The constructors store the user id in
 * GlobalViarable, register data services with ServiceLocator and subscribe to T's events; the
 * first constructor also relays order-list or clinic-console events through its own public events.
 * Initialize passes either its own argument or the object saved by the second constructor on to T,
 * then exposes T as CurrentView unless T is an EditOrderViewModel. When T asks for a new order, a
 * NewOrderViewModel is shown in a modal NewOrderDialog, and its complete or cancel events close
 * the dialog; completion also reloads an order list and raises OnOrderUpdated.
 */
using OrderingSystem.Commands;
using OrderingSystem.Globals;
using OrderingSystem.Services.Classes;
using OrderingSystem.Services.Interfaces;
using OrderingSystem.Views;
using OrderingSystem.Views.Dialogs;
using System;
using System.Windows;

namespace OrderingSystem.ViewModels
{
    /// <summary>
    /// All dependency properties and dependency objects that will be passed to views will be initialize here.
    /// </summary>
    public class OrderingSystemViewModel<T> : ViewModelBase where T : IOrderingSystemViewModel, new() {

        /// <summary>
        /// Exposed to the view; it stays null until Initialize assigns it.
        /// </summary>
        IOrderingSystemViewModel _currentView;

        /// <summary>
        /// Gets or sets current view.
        /// </summary>
        /// <value>current view.</value>
        public IOrderingSystemViewModel CurrentView {
            get { return _currentView; }
            set {
                if (_currentView == value) return;
                _currentView = value;
                OnPropertyChanged("CurrentView");
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="OrderingSystemViewModel"/> class.
        /// This initializer is called if OrderingSystem is called without parameters.
        /// T represent the view type to be opened. 
        /// Currently, T is <see cref="OrderListViewModel"/> type.
        /// This is to be called from "OrderingSystemView". OrderingSystemView is not used right now.
        /// </summary>
        public OrderingSystemViewModel(string userId) {
            // The user id is stored before anything else, since NewOrderViewModel's constructor
            // later reads it for a per-user setting.
            GlobalViarable.UserId = userId;

            // Services are registered before new T() runs and before any NewOrderViewModel
            // resolves them; only this constructor also registers ITCSUploadService.
            ServiceLocator.RegisterService<IOrderDataService>(new OrderDataService());
            ServiceLocator.RegisterService<IProductDataService>(new ProductDataService());
            ServiceLocator.RegisterService<ITCSUploadService>(new TCSUploadServiceController());
            _currentViewModel = new T();

            _currentViewModel.OnViewChange += CurrentView_OnViewChange;
            _currentViewModel.OnShowNewOrderDialog += CurrentView_OnShowNewOrderDialog;
            // The runtime type of T decides which extra events are relayed to this object's
            // subscribers.
            if (_currentViewModel is OrderListViewModel) {
                (_currentViewModel as OrderListViewModel).OnOrderUpdated += OrderingSystemViewModel_OnOrderUpdated;
                (_currentViewModel as OrderListViewModel).OnOrderSelected += OrderingSystemViewModel_OnOrderSelected;
            }
            else if (_currentViewModel is ClinicConsoleViewModel) {
                (_currentViewModel as ClinicConsoleViewModel). OnScanSelected += OrderingSystemViewModel_OnScanSelected;
                (_currentViewModel as ClinicConsoleViewModel).OnExamFindingClick += OrderingSystemViewModel_OnExamFindingClick;
            }
        }

        /// <summary>
        /// Each relay forwards the original sender and args unchanged, and does nothing when nobody
        /// is subscribed.
        /// </summary>
        void OrderingSystemViewModel_OnScanSelected(object sender, EventArgs e)
        {
            if (OnScanSelected != null)
                OnScanSelected(sender, e);
        }
        void OrderingSystemViewModel_OnExamFindingClick(object sender, EventArgs e)
        {
            if (OnExamFindingClick != null)
                OnExamFindingClick(sender, e);
        }
        void OrderingSystemViewModel_OnOrderUpdated(object sender, EventArgs e)
        {
            if (OnOrderUpdated != null)
                OnOrderUpdated(sender, e);
        }
        void OrderingSystemViewModel_OnOrderSelected(object sender, EventArgs e)
        {
            if (OnOrderSelected != null)
                OnOrderSelected(sender, e);
        }

        public event EventHandler OnOrderUpdated;
        public event EventHandler OnOrderSelected;

        public event EventHandler OnScanSelected;
        public event EventHandler OnExamFindingClick;


        /// <summary>
        /// Initializes a new instance of the <see cref="OrderingSystemViewModel"/> class.
        /// This method is called if OrderingSystem is launched in OrthoticConsole.
        /// T represent the view type to be opened. 
        /// Currently, T is <see cref="OrderListViewModel"/> type.
        /// </summary>
        /// <param name="o">The o.</param>
        ///  o:Object that is passed from OrthOtic View
        public OrderingSystemViewModel(string userId, object o) {
            // This constructor registers two services, relays no list or console events, and keeps
            // o for Initialize.
            GlobalViarable.UserId = userId;

            ServiceLocator.RegisterService<IOrderDataService>(new OrderDataService());
            ServiceLocator.RegisterService<IProductDataService>(new ProductDataService());
            _currentViewModel = new T();
            _initObj = o;
            _currentViewModel.OnViewChange += CurrentView_OnViewChange;
            _currentViewModel.OnShowNewOrderDialog += CurrentView_OnShowNewOrderDialog;
        }
        IOrderingSystemViewModel _currentViewModel;
        object _initObj;
        /// <summary>
        /// Holds the argument last passed to Initialize for list or console screens; it is reused
        /// to reload the order list after an order is completed.
        /// </summary>
        object _serviceBackgroundCheck;
        /// <summary>
        /// Initializes the specified o.
        /// </summary>
        /// <param name="o">The o.</param>
        public bool Initialize(object o) {
            bool b = true;
            
            
            // List and console screens receive the caller's object. Any other T receives the
            // object saved by the second constructor, and o is ignored.
            if (_currentViewModel is OrderListViewModel || _currentViewModel is ClinicConsoleViewModel)
            {
                b = _currentViewModel.Initialize(o);
                _serviceBackgroundCheck = o;
            }
            else {
                b = _currentViewModel.Initialize(_initObj);
            }
            
            // An EditOrderViewModel is initialized but never becomes CurrentView.
            if (!(_currentViewModel is EditOrderViewModel)) {
                CurrentView = _currentViewModel;
            }
            return b;
        }

        void CurrentView_OnShowNewOrderDialog(object sender, EventArgs e) {
            NewOrderDialogArgs args = e as NewOrderDialogArgs;
            // The product kind is passed on as an int, which NewOrderViewModel's constructor
            // parses back into ProductCategorys.
            ShowNewOrderDialog((int)args.ProductKind, args.args);

        }

        void CurrentView_OnViewChange(object sender, EventArgs e) {
        }
        OrderingSystem.Views.Dialogs.NewOrderDialog _newOrderDialog;

        void ShowNewOrderDialog(int productKind, object args) {

            if (args is OrderEditArgs) {
                // For edits, the order's display status is copied into a static on OrthoticView
                // before the dialog opens.
                OrthoticView.OrderStatus =  ((OrderEditArgs)args).Order.OrderDisplayStatus;
            }
            _newOrderDialog = new Views.Dialogs.NewOrderDialog();
            _newOrderDialog.Owner = Application.Current.MainWindow;
            NewOrderViewModel vm = new ViewModels.NewOrderViewModel(productKind);
            // Initialize runs before the handlers are attached; the code shown in Initialize
            // raises neither event, so nothing is missed.
            vm.Initialize(args);
            vm.OnCompleteOrder += newOrderViewModel_OnCompleteOrder;
            vm.OnCancelOrder += newOrderViewModel_OnCancelOrder;
            _newOrderDialog.DataContext = vm;            
            _newOrderDialog.ChangeWindowSize();
            _newOrderDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // ShowDialog blocks here until one of the two handlers below closes the dialog.
            _newOrderDialog.ShowDialog();
            
        }

        void newOrderViewModel_OnCancelOrder(object sender, EventArgs e) {
            if (_newOrderDialog != null) {
                // The main window is activated before the modal dialog closes.
                Application.Current.MainWindow.Activate();
                _newOrderDialog.Close();
            }
        }

        void newOrderViewModel_OnCompleteOrder(object sender, EventArgs e) {
            if(_newOrderDialog != null)
            {
                Application.Current.MainWindow.Activate();
                _newOrderDialog.Close();
            }
            // Only an order-list screen is reloaded, using the object it was first initialized
            // with; subscribers then get the completion args unchanged.
            if (CurrentView is OrderListViewModel)
                CurrentView.Initialize(_serviceBackgroundCheck);
            if (OnOrderUpdated != null)
                OnOrderUpdated(sender, e);
        }

    }
}
