/*
 * Runs one wizard step where the user picks a product of the kind given by ProductKind, narrowing
 * the list with filter trees and a free-text search. Checked and selected ProductFilter nodes
 * become per-type expression predicates in GetExpression. The product data service uses those
 * predicates to return the products plus the product, narrow and display filter trees. GetProducts
 * binds these to collection views and registers change handlers, and filter and search changes
 * call back into it or refresh the views. Picking a product rebuilds the shared order summary list
 * and the description view, and Validate passes the choice on through WizardContextOutObject.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.ComponentModel;
using OrderingSystem.Models;
using OrderingSystem.Globals;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows;
using OrderingSystem.Commands;
using OrderingSystem.Services.Interfaces;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;
using System.Windows.Data;
using System.Data.Entity.Core.Objects.DataClasses;
using Resources = TeltaTec.Resources;



namespace OrderingSystem.ViewModels
{
    /// <summary>
    /// Wizard step view model for product selection. Its IDataErrorInfo members always return null,
    /// so bound fields never show a validation error from this class.
    /// </summary>
    public class ProductListViewModel : WizardViewModelBase, IDataErrorInfo
    {
        #region ProductListViewModel
        /// <summary>
        /// Product data service resolved in the constructor through GetService; every reload in
        /// GetProducts queries it.
        /// </summary>
        private IProductDataService _dataaccess = null;
        /// <summary>
        /// Product filter tree from the last load. Initialize sets it to null so the next
        /// GetProducts replaces it, and its checked nodes feed FindCheckedFilters.
        /// </summary>
        private ObservableCollection<ProductFilter> _productFilters;
        /// <summary>
        /// Narrow filter groups returned by the data service. Only the first group's children are
        /// bound and matched against the selected filters.
        /// </summary>
        private ObservableCollection<ProductFilter> _narrowFilters;
        /// <summary>
        /// Filters the user has selected. For footwear they also build the expression passed to
        /// GetFootwearFilters, and the IsSelected handlers remove entries from this list.
        /// </summary>
        private ObservableCollection<ProductFilter> _selectedFilters;

        /// <summary>
        /// Both view sources are created once here; GetProducts swaps their Source and filter
        /// rather than replacing the objects.
        /// </summary>
        private CollectionViewSource _productViewSource = new CollectionViewSource();
        private CollectionViewSource _narrowFilterViewSource = new CollectionViewSource();

        /// <summary>
        /// Binds a product click to SelectedProduct only. It does not go through SelectedItem, so
        /// no summary entry or description is built.
        /// </summary>
        public ICommand ProductSelectCommand
        {
            get { return new RelayCommand<Product>(OnProductSelected); }
        }

        /// <summary>
        /// Each get builds a new RelayCommand, so when a setter raises a change for
        /// ProductFilterSelectCommand, bindings fetch a fresh instance.
        /// </summary>
        public ICommand ProductFilterSelectCommand
        {
            get { return new RelayCommand<ProductFilter>(OnProductFilterSelected); }
        }

        void OnProductSelected(Product product)
        {
            SelectedProduct = product;
        }

        /// <summary>
        /// Only the change to selected is handled here: the filter is added to _selectedFilters,
        /// IsGenderSelected is set when its parent has Id "21", and products reload. Toggling a
        /// filter off only flips the flag; removal is left to the PropertyChanged handlers below,
        /// which react when IsSelected becomes false.
        /// </summary>
        void OnProductFilterSelected(ProductFilter productFilter)
        {
            productFilter.IsSelected = !productFilter.IsSelected;

            if (productFilter.IsSelected)
            {
                _selectedFilters.Add(productFilter);

                if (productFilter.Parent.Id == "21")
                {
                    IsGenderSelected = true;
                }

                GetProducts(true);
                OnPropertyChanged("SelectedFilters");
            }
        }

        #endregion

        #region ProductionListAttribute

        #region Wizard And Navigation
        /// <summary>
        /// Maps ProductKind 1 to 4 to a localized selector title; any other kind yields an empty
        /// string.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                string kind = string.Empty;
                if (ProductKind == 2)
                    kind = Resources.Strings.OBDAVIO_ProductListViewModel_FootwearSelector;
                else if (ProductKind == 1)
                    kind = Resources.Strings.OBDAVIO_ProductListViewModel_OrthoticSelector;
                else if (ProductKind == 3)
                    kind = Resources.Strings.OBDAVIO_ProductListViewModel_HosierySelector;
                else if (ProductKind == 4)
                    kind = Resources.Strings.OBDAVIO_ProductListViewModel_SupplySelector;

                return kind;
            }
        }


        /// <summary>
        /// Patient scan given to the constructor; CreateSummary reads its ScanId and PatientId when
        /// it creates a new order.
        /// </summary>
        PatientScan _currentPatientScan = null;
        public PatientScan CurrentPatientScan
        {
            get { return _currentPatientScan; }
            set
            {
                if (_currentPatientScan == value)
                    return;

                _currentPatientScan = value;
                OnPropertyChanged("CurrentPatientScan");
            }
        }

        /// <summary>
        /// Set by Initialize from the boolean in the first context slot.
        /// </summary>
        bool _isShowSummary = false;
        public bool IsShowSummary
        {
            get { return this._isShowSummary; }
            set
            {
                if (this._isShowSummary == value)
                    return;

                this._isShowSummary = value;
                OnPropertyChanged("IsShowSummary");
            }
        }

        /// <summary>
        /// True when Initialize received more than three context objects; CreateSummary then does
        /// not add a new Patient summary entry.
        /// </summary>
        bool _IsInMiddle;

        /// <summary>
        /// Tracks whether a filter under parent "21" is selected. While it is false, GetProducts
        /// removes the "24" child from the first narrow-filter group.
        /// </summary>
        bool _isGenderSelected = false;
        public bool IsGenderSelected
        {
            get { return _isGenderSelected; }
            set
            {
                if (_isGenderSelected == value)
                    return;

                _isGenderSelected = value;
                OnPropertyChanged("ProductFilterSelectCommand");
                OnPropertyChanged("IsGenderSelected");
            }
        }

        /// <summary>
        /// Summary slot that CreateSummary writes the chosen product to and that Validate hands on.
        /// Initialize may replace it from the context's second object.
        /// </summary>
        SummaryIndex _currentSummaryIndex = SummaryIndex.Product;
        public SummaryIndex CurrentSummaryIndex
        {
            get { return _currentSummaryIndex; }
            set
            {
                if (_currentSummaryIndex == value)
                    return;

                _currentSummaryIndex = value;
                OnPropertyChanged("CurrentSummaryIndex");
            }
        }

        /// <summary>
        /// Builds a new BitmapImage on every get, using a resource string as the URI. ProductKind 4
        /// or any other value returns null.
        /// </summary>
        public BitmapImage DefaultSelectedImage
        {
            get
            {
                if (ProductKind == 2)
                {
                    return new BitmapImage(new Uri(Resources.Strings.TCS_NewOrderView_pleaseSelectShoe, UriKind.RelativeOrAbsolute));
                }
                else if (ProductKind == 1)
                {
                    return new BitmapImage(new Uri(Resources.Strings.TCS_NewOrderView_pleaseSelectOrthotic, UriKind.RelativeOrAbsolute));
                }
                else if (ProductKind == 3)
                {
                    return new BitmapImage(new Uri(Resources.Strings.TCS_NewOrderView_pleaseSelectHosiery, UriKind.RelativeOrAbsolute));
                }
                else
                {
                    return null;
                }

            }
        }

        /// <summary>
        /// The step counts as complete once any product is current. The CurrentProduct setter
        /// raises IsValid so the wizard re-evaluates it.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return CurrentProduct != null;
            }
        }

        void SetDefaultSelectedImage()
        {
        }

        /// <summary>
        /// Writes the step's output into a three-slot array: product, summary index and selected
        /// filters. An existing array is reused, so it must already have at least three slots.
        /// </summary>
        protected override void Validate()
        {
            if (WizardContextOutObject.ContextObjects == null)
            {
                WizardContextOutObject.ContextObjects = new object[3];
            }

            WizardContextOutObject.ContextObjects[0] = CurrentProduct;

            WizardContextOutObject.ContextObjects[1] = CurrentSummaryIndex;

            WizardContextOutObject.ContextObjects[2] = SelectedFilters;
        }

        /// <summary>
        /// Always allows moving forward; it only publishes the output through Validate first.
        /// </summary>
        public override bool BeforeGoNext()
        {
            Validate();
            return true;
        }

        /// <summary>
        /// Wires up data access and the search box. Products are not loaded here; Initialize or
        /// GoBackInitialize loads them.
        /// </summary>
        public ProductListViewModel(int wizardId, int productKind, PatientScan pscan, OrderSummaryViewModel summaryViewModel)
        {
            WizardId = wizardId;
            ProductKind = productKind;
            CurrentPatientScan = pscan;
            CurrentOrderSummaryViewModel = summaryViewModel;
            _dataaccess = this.GetService<IProductDataService>();
            _wildSearchView = new WildSearchViewModel(Resources.Strings.OrderingSystem_ProductListViewModel_SearchProducts);
            // The handler refreshes the views only when the search view reports IsInvalid.
            _wildSearchView.PropertyChanged += WildSearchView_PropertyChanged;
        }

        /// <summary>
        /// Restores the previously chosen product when the user returns to this step. It uses the
        /// Product entry in the shared summary list and loads products first if the view has no
        /// source yet.
        /// </summary>
        public override void GoBackInitialize()
        {
            if (this.CurrentOrderSummaryViewModel != null && CurrentOrderSummaryViewModel.SummaryList.Count > 0)
            {
                var summaryDetail = this.CurrentOrderSummaryViewModel.SummaryList
                    .FirstOrDefault(s => s.Index == SummaryIndex.Product);
                if (summaryDetail != null)
                {
                    var orderDetail = summaryDetail.OrderObject as ORDERDETAIL;
                    var product = orderDetail.OrderedItem as Product;
                    if (_productViewSource.Source == null)
                        GetProducts(false);

                    //if it is a product with orthotic, find the orthotic
                    if (ProductKind == 1) {
                        // For ProductKind 1, a FootwearOrthotic summary entry takes precedence
                        // when present, and its ordered product's WebProductId is looked up
                        // instead of the Product entry's.
                        var summaryDetailOrderInstructions = this.CurrentOrderSummaryViewModel.SummaryList
                        .FirstOrDefault(s => s.Index == SummaryIndex.FootwearOrthotic);
                        if (summaryDetailOrderInstructions != null)
                        {
                            var footwearOrthoticOrderDetail = summaryDetailOrderInstructions.OrderObject as ORDERDETAIL;
                            var orthoticProduct = footwearOrthoticOrderDetail.OrderedItem as Product;
                            _selectedItem = _productViewSource.View.Cast<Product>()
                                .FirstOrDefault(p => p.WebProductId == orthoticProduct.WebProductId);
                        }
                        else
                        {
                            _selectedItem = _productViewSource.View.Cast<Product>()
                                .FirstOrDefault(p => p.WebProductId == product.WebProductId);
                        }
                    }
                    else
                    {
                        _selectedItem = _productViewSource.View.Cast<Product>()
                           .FirstOrDefault(p => p.WebProductId == product.WebProductId);
                    }


                    // The backing field was set directly above, so the SelectedItem setter's
                    // summary rebuild and description creation do not run. Only CurrentProduct and
                    // the IsSelected flag are restored.
                    CurrentProduct = _selectedItem;

                    if (SelectedItem != null)
                        SelectedItem.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Resets filter state, decides whether the step is skipped, pre-seeds footwear filters
        /// from a patient scan, loads products and restores a summary selection. Setting
        /// _productFilters to null makes GetProducts rebuild ProductFilters on this load.
        /// </summary>
        public override void Initialize(WizardContext context)
        {
            base.Initialize(context);
            _selectedFilters = new ObservableCollection<ProductFilter>();
            _productFilters = null;

            // With more than three context objects, the fourth is read as an int. A value of 0, or
            // IsEditing being false, marks the step skipped and returns before any products load.
            // For example, a fourth object of 0 skips the step, while 2 with IsEditing true loads
            // normally.
            if (context != null && context.ContextObjects!=null && context.ContextObjects.Count() > 3)
            {
                _IsInMiddle = true;
                if ((int)context.ContextObjects[3] == 0 || !IsEditing)
                {                 
                    IsSkipped = true;
                    return;                   
                }
                else
                {
                    IsSkipped = false;
                }

            }
            else
            {
                _IsInMiddle = false;
                IsSkipped = false;
            }

            //set the gender and system size selected if necessary for footwear in orthotic class after product form is filled
            if (context != null && ProductKind == 2 && context.ContextObjects != null&&context.ContextObjects.Count()>0 && context.ContextObjects[0] is PatientScan)
            {
                // For footwear with a PatientScan in the first slot, the scan's gender and shoe
                // size become two pre-selected filters before the first load, so the footwear
                // query in GetProducts starts narrowed to them.
                var ps = (PatientScan)context.ContextObjects[0];
                var gender = new ProductFilter()
                {
                    Id = "21"
                };

                // Filter Ids join the parent Id, a letter and the scan value: a gender id of 1
                // gives "21_G1" and a size id of 42 gives "24_S42". The boxed value's runtime type
                // is passed along with the field name "ProductGender" or "ShoeSizeId".
                var genderFilter = new ProductFilter(2, "21_G" + ps.ShoeSizeGenderId, ps.ShoeSizeGenderDesc,
                                        ((object)ps.ShoeSizeGenderId).GetType(),
                                        "ProductGender",
                                        gender, ps.ShoeSizeGenderId);
                genderFilter.IsSelected = true;
                // While this stays true, GetProducts does not remove the "24" child from the
                // narrow filters.
                IsGenderSelected = true;

                ProductFilter sizeId = new ProductFilter()
                {
                    Id = "24"
                };
                var sizeIdFilter = new ProductFilter(2, "24_S" + ps.ShoeSizeId,
                    ps.USSize + "/" + ps.EURSize,
                                     ((object)ps.ShoeSizeId).GetType(), "ShoeSizeId",
                                     sizeId, ps.ShoeSizeId);
                sizeIdFilter.IsSelected = true;

                _selectedFilters.Add(genderFilter);
                _selectedFilters.Add(sizeIdFilter);
            }

            // Runs even without a context. ProductFilters is null at this point, so
            // FindCheckedFilters returns null and only the kind's initial predicates and any
            // seeded footwear filters apply.
            GetProducts();

            if (context != null)
            {
                if (context.ContextObjects != null && context.ContextObjects.Any())
                {
                    // A boolean true in the first slot selects the summary path: slot 1 holds the
                    // SummaryIndex, and slot 2 holds a product id that is compared as a string
                    // with WebProductId.
                    if (context.ContextObjects[0] is bool && (bool)context.ContextObjects[0])
                    {
                        IsShowSummary = true;
                        // Assigned to the field directly, so no CurrentSummaryIndex change is
                        // raised.
                        _currentSummaryIndex = (SummaryIndex)context.ContextObjects[1];
                        // Goes through the SelectedItem setter, which trims the summary list and
                        // creates the summary entry and description.
                        if (context.ContextObjects[2] != null)
                            SelectedItem = _productViewSource.View.Cast<Product>()
                                .FirstOrDefault(p => p.WebProductId == context.ContextObjects[2].ToString());

                        CurrentProduct = _selectedItem;

                        if (SelectedItem != null)
                            _selectedItem.IsSelected = true;
                    }
                    else
                    {
                        IsShowSummary = false;
                    }
                }
            }
        }

        /// <summary>
        /// Product list from the last GetProducts; also the source for the per-group views built by
        /// GetFilteredProducts.
        /// </summary>
        ObservableCollection<Product> _products = null;
        public ObservableCollection<Product> Products
        {
            get { return _products; }
            set
            {
                if (this._products == value) return;
                this._products = value;
                OnPropertyChanged("ProductFilterSelectCommand");
                OnPropertyChanged("Products");
            }
        }


        /// <summary>
        /// Display groups from the data service. GetProducts fills each group's FilteredItems and
        /// Quantity, and search changes update them.
        /// </summary>
        ObservableCollection<GenericFilter> _displayFilters = null;
        public ObservableCollection<GenericFilter> DisplayFilters
        {
            get { return _displayFilters; }
            set
            {
                if (_displayFilters == value) return;
                this._displayFilters = value;
                OnPropertyChanged("ProductFilterSelectCommand");
                OnPropertyChanged("DisplayFilters");
            }
        }

        /// <summary>
        /// Write-only trigger: assigning any value reloads products and raises ProductViewSource.
        /// The filter handlers set it when a filter reports IsFilterCollectionChanged.
        /// </summary>
        public bool ProductFilterChanged
        {
            set
            {
                GetProducts();
                OnPropertyChanged("ProductViewSource");
            }
        }


        /// <summary>
        /// Search box view model. Its SearchDisplay and SearchToolTip drive ApplyFilter and
        /// GetFilteredProducts, and its IsInvalid change refreshes the views.
        /// </summary>
        WildSearchViewModel _wildSearchView = null;
        public WildSearchViewModel WildSearchView
        {
            get { return _wildSearchView; }
            set
            {
                if (_wildSearchView == value) return;
                this._wildSearchView = value;
                OnPropertyChanged("ProductFilterSelectCommand");
                OnPropertyChanged("WildSearchView");
            }
        }

        /// <summary>
        /// GetProducts replaces this list when the selected filters are matched in a newly loaded
        /// narrow tree.
        /// </summary>
        public ObservableCollection<ProductFilter> SelectedFilters
        {
            get { return this._selectedFilters; }
            set
            {
                if (this._selectedFilters == value) return;
                this._selectedFilters = value;
                OnPropertyChanged("ProductFilterSelectCommand");
                OnPropertyChanged("SelectedFilters");
            }
        }

        public CollectionViewSource ProductViewSource
        {
            get { return _productViewSource; }
            set
            {
                if (this._productViewSource == value) return;
                this._productViewSource = value;
                OnPropertyChanged("ProductFilterSelectCommand");
                OnPropertyChanged("ProductViewSource");
            }
        }

        public CollectionViewSource NarrowFilterViewSource
        {
            get { return _narrowFilterViewSource; }
            set
            {
                if (this._narrowFilterViewSource == value) return;
                this._narrowFilterViewSource = value;
                OnPropertyChanged("ProductFilterSelectCommand");
                OnPropertyChanged("NarrowFilterViewSource");
            }
        }

        /// <summary>
        /// Number of products that pass the search filter in the main view, recomputed after each
        /// load and each search change.
        /// </summary>
        int _foundItemsCount = 0;
        public int FoundItemsCount
        {
            get { return _foundItemsCount; }
            set
            {
                if (_foundItemsCount == value) return;
                _foundItemsCount = value;
                OnPropertyChanged("FoundItemsCount");
            }
        }

        Product _selectedProduct = null;
        public Product SelectedProduct
        {
            get { return this._selectedProduct; }
            set
            {
                if (this._selectedProduct == value) return;
                _selectedProduct = value;
                OnPropertyChanged("SelectedProduct");
            }
        }

        /// <summary>
        /// Product handed to the next step through Validate and checked by IsValid; set by
        /// SelectedItem and by both restore paths.
        /// </summary>
        private Product _currentProduct = null;
        public Product CurrentProduct
        {
            get { return this._currentProduct; }
            set
            {
                if (this._currentProduct == value) return;

                _currentProduct = value;
                OnPropertyChanged("IsValid");
                OnPropertyChanged("CurrentProduct");
            }
        }

        private IProductDescription _productDescriptionView = null;



        /// <summary>
        /// The backing field is also written directly by GoBackInitialize and Initialize, which
        /// restores a selection without rebuilding the summary.
        /// </summary>
        Product _selectedItem = null;
        public Product SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem == value) return;

                // The previous item is deselected first, even when the new value is null.
                var prevSelectedItem = _selectedItem;
                if (prevSelectedItem != null)
                    prevSelectedItem.IsSelected = false;

                _selectedItem = value;
                // Setting null only deselects the old item; CurrentProduct and the summary list
                // stay as they were.
                if (_selectedItem != null)
                {
                    // Keeps only the Patient, Product, OrthoticInstructions and
                    // OrderAdditionalInfo entries and re-adds them in that order. Any other entry,
                    // including a FootwearOrthotic one, is dropped before the new product's
                    // summary is created.
                    OrderSummaryDetail patientSummary = this.CurrentOrderSummaryViewModel.SummaryList.FirstOrDefault(e => e.Index == SummaryIndex.Patient);
                    OrderSummaryDetail productSummary = this.CurrentOrderSummaryViewModel.SummaryList.FirstOrDefault(e => e.Index == SummaryIndex.Product);
                    OrderSummaryDetail orthoticInstructions = this.CurrentOrderSummaryViewModel.SummaryList.FirstOrDefault(e => e.Index == SummaryIndex.OrthoticInstructions);
                    OrderSummaryDetail orderAdditionalInfo = this.CurrentOrderSummaryViewModel.SummaryList.FirstOrDefault(e => e.Index == SummaryIndex.OrderAdditionalInfo);
                    CurrentOrderSummaryViewModel.SummaryList.Clear();

                    if (patientSummary != null) CurrentOrderSummaryViewModel.SummaryList.Add(patientSummary);
                    if (productSummary != null) CurrentOrderSummaryViewModel.SummaryList.Add(productSummary);
                    if (orthoticInstructions != null) CurrentOrderSummaryViewModel.SummaryList.Add(orthoticInstructions);
                    if (orderAdditionalInfo != null) CurrentOrderSummaryViewModel.SummaryList.Add(orderAdditionalInfo);

                    _selectedItem.IsSelected = true;
                    CurrentProduct = _selectedItem;

                    // CreateSummary reads SelectedItem, so the field must be assigned before it
                    // runs.
                    CreateSummary();
                    CreateDescription(_selectedItem);
                }
                
                OnPropertyChanged("SelectedItem");




            }
        }

        /// <summary>
        /// Set by CreateDescription for the selected product.
        /// </summary>
        public IProductDescription ProductDescriptionView
        {
            get { return _productDescriptionView; }
            set
            {
                if (_productDescriptionView == value)
                    return;

                _productDescriptionView = value;
                OnPropertyChanged("ProductDescriptionView");
            }
        }

        #endregion

        #region Private Method
        /// <summary>
        /// Chooses a description view model by the product's runtime type; a product of none of the
        /// four types leaves ProductDescriptionView unchanged. The id comes from _selectedItem,
        /// which is the same object as the argument when called from the SelectedItem setter.
        /// </summary>
        void CreateDescription(Product product)
        {
            if (product is Footwear)
            {
                ProductDescriptionView = new FootwearDescriptionViewModel(_selectedItem.WebProductId);
            }
            else if (product is OrthoticItem)
            {
                ProductDescriptionView = new OrthoticDescriptionViewModel(_selectedItem.WebProductId);
            }
            else if (product is Torsalia)
            {
                ProductDescriptionView = new TorsaliaDescriptionViewModel(_selectedItem.WebProductId);
            }
            else if (product is OtherProductItem)
            {
                ProductDescriptionView = new OtherProductDescriptionViewModel(_selectedItem.WebProductId);
            }
        }

        /// <summary>
        /// Adds a Patient entry holding a new ORDER only when none exists, a scan is set and
        /// _IsInMiddle is false. It then adds the selected product's ORDERDETAIL under
        /// _currentSummaryIndex.
        /// </summary>
        void CreateSummary()
        {
            ORDERDETAIL detail = null;


            if (CurrentOrderSummaryViewModel.SummaryList.FirstOrDefault(s => s.Index == SummaryIndex.Patient) == null
                && CurrentPatientScan != null
                && !_IsInMiddle)
            {
                ORDER order = new ORDER();
                order.SCANID = CurrentPatientScan.ScanId;
               
                order.PATIENTID = CurrentPatientScan.PatientId;
                CreateSummaryDetail(
                    SummaryIndex.Patient,
                    null,
                    new OrderSummaryDesc(Resources.Strings.OBDAVIO_ProductListViewModel_NewOrder, "", ""),
                    null,
                    null,
                    order,
                    null, false, true);
            }

                detail = new ORDERDETAIL();

                if (SelectedItem != null)
                {
                    detail.PRODUCTKIND = SelectedItem.ProductKind;
                    detail.OrderedItem = SelectedItem;

                    // Details for ProductKind 1 items are flagged IsDisplayOnly.
                    if (SelectedItem.ProductKind == 1)
                    {
                        detail.IsDisplayOnly = true;
                    }

                    CreateSummaryDetail(
                    _currentSummaryIndex,
                   new OrderSummaryDesc(
                        "",
                        _selectedItem.WebProductName,
                        ""),
                    _selectedItem.ThumbnailImage,
                    null,
                    detail,
                    false,
                    true
                    );

                }

        }

        /// <summary>
        /// Checks OrthoticItem first, so a type that matches several branches gets the first name;
        /// types that match none give an empty string.
        /// </summary>
        string GetProductTypeName(Product product)
        {
            string result = string.Empty;
            if (product is OrthoticItem)
            {
                result = "Orthotic";
            }
            else if (product is Footwear)
            {
                result = "Footwear";
            }
            else if (product is Torsalia)
            {
                result = "Torsalia";
            }
            else if (product is OtherProductItem)
            {
                result = "OtherProduct";
            }

            return result;
        }


        /// <summary>
        /// Set to true while GetProducts runs.
        /// </summary>
        bool _progressVisibility = false;
        public bool ProgressVisibility
        {
            get { return _progressVisibility; }
            set
            {
                if (_progressVisibility == value)
                    return;

                _progressVisibility = value;
                OnPropertyChanged("ProgressVisibility");
            }
        }

        /// <summary>
        /// Central reload. It builds per-type predicates from the filters, queries the data service
        /// and rebinds the product and narrow views. It then rebuilds the product filter tree when
        /// needed, matches selected filters against the new narrow filters, registers handlers and
        /// recomputes the display groups.
        /// </summary>
        void GetProducts(bool isSelected = false)
        {


            try
            {
                ProgressVisibility = true;

                // Each reload starts from InitExpression: True for the ProductKind's type and
                // False for the others.
                Expression<Func<ORTHOTICPRODUCT, bool>> exprOrthotic;
                Expression<Func<FOOTWEARPRODUCT, bool>> exprFootwear;
                Expression<Func<TORSALIAPRODUCT, bool>> exprTorsalia;
                Expression<Func<OTHERPRODUCT, bool>> exprOtherProduct;
                InitExpression(out exprOrthotic, out exprFootwear, out exprTorsalia, out exprOtherProduct);
                // Null while no product filter tree exists; in that case GetExpression leaves the
                // initial predicates unchanged.
                var filters = FindCheckedFilters();
                ObservableCollection<ProductFilter> diplayFilters = null;

                if (ProductKind == 2)
                {
                    // Footwear uses two passes. The selected filters query GetFootwearFilters,
                    // which also yields the display filter tree. The predicates are then reset and
                    // rebuilt from the checked product filters, compiled and applied by
                    // GetFootwearProducts to those footwear products.
                    GetExpression(_selectedFilters, ref exprOrthotic, ref exprFootwear, ref exprTorsalia, ref exprOtherProduct);

                    var footwearProducts = _dataaccess.GetFootwearFilters(exprFootwear, out diplayFilters);
                    InitExpression(out exprOrthotic, out exprFootwear, out exprTorsalia, out exprOtherProduct);
                    GetExpression(filters, ref exprOrthotic, ref exprFootwear, ref exprTorsalia, ref exprOtherProduct);

                    _products = _dataaccess.GetFootwearProducts(footwearProducts, exprFootwear.Compile(), out _narrowFilters, out _displayFilters);
                    _productViewSource.Source = _products;
                }
                else
                {
                    // Other kinds use a single expression set, built from the checked product
                    // filters, for all four product types at once.
                    GetExpression(filters, ref exprOrthotic, ref exprFootwear, ref exprTorsalia, ref exprOtherProduct);
                    _products =
                          _dataaccess.GetProducts(exprOrthotic, exprFootwear, exprTorsalia, exprOtherProduct, out diplayFilters, out _narrowFilters, out _displayFilters);
                    _productViewSource.Source = _products;
                }

                // Search text is applied in memory through ApplyFilter, separately from the query
                // filters.
                _productViewSource.View.Filter = ApplyFilter;

                // Only the first narrow group is bound, and the view filter hides its children
                // that are already checked.
                if (_narrowFilters != null && _narrowFilters.Count > 0)
                {
                    if (!IsGenderSelected)
                    {
                        // While IsGenderSelected is false, the child with Id "24" is removed from
                        // that group before binding.
                        var gender = _narrowFilters[0].Children.FirstOrDefault(f => f.Id == "24");
                        if (gender != null)
                        {
                            _narrowFilters[0].Children.Remove(gender);
                        }
                    }

                    NarrowFilterViewSource.Source = _narrowFilters[0].Children;
                    NarrowFilterViewSource.View.Filter = f => !((ProductFilter)f).IsChecked;
                }

                // Counts what the view shows after ApplyFilter, not the raw query result.
                FoundItemsCount = _productViewSource.View.Cast<Product>().Count();

                //Product Filters
                if (_productFilters == null || ProductKind == 2)
                {
                    // The product filter tree is rebuilt on the first load after Initialize and on
                    // every footwear load. Checks on the old tree's first grandchild level are
                    // copied to new nodes with the same Id, so a rebuild keeps the user's checks.
                    // If the first display filter's first child is null, ProductFilters is cleared
                    // instead.
                    if (diplayFilters.Count > 0 && diplayFilters != null)
                    {
                        if (diplayFilters != null && diplayFilters[0] != null && diplayFilters[0].Children[0] != null)
                        {
                            foreach (ProductFilter filter in diplayFilters[0].Children[0].Children)
                            {
                                if (_productFilters != null && _productFilters[0] != null && _productFilters[0].Children[0] != null)
                                {
                                    var tempFilter = _productFilters[0].Children[0].Children.FirstOrDefault(f => f.Id == filter.Id);
                                    if (tempFilter != null && tempFilter.IsChecked)
                                    {
                                        filter.IsChecked = true;
                                    }
                                }
                            }

                            ProductFilters = diplayFilters;
                            // New tree nodes need the handler so that unchecking them reloads
                            // products.
                            RegisterProductFilterEvents(ProductFilters[0]);
                        }
                        else
                        {
                            ProductFilters = null;
                        }
                    }
                }


                // Selected filters are matched by Id against the grandchildren of the first narrow
                // group, so the selection refers to the filter objects of the latest load. Matches
                // are checked, marked selected and become the new SelectedFilters; for example, a
                // selected "24_S42" found under a narrow child is swapped for that child's object.
                var collection = new ObservableCollection<ProductFilter>();
                if (_narrowFilters.Count > 0 && _selectedFilters != null)
                {
                    foreach (ProductFilter selectedFilter in _selectedFilters)
                    {
                        foreach (ProductFilter filter in _narrowFilters[0].Children)
                        {
                            var tempFilter = filter.Children.FirstOrDefault(n => n.Id == selectedFilter.Id);
                            if (tempFilter != null)
                            {
                                collection.Add(tempFilter);
                                tempFilter.IsChecked = true;
                                tempFilter.IsSelected = true;
                            }
                        }
                    }
                }

                if (collection.Count > 0)
                {
                    SelectedFilters = collection;
                }
                else if (_selectedFilters != null)
                {
                    // With no matches, the existing selected filters keep their objects and get
                    // the narrow handler, so deselecting them still reloads.
                    foreach (ProductFilter selectedFilter in _selectedFilters)
                    {
                        RegisterNarrowFilterEvents(selectedFilter);
                    }
                }

                // Re-runs the IsChecked view filter after the matching entries were checked above.
                if (NarrowFilterViewSource.View != null)
                    NarrowFilterViewSource.View.Refresh();

                // Every node of the narrow tree gets the handler that reacts to deselection and
                // collection changes.
                if (_narrowFilters != null)
                {
                    foreach (ProductFilter filter in _narrowFilters)
                    {
                        RegisterNarrowFilterEvents(filter);
                    }
                }

                //Display Filters
                if (DisplayFilters != null)
                {
                    // Each display group gets its own view of _products filtered by FilterId.
                    // Quantity counts that view after the search filter, and every group starts
                    // expanded and visible.
                    foreach (GenericFilter filter in DisplayFilters)
                    {
                        filter.IsExpanded = true;
                        filter.IsVisible = true;
                        filter.FilteredItems = GetFilteredProducts(filter.Id);
                        filter.Quantity = filter.FilteredItems.Cast<Product>().Count();
                    }
                }


                // ProductFilters, NarrowFilters and DisplayFilters were partly assigned through
                // their fields, so their changes are raised here for bindings.
                OnPropertyChanged("ProductFilters");
                OnPropertyChanged("NarrowFilters");
                OnPropertyChanged("DisplayFilters");
                ProgressVisibility = false;
            }
            catch (Exception ex)
            {
                // Any exception during a reload is logged and not rethrown.
                welvario.logger.LoggerAsync.Current.LogError(ex);
            }
        }

        /// <summary>
        /// Builds a separate view on each call so its filter does not change the main product view.
        /// It returns null before any products are loaded.
        /// </summary>
        public ListCollectionView GetFilteredProducts(int filterId)
        {
            if (_products != null)
            {
                var view = (ListCollectionView)new CollectionViewSource { Source = _products }.View;
                view.Filter =
                    p =>
                    {
                        Product product = p as Product;
                        // Search text equal to the tooltip, ignoring case, means no name filter.
                        // Otherwise the lowercased text must occur in ProductNameForSearch.
                        string strSearch = _wildSearchView.SearchDisplay.ToLower();
                        if (strSearch == _wildSearchView.SearchToolTip.ToLower())
                        {
                            return product.FilterId == filterId;
                        }
                        else
                        {
                            return product.FilterId == filterId && product.ProductNameForSearch.Contains(strSearch);
                        }
                    };
                return view;
            }
            return null;
        }

        /// <summary>
        /// Folds the filters, in list order, into one predicate per product type, chosen by each
        /// filter's ProductKind; filters without a FieldName are skipped. Each term tests that
        /// property FieldName, converted to FieldType, equals Value. All terms of a type share one
        /// parameter, so their bodies can be combined under one lambda. A null or empty list leaves
        /// the ref arguments unchanged.
        /// </summary>
        void GetExpression(ObservableCollection<ProductFilter> checkedFilters,
            ref Expression<Func<ORTHOTICPRODUCT, bool>> expr1,
            ref Expression<Func<FOOTWEARPRODUCT, bool>> expr2,
            ref Expression<Func<TORSALIAPRODUCT, bool>> expr3,
            ref Expression<Func<OTHERPRODUCT, bool>> expr4)
        {
            if (checkedFilters != null && checkedFilters.Count > 0)
            {
                Expression<Func<ORTHOTICPRODUCT, bool>> expression = null;
                var param = Expression.Parameter(typeof(ORTHOTICPRODUCT), "p");

                Expression<Func<FOOTWEARPRODUCT, bool>> expression2 = null;
                var param2 = Expression.Parameter(typeof(FOOTWEARPRODUCT), "p");

                Expression<Func<TORSALIAPRODUCT, bool>> expression3 = null;
                var param3 = Expression.Parameter(typeof(TORSALIAPRODUCT), "p");

                Expression<Func<OTHERPRODUCT, bool>> expression4 = null;
                var param4 = Expression.Parameter(typeof(OTHERPRODUCT), "p");


                foreach (ProductFilter filter in checkedFilters)
                {
                    // A filter's own IsSelected chooses how it joins what came before: selected
                    // joins with AndAlso, unselected with OrElse. For footwear filters A selected,
                    // B not selected and C selected, the predicate grows from A to A || B to (A ||
                    // B) && C. The first filter of a type starts the predicate on its own.
                    bool isOr = !filter.IsSelected;
                    if (filter.ProductKind == 1)
                    {

                        if (filter.FieldName != null)
                        {
                            Expression expression4h = Expression.Equal(Expression.Convert(Expression.Property(param, filter.FieldName), filter.FieldType), Expression.Constant(filter.Value));
                            var left = Expression.Lambda<Func<ORTHOTICPRODUCT, bool>>(expression4h, param);
                            if (expression != null)
                            {
                                expression4h = isOr
                                                      ? Expression.OrElse(expression.Body, left.Body)
                                                      : Expression.AndAlso(expression.Body, left.Body);
                            }

                            expression = Expression.Lambda<Func<ORTHOTICPRODUCT, bool>>(expression4h, param);
                        }
                    }
                    else
                        if (filter.ProductKind == 2)
                        {
                            if (filter.FieldName != null)
                            {
                                Expression expression3h = Expression.Equal(Expression.Convert(Expression.Property(param2, filter.FieldName), filter.FieldType), Expression.Constant(filter.Value));
                                var right = Expression.Lambda<Func<FOOTWEARPRODUCT, bool>>(expression3h, param2);
                                if (expression2 != null)
                                {
                                    expression3h = isOr
                                                          ? Expression.OrElse(expression2.Body, right.Body)
                                                          : Expression.AndAlso(expression2.Body, right.Body);
                                }

                                expression2 = Expression.Lambda<Func<FOOTWEARPRODUCT, bool>>(expression3h, param2);
                            }
                        }
                        else if (filter.ProductKind == 3)
                        {
                            if (filter.FieldName != null)
                            {
                                Expression expression2h = Expression.Equal(Expression.Convert(Expression.Property(param3, filter.FieldName), filter.FieldType), Expression.Constant(filter.Value));
                                Expression<Func<TORSALIAPRODUCT, bool>> _right = Expression.Lambda<Func<TORSALIAPRODUCT, bool>>(expression2h, param3);
                                if (expression3 != null)
                                {
                                    expression2h = isOr
                                                          ? Expression.OrElse(expression3.Body, _right.Body)
                                                          : Expression.AndAlso(expression3.Body, _right.Body);
                                }

                                expression3 = Expression.Lambda<Func<TORSALIAPRODUCT, bool>>(expression2h, param3);
                            }
                        }
                        else if (filter.ProductKind == 4)
                        {
                            if (filter.FieldName != null)
                            {
                                Expression expression1h = Expression.Equal(Expression.Convert(Expression.Property(param4, filter.FieldName), filter.FieldType), Expression.Constant(filter.Value));
                                Expression<Func<OTHERPRODUCT, bool>> _right = Expression.Lambda<Func<OTHERPRODUCT, bool>>(expression1h, param4);
                                if (expression4 != null)
                                {
                                    expression1h = isOr
                                                          ? Expression.OrElse(expression4.Body, _right.Body)
                                                          : Expression.AndAlso(expression4.Body, _right.Body);
                                }

                                expression4 = Expression.Lambda<Func<OTHERPRODUCT, bool>>(expression1h, param4);
                            }
                        }
                }

                // A type that got no terms is set to False, including the ProductKind's own type,
                // whose initial True is replaced.
                if (expression != null) expr1 = expression;
                else expr1 = PredicateBuilder.False<ORTHOTICPRODUCT>();

                if (expression2 != null) expr2 = expression2;
                else expr2 = PredicateBuilder.False<FOOTWEARPRODUCT>();

                if (expression3 != null) expr3 = expression3;
                else expr3 = PredicateBuilder.False<TORSALIAPRODUCT>();

                if (expression4 != null) expr4 = expression4;
                else expr4 = PredicateBuilder.False<OTHERPRODUCT>();

            }
        }

        /// <summary>
        /// To initialize the expression
        /// </summary>
        /// <param name="expr1">orthotic product expression</param>
        /// <param name="expr2">footwear product expression</param>
        /// <param name="expr3">torsalia product expression</param>
        /// <param name="expr4">other product expression</param>
        void InitExpression(out Expression<Func<ORTHOTICPRODUCT, bool>> expr1,
            out Expression<Func<FOOTWEARPRODUCT, bool>> expr2,
            out Expression<Func<TORSALIAPRODUCT, bool>> expr3,
            out Expression<Func<OTHERPRODUCT, bool>> expr4)
        {
            // Every call starts with False for all four types and sets True only for the type
            // matching ProductKind; kinds outside 1 to 4 leave all four False.
            expr1 = PredicateBuilder.False<ORTHOTICPRODUCT>();
            expr2 = PredicateBuilder.False<FOOTWEARPRODUCT>();
            expr3 = PredicateBuilder.False<TORSALIAPRODUCT>();
            expr4 = PredicateBuilder.False<OTHERPRODUCT>();


            if (ProductKind == 1)
            {
                expr1 = PredicateBuilder.True<ORTHOTICPRODUCT>();
            }
            else if (ProductKind == 2)
            {
                expr2 = PredicateBuilder.True<FOOTWEARPRODUCT>();
            }
            else if (ProductKind == 3)
            {
                expr3 = PredicateBuilder.True<TORSALIAPRODUCT>();
            }
            else if (ProductKind == 4)
            {
                expr4 = PredicateBuilder.True<OTHERPRODUCT>();
            }

        }

        /// <summary>
        /// Root list of the product filter tree; rebuilds compare only the children of its first
        /// element's first child.
        /// </summary>
        public ObservableCollection<ProductFilter> ProductFilters
        {
            get { return _productFilters; }
            set
            {
                if (this._productFilters == value) return;
                this._productFilters = value;
                OnPropertyChanged("ProductFilterSelectCommand");
                OnPropertyChanged("ProductFilters");
            }
        }

        public ObservableCollection<ProductFilter> NarrowFilters
        {
            get { return _narrowFilters; }
            set
            {
                if (this._narrowFilters == value) return;
                this._narrowFilters = value;
                OnPropertyChanged("ProductFilterSelectCommand");
                OnPropertyChanged("NarrowFilters");
            }
        }

        /// <summary>
        /// Returns null when no tree is loaded; otherwise returns the checked nodes in depth-first
        /// order.
        /// </summary>
        ObservableCollection<ProductFilter> FindCheckedFilters()
        {
            if (_productFilters == null)
                return null;

            var list = new ObservableCollection<ProductFilter>();
            foreach (ProductFilter filter in _productFilters)
            {
                FindCheckedFilter(filter, list);
            }
            return list;
        }

        /// <summary>
        /// Descends only into checked nodes, so a checked child of an unchecked parent is not
        /// collected. For checked A with checked child B, plus unchecked C with checked child D,
        /// the result is [A, B].
        /// </summary>
        void FindCheckedFilter(ProductFilter filter, ObservableCollection<ProductFilter> list)
        {
            if (filter.IsChecked)
            {
                list.Add(filter);
                if (filter.Children != null)
                {
                    foreach (ProductFilter child in filter.Children)
                    {
                        FindCheckedFilter(child, list);
                    }
                }
            }
        }

        /// <summary>
        /// View filter for the main product list. It returns true for every item while
        /// SearchDisplay equals SearchToolTip, ignoring case.
        /// </summary>
        internal bool ApplyFilter(object item)
        {
            Product product = item as Product;
            string strSearch = _wildSearchView.SearchDisplay.ToLower();
            if (strSearch == _wildSearchView.SearchToolTip.ToLower())
            {
                return true;
            }
            else
            {
                return product.ProductNameForSearch.Contains(strSearch);
            }
        }

        /// <summary>
        /// Subscribes the product filter handler on a node and on all of its descendants.
        /// </summary>
        void RegisterProductFilterEvents(ProductFilter current)
        {
            current.PropertyChanged += ProductFilter_PropertyChanged;

            if (current.Children != null)
            {
                foreach (ProductFilter child in current.Children)
                {
                    RegisterProductFilterEvents(child);
                }
            }
        }

        /// <summary>
        /// Subscribes the narrow filter handler on a node and on all of its descendants.
        /// </summary>
        void RegisterNarrowFilterEvents(ProductFilter current)
        {
            current.PropertyChanged += NarrowFilter_PropertyChanged;

            if (current.Children != null)
            {
                foreach (ProductFilter child in current.Children)
                {
                    RegisterNarrowFilterEvents(child);
                }
            }
        }

        /// <summary>
        /// IsFilterCollectionChanged triggers a reload through ProductFilterChanged. When
        /// IsSelected turns false, the filter leaves _selectedFilters, IsGenderSelected is cleared
        /// if its parent has Id "21", products reload and the new selection is announced. Becoming
        /// selected is ignored here because OnProductFilterSelected handles it.
        /// </summary>
        private void NarrowFilter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsFilterCollectionChanged")
            {
                this.ProductFilterChanged = true;
                return;
            }
            

            if (e.PropertyName == "IsSelected")
            {
                ProductFilter filter = sender as ProductFilter;
                if (!filter.IsSelected)
                {
                    _selectedFilters.Remove(filter);

                    if (filter.Parent.Id == "21")
                    {
                        IsGenderSelected = false;
                    }

                    GetProducts(true);
                    OnPropertyChanged("SelectedFilters");
                }
            }
        }

        /// <summary>
        /// IsFilterCollectionChanged puts the sender in place as the first product filter root
        /// before reloading. A filter that is no longer selected or no longer checked is removed
        /// from _selectedFilters and products reload; a null Parent is allowed here.
        /// </summary>
        private void ProductFilter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsFilterCollectionChanged")
            {
                _productFilters[0] = sender as ProductFilter;
                ProductFilterChanged = true;
                return;
            }

            if (e.PropertyName == "IsSelected" || e.PropertyName == "IsChecked")
            {
                ProductFilter filter = sender as ProductFilter;
                if (!filter.IsSelected || !filter.IsChecked)
                {
                    _selectedFilters.Remove(filter);
                    if (filter.Parent != null && filter.Parent.Id == "21")
                    {
                        IsGenderSelected = false;
                    }

                    GetProducts(true);
                    OnPropertyChanged("SelectedFilters");
                }
            }
        }

        /// <summary>
        /// On IsInvalid from the search view, the main view and every display group are filtered
        /// again without a new query, and groups with no matches are hidden.
        /// </summary>
        private void WildSearchView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsInvalid")
            {
                _productViewSource.View.Refresh();
                FoundItemsCount = _productViewSource.View.Cast<Product>().Count();

                foreach (GenericFilter filter in DisplayFilters)
                {
                    filter.FilteredItems.Refresh();
                    filter.Quantity = filter.FilteredItems.Cast<Product>().Count();
                    filter.IsVisible = filter.Quantity > 0;
                }
            }
        }
        #endregion

        #endregion


        /// <summary>
        /// Returns null, which WPF treats as no error for the object as a whole.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Returns null for every column, so no property ever reports an error.
        /// </summary>
        public string this[string columnName]
        {
            get { return null; }
        }
    }
}
