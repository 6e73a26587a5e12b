/*
 * Drives a search box that shows its tooltip text as a grey placeholder while empty. On focus, the
 * placeholder is swapped for empty black text and back again. Text changes pick which button
 * shows: real text shows the reset button, while the placeholder, the reset keyword or empty text
 * shows the search button. Setting SearchDisplay runs the same text-change logic before announcing
 * the new value.
 */
using OrderingSystem.Commands;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace OrderingSystem.ViewModels
{
  public class WildSearchViewModel : ViewModelBase
  {
    /// <summary>
    /// Starts light grey to match the placeholder that the constructor puts in the box.
    /// </summary>
    private SolidColorBrush _solidColorBrush = Brushes.LightGray;
    /// <summary>
    /// Defaults to Visible (the zero value of Visibility), so at first the search button shows and
    /// the reset button is hidden.
    /// </summary>
    private Visibility _searchButtonVisibility;
    private string _searchDisplay;
    private string _searchToolTip;
    private bool _isInvalid = true;
    private WildSearchViewModel _currentView;
    

    public ICommand SearchTextChangedCommand
    {
        get
        {
            // A new command object is built on every read. SearchToolTip's setter raises notices
            // for both commands so that bindings fetch fresh ones.
            return new RelayCommand<string>(OnSearchTextChanged);
        }
    }

    public string ResetFeatureString
    {
        get
        {
            return "Show_All_Items";
        }
    }

    private void OnSearchTextChanged(string text)
    {
        // Any text other than the placeholder, the reset keyword or empty counts as a search term:
        // the reset button shows and the text turns black.
        if (text != SearchToolTip &&
            text != ResetFeatureString &&
            text != "")
        {
            SearchButtonVisibility = Visibility.Collapsed;
            SearchBoxForeground = Brushes.Black;
            IsInvalid = true;
            OnPropertyChanged("IsInvalid");
        }
        else
        {
            SearchButtonVisibility = Visibility.Visible;
            // Empty text or the reset keyword clears the field directly rather than through
            // SearchDisplay's setter, which would call back into this method. The placeholder text
            // itself leaves the display unchanged.
            if (text == ResetFeatureString ||
                text == "")
            {
                _searchDisplay = "";
                IsInvalid = true;
                OnPropertyChanged("IsInvalid");
                OnPropertyChanged("SearchDisplay");
            }
        }
    }

    public ICommand SearchTextFocusCommand
    {
        get
        {
            return new RelayCommand<string>(OnSearchTextFocus);
        }
    }

    private void OnSearchTextFocus(string text)
    {
      // On focus, an empty box gets the placeholder in grey, and a box showing the placeholder is
      // emptied and turned black. Any other text is left as it is.
      if (text == "")
      {
        _searchDisplay = SearchToolTip;
        SearchBoxForeground = Brushes.LightGray;
        OnPropertyChanged("SearchDisplay");
      }
      else if (text == SearchToolTip)
      {
        _searchDisplay = "";
        SearchBoxForeground = Brushes.Black;
        OnPropertyChanged("SearchDisplay");
      }
    }

    /// <summary>
    /// Search text foreground color.
    /// </summary>
    public SolidColorBrush SearchBoxForeground
    {
      get
      {
        return _solidColorBrush;
      }

      set
      {
        if(_solidColorBrush == value)
        {
          return;
        }

        _solidColorBrush = value;
        OnPropertyChanged("SearchBoxForeground");
      }
    }

    /// <summary>
    /// Reset Button visibility.
    /// </summary>
    public Visibility ResetButtonVisibility
    {
      get
      {
        // Always the opposite of the search button: Visible when search is Collapsed, and
        // Collapsed when search is Visible. A Hidden search button also yields Visible.
        return _searchButtonVisibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
      }
    }

    /// <summary>
    /// Search Button visibility.
    /// </summary>
    public Visibility SearchButtonVisibility
    {
      get
      {
        return _searchButtonVisibility;
      }

      set
      {
        if (_searchButtonVisibility == value)
        {
          return;
        }

        _searchButtonVisibility = value;
        OnPropertyChanged("SearchButtonVisibility");
        // ResetButtonVisibility is computed from this field, so its notice has to be raised here
        // as well.
        OnPropertyChanged("ResetButtonVisibility");
      }
    }

    /// <summary>
    /// SearchDisplay
    /// </summary>
    public string SearchDisplay
    {
      get
      {
        return _searchDisplay;
      }
      set
      {
        if (string.Equals(_searchDisplay, value, System.StringComparison.Ordinal))
        {
          return;
        }

        _searchDisplay = value;
        // Runs the text-change logic before notifying. For an empty value or the reset keyword,
        // that logic clears _searchDisplay itself.
        OnSearchTextChanged(value);
        OnPropertyChanged("SearchDisplay");
      }
    }      
    
    /// <summary>
    /// IsInvalid
    /// </summary> 
    public bool IsInvalid
    {
      get
      {
        return _isInvalid;
      }

      set
      {
        if (_isInvalid == value)
        {
          return;
        }

        _isInvalid = value;
        OnPropertyChanged("IsInvalid");
      }
    }

    public string SearchToolTip
    {
      get
      {
        return _searchToolTip;
      }
      set
      {
        if (string.Equals(_searchToolTip, value, System.StringComparison.Ordinal))
        {
          return;
        }

        _searchToolTip = value;
        OnPropertyChanged("SearchTextChangedCommand");
        OnPropertyChanged("SearchTextFocusCommand");
        OnPropertyChanged("SearchToolTip");
        OnPropertyChanged("SearhToolTip");
      }
    }

    /// <summary>
    /// CurrentViewModel
    /// </summary>
    public WildSearchViewModel CurrentViewModel
    {
      get
      {
        return _currentView;
      }
      set
      {
        if (_currentView == value)
        {
          return;
        }

        _currentView = value;
        OnPropertyChanged("CurrentViewModel");
      }
    }

    public WildSearchViewModel()
    {    
    }

    /// <summary>
    /// The same text serves as both the display and the tooltip, so the box opens showing the
    /// placeholder.
    /// </summary>
    public WildSearchViewModel(string searchDisplay)
    {
      _searchDisplay = searchDisplay;
      _searchToolTip = searchDisplay;
    }
  }
}
