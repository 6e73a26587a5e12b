/*
 * Loads one footwear product's description from a web product id at construction and exposes the
 * product, its colours and its widths as bindable properties.
 */
using OrderingSystem.Models;
using OrderingSystem.Services.Classes;
using OrderingSystem.Services.Interfaces;
using System;

namespace OrderingSystem.ViewModels
{
  public class FootwearDescriptionViewModel : ViewModelBase, IProductDescription
  {
    private IProductDataService _dataaccess;
    private Footwear _currentFootwear;
    
    private string _colors;
    private string _widths;

    public FootwearDescriptionViewModel(string webProductId)
    {
      _dataaccess = ServiceLocator.GetService<IProductDataService>();
      // Loads data at once, so the view model is filled before any view binds to it.
      GetFootwear(webProductId);
    }

    public Footwear CurrentFootwear
    {
      get { return _currentFootwear; }
      set
      {
        if (_currentFootwear == value) return;
        _currentFootwear = value;
        OnPropertyChanged("CurrentFootwear");
      }
    }

    private void GetFootwear(string WebProductId)
    {
      // The out arguments fill the backing fields directly, so this load raises no Colors or
      // Widths change notification; only CurrentFootwear does.
      CurrentFootwear = _dataaccess.GetFootwearDescription(WebProductId, out _colors, out _widths);
    }

    public string Colors
    {
      get { return _colors; }
      set
      {
        // Ordinal comparison means a value differing only in letter case still counts as a change.
        if (string.Equals(_colors, value, StringComparison.Ordinal)) return;
        _colors = value;
        OnPropertyChanged("Colors");
      }
    }

    public string Widths
    {
      get { return _widths; }
      set
      {
        if (string.Equals(_widths, value, StringComparison.Ordinal)) return;
        _widths = value;
        OnPropertyChanged("Widths");
      }
    }
  }
}
