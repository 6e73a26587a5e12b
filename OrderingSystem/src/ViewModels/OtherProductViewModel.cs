/*
 * View model for a wizard step that shows one product of kind 4 and can always be ordered.
 * Initialize looks in the shared order summary for the entry indexed as Product and takes its
 * ordered Product. It then loads the matching item through the product data service and builds a
 * new Product summary detail from it. The data service is resolved in the constructor, so
 * Initialize depends on construction having run first.
 */
using System;
using System.Linq;
using OrderingSystem.Models;
using OrderingSystem.ViewModels;
using OrderingSystem.Services.Interfaces;
using TeltaTec;

namespace OrderingSystem.ViewModels
{
    public class OtherProductViewModel : ProductViewModelBase
    {
        #region constructor

        public OtherProductViewModel(int wizardId, OrderSummaryViewModel summaryViewModel)
        {
            CurrentOrderSummaryViewModel = summaryViewModel;
            WizardId = wizardId;
            _dataaccess = ServiceLocator.GetService<IProductDataService>();
        }

        #endregion // constructor
        #region Properties

        public override string DisplayName
        {
            get { return TeltaTec.Resources.Strings.TCS_OtherProductViewModel_titleSupplies; }
        }

        public override int ProductKind
        {
            get { return 4; }

        }

        public override bool CanbeOrdered
        {
            get { return true; }
        }

        public OtherProductItem CurrentOtherProduct
        {
            get
            {
                return _currrentOtherProduct;
            }
            set
            {
                // Compares references, not contents, so assigning a different but equal item still
                // raises the change notification, while reassigning the same instance does not.
                if (!ReferenceEquals(_currrentOtherProduct, value))
                {
                    _currrentOtherProduct = value;
                    OnPropertyChanged("CurrentOtherProduct");
                }
            }
        }

        #endregion // Properties

        #region Data/Member variables

        IProductDataService _dataaccess;
        OtherProductItem _currrentOtherProduct;

        #endregion // Data/Member variables

        #region Public Methods
        public override void Initialize(WizardContext context)
        {
            base.Initialize(context);
            // With no summary view model or an empty summary list, nothing is loaded and
            // CurrentOtherProduct keeps its previous value.
            if (CurrentOrderSummaryViewModel != null && CurrentOrderSummaryViewModel.SummaryList.Count > 0)
            {
                OrderSummaryDetail obj = CurrentOrderSummaryViewModel.SummaryList.FirstOrDefault(s => s.Index == Globals.SummaryIndex.Product);
                if (obj != null)
                {
                    ORDERDETAIL ordercontext = obj.OrderObject as ORDERDETAIL;
                    // Product must be set before the lookup because GetOtherProduct takes it as
                    // its argument.
                    Product = ordercontext.OrderedItem as Product;
                    CurrentOtherProduct = _dataaccess.GetOtherProduct(Product);
                    // CreateSummary reads both Product and CurrentOtherProduct, so it has to come
                    // after both assignments.
                    CreateSummary();
                }
            }
        }
        #endregion // Public Methods

        #region private Method

        private void CreateSummary()
        {
            // A fresh ORDERDETAIL is built rather than reusing the one found in the summary; the
            // id and kind come from the looked-up item, while the ordered item stays the same
            // Product.
            ORDERDETAIL ordercontext = new ORDERDETAIL();            
            ordercontext.PRODUCTID = CurrentOtherProduct.PRODUCTID;
            ordercontext.PRODUCTKIND = CurrentOtherProduct.ProductKind;            
            ordercontext.OrderedItem = Product;
            CreateSummaryDetail(Globals.SummaryIndex.Product,
                                new Globals.OrderSummaryDesc("", CurrentOtherProduct.WebProductName, ""),
                                CurrentOtherProduct.ThumbnailImage, null, ordercontext, false, true);
        }

        #endregion // private Method
    }

}
