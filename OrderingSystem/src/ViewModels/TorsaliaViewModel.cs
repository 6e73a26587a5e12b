/*
 * Wizard step in which the user picks one Torsalia product row (colour, size, support) and records
 * it in the shared order summary. Initialize restores an earlier choice: it finds the Product
 * summary entry, reloads rows and colour variants, reselects the saved row and filters the rows to
 * the current colour. Row check changes arrive in OnControlPropertyChanged. That handler keeps one
 * row checked, rebuilds the summary through CreateSummary and re-runs Validate, which allows
 * ordering once a row is selected.
 */
using OrderingSystem.Globals;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace OrderingSystem.ViewModels
{
  public class TorsaliaViewModel : ProductViewModelBase
  {
    private IProductDataService _dataaccess;
    private ListCollectionView _productViewList;
    private Torsalia _currentTorsalia;
    private ObservableCollection<TORSALIAPRODUCT> _torsalias;
    private string _sizes;
    private string _colors;
    private string _supports;
    private TORSALIAPRODUCT _selectedItem;
    private ObservableCollection<Torsalia> _torsaliawithcolor;
    /// <summary>
    /// Wraps _torsalias so that ProductViewList can filter the rows without changing the underlying
    /// collection.
    /// </summary>
    private CollectionViewSource _productViewSource = new CollectionViewSource();

    /// <summary>
    /// ProductViewList
    /// </summary>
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
        OnPropertyChanged("ProductViewList");
      }
    }

    /// <summary>
    /// Only stores the summary model, the wizard id and the data service; the product rows are
    /// loaded later, in Initialize.
    /// </summary>
    public TorsaliaViewModel(int wizardId, OrderSummaryViewModel summaryViewModel)
    {
      CurrentOrderSummaryViewModel = summaryViewModel;
      WizardId = wizardId;
      _dataaccess = ServiceLocator.GetService<IProductDataService>();
    }

    /// <summary>
    /// Display name.
    /// </summary>
    public override string DisplayName
    {
      get
      {
        return TeltaTec.Resources.Strings.TCS_TorsaliaViewModel_titleHosiery;
      }

    }

    public override int ProductKind
    {
      get
      {
        // Fixed kind for this step; the inherited setter still stores a value, but this getter
        // ignores it.
        return 3;
      }
    }

    protected override void Validate()
    {
      // CanbeOrdered follows the selection alone: it is true whenever a row is selected and false
      // when none is.
      CanbeOrdered = (SelectedItem != null);
    }

    /// <summary>
    /// Current Torsalia.
    /// </summary>
    public Torsalia CurrentTorsalia
    {
      get
      {
        return _currentTorsalia;
      }
      set
      {
        if (_currentTorsalia == value)
        {
          return;
        }

        _currentTorsalia = value;
        // Refreshing re-runs the filter set in Initialize, so the list switches to the rows of the
        // new colour. The list stays null until Initialize has restored a summary.
        if (_productViewList != null)
        {
          _productViewList.Refresh();
        }

        OnPropertyChanged("CurrentTorsalia");
      }
    }

    /// <summary>
    /// Torsalias.
    /// </summary>
    public ObservableCollection<TORSALIAPRODUCT> Torsalias
    {
      get
      {
        return _torsalias;
      }

      set
      {
        if (_torsalias == value)
        {
          return;
        }

        _torsalias = value;
        OnPropertyChanged("Torsalias");
      }
    }

    /// <summary>
    /// Sizes.
    /// </summary>
    public string Sizes
    {
      get
      {
        return _sizes;
      }

      set
      {
        if (string.Equals(_sizes, value, StringComparison.Ordinal))
        {
          return;
        }

        _sizes = value;
        OnPropertyChanged("Sizes");
      }
    }

    /// <summary>
    /// Colors.
    /// </summary>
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
        OnPropertyChanged("Colors");
      }
    }

    /// <summary>
    /// Supports.
    /// </summary>
    public string Supports
    {
      get
      {
        return _supports;
      }

      set
      {
        if (string.Equals(_supports, value, StringComparison.Ordinal))
        {
          return;
        }

        _supports = value;
        OnPropertyChanged("Supports");
      }
    }

    /// <summary>
    /// SelectedItem
    /// </summary>
    public TORSALIAPRODUCT SelectedItem
    {
      get
      {
        return _selectedItem;
      }
      set
      {
        if (_selectedItem == value)
        {
          return;
        }

        _selectedItem = value;
        OnPropertyChanged("SelectedItem");
      }
    }

    /// <summary>
    /// TorsaliasWithColor Property
    /// </summary>
    public ObservableCollection<Torsalia> TorsaliasWithColor
    {
      get
      {
        return _torsaliawithcolor;
      }
      set
      {
        if (TorsaliasWithColor == value)
        {
          return;
        }

        _torsaliawithcolor = value;
        OnPropertyChanged("TorsaliasWithColor");
      }
    }

    /// <summary>
    /// Initialize
    /// </summary>
    public override void Initialize(WizardContext context)
    {
      base.Initialize(context);
      // Nothing is restored unless a summary model exists and already holds at least one entry.
      if (CurrentOrderSummaryViewModel != null && CurrentOrderSummaryViewModel.SummaryList.Count > 0)
      {
        OrderSummaryDetail summary = CurrentOrderSummaryViewModel.SummaryList.FirstOrDefault(s =>
        s.Index == SummaryIndex.Product);

        // When current wizard has generated summary before.
        if (summary != null)
        {
          // Reads back what CreateSummary stored: OrderObject as an ORDERDETAIL, and its
          // OrderedItem taken as a Product to supply WebProductId.
          ORDERDETAIL current_orderDetail = summary.OrderObject as ORDERDETAIL;
          Product = current_orderDetail.OrderedItem as Product;
          // The out arguments fill the backing fields directly. Torsalias, TorsaliasWithColor,
          // Colors, Sizes and Supports raise no change notification here.
          Torsalia torsalia = _dataaccess.GetTorsalia(Product.WebProductId, out _torsalias, out _torsaliawithcolor, out _colors, out _sizes, out _supports);
          // Reselects the row whose PRODUCTID equals the saved one, or null if no row matches. The
          // field is written directly, so no SelectedItem notice is raised.
          _selectedItem = _torsalias.FirstOrDefault(t => t.PRODUCTID == current_orderDetail.PRODUCTID);
          // Restores the colour by matching the colour number of the loaded Torsalia.
          _currentTorsalia = _torsaliawithcolor.FirstOrDefault(t => t.ColorNo == torsalia.ColorNo);

          // Builds the view over the freshly loaded rows. The filter also sets each row's
          // IsEnabled from IsEditing, so every visited row gets the current editing state as a
          // side effect.
          _productViewSource.Source = _torsalias;
          _productViewList = _productViewSource.View as ListCollectionView;
          _productViewList.Filter = new Predicate<object>(p =>
          {
            (p as TORSALIAPRODUCT).IsEnabled = IsEditing;
            // Keeps only rows whose COLORNAME equals the current Torsalia's ColorNo. The property
            // is read on each call, so a later colour change takes effect on the next Refresh.
            return (p as TORSALIAPRODUCT).COLORNAME == CurrentTorsalia.ColorNo;
          }
          );

          // Marks the restored row as both checked and selected in the list.
          if (_selectedItem != null)
          {
            _selectedItem.SetCheckValue(true);
            _selectedItem.SetSelectValue(true);
          }

          // The rows are registered only after the restored row has been marked, and the summary
          // entry is then rewritten from the restored selection.
          this.RegisterControls(_torsalias);
          CreateSummary();
        }
      }
    }

    protected override void OnControlPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Reacts only to IsChecked changes on product rows; other senders and other property names
      // are ignored.
      if (sender is TORSALIAPRODUCT && e.PropertyName == "IsChecked")
      {
        TORSALIAPRODUCT torsaliaproduct = sender as TORSALIAPRODUCT;

        // If IsChecked is False and IsSelected is True, IsChecked  refenerced IsSelected.
        // The mutual action is not necessary but need to get it when the checked and selected control initializaion is done.
        if (torsaliaproduct.IsChecked)
        {
          // Make be unchecked after check control has been changed.
          foreach (TORSALIAPRODUCT item in _torsalias)
          {
            // Unchecks every other checked row so at most one stays checked. IsSelected is cleared
            // first so that, if the unchecking comes back through this handler, it takes no branch
            // instead of re-checking the row.
            if (item != torsaliaproduct && item.IsChecked)
            {
              item.IsSelected = false;
              item.IsChecked = false;
            }
          }

          // Written to the field directly, so SelectedItem raises no change notice here.
          _selectedItem = torsaliaproduct;
          if (_selectedItem != null)
          {
            _selectedItem.IsSelected = true;
            CreateSummary();
            Validate();
          }
        }
        else if (torsaliaproduct.IsSelected)
        {
          // A row that is unchecked while still selected is checked again, so the selected row
          // cannot be cleared by unchecking it alone.
          torsaliaproduct.IsChecked = true;
        }
      }
    }

    private void CreateSummary()
    {
      // Does nothing without a selection. The description joins the row's colour, size and support
      // text with commas. For example, COLORNAMEDESC "Black", SIZEDESC "M" and SUPPORTNAMEDESC
      // "Light" give "Black, M, Light".
      if(SelectedItem != null)
      {
        ORDERDETAIL orderDetail = new ORDERDETAIL();
        string name = _selectedItem.WEBPRODUCT;
        string desc = string.Empty;
        if (_selectedItem != null)
        {
          orderDetail.PRODUCTID = _selectedItem.PRODUCTID.ToString();
          orderDetail.PRODUCTNUMBER = _selectedItem.PRODUCTNUMBER;
          desc = desc + _selectedItem.COLORNAMEDESC + ", " + _selectedItem.SIZEDESC + ", " + _selectedItem.SUPPORTNAMEDESC;
        }

        // Needs CurrentTorsalia to be set, as Initialize does; both the product kind and the
        // thumbnail come from it.
        orderDetail.PRODUCTKIND = CurrentTorsalia.ProductKind;
        orderDetail.PRODUCTID = SelectedItem.PRODUCTID;
        // The ordered item is the colour-level Torsalia, not the product row. Initialize reads it
        // back through OrderedItem to get the web product id.
        orderDetail.OrderedItem = CurrentTorsalia;
        // Adds or updates the step's single Product entry (no child or parent id), which is the
        // entry Initialize looks up on re-entry.
        CreateSummaryDetail(SummaryIndex.Product,
                            new OrderSummaryDesc(
                                                    name,
                                                    desc,
                                                    ""),
                                                    CurrentTorsalia.ThumbnailImage,
                                                    null,
                                                    orderDetail,
                                                    false);
      }
    }
  }
}
