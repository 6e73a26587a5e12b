/*
 * Backs the screen that starts new orders: it loads a patient scan or a placeholder scan, offers
 * product categories, and raises OnShowNewOrderDialog so a listener can open the order dialog.
 * Initialize takes either a scan Guid or OrderEditArgs. It refuses to start while a product update
 * runs or when the loaded scan lacks HasDynaScan. Selecting a category, directly or through
 * CreateOrderCommand, raises the dialog event with the category's product kind and the current
 * scan, and CreateSupplyOrderCommand raises it for supplies. Clear resets to a placeholder scan
 * with mask foot images.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using OrderingSystem.Commands;
using Data.Enum;
using OrderingSystem.Globals;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using OrderingSystem.Views.Dialogs;

namespace OrderingSystem.ViewModels
{
    public class NewOrderPatientInfoViewModel : ViewModelBase, IOrderingSystemViewModel
    {
        public event EventHandler OnCompleteOrder { add { } remove { } }
        public event EventHandler OnViewChange { add { } remove { } }
        public event EventHandler OnShowNewOrderDialog;

        /// <summary>
        /// Last scan id passed to Initialize; Guid.Empty selects the placeholder scan instead of
        /// loading one.
        /// </summary>
        private Guid _scanId = Guid.Empty;

        private IOrderDataService _dataAccess;
        private Point _currentMouseLocation;
        /// <summary>
        /// Category dialog opened by ShowProductCategoryDialog, with this view model as its
        /// DataContext.
        /// </summary>
        private ProductCategoryDialog _dialog;
        private PatientScan _patientScan;
        private ObservableCollection<ProductCategory> _productCategorylist = new ObservableCollection<ProductCategory>();
        private ProductCategory _selectedCategory;

        /// <summary>
        /// The category list is filled once here, so ProductCategoryList already holds its entries
        /// before any view reads it.
        /// </summary>
        public NewOrderPatientInfoViewModel()
        {
            _dataAccess = ServiceLocator.GetService<IOrderDataService>();
            GetProductCategorys();
        }

        #region Property

        public Point CurrentMouseLocation
        {
            get { return _currentMouseLocation; }
            set
            {
                if (_currentMouseLocation == value)
                {
                    return;
                }

                _currentMouseLocation = value;
                this.OnPropertyChanged("CurrentMouseLocation");
            }
        }

        /// <summary>
        /// True only for a scan with a non-empty ScanId. It has no setter, so the PatientScan
        /// setter, Initialize and Clear raise its notification by hand.
        /// </summary>
        public bool ScanLoaded
        {
            get { return PatientScan != null && !string.IsNullOrEmpty(PatientScan.ScanId); }
        }

        #endregion Property

        #region Public Methods

        /// <summary>
        /// Shows a maximized, borderless, semi-transparent gray window over the main window to dim
        /// it, then opens the category dialog modally with that window as its background layer. The
        /// dialog sits 200 units left of and 10 below the given point: a point at (600, 300) gives
        /// Left 400 and Top 310. SelectedCategory is reset first, so any pick in the dialog counts
        /// as a change.
        /// </summary>
        public bool ShowProductCategoryDialog(Point args)
        {
            // Make darker the background.
            Window backgroud = new Window();
            backgroud.Owner = Application.Current.MainWindow;
            backgroud.WindowState = WindowState.Maximized;
            backgroud.WindowStyle = WindowStyle.None;
            backgroud.AllowsTransparency = true;
            backgroud.ShowInTaskbar = false;
            backgroud.Background = new SolidColorBrush(Color.FromArgb(150, 150, 150, 150));
            backgroud.Show();

            // Show Animated dialog.
            _dialog = new ProductCategoryDialog();
            _dialog.Owner = Application.Current.MainWindow;
            _dialog.DataContext = this;
            _selectedCategory = null;
            _dialog.BackGroundLayer = backgroud;
            _dialog.Left = args.X - 200;
            _dialog.Top = args.Y + 10;
            _dialog.ChangeWindowSize(_dialog.Left, _dialog.Top);

            return (bool)_dialog.ShowDialog();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Builds a placeholder scan with a default patient name and the two mask foot images
        /// encoded as JPEG bytes. It assigns the field and raises PatientScan itself, which skips
        /// the setter's ScanLoaded and ClearCommand notices.
        /// </summary>
        private void GetEmptyPatientScan()
        {
            _patientScan = new Models.PatientScan();
            _patientScan.FullName = TeltaTec.Resources.Strings.TCS_NewOrderPatientInfoViewModel_PatientName;
            _patientScan.RightFootImage = this.ConvertImageToByte(new BitmapImage(new Uri("pack://application:,,,/OrderingSystem;component/Images/MaskFeet_Right.jpg", UriKind.RelativeOrAbsolute)));
            _patientScan.LeftFootImage = this.ConvertImageToByte(new BitmapImage(new Uri("pack://application:,,,/OrderingSystem;component/Images/MaskFeet_Left.jpg", UriKind.RelativeOrAbsolute)));
            this.OnPropertyChanged("PatientScan");
        }

        /// <summary>
        /// While a product update is running, clears to the placeholder scan, warns the user and
        /// returns false. A non-empty Guid loads that scan and fails the same way when it lacks
        /// HasDynaScan, while Guid.Empty loads the placeholder. OrderEditArgs pass the order's
        /// product kind to OnShowNewOrderDialog. Any other argument changes nothing and returns
        /// true.
        /// </summary>
        public bool Initialize(object o)
        {
            if (Data.Globals.ProductUpdateState == ProductUpdateState.Running)
            {
                this.Clear();

                MessageBox.Show(TeltaTec.Resources.Strings.TCS_NewOrderPatientInfoViewModel_inProgressMsg1 + "\n" +
                    TeltaTec.Resources.Strings.TCS_NewOrderPatientInfoViewModel_inProgressMsg2, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                return false;
            }

            if (o is Guid)
            {
                _scanId = (Guid)o;
                if (_scanId != Guid.Empty)
                {
                    GetPatientScan(_scanId.ToString());
                    if (!PatientScan.HasDynaScan)
                    {
                        this.Clear();

                        MessageBox.Show(TeltaTec.Resources.Strings.TCS_NewOrderPatientInfoViewModel_noStaticScanMsg, TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Hand);

                        return false;
                    }
                }
                else
                {
                    GetEmptyPatientScan();
                }
                this.OnPropertyChanged("ScanLoaded");
            }
            else if (o is OrderEditArgs)
            {
                // Edit Order.
                OrderEditArgs args = o as OrderEditArgs;
                // The edit request is forwarded only when a listener is attached; otherwise
                // nothing happens here for an edited order.
                if (OnShowNewOrderDialog != null)
                {
                    NewOrderDialogArgs args2 = new NewOrderDialogArgs()
                    {
                        ProductKind = args.Order.ProductKind,
                        args = args
                    };
                    OnShowNewOrderDialog(this, args2);
                }
            }
            return true;
        }

        private void GetPatientScan(string scanId)
        {
            PatientScan = _dataAccess.GetPatientScanInfo(scanId);
        }

        /// <summary>
        /// Adds one Orthotic category with CategoryId 1, whose image URI comes from a resource
        /// string.
        /// </summary>
        private void GetProductCategorys()
        {
            // Orthotics.
            ProductCategory orthotics = new ProductCategory();

            {
                ProductCategoryList.Add(orthotics);
                BitmapImage orthImage = new BitmapImage(new Uri(TeltaTec.Resources.Strings.TCS_NewOrderPatientInfoViewModel_Orthotic, UriKind.RelativeOrAbsolute));
                orthotics.CategoryId = 1;
                orthotics.CategoryName = "Orthotic";
                orthotics.CategoryImage = orthImage;
            }
        }

        #endregion Private Methods

        #region Commands

        /// <summary>
        /// Besides PatientScan, raises ScanLoaded and ClearCommand so that bindings depending on
        /// the scan are read again.
        /// </summary>
        public PatientScan PatientScan
        {
            get { return _patientScan; }
            set
            {
                if (_patientScan == value)
                {
                    return;
                }

                _patientScan = value;
                this.OnPropertyChanged("ScanLoaded");
                this.OnPropertyChanged("ClearCommand"); //Clearcommnad
                this.OnPropertyChanged("PatientScan");
            }
        }

        public ObservableCollection<ProductCategory> ProductCategoryList
        {
            get
            {
                return _productCategorylist;
            }

            set
            {
                if (_productCategorylist == value)
                {
                    return;
                }
                _productCategorylist = value;
                this.OnPropertyChanged("CreateOrderCommand"); //CreateOrderCommand
                this.OnPropertyChanged("ProductCategoryList");
            }
        }

        /// <summary>
        /// Setting a different, non-null category copies it to CurrentCategory and raises
        /// OnShowNewOrderDialog with the scan as argument. CategoryId is turned into a
        /// ProductCategorys value through its invariant number text, so CategoryId 1 becomes the
        /// member whose value is 1.
        /// </summary>
        public ProductCategory SelectedCategory
        {
            get
            {
                return _selectedCategory;
            }

            set
            {
                if (_selectedCategory == value)
                {
                    return;
                }
                _selectedCategory = value;
                this.OnPropertyChanged("SelectedCategory");

                if (_selectedCategory != null)
                {
                    CurrentCategory = _selectedCategory;
                    NewOrderDialogArgs args = new NewOrderDialogArgs();
                    args.ProductKind = (ProductCategorys)Enum.Parse(typeof(ProductCategorys), CurrentCategory.CategoryId.ToString(CultureInfo.InvariantCulture));
                    args.args = PatientScan;
                    OnShowNewOrderDialog(this, args);
                }
            }
        }

        private ProductCategory _currentCategory;
        public ProductCategory CurrentCategory
        {
            get { return _currentCategory; }
            set
            {
                if (_currentCategory == value)
                {
                    return;
                }
                _currentCategory = value;
                OnPropertyChanged("CurrentCategory");
            }
        }

        private ICommand _createOrderCommand;

        public ICommand CreateOrderCommand
        {
            get
            {
                if (_createOrderCommand == null)
                {
                    _createOrderCommand = new RelayCommand(() => CreateOrder(), () => CanCreateOrderCommand);
                }
                return _createOrderCommand;
            }
        }

        /// <summary>
        /// Always true, so the create, supply and clear commands are always enabled.
        /// </summary>
        private bool CanCreateOrderCommand
        {
            get
            {
                return true;
            }
        }

        private ICommand _createSupplyOrderCommand;

        public ICommand CreateSupplyOrderCommand
        {
            get
            {
                if (_createSupplyOrderCommand == null)
                {
                    _createSupplyOrderCommand = new RelayCommand(() => CreateSupplyOrder(), () => CanCreateOrderCommand);
                }
                return _createSupplyOrderCommand;
            }
        }

        private ICommand _clearCommand;

        public ICommand ClearCommand
        {
            get
            {
                if (_clearCommand == null)
                {
                    _clearCommand = new RelayCommand(() => Clear(), () => CanCreateOrderCommand);
                }
                return _clearCommand;
            }
        }

        #endregion Commands

        #region Command Method

        /// <summary>
        /// SelectedCategory is set to null first because its setter ignores an unchanged value.
        /// This way, choosing the first category again still raises the dialog event.
        /// </summary>
        private void CreateOrder()
        {
            // Select Category
            SelectedCategory = null;
            if (ProductCategoryList != null && ProductCategoryList.Count > 0)
            {
                //create defaults
                SelectedCategory = ProductCategoryList[0];
            }
        }

        /// <summary>
        /// Supply orders carry no scan; only the product kind is set in the event arguments.
        /// </summary>
        private void CreateSupplyOrder()
        {
            NewOrderDialogArgs args = new NewOrderDialogArgs();
            args.ProductKind = ProductCategorys.Supply;
            OnShowNewOrderDialog(this, args);
        }

        private void Clear()
        {
            this.GetEmptyPatientScan();
            this.OnPropertyChanged("ScanLoaded");
        }

        /// <summary>
        /// Encodes the bitmap as a single JPEG frame into a memory stream and returns that stream's
        /// buffer, which fills the placeholder scan's foot images.
        /// </summary>
        private byte[] ConvertImageToByte(BitmapSource source)
        {
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Save(ms);
                return ms.GetBuffer();
            }
        }

        #endregion Command Method
    }
}
