/*
 * Runs a multi-step order wizard for one product category. The constructor turns an integer into a
 * ProductCategorys value and resolves the data services. Initialize reads its argument to tell a
 * new order (a scan Guid or a PatientScan) from an edit of an existing order (OrderEditArgs),
 * builds the step list through CreateWizards and chooses the starting step. The navigation
 * commands move CurrentView along CurrentWizardViewList, handing each step's output context to the
 * next step's Initialize and passing over steps that report IsSkipped. All steps share one
 * OrderSummaryViewModel, whose SummaryList becomes an ORDER on completion; the OnCompleteOrder and
 * OnCancelOrder events hand control back to the owner.
 */
using OrderingSystem.Commands;
using OrderingSystem.Globals;
using OrderingSystem.Models;
using OrderingSystem.Services.Classes;
using OrderingSystem.Services.Interfaces;
using OrderingSystem.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TeltaTec.Resources;

namespace OrderingSystem.ViewModels
{
    /// <summary>
    /// Error and the indexer both return null, so bindings never get a validation message from this
    /// class.
    /// </summary>
    public class NewOrderViewModel :ViewModelBase,System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Both services are resolved from ServiceLocator in the constructor, so they have to be
        /// registered before a NewOrderViewModel is created.
        /// </summary>
        IProductDataService _productdataService;
        IOrderDataService _orderdataService;

        PatientInformationViewModel _patientInformation;
        ProductListViewModel _produdtList;


        /// <summary>
        /// Gets or sets the order summary view model.
        /// </summary>
        /// <value>The order summary view model.</value>
        public OrderSummaryViewModel OrderSummaryViewModel {
            get { return _orderSummaryViewModel; }
            set {
                if (_orderSummaryViewModel == value) return;
                _orderSummaryViewModel = value;
                // CompleteCommand is announced too, so bound controls re-read the command along
                // with the new summary object.
                OnPropertyChanged("CompleteCommand");
                OnPropertyChanged("OrderSummaryViewModel"); 
            }
        }

        /// <summary>
        /// Set to true only when Initialize receives OrderEditArgs. CompleteOrder reads it to
        /// delete the old order, Initialize reads it to pick the start step, and CancelOrder reads
        /// it to skip the confirmation.
        /// </summary>
        bool IsEditingOrder;
        /// <summary>
        /// property to indicate weather order editing is enabled. it will be used to show readonly information for the order that is submitted.
        /// </summary>
        bool _IsReadOnlyOrder;
        /// <summary>
        /// Initialize sets this to true when an edited order has a nonzero ORDERSTATUS. Every
        /// Can... property and command reads it, so all of them are announced again.
        /// </summary>
        public bool IsReadOnlyOrder {
            get { return _IsReadOnlyOrder; }
            set {
                if (_IsReadOnlyOrder == value) return;
                _IsReadOnlyOrder = value;
                OnPropertyChanged("CanCompleteOrder");
                OnPropertyChanged("CompleteCommand");
                OnPropertyChanged("CancelCommand");
                OnPropertyChanged("CanMoveToPreviousPage");
                OnPropertyChanged("MovePreviousCommand");
                
                OnPropertyChanged("IsReadOnlyOrder");
            }
        }

        /// <summary>
        /// Only assigned in the OrderEditArgs branch of Initialize. It is read only on the editing
        /// paths: choosing the start step and DeleteOrder.
        /// </summary>
        OrderEditArgs _currentOrderArgs;

        /// <summary>
        /// set and gets the <see cref="PatientInformationViewModel"/> of the current order.
        /// There will be of type <see cref="PatientInformationViewModelNormal"/>/<see cref="PatientInformationViewModelQuick"/>
        /// </summary>
        public PatientInformationViewModel PatientInformation {
            get { return _patientInformation; }
            set {
                if (_patientInformation == value) return;
                _patientInformation = value;
                OnPropertyChanged("PatientInformation");
            }
        }

        PatientScan _currentPatientScan;
        public PatientScan CurrentPatientScan {
            get { return _currentPatientScan; }
            set {
                if (_currentPatientScan == value) {
                    return;
                }

                _currentPatientScan = value;

                // PatientOrderDisplay is derived from this scan, so its change is raised here.
                OnPropertyChanged("PatientOrderDisplay");
                OnPropertyChanged("CurrentPatientScan");
            }
        }
        /// <summary>
        /// Yields an empty string when there is no scan, otherwise the scan's FullName prefixed
        /// with "Rx ".
        /// </summary>
        public string PatientOrderDisplay {
            get {
                if (CurrentPatientScan == null) {
                    return string.Empty;
                }
                return "Rx " + CurrentPatientScan.FullName;
            }
        }
        WizardViewModelBase _currentView;
        /// <summary>
        /// Index, navigation and completion state all depend on the current step, so each of them
        /// is announced. The final "CurrentView" notice is the one NewOrderView_PropertyChanged
        /// listens for to update the step flags.
        /// </summary>
        public WizardViewModelBase CurrentView {
            get { return _currentView; }
            set 
            {
                if (_currentView == value) return;
                _currentView = value;
                OnPropertyChanged("CurrentViewIndex");
                OnPropertyChanged("MovePreviousCommand");
                OnPropertyChanged("CanMoveToPreviousPage");
                OnPropertyChanged("MoveNextCommand");
                OnPropertyChanged("CompleteCommand");
                OnPropertyChanged("CanCompleteOrder");
                OnPropertyChanged("CanMoveToNextPage");
                OnPropertyChanged("CurrentView");
            }
        }
        /// <summary>
        /// CreateWizards adds to this instance rather than assigning a new list, so the setter's
        /// notifications only fire if the whole list is replaced.
        /// </summary>
        ObservableCollection<WizardViewModelBase> _currentWizardViewList = new ObservableCollection<WizardViewModelBase>();

        /// <summary>
        /// Gets or sets the list of steps in the order. A view and its ViewModel.
        /// </summary>
        /// <value>List of steps.</value>
        public ObservableCollection<WizardViewModelBase> CurrentWizardViewList {
            get { return _currentWizardViewList; }
            set {
                if (_currentWizardViewList == value) return;
                _currentWizardViewList = value;

                OnPropertyChanged("CurrentViewIndex");
                OnPropertyChanged("MovePreviousCommand");
                OnPropertyChanged("CanMoveToPreviousPage");
                OnPropertyChanged("MoveNextCommand");
                OnPropertyChanged("CompleteCommand");
                
                OnPropertyChanged("CurrentWizardViewList");
            }
        }
        public ProductListViewModel ProductList {
            get { return _produdtList; }
            set {
                if (_produdtList == value) return;
                _produdtList = value;
                OnPropertyChanged("ProductList");
            }
        }

        /// <summary>
        /// OrderSummaryViewModel in the summary page.
        /// </summary>

        OrderSummaryViewModel _orderSummaryViewModel = new OrderSummaryViewModel();
        /// <summary>
        /// Holds the scan id as a string, taken from a Guid argument or from a PatientScan.
        /// </summary>
        string _ScanId = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewOrderViewModel"/> class.
        /// </summary>
        public NewOrderViewModel(int productKind) {
            // Enum.Parse accepts numeric text, so productKind 2 yields the ProductCategorys member
            // whose value is 2. The invariant culture keeps the digits independent of locale.
            CurrentProductCategory = (ProductCategorys)Enum.Parse(typeof(ProductCategorys), productKind.ToString(CultureInfo.InvariantCulture));

            _productdataService = ServiceLocator.GetService<IProductDataService>();
            _orderdataService = ServiceLocator.GetService<IOrderDataService>();

            // Lets a click on a summary entry jump the wizard to the step that produced it.
            _orderSummaryViewModel.SummaryDetailSelected += OrderSummaryViewModel_SummaryDetailSelected;
            // Subscribes to its own notifications so that a change of CurrentView re-marks
            // IsCurrent and IsOnProgress on every step.
            this.PropertyChanged += NewOrderView_PropertyChanged;

            // Loads a per-user display setting into the global state, keyed by the user id that
            // the hosting view model stored earlier.
            GlobalViarable.IsShowAddModsInOneView = _orderdataService.GetIsShowAddModsInOneViewSetting(GlobalViarable.UserId);
        }

        /// <summary>
        /// Handles the SummaryDetailSelected event of the OrderSummaryViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void OrderSummaryViewModel_SummaryDetailSelected(object sender, EventArgs e) {
            if (e != null) {
                // Switches to the step whose WizardId matches the args and initializes it with the
                // context the summary entry carries. Nothing happens if that step is already
                // current.
                SummaryDetailArgs args = e as SummaryDetailArgs;
                if (CurrentView.WizardId != args.WizardId) {
                    CurrentView = CurrentWizardViewList.FirstOrDefault(v => v.WizardId == args.WizardId);
                    CurrentView.Initialize(args.Context);
                }
            }
        }

        /// <summary>
        /// CompleteOrder raises this with OrderUpdateArgs and CancelOrder raises OnCancelOrder with
        /// null args; the dialog host closes the window on either one.
        /// </summary>
        public event EventHandler OnCompleteOrder;
        public event EventHandler OnCancelOrder;

        #region Init

        ProductCategorys _currentProductCategory;

        /// <summary>
        /// Gets or sets the current product category. The current product category value is passed from the Constructor(OrthoticOrderView) when creating the instance of NewOrderViewModel.
        /// </summary>
        /// <value>The current product category.</value>
        public ProductCategorys CurrentProductCategory {
            get {
                return _currentProductCategory;
            }
            set 
            {
                if (_currentProductCategory == value)
                {
                    return;
                }

                _currentProductCategory = value;
                OnPropertyChanged("CurrentProductCategory");
            }
        }
        
        /// <summary>
        /// If it is for editing order, this method will receive a order number and search the  order information from db. 
        /// if o is Guid type, the value represent the scanId 
        /// if o is <see cref="PatientScan" type, the object o contain the patient information selected from patient list 
        /// This is used when editing existing order.
        /// </summary>
        /// <param name="o">The object.</param>
        public void Initialize(object o) {

            // Flags are reset first, so a Guid or PatientScan argument always starts an editable
            // new order.
            IsEditingOrder = false;
            IsReadOnlyOrder = false;
            PatientScan pscan = null;

            // A Guid is a scan id; the scan details are loaded through the order service using its
            // string form.
            if( o is Guid) {
                _ScanId = ((Guid)o).ToString();
                pscan = _orderdataService.GetPatientScanInfo(_ScanId);
            }
            else if (o is PatientScan) {
                _ScanId = ((PatientScan)o).ScanId;
                pscan = (PatientScan)o;
            }
            else if( o is OrderEditArgs ) {
                _currentOrderArgs = o as OrderEditArgs;
                if(_currentOrderArgs.OrderSummaryList == null) {
                    _orderSummaryViewModel.SummaryList = _orderdataService.CreateWizardSummarys(_currentOrderArgs.Order);
                }
                else {
                    _orderSummaryViewModel.SummaryList = _currentOrderArgs.OrderSummaryList;
                }
                
                // pscan is never null on this path. Its name and scan id are filled only when the
                // order has a SCANID.
                pscan = new PatientScan();
                if (_currentOrderArgs.Order.SCANID != null)
                {
                    pscan.FullName = _currentOrderArgs.Order.PatientFullName;
                    pscan.ScanId = _currentOrderArgs.Order.SCANID;
                }
                IsEditingOrder = true;
                // ORDERSTATUS 0 keeps the order editable and any other status makes it read-only.
                // This has to be settled before CreateWizards, which reads IsReadOnlyOrder.
                if (0 == _currentOrderArgs.Order.ORDERSTATUS)
                {
                    IsReadOnlyOrder = false;
                }
                else {
                    IsReadOnlyOrder = true;
                }
            }

            // The patient name goes to global state and is cleared when no scan was found or the
            // argument type matched no branch.
            if (pscan != null)
            {
                GlobalViarable.PatientFullName = pscan.FullName;
            }
            else {
                GlobalViarable.PatientFullName = null;
            }
            CurrentPatientScan = pscan; 
            // pscan is passed on so the product-list steps are built for this patient.
            CreateWizards(pscan);

            if (!IsEditingOrder)
            {
                // A new order starts at the first step, whose context holds the scan (possibly
                // null).
                CurrentView = CurrentWizardViewList[0]; // set the first item as current view.
                WizardContext context = new WizardContext();
                context.ContextObjects = new object[] { pscan };
                CurrentView.Initialize(context);
            }
            else {
                // An edit of ORDERTYPE 1, 2 or 3 opens at index 1 and ORDERTYPE 99 at index 0.
                // That step is initialized with a null context because the summary list already
                // holds the order.
                if (1 == _currentOrderArgs.Order.ORDERTYPE) //1:Orthotic
                {
                    CurrentView = CurrentWizardViewList[1]; //Orthotic(Right,left) summary
                }
                else if (2 == _currentOrderArgs.Order.ORDERTYPE) //2:Footwera
                {
                    CurrentView = CurrentWizardViewList[1]; //Footwear setting summary
                }
                else if (3 == _currentOrderArgs.Order.ORDERTYPE) //3:Torsalia
                {
                    CurrentView = CurrentWizardViewList[1];
                }
                else if (99 == _currentOrderArgs.Order.ORDERTYPE) //99:ProductList
                {
                    CurrentView = CurrentWizardViewList[0];
                }
                CurrentView.Initialize(null);
            }
            
        }

        #endregion

        #region ListModels
        /// <summary>
        /// Creates the order steps.
        /// </summary>
        void CreateWizards(PatientScan pscan) {

            //1:Orthotic,2:Footwear,3:Torsalia
            if (CurrentProductCategory == ProductCategorys.Orthotic)
            {
                _currentWizardViewList.Add(new ProductListViewModel(0, 1, pscan, _orderSummaryViewModel));
                _currentWizardViewList.Add(new OrthoticViewModel(1, _orderSummaryViewModel));
                _currentWizardViewList.Add(new OrthoticAddModViewModel(CommonServices.GetSpecialWizardId(1),Strings.OrderingSystem_NewOrderViewModel_AddsMods ,_orderSummaryViewModel));
                _currentWizardViewList.Add(new OrthoticInstructionsViewModel(CommonServices.GetSpecialWizardId(2) , _orderSummaryViewModel));
            }
            else if (CurrentProductCategory == ProductCategorys.Footwear)
            {
                _currentWizardViewList.Add(new ProductListViewModel(0, 2, pscan, _orderSummaryViewModel));
                _currentWizardViewList.Add(new FootwearViewModel(1, _orderSummaryViewModel));
                _currentWizardViewList.Add(new ProductListViewModel(2, 1, pscan, _orderSummaryViewModel));
                _currentWizardViewList.Add(new OrthoticViewModel(3, _orderSummaryViewModel));
                _currentWizardViewList.Add(new OrthoticAddModViewModel(CommonServices.GetSpecialWizardId(1),Strings.OrderingSystem_NewOrderViewModel_AddsMods, _orderSummaryViewModel));
                _currentWizardViewList.Add(new OrthoticInstructionsViewModel(CommonServices.GetSpecialWizardId(2), _orderSummaryViewModel));
            }
            else if (CurrentProductCategory == ProductCategorys.Torsalia)
            {
                _currentWizardViewList.Add(new ProductListViewModel(0, 3, pscan, _orderSummaryViewModel));
                _currentWizardViewList.Add(new TorsaliaViewModel(1, _orderSummaryViewModel));
            }
            else if (CurrentProductCategory == ProductCategorys.Supply)
            {
                // For supplies, the summary's buttons are editable only when the order is not
                // read-only.
                if (IsReadOnlyOrder)
                {
                    _orderSummaryViewModel.IsbtnEditable = false;
                }
                else
                    _orderSummaryViewModel.IsbtnEditable = true;

                _currentWizardViewList.Add(new OtherProductListViewModel(0, _orderSummaryViewModel));
            }
            
            
            // Each step is editable unless the order is read-only.
            foreach (WizardViewModelBase wizard in _currentWizardViewList) {
                wizard.IsEditing = (!IsReadOnlyOrder);
            }

            // OnControlPropertyChanged below handles change notices whose senders are these steps.
            RegisterControls(_currentWizardViewList);
        }
        /// <summary>
        /// Gets the index of the current view in the CurrentWizardViewList.
        /// even if currentview is null, return -1
        /// </summary>
        /// <value>The index of the current view.</value>
        public int CurrentViewIndex {
            // Returns -1 when there is no current step or no list, and IndexOf also gives -1 when
            // the current step is not in the list.
            get {
                if (CurrentView == null || CurrentWizardViewList == null) return -1;
                return CurrentWizardViewList.IndexOf(CurrentView);
            }
        }

        /// <summary>
        /// Called when a property of the object is changed
        /// </summary>
        /// <param name="sender">The object of which the property is changed</param>
        /// <param name="e">The PropertyChangedEventArgs passed around by the object's INotifyPropertyChanged</param>
        protected override void OnControlPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // A step that raises "SelectecWizardView" becomes current if its WizardId differs from
            // the current one. A "SelectedProduct" notice, which the code treats as coming from a
            // ProductListViewModel, advances the wizard at once.
            if (sender is WizardViewModelBase && e.PropertyName == "SelectecWizardView") {
                WizardViewModelBase viewmodel = sender as WizardViewModelBase;
                if (CurrentView.WizardId != viewmodel.WizardId) {
                    CurrentView = viewmodel;
                }
            }
            else if (e.PropertyName == "SelectedProduct") {
                Product detail = (sender as ProductListViewModel).SelectedProduct;
                MoveToNextPage();
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the NewOrderView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        void NewOrderView_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Exactly the step equal to _currentView is marked IsCurrent. Steps whose WizardId is
            // at most the current one are marked IsOnProgress; for example, with current id 1 in
            // the Torsalia list (ids 0 and 1), both steps are on progress.
            if (e.PropertyName == "CurrentView") {
                if (CurrentView != null && CurrentWizardViewList != null) {
                    foreach (WizardViewModelBase wizard in CurrentWizardViewList) {
                        if (wizard.Equals(_currentView)) {
                            wizard.IsCurrent = true;
                        }
                        else {
                            wizard.IsCurrent = false;
                        }

                        if (wizard.WizardId > CurrentView.WizardId) {
                            wizard.IsOnProgress = false;
                        }
                        else {
                            wizard.IsOnProgress = true;
                        }
                    }
                }
            }
        }
        #endregion

        #region Complete command
        ICommand _completeCommand;
        public ICommand CompleteCommand {
            get {
                // The command is created once. Its can-execute check reads CanCompleteOrder each
                // time.
                return _completeCommand ?? (
                    _completeCommand = new RelayCommand(() => CompleteOrder(),()=> CanCompleteOrder)
                    );
            }
        }


        /// <summary>
        /// Only checks lists whose index 3 holds the instructions step, which is the Orthotic
        /// layout; in the Footwear list index 3 is an OrthoticViewModel, so the check passes. If
        /// the third note item is checked and its reference number ends in "-", a message is shown
        /// and false is returned: "A-" is refused, while "A-1" and an empty value pass.
        /// </summary>
        public bool CheckOrderNoteRefNo()
        {
            bool isok = true;
            if (_currentWizardViewList != null && _currentWizardViewList.Count >= 4 && _currentWizardViewList[3] is OrthoticInstructionsViewModel)
            {
                OrthoticInstructionsViewModel insViewMode = (OrthoticInstructionsViewModel)_currentWizardViewList[3];
                if(insViewMode.OrderAdditionalNoteItems[2].IsChecked)
                {
                    string norderno = insViewMode.OrderAdditionalNoteItems[2].OrderNoteRefNo;
                    if(!string.IsNullOrEmpty(norderno) && norderno.Substring(norderno.Length - 1, 1) == "-")
                    {
                        MessageBox.Show(Strings.TCS_NewOrderViewModel_OrderRefNo_Message,Strings.TCS_MessageBox_Title);
                        isok = false;
                    }
                }
            }
            return isok;
        }
        //Process Ordering.
        private void CompleteOrder()
        {
            //Check Order Ref No
            if (!CheckOrderNoteRefNo())
                return;

            // The current step can veto completion. When editing, the old order is deleted before
            // a new ORDER is created from the shared summary list.
            if (CurrentView.BeforeComplete()) {

                if( IsEditingOrder ) {
                    DeleteOrder(_currentOrderArgs);
                }

                ORDER order = _orderdataService.CreateOrder(_orderSummaryViewModel.SummaryList);

                if (OnCompleteOrder != null)
                {
                    OrderUpdateArgs args = new OrderUpdateArgs();
                    // Empty id strings become Guid.Empty; any other text goes through Guid.Parse,
                    // which throws FormatException if it is not a Guid.
                    args.ScanId = string.IsNullOrEmpty(order.SCANID) ? Guid.Empty : Guid.Parse(order.SCANID);
                    args.PatientId = string.IsNullOrEmpty(order.PATIENTID) ? Guid.Empty : Guid.Parse(order.PATIENTID);
                    args.OrderId = string.IsNullOrEmpty(order.ORDERID) ? Guid.Empty : Guid.Parse(order.ORDERID);
                    args.Order = order;

                    OnCompleteOrder(this,args);
                }
                // The summary list is cleared after notifying, and also when no one is subscribed.
                _orderSummaryViewModel.SummaryList.Clear();
            } 
        }

        /// <summary>
        /// False for read-only orders. Otherwise it is the current step's CanbeOrdered, or true
        /// when there is no current step. The getter also stores the result in IsCompleteAvailable,
        /// which raises that property's notice when the value changes.
        /// </summary>
        public bool CanCompleteOrder {
            get {
                bool bAvailable = false;
                bAvailable = (!IsReadOnlyOrder);

                if (bAvailable && CurrentView != null) {
                    bAvailable = CurrentView.CanbeOrdered;
                }
                IsCompleteAvailable = bAvailable;
                return bAvailable;
            }
        }

        bool _isCompleteAvailable;
        public bool IsCompleteAvailable {
            get { return _isCompleteAvailable; }
            set {
                if (_isCompleteAvailable == value) return;
                _isCompleteAvailable = value;
                this.OnPropertyChanged("IsCompleteAvailable");
            }
        }

        #endregion


        #region Cancel command
        ICommand _cancelCommand;
        public ICommand CancelCommand {
            get {
                return _cancelCommand ?? (
                    _cancelCommand = new RelayCommand(() => CancelOrder(),()=> CanCancelOrder)
                    );
            }
        }
        public bool CanCancelOrder {
            get {
                // Cancel is always available; CancelOrder decides whether to ask the user first.
                return true;
            }
        }
        void CancelOrder()
        {
            // Only a new, editable order asks for confirmation before OnCancelOrder is raised.
            // Edits and read-only orders close right away.
            if (!IsReadOnlyOrder && !IsEditingOrder)
            {
                if (MessageBoxResult.Yes == MessageBox.Show(Strings.TCS_NewOrderView_cancelConfirmMsg, Strings.TCS_NewOrderView_cancelConfirmTitle, MessageBoxButton.YesNo, MessageBoxImage.Question))
                    if (OnCancelOrder != null)
                        OnCancelOrder(this, null);
            }
            else
            {
                if (OnCancelOrder != null)
                    OnCancelOrder(this, null);
            }
        }
        #endregion

        #region MovePrevious command
        ICommand _movePreviousCommand;
        public ICommand MovePreviousCommand {
            get {
                return _movePreviousCommand ?? (
                    _movePreviousCommand = new RelayCommand(() => MoveToPreviousPage(), () => CanMoveToPreviousPage)
                    );
            }
        }
        /// <summary>
        /// Editable orders may go back from index 1 onward. Read-only orders only from index 2, so
        /// they never return to step 0; for example, a read-only order at index 1 gets false. Like
        /// CanCompleteOrder, the getter writes its result to a backing property as a side effect.
        /// </summary>
        public bool CanMoveToPreviousPage {
            get {

                if (!IsReadOnlyOrder)
                {
                    IsMoveToPreviousAvailable = (0 < CurrentViewIndex);//Editable state
                }
                else
                {
                    IsMoveToPreviousAvailable = (1 < CurrentViewIndex);//Read-only state
                }

                return IsMoveToPreviousAvailable;
            }
        }
        bool _isMoveToPreviousAvailable;
        public bool IsMoveToPreviousAvailable {
            get { return _isMoveToPreviousAvailable; }
            set {
                if (_isMoveToPreviousAvailable == value) return;
                _isMoveToPreviousAvailable = value;
                OnPropertyChanged("CanMoveToPreviousPage");
                OnPropertyChanged("MovePreviousCommand");
                this.OnPropertyChanged("IsMoveToPreviousAvailable");
            }
        }
        void MoveToPreviousPage() {
            if (CanMoveToPreviousPage){

                // IsOnProgress is cleared before BeforeGoBack runs, and it stays cleared even when
                // BeforeGoBack refuses the move.
                CurrentView.IsOnProgress = false;

                if (CurrentView.BeforeGoBack())
                {
                    // Walks back past skipped steps, then calls GoBackInitialize rather than
                    // Initialize with a context.
                    int newindex = CurrentViewIndex - 1;
                    while (CurrentWizardViewList[newindex].IsSkipped)
                        newindex--;

                    CurrentView = CurrentWizardViewList[newindex];
                    CurrentView.GoBackInitialize();
                }
            }
        }

        #endregion

        #region MoveNext command
        ICommand _moveNextCommand;
        public ICommand MoveNextCommand {
            get {
                return _moveNextCommand ?? (
                        _moveNextCommand = new RelayCommand(() => MoveToNextPage(), () => CanMoveToNextPage)
                    );
            }
        }
        public bool CanMoveToNextPage {
            get {
                // Next is allowed only when a current step exists and reports IsValid; the result
                // is also stored in IsMoveToNextAvailable.
                IsMoveToNextAvailable = (CurrentView != null && CurrentView.IsValid);
                return IsMoveToNextAvailable;
            }
        }
        
        bool _isMoveToNextAvailable;
        public bool IsMoveToNextAvailable {
            get { return _isMoveToNextAvailable; }
            set {
                if (_isMoveToNextAvailable == value) return;
                _isMoveToNextAvailable = value;
                OnPropertyChanged("CanMoveToNextPage");
                OnPropertyChanged("MoveNextCommand");
                this.OnPropertyChanged("IsMoveToNextAvailable");
            }
        }
        
        void MoveToNextPage() {
            if (CanMoveToNextPage && CurrentView.BeforeGoNext()) {
                // The outgoing step's context has to be read before CurrentView changes, because
                // the next step is initialized with it.
                WizardContext context = CurrentView.WizardContextOutObject;
                CurrentView = FindNextViewModel(CurrentViewIndex, context);
            }
        }

        /// <summary>
        /// Recursive: each later step is initialized with the context before its IsSkipped is read,
        /// and skipped steps pass the same context on. For example, from index 0 with step 1
        /// skipped, steps 1 and 2 are initialized and step 2 is returned. Past the last step the
        /// result is null.
        /// </summary>
        WizardViewModelBase FindNextViewModel(int index, WizardContext context) {
            if (index < CurrentWizardViewList.Count - 1) {
                index++;
                WizardViewModelBase model = CurrentWizardViewList[index];
                model.Initialize(context);
                if (model.IsSkipped) {
                    return FindNextViewModel(index,context);
                }
                else {
                    return model;
                }
            }
            else {
                return null;
            }

        }
        #endregion

        #region Process 
        void DeleteOrder(OrderEditArgs args) {
            // The existing order is removed by its ORDERID. CompleteOrder calls this on the
            // editing path before it creates the replacement order.
            _orderdataService.DeleteOrder(args.Order.ORDERID);

        }
        #endregion
        public string Error {
            get {
                return null;
            }
        }

        public string this[string columnName] {
            get {
                return null;
            }
        }
    }
}
