/*
 * Loads one other-product record for a web product id and exposes it for binding as the product
 * description. It gets the record through the product data service found by the service locator.
 */
using OrderingSystem.Models;
using OrderingSystem.Services;
using OrderingSystem.Services.Interfaces;


namespace OrderingSystem.ViewModels
{
    public class OtherProductDescriptionViewModel : ViewModelBase, IProductDescription
    {
        private IProductDataService _dataaccess;
        private OtherProductItem _currrentOtherProduct;

        /// <summary>
        /// The lookup runs once, at construction. Only WebProductId is set on the Product passed to
        /// GetOtherProduct.
        /// </summary>
        public OtherProductDescriptionViewModel(string webProductId)
        {
            _dataaccess = ServiceLocator.GetService<IProductDataService>();
            _currrentOtherProduct = _dataaccess.GetOtherProduct(new Product() { WebProductId = webProductId });
        }
        public OtherProductItem CurrentOtherProduct
        {
            get
            {
                return _currrentOtherProduct;
            }
            set
            {
                if (_currrentOtherProduct == value)
                    return;
                _currrentOtherProduct = value;
                this.OnPropertyChanged("CurrentOtherProduct");
            }
        }
    }
}
