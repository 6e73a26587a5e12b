/*
 * Drives the footwear step of an order wizard, where the user picks one footwear variant (color,
 * size, width) and one of three orthotic choices, and writes that choice back to the order summary
 * and the wizard's outgoing context. Initialize reads the shoe size from the incoming filters and
 * the product from the summary, loads the footwear through IProductDataService, builds the
 * options, restores the earlier variant and orthotic choice, and creates the summary entries.
 * Checking a variant later goes through OnControlPropertyChanged, and checking an option goes
 * through option_PropertyChanged. Both rebuild the summary and re-run Validate.
 */
namespace OrderingSystem.ViewModels
{
    #region Using Directives

    using Models = OrderingSystem.Models;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.ServiceModel;
    using OrderingSystem.Globals;
    using OrderingSystem.Services.Interfaces;

    #endregion

    public class FootwearViewModel : ProductViewModelBase
    {
        #region Field

        /// <summary>
        /// Product catalog service resolved once in the constructor; Initialize uses it to load the
        /// footwear and its variant lists.
        /// </summary>
        private IProductDataService _dataaccess;

        /// <summary>
        /// Filtered view over _footwears, built from _productViewSource. Its filter keeps variants
        /// by color and shoe size, so it has to be refreshed whenever CurrentFootwear or IsShowAll
        /// changes.
        /// </summary>
        private ListCollectionView _productViewList;
        private CollectionViewSource _productViewSource = new CollectionViewSource();

        /// <summary>
        /// Shoe size taken from the incoming product filters. Null means there is no size filter,
        /// so the view shows every size of the current color.
        /// </summary>
        private short? _shoeSizeId;
        private Models.Footwear _currentFootwear;
        private bool _isShowAll;
        private bool _footwearProductSelected;
        private ObservableCollection<Models.FOOTWEARPRODUCT> _footwears;
        private ObservableCollection<Models.Footwear> _relatedfootwears;
        private string _colors;
        /// <summary>
        /// The checked entry of _options. Validate and the summary logic read its Id, so it must be
        /// set before Validate runs.
        /// </summary>
        private Models.OrthoticOption _currentOrthoticOption;
        /// <summary>
        /// Built by InitOptions and indexed by Id: 0 is the recommended default orthotic, 1 is an
        /// orthotic chosen separately, and 2 is shell only.
        /// </summary>
        private Models.OrthoticOption[] _options;
        private string _widths;
        private ProductListViewModel _orthoticView;
        private Models.FOOTWEARPRODUCT _selectedItem;
        private Models.FOOTWEARPRODUCT _currentFootwearProduct;
        /// <summary>
        /// Orthotic that CreateSummary puts into the FootwearOrthotic entry; option 2 sets it to
        /// null.
        /// </summary>
        private Models.OrthoticItem _currentOrthoticItem;
        private Models.Footwear _SelectedRelatdItem;
        private ObservableCollection<Models.Footwear> _footwearswithcolor;
        #endregion

        #region Property
        public ListCollectionView ProductViewList
        {
            get
            {
                return _productViewList;
            }
            set
            {
                if (_productViewList == value)
                {
                    return;
                }
                _productViewList = value;
                this.OnPropertyChanged("ProductViewList");
            }
        }
        
        #endregion

        #region Constructor
        /// <summary>
        /// Subscribes to its own PropertyChanged so that changes to CurrentOrthoticItem and
        /// IsShowAll rebuild the summary or refresh the filter (see
        /// FootwearViewModel_PropertyChanged).
        /// </summary>
        public FootwearViewModel (int wizardId, OrderSummaryViewModel summaryViewModel)
        {
            this.CurrentOrderSummaryViewModel = summaryViewModel;
            this.WizardId = wizardId;
            _dataaccess = ServiceLocator.GetService<IProductDataService>();
            this.PropertyChanged += new PropertyChangedEventHandler(FootwearViewModel_PropertyChanged);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Does nothing beyond the base call unless the summary already has entries and a Product
        /// entry. That entry's ORDERDETAIL supplies the web product id to load and the previously
        /// ordered PRODUCTID to restore.
        /// </summary>
        public override void Initialize (Models.WizardContext context)
        {
            base.Initialize(context);
    
            if (CurrentOrderSummaryViewModel != null &&
                CurrentOrderSummaryViewModel.SummaryList.Count > 0)
            {
                // Get current ShoeSize.
                ShoeSizeId = null;
                // When context slot 2 exists, it must hold the product filter collection or the
                // cast fails. The first filter whose parent matches the shoe size filter sets
                // ShoeSizeId; otherwise it stays null.
                if (context != null && context.ContextObjects.Count() > 2)
                {
                    ObservableCollection<Models.ProductFilter> productFilter = (ObservableCollection<Models.ProductFilter>)context.ContextObjects[2];
                    if (productFilter != null)
                    {
                        foreach (Models.ProductFilter f in productFilter)
                        {
                            if (f.Parent.Id == "24") // ShoeSize Filter ID = 24
                            {
                                ShoeSizeId = (short?)f.Value;
                                break;
                            }
                        }
                    }
                }

                // ** Show current footwear and all items.
                // Product Summary.
                Models.OrderSummaryDetail productDetail = CurrentOrderSummaryViewModel.SummaryList.FirstOrDefault(s => s.Index == SummaryIndex.Product);
                if (productDetail != null)
                {
                    // Update current proudct
                    Models.ORDERDETAIL orderDetail = productDetail.OrderObject as Models.ORDERDETAIL;
                    this.Product = orderDetail.OrderedItem as Models.Product;
                    // Fills _footwears, _footwearswithcolor, _colors and _widths directly through
                    // out parameters, so no change notifications are raised for Footwears,
                    // FootwearsWithColor, Colors or Widths.
                    _currentFootwear = _dataaccess.GetFootwear(Product.WebProductId, out _footwears, out _footwearswithcolor, out _colors, out _widths);

                    // Without a default orthotic id, the user is told and an exception stops
                    // Initialize, so no options, view or summary entries are created.
                    if (string.IsNullOrEmpty(_currentFootwear.DefaultOrthoticId))
                    {
                        Microsoft.Windows.Controls.MessageBox.Show(TeltaTec.Resources.Strings.OrderingSystem_ProductDataService_Msg, TeltaTec.Resources.Strings.TCS_MessageBox_Title);

                        throw new Exception("This shoe does not have default orthotic.");
                    }

                    //Init Options
                    this.InitOptions();

                    // InitOptions just above reads CurrentFootwear.DefaultOrthotic, so it has to
                    // run after GetFootwear. The view is then built over the full variant list.
                    _productViewSource.Source = _footwears;
                    ProductViewList = _productViewSource.View as ListCollectionView;

                    // The filter is not attached yet, so Count covers every variant. A single
                    // variant is preselected only if it is enabled; otherwise the variant matching
                    // the previously ordered PRODUCTID is restored, or none.
                    if (_productViewList.Count == 1)
                    {
                        Models.FOOTWEARPRODUCT item = _productViewList.Cast<Models.FOOTWEARPRODUCT>().First();

                        if (item.IsEnabled)
                        {
                            this._selectedItem = item; 
                        }
                        else
                        {
                            this._selectedItem = null;
                        }
                    }
                    else
                    {
                        this._selectedItem  = _productViewList.Cast<Models.FOOTWEARPRODUCT>().FirstOrDefault(f => f.PRODUCTID == orderDetail.PRODUCTID);
                    }

                    CurrentFootwearProduct = _selectedItem;
                    if (_selectedItem  != null)
                    {
                        _selectedItem.SetCheckValue(true);
                        _selectedItem.SetSelectValue(true);

                        // Switches CurrentFootwear to the color entry whose ColorNo matches the
                        // selected variant's COLORNAME; the setter refreshes the view so the
                        // filter uses that color.
                        CurrentFootwear = this._footwearswithcolor.FirstOrDefault(f => f.ColorNo == _selectedItem.COLORNAME);
                    }

                    // Filter
                    _productViewList.Filter = p =>
                        {
                            var view = p as Models.FOOTWEARPRODUCT;

                            // Every variant the filter evaluates gets IsEnabled from IsEditing, so
                            // each refresh of the view also updates the variants' enabled state.
                            view.IsEnabled = this.IsEditing;


                            // Example: with current color A and ShoeSizeId 9, only color A
                            // variants of size 9 remain. With IsShowAll on, every color A variant
                            // is kept whatever its size, and a null ShoeSizeId behaves the same
                            // way.
                            if (IsShowAll)
                            {
                                return view.COLORNAME == _currentFootwear.ColorNo; //All Widths for same color
                            }
                            else
                            {
                                bool isMatch = (view.COLORNAME == _currentFootwear.ColorNo);

                                if (_shoeSizeId != null)
                                {
                                    isMatch = isMatch && (view.SHOESIZEID == _shoeSizeId);
                                }

                                return isMatch;
                            }
                        };

                    // ** Show current orthotic.
                    Models.OrderSummaryDetail orthoticDetail = CurrentOrderSummaryViewModel.SummaryList.FirstOrDefault(s => s.Index == SummaryIndex.FootwearOrthotic);
                    // An existing FootwearOrthotic entry means an orthotic was chosen before. If
                    // it has the default orthotic's web product id, option 0 is restored with the
                    // default object; any other orthotic restores option 1 and keeps that item.
                    if (orthoticDetail != null)
                    {
                        Models.ORDERDETAIL orthoticOrderDetail = orthoticDetail.OrderObject as Models.ORDERDETAIL;
                        _currentOrthoticItem = orthoticOrderDetail.OrderedItem as Models.OrthoticItem;

                        if (_currentOrthoticItem.WebProductId == _currentFootwear.DefaultOrthotic?.WebProductId)
                        {
                            _currentOrthoticItem = _currentFootwear.DefaultOrthotic;
                            _currentOrthoticOption = this.Options[0];
                            _currentOrthoticOption.IsChecked = true;
                        }
                        else
                        {
                            if (_currentOrthoticOption != null)
                            {
                                _currentOrthoticOption.IsChecked = false;
                            }
                            _currentOrthoticOption = this.Options[1];
                            _currentOrthoticOption.IsChecked = true;
                        }
                    }
                    else
                    {

                        // With no orthotic entry, a new order detail starts with the default
                        // orthotic as option 0. A regenerated one starts as shell only (option 2)
                        // without setting an orthotic item.
                        if (!orderDetail.IsRegenerated)
                        {
                            // Default Orthotic.
                            _currentOrthoticItem = _currentFootwear.DefaultOrthotic;
                            _currentOrthoticOption = this.Options[0];
                        }
                        else
                        {
                            _currentOrthoticOption = this.Options[2];
                        }
                        _currentOrthoticOption.IsChecked = true;
                    }
                    if (_currentOrthoticOption == null)
                    {
                        _currentOrthoticOption = this.Options[0];
                        _currentOrthoticOption.IsChecked = true;

                    }
                    RegisterControls(_footwears);
                    // Writes the Product entry and, when an orthotic item is set, the
                    // FootwearOrthotic entry.
                    this.CreateSummary();
                }

            }

        }
        #endregion

        #region Overriden

        public override string DisplayName
        {
            get
            {
                return TeltaTec.Resources.Strings.TCS_FootwearViewModel_titleFootwear;
            }
        }

        public override Int32 ProductKind
        {
            get 
            {
                return (Int32)OrderingSystem.Globals.ProductCategorys.Footwear;
            }
        }

        /// <summary>
        /// IsValid and CanbeOrdered never both hold: options 0 and 1 make the step valid, option 2
        /// makes it orderable, and both are false without a selected variant. For example, option 2
        /// with a variant gives IsValid false and CanbeOrdered true. CurrentOrthoticOption must be
        /// non-null here.
        /// </summary>
        protected override void Validate()
        {
            // If option is not selected.
            IsValid = (CurrentOrthoticOption.Id == 0 ||
                CurrentOrthoticOption.Id == 1) && CurrentFootwearProduct != null;

            CanbeOrdered = CurrentOrthoticOption.Id == 2 && CurrentFootwearProduct != null;

            if (CurrentFootwearProduct != null)
            {
                // The outgoing context gets four slots on first use and is reused afterwards. Slot
                // 0 is a flag, slot 1 the orthotic summary index, slot 2 the orthotic web product
                // id (written only when an orthotic item is set) and slot 3 the option Id.
                if (this.WizardContextOutObject.ContextObjects == null)
                {
                    WizardContextOutObject.ContextObjects = new object[4];
                }
                WizardContextOutObject.ContextObjects[0] = true;
                WizardContextOutObject.ContextObjects[1] = SummaryIndex.FootwearOrthotic;
                if (CurrentOrthoticItem != null)
                {
                    WizardContextOutObject.ContextObjects[2] = CurrentOrthoticItem.WebProductId;
                }

                WizardContextOutObject.ContextObjects[3] = CurrentOrthoticOption.Id;
            }
        }
        #endregion

        #region Property
        public short? ShoeSizeId
        {
            get { return _shoeSizeId; }
            set
            {
                if (_shoeSizeId == value)
                {
                    return;
                }

                _shoeSizeId = value;
                this.OnPropertyChanged("ShoeSizeId");
            }
        }

        /// <summary>
        /// The view is refreshed here because the filter compares each variant with this footwear's
        /// ColorNo.
        /// </summary>
        public Models.Footwear CurrentFootwear
        {
            get { return _currentFootwear; }
            set
            {
                if (_currentFootwear == value)
                {
                    return;
                }

                _currentFootwear = value;
                if (_productViewList != null)
                {
                    _productViewList.Refresh();
                }
                this.OnPropertyChanged("CurrentFootwear");
            }
        }

        /// <summary>
        /// The refresh for this flag happens in FootwearViewModel_PropertyChanged, which reacts to
        /// the notification raised here.
        /// </summary>
        public bool IsShowAll
        {
            get { return _isShowAll; }
            set
            {
                if (_isShowAll == value)
                {
                    return;
                }

                _isShowAll = value;
                this.OnPropertyChanged("IsShowAll");
            }
        }

        public bool FootwearProductSelected
        {
            get { return _footwearProductSelected; }
            set
            {
                if (_footwearProductSelected == value)
                {
                    return;
                }

                _footwearProductSelected = value;
                this.OnPropertyChanged("FootwearProductSelected");
            }
        }

        public ObservableCollection<Models.FOOTWEARPRODUCT> Footwears
        {
            get { return _footwears; }
            set
            {
                if (_footwears == value)
                {
                    return;
                }

                _footwears = value;
                this.OnPropertyChanged("Footwears");
            }
        }
        public ObservableCollection<Models.Footwear> RelatedFootwears
        {
            get
            {
                return _relatedfootwears;
            }
            set
            {
                if (_relatedfootwears == value)
                {
                    return;
                }

                _relatedfootwears = value;
                this.OnPropertyChanged("RelatedFootwears");
            }
        }

        public string Colors
        {
            get
            {
                return _colors;
            }
            set
            {
                if (string.Equals(_colors, value, StringComparison.Ordinal))
                {
                    return;
                }

                _colors = value;
                this.OnPropertyChanged("Colors");
            }
        }

        public Models.OrthoticOption CurrentOrthoticOption
        {
            get
            {
                return _currentOrthoticOption;
            }
            set
            {
                if (_currentOrthoticOption == value)
                {
                    return;
                }

                _currentOrthoticOption = value;
                this.OnPropertyChanged("CurrentOrthoticOption");
            }
        }

        /// <summary>
        /// Unlike the other setters, this one notifies even when the same array is assigned.
        /// InitOptions writes the field directly and raises nothing.
        /// </summary>
        public Models.OrthoticOption[] Options
        {
            get
            {
                return _options;
            }
            set
            {
                _options = value;
                this.OnPropertyChanged("Options");
            }
        }

        /// <summary>
        /// Creates a fresh array on each call, replacing earlier option objects. Option 0's label
        /// is the recommended text followed by the default orthotic's name in parentheses, or a
        /// no-orthotic text when the footwear has none. Each option is hooked to
        /// option_PropertyChanged.
        /// </summary>
        private void InitOptions()
        {
            _options = new Models.OrthoticOption[3];
            _options[0] = new Models.OrthoticOption();
            _options[0].Id = 0;
            _options[0].Name = CurrentFootwear.DefaultOrthotic == null ?
                TeltaTec.Resources.Strings.TCS_FootwearViewModel_optionNoOrthoticAssigned : string.Format(TeltaTec.Resources.Strings.TCS_FootwearViewModel_optionRecommended + " ({0})", CurrentFootwear.DefaultOrthotic.WebProductName);

            _options[1] = new Models.OrthoticOption();
            _options[1].Id = 1;
            _options[1].Name = TeltaTec.Resources.Strings.TCS_FootwearViewModel_optionSelectOrthotic;

            _options[2] = new Models.OrthoticOption();
            _options[2].Id = 2;
            _options[2].Name = TeltaTec.Resources.Strings.TCS_FootwearViewModel_optionShellOnly;

            foreach (Models.OrthoticOption option in _options)
            {
                option.PropertyChanged += new PropertyChangedEventHandler(option_PropertyChanged);
            }
        }

        /// <summary>
        /// Reacts to any property change, but only while the option is checked. Options 0 and 1
        /// rebuild the summary: 0 first resets the orthotic to the default, while 1 keeps the
        /// current item. Option 2 drops the orthotic and removes the FootwearOrthotic, AddMods,
        /// ControlOption and OrthoticTopCoverLength entries. Validate runs afterwards in every
        /// checked case.
        /// </summary>
        private void option_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Models.OrthoticOption option = sender as Models.OrthoticOption;
            if (option.IsChecked)
            {
                CurrentOrthoticOption = option;
                if (CurrentOrthoticOption.Id == 0 || CurrentOrthoticOption.Id == 1)
                {
                    if (CurrentOrthoticOption.Id == 0)
                    {
                        // Assigned through the field, so FootwearViewModel_PropertyChanged does
                        // not fire and CreateSummary is called explicitly below.
                        _currentOrthoticItem = _currentFootwear.DefaultOrthotic;
                    }
                    CreateSummary();
                }
                else
                {
                    _currentOrthoticItem = null;
                    this.RemoveSummaryDetail(SummaryIndex.FootwearOrthotic);
                    this.RemoveSummaryDetail(SummaryIndex.AddMods);

                    this.RemoveSummaryDetail(SummaryIndex.ControlOption);
                    this.RemoveSummaryDetail(SummaryIndex.OrthoticTopCoverLength);
                }

                Validate();
            }
        }

        public string Widths
        {
            get
            {
                return _widths;
            }
            set
            {
                if (string.Equals(_widths, value, StringComparison.Ordinal))
                {
                    return;
                }

                _widths = value;
                this.OnPropertyChanged("Widths");
            }
        }

        public ProductListViewModel OrthoticView
        {
            get
            {
                return _orthoticView;
            }
            set
            {
                if (_orthoticView == value)
                {
                    return;
                }
                _orthoticView = value;
                this.OnPropertyChanged("OrthoticView");
            }
        }

        public Models.FOOTWEARPRODUCT SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem == value)
                {
                    return;
                }

                _selectedItem = value;
                this.OnPropertyChanged("SelectedItem");
            }
        }

        public Models.FOOTWEARPRODUCT CurrentFootwearProduct
        {
            get { return _currentFootwearProduct; }
            set
            {
                if (_currentFootwearProduct == value)
                {
                    return;
                }

                _currentFootwearProduct = value;
                this.OnPropertyChanged("CurrentFootwearProduct");
            }
        }

        public Models.OrthoticItem CurrentOrthoticItem
        {
            get { return _currentOrthoticItem; }
            set
            {
                if (_currentOrthoticItem == value)
                {
                    return;
                }

                _currentOrthoticItem = value;
                this.OnPropertyChanged("CurrentOrthoticItem");
            }
        }
        public Models.Footwear SelectedRelatedItem
        {
            get
            {
                return _SelectedRelatdItem;
            }
            set
            {
                if (_SelectedRelatdItem == value)
                {
                    return;
                }

                _SelectedRelatdItem = value;
                this.OnPropertyChanged("SelectedRelatedItem");
            }
        }

        public ObservableCollection<Models.Footwear> FootwearsWithColor
        {
            get
            {
                return _footwearswithcolor;
            }
            set
            {
                if (_footwearswithcolor == value)
                {
                    return;
                }

                _footwearswithcolor = value;
                this.OnPropertyChanged("FootwearsWithColor");
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Rebuilds the Product summary entry from CurrentFootwear, which must be non-null, and the
        /// chosen variant. A variant with COLORNAMEDESC Black, USSIZE 9, EURSIZE 42 and
        /// WIDTHNAMEDESC Wide gives the body "Black, 9/42, Wide". Without a variant, the body stays
        /// empty and no PRODUCTID or PRODUCTNUMBER is set.
        /// </summary>
        private void CreateSummary ()
        {
            Models.ORDERDETAIL detail = new Models.ORDERDETAIL();
            string header = this.CurrentFootwear.WebProductName;
            string body = string.Empty;
            if (this.CurrentFootwearProduct != null)
            {
                detail.PRODUCTID = CurrentFootwearProduct.PRODUCTID.ToString();
                detail.PRODUCTNUMBER = CurrentFootwearProduct.PRODUCTNUMBER;
                 string CurrentSize = CurrentFootwearProduct.USSIZE + "/" +CurrentFootwearProduct.EURSIZE;
                 body += CurrentFootwearProduct.COLORNAMEDESC + ", " + CurrentSize + ", " + CurrentFootwearProduct.WIDTHNAMEDESC;
            }
            detail.PRODUCTKIND = this.ProductKind;
            detail.OrderedItem = this.CurrentFootwear;

            this.CreateSummaryDetail(SummaryIndex.Product, new OrderSummaryDesc(header, body), this.CurrentFootwear.ThumbnailImage, null, detail);
            // The FootwearOrthotic entry is written only when an orthotic item exists; removing it
            // for shell only happens in option_PropertyChanged.
            if(CurrentOrthoticItem != null)
            {
                Models.ORDERDETAIL detail2 = new Models.ORDERDETAIL();
                detail2.PRODUCTKIND = this.CurrentOrthoticItem.ProductKind;
                detail2.OrderedItem = this.CurrentOrthoticItem;
                this.CreateSummaryDetail(SummaryIndex.FootwearOrthotic, new OrderSummaryDesc("", CurrentOrthoticItem.WebProductName), this.CurrentOrthoticItem.ThumbnailImage, null, detail2);
            }
        }

        /// <summary>
        /// Setting CurrentOrthoticItem through its property rebuilds the summary, and toggling
        /// IsShowAll re-runs the variant filter.
        /// </summary>
        private void FootwearViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentOrthoticItem")
            {
                this.CreateSummary();
            }
            else if (e.PropertyName == "IsShowAll")
            {
                this.ProductViewList.Refresh();
            }
        }
        #endregion

        /// <summary>
        /// Makes the footwear variants behave like a radio group; only IsChecked changes on
        /// FOOTWEARPRODUCT senders are handled.
        /// </summary>
        protected override void OnControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is Models.FOOTWEARPRODUCT)
            {
                if (e.PropertyName == "IsChecked")
                {
                    Models.FOOTWEARPRODUCT newChanged = sender as Models.FOOTWEARPRODUCT;

                    if (newChanged.IsChecked)
                    {
                        foreach (Models.FOOTWEARPRODUCT p in this._footwears)
                        {
                            if (p != newChanged)
                            {
                                if (p.IsChecked)
                                {
                                    // IsSelected is cleared before IsChecked. That way, if the
                                    // unchecking comes back through this handler, the else branch
                                    // sees the variant as unselected and does not re-check it.
                                    p.IsSelected = false;
                                    p.IsChecked = false;
                                }
                            }
                        }

                        // The newly checked variant becomes the current product and is marked
                        // selected, then the summary and validity are recomputed.
                        this._selectedItem = newChanged;

                        CurrentFootwearProduct = _selectedItem;

                        FootwearProductSelected = true;

                        if (_selectedItem != null)
                        {
                            _selectedItem.IsSelected = true;

                            this.CreateSummary();
                            Validate();
                        }
                    }
                    else
                    {
                        // Unchecking the selected variant directly is undone, so the choice can
                        // change only by checking another variant.
                        if (newChanged.IsSelected)
                        {
                            newChanged.IsChecked = true;
                        }
                    }
                }
            }
        }
    }
}
