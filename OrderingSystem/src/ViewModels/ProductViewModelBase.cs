/*
 * Base for wizard steps that work on one Product: it holds the product, and raises a change notice
 * only when a different instance is assigned. GetProduct is an empty virtual hook.
 */
using OrderingSystem.Models;

namespace OrderingSystem.ViewModels
{
  public class ProductViewModelBase : WizardViewModelBase
  {
    private Product _product;

    /// <summary>
    /// Product.
    /// </summary>
    public Product Product
    {
      get
      {
        return _product;
      }

      set
      {
        if (_product == value)
        {
          return;
        }

        _product = value;
        OnPropertyChanged("Product");
      }
    }

    protected virtual void GetProduct(string productId)
    {
    }
  }
}
