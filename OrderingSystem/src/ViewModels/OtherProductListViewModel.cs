/*
 * Drives one wizard step in which the user narrows a product catalogue and puts the chosen item
 * into the order summary. GetProducts builds one LINQ predicate per product table from the product
 * kind and the checked filters, then asks IProductDataService for the products and filter trees.
 * It binds the products to a CollectionViewSource whose view filter adds a free-text search.
 * Filter clicks, filter tree changes and search changes all lead back to GetProducts or to a view
 * refresh. Selecting an item sets CurrentProduct and a matching description view model, and
 * CreateSummary turns CurrentProduct into an order summary entry.
 */
using System;
using System.Linq;
using System.Windows.Input;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using OrderingSystem.Commands;
using OrderingSystem.Globals;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.Linq.Expressions;
using System.Windows.Data;
using System.Data.Entity.Core.Objects.DataClasses;
using TeltaTec.Resources;
using System.Windows;
using Expression = System.Linq.Expressions.Expression;

namespace OrderingSystem.ViewModels
{
    public class OtherProductListViewModel : WizardViewModelBase
    {
        private IProductDataService _dataaccess;
        private CollectionViewSource _productViewSource = new CollectionViewSource();
        private CollectionViewSource _narrowFilterViewSource = new CollectionViewSource();
        /// <summary>
        /// Filter tree shown to the user. It is null until the first GetProducts after Initialize
        /// adopts the tree returned by the data service.
        /// </summary>
        private ObservableCollection<ProductFilter> _productFilters;
        /// <summary>
        /// Filled by the data service through an out argument in GetProducts, so no property change
        /// is raised when it is replaced.
        /// </summary>
        private ObservableCollection<ProductFilter> _narrowFilters;
        /// <summary>
        /// Filters toggled through ProductFilterSelectCommand. Initialize replaces it with a new
        /// empty collection.
        /// </summary>
        private ObservableCollection<ProductFilter> _selectedFilters;
        private SummaryIndex _currentSummaryIndex = SummaryIndex.Product;
        private ObservableCollection<GenericFilter> _displayFilters;
        private int _foundItemsCount;
        private WildSearchViewModel _wildSearchView;
        private ObservableCollection<Product> _products;
        private OtherProductItem _selectedItem;
        private OtherProductItem _currentProduct;
        private IProductDescription _productDescriptionView;

        /// <summary>
        /// Each read returns a new RelayCommand, so raising a change for this name hands bindings a
        /// fresh command object.
        /// </summary>
        public ICommand ProductSelectCommand
        {
            get
            {
                return new RelayCommand<OtherProductItem>(OnProductSelected);
            }
        }

        /// <summary>
        /// The parameter is ignored; the summary entry is built from CurrentProduct.
        /// </summary>
        private void OnProductSelected(OtherProductItem product)
        {
            CreateSummary();
        }
        public ICommand ProductFilterSelectCommand
        {
            get
            {
                return new RelayCommand<ProductFilter>(OnProductFilterSelected);
            }
        }

        private void OnProductFilterSelected(ProductFilter productFilter)
        {
            // Clicking toggles the selection, adds or removes the filter in SelectedFilters
            // and reloads the product list.
            productFilter.IsSelected = !productFilter.IsSelected;
            if (productFilter.IsSelected)
                _selectedFilters.Add(productFilter);
            else
                _selectedFilters.Remove(productFilter);
            GetProducts(true);
            OnPropertyChanged("SelectedFilters");
        }

        /// <summary>
        /// Maps ProductKind to a resource title. Any kind other than the four listed gives an empty
        /// string.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                var title = string.Empty;
                if (ProductKind == (int)OrderingSystem.Models.ProductKind.Footwear)
                {
                    title = Strings.TCS_OtherProductListViewModel_FootwearSelector;
                }
                else if (ProductKind == (int)OrderingSystem.Models.ProductKind.Ortho)
                {
                    title = Strings.TCS_OtherProductListViewModel_OrthoticSelector;
                }
                else if (ProductKind == (int)OrderingSystem.Models.ProductKind.Hosiery)
                {
                    title = Strings.TCS_OtherProductListViewModel_HosierySelector;
                }
                else if (ProductKind == (int)OrderingSystem.Models.ProductKind.Supply)
                {
                    title = Strings.TCS_OtherProductListViewModel_SupplySelector;
                }
                return title;
            }
        }
        /// <summary>
        /// Fixed to OtherProduct, which GetProducts uses to choose the one table whose base
        /// predicate is true.
        /// </summary>
        public override int ProductKind
        {
            get
            {
                return (int)OrderingSystem.Models.ProductKind.OtherProduct;
            }
        }

        private PatientScan _currentPatientScan;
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

        public SummaryIndex CurrentSummaryIndex
        {
            get { return _currentSummaryIndex; }
            set
            {
                if (_currentSummaryIndex == value)
                    return;

                _currentSummaryIndex = value;
                OnPropertyChanged("ProductSelectCommand");
                OnPropertyChanged("CurrentSummaryIndex");
            }
        }

        public override bool CanbeOrdered
        {
            // True only when the summary list exists and holds at least one entry.
            get { return (CurrentOrderSummaryViewModel.SummaryList != null && CurrentOrderSummaryViewModel.SummaryList.Count > 0); }
        }
        public override bool IsValid
        {
            get
            {
                // Needs both a chosen product and edit mode. The CurrentProduct setter raises
                // IsValid, so bindings re-evaluate when the product changes.
                return (CurrentProduct != null && IsEditing);
            }
        }

        private bool _isEditing;

        public override bool IsEditing
        {
            get
            {
                return _isEditing;
            }
            set
            {
                if (_isEditing == value)
                    return;
                _isEditing = value;
                //must be here to avoid CurrentProduct order option is reset
                OnPropertyChanged("IsEditing");
                // Outside edit mode the summary hides deleting and quantity; in edit mode it shows
                // both.
                if (!_isEditing)
                {
                    CurrentOrderSummaryViewModel.IsShowQuantity = (int)IsShowQuantity.NoDeletingAndQuantity;
                }
                else
                {
                    CurrentOrderSummaryViewModel.IsShowQuantity = (int)IsShowQuantity.Both;
                }
                OnPropertyChanged("isEditing");
            }
        }

        /// <summary>
        /// Adds the current product to the summary and returns false from this hook every time.
        /// </summary>
        public override bool BeforeGoNext()
        {
            CreateSummary();
            return false;
        }

        /// <summary>
        /// Only subscribes to search and summary events here; no products or filters are loaded
        /// until Initialize calls GetProducts.
        /// </summary>
        public OtherProductListViewModel(int wizardId, OrderSummaryViewModel summaryViewModel)
        {
            WizardId = wizardId;
            summaryViewModel.IsShowQuantity = (int)IsShowQuantity.Both;
            CurrentOrderSummaryViewModel = summaryViewModel;
            _dataaccess = GetService<IProductDataService>();
            _wildSearchView = new WildSearchViewModel(Strings.OrderingSystem_ProductListViewModel_SearchProducts);
            _wildSearchView.PropertyChanged += WildSearchView_PropertyChanged;


            summaryViewModel.SummaryDetailRemoved += SummaryViewModel_SummaryDetailRemoved;
            summaryViewModel.SummaryDetailHighlighted += SummaryViewModel_SummaryDetailHighlighted;
        }
        /// <summary>
        /// Maps a highlighted summary line back to the list. The detail's ORDERDETAIL carries the
        /// ordered item, and the first loaded product with the same WebProductId becomes
        /// SelectedItem, which also rebuilds the description. If none matches, SelectedItem becomes
        /// null and the description view stays as it was.
        /// </summary>
        private void SummaryViewModel_SummaryDetailHighlighted(object sender, EventArgs e)
        {
            if (e != null)
            {
                var arg = e as SummaryDetailArgs;
                var item = (OtherProductItem)(arg.SummaryDetail.OrderObject as ORDERDETAIL).OrderedItem;
                SelectedItem = (OtherProductItem)_products.FirstOrDefault(p => p.WebProductId == item.WebProductId);
            }
        }
        private void SummaryViewModel_SummaryDetailRemoved(object sender, EventArgs e)
        {
            // Nothing is removed unless the user answers Yes. The entry is identified by its
            // summary index and child id.
            if (MessageBoxResult.Yes == MessageBox.Show(Strings.TCS_OtherProductListViewModel_removeConfirmMsg, Strings.TCS_OtherProductListViewModel_removeConfirmTitle, MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
                SummaryDetailArgs arg = e as SummaryDetailArgs;
                RemoveSummaryDetail(arg.SummaryDetail.Index, arg.SummaryDetail.ChildId);
            }
        }


        public override void Initialize(WizardContext context)
        {
            base.Initialize(context);

            // Clearing _productFilters makes the following GetProducts adopt the freshly loaded
            // filter tree and subscribe to its change events. The new empty SelectedFilters drops
            // earlier selections.
            _selectedFilters = new ObservableCollection<ProductFilter>();
            _productFilters = null;
            CurrentProduct = null;
            GetProducts(false);
            // Preselects the first summary entry when the order already has one.
            if (CurrentOrderSummaryViewModel.SummaryList != null && CurrentOrderSummaryViewModel.SummaryList.Count > 0)
            {
                CurrentOrderSummaryViewModel.SelectedOrderSummaryDetail = CurrentOrderSummaryViewModel.SummaryList[0];
            }
        }

        public BitmapImage DefaultSelectedImage
        {
            get
            {
                // Builds a new image on every read, from a URI string held in the resource
                // strings.
                return new BitmapImage(new Uri(TeltaTec.Resources.Strings.TCS_NewOrderView_pleaseSelectSupplies, UriKind.RelativeOrAbsolute));
            }
        }

        public ObservableCollection<GenericFilter> DisplayFilters
        {
            get
            {
                return _displayFilters;
            }
            set
            {
                if (_displayFilters == value)
                    return;
                _displayFilters = value;
                OnPropertyChanged("ProductFilterSelectCommand");
                OnPropertyChanged("DisplayFilters");
            }
        }

        /// <summary>
        /// Write-only trigger: any assigned value, true or false, reloads the products and tells
        /// bindings the product view changed.
        /// </summary>
        public bool ProductFilterChanged
        {
            set
            {
                GetProducts();
                OnPropertyChanged("ProductViewSource");
            }
        }
        public WildSearchViewModel WildSearchView
        {
            get
            {
                return _wildSearchView;
            }
            set
            {
                if (_wildSearchView == value)
                    return;
                _wildSearchView = value;
                OnPropertyChanged("ProductFilterSelectCommand");
                OnPropertyChanged("WildSearchView");
            }
        }
        public ObservableCollection<ProductFilter> SelectedFilters
        {
            get
            {
                return _selectedFilters;
            }
            set
            {
                if (_selectedFilters == value)
                    return;
                _selectedFilters = value;
                OnPropertyChanged("ProductFilterSelectCommand");
                OnPropertyChanged("SelectedFilters");
            }
        }
        public CollectionViewSource ProductViewSource
        {
            get
            {
                return _productViewSource;
            }
            set
            {
                if (_productViewSource == value)
                    return;
                _productViewSource = value;
                OnPropertyChanged("ProductFilterSelectCommand");
                OnPropertyChanged("ProductViewSource");
            }
        }
        public CollectionViewSource NarrowFilterViewSource
        {
            get
            {
                return _narrowFilterViewSource;
            }
            set
            {
                if (_narrowFilterViewSource == value)
                    return;
                _narrowFilterViewSource = value;
                OnPropertyChanged("NarrowFilterViewSource");
            }
        }
        public int FoundItemsCount
        {
            get
            {
                return _foundItemsCount;
            }
            set
            {
                if (_foundItemsCount == value)
                    return;
                _foundItemsCount = value;
                OnPropertyChanged("FoundItemsCount");
            }
        }
        public ObservableCollection<Product> Products
        {
            get
            {
                return _products;
            }
            set
            {
                if (_products == value)
                    return;
                _products = value;
                OnPropertyChanged("ProductFilterSelectCommand");
                OnPropertyChanged("Products");
            }
        }
        public OtherProductItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem == value)
                    return;
                if (CurrentOrderSummaryViewModel == null)
                {
                    var product = CurrentOrderSummaryViewModel.SummaryList.FirstOrDefault(s => s.Index == SummaryIndex.Product);
                    CurrentOrderSummaryViewModel.SummaryList.Clear();
                    if (product != null)
                        CurrentOrderSummaryViewModel.SummaryList.Add(product);
                }
                // A null value is stored but leaves CurrentProduct as it was, so IsValid and
                // CreateSummary keep using the last chosen product.
                _selectedItem = value;
                if (_selectedItem != null)
                {
                    CurrentProduct = _selectedItem;
                }
                CreateDescription(_selectedItem);

                OnPropertyChanged("SelectedItem");
            }

        }

        public OtherProductItem CurrentProduct
        {
            get { return _currentProduct; }
            set
            {
                if (_currentProduct == value)
                    return;
                // IsValid is raised along with this property because it is derived from
                // CurrentProduct.
                _currentProduct = value;
                OnPropertyChanged("ProductSelectCommand");
                OnPropertyChanged("IsValid");
                OnPropertyChanged("CurrentProduct");
            }
        }

        /// <summary>
        /// The description view model is built from _selectedItem's WebProductId, which is the same
        /// object passed in here. A null product matches no branch and leaves
        /// ProductDescriptionView unchanged.
        /// </summary>
        private void CreateDescription(Product product)
        {
            // Footwear, OrthoticItem and Torsalia are tested before OtherProductItem because the
            // first matching type wins.
            if (product is Footwear)
                ProductDescriptionView = new FootwearDescriptionViewModel(_selectedItem.WebProductId);
            else if (product is OrthoticItem)
                ProductDescriptionView = new OrthoticDescriptionViewModel(_selectedItem.WebProductId);
            else if (product is Torsalia)
                ProductDescriptionView = new TorsaliaDescriptionViewModel(_selectedItem.WebProductId);
            else if (product is OtherProductItem)
                ProductDescriptionView = new OtherProductDescriptionViewModel(_selectedItem.WebProductId);
        }

        public IProductDescription ProductDescriptionView
        {
            get
            {
                return _productDescriptionView;
            }
            set
            {
                if (_productDescriptionView == value)
                    return;
                _productDescriptionView = value;
                OnPropertyChanged("ProductDescriptionView");
            }
        }

        /// <summary>
        /// Does nothing without a CurrentProduct. Otherwise the ORDERDETAIL receives the product's
        /// kind, its id as text, its number and the item itself. The detail is then handed, with
        /// the display name and thumbnail, to CreateSummaryDetail under the current summary index.
        /// </summary>
        private void CreateSummary()
        {
            var orderDetail = new ORDERDETAIL();
            if (CurrentProduct != null)
            {
                orderDetail.PRODUCTKIND = CurrentProduct.ProductKind;
                orderDetail.PRODUCTID = CurrentProduct.PRODUCTID.ToString();
                orderDetail.PRODUCTNUMBER = CurrentProduct.PRODUCTNUMBER;
                orderDetail.OrderedItem = CurrentProduct;

                CreateSummaryDetail(_currentSummaryIndex,
                            CurrentProduct.PRODUCTID.ToString(),
                            new OrderSummaryDesc("", CurrentProduct.WebProductName, ""),
                            CurrentProduct.ThumbnailImage,
                            null,
                            orderDetail,
                            CurrentProduct.WebProductName,
                            false,
                            true);
            }
        }

        /// <summary>
        /// Returns a fixed type label. OrthoticItem is tested first here, and a product of none of
        /// the four types gives an empty string.
        /// </summary>
        private string GetProductTypeName(Product product)
        {
            var result = string.Empty;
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
        /// Reloads the product list. Each of the four tables gets a base predicate: all true when
        /// ProductKind is 0, otherwise false for every table except the one matching ProductKind.
        /// With the fixed OtherProduct kind that gives false, false, false, true. GetExpression
        /// then replaces all four when any filter is checked.
        /// </summary>
        private void GetProducts(bool isSelected = false)
        {
            Expression<Func<ORTHOTICPRODUCT, bool>> expr1;
            Expression<Func<FOOTWEARPRODUCT, bool>> expr2;
            Expression<Func<TORSALIAPRODUCT, bool>> expr3;
            Expression<Func<OTHERPRODUCT, bool>> expr4;

            expr1 = p => true;
            expr2 = p => true;
            expr3 = p => true;
            expr4 = p => true;

            if (ProductKind != 0)
            {
                expr1 = PredicateBuilder.False<ORTHOTICPRODUCT>();
                expr2 = PredicateBuilder.False<FOOTWEARPRODUCT>();
                expr3 = PredicateBuilder.False<TORSALIAPRODUCT>();
                expr4 = PredicateBuilder.False<OTHERPRODUCT>();
                if (ProductKind == (int)OrderingSystem.Models.ProductKind.Ortho)
                {
                    expr1 = PredicateBuilder.True<ORTHOTICPRODUCT>();
                }
                else if (ProductKind == (int)OrderingSystem.Models.ProductKind.Footwear)
                {
                    expr2 = PredicateBuilder.True<FOOTWEARPRODUCT>();
                }
                else if (ProductKind == (int)OrderingSystem.Models.ProductKind.Torsalia)
                {
                    expr3 = PredicateBuilder.True<TORSALIAPRODUCT>();
                }
                else if (ProductKind == (int)OrderingSystem.Models.ProductKind.OtherProduct)
                {
                    expr4 = PredicateBuilder.True<OTHERPRODUCT>();
                }
            }

            // Returns null before the first filter tree is adopted, which leaves the base
            // predicates untouched.
            var checkedFilters = FindCheckedFilters();

            ObservableCollection<ProductFilter> productFilters = null;
            GetExpression(checkedFilters, ref expr1, ref expr2, ref expr3, ref expr4);
            // The products, narrow filters and display filters are written straight to their
            // fields, so no property change fires for them here. The notifications at the end of
            // this method cover the filter collections.
            _products = _dataaccess.GetProducts(expr1, expr2, expr3, expr4, out productFilters, out _narrowFilters, out _displayFilters);
            _productViewSource.Source = _products;
            // Assigning Source gives a new view over the new list, so the text search filter is
            // attached again on each reload.
            ProductViewSource.View.Filter = ApplyFilter;

            // Counts only the items that pass the text search; for example, 40 loaded and 12
            // matching gives 12.
            FoundItemsCount = _productViewSource.View.Cast<Product>().Count();

            // The filter tree is adopted only on the first load after Initialize. Later reloads
            // keep the existing tree, its IsChecked states and its event subscriptions.
            if (_productFilters == null && productFilters != null && productFilters.Any() &&
                productFilters.First() != null)
            {
                if (productFilters.First().Children.Count > 0 && productFilters.First().Children[0] != null)
                {
                    foreach (var filter in productFilters.First().Children[0].Children)
                    {
                        if (_productFilters != null && _productFilters[0] != null && _productFilters[0].Children[0] != null)
                        {
                            var temp =
                                _productFilters[0].Children[0].Children.FirstOrDefault(
                                    f => f.Id == filter.Id);
                            if (temp != null && temp.IsChecked)
                                filter.IsChecked = true;
                        }
                    }

                }
                // Change events are wired for the first root filter and, recursively, all of its
                // descendants.
                RegisterProductFilterEvents(productFilters.First());
                _productFilters = productFilters;
            }
            // Every display group is expanded and made visible again. Each gets its own filtered
            // view of the products and a count of the items that pass that view.
            if (DisplayFilters != null)
            {
                foreach (var df in DisplayFilters)
                {
                    df.IsExpanded = true;
                    df.IsVisible = true;
                    df.FilteredItems = GetFilteredProducts(df.Id);

                    df.Quantity = df.FilteredItems.Cast<Product>().Count();
                }
            }
            OnPropertyChanged("ProductFilters");
            OnPropertyChanged("DisplayFilters");
        }

        /// <summary>
        /// Runs only when at least one filter is checked. It then builds a predicate over
        /// OTHERPRODUCT alone and sets the other three tables to false, so the orthotic, footwear
        /// and Torsalia tables match nothing while filters are checked.
        /// </summary>
        private void GetExpression(ObservableCollection<ProductFilter> checkedFilters,
            ref Expression<Func<ORTHOTICPRODUCT, bool>> expr1,
            ref Expression<Func<FOOTWEARPRODUCT, bool>> expr2,
            ref Expression<Func<TORSALIAPRODUCT, bool>> expr3,
            ref Expression<Func<OTHERPRODUCT, bool>> expr4)
        {
            if (checkedFilters != null && checkedFilters.Count > 0)
            {
                Expression<Func<ORTHOTICPRODUCT, bool>> expr1Child = null;
                // Each table has one parameter that is shared by every lambda built for it. This
                // lets bodies from different filters be joined into one lambda without rebinding.
                var pm1 = Expression.Parameter(typeof(ORTHOTICPRODUCT), "p");

                Expression<Func<FOOTWEARPRODUCT, bool>> expr2Child = null;
                var pm2 = Expression.Parameter(typeof(FOOTWEARPRODUCT), "p");

                Expression<Func<TORSALIAPRODUCT, bool>> expr3Child = null;
                var pm3 = Expression.Parameter(typeof(TORSALIAPRODUCT), "p");

                Expression<Func<OTHERPRODUCT, bool>> expr4Child = null;
                var pm4 = Expression.Parameter(typeof(OTHERPRODUCT), "p");

                foreach (var filter in checkedFilters)
                {
                    // The operator joining a filter to the clauses before it comes from that
                    // filter's own IsSelected: false gives OrElse, true gives AndAlso. For
                    // example, A then B with B.IsSelected true gives A && B, and the first
                    // filter's IsSelected has no effect.
                    var isDoWhat = !filter.IsSelected;
                    // Filters without a FieldName add no clause.
                    if (filter.FieldName != null)
                    {
                        // Compares the named OTHERPRODUCT property, converted to FieldType, with
                        // the filter's Value. Expression.Property throws if no such property
                        // exists, and Expression.Equal throws if Value's type has no equality with
                        // FieldType.
                        Expression body = Expression.Equal(
                                Expression.Convert(Expression.Property(pm4, filter.FieldName), filter.FieldType),
                                Expression.Constant(filter.Value));
                        Expression<Func<OTHERPRODUCT, bool>> temp4 = Expression.Lambda<Func<OTHERPRODUCT, bool>>(body, new[] { pm4 });

                        if (expr4Child != null)
                        {
                            if (isDoWhat)
                            {
                                body = Expression.OrElse(expr4Child.Body, temp4.Body);
                            }
                            else
                            {
                                body = Expression.AndAlso(expr4Child.Body, temp4.Body);
                            }
                        }
                        expr4Child = Expression.Lambda<Func<OTHERPRODUCT, bool>>(body, new[] { pm4 });
                    }
                }
                if (expr1Child != null)
                    expr1 = expr1Child;
                else
                    expr1 = PredicateBuilder.False<ORTHOTICPRODUCT>();
                if (expr2Child != null)
                    expr2 = expr2Child;
                else
                    expr2 = PredicateBuilder.False<FOOTWEARPRODUCT>();
                if (expr3Child != null)
                    expr3 = expr3Child;
                else
                    expr3 = PredicateBuilder.False<TORSALIAPRODUCT>();
                // If every checked filter lacked a FieldName, OTHERPRODUCT also falls back to
                // false, so no row of any table passes its predicate.
                if (expr4Child != null)
                    expr4 = expr4Child;
                else
                    expr4 = PredicateBuilder.False<OTHERPRODUCT>();
            }
        }

        /// <summary>
        /// Makes a separate view over the loaded products for one display group. It keeps items
        /// with that FilterId that also pass the same text search as ApplyFilter, and returns null
        /// before any products are loaded. The search text is read when the filter runs, so Refresh
        /// picks up new input.
        /// </summary>
        public ListCollectionView GetFilteredProducts(int filterId)
        {
            if (_products != null)
            {
                var view = new CollectionViewSource { Source = _products }.View as ListCollectionView;
                view.Filter = p =>
                {
                    var item = p as Product;
                    var searchKeys = _wildSearchView.SearchDisplay.ToLower();
                    if (searchKeys == _wildSearchView.SearchToolTip.ToLower())
                        return item.FilterId == filterId;
                    else
                        return item.FilterId == filterId && item.ProductNameForSearch.Contains(searchKeys);
                };
                return view;
            }
            else
            {
                return null;
            }
        }

        public ObservableCollection<ProductFilter> ProductFilters
        {
            get
            {
                return _productFilters;
            }
            set
            {
                if (_productFilters == value)
                    return;
                _productFilters = value;
                OnPropertyChanged("ProductFilterSelectCommand");
                OnPropertyChanged("ProductFilters");
            }
        }

        /// <summary>
        /// Returns null before the first filter tree is adopted, otherwise a flat list of the
        /// checked filters.
        /// </summary>
        private ObservableCollection<ProductFilter> FindCheckedFilters()
        {
            if (_productFilters == null)
                return null;
            var result = new ObservableCollection<ProductFilter>();

            foreach (var p in _productFilters)
            {
                FindCheckedFilter(p, result);
            }
            return result;
        }

        /// <summary>
        /// Depth-first walk. Children are visited only under a checked filter, so a checked child
        /// under an unchecked parent is not collected.
        /// </summary>
        private void FindCheckedFilter(ProductFilter filter, ObservableCollection<ProductFilter> list)
        {
            if (filter.IsChecked)
            {
                list.Add(filter);
                if (filter.Children != null)
                {
                    foreach (var item in filter.Children)
                    {
                        FindCheckedFilter(item, list);
                    }
                }
            }
        }
        /// <summary>
        /// When the search text equals its tooltip text, ignoring case, no search is active and
        /// every item passes. Otherwise the lowercased text must occur in ProductNameForSearch
        /// under an ordinal, case-sensitive Contains; for example, typing Boot looks for boot.
        /// </summary>
        internal bool ApplyFilter(object item)
        {
            var product = item as Product;
            var searchKeys = _wildSearchView.SearchDisplay.ToLower();
            if (searchKeys == _wildSearchView.SearchToolTip.ToLower())
                return true;
            else
                return product.ProductNameForSearch.Contains(searchKeys);
        }
        /// <summary>
        /// The cast reaches the PropertyChanged event of the Entity Framework StructuralObject
        /// base. Subscribing every node means a change anywhere in the tree reloads the list.
        /// </summary>
        private void RegisterProductFilterEvents(ProductFilter current)
        {
            ((StructuralObject)current).PropertyChanged += ProductFilter_PropertyChanged;
            if (current.Children != null)
            {
                foreach (var c in current.Children)
                {
                    RegisterProductFilterEvents(c);
                }
            }
        }
        private void ProductFilter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the IsFilterCollectionChanged notification triggers a reload; other filter
            // property changes are ignored.
            if (e.PropertyName == "IsFilterCollectionChanged")
            {
                ProductFilterChanged = true;
            }
        }

        /// <summary>
        /// A search change does not query the data service again. It reapplies the text filter to
        /// the main view and to each group view, recounts them, and hides groups left with no
        /// items; the next GetProducts makes all groups visible again.
        /// </summary>
        private void WildSearchView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsInvalid")
            {
                _productViewSource.View.Refresh();
                FoundItemsCount = _productViewSource.View.Cast<Product>().Count();

                foreach (var df in DisplayFilters)
                {
                    df.FilteredItems.Refresh();
                    df.Quantity = df.FilteredItems.Cast<Product>().Count();
                    df.IsVisible = df.Quantity > 0;
                }
            }
        }
    }
}
